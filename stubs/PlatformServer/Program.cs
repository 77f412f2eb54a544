// Stand-in for the platform server that the IDE and its server clients (BridaNia.Communication.Identity, BridaNia.Communication) talk to, bound to
// 127.0.0.1. It serves:
//   - ServiceCenter/ServiceStudio.asmx (SOAP 1.1, document/literal, namespace http://www.bridania.com):
//     the discovery GET, GetPropertiesForHandshake, Handshake, GetProperties, GetInstallationKind,
//     GetLicenseInformation (the answers of an unpaid installation), and the module store: Upload,
//     ListEspaces, ListVersions, Download, DownloadByName;
//   - server.api/v1/health and server.api/v1/environment/handshake-properties (no external identity
//     service: the platform's own identity server is used);
//   - BridaNiaIdentityServer/connect/token (password and refresh_token grants).
// Modules are kept as uploaded (opaque bytes) with their versions, in memory; a module uploaded outside any
// application gets an application key of its own. Start it with e.g.
//   dotnet run --project stubs/PlatformServer -- --urls http://127.0.0.1:5090 --user admin --password admin
using System.Security.Cryptography;
using System.Xml.Linq;
using PlatformServer;

// Reads each SOAP POST, takes the first child of the Body and lets Soap.Dispatch answer it by that
// element's local name. GetPropertiesForHandshake, GetInstallationKind and Handshake are answered
// without credentials, and a bad login to Handshake gives HandshakeResult false rather than a
// fault. Every other operation first checks the call's username (matched case-insensitively) and
// password (matched exactly). A failed check or an unserved operation throws SoapFault, which the
// handler turns into an HTTP 500 fault envelope. Store is the one shared state: its modules,
// versions and refresh tokens are guarded by a single lock. Version ids count across all modules
// while version numbers count within one module, so after one upload to another module, a new
// module's first upload gets Id 2 but Number 1. A refresh token is removed when it is exchanged,
// so each one works once and every token reply carries a new one.
var builder = WebApplication.CreateBuilder(args);
// The discovery GET appends 8 KB to the .asmx path, so the request line must be allowed to be long.
builder.WebHost.ConfigureKestrel(options => options.Limits.MaxRequestLineSize = 64 * 1024);
var app = builder.Build();
var store = new Store(builder.Configuration["user"] ?? "admin", builder.Configuration["password"] ?? "admin");

app.MapGet("/ServiceCenter/{service}", (string service) =>
    service.StartsWith("ServiceStudio.asmx", StringComparison.OrdinalIgnoreCase)
        ? Results.Content("<html><body>ServiceStudio</body></html>", "text/html")
        : Results.NotFound());
app.MapPost("/ServiceCenter/ServiceStudio.asmx", async (HttpContext context) =>
{
    XDocument request = await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted);
    XElement call = request.Root!.Element(Soap.Env + "Body")!.Elements().First();
    string reply;
    try
    {
        reply = Soap.Envelope(Soap.Dispatch(store, call));
    }
    catch (SoapFault fault)
    {
        context.Response.StatusCode = 500;
        reply = Soap.Fault(fault.Message);
    }
    context.Response.ContentType = "text/xml; charset=utf-8";
    await context.Response.WriteAsync(reply);
});
app.MapGet("/server.api/v1/health", () => Results.Json(new { name = "platform", status = "Healthy" }));
app.MapGet("/server.api/v1/environment/handshake-properties", () => Results.Json(new[]
{
    new { id = "IdentityService_ServiceURL", value = "" },
    new { id = "IdentityService_ClientId", value = "" },
}));
app.MapPost("/BridaNiaIdentityServer/connect/token", async (HttpContext context) =>
{
    IFormCollection form = await context.Request.ReadFormAsync();
    string? tokens = store.IssueTokens(form["grant_type"], form["username"], form["password"], form["refresh_token"], form["scope"]);
    return tokens == null
        ? Results.Json(new { error = "invalid_grant" }, statusCode: 400)
        : Results.Content(tokens, "application/json");
});
app.Run();

namespace PlatformServer
{
    class SoapFault(string message) : Exception(message);

    record ModuleVersion(int Id, int Number, byte[] Content, DateTime Uploaded, string User, string CommitMessage);

    class Module(int id, string key, string name)
    {
        public int Id { get; } = id;
        public string Key { get; } = key;
        public string Name { get; } = name;
        public string ApplicationKey { get; set; } = "";
        public List<ModuleVersion> Versions { get; } = new();
    }

