/*
 * Static session state shared across the app: the logged-in user, the platform database provider
 * (resolved on every read) and a literature-download flag.
 */
using Melbevex.Applications.Services.Usuarios.Dtos;
using Xamarin.Forms;

namespace Melbevex.Util
{
    public static class DadosDoUsuarioLogado
    {
        public static UsuarioDto UsuarioDto { get; set; }

        public static ISQLite Conexao => DependencyService.Get<ISQLite>();

        public static bool BaixandoLiteraturas { get; set; }

        public static string Token
        {
            get
            {
                // A token that is missing, or whose expiry is at or before now, is reloaded from
                // local storage and cached on UsuarioDto, so UsuarioDto must be set before this is
                // read.
                if (string.IsNullOrWhiteSpace(UsuarioDto?.UltimoToken?.TokenDeAcesso) || UsuarioDto.UltimoToken.DataDeExpiracao <= System.DateTime.Now)
                {
                    using (var tokenService = new Applications.Services.Tokens.TokenServices(Conexao.GetConnection()))
                    {
                        UsuarioDto.UltimoToken = tokenService.GetUltimoTokenDoUsuario(UsuarioDto.Id, true);
                    }
                }
                return UsuarioDto.UltimoToken.TokenDeAcesso;
            }
        }
    }
}
