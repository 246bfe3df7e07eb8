/*
 * Looks up a CEP with a blocking GET to ws/{cep}/json under a base address taken from
 * MELBEVEX_CEP_URL or a fallback, and deserializes the JSON body into ViaCepDto.
 */
using Melbevex.CrossCutting.Services.Dto;
using Newtonsoft.Json;
using System;
using System.Net.Http;

namespace Melbevex.CrossCutting.Services
{
    public class BuscaCepServices : IDisposable
    {
        private string Url => Environment.GetEnvironmentVariable("MELBEVEX_CEP_URL") ?? "https://viacep.com.br/";

        public ViaCepDto BuscarCep(string cep)
        {
            using (var httpClient = new HttpClient())
            {
                httpClient.BaseAddress = new Uri(Url);

                // The cep is inserted as given, with no formatting or validation.
                var url = $"ws/{cep}/json";

                var response = httpClient.GetAsync(url);

                // Reading Result blocks until the request finishes; a non-success status yields
                // null, while a failed connection throws instead.
                if (!response.Result.IsSuccessStatusCode)
                    return null;

                return JsonConvert.DeserializeObject<ViaCepDto>(response.Result.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>
        /// Does nothing, because each lookup creates and disposes its own HttpClient.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
