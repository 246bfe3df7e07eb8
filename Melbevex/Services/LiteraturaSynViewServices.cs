/*
 * Downloads the literature files listed by the API and records them in the local SQLite store for
 * the logged-in user. After the permission prompts, it does work only when the list is non-empty
 * and storage access is granted. Each item with a file id is fetched through SincronizacaoServices
 * using the current token, decoded from Base64 and written to disk by ArquivoServices. It is then
 * saved with its path through LiteraturaServices. Progress is reported as a local notification.
 */
using Melbevex.Applications.Services.Literaturas;
using Melbevex.Applications.Services.Literaturas.Dtos;
using Melbevex.Applications.Services.Sincronizacoes;
using Melbevex.Applications.Services.Usuarios.Dtos;
using Melbevex.Util;
using Plugin.LocalNotifications;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Melbevex.Services
{
    /// <summary>
    /// Deriving from ContentPage supplies the DisplayAlert used when storage permission is missing.
    /// </summary>
    public class LiteraturaSynViewServices : ContentPage, IDisposable
    {
        public void Dispose()
        {
            //Implementação não necessária
        }

        /// <summary>
        /// Callers await it, so they get its completion and errors. The permission prompt is
        /// awaited, so the status read below follows the user's answer.
        /// </summary>
        public async Task CriarLiteraturasAsync(UsuarioDto usuarioDto, List<LiteraturaApiDto> literaturasDaApi)
        {
            using (var liberacao = new LiberacaoViewServices())
            {
                await liberacao.SolicitarPermissao();
            }
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            // An empty list skips everything after the prompts; a null list throws here.
            if (literaturasDaApi.Count > 0)
            {
                if (status == PermissionStatus.Granted)
                {
                    // The sync service and the literature service share this one connection for
                    // the whole loop.
                    SQLiteConnection conexao = DadosDoUsuarioLogado.Conexao.GetConnection();
                    using (var sincronizacaoServices = new SincronizacaoServices(conexao))
                    using (var arquivoService = new ArquivoServices())
                    using (var literaturaServices = new LiteraturaServices(conexao))
                    {
                        int atual = 0;
                        foreach (var literatura in literaturasDaApi)
                        {
                            // The counter advances for every item, including those without a file.
                            // With three items where the second has none, the notifications read
                            // 1/3 and then 3/3.
                            atual++;
                            if (literatura.ArquivoId != null)
                            {
                                CrossLocalNotifications.Current.Show("Sincronização das Literaturas", $"Baixando {atual}/{literaturasDaApi.Count}.");
                                // Reading DadosDoUsuarioLogado.Token reloads the cached token
                                // before the download when it is missing or expired.
                                literatura.Arquivo = sincronizacaoServices.GetArquivoDaLiteratura(literatura, DadosDoUsuarioLogado.Token, (Guid)literatura.ArquivoId);
                                // A failed save throws, so no local record is made without its file.
                                var caminho = arquivoService.SalvarArquivo(Convert.FromBase64String(literatura.Arquivo.ByteDoArquivo), literatura.Arquivo.Nome + "." + literatura.Arquivo.Extensao);
                                literaturaServices.AddOrEditLiteraturaDaApi(literatura, caminho, usuarioDto.ContaId, usuarioDto.Id);
                            }
                        }
                    }
                }
                else if (status != PermissionStatus.Unknown)
                {
                    // Any storage status other than Granted or Unknown gets this alert; Unknown
                    // skips the sync without a message.
                    await DisplayAlert("Permissões", "A permissão de pastas é necessária.", "OK");
                }
            }
        }
    }
}
