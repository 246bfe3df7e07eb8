/*
 * Runs the stub API in this process on a free loopback port, logs each request's route and body
 * into Pedidos, and points the app at it through two environment variables. The constructor blocks
 * until the server listens, so Url is ready before any test acts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Melbevex.Tests
{
    // stubs/MelbevexApi started on a free loopback port, with the app pointed at it.
    public sealed class ApiServer : IDisposable
    {
        public const string Email = "rep@melbevex.test";
        public const string Senha = "senha123";
        readonly WebApplication _app;

        public ApiServer()
        {
            // Port 0 makes the OS choose the port; the real address is read back from Urls only
            // after StartAsync.
            _app = MelbevexApi.MelbevexApiServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
            _app.Use(async (contexto, proximo) =>
            {
                // Buffering lets the body be read here and rewound to 0, so the stub's handlers
                // still receive the whole body.
                contexto.Request.EnableBuffering();
                var corpo = await new StreamReader(contexto.Request.Body).ReadToEndAsync();
                contexto.Request.Body.Position = 0;
                lock (Pedidos) Pedidos.Add((contexto.Request.Path.Value.TrimStart('/'), corpo));
                await proximo();
            });
            _app.StartAsync().GetAwaiter().GetResult();
            Url = _app.Urls.First() + "/";
            // Both variables get the same URL, so CEP lookups are answered by the stub too.
            Environment.SetEnvironmentVariable("MELBEVEX_API_URL", Url);
            Environment.SetEnvironmentVariable("MELBEVEX_CEP_URL", Url);
        }

        public string Url { get; }

        /// <summary>The requests received, in order: route (no leading slash) and body.</summary>
        public List<(string Rota, string Corpo)> Pedidos { get; } = new List<(string, string)>();

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MELBEVEX_API_URL", null);
            Environment.SetEnvironmentVariable("MELBEVEX_CEP_URL", null);
            _app.StopAsync().GetAwaiter().GetResult();
        }
    }
}
