/*
 * Implements command-line commands that load an OML module, act on it without a visible editor and
 * exit with a success or failure result, plus a helper that opens a mobile app in a native tab
 * after login. Each command derives from CommandBase, which supplies switch, usage text, accepted
 * argument counts and shared loading through LoadSpaceCore. Commands such as CheckUpgradeCommand
 * and CleanupCommand load a module, run their work, then save results or the module and close it.
 * LoadingCommandBase adds helpers that load a module through an aggregator presenter and wrap it
 * in an ESpaceScope, which closes it on dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using BridaNia.Communication.Identity;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter.Login;
using ServiceStudio.ServerCommunications;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using Timer = ServiceStudio.Model.Timer;

namespace ServiceStudio.Presenter.Commands;

public static partial class CommandLineProcessor
{
internal sealed partial class BuildNativeCommand : CommandBase
{
    /// <summary>
    /// Method opens the mobile app in a native tab, using the regular login dialog if required
    /// </summary>
    /// <param name="hostInfo">Desired host info</param>
    public static void OpenMobileApplication(ObjectKey applicationKey, string applicationName, HostInfo hostInfo, ITopLevelPresenter topLevelPresenter, bool silent = false,
            IExtendedLoginInfo loginInfo = null)
    {
        // With no explicit login, one is chosen by the login service from a default login built
        // only from the requested host.
        if (loginInfo == null)
            loginInfo = topLevelPresenter.LoginService.GetLoginToUse(topLevelPresenter, new DefaultExtendedLoginInfo { HostInfo = hostInfo });

        // Silent is forwarded to the login service as an option on this attempt.
        LoginOptions options = new LoginOptions { Silent = silent };
        // Login must succeed before the server page is touched; on failure the user gets a message
        // naming the app and nothing is opened.
        if (!topLevelPresenter.LoginService.TryAutoLoginOrShowLoginDialog(topLevelPresenter, loginInfo, options))
        {
            Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.CouldLogToOpenApp, applicationName);
            return;
        }

        // The native tab is opened on the server page of the window that owns this presenter, not
        // on the presenter itself.
        IServerPagePresenter serverPage = topLevelPresenter.GetOwnerAggregatorWindow().ServerPagePresenter;

        serverPage.ShowMobileApplicationWithNativeTab(applicationKey, applicationName);

        // After the tab opens, that window is brought forward and the server page becomes its
        // selected tab so the app is visible.
        var aggregator = topLevelPresenter.GetOwnerAggregatorWindow();
        aggregator.Activate();
        aggregator.SelectedTopLevelPresenter = serverPage;
    }
}

private class CheckUpgradeCommand : CommandBase
{
    public override CommandLineSwitch CommandSwitch
    {
        get
        {
            return CommandLineSwitch.CheckUpgrade70;
        }
    }

    public override string CommandName
    {
        get
        {
            return "Takes an argument envionment Dev or Prod and a path to a oml file. Check the upgrade to .NET 10 on the oml file and returns the result in an xml.";
        }
    }

    public override int[] ArgumentCounts
    {
        get
        {
            return new int[]
            {
                2
            };
        }
    }

    public override bool IsDebugOnly
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Records one reference as a child of parentElement, with a FullName path to the referencing
    /// object and the given ReferenceType. With a null referencingObject, FullName is an empty
    /// string.
    /// </summary>
    private void AppendReferenceNode(XmlElement parentElement, XmlElement referenceElement, AbstractObject referencingObject, string referenceType)
    {
        // The path starts with the tree folder of the object that Second picks from the path, then
        // a backslash, then display names of every path object except the ESpace, joined by
        // backslashes.
        string text = "";
        if (referencingObject != null)
        {
            AbstractObject parentObject = referencingObject.GetObjectsInPath().Second<AbstractObject>();
            text = text + parentObject.AbstractObjectKind.GetESpaceTreeFolderForObject(parentObject) + "\\";
            text += referencingObject.GetObjectsInPath().Where(delegate(AbstractObject pathObject)
            {
                return !(pathObject is ESpace);
            }).Select((AbstractObject pathObject) => pathObject.DisplayName).StrCat("\\");
        }

        referenceElement.SetAttribute("FullName", text);
        referenceElement.SetAttribute("ReferenceType", referenceType);
        parentElement.AppendChild(referenceElement);
    }

    /// <summary>
    /// Expects args[0] as the OML path and args[1] as the summary XML path. The summary accumulates
    /// across runs: each call adds one module's entry and adds its reference counts to the running
    /// totals. Any exception, including a missing tenant site property, is written to standard
    /// error and reported as failure.
    /// </summary>
    public override CommandLineProcessor.Result Execute(string[] args, CommandLineProcessor.PresenterFactory presenterFactory)
    {
        try
        {
            string omlPath = args[0];
            string summaryPath = args[1];
            XmlDocument xmlDocument = new XmlDocument();
            XmlElement summaryElement;
            XmlElement tenantIdElement;
            XmlElement tenantNameElement;
            XmlElement entriesElement;
            // A missing summary file gets a fresh skeleton: Summary holding Residences, with the
            // two total elements, and an empty Entries.
            if (!File.Exists(summaryPath))
            {
                summaryElement = xmlDocument.CreateElement("Summary");
                xmlDocument.AppendChild(summaryElement);
                XmlElement residencesElement = xmlDocument.CreateElement("Residences");
                tenantIdElement = xmlDocument.CreateElement("SiteProperty_TenantId");
                tenantNameElement = xmlDocument.CreateElement("SiteProperty_TenantName");
                entriesElement = xmlDocument.CreateElement("Entries");
                residencesElement.AppendChild(tenantIdElement);
                residencesElement.AppendChild(tenantNameElement);
                summaryElement.AppendChild(residencesElement);
                summaryElement.AppendChild(entriesElement);
            }
            else
            {
                // An existing summary is loaded and its elements located by fixed paths; those
                // paths must exist or the following calls throw, ending in failure.
                xmlDocument.Load(summaryPath);
                summaryElement = xmlDocument.SelectSingleNode("Summary") as XmlElement;
                tenantNameElement = xmlDocument.SelectSingleNode("Summary/Residences/SiteProperty_TenantName") as XmlElement;
                tenantIdElement = xmlDocument.SelectSingleNode("Summary/Residences/SiteProperty_TenantId") as XmlElement;
                entriesElement = xmlDocument.SelectSingleNode("Summary/Entries") as XmlElement;
                // If Entries already has an Items child whose FullName equals this module's header
                // name, the module is skipped and the run succeeds without loading it, so
                // re-running over the same files does not double the totals.
                if (entriesElement.SelectSingleNode("Items[@FullName='" + Oml.GetOmlHeader(omlPath).Name + "']") != null)
                {
                    return CommandLineProcessor.Result.ExitWithSuccess;
                }
            }

            // Loaded with upgrade allowed and no presenter, so LoadSpaceCore uses an unregistered
            // load without server upgrade information.
            ESpace eSpace = LoadSpaceWithUpgrade(null, omlPath, null);
            try
            {
                // Every count in the summary, totals and per-entry values alike, is stored under
                // this one attribute name.
                string countAttribute = StringResources.LookupString(235007);

                // First throws when no site property has this key, which the outer catch turns
                // into failure.
                int tenantIdCount = eSpace.SiteProperties.First((SiteProperty property) => property.Key == FixedKeys.Site_TenantId).Referers.Count();
                // An absent or empty count reads as 0, so the first module just sets the total;
                // e.g. a previous total of 3 and 2 referers here store 5.
                int previousCount = StringUtils.IsEmpty(tenantIdElement.GetAttribute(countAttribute)) ? 0 : Convert.ToInt32(tenantIdElement.GetAttribute(countAttribute));
                tenantIdElement.SetAttribute(countAttribute, (tenantIdCount + previousCount).ToString());

                int tenantNameCount = eSpace.SiteProperties.First((SiteProperty property) => property.Key == FixedKeys.Site_TenantName).Referers.Count();
                previousCount = StringUtils.IsEmpty(tenantNameElement.GetAttribute(countAttribute)) ? 0 : Convert.ToInt32(tenantNameElement.GetAttribute(countAttribute));
                tenantNameElement.SetAttribute(countAttribute, (tenantNameCount + previousCount).ToString());

                // Per-module entry, named after the module, with child elements holding this
                // module's own two counts.
                XmlElement entryElement = xmlDocument.CreateElement(StringResources.LookupString(234993));
                entryElement.SetAttribute(StringResources.LookupString(234506), eSpace.Name);
                XmlElement entryTenantIdElement = xmlDocument.CreateElement(StringResources.LookupString(234509));
                XmlElement entryTenantNameElement = xmlDocument.CreateElement(StringResources.LookupString(234525));
                entryTenantIdElement.SetAttribute(countAttribute, tenantIdCount.ToString());
                entryTenantNameElement.SetAttribute(countAttribute, tenantNameCount.ToString());
                entryElement.AppendChild(entryTenantIdElement);
                entryElement.AppendChild(entryTenantNameElement);

                // One reference node per tenant-id referer, except those found inside calls to one
                // particular reference action, which are removed from the counts instead.
                foreach (AbstractObject referer in eSpace.SiteProperties.First((SiteProperty property) => property.Key == FixedKeys.Site_TenantId).Referers)
                {
                    // The reported owner is the nearest enclosing node; when there is none, the
                    // nearest Timer is used, and it may still be null.
                    AbstractObject owner = referer.FindParentOrSelf<AbstractNode>();
                    if (owner == null)
                    {
                        owner = referer.FindParentOrSelf<Timer>();
                    }

                    AbstractExecuteAction executeAction = owner as AbstractExecuteAction;
                    if (executeAction != null)
                    {
                        ReferenceAction referenceAction = executeAction.Action as ReferenceAction;
                        // For an excluded call, the running total and this entry's count both drop
                        // by one and no reference node is written; e.g. 4 referers with 1 excluded
                        // leave this entry at 3.
                        if (referenceAction != null && referenceAction.Name == StringResources.LookupString(234531))
                        {
                            previousCount = Convert.ToInt32(tenantIdElement.GetAttribute(countAttribute));
                            tenantIdElement.SetAttribute(countAttribute, (previousCount - 1).ToString());
                            tenantIdCount--;
                            entryTenantIdElement.SetAttribute(countAttribute, tenantIdCount.ToString());
                            continue;
                        }
                    }

                    XmlElement referenceElement = xmlDocument.CreateElement(StringResources.LookupString(234549));
                    AppendReferenceNode(entryElement, referenceElement, owner, referer.DisplayName);
                }

                // Tenant-name referers are all recorded, with no exclusion, under a different
                // element name.
                foreach (AbstractObject referer in eSpace.SiteProperties.First((SiteProperty property) => property.Key == FixedKeys.Site_TenantName).Referers)
                {
                    AbstractObject owner = referer.FindParentOrSelf<AbstractNode>();
                    if (owner == null)
                    {
                        owner = referer.FindParentOrSelf<Timer>();
                    }

                    XmlElement referenceElement = xmlDocument.CreateElement(StringResources.LookupString(234567));
                    AppendReferenceNode(entryElement, referenceElement, owner, referer.DisplayName);
                }

                // Counts here include the exclusions above, so a module whose only references were
                // excluded also ends up with a bare entry.
                if (tenantIdCount + tenantNameCount == 0)
                {
                    // The detailed entry is replaced by a new one carrying only the module name,
                    // so its child count elements and reference nodes are dropped.
                    entryElement = xmlDocument.CreateElement(StringResources.LookupString(234993));
                    entryElement.SetAttribute(StringResources.LookupString(234506), eSpace.Name);
                }

                // The summary is saved after every module, so each processed module is persisted
                // even if a later run fails.
                entriesElement.AppendChild(entryElement);
                xmlDocument.Save(summaryPath);
            }
            finally
            {
                // The module is closed whether or not building or saving the summary threw.
                eSpace.Close();
            }

            return CommandLineProcessor.Result.ExitWithSuccess;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("Unexpected error: " + ex.ToString());
            return CommandLineProcessor.Result.ExitWithFailure;
        }
    }
}

/// <summary>
/// Debug-only command that removes unused elements from a module and writes the result back,
/// logging what was removed to a file.
/// </summary>
private class CleanupCommand : CommandBase
{
    public override CommandLineSwitch CommandSwitch
    {
        get
        {
            return CommandLineSwitch.Cleanup;
        }
    }

    public override string CommandName
    {
        get
        {
            return "<input.oml> [output.oml] [-ldk path-to-ldk]";
        }
    }

    public override bool IsDebugOnly
    {
        get
        {
            return true;
        }
    }

    public override int[] ArgumentCounts
    {
        get
        {
            return new int[]
            {
                2,
                3
            };
        }
    }

    public override bool RequiresLoadOfAllModelFeatures
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// args[0] is the input module, args[1] the log file, and an optional args[2] is passed to the
    /// load as the output name. Any exception is swallowed and returned as failure.
    /// </summary>
    public override CommandLineProcessor.Result Execute(string[] args, CommandLineProcessor.PresenterFactory presenterFactory)
    {
        Settings instance = Settings.Instance;
        // Settings are reset to defaults and autosave is turned off.
        instance.DisableSaveAndSetDefaults();
        Settings.Instance.AutoSaveEnabled = false;
        string fromFileName = args[0];
        string logFilePath = args[1];
        string toFileName = ((args.Length != 3) ? null : args[2]);
        try
        {
            // The using block disposes the module even when the command or the save throws.
            using (ESpace eSpace = ESpace.Load(fromFileName, toFileName, null, false, false, null))
            {
                MockAggregatorPresenter presenter = new MockAggregatorPresenter(eSpace);

                // Captured before the command runs so it can be restored before saving.
                string lastChangedBy = eSpace.LastChangedBy;

                // The removal runs as a named command against a mock aggregator wrapping the
                // module, with its log written to logFilePath.
                CommandResult commandResult = Command.Execute(presenter.GetPresenterContext(), "RemoveUnusedElements", () => {
                    return AddRemoveReferencesCommands.RemoveUnusedElementsWithLogFile(eSpace.References, presenter, logFilePath);
                });

                // The module is saved only when the feedback matches the message for removing all
                // unused elements; any other outcome leaves the file untouched but still exits
                // with success.
                if (commandResult.FeedbackMessage.Id == ((BridaNia.RuntimeCommon.MessageId)PresenterMessageId.ARR_RemovedUnusedElements_All).IdInResourceBaseName)
                {
                    // Restoring the captured value means the saved file keeps the LastChangedBy it
                    // had before the command ran.
                    eSpace.LastChangedBy = lastChangedBy;
                    eSpace.Save(fromFileName);
                }
            }
        }
        catch
        {
            return CommandLineProcessor.Result.ExitWithFailure;
        }

        return CommandLineProcessor.Result.ExitWithSuccess;
    }

}

/// <summary>
/// Writes the module data currently on the clipboard to the binary file named by the single
/// argument.
/// </summary>
private class ExportClipboardCommand : CommandBase
{
    public override CommandLineSwitch CommandSwitch
    {
        get
        {
            return CommandLineSwitch.ExportClipboard;
        }
    }

    public override string CommandName
    {
        get
        {
            return "<output.bin>";
        }
    }

    public override int[] ArgumentCounts
    {
        get
        {
            return new int[]
            {
                1
            };
        }
    }

    public override bool IsDebugOnly
    {
        get
        {
            return Runtime.Instance.DebugMode;
        }
    }

    public override CommandLineProcessor.Result Execute(string[] args, CommandLineProcessor.PresenterFactory presenterFactory)
    {
        Settings instance = Settings.Instance;
        instance.DisableSaveAndSetDefaults();
        Settings.Instance.AutoSaveEnabled = false;
        // An empty clipboard is not an error: the command succeeds without writing a file.
        byte[] clipboardOmlData = Runtime.Instance.GetClipboardOmlData();
        if (clipboardOmlData.IsEmpty())
        {
            return CommandLineProcessor.Result.ExitWithSuccess;
        }

        Runtime.Instance.WriteBinary(null, "Clipboard", args[0], clipboardOmlData);

        return CommandLineProcessor.Result.ExitWithSuccess;
    }
}

/// <summary>
/// Reads a binary file named by the single argument and puts its bytes on the clipboard, the
/// reverse of ExportClipboardCommand.
/// </summary>
private class ImportClipboardCommand : CommandBase
{
    public override CommandLineSwitch CommandSwitch
    {
        get
        {
            return CommandLineSwitch.ImportClipboard;
        }
    }

    public override string CommandName
    {
        get
        {
            return "<output.bin>";
        }
    }

    public override bool IsDebugOnly
    {
        get
        {
            return Runtime.Instance.DebugMode;
        }
    }

    public override int[] ArgumentCounts
    {
        get
        {
            return new int[]
            {
                1
            };
        }
    }

    public override CommandLineProcessor.Result Execute(string[] args, CommandLineProcessor.PresenterFactory presenterFactory)
    {
        Settings instance = Settings.Instance;
        instance.DisableSaveAndSetDefaults();
        Settings.Instance.AutoSaveEnabled = false;
        // A null read is reported as failure; any other result is copied to the clipboard as it
        // was read.
        byte[] array = Runtime.Instance.ReadBinary(null, "ImportClipboard", args[0]);
        if (array != null)
        {
            Runtime.Instance.CopyToClipboard(array, null, null);
            return CommandLineProcessor.Result.ExitWithSuccess;
        }

        return CommandLineProcessor.Result.ExitWithFailure;
    }
}

/// <summary>
/// Loads the module at args[0], clones it and saves the clone to args[1], renamed after the output
/// file.
/// </summary>
private class CloneCommand : CommandBase
{
    public override CommandLineSwitch CommandSwitch
    {
        get
        {
            return CommandLineSwitch.Clone;
        }
    }

    public override bool IsDebugOnly
    {
        get
        {
            return Runtime.Instance.DebugMode;
        }
    }

    public override string CommandName
    {
        get
        {
            return "<output.oml>";
        }
    }

    public override int[] ArgumentCounts
    {
        get
        {
            return new int[]
            {
                2
            };
        }
    }

    public override bool RequiresLoadOfAllModelFeatures
    {
        get
        {
            return true;
        }
    }

    public override CommandLineProcessor.Result Execute(string[] args, CommandLineProcessor.PresenterFactory presenterFactory)
    {
        MockAggregatorPresenter aggregator = new MockAggregatorPresenter(null);
        string fname = args[0];
        string outputPath = args[1];
        using (ESpace eSpace = LoadSpace(aggregator, fname, null))
        {
            ESpace clonedSpace = null;
            // The clone is made inside a named command against the mock aggregator, which
            // LoadSpace has set to hold the loaded module.
            Command.Execute(aggregator.GetPresenterContext(), StringResources.LookupString(235297), () => {
                clonedSpace = eSpace.Clone(eSpace.LastSavePath, null, true, false, delegate (ESpace clone)
                {
                    // The clone takes the output file's base name; e.g. an output path of
                    // out\Orders.oml names it Orders.
                    clone.SetName(Path.GetFileNameWithoutExtension(outputPath));
                });
            });
            // Only the clone is saved; the source module is disposed unchanged when the using
            // block ends.
            clonedSpace.Save(outputPath);
        }

        return CommandLineProcessor.Result.ExitWithSuccess;

    }
}

/// <summary>
/// Shared base for the commands: subclasses give the switch, usage text and debug flag and
/// implement Execute, while the virtual members default to zero arguments, no recycling and no full
/// feature load.
/// </summary>
internal abstract class CommandBase : CommandLineProcessor.ICommandLineCommand
{
    public abstract CommandLineSwitch CommandSwitch { get; }

    public abstract string CommandName { get; }

    public abstract bool IsDebugOnly { get; }

    public abstract CommandLineProcessor.Result Execute(string[] args, CommandLineProcessor.PresenterFactory presenterFactory);

    /// <summary>
    /// Plain load: a module whose header records a previous L#U upgrade makes LoadSpaceCore throw
    /// unless a logged-in presenter is supplied.
    /// </summary>
    protected ESpace LoadSpace(ITopLevelPresenter topLevelPresenter, string fullPath, string oapINFile)
    {
        return LoadSpaceCore(topLevelPresenter, fullPath, oapINFile, false);
    }
    protected ESpace LoadSpaceWithUpgrade(ITopLevelPresenter topLevelPresenter, string fullPath, string oapINFile)
    {
        return LoadSpaceCore(topLevelPresenter, fullPath, oapINFile, true);
    }

    /// <summary>
    /// Returns the token after the first case-insensitive match of argumentName, or null; a match
    /// in the last position is skipped because nothing follows it. E.g. args {"-ldk","C:\x"} with
    /// "-LDK" gives "C:\x".
    /// </summary>
    protected static string FindArgumentValue(string[] args, string argumentName)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i].EqualsIgnoreCase(argumentName) && i + 1 < args.Length)
            {
                return args[i + 1];
            }
        }

        return null;
    }

    public virtual int[] ArgumentCounts
    {
        get
        {
            // A one-element array holding 0, so by default a command accepts only zero arguments.
            return new int[1];
        }
    }

    public virtual bool ForceExecute
    {
        get
        {
            return false;
        }
    }

    public virtual bool AllowProcessRecycle
    {
        get
        {
            return false;
        }
    }

    public virtual bool RequiresLoadOfAllModelFeatures
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// By default a window may be recycled only when AllowProcessRecycle is true, which the base
    /// leaves false.
    /// </summary>
    public virtual bool CanRecycleWindow(IAggregatorWindow window, string[] args)
    {
        return AllowProcessRecycle;
    }

    /// <summary>
    /// The default never recycles a window and hands back no presenter.
    /// </summary>
    public virtual bool TryRecycleWindow(IAggregatorWindow window, string[] args, out ITopLevelPresenter topLevelPresenter)
    {
        topLevelPresenter = null;
        return false;
    }

    /// <summary>
    /// Server upgrade information is used only with a logged-in presenter; otherwise an
    /// already-upgraded header is rejected unless allowUpgrade is set. A null presenter gives an
    /// unregistered load, any other a registered one.
    /// </summary>
    private static ESpace LoadSpaceCore(ITopLevelPresenter topLevelPresenter, string fullPath, string oapINFile, bool allowUpgrade)
    {
        UpgradeInfoProvider upgradeInformation = null;
        if (topLevelPresenter != null && topLevelPresenter.ServerCommunicationsProvider != null && topLevelPresenter.ServerCommunicationsProvider.IsLoggedIn)
        {
            upgradeInformation = new UpgradeInfoProvider(topLevelPresenter.ServerCommunicationsProvider.Concrete(), Oml.GetOmlHeader(fullPath).Key);
        }
        else if (Oml.GetOmlHeader(fullPath).HasLuvUpgrade && !allowUpgrade)
        {
            // Rejects files upgraded earlier so that a plain command-line load does not proceed on
            // them; the message names the file.
            throw new InvalidOperationException(string.Format("File {0} was previously upgraded to L#U. Please open it in Service Studio to persist the upgraded state.",
                fullPath));
        }

        ESpace eSpace = ((topLevelPresenter == null)
            ? ESpace.LoadUnregistered(fullPath, oapINFile, upgradeInformation)
            : ESpace.Load(fullPath, oapINFile, upgradeInformation));
        // When the presenter is a mock aggregator it is pointed at the loaded module, which lets
        // later commands run through its presenter context on that module.
        MockAggregatorPresenter mockAggregatorPresenter = topLevelPresenter as MockAggregatorPresenter;
        if (mockAggregatorPresenter != null)
        {
            mockAggregatorPresenter.ActiveESpace = eSpace;
        }

        return eSpace;
    }
}

/// <summary>
/// Holds one possibly null module and closes it on dispose when it is still loaded, so disposing
/// twice or with no module is harmless.
/// </summary>
internal class ESpaceScope : IDisposable
{
    private ESpace space;

    public void Dispose()
    {
        if (Space != null && Space.IsLoaded)
        {
            Space.Close();
        }
    }

    public ESpaceScope(ESpace eSpace)
    {
        this.Space = eSpace;
    }

    public ESpace Space
    {
        get
        {
            return this.space;
        }
        private set
        {
            this.space = value;
        }
    }

    public bool HasNoSpace
    {
        get
        {
            return this.Space == null;
        }
    }
}

internal abstract partial class LoadingCommandBase : CommandBase
{
    /// <summary>
    /// Set once at construction; subclasses read it through IsRecyclable.
    /// </summary>
    private readonly bool isRecyclable;

    protected abstract CommandLineProcessor.Result ExecuteCore(string[] args, ITopLevelPresenter topLevelPresenter);

    protected bool IsRecyclable
    {
        get
        {
            return this.isRecyclable;
        }
    }

    [CommandConstructor]
    public LoadingCommandBase(bool isRecyclable)
    {
        this.isRecyclable = isRecyclable;
    }

    /// <summary>
    /// Delegates to CommandLineProcessor.OpenAggregatorPresenter with the given presenter, path and
    /// oapINFile.
    /// </summary>
    protected static IAggregatorPresenter OpenAggregatorPresenter(ITopLevelPresenter topLevelPresenter, string fullPath, string oapINFile, bool oapINFileOnly, ESpaceScope state)
    {
        return CommandLineProcessor.OpenAggregatorPresenter(topLevelPresenter, fullPath, oapINFile, true);
    }

    /// <summary>
    /// Loads through the aggregator presenter, passing the previous scope's module, or null when
    /// state is null, into the load, and wraps the result in a new scope that the caller must
    /// dispose.
    /// </summary>
    protected static ESpaceScope LoadESpaceScope(IAggregatorPresenter serverPage, string fullPath, string oapINFile, ESpaceScope state)
    {
        bool isCompressed = false;
        ESpace loadedESpace = serverPage.LoadESpace(fullPath, oapINFile, null, isCompressed, true, null, null, false, (state == null) ? null : state.Space, true, true, false);
        return new ESpaceScope(loadedESpace);
    }

    /// <summary>
    /// Uses fullPath as both the module path and the oapINFile argument.
    /// </summary>
    protected static ESpaceScope ReloadESpaceScope(IAggregatorPresenter serverPage, string fullPath, ESpaceScope state)
    {
        return LoadESpaceScope(serverPage, fullPath, fullPath, state);
    }

    /// <summary>
    /// First load of a module, with no previous scope to pass along.
    /// </summary>
    protected static ESpaceScope OpenESpaceScope(IAggregatorPresenter serverPage, string fullPath)
    {
        return ReloadESpaceScope(serverPage, fullPath, null);
    }
}
}
