/*
 * Runs the runtime permission prompts for storage first, then location, through the Permissions
 * plugin. Deriving from Page supplies the DisplayAlert used for the rationale messages. The empty
 * Dispose lets callers wrap an instance in a using block.
 */
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Melbevex.Services
{
    public class LiberacaoViewServices : Page, IDisposable
    {
        public void Dispose()
        {
        }

        /// <summary>
        /// Completes once the user has answered the prompts, so callers can await it before
        /// reading the status.
        /// </summary>
        public async Task SolicitarPermissao()
        {
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            // Storage is requested only when it is not already granted; when the plugin says a
            // rationale should be shown, that alert is awaited first.
            if (storageStatus != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                {
                    await DisplayAlert("Permissões", "A permissão de pastas é necessária.", "OK");
                }

                await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Storage });
            }

            var locationStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
            // The location request is not gated on locationStatus, so it runs on every call; when
            // a rationale is needed, its alert comes first.
            if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
            {
                await DisplayAlert("Permissões", "A permissão de localização é necessária.", "OK");
            }

            await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Location });
        }
    }
}
