/*
 * Supplies the API base address, read from the MELBEVEX_API_URL environment variable with a
 * fallback when it is unset, plus relative paths for the login and sync endpoints and a fixed
 * category identifier.
 */
using System;

namespace Melbevex.CrossCutting.Constantes
{
    public static class MelbevexConstants
    {
        /// <summary>
        /// Being an expression-bodied property, the environment variable is read again on every
        /// access rather than once at startup.
        /// </summary>
        public static string UrlBaseApiHttps => Environment.GetEnvironmentVariable("MELBEVEX_API_URL") ?? "https://api-service.example/";

        public static string UrlLogin => "login";

        public static string UrlSyncInicial => "sync/dados-iniciais";

        public static string UrlSyncReceberAtualizacoes => "sync/receber-atualizacoes";

        public static string UrlSyncLiteraturas => "sync/literaturas-sem-arquivo";

        public static string UrlSyncArquivoDaLiteratura => "sync/arquivo-literatura";

        public static string EnviarAlteracoes => "sync/enviar-alteracoes";

        /// <summary>
        /// Parses a new Guid on each read; every result compares equal.
        /// </summary>
        public static Guid FakeCategoriaObrigatorios => new Guid("9dcf9a06-d82f-42a5-a7b2-1268cc5c68ab");

        public static string UrlConfirmHttps => "sync/confirm";
    }
}
