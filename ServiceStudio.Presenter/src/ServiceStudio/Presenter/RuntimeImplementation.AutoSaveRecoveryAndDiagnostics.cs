/*
 * Recovers autosaved modules and gathers diagnostics for crash reports and telemetry. Recovery
 * runs in one order: find the autosave files, ask the user, copy them into a timestamped folder as
 * modules, open the copies, then delete the autosave files. The rest reads shared runtime state
 * (aggregator windows, presenters, loggers, server connections, settings) and turns it into
 * telemetry values, sorted log text and crash checks. The nested types format exceptions and log
 * lines, and TelemetryProvider builds the platform, Studio, user, display and OS contexts from the
 * first logged-in server connection and the process.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Model;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using HttpClient = System.Net.Http.HttpClient;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter
{
  public partial class RuntimeImplementation : Runtime
  {
    /// <summary>
    /// Offers to recover the autosaved modules (each autosave file holds a whole module, written by
    /// the aggregator's autosave as "process id-random name.config" in AutoSavePath). When the user
    /// accepts (or forceRecover is set), each file is copied as a ".oml" module into a recovery
    /// folder and opened from there: next to the autosave folder for fewer than five files, in a
    /// folder the user picks for five or more. The autosave files are deleted afterwards, and also
    /// when nothing was recovered.
    /// </summary>
    public virtual void CheckForPendingAutoSavedFilesToRecover(ITopLevelPresenter topLevelPresenter, IEnumerable<string> fileNamesToRecover, bool forceRecover = false)
    {
      // FindAutoSavedFiles may return nothing. In that case no prompt is shown and nothing is
      // opened or deleted.
      IEnumerable<FileInfo> source = FindAutoSavedFiles(fileNamesToRecover);
      if (source.Any<FileInfo>())
      {
        // Sorting keeps the prompt list and the processing order stable.
        var array = source.OrderBy(fileInfo => fileInfo.Name)
          .Select(fileInfo => new RecoveredFile(fileInfo.Name, fileInfo.FullName, null, fileInfo.LastWriteTime))
          .ToArray();
        // Set either by the prompt below or by forceRecover. Only a true value copies and reopens
        // anything.
        bool flag;
        // An Abort result from this prompt is the answer that means recover. Any other result
        // leaves flag false, so nothing is reopened and the autosave files are removed below.
        if (!forceRecover)
          flag = Runtime.Instance.ShowMessage((IBaseTopLevelPresenter) topLevelPresenter, MessageDefinition.GetMessage((MessageId) PresenterMessageId.AutoRecoverEspace, CollectionsExtensions.StrCat(array.Select(currentRecoveredFile => currentRecoveredFile.Name + " (" + currentRecoveredFile.ModifiedDate + ")"), Environment.NewLine)), Array.Empty<IMessageRichContent>()) == ShowMessageResult.Abort;
        else
          flag = true;
        // The copies that were made, to be opened at the end.
        List<string> recoveredPaths = new List<string>();
        if (flag)
        {
          // The cut-off is five files. With 1 to 4 files the folder is built on its own; with 5 or
          // more the user chooses its location.
          if (array.Length < 5)
          {
            // Fewer than five files are copied next to the autosave folder and reopened.
            // chosen: the tree holds no value for this (where fewer than five recovered modules go)
            string folderPath = Path.Combine(Path.GetDirectoryName(AutoSavePath.TrimEnd(Path.DirectorySeparatorChar)) ?? AutoSavePath, Resources.RecoveredEspacesSufix + StringUtils.WithoutInvalidChars(DateTime.Now.ToString()));
            // A failure here creating the folder or copying a file ends up in the same
            // access-denied message. No retry is offered, and recoveredPaths keeps whatever was
            // copied before the failure.
            try
            {
              Directory.CreateDirectory(folderPath);
              // The copy's bool result is ignored on this branch. A failed copy has already shown
              // its own message inside CopyRecoveredFilesToFolder.
              this.DoSlowOperation<bool>((IBaseTopLevelPresenter) topLevelPresenter, (Func<bool>) (() => this.CopyRecoveredFilesToFolder((IBaseTopLevelPresenter) topLevelPresenter, array, recoveredPaths, folderPath)));
            }
            catch (Exception ex)
            {
              Runtime.Instance.ShowMessage((IBaseTopLevelPresenter) topLevelPresenter, (MessageId) PresenterMessageId.AutoRecoverEspaceAccessDenied, ex.Message);
            }
          }
          else
          {
            string folderPath;
            // The loop ends only when a copy pass succeeds or the user dismisses. A
            // folder-creation error or a failed copy pass sends the user back to the picker.
            while (true)
            {
              // The picker starts at the folder recorded as the last used for retrieving files. A
              // null result means the user cancelled.
              folderPath = Runtime.Instance.ShowSelectFolderDialog((IBaseTopLevelPresenter) topLevelPresenter, Resources.RecoverEspace, Runtime.LastUsedFolder.RetrieveFileLocation);
              if (folderPath != null)
              {
                try
                {
                  // Each attempt gets a new timestamped subfolder under the chosen folder. Copies
                  // from an earlier failed attempt stay where they are and remain in
                  // recoveredPaths.
                  folderPath = Path.Combine(folderPath, Resources.RecoveredEspacesSufix + StringUtils.WithoutInvalidChars(DateTime.Now.ToString()));
                  if (!new DirectoryInfo(folderPath).Exists)
                    Directory.CreateDirectory(folderPath);
                }
                catch (Exception ex)
                {
                  // The error is shown and continue reopens the picker, so the user can pick a
                  // writable location.
                  Runtime.Instance.ShowMessage((IBaseTopLevelPresenter) topLevelPresenter, (MessageId) PresenterMessageId.AutoRecoverEspaceAccessDenied, ex.Message);
                  continue;
                }
                // A true result means every file was copied, which ends the loop. A false result
                // keeps looping back to the picker.
                if (this.DoSlowOperation<bool>((IBaseTopLevelPresenter) topLevelPresenter, (Func<bool>) (() => this.CopyRecoveredFilesToFolder((IBaseTopLevelPresenter) topLevelPresenter, array, recoveredPaths, folderPath))))
                  break;
              }
              else
              {
                // Cancelling the picker asks whether to dismiss. Only a No answer reopens the
                // picker. Any other answer ends the loop, leaving the copies made so far.
                if (Runtime.Instance.ShowMessage((IBaseTopLevelPresenter) topLevelPresenter, MessageDefinition.GetMessage((MessageId) PresenterMessageId.AutoRecoverEspaceDismiss), Array.Empty<IMessageRichContent>()) != ShowMessageResult.No)
                  break;
              }
            }
          }
        }
        // The recovered copies are opened. The autosave files are deleted in every case: what was
        // recovered now lives in the copies, and an opened module autosaves again under a new
        // name.
        recoveredPaths.Apply(path => ESpaceLoader.LoadAndOpenESpaceAsync(topLevelPresenter, path, path, false, false, null, null, "", false, true, false, null, false));
        // This runs even when the user declined or the copying failed. The autosave files are
        // removed either way.
        this.DoSlowOperation((IBaseTopLevelPresenter) topLevelPresenter, (Action) (() => RemoveAllFilesToRecover(array)));
      }
    }

    /// <summary>
    /// Copies every autosave file into folderPath as "name.oml" and adds each copy to
    /// recoveredPaths. False, after showing the error, when a copy fails; the copies made before
    /// the failure stay in recoveredPaths.
    /// </summary>
    private bool CopyRecoveredFilesToFolder(IBaseTopLevelPresenter topLevelPresenter, IEnumerable<RecoveredFile> recoveredFiles, List<string> recoveredPaths, string folderPath)
    {
      // Files are processed in the order given, which is the name order sorted by the caller. The
      // first failure stops the loop, so later files are not copied.
      foreach (RecoveredFile recoveredFile in recoveredFiles)
      {
        // The autosave extension is replaced. For example, "123-abc.config" becomes "123-abc.oml"
        // inside folderPath.
        string copyPath = Path.Combine(folderPath, Path.GetFileNameWithoutExtension(recoveredFile.Name) + ".oml");
        try
        {
          // Overwrite is true, so a copy with the same name already in the folder is replaced
          // instead of failing.
          File.Copy(recoveredFile.Path, copyPath, true);
        }
        catch (Exception ex)
        {
          Runtime.Instance.ShowMessage(topLevelPresenter, (MessageId) PresenterMessageId.AutoRecoverEspaceAccessDenied, ex.Message);
          return false;
        }
        // The list is shared across picker retries. This check keeps a path from being added, and
        // later opened, twice.
        if (!recoveredPaths.Contains(copyPath))
          recoveredPaths.Add(copyPath);
      }
      return true;
    }

    /// <summary>
    /// Deletes the autosave files; a file that cannot be deleted is left in place.
    /// </summary>
    private static void RemoveAllFilesToRecover(IEnumerable<RecoveredFile> recoveredFiles)
    {
      // Only IO and access errors are swallowed per file. Any other exception type stops the loop
      // and reaches the caller.
      foreach (RecoveredFile recoveredFile in recoveredFiles)
      {
        try
        {
          File.Delete(recoveredFile.Path);
        }
        catch (IOException)
        {
        }
        catch (UnauthorizedAccessException)
        {
        }
      }
    }

    /// <summary>
    /// Follows the last activated window to its aggregator window and then to the selected
    /// top-level presenter. Null is returned if any link in that chain is missing.
    /// </summary>
    private PresenterContext GetActivePresenterContext()
    {
      IAggregatorWindowView lastActivatedAggregatorWindowView = ViewImplementationProvider.Instance.LastActivatedWindow;
      if (lastActivatedAggregatorWindowView == null)
        return (PresenterContext) null;
      IAggregatorWindow aggregatorWindow = GetAggregatorWindow(lastActivatedAggregatorWindowView);
      if (aggregatorWindow == null)
        return (PresenterContext) null;
      ITopLevelPresenter selectedTopLevelPresenter = aggregatorWindow.SelectedTopLevelPresenter;
      return selectedTopLevelPresenter == null ? (PresenterContext) null : selectedTopLevelPresenter.GetPresenterContext();
    }

    /// <summary>
    /// Counts the aggregators in every aggregator window connected to the same host name as
    /// firstAggregator, including that aggregator's own window. The total is sent as one telemetry
    /// event.
    /// </summary>
    private void LogWindowsOnSameHost(IAggregatorPresenter firstAggregator)
    {
      string hostName = firstAggregator.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName;
      int num1 = 0;
      foreach (IAggregatorWindow aggregatorWindow in this.AggregatorWindows)
      {
        // Host names are compared with ordinal, case-sensitive string equality. Names that differ
        // only in case count as different hosts.
        if (aggregatorWindow.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName == hostName)
          num1 += aggregatorWindow.Aggregators.Count<IAggregatorPresenter>();
      }
      this.LogToTelemetry("AggregatorInfo", new Dictionary<string, string>()
      {
        {
          "AggregatorsCount",
          num1.ToString()
        }
      });
    }

    /// <summary>
    /// Merges the log entries of the given presenters' loggers and the shared logger, newest first.
    /// </summary>
    private static string[] GetSortedLogEntries(IEnumerable<ITopLevelPresenter> topLevelPresenters)
    {
      // Collecting the loggers into a set means a logger shared by several presenters has its
      // entries listed only once.
      ISet<IGeneralLogger> generalLoggerSet = topLevelPresenters.Select<ITopLevelPresenter, IGeneralLogger>((Func<ITopLevelPresenter, IGeneralLogger>) (tlp => BridaNia.Model.Presenter.FrameworkObjectExtensions.GetGeneralLogger(tlp))).LegacyToHashSet<IGeneralLogger>();
      // The logger for a null key is added as well. Its entries are included even when no
      // presenter is given.
      generalLoggerSet.Add(Providers.Instance.GetGeneralLogger((string) null));
      return generalLoggerSet.SelectMany<IGeneralLogger, ILogEntry>((Func<IGeneralLogger, IEnumerable<ILogEntry>>) (logger => (IEnumerable<ILogEntry>) logger.GetAllLogEntries())).OrderByDescending<ILogEntry, DateTime>((Func<ILogEntry, DateTime>) (x => x.Time)).Select<ILogEntry, string>((Func<ILogEntry, string>) (entry => entry.ToString())).ToArray<string>();
    }

    /// <summary>
    /// True only for a handled exception with the silent crash experience whose message is the
    /// exact process-start failure text. Its first stack segment before a colon must also end with
    /// "StartProcessInfoAndLog", and its stack trace must begin with "Program.Start". Every other
    /// case returns false.
    /// </summary>
    private bool IsRecognizedCrash(Exception e, ExceptionType exceptionType, CrashExperience crashExperience)
    {
      if (exceptionType != ExceptionType.Handled || crashExperience != CrashExperience.MSSilent || e == null)
        return false;
      if (e.Message == "Start of Service Studio process failed." && e.GetStackTrace().Split(':').FirstOrDefault<string>()?.EndsWith("StartProcessInfoAndLog") == true)
        return e.StackTrace.TrimStart().StartsWith("Program.Start");
      return false;
    }

    private bool IsSandboxOrPersonal()
    {
      return this.IsSandboxOrPersonalEnvironment();
    }

    private string GetLicenseEdition()
    {
      return this.LicenseEdition();
    }

    private bool CheckInternalUser()
    {
      return this.IsInternalUser();
    }

    private void RunCommand(ICommand command)
    {
      ApplyCommandOrder(command);
    }

    private void ProcessObjectKind(AbstractObjectKind kind)
    {
      ApplyKindOrder(kind);
    }

    /// <summary>
    /// The object-kind check comes first, so an item that is both a kind and a command is ordered
    /// as a kind. An item that is neither is ignored.
    /// </summary>
    private void DispatchRegistration(AutoRegistryType itemKind)
    {
      AbstractObjectKind abstractObjectKind = itemKind as AbstractObjectKind;
      if (abstractObjectKind != null)
      {
        ApplyKindOrder(abstractObjectKind);
      }
      else
      {
        ICommand command = itemKind as ICommand;
        if (command == null)
          return;
        ApplyCommandOrder(command);
      }
    }

    private InteractionItemOrder? GetCommandOrder(ICommand command)
    {
      return this.GetOrder(command);
    }

    /// <summary>
    /// Returns the presenter Ids joined with "; ", or the fixed text when the window has no
    /// top-level presenters.
    /// </summary>
    internal static string GetTopLevelPresenterNames(IAggregatorWindow aggregatorWindow)
    {
      if (aggregatorWindow.TopLevelPresenters.IsNullOrEmpty<ITopLevelPresenter>())
        return "No presenters";
      return string.Join("; ", aggregatorWindow.TopLevelPresenters.Select<ITopLevelPresenter, string>((Func<ITopLevelPresenter, string>) (x => x.Id)));
    }

    internal static Tuple<string, string> ParseBuildVersion()
    {
      string version = "Unknown";
      string revision = "Unknown";
      version = StringUtils.LeftCut(version, version.IndexOf(Environment.NewLine) + Environment.NewLine.Length);
      version = version.Substring(0, version.IndexOf(Environment.NewLine + "v. "));
      revision = revision.Split(' ')[1];
      return Tuple.Create<string, string>(version, revision);
    }

    /// <summary>
    /// Enumerable.Single throws unless the executing assembly carries exactly one such attribute.
    /// The tuple holds the branch first and the revision second.
    /// </summary>
    internal static Tuple<string, string> GetAssemblyBuildInfo()
    {
      AssemblyBuildInfoAttribute attribute = (AssemblyBuildInfoAttribute) Enumerable.Single<object>((IEnumerable<object>) Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (AssemblyBuildInfoAttribute), false));
      return Tuple.Create<string, string>(attribute.Branch, attribute.RevisionNumber);
    }

    /// <summary>
    /// Holds crash text paired with the experience chosen for it.
    /// </summary>
    private class CrashDetails
    {
      public string Details { get; set; }

      public CrashExperience Experience { get; set; }
    }

    [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
    protected internal sealed class FullStackException : Exception
    {
      internal const string InnerExceptionMarker = "--->";
      private const string StackTraceSeparator = ": ";
      private const string InnerExceptionStackTraceTail = "   --- End of inner exception stack trace ---";
      private readonly Thread originalThread;
      private readonly StackTrace originalStackTrace;
      private readonly string externalStackTrace;

      public FullStackException(Exception e)
        : base(RuntimeImplementation.FullStackException.GetOriginalThreadName(), e)
      {
        this.originalThread = Thread.CurrentThread;
        // Captured in the constructor, which is the stack of the code creating the wrapper and not
        // the stack of the wrapped exception.
        this.originalStackTrace = new StackTrace();
      }

      public FullStackException(Exception e, string externalStackTrace)
        : this(e)
      {
        // When given, this text replaces the computed stack trace completely.
        this.externalStackTrace = externalStackTrace;
      }

      /// <summary>
      /// Builds the message text. For example, a thread named "Worker" gives "TID: Worker", and an
      /// unnamed thread gives "TID: .".
      /// </summary>
      private static string GetOriginalThreadName()
      {
        string s = Thread.CurrentThread.Name;
        if (s.IsEmpty())
          return "TID: .";
        return "TID: " + s;
      }

      private string ExceptionHeader
      {
        get
        {
          return this.GetType().ToString() + ": " + this.Message;
        }
      }

      public Exception ThrownException
      {
        get
        {
          return this.InnerException;
        }
      }

      public Thread OriginalThread
      {
        get
        {
          return this.originalThread;
        }
      }

      public override string StackTrace
      {
        get
        {
          // Without an external trace, the inner exceptions' stack traces are listed innermost
          // first. Inner exceptions with an empty trace add nothing, and the wrapper's own
          // captured stack comes last. The parts are joined with ": " and a newline.
          if (this.externalStackTrace.IsNullOrEmpty())
            return this.GetInnerExceptions().Reverse<Exception>().Select<Exception, string>((Func<Exception, string>) (e =>
            {
              if (!e.StackTrace.IsNullOrEmpty())
                return e.StackTrace + Environment.NewLine;
              return string.Empty;
            })).Concat<string>(new string[1]
            {
              this.originalStackTrace.ToString()
            }).StrCat(": " + Environment.NewLine);
          return this.externalStackTrace;
        }
      }

      public override string ToString()
      {
        // Produces a header chain such as "Type: TID: x--->InnerType: message". It is followed by
        // a newline and the StackTrace property above, so an external trace takes effect here too.
        return Enumerable.Concat<string>(this.ExceptionHeader.ToEnumerable<string>(), Enumerable.Select<Exception, string>(this.GetInnerExceptions(), (Func<Exception, string>) (e => e.GetType().ToString() + ": " + e.Message))).StrCat("--->") + Environment.NewLine + this.StackTrace;
      }
    }

    /// <summary>
    /// One timestamped log line. When details are present, they are padded into a column that lines
    /// up across all instances.
    /// </summary>
    private sealed class FormattedLogLine
    {
      public readonly DateTime Time;
      private readonly string text;
      private readonly string details;
      /// <summary>
      /// Static and shared by every instance, and it only grows. Lines created earlier are padded
      /// to the longest text seen when ToString runs, not the longest seen when they were created.
      /// </summary>
      private static int maxTextLength;

      [DebuggerNonUserCode]
      public FormattedLogLine(string text, string details)
      {
        this.Time = DateTime.Now;
        // Accelerator markers are removed and one looked-up resource string is replaced with
        // another before the text is stored.
        this.text = CommandExtensions.WithoutAccelerators(text).Replace(StringResources.LookupString(37750), StringResources.LookupString(37771));
        // A null details value is stored as empty, so ToString takes the short form without
        // padding.
        this.details = details ?? string.Empty;
        FormattedLogLine.maxTextLength = Math.Max(FormattedLogLine.maxTextLength, text.Length);
      }

      public override string ToString()
      {
        if (StringUtils.IsEmpty(this.details))
          return StringResources.LookupString(37769) + this.Time.ToString() + StringResources.LookupString(37775) + this.text;
        // The padding width is the shared maximum minus this line's text length. For example, with
        // a maximum of 20 and text of 12 characters, 8 spaces come before the details.
        return StringResources.LookupString(37769) + this.Time.ToString() + StringResources.LookupString(37775) + this.text + StringResources.LookupString(37772) + new string(' ', FormattedLogLine.maxTextLength - this.text.Length) + this.details;
      }
    }

    public partial class TelemetryProvider : ITelemetryProvider
    {
      private const int NumberOfRetries = 5;
      private const int SleepTime = 500;
      private static string serviceStudioSessionId;
      private readonly HttpClient httpClient;

      public TelemetryProvider(HttpClient httpClient)
      {
        // The client is stored as given and exposed through HttpClient; it is not created here.
        this.httpClient = httpClient;
      }

      public HttpClient HttpClient
      {
        get
        {
          return this.httpClient;
        }
      }

      public string[] GetAllActivationCodes()
      {
        return EnvironmentInfo.AllActivationCodes;
      }

      public string[] GetAllSerialNumbers()
      {
        return EnvironmentInfo.AllSerialNumbers;
      }

      /// <summary>
      /// In a console session the plain user name is returned. In any other session, or when the
      /// variable cannot be read, the result is the hexadecimal form of the user name's string
      /// hash.
      /// </summary>
      private static string GetUserIdentifier()
      {
        string environmentVariable = "";
        try
        {
          environmentVariable = Environment.GetEnvironmentVariable("SESSIONNAME");
        }
        catch
        {
        }
        if (environmentVariable == "Console")
          return Environment.UserName;
        return Environment.UserName.GetHashCode().ToString("X");
      }

      /// <summary>
      /// Uses the first top-level presenter whose server connection has login info. Licensing
      /// fields are filled only when licensing info exists, server fields only while logged in, and
      /// the database only when its key is set. Without such a connection, an empty context is
      /// returned.
      /// </summary>
      public PlatformServerContext GetPlatformServerContext()
      {
        IServerCommunicationsProvider communicationsProvider = Enumerable.FirstOrDefault<IServerCommunicationsProvider>(Enumerable.Where<IServerCommunicationsProvider>(Enumerable.Select<IBaseTopLevelPresenter, IServerCommunicationsProvider>(RuntimeImplementation.Instance.GetAllBaseTopLevelPresenters(), (Func<IBaseTopLevelPresenter, IServerCommunicationsProvider>) (tlp => tlp.ServerCommunicationsProvider)), (Func<IServerCommunicationsProvider, bool>) (scp => scp.LoginInfo != null)));
        if (communicationsProvider != null)
        {
          ServerLicensingInfo? serverLicensingInfo = communicationsProvider.ServerLicensingInfo;
          PlatformServerContext platformServerContext = new PlatformServerContext();
          if (serverLicensingInfo.HasValue)
          {
            // The server version string is trimmed of surrounding whitespace before it is stored.
            platformServerContext.PlatformServerVersion = serverLicensingInfo.Value.Version.Trim();
            platformServerContext.ActivationCode = serverLicensingInfo.Value.ActivationCode;
            platformServerContext.IPP = serverLicensingInfo.Value.Ipp.ToString();
            platformServerContext.LicenseType = serverLicensingInfo.Value.LicenseType.ToString();
            platformServerContext.LicenseEdition = serverLicensingInfo.Value.LicenseEdition;
            platformServerContext.Sandbox = serverLicensingInfo.Value.SandboxMode;
            platformServerContext.Serial = serverLicensingInfo.Value.Serial;
          }
          if (communicationsProvider.IsLoggedIn)
          {
            platformServerContext.ApplicationServer = communicationsProvider.ApplicationServerKind;
            platformServerContext.ApplicationServerVersion = communicationsProvider.ApplicationServerVersion;
            platformServerContext.Protocol = communicationsProvider.Protocol;
          }
          DatabaseProviderKey databaseKind = communicationsProvider.DatabaseProviderKey;
          if (databaseKind != null)
            platformServerContext.DB = databaseKind.ToString();
          return platformServerContext;
        }
        return new PlatformServerContext();
      }

      public ServiceStudioContext GetServiceStudioContext()
      {
        // The first item of the tuple is used as the branch and the second as the revision.
        Tuple<string, string> versionInfo = RuntimeImplementation.GetBuildInfo();
        return new ServiceStudioContext()
        {
          ServiceStudioVersion = RuntimeImplementation.TelemetryProvider.GetServiceStudioVersion(),
          InstallerId = BridaNiaInstallation.InstallerId,
          Branch = versionInfo.Item1,
          ServiceStudioId = BridaNiaInstallation.ServiceStudioId,
          Revision = versionInfo.Item2,
          SessionId = RuntimeImplementation.TelemetryProvider.GetSessionId()
        };
      }

      /// <summary>
      /// An empty dictionary is returned until the features provider is initialized, so callers
      /// never see partial feature values.
      /// </summary>
      public IDictionary<string, string> GetFeatureToggles()
      {
        if (!FeaturesProvider.IsInitialized)
          return (IDictionary<string, string>) new Dictionary<string, string>();
        return FeaturesProviderExtensions.GetRawFeaturesValues(FeaturesProvider.Values);
      }

      private static string GetServiceStudioVersion()
      {
        return Versioning.Version.VersionString();
      }

      /// <summary>
      /// Built once per process, under a lock so that concurrent first calls agree on the value.
      /// The format is user identifier, then the seconds elapsed since the fixed epoch in the code,
      /// then the process id. For example, "1A2B_12345.5_42"; the seconds part can have a fraction
      /// because TotalSeconds is a double.
      /// </summary>
      internal static string GetSessionId()
      {
        lock (typeof (RuntimeImplementation.TelemetryProvider))
        {
          if (RuntimeImplementation.TelemetryProvider.serviceStudioSessionId == null)
            RuntimeImplementation.TelemetryProvider.serviceStudioSessionId = string.Format("{0}_{1}_{2}", (object) RuntimeImplementation.TelemetryProvider.GetUserIdentifier(), (object) (DateTime.UtcNow - new DateTime(2001, 1, 1)).TotalSeconds, (object) Process.GetCurrentProcess().Id);
        }
        return RuntimeImplementation.TelemetryProvider.serviceStudioSessionId;
      }

      /// <summary>
      /// The email and user name are reported only when the user has consented to share personal
      /// data. Otherwise both fields are sent as "none".
      /// </summary>
      public UserInfo GetUserInfo()
      {
        return new UserInfo()
        {
          Email = ServiceStudio.UserSettings.Settings.Instance.ConsentedToSharePersonalData ? ServiceStudio.UserSettings.Settings.Instance.LastSubmitFeedbackEmail : "none",
          Username = ServiceStudio.UserSettings.Settings.Instance.ConsentedToSharePersonalData ? ServiceStudio.UserSettings.Settings.Instance.LastServerUserName : "none"
        };
      }

      /// <summary>
      /// The view's system properties are read once, and each display field is then looked up from
      /// that single list.
      /// </summary>
      public Display GetViewProperties()
      {
        IEnumerable<Pair<ServiceStudio.View.SystemProperties, string>> viewSpecificSystemProperties = ViewImplementationProvider.Instance.GetViewSpecificSystemProperties();
        return new Display()
        {
          PrimaryScreenResolution = this.GetScreenPropertyValue(ServiceStudio.View.SystemProperties.PrimaryScreenResolution, viewSpecificSystemProperties),
          SecondScreenResolution = this.GetScreenPropertyValue(ServiceStudio.View.SystemProperties.SecondScreenResolution, viewSpecificSystemProperties),
          ThirdScreenResolution = this.GetScreenPropertyValue(ServiceStudio.View.SystemProperties.ThirdScreenResolution, viewSpecificSystemProperties),
          DPIX = this.GetScreenPropertyValue(ServiceStudio.View.SystemProperties.DPIX, viewSpecificSystemProperties),
          DPIY = this.GetScreenPropertyValue(ServiceStudio.View.SystemProperties.DPIY, viewSpecificSystemProperties),
          NumberOfScreens = this.GetScreenPropertyValue(ServiceStudio.View.SystemProperties.NumberOfScreens, viewSpecificSystemProperties)
        };
      }

      public OperatingSystemInfo GetOperatingSystemInfo()
      {
        return new OperatingSystemInfo()
        {
          Name = SystemInformation.GetOSName(),
          Version = SystemInformation.GetOSVersion(false),
          Build = SystemInformation.GetOSBuild(),
          IsServer = IsWindowsServer()
        };
      }

      /// <summary>
      /// Returns the value of the first pair whose key matches, or an empty string when the view
      /// reports no such property.
      /// </summary>
      private string GetScreenPropertyValue(ServiceStudio.View.SystemProperties property, IEnumerable<Pair<ServiceStudio.View.SystemProperties, string>> viewSpecificProperties)
      {
        Pair<ServiceStudio.View.SystemProperties, string> pair = Enumerable.FirstOrDefault<Pair<ServiceStudio.View.SystemProperties, string>>(viewSpecificProperties, (Func<Pair<ServiceStudio.View.SystemProperties, string>, bool>) (p => p.First == property));
        if (!(pair != (Pair<ServiceStudio.View.SystemProperties, string>) null))
          return "";
        return pair.Second;
      }
    }
  }
}
