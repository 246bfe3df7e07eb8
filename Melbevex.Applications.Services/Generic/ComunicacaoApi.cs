/*
 * Builds an HttpClient aimed at the API base URL constant that asks for JSON responses. A bearer
 * Authorization header is added only when a token was given; an empty string still counts as a
 * token. Each GetHttpClient call creates a new client, and disposing it is left to the caller.
 */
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

        public HttpClient GetHttpClient()
        {
            return GenerateHttpClient(MelbevexConstants.UrlBaseApiHttps);
        }

        private HttpClient GenerateHttpClient(string urlBase)
        {
            HttpClient httpClient = new HttpClient
            {
                BaseAddress = new Uri(urlBase)
            };

            if (_token != null)
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _token);
            }
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return httpClient;
        }
    }
}
