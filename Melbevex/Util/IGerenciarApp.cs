/*
 * Platform operations resolved through DependencyService: exiting, opening files and saving files.
 */
namespace Melbevex.Util
{
    public interface IGerenciarApp
    {
        void Sair();

        void AbrirArquivo(string nomeComExtensao, string extensao);

        string SalvarArquivo(byte[] arquivo, string nomeDoArquivoComExtensao);
    }
}
