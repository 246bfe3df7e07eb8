// Stand-in for the Melbevex app's backend API and the ViaCep CEP service, which can't be reached here: the data it keeps.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace MelbevexApi;

/// <summary>
/// The records, kept in memory as JSON objects in the app's own wire shape (API.md §3), one table per kind, keyed by Id.
/// Prescribers are kept flat (their children in Telefones/Enderecos/MelhoresHorarios, linked by the *Id fields) and
/// nested again on the way out. Every method takes the lock: Kestrel serves requests concurrently.
/// </summary>
public sealed class DataStore
{
    public static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(12);

    // (nested property, its *Id field, table) of a prescriber's children.
    static readonly (string Campo, string CampoId, string Tabela)[] Filhos =
    {
        ("Celular", "CelularId", "Telefones"), ("Telefone", "TelefoneId", "Telefones"),
        ("TelefoneResidencial", "TelefoneResidencialId", "Telefones"),
        ("EnderecoComercial", "EnderecoComercialId", "Enderecos"), ("EnderecoResidencial", "EnderecoResidencialId", "Enderecos"),
        ("MelhoresHorarios", "MelhoresHorariosId", "MelhoresHorarios"),
    };

    // The kinds enviar-alteracoes stores, and the navigation properties it drops (they always arrive null).
    static readonly (string Tabela, string[] Navegacao)[] Recebidos =
    {
        ("Telefones", new string[0]), ("Enderecos", new[] { "Estado" }), ("MelhoresHorarios", new string[0]),
        ("Prescritores", Filhos.Select(f => f.Campo).ToArray()), ("Agendamentos", new[] { "Prescritor", "Visita" }),
        ("Visitas", new[] { "Prescritor", "TipoDeObservacao" }), ("Vendas", new[] { "Prescritor" }),
    };

    readonly object gate = new();
    readonly Dictionary<string, Dictionary<Guid, JsonObject>> tabelas = new();
    readonly List<JsonObject> estados = new(), ceps = new();
    // Tokens are signed, not kept, so they stay valid across restarts as a real server's would.
    static readonly byte[] ChaveDosTokens = Encoding.UTF8.GetBytes("melbevex-api-stub");

    static string Assinar(string conteudo) => Convert.ToHexString(HMACSHA256.HashData(ChaveDosTokens, Encoding.UTF8.GetBytes(conteudo)));

    Dictionary<Guid, JsonObject> Tabela(string nome) =>
        tabelas.TryGetValue(nome, out var t) ? t : tabelas[nome] = new Dictionary<Guid, JsonObject>();

    void Put(string tabela, JsonObject registro) => Tabela(tabela)[Id(registro)] = registro;

    IEnumerable<JsonObject> Rows(string tabela, Func<JsonObject, bool> filtro) => Tabela(tabela).Values.Where(filtro);

    public string Summary()
    {
        lock (gate)
            return string.Join(", ", tabelas.Select(t => $"{t.Key} {t.Value.Count}")) + $", Estados {estados.Count}, Ceps {ceps.Count}";
    }

    // ---- seed -------------------------------------------------------------------------------------------------