    class Store(string user, string password)
    {
        private readonly object sync = new();
        private readonly List<Module> modules = new();
        private readonly Dictionary<string, string> refreshTokens = new();
        private int lastVersionId;

        public bool IsValidLogin(string username, string pass, out string error)
        {
            bool ok = string.Equals(username, user, StringComparison.OrdinalIgnoreCase) && pass == password;
            error = ok ? "" : "Invalid username or password.";
            return ok;
        }

        public void CheckLogin(string username, string pass)
        {
            if (!IsValidLogin(username, pass, out string error))
                throw new SoapFault(error);
        }

        public IEnumerable<KeyValuePair<string, string>> HandshakeProperties() => new Dictionary<string, string>
        {
            ["Version"] = "11.0.0.1",
            ["MinimumPlatformFactoryVersion"] = "11.0.0.0",
            ["ServerName"] = "PlatformServer",
        };

        public IEnumerable<KeyValuePair<string, string>> Properties() => HandshakeProperties().Concat(new Dictionary<string, string>
        {
            ["LicenseEdition"] = "Free",
            ["InstallationKind"] = "Development",
        });

        /// <summary>A new module when catalogId names none, else a new version of module catalogId.</summary>
        public (Module module, ModuleVersion version) Upload(byte[] content, int catalogId, string commitMessage, string applicationKey, string uploader)
        {
            lock (sync)
            {
                Module? module = modules.FirstOrDefault(m => m.Id == catalogId);
                if (module == null)
                {
                    int id = modules.Count + 1;
                    // A module uploaded outside any application gets an application of its own.
                    module = new Module(id, Guid.NewGuid().ToString(), "Module" + id) { ApplicationKey = string.IsNullOrEmpty(applicationKey) ? Guid.NewGuid().ToString() : applicationKey };
                    modules.Add(module);
                }
                var version = new ModuleVersion(++lastVersionId, module.Versions.Count + 1, content, DateTime.UtcNow, uploader, commitMessage ?? "");
                module.Versions.Add(version);
                return (module, version);
            }
        }

        public List<Module> Modules()
        {
            lock (sync) return modules.ToList();
        }

        public Module? Find(Func<Module, bool> match)
        {
            lock (sync) return modules.FirstOrDefault(match);
        }

        /// <summary>The version versionId of the module, or its last version when versionId is 0 or less.</summary>
        public ModuleVersion? Version(Module module, int versionId)
        {
            lock (sync) return versionId > 0 ? module.Versions.FirstOrDefault(v => v.Id == versionId) : module.Versions.LastOrDefault();
        }

        public string? IssueTokens(string? grantType, string? username, string? pass, string? refreshToken, string? scope)
        {
            string? subject;
            lock (sync)
            {
                if (grantType == "password")
                    subject = IsValidLogin(username ?? "", pass ?? "", out _) ? user : null;
                else if (grantType == "refresh_token" && refreshToken != null && refreshTokens.Remove(refreshToken, out string? owner))
                    subject = owner;
                else
                    subject = null;
                if (subject == null)
                    return null;
                string refresh = NewToken();
                refreshTokens[refresh] = subject;
                return System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, object>
                {
                    ["access_token"] = NewToken(),
                    ["id_token"] = NewToken(),
                    ["refresh_token"] = refresh,
                    ["token_type"] = "Bearer",
                    ["expires_in"] = 3600,
                    ["scope"] = scope ?? "",
                });
            }
        }

