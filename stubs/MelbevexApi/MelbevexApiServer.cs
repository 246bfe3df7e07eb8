// Stand-in for the Melbevex app's backend API and the ViaCep CEP service, which can't be reached here: the routes.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace MelbevexApi;

public static class MelbevexApiServer
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    static readonly JsonSerializerOptions Output = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly JsonNodeOptions Input = new() { PropertyNameCaseInsensitive = true };

    /// <summary>
    /// Builds the API on 127.0.0.1 at the address of <c>--urls</c> (default <see cref="DefaultUrl"/>; port 0 picks a
    /// free one, read it from <c>app.Urls</c> after <c>StartAsync</c>). The data starts from <paramref name="seedFile"/>,
    /// else the <c>--Seed</c> setting, else the seed.json shipped beside the assembly; changes live in memory only.
    /// </summary>
    public static WebApplication Build(string[] args, string seedFile = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        var urls = builder.Configuration["urls"] ?? DefaultUrl;
        foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries))
            if (new Uri(url).Host != "127.0.0.1")
                throw new ArgumentException($"The stand-in API listens on 127.0.0.1 only, not on {url}.");
        builder.WebHost.UseUrls(urls);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

        var store = DataStore.Load(seedFile ?? builder.Configuration["Seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
        var app = builder.Build();
        app.Services.GetRequiredService<ILoggerFactory>().CreateLogger("MelbevexApi").LogInformation("Seed: {Resumo}", store.Summary());

        app.MapPost("/login", async (HttpRequest request) =>
        {
            var body = await ReadJson(request);
            if (body is not JsonObject login)
                return Json(new JsonObject { ["Autenticado"] = false, ["Mensagem"] = "Requisição de login inválida." }, 400);
            var token = store.Login(Text(login, "Login"), Text(login, "Senha"));
            return token != null
                ? Json(token)
                : Json(new JsonObject { ["Autenticado"] = false, ["Mensagem"] = "Usuário ou senha inválidos." }, 401);
        });

        app.MapGet("/sync/dados-iniciais/{usuarioId}", (HttpRequest request, string usuarioId) =>
            WithUser(store, request, usuarioId, usuario => Json(store.Download(usuario))));

        app.MapPost("/sync/receber-atualizacoes", async (HttpRequest request) =>
        {
            var body = await ReadJson(request);
            return WithUser(store, request, Text(body, "UsuarioId"), usuario =>
                body is JsonObject ? Json(store.Download(usuario)) : BadRequest());
        });

        app.MapPost("/sync/enviar-alteracoes", async (HttpRequest request) =>
        {
            var body = await ReadJson(request);
            return WithUser(store, request, Text(body, "UsuarioId"), usuario =>
            {
                if (body is not JsonObject alteracoes)
                    return BadRequest();
                var erro = store.Upload(usuario, alteracoes);
                return erro == null
                    ? Json(new JsonObject { ["Sucesso"] = true, ["Erro"] = null })
                    : Results.Text(erro, "text/plain; charset=utf-8", statusCode: 400);
            });
        });

        app.MapPost("/sync/literaturas-sem-arquivo", async (HttpRequest request) =>
        {
            var body = await ReadJson(request);
            return WithUser(store, request, Text(body, "UsuarioId"), usuario =>
                body is JsonObject pedido ? Json(store.LiteraturesWithoutFile(usuario, pedido)) : BadRequest());
        });

        app.MapGet("/sync/arquivo-literatura/{arquivoId}", (HttpRequest request, string arquivoId) =>
            WithUser(store, request, null, usuario =>
            {
                var arquivo = Guid.TryParse(arquivoId, out var id) ? store.Arquivo(usuario, id) : null;
                return arquivo != null ? Json(arquivo) : Results.Text("Arquivo não encontrado.", "text/plain; charset=utf-8", statusCode: 404);
            }));

        // ViaCep's shape: 400 for a malformed CEP, {"erro":true} for one it does not know.
        app.MapGet("/ws/{cep}/json", (string cep) =>
        {
            var digitos = new string(cep.Where(char.IsAsciiDigit).ToArray());
            if (digitos.Length != 8 || digitos.Length != cep.Replace("-", "").Length)
                return Results.Text("CEP inválido.", "text/plain; charset=utf-8", statusCode: 400);
            return Json(store.Cep(digitos) ?? new JsonObject { ["erro"] = true });
        });

        return app;
    }

    // The sync routes need a live Bearer token; a user id named in the path or body must be the token's own.
    static IResult WithUser(DataStore store, HttpRequest request, string usuarioId, Func<JsonObject, IResult> handler)
    {
        var usuario = store.UserOfToken(request.Headers.Authorization.ToString());
        if (usuario == null)
            return Results.Text("Token de acesso ausente, inválido ou expirado.", "text/plain; charset=utf-8", statusCode: 401);
        if (usuarioId != null && !(Guid.TryParse(usuarioId, out var id) && id == DataStore.Id(usuario)))
            return Results.Text($"O token de acesso não é do usuário {usuarioId}.", "text/plain; charset=utf-8", statusCode: 403);
        return handler(usuario);
    }

    static async Task<JsonNode> ReadJson(HttpRequest request)
    {
        var text = await new StreamReader(request.Body).ReadToEndAsync();
        try { return JsonNode.Parse(text, Input); }
        catch (JsonException) { return null; }
    }

    static string Text(JsonNode node, string name) =>
        node is JsonObject o && o[name] is JsonValue v && v.TryGetValue<string>(out var s) ? s : null;

    static IResult Json(JsonNode node, int status = 200) =>
        Results.Text(node.ToJsonString(Output), "application/json; charset=utf-8", statusCode: status);

    static IResult BadRequest() => Results.Text("O corpo da requisição não é um objeto JSON.", "text/plain; charset=utf-8", statusCode: 400);
}
