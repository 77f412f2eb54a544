// Stand-in for the platform's Solutions web service (SOAP 1.1, document/literal, namespace
// http://www.bridania.com) at /ServiceCenter/Solutions.asmx, for the OSP tool. It keeps each published
// package in --data (default: a new temp folder), publishes the modules the package holds, and reports
// the publication's progress as messages that become visible over time. Start it with e.g.
//   dotnet run --project stubs/SolutionsService -- --urls http://127.0.0.1:5080 --user admin --password admin
using System.IO.Compression;
using System.Xml.Linq;
using SolutionsService;

// Serves one SOAP endpoint: a GET gets a fixed HTML page, and a POST has its envelope loaded, the
// first element inside Body taken as the call, and Soap.Dispatch choosing the operation by that
// element's local name, with a response envelope sent back, or status 500 and a fault envelope
// when a SoapFault is thrown. Every operation other than GetPropertiesForHandshake and Handshake
// first has its Username and Password checked against the configured login. Store keeps
// publications in memory under one lock, numbered from 1. Publish writes the uploaded bytes into
// the data folder, lists the zip's .oml and .xif entries and records them as running, and
// PublishRunning lists the running ones again. All of a publication's messages are recorded at
// once, but MessagesXml shows message i only once i steps of stepms milliseconds (default 200)
// have passed since the start, so callers polling GetMessages with LastSeenId see progress and
// then "done".
var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
var store = new Store(
    builder.Configuration["user"] ?? "admin",
    builder.Configuration["password"] ?? "admin",
    builder.Configuration["data"] ?? Directory.CreateTempSubdirectory("solutions").FullName,
    int.TryParse(builder.Configuration["stepms"], out var ms) ? ms : 200);

