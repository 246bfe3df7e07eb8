// Stands in for Plugin.Permissions.Abstractions' Permission and PermissionStatus enums (members the app uses).
namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Location,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }
}
