// Stand-in for the Melbevex app's backend API and the ViaCep CEP service, which can't be reached here: the entry point.
namespace MelbevexApi;

public static class Program
{
    // dotnet run --project stubs/MelbevexApi -- --urls http://127.0.0.1:5080 [--Seed other-seed.json]
    public static void Main(string[] args) => MelbevexApiServer.Build(args).Run();
}
