// Stand-in for the updates service (not the real one): a small local server for what the updater
// SoldaVik calls, so that it runs on this machine.
//   GET /<base>/<version>/<name>?component=&luv=&version=&releaseline=&platform=
//       -> {"version","link","forceUpdate","installerHash"} for the newest installer of that
//          component, release line and platform; 404 when there is none
//   GET /installers/<releaseline>/<file>   the installer (the "link")
// Installers are the files of the folder given by --installers (default run/updates), one
// sub-folder per release line, named as the updater names its downloads:
//   <releaseline>/<component>-<version>-<platform>.<exe|dmg>    (platform: windows, macosx, macosx_arm64)
// installerHash is the SHA-256 of the file in upper-case hex; forceUpdate is true when the caller's
// version is below --minimum-version (when given).
// Start: dotnet run --project stubs/UpdatesService -- --urls http://127.0.0.1:5090 --installers /tmp/updates
using System.Security.Cryptography;
using System.Text.RegularExpressions;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

var installersDir = Path.GetFullPath(app.Configuration["installers"] ?? "run/updates");
Version.TryParse(app.Configuration["minimum-version"], out var minimumVersion);

app.MapGet("/installers/{releaseline}/{file}", (string releaseline, string file) => {
    var path = Path.Combine(installersDir, releaseline, file);
    return Path.GetFileName(file) == file && Path.GetFileName(releaseline) == releaseline && File.Exists(path)
        ? Results.File(path, "application/octet-stream", file)
        : Results.NotFound();
});

app.MapGet("/{**path}", (HttpRequest request, string component, string releaseline, string platform, string version) => {
    var latest = FindLatest(component, releaseline, platform);
    if (latest is null)
        return Results.NotFound();
    var (latestVersion, path) = latest.Value;
    var file = Path.GetFileName(path);
    return Results.Json(new {
        version = latestVersion.ToString(),
        link = $"{request.Scheme}://{request.Host}/installers/{Uri.EscapeDataString(releaseline)}/{Uri.EscapeDataString(file)}",
        forceUpdate = minimumVersion is not null && Version.TryParse(version, out var current) && current < minimumVersion,
        installerHash = Convert.ToHexString(SHA256.HashData(File.ReadAllBytes(path))),
    });
});

app.Run();

(Version Version, string Path)? FindLatest(string component, string releaseline, string platform)
{
    var folder = Path.Combine(installersDir, releaseline);
    if (Path.GetFileName(releaseline) != releaseline || !Directory.Exists(folder))
        return null;
    var name = new Regex($@"^{Regex.Escape(component)}-(?<version>\d+(\.\d+){{1,3}})-{Regex.Escape(platform)}\.(exe|dmg)$", RegexOptions.IgnoreCase);
    return Directory.EnumerateFiles(folder)
        .Select(path => (Match: name.Match(Path.GetFileName(path)), Path: path))
        .Where(m => m.Match.Success)
        .Select(m => ((Version Version, string Path)?)(Version.Parse(m.Match.Groups["version"].Value), m.Path))
        .MaxBy(m => m!.Value.Version);
}
