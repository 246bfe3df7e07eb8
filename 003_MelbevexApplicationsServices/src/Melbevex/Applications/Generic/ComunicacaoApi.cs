using Melbevex.CrossCutting.Constantes;
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Melbevex.Applications.Generic
{
    public class ComunicacaoApi
    {
        private readonly string _token;

        public ComunicacaoApi(string token = null)
        {
            _token = token;
        }

        /// <summary>
        /// Each call returns a new HttpClient, which the caller owns and must dispose.
        /// </summary>
        public HttpClient GetHttpClient()
        {
            var httpRetorno = GenerateHttpClient(MelbevexConstants.UrlBaseApiHttps);
            return httpRetorno;
        }

        private HttpClient GenerateHttpClient(string urlBase)
        {
            HttpClient httpRetorno = new HttpClient
            {
                BaseAddress = new Uri(urlBase)
            };

            // Without a token, requests carry no Authorization header.
            if (_token != null)
            {
                httpRetorno.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _token);
            }
            // Every client asks for JSON responses.
            httpRetorno.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return httpRetorno;
        }
    }
}
