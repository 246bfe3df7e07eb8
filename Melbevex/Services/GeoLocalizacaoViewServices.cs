/*
 * Gets the device's current position for the caller and returns null instead of throwing when it
 * cannot. It first runs the storage and location permission prompts from LiberacaoViewServices. It
 * then checks that geolocation is both enabled and available before asking the Geolocator plugin
 * for a fix.
 */
using Melbevex.Util;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Melbevex.Services
{
    public class GeoLocalizacaoViewServices
    {
        public async Task<Position> GetCurrentPosition()
        {
            Position position = null;
            try
            {
                using (var liberacaoService = new LiberacaoViewServices())
                {
                    // The permission request is awaited, so the position lookup starts only
                    // after the user answers.
                    await liberacaoService.SolicitarPermissao();
                }

                var locator = CrossGeolocator.Current;
                // Asks for a fix accurate to within 100 metres.
                locator.DesiredAccuracy = 100;

                if (!locator.IsGeolocationEnabled)
                {
                    throw new Exception();
                }

                if (!locator.IsGeolocationAvailable)
                {
                    throw new Exception();
                }

                // Waits at most five seconds and asks for heading as well; a null result goes to
                // the catch below like any other failure.
                position = await locator.GetPositionAsync(System.TimeSpan.FromSeconds(5), null, true);
                if (position is null)
                {
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                // Every failure ends here, including permission and plugin errors. The alert is
                // marshalled to the main thread and the method then returns null.
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IMessage>().LongAlert("Localização do dispositivo desativada ou indisponível"));
            }
            return position;
        }
    }
}