    /// <summary>
    /// Reads the seed (see seed.json): dates of appointments, visits and sales are given as "Dia" (days from the
    /// server's start date) plus "Hora"; prescribers' phones are plain numbers, their addresses a Cep (street,
    /// district, city and state come from "Ceps"), their best hours the name of a pattern in "MelhoresHorarios".
    /// Ids of the records the seed does not name are derived from their parent's Id, so they survive a restart.
    /// </summary>
    public static DataStore Load(string path)
    {
        var seed = JsonNode.Parse(File.ReadAllText(path), null,
            new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).AsObject();
        var s = new DataStore();
        var hoje = DateTime.Today;
        var cadastro = (string)seed["DataDeCadastro"] ?? Stamp(hoje.AddYears(-1));

        var conta = Clone(seed["Conta"]);
        var contaId = Id(conta);
        Default(conta, "DataDeCadastro", cadastro);
        Default(conta, "DataDeSincronizacao", Stamp(DateTime.Now));
        conta["Sync"] = false;
        s.Put("Contas", conta);

        s.estados.AddRange(seed["Estados"].AsArray().Select(Clone));
        s.ceps.AddRange(seed["Ceps"].AsArray().Select(Clone));
        foreach (var tipo in seed["TiposDeObservacoes"].AsArray())
            s.Put("TiposDeObservacoes", Base(Clone(tipo), contaId, cadastro));
        foreach (var categoria in seed["CategoriaDasLiteraturas"].AsArray())
            s.Put("CategoriaDasLiteraturas", Base(Clone(categoria), contaId, cadastro));
        foreach (var item in seed["Literaturas"].AsArray())
        {
            var literatura = Clone(item);
            var arquivo = (JsonObject)literatura["Arquivo"];
            literatura.Remove("Arquivo");
            s.Put("Arquivos", new JsonObject
            {
                ["Id"] = (string)arquivo["Id"], ["ContaId"] = contaId, ["Nome"] = (string)arquivo["Nome"],
                ["Extensao"] = (string)arquivo["Extensao"], ["ByteDoArquivo"] = (string)arquivo["Conteudo"],
            });
            literatura["ArquivoId"] = (string)arquivo["Id"];
            s.Put("Literaturas", Base(literatura, contaId, cadastro));
        }

        var padroes = seed["MelhoresHorarios"].AsObject();
        foreach (var item in seed["Usuarios"].AsArray())
        {
            var usuario = Clone(item);
            var prescritores = usuario["Prescritores"]?.AsArray() ?? new JsonArray();
            usuario.Remove("Prescritores");
            Default(usuario, "ContaId", contaId);
            Default(usuario, "DataDeCadastro", cadastro);
            Default(usuario, "DataDeAlteracao", null);
            usuario["ManterConectado"] = false;
            usuario["Sync"] = false;
            s.Put("Usuarios", usuario);
            foreach (var prescritor in prescritores)
                s.LoadPrescritor(Clone(prescritor), Id(usuario), contaId, cadastro, hoje, padroes);
        }
        return s;
    }

    void LoadPrescritor(JsonObject p, Guid usuarioId, Guid contaId, string cadastro, DateTime hoje, JsonObject padroes)
    {
        var id = Id(p);
        var agendamentos = Take(p, "Agendamentos");
        var visitas = Take(p, "Visitas");
        var vendas = Take(p, "Vendas");
        p["UsuarioId"] = usuarioId;
        Default(p, "Ativo", true);
        Base(p, contaId, cadastro);

        foreach (var (campo, campoId, tabela) in Filhos)
        {
            var valor = p[campo];
            p.Remove(campo);
            if (valor == null)
            {
                Default(p, campoId, null);
                continue;
            }
            var filho = tabela switch
            {
                "Telefones" => new JsonObject { ["Numero"] = (string)valor },
                "MelhoresHorarios" => Clone(padroes[(string)valor]),
                _ => Endereco(Clone(valor)),
            };
            filho["Id"] = Derived(id, campo);
            filho["ContaId"] = contaId;
            Default(filho, "DataDeCadastro", cadastro);
            Default(filho, "DataDeAlteracao", null);
            filho["Sync"] = false;
            Put(tabela, filho);
            p[campoId] = filho["Id"].DeepClone();
        }
        Put("Prescritores", p);

        var n = 0;
        foreach (var a in agendamentos)
            Put("Agendamentos", Base(new JsonObject
            {
                ["Id"] = Derived(id, "Agendamento/" + n++), ["ContaId"] = contaId, ["UsuarioId"] = usuarioId, ["PrescritorId"] = id,
                ["DataDoAgendamento"] = At(hoje, a), ["VisitaId"] = null,
            }, contaId, cadastro));
        n = 0;
        foreach (var v in visitas)
        {
            var tipo = Rows("TiposDeObservacoes", t => (string)t["Descricao"] == (string)v["Tipo"]).Single();
            Put("Visitas", Base(new JsonObject
            {
                ["Id"] = Derived(id, "Visita/" + n++), ["ContaId"] = contaId, ["UsuarioId"] = usuarioId, ["PrescritorId"] = id,
                ["DataDaVisita"] = At(hoje, v), ["DataDeCadastro"] = At(hoje, v), ["TipoDeObservacaoId"] = tipo["Id"].DeepClone(),
                ["Observacoes"] = (string)v["Observacoes"], ["Latitude"] = null, ["Longitude"] = null,
            }, contaId, cadastro));
        }
        n = 0;
        foreach (var v in vendas)
            Put("Vendas", Base(new JsonObject
            {
                ["Id"] = Derived(id, "Venda/" + n++), ["ContaId"] = contaId, ["PrescritorId"] = id, ["DataDeCadastro"] = At(hoje, v),
                ["TotalDeFormulas"] = (int)v["TotalDeFormulas"], ["Valor"] = (decimal)v["Valor"],
            }, contaId, cadastro));
    }

