// Stands in for Plugin.Permissions' CrossPermissions: every permission is granted.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    /// <summary>
    /// Reports Granted for every check and request without prompting, unlike the plugin, which asks
    /// the user.
    /// </summary>
    public static class CrossPermissions
    {
        public static Permissions Current { get; } = new Permissions();
    }

    public class Permissions
    {
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
            => Task.FromResult(PermissionStatus.Granted);

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
            => Task.FromResult(false);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
            => Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => PermissionStatus.Granted));
    }
}