app.MapGet("/ServiceCenter/Solutions.asmx", () => Results.Content("<html><body>Solutions</body></html>", "text/html"));
app.MapPost("/ServiceCenter/Solutions.asmx", async (HttpContext context) =>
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
app.Run();

namespace SolutionsService
{
    class SoapFault(string message) : Exception(message);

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
        static bool B(XElement call, string name) => bool.TryParse(S(call, name), out bool v) && v;

        static XElement Response(string operation, params object[] content) => new(Ns + (operation + "Response"), content);
        static XElement E(string name, object value) => new(Ns + name, value is bool b ? (b ? "true" : "false") : value);
        static XElement PropertyList(string operation, IEnumerable<KeyValuePair<string, string>> properties) =>
            Response(operation, new XElement(Ns + (operation + "Result"), properties.Select(p => new XElement(Ns + "Properties", E("Name", p.Key), E("Value", p.Value)))));

        public static XElement Dispatch(Store store, XElement call)
        {
            string op = call.Name.LocalName;
            if (op == "GetPropertiesForHandshake")
                return PropertyList(op, store.HandshakeProperties());
            if (op == "Handshake")
            {
                bool ok = store.IsValidLogin(S(call, "Username"), S(call, "Password"), out string error);
                return Response(op, E("HandshakeResult", ok), E("Error", error));
            }
            store.CheckLogin(S(call, "Username"), S(call, "Password"));
            switch (op)
            {
                case "TestLogin":
                    return Response(op, E("TestLoginResult", "OK"));
                case "GetProperties":
                    return PropertyList(op, store.Properties());
                case "Publish":
                {
                    byte[] file = Convert.FromBase64String(S(call, "File"));
                    var mappings = call.Element(Ns + "CatalogMappings")?.Elements(Ns + "DBCatalogMapping")
                        .Select(m => S(m, "EspaceName") + "=" + S(m, "CatalogName")).ToList() ?? new List<string>();
                    Publication pub = store.Publish(file, Path.GetFileName(S(call, "Filename")), B(call, "JustUpload"), B(call, "CleanPublish"), mappings);
                    return Response(op, E("PublishResult", pub.MessagesXml(0)), E("SolutionPubId", pub.Id), E("PackUID", pub.PackUid),
                        E("PackSchemaVersion", 3), E("NeedsConfiguration", false));
                }
                case "PublishRunning":
                {
                    Publication pub = store.PublishRunning(S(call, "SolutionName"), B(call, "CleanPublish"));
                    return Response(op, E("PublishRunningResult", 0), E("SolutionPubId", pub.Id));
                }
                case "PublishWithoutConfiguration":
                    store.Get(I(call, "SolutionPubId"));
                    return Response(op);
                case "GetMessages":
                    return Response(op, E("GetMessagesResult", store.Get(I(call, "SolutionPubId")).MessagesXml(I(call, "LastSeenId"))));
                default:
                    throw new SoapFault("Unknown operation " + op);
            }
        }
    }

    record Message(int Id, string Text, string Detail, string ExtraInfo, string Type);

    class Publication(int id, DateTime start, int stepMs)
    {
        public int Id { get; } = id;
        public string PackUid { get; } = Guid.NewGuid().ToString();
        public List<Message> Messages { get; } = new();

        public void Add(string text, string detail, string extraInfo, string type) =>
            Messages.Add(new Message(Messages.Count + 1, text, detail, extraInfo, type));

        /// <summary>Message i (1-based) becomes visible i steps after the start; "done" once all are.</summary>
        public string MessagesXml(int lastSeenId)
        {
            int visible = Math.Min(Messages.Count, (int)((DateTime.UtcNow - start).TotalMilliseconds / stepMs));
            var shown = Messages.Take(visible).Where(m => m.Id > lastSeenId).ToList();
            return new XElement("servermessage",
                new XElement("state", visible == Messages.Count ? "done" : "running"),
                new XElement("submitable", Messages.Take(visible).Any(m => m.Type == "error") ? "true" : "false"),
                new XElement("lastmessageid", shown.Count > 0 ? shown[^1].Id : lastSeenId),
                new XElement("messagelist", shown.Select(m => new XElement("message",
                    new XElement("text", m.Text), new XElement("detail", m.Detail), new XElement("extraInfo", m.ExtraInfo), new XElement("type", m.Type))))).ToString();
        }
    }

    class Store(string user, string password, string dataFolder, int stepMs)
    {
        readonly object sync = new();
        readonly Dictionary<int, Publication> publications = new();
        readonly SortedDictionary<string, string> running = new(StringComparer.OrdinalIgnoreCase); // module -> package it came from
        readonly string installerId = Guid.NewGuid().ToString();

        public IEnumerable<KeyValuePair<string, string>> HandshakeProperties() => new Dictionary<string, string> { ["Version"] = "11.20.0 (Build 1)" };

        public IEnumerable<KeyValuePair<string, string>> Properties() => new Dictionary<string, string>
        {
            ["HubServerVersion"] = "11.20.0 (Build 1)",
            ["HubServerInstallerId"] = installerId,
            ["License Edition"] = "Enterprise",
            ["HubServerWindowsVersion"] = Environment.OSVersion.ToString(),
            ["TwoStepPublishMode"] = "false",
        };

        public bool IsValidLogin(string u, string p, out string error)
        {
            bool ok = u == user && p == password;
            error = ok ? "" : "BridaNia.HubEdition.RuntimePlatform.InvalidLoginException: Invalid username or password for '" + u + "'.";
            return ok;
        }

        public void CheckLogin(string u, string p)
        {
            if (!IsValidLogin(u, p, out string error))
                throw new SoapFault(error);
        }

        Publication New()
        {
            var pub = new Publication(publications.Count + 1, DateTime.UtcNow, stepMs);
            publications[pub.Id] = pub;
            return pub;
        }

        public Publication Get(int id)
        {
            lock (sync)
                return publications.TryGetValue(id, out var pub) ? pub : throw new SoapFault("Unknown solution publication " + id);
        }

        /// <summary>Keeps the package and publishes each module (.oml) and extension (.xif) it holds.</summary>
        public Publication Publish(byte[] file, string fileName, bool justUpload, bool clean, List<string> mappings)
        {
            lock (sync)
            {
                var pub = New();
                string kept = Path.Combine(dataFolder, pub.Id + "_" + (fileName.Length > 0 ? fileName : "solution.osp"));
                File.WriteAllBytes(kept, file);
                pub.Add("Uploading solution", fileName + " (" + file.Length + " bytes)", "step", "step");
                List<string> modules;
                try
                {
                    using var zip = new ZipArchive(new MemoryStream(file), ZipArchiveMode.Read);
                    modules = zip.Entries.Where(e => e.Name.EndsWith(".oml", StringComparison.OrdinalIgnoreCase) || e.Name.EndsWith(".xif", StringComparison.OrdinalIgnoreCase))
                        .Select(e => Path.GetFileNameWithoutExtension(e.Name)).ToList();
                }
                catch (InvalidDataException)
                {
                    pub.Add("Invalid solution", fileName + " is not a solution package.", "", "error");
                    return pub;
                }
                if (modules.Count == 0)
                {
                    pub.Add("Empty solution", fileName + " holds no modules.", "", "error");
                    return pub;
                }
                pub.Add("Solution uploaded", modules.Count + " module(s): " + string.Join(", ", modules), "", "info");
                if (justUpload)
                    return pub;
                foreach (string mapping in mappings)
                    pub.Add("Catalog mapping", mapping, "step_sub", "step_sub");
                pub.Add(clean ? "Compiling all modules" : "Compiling modules", "", "step", "step");
                foreach (string module in modules)
                {
                    pub.Add("Publishing " + module, "", "step_sub", "step_sub");
                    running[module] = kept;
                }
                pub.Add("Solution published", modules.Count + " module(s) running.", "step", "step");
                return pub;
            }
        }

        /// <summary>Republishes every module published so far.</summary>
        public Publication PublishRunning(string name, bool clean)
        {
            lock (sync)
            {
                var pub = New();
                pub.Add("Publishing " + name, running.Count + " running module(s)", "step", "step");
                foreach (string module in running.Keys)
                    pub.Add("Republishing " + module, clean ? "full compilation" : "", "step_sub", "step_sub");
                pub.Add("Solution published", running.Count + " module(s) running.", "step", "step");
                return pub;
            }
        }
    }
}
