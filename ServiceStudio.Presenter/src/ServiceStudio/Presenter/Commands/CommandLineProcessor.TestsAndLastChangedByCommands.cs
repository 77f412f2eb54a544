/*
 * Command-line handlers that each load a model, change or run one thing in it, and report the
 * outcome. ImportResource adds a file's bytes to a model as a resource. RestoreQueryConditions
 * re-applies the text of certain OR query conditions and logs what it changed. RunTests loads a
 * model from disk or by server key, runs the chosen tests and writes an XML report.
 * SetLastChangedBy rewrites a model's last-changed-by value. Every Execute here first disables
 * settings saving and autosave before touching a model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.Model.Implementation.Oml;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.TestFlows;
using ServiceStudio.UserSettings;
using ServiceStudio;

namespace ServiceStudio.Presenter.Commands
{

    public static partial class CommandLineProcessor
    {

        private partial class ImportResourceCommand : CommandBase
        {
            /// <summary>
            /// Arguments are the model path and the resource file, then an optional replace flag at
            /// index 2 that shifts every later position by one, an optional deploy-ignore flag, and
            /// an optional deploy path taken from the last argument.
            /// </summary>
            public override Result Execute(String[] args, PresenterFactory factory)
            {
                Settings.Instance.DisableSaveAndSetDefaults();
                Settings.Instance.AutoSaveEnabled = false;

                String modelPath = args[0];
                String resourceFile = args[1];
                String resourcePath = null;
                DeployAction deployAction = DeployAction.DeployToTargetDirectory;

                bool replaceExisting = false;
                if (args.Length > 2 && args[2] == StringResources.LookupString(231018))
                {
                    replaceExisting = true;
                }

                int offset = replaceExisting ? 1 : 0;
                // The path is read only at these two lengths. With no replace flag, 3 args give
                // path args[2] and 5 args give path args[4]; 4 args give no path. With the replace
                // flag, 4 and 6 args give a path.
                if (args.Length == 3 + offset || args.Length == 5 + offset)
                {
                    resourcePath = args[args.Length - 1];
                }

                // The deploy flag is looked for right after the first optional slot, e.g. args[3]
                // without the replace flag; any other value keeps DeployToTargetDirectory.
                if (args.Length > 3 + offset && args[3 + offset] == StringResources.LookupString(231008))
                {
                    deployAction = DeployAction.Ignore;
                }

                AbstractMessagesProvider.Instance.RedirectOutputToConsole();

                // A windowless presenter supplies the command context, so both the delete and the
                // creation run as named commands on the loaded model.
                var presenter = new MockAggregatorPresenter(null, null, true, null, null, false);
                using (ESpace space = LoadSpace(presenter, modelPath, null))
                {
                    string resourceName = Path.GetFileName(resourceFile);
                    // Matches on the exact file name; ordering by DisplayName makes the pick
                    // deterministic if several resources share that Name.
                    Resource existingResource = space.Resources
                        .OrderBy(r => r.DisplayName)
                        .FirstOrDefault(r => r.Name == resourceName);

                    // Without the replace flag nothing is deleted before the new resource is
                    // created.
                    if (replaceExisting && existingResource != null)
                    {
                        ServiceStudio.Commands.Command.Execute(presenter.GetPresenterContext(), StringResources.LookupString(231033),
                            () => existingResource.Delete());
                    }

                    // Read after any deletion but before Save, so an unreadable file throws out of
                    // Execute and the model on disk is not rewritten.
                    byte[] content = File.ReadAllBytes(resourceFile);

                    ServiceStudio.Commands.Command.Execute(presenter.GetPresenterContext(), StringResources.LookupString(231049),
                        () =>
                        {
                            var resource = new Resource(space, resourceName, content);
                            resource.DeployAction = deployAction;
                            resource.Path = resourcePath;
                        });

                    // Saved over the same path that was loaded.
                    space.Save(modelPath);
                }

                return Result.ExitWithSuccess;
            }
        }

        /// <summary>
        /// Scans every query condition in a model, re-applies the text of qualifying ones, logs
        /// each restored condition, and saves the model.
        /// </summary>
        private class RestoreQueryConditionsCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.RestoreQueryConditions;
            public override string CommandName => "EnterpriseObjectsModel=";
            public override Int32[] ArgumentCounts => new[] { 1 };
            public override Boolean IsDebugOnly => Runtime.Instance.DebugMode;

            public override Result Execute(String[] args, PresenterFactory factory)
            {
                Settings.Instance.DisableSaveAndSetDefaults();
                Settings.Instance.AutoSaveEnabled = false;

                String model = args[0];

                // The log sits next to the model and is opened before loading, so load failures
                // are logged too.
                var logFile = File.CreateText(model + ".Restore_Logs");
                try
                {
                    ESpace space = LoadSpace(null, model, null);
                    // Kept so the saved model ends up with the last-changed-by value it had when
                    // loaded, whatever the edits do.
                    var lastChangedBy = space.LastChangedBy;

                    try
                    {
                        int restoredCount = 0;

                        // Lazily gathers conditions from every SimpleQuery node in the model.
                        IEnumerable<QueryCondition> conditions =
                            space.GetAllChildrenOfType<SimpleQuery>().SelectMany(s => s.QueryConditions);

                        logFile.WriteLine("QueryCondition object key; Status; Exception message");

                        foreach (QueryCondition condition in conditions)
                        {
                            bool conditionRestored;
                            try
                            {
                                conditionRestored = TryUpdateCondition(condition);
                            }
                            catch (Exception ex)
                            {
                                // Logs the failing condition as the display names along its object
                                // path, skipping the first object, joined with " -> ".
                                logFile.WriteLine(condition.GetObjectsInPath().Skip(1).Select(o => o.DisplayName).StrCat(" -> "));
                                logFile.WriteLine("Exception processing model: " + ex.Message + Environment.NewLine + ex.GetStackTrace());
                                // The first failing condition aborts the run without saving; the
                                // inner finally still closes the model and the outer one disposes
                                // the log.
                                return Result.ExitWithFailure;
                            }

                            if (conditionRestored)
                            {
                                logFile.WriteLine(condition.GetObjectsInPath().Skip(1).Select(o => o.DisplayName).StrCat(" -> "));
                                restoredCount++;
                            }
                        }

                        logFile.WriteLine(restoredCount + " query condition(s) restored");

                        space.LastChangedBy = lastChangedBy;
                        space.Save(model);
                    }
                    finally
                    {
                        space.Close();
                    }
                    
                }
                catch (Exception ex)
                {
                    // Reached for failures while loading, saving or closing, outside the
                    // per-condition handler.
                    logFile.WriteLine("Exception processing model: " + ex.Message + Environment.NewLine + ex.GetStackTrace());
                    return Result.ExitWithFailure;
                }
                finally
                {
                    logFile?.Dispose();
                }

                return Result.ExitWithSuccess;
            }

            /// <summary>
            /// Qualifies a condition only if its JoinType is None, its PreviousJoinType differs,
            /// its root is an Or operation and at least one side is a lookup call. It then changes
            /// the condition text and changes it back, each with a new Guid, and checks the
            /// resulting JoinType. Example: PreviousJoinType OR is expected to end as AND, AND as
            /// OR, any other value unchanged.
            /// </summary>
            private bool TryUpdateCondition(QueryCondition condition)
            {
                if (condition == null
                    || condition.JoinType != JoinType.None
                    || condition.PreviousJoinType == condition.JoinType)
                {
                    return false;
                }

                if (condition.Condition.RootExpressionElement is not BinaryOperation binOp
                    || binOp.Operator != BinaryOperator.Or)
                {
                    return false;
                }
                if (!IsLookupCondition(binOp.LeftSide) && !IsLookupCondition(binOp.RightSide))
                { 
                    return false;
                }

                // Both values are captured before editing, since the property changes below may
                // alter them.
                string oldExpression = condition.Condition.DisplayName;
                JoinType previousJoinType = condition.PreviousJoinType;
                try
                {
                    // A suffix is appended and the finally restores the exact original text, so
                    // the condition ends with its old text even if the first change throws.
                    PropertiesCommands.ChangeProperty(condition, QueryCondition.ConditionPropertyDescriptor, oldExpression + StringResources.LookupString(231128), Guid.NewGuid(), null);
                }
                finally
                {
                    PropertiesCommands.ChangeProperty(condition, QueryCondition.ConditionPropertyDescriptor, oldExpression, Guid.NewGuid(), null);
                }

                if (previousJoinType == JoinType.OR)
                {
                    condition.JoinType.MustBeEqualTo(JoinType.AND);
                }
                else if (previousJoinType == JoinType.AND)
                {
                    condition.JoinType.MustBeEqualTo(JoinType.OR);
                }
                else
                {
                    condition.JoinType.MustBeEqualTo(previousJoinType);
                }

                return true;
            }

            /// <summary>
            /// True only for a call referenced by name, with exactly one argument, whose name is
            /// none of three excluded strings.
            /// </summary>
            private bool IsLookupCondition(ExpressionElement element)
            {
                CallFunction function = element as CallFunction;
                if (function == null)
                {
                    return false;
                }

                var reference = function.Reference as ExpressionElementReferenceByName;
                if (reference == null
                    || reference.DisplayValue == StringResources.LookupString(231134)
                    || reference.DisplayValue == StringResources.LookupString(231138)
                    || reference.DisplayValue == StringResources.LookupString(229642))
                {
                    return false;
                }

                return function.Arguments.Count() == 1;
            }
        }

        /// <summary>
        /// Runs selected test cases in a model and writes every outcome, including failures, to an
        /// XML report file.
        /// </summary>
        private class RunTestsCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.RunTests;
            public override string CommandName => "<Oml> <ToDoOml> <SolutionPath> <StreamRepository> <Advanced> <TagList>";
            public override Boolean IsDebugOnly => true;
            public override Int32[] ArgumentCounts => new[] { 6 };

            public override Result Execute(String[] args, PresenterFactory factory)
            {
                Settings.Instance.DisableSaveAndSetDefaults();
                Settings.Instance.AutoSaveEnabled = false;

                String modelPath = args[0];
                String modelKey = null;
                // If the first argument is not an existing file it is treated as the object key of
                // a model to download from the server.
                if (!File.Exists(modelPath))
                {
                    modelKey = modelPath;
                    modelPath = null;
                }
                String reportXmlFile = args[1];
                String solutionPath = args[2];
                String streamRepository = args[3];
                String advanced = args[4];
                // Tags are pipe-separated object keys of test cases, e.g. "k1|k2" selects two
                // tests.
                String[] tags = args[5].Split('|');

                // Console messages go to a temporary file so they can be appended to the report
                // afterwards.
                String consoleTempLogFile = FileSystemUtils.GetTemporaryFile();
                AbstractMessagesProvider.Instance.SetOutputFile(consoleTempLogFile, false);

                var reportXml = new XElement(StringResources.LookupString(229738));
                var ctxNoWindow = new MockAggregatorPresenter(null, null, true, null, null, false);
                try
                {
                    LoginOrThrow(ctxNoWindow, solutionPath, streamRepository, advanced, true);

                    ESpace espace;
                    if (!StringUtils.IsEmpty(modelKey))
                    {
                        var key = ObjectKey.Parse(modelKey);

                        // A failed download becomes an exception whose text is recorded in the
                        // report by the catch below.
                        var data = ctxNoWindow.ServerCommunicationsProvider.DownloadService.DownloadESpace(0, key, System.Threading.CancellationToken.None);
                        if (!data.Success)
                        {
                            throw new Exception(data.Message?.MessageDefinition.ToString() ?? string.Empty);
                        }

                        var upgrader = new UpgradeInfoProvider(ctxNoWindow.ServerCommunicationsProvider, key);
                        
                        espace = ESpace.Load(data.Data, null, null, false, upgrader, null, false);
                    }
                    else
                    {
                        var context = new UpgradeInfoProvider(ctxNoWindow.ServerCommunicationsProvider, Oml.GetOmlHeader(modelPath).Key);

                        espace = ESpace.Load(modelPath, null, null, false, false, context);
                    }

                    // Set so that ExportTestResults can find the tests and the finally can close
                    // the model.
                    ctxNoWindow.ActiveESpace = espace;

                    ExportTestResults(ctxNoWindow, tags, reportXml);
                }
                catch (Exception ex)
                {
                    // Errors are stored as report elements rather than rethrown, so the command
                    // still exits with success.
                    reportXml.Add(new XElement(StringResources.LookupString(229729), ex.ToString()));
                }
                finally
                {
                    // Still null if login, download or loading failed.
                    if (ctxNoWindow.ActiveESpace != null)
                    {
                        ctxNoWindow.ActiveESpace.Close();
                    }

                    // Captured console output is appended after any exception entry, and the
                    // temporary file is removed.
                    if (File.Exists(consoleTempLogFile))
                    {
                        var content = File.ReadAllText(consoleTempLogFile);
                        if (!StringUtils.IsEmpty(content))
                        {
                            reportXml.Add(new XElement(StringResources.LookupString(229729), content));
                        }

                        File.Delete(consoleTempLogFile);
                    }
                }

                // The report is saved even when executing the tests failed, so the caller always gets it.
                reportXml.Save(reportXmlFile);

                // Success is returned whether or not the tests ran; the caller must read the
                // report.
                return Result.ExitWithSuccess;
            }

            /// <summary>
            /// Each tag is parsed and resolved with First, which throws if no test case has that
            /// key; Execute records that exception in the report. One test uses the single-case
            /// command, several use the multi-case one, and after waiting for the server the last
            /// server operation messages become report entries.
            /// </summary>
            private void ExportTestResults(MockAggregatorPresenter presenterCtx, String[] selectedTags, XElement reportXml)
            {
                List<AbstractTestCase> testsToRun = selectedTags.Select(key => ObjectKey.Parse(key))
                    .Select(key => presenterCtx.ActiveESpace.GetAllChildrenOfType<AbstractTestCase>().First(t => t.Key == key))
                    .ToList();

                var singleTestCase = testsToRun.FirstIfSingleOrDefault();
                if (singleTestCase != null) 
                {
                    AutoRegistryType<TestExecutionCommands.RunSelectedTestCase>.Instance.Execute(singleTestCase, presenterCtx);
                }
                else
                {
                    AutoRegistryType<TestExecutionCommands.RunSelectedTestCases>.Instance.Execute(testsToRun.ToCommandTarget(), presenterCtx);
                }

                WaitForServerStart(presenterCtx, 900);

                var messages = presenterCtx.GetLastServerOperationMessages();

                foreach (MessageDefinition message in messages)
                {
                    var xmlMessage = new XElement(StringResources.LookupString(229755));

                    // A null ExtraInfo yields a single empty field, so it never takes the
                    // three-field branch.
                    var detailsOnSeparatedFields = message.ExtraInfo != null
                        ? message.ExtraInfo.Split('|')
                        : "".Split('|');

                    // Exactly three fields become three elements and ExtraInfo is cleared so it is
                    // not written again raw. Example: "a|b|c" gives three elements, while "a|b" is
                    // kept as one raw entry.
                    if (detailsOnSeparatedFields.Length == 3)
                    {
                        xmlMessage.Add(new XElement(StringResources.LookupString(229747), detailsOnSeparatedFields[0]));
                        xmlMessage.Add(new XElement(StringResources.LookupString(229750), detailsOnSeparatedFields[1]));
                        xmlMessage.Add(new XElement(StringResources.LookupString(229772), detailsOnSeparatedFields[2]));
                        message.ExtraInfo = null;
                    }

                    xmlMessage.Add(new XElement(StringResources.LookupString(229787), message.Type));
                    xmlMessage.Add(new XElement(StringResources.LookupString(229790), message.Message));
                    xmlMessage.Add(new XElement(StringResources.LookupString(229776), message.Detail));

                    if (!StringUtils.IsEmpty(message.ExtraInfo))
                    {
                        xmlMessage.Add(
                            new XElement(StringResources.LookupString(229801), message.ExtraInfo));
                    }

                    reportXml.AddElement(xmlMessage);
                }
            }
        }

        /// <summary>
        /// Sets the last-changed-by value stored in a model file, optionally loading only modules
        /// that match a filter.
        /// </summary>
        private class SetLastChangedByCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.SetLastChangedBy;
            public override string CommandName => "<Control file|EnterpriseObjectsModel=>|<LastChangedBy>|<Module filter>";
            public override Int32[] ArgumentCounts => new[] { 2, 3 };
            public override Boolean IsDebugOnly => Runtime.Instance.DebugMode;
            public override Boolean RequiresLoadOfAllModelFeatures => true;

            public override Result Execute(String[] args, PresenterFactory factory)
            {
                Settings.Instance.DisableSaveAndSetDefaults();
                Settings.Instance.AutoSaveEnabled = false;

                // Refuses to run unless the runtime is in debug mode.
                if (!Runtime.Instance.DebugMode)
                {
                    Runtime.Instance.ShowMessage(null, PresenterMessageId.CommandNotAvailable);
                    return Result.ExitWithFailure;
                }

                try
                {
                    String model = args[0];
                    var lastChangedBy = args[1];
                    string moduleFilter = args.Length == 3 ? args[2] : null;

                    // Only the header is read first; the full load and save happen only when the
                    // stored value differs, so a matching value leaves the file untouched.
                    if (Oml.GetOmlHeader(model).AndCheckNotNull().LastChangedBy != lastChangedBy)
                    {
                        ESpace ctrl = LoadSpace(null, model, moduleFilter);

                        try
                        {
                            ctrl.LastChangedBy = lastChangedBy;
                            ctrl.Save(model);
                        }
                        finally
                        {
                            ctrl.Close();
                        }
                    }

                    return Result.ExitWithSuccess;
                }
                catch (Exception ex)
                {
                    // Any failure, including a missing header, is reported as a generic
                    // command-line error with the message and stack trace.
                    Runtime.Instance.ShowMessage(null, PresenterMessageId.CommandLineModeGenericError,
                        ex.Message, ex.StackTrace);
                    return Result.ExitWithFailure;
                }
            }
        }

        private partial class GetLastChangedByCommand : CommandBase
        {
            /// <summary>
            /// Takes one argument, the control file; its debug-only status follows the runtime's
            /// debug mode like the commands above.
            /// </summary>
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.GetLastChangedBy;
            public override string CommandName => "<Control file>";
            public override Int32[] ArgumentCounts => new[] { 1 };
            public override Boolean IsDebugOnly => Runtime.Instance.DebugMode;
        }
    }
}