        private static string NewToken() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
    }

    static class Soap
    {
        public static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";
        public static readonly XNamespace Ns = "http://www.bridania.com";

        public static string Envelope(XElement body) =>
            new XDocument(new XElement(Env + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Env), new XElement(Env + "Body", body))).ToString();

        public static string Fault(string message) =>
            Envelope(new XElement(Env + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", message)));

        static string S(XElement call, string name) => (string?)call.Element(Ns + name) ?? "";
        static int I(XElement call, string name) => int.TryParse(S(call, name), out int v) ? v : 0;

        static XElement Response(string operation, params object[] content) => new(Ns + (operation + "Response"), content);
        static XElement E(string name, object value) => new(Ns + name, value switch
        {
            bool b => b ? "true" : "false",
            DateTime d => d.ToString("o"),
            byte[] bytes => Convert.ToBase64String(bytes),
            _ => value,
        });

        static XElement PropertyList(string element, IEnumerable<KeyValuePair<string, string>> properties) =>
            new(Ns + element, properties.Select(p => new XElement(Ns + "Properties", E("propertyName", p.Key), E("propertyValue", p.Value))));

        static XElement Feature(string name, string consumed, string limit) => new(Ns + name, E("Consumed", consumed), E("Limit", limit));

        /// <summary>A ModuleInfo record, its members in the contract's order.</summary>
        static XElement ModuleInfo(Module module, ModuleVersion version) => new(Ns + "ModuleInfo",
            E("ModuleKind", "eSpace"), E("Id", module.Id), E("Version_Id", version.Id), E("SS_Key", module.Key), E("Name", module.Name),
            E("Version", version.Number), E("Uploaded_Date", version.Uploaded), E("Uploader_Name", version.User), E("Is_MultiTenant", false),
            E("Is_Running", false), E("CommitMessage", version.CommitMessage), E("UploaderUsername", version.User), E("Has_PublicElements", false),
            E("Default_Theme_Is_Mobile", false), E("ApplicationName", ""), E("ApplicationKey", module.ApplicationKey), E("IsSystem", false), E("ESpaceKind", "Reactive"),
            new XElement(Ns + "Messages"));

        static XElement Download(Store store, string operation, Module? module, int versionId, string resultName, string contentName)
        {
            ModuleVersion? version = module == null ? null : store.Version(module, versionId);
            if (module == null || version == null)
                return Response(operation, E(resultName, false), E("uploadDate", DateTime.MinValue), E("isPublishedVersion", false));
            return Response(operation, E(resultName, true), E(contentName, version.Content), E("uploadDate", version.Uploaded),
                E("uploadUser", version.User), E("isPublishedVersion", false));
        }

        public static XElement Dispatch(Store store, XElement call)
        {
            string op = call.Name.LocalName;
            switch (op)
            {
                case "GetPropertiesForHandshake":
                    return Response(op, PropertyList("properties", store.HandshakeProperties()));
                case "GetInstallationKind":
                    return Response(op, E("InstallationKind", "Development"), E("DatabaseKind", "SqlServer"), E("ApplicationServerType", "IIS"), E("HasProfilerMetrics", false));
                case "Handshake":
                {
                    bool ok = store.IsValidLogin(S(call, "username"), S(call, "password"), out string error);
                    return Response(op, E("HandshakeResult", ok), E("error", error));
                }
            }
            string username = S(call, "username");
            store.CheckLogin(username, S(call, "password"));
            switch (op)
            {
                case "GetProperties":
                    return Response(op, PropertyList("GetPropertiesResult", store.Properties()));
                case "GetLicenseInformation":
                    return Response(op,
                        new XElement(Ns + "licenseInfo", E("Schema", "1"), E("UID", "00000000-0000-0000-0000-000000000000"), E("Creation", ""), E("Term", ""),
                            E("Warn", ""), E("Grace", ""), E("Type", "Free"), E("Edition", "Free"), E("Serial", ""), E("Organization", ""),
                            new XElement(Ns + "State", E("Answer", "OK"), new XElement(Ns + "Message", E("Id", "LicenseState"),
                                E("Message", "The license of this environment is valid."), E("Detail", ""), E("HelpRef", 0), E("Submitable", false)))),
                        Feature("softwareUnits", "0", "0"), Feature("namedUsers", "1", "1"), E("serverDate", DateTime.UtcNow), E("trialCommunityInstalled", false));
                case "Upload":
                {
                    var (module, version) = store.Upload(Convert.FromBase64String(S(call, "eSpace")), I(call, "catalogId"), S(call, "commitMessage"), S(call, "applicationKey"), username);
                    return Response(op, E("eSpaceId", module.Id), E("versionId", version.Id), new XElement(Ns + "messages"), E("existsWithDifferentKey", false));
                }
                case "ListEspaces":
                    return Response(op, new XElement(Ns + "Result", store.Modules().Where(m => m.Versions.Count > 0).Select(m => ModuleInfo(m, m.Versions.Last()))));
                case "ListVersions":
                {
                    Module? module = store.Find(m => m.Key == S(call, "eSpaceGUID"));
                    return Response(op, new XElement(Ns + "eSpaceVersions", module?.Versions.Select(v => ModuleInfo(module, v))));
                }
                case "Download":
                    return Download(store, op, store.Find(m => m.Key == S(call, "eSpaceGUID")), I(call, "versionId"), "DownloadResult", "archive");
                case "DownloadByName":
                    return Download(store, op, store.Find(m => m.Name == S(call, "eSpaceName")), I(call, "versionId"), "success", "eSpace");
                default:
                    throw new SoapFault("Operation " + op + " is not served by this stand-in.");
            }
        }
    }
}
