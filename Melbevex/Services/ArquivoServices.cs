using Melbevex.Util;
using System;
using Xamarin.Forms;

namespace Melbevex.Services
{
    /// <summary>
    /// Saves downloaded files through the platform IGerenciarApp implementation.
    /// </summary>
    public class ArquivoServices : IDisposable
    {
        public void Dispose()
        {
            //Não faz nada
        }

        /// <summary>
        /// Returns the saved path, or an empty string when no platform service exists; a failed
        /// save throws to the caller.
        /// </summary>
        public string SalvarArquivo(byte[] arquivo, string nomeDoArquivoComExtensao)
        {
            try
            {
                var service = DependencyService.Get<IGerenciarApp>();
                if (service != null)
                {
                    return service.SalvarArquivo(arquivo, nomeDoArquivoComExtensao);
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