    // An address given by Cep takes the street, district, city and state the CEP table holds for it.
    JsonObject Endereco(JsonObject e)
    {
        var cep = ceps.Single(c => Digits((string)c["cep"]) == (string)e["Cep"]);
        Default(e, "Rua", (string)cep["logradouro"]);
        Default(e, "Bairro", (string)cep["bairro"]);
        Default(e, "Cidade", (string)cep["localidade"]);
        Default(e, "Complemento", null);
        Default(e, "EstadoId", (int)estados.Single(x => (string)x["Uf"] == (string)cep["uf"])["CodigoIbge"]);
        return e;
    }

    // ---- login and tokens -------------------------------------------------------------------------------------

    /// <summary>A TokenDto when the e-mail (any case) and the password (plaintext, or its MD5 in any case) match; else null.</summary>
    public JsonObject Login(string email, string senha)
    {
        if (email == null || senha == null)
            return null;
        lock (gate)
        {
            var usuario = Rows("Usuarios", u => string.Equals((string)u["Email"], email, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            var md5 = (string)usuario?["Senha"];
            if (md5 == null || !(string.Equals(senha, md5, StringComparison.OrdinalIgnoreCase) || Md5(senha) == md5.ToUpperInvariant()))
                return null;
            var agora = DateTimeOffset.Now;
            var conteudo = $"{Id(usuario):N}.{(agora + TokenLifetime).ToUnixTimeSeconds()}.{Convert.ToHexString(RandomNumberGenerator.GetBytes(8))}";
            var token = conteudo + "." + Assinar(conteudo);
            // Local time with its offset: the app compares the expiry with the device's local clock (API.md §4.6).
            return new JsonObject
            {
                ["Autenticado"] = true, ["DataDeCriacao"] = agora.ToString("o"), ["DataDeExpiracao"] = (agora + TokenLifetime).ToString("o"),
                ["Id"] = null, ["Mensagem"] = "Usuário autenticado.", ["TokenDeAcesso"] = token, ["UsuarioId"] = Id(usuario),
            };
        }
    }

    /// <summary>The user of a live token given as an Authorization header value ("Bearer ..."), or null.</summary>
    public JsonObject UserOfToken(string authorization)
    {
        const string prefixo = "Bearer ";
        if (authorization == null || !authorization.StartsWith(prefixo, StringComparison.OrdinalIgnoreCase))
            return null;
        var partes = authorization.Substring(prefixo.Length).Trim().Split('.');
        if (partes.Length != 4 || Assinar(string.Join(".", partes, 0, 3)) != partes[3]
            || DateTimeOffset.FromUnixTimeSeconds(long.Parse(partes[1])) <= DateTimeOffset.Now)
            return null;
        lock (gate)
            return Tabela("Usuarios").GetValueOrDefault(Guid.Parse(partes[0]));
    }

    // ---- sync -------------------------------------------------------------------------------------------------

    /// <summary>A SincronizacaoDto with everything of the user and of the user's account; every list non-null.</summary>
    public JsonObject Download(JsonObject usuarioLogado)
    {
        lock (gate)
        {
            var usuarioId = Id(usuarioLogado);
            var contaId = Ref(usuarioLogado, "ContaId").Value;
            var usuario = Out(usuarioLogado);
            usuario["ManterConectado"] = false;
            var telefones = new JsonArray();
            var enderecos = new JsonArray();
            var horarios = new JsonArray();
            var prescritores = new JsonArray();
            foreach (var p in Rows("Prescritores", p => Ref(p, "UsuarioId") == usuarioId))
            {
                var prescritor = Out(p);
                foreach (var (campo, campoId, tabela) in Filhos)
                {
                    var filho = Ref(p, campoId) is Guid id && Tabela(tabela).TryGetValue(id, out var f) ? Out(f) : null;
                    prescritor[campo] = filho;
                    if (filho != null)
                        (tabela == "Telefones" ? telefones : tabela == "Enderecos" ? enderecos : horarios).Add(filho.DeepClone());
                }
                prescritores.Add(prescritor);
            }
            var meus = Rows("Prescritores", p => Ref(p, "UsuarioId") == usuarioId).Select(Id).ToHashSet();
            return new JsonObject
            {
                ["Agendamentos"] = List("Agendamentos", a => Ref(a, "UsuarioId") == usuarioId),
                ["CategoriaDasLiteraturas"] = List("CategoriaDasLiteraturas", c => Ref(c, "ContaId") == contaId),
                ["Configuracao"] = null,
                ["Conta"] = Tabela("Contas").TryGetValue(contaId, out var conta) ? Out(conta) : null,
                ["Enderecos"] = enderecos,
                ["Erro"] = null,
                ["Estados"] = new JsonArray(estados.Select(e => (JsonNode)e.DeepClone()).ToArray()),
                ["Literaturas"] = new JsonArray(),
                ["MelhoresHorarios"] = horarios,
                ["Prescritores"] = prescritores,
                ["Sucesso"] = true,
                ["Telefones"] = telefones,
                ["TiposDeObservacoes"] = List("TiposDeObservacoes", t => Ref(t, "ContaId") == contaId),
                ["Usuario"] = usuario,
                ["UsuarioId"] = usuarioId,
                ["Vendas"] = List("Vendas", v => Ref(v, "PrescritorId") is Guid p && meus.Contains(p)),
                ["Visitas"] = List("Visitas", v => Ref(v, "UsuarioId") == usuarioId),
            };
        }
    }

    /// <summary>
    /// Stores what the app uploads (a SincronizacaoDto), upserting by Id with Sync false. Prescribers' children come in
    /// the flat Telefones/Enderecos/MelhoresHorarios lists; nested ones, if a client sends them, are taken too.
    /// Returns an error text, or null when everything was stored.
    /// </summary>
    public string Upload(JsonObject usuario, JsonObject alteracoes)
    {
        var usuarioId = Id(usuario);
        var contaId = Ref(usuario, "ContaId").Value;
        var recebidos = new List<(string Tabela, JsonObject Registro)>();
        foreach (var (tabela, navegacao) in Recebidos)
        {
            if (alteracoes[tabela] is not JsonArray lista)
                continue;
            foreach (var item in lista)
            {
                if (item is not JsonObject registro || Ref(registro, "Id") == null)
                    return $"{tabela}: todo registro precisa de um Id.";
                registro = Clone(registro);
                if (registro.ContainsKey("UsuarioId") && Ref(registro, "UsuarioId") != usuarioId)
                    return $"{tabela} {registro["Id"]}: pertence a outro usuário.";
                if (tabela == "Prescritores")
                    foreach (var (campo, campoId, filhos) in Filhos)
                        if (registro[campo] is JsonObject filho && Ref(filho, "Id") != null)
                        {
                            recebidos.Add((filhos, Clone(filho)));
                            registro[campoId] = filho["Id"].DeepClone();
                        }
                foreach (var nome in navegacao)
                    registro.Remove(nome);
                if (Ref(registro, "ContaId") == null)
                    registro["ContaId"] = contaId;
                registro["Sync"] = false;
                recebidos.Add((tabela, registro));
            }
        }
        lock (gate)
            foreach (var (tabela, registro) in recebidos)
                Put(tabela, registro);
        return null;
    }

    /// <summary>The account's literatures the app lacks, or holds with another hash, as LiteraturaApiDto items.</summary>
    public JsonArray LiteraturesWithoutFile(JsonObject usuario, JsonObject pedido)
    {
        var contaId = Ref(usuario, "ContaId").Value;
        var existentes = new Dictionary<Guid, string>();
        foreach (var item in pedido["LiteraturasExistentes"] as JsonArray ?? new JsonArray())
            if (item is JsonObject e && Ref(e, "LiteraturaId") is Guid id)
                existentes[id] = (string)e["Hash"];
        lock (gate)
        {
            var resposta = new JsonArray();
            foreach (var l in Rows("Literaturas", l => Ref(l, "ContaId") == contaId && !(bool)l["Excluido"]))
            {
                if (existentes.TryGetValue(Id(l), out var hash) && SameId(hash, (string)l["HashAlteracao"]))
                    continue;
                var item = Out(l);
                item["UsuarioId"] = null;
                item["Arquivo"] = null;
                item["Categorias"] = new JsonArray((l["Categorias"]?.AsArray() ?? new JsonArray())
                    .Select(c => Tabela("CategoriaDasLiteraturas").GetValueOrDefault(AsGuid(c) ?? Guid.Empty))
                    .Where(c => c != null).Select(c => (JsonNode)Out(c)).ToArray());
                item.Remove("Sync");
                resposta.Add(item);
            }
            return resposta;
        }
    }

    /// <summary>An ArquivoApiDto for a file of the user's account, or null.</summary>
    public JsonObject Arquivo(JsonObject usuario, Guid arquivoId)
    {
        lock (gate)
        {
            if (!Tabela("Arquivos").TryGetValue(arquivoId, out var a) || Ref(a, "ContaId") != Ref(usuario, "ContaId"))
                return null;
            return new JsonObject
            {
                ["ByteDoArquivo"] = (string)a["ByteDoArquivo"], ["ContaId"] = a["ContaId"].DeepClone(),
                ["Extensao"] = ((string)a["Extensao"]).ToLowerInvariant(), ["Nome"] = (string)a["Nome"],
            };
        }
    }

    /// <summary>The ViaCep reply for an 8-digit CEP, or null when the table lacks it.</summary>
    public JsonObject Cep(string digitos)
    {
        lock (gate)
            return ceps.Where(c => Digits((string)c["cep"]) == digitos).Select(c => (JsonObject)c.DeepClone()).FirstOrDefault();
    }

    // ---- helpers ----------------------------------------------------------------------------------------------

    JsonArray List(string tabela, Func<JsonObject, bool> filtro) =>
        new(Rows(tabela, filtro).Select(r => (JsonNode)Out(r)).ToArray());

    // A copy to send: Sync is always false on the way out (API.md §0).
    static JsonObject Out(JsonObject registro)
    {
        var copia = Clone(registro);
        copia["Sync"] = false;
        return copia;
    }

    static JsonObject Base(JsonObject r, Guid contaId, string cadastro)
    {
        Default(r, "ContaId", contaId);
        Default(r, "DataDeCadastro", cadastro);
        Default(r, "Excluido", false);
        foreach (var campo in new[] { "DataDeAlteracao", "DataDeExclusao", "UsuarioDeCadastroId", "UsuarioDeExclusaoId" })
            Default(r, campo, null);
        r["Sync"] = false;
        return r;
    }

    static void Default(JsonObject o, string nome, JsonNode valor)
    {
        if (!o.ContainsKey(nome))
            o[nome] = valor;
    }

    static JsonArray Take(JsonObject o, string nome)
    {
        var lista = o[nome]?.AsArray() ?? new JsonArray();
        o.Remove(nome);
        return lista;
    }

    static JsonObject Clone(JsonNode n) => (JsonObject)n.DeepClone();

    public static Guid Id(JsonObject o) => Ref(o, "Id").Value;

    // A Guid field, whether it holds a Guid or the text of one (as parsed JSON does).
    static Guid? Ref(JsonObject o, string nome) => AsGuid(o[nome]);

    static Guid? AsGuid(JsonNode n) =>
        n is JsonValue v && (v.TryGetValue<Guid>(out var g) || v.TryGetValue<string>(out var s) && Guid.TryParse(s, out g)) ? g : null;

    static bool SameId(string a, string b) =>
        Guid.TryParse(a, out var x) && Guid.TryParse(b, out var y) ? x == y : string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    static Guid Derived(Guid pai, string parte) => new(MD5.HashData(Encoding.UTF8.GetBytes(pai + "/" + parte)));

    static string At(DateTime hoje, JsonNode quando) =>
        Stamp(hoje.AddDays((int)quando["Dia"]) + TimeSpan.Parse((string)quando["Hora"] ?? "12:00", CultureInfo.InvariantCulture));

    static string Stamp(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

    static string Digits(string s) => new(s.Where(char.IsAsciiDigit).ToArray());

    static string Md5(string texto) => Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes(texto)));
}
