namespace ServiceStudio.Presenter.Commands{public class CommandLineSwitches{/// <summary>Merge two versions of a module.</summary>
/// <summary>
/// These values are const, so they are copied into every assembly that reads them when it compiles.
/// Changing a switch string needs those callers rebuilt, or they keep using the old text.
/// </summary>
public const string MergeModules="-mergeModules";/// <summary>creates an application based in a specific file</summary>
public const string Create="-create";/// <summary>opens studio on demo mode for activities that doesn't require login </summary>
public const string DemoMode="-demoMode";/// <summary>opens studio on ForgeSharpDevelop from web</summary>
public const string OpenFromUrl="-openFromUrl";/// <summary>opens studio on ForgeSharpDevelop from web</summary>
/// <summary>
/// This is a separate switch from OpenFromUrl, spelled all in lowercase, so the two cannot be told
/// apart by member name alone.
/// </summary>
public const string OpenModuleFromUrl="-openmodulefromurl";/// <summary>starts studio from web, downloads and open an application</summary>
public const string DownloadAndOpen="-downloadAndOpen";/// <summary>starts studio from web, downloads and open an application in a specific version or last</summary>
public const string InstallApplication="-installApplication";/// <summary>log to a file</summary>
public const string Log="-log";/// <summary>user login</summary>
public const string Login="-login";/// <summary>performance logging</summary>
public const string LogPerf="-logperf";/// <summary>opens an application always creates a new instance of studio to open the application</summary>
public const string OpenApp="-openApp";/// <summary>opens an application in forge when studio is open opens forge</summary>
public const string OpenPackageInForge="-openPackageInForge";/// <summary>opens an application in running instance of studio</summary>
public const string ShowApp="-showApp";/// <summary>Starts a Guided Tour</summary>
/// <summary>
/// The member name differs from the switch text. Callers pass "-startTutorial" on the command line,
/// not a "guided tour" spelling.
/// </summary>
public const string StartGuidedTour="-startTutorial";/// <summary>open support dialog</summary>
public const string Support="-support";/// <summary>react plugin debug mode</summary>
public const string Debug="-debug";}}
