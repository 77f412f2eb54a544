/*
 * Command-line commands that work on a model file with no interactive UI. The unattended upgrade
 * first checks the model header. If the model is not already at the current upgrade version, it
 * loads the model, optionally after a server login, and saves it back. The query test logs in and
 * loads the model, then finds a query or structure by a slash-separated path. It applies test
 * inputs from an optional XML file, runs the query and writes either an error report or a tag
 * listing of columns and rows to a results file. A shared base class provides positional argument
 * readers, parsing of the server-connection switch and model loading. When not logged in, loading
 * falls back to an offline path that carries database-provider upgrade information and fails if
 * that information is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using FakeSystemWeb;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.ModelAPI;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Runs commands depending on the arguments passed to Service Studio.exe
    /// </summary>
    public static partial class CommandLineProcessor
    {
        #region Upgrade Unattended

        /// <summary>
        /// Argument order is the model path, then an optional four-argument "-connectToServer"
        /// block, then an optional dev database, a provider key and an advanced settings path; 1 +
        /// 4 + 3 gives the upper count of 8.
        /// </summary>
        private class UnattendedUpgradeCommand : CommandLineCommandBase
        {
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.UpgradeUnattended;


            public override string CommandName => "Upgrade an eSpace in unattended mode";

            public override int[] ArgumentCounts => new[] { 1, 2, 3, 4, 5, 6, 7, 8 };


            public override Result Execute(string[] args, PresenterFactory presenterFactory)
            {
                // Settings saving and auto-save are turned off before any model work, and messages
                // go to the console because no window is shown.
                Settings.Instance.DisableSaveAndSetDefaults();
                Settings.Instance.AutoSaveEnabled = false;
                AbstractMessagesProvider.Instance.RedirectOutputToConsole();

                // param is a running cursor into args that ParseServerConnection advances by four
                // when the switch is present, so the next reads land on the database arguments
                // either way. Example: [model, -connectToServer, u, p, srv, db] moves param from 1
                // to 5, and db is read at index 5.
                int param = 0;
                string modelPath = args[param++];
                var aggregatorPresenter = new MockAggregatorPresenter(null, null, true, null, null, false);
                ParseServerConnection(args, ref param, aggregatorPresenter);

                var devDb = GetStringArgument(args, param++);
                // A missing trailing argument yields null instead of an index error, because
                // GetArgumentOrDefault checks the count first.
                var devDbProvider = GetArgumentOrDefault(args, param++, DatabaseProviderKey.Deserialize);
                var devDbAdvancedCfg = GetStringArgument(args, param++);

                // Reading only the header skips the full load when the recorded last upgrade
                // version already equals LastUpgradeVersion.Value; a null header falls through to
                // loading.
                var omlHeader = Oml.GetOmlHeader(modelPath);
                if (omlHeader is { LastUpgradeVersion: var lastVer } && lastVer == LastUpgradeVersion.Value)
                {
                    return Result.ExitWithSuccess; // Already upgraded, nothing to do.
                }

                // LoadEspace chooses between an online and an offline load depending on the login
                // state, and the using block disposes the model after the save.
                using (var eSpace = LoadEspace(aggregatorPresenter, modelPath, devDb, devDbProvider,
                           devDbAdvancedCfg))
                {
                    eSpace.SkipCreateVersionsIn(
                        () =>
                        {
                            // Saving to the same path overwrites the input file with the loaded,
                            // upgraded model.
                            eSpace.Save(modelPath);
                        }
                    );
                }

                return Result.ExitWithSuccess;
            }
        }

        #endregion

        #region Upgrade

        private partial class SaveSpaceCommand : CommandLineCommandBase
        {
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.Upgrade;

            /// <summary>
            /// The Upgrade switch accepts between 1 and 10 arguments, two more than the unattended
            /// variant.
            /// </summary>
            public override int[] ArgumentCounts => new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
        }
        #endregion

        #region TestQueryOrStructure

        internal partial class QueryTestCommand : CommandBase
        {
            public override Result Execute(string[] args, PresenterFactory presenterFactory)
            {
                Settings.Instance.DisableSaveAndSetDefaults();
                Settings.Instance.AutoSaveEnabled = false;

                // The argument layout is documented below; only the count of arguments and a
                // file-existence check tell the optional parts apart.
                string modelPath = args[0];
                // [0] - Model path
                // [1] - Results path
                // [2] - Query/structure test info (uniquely identifies the query or structure, in the format Name1/Name2/[...]/Name@Module1/Module2/[...])
                // [3] - Query parameters file (optional), followed by user name, password, server and the tenant for screen queries (optional)
                string resultsPath = args[1];

                string queryTestInfo = args[2];
                string userName, password, serverToConnectTo;
                string queryParametersPath = null, screenQueryTenantid = null;

                // Six arguments mean credentials only. Seven is ambiguous and is resolved by
                // whether args[3] is an existing file: if so, it is the parameters file; otherwise
                // the seventh argument is the tenant. Any other count is read as the full
                // eight-argument form, so fewer than eight throws IndexOutOfRangeException there,
                // outside the try below.
                if (args.Length == 6)
                {
                    userName = args[3];
                    password = args[4];
                    serverToConnectTo = args[5];
                }
                else if (args.Length == 7)
                {
                    if (File.Exists(args[3]))
                    {
                        queryParametersPath = args[3];
                        userName = args[4];
                        password = args[5];
                        serverToConnectTo = args[6];
                    }
                    else
                    {
                        userName = args[3];
                        password = args[4];
                        serverToConnectTo = args[5];
                        screenQueryTenantid = args[6];
                    }
                }
                else
                {
                    queryParametersPath = args[3];
                    userName = args[4];
                    password = args[5];
                    serverToConnectTo = args[6];
                    screenQueryTenantid = args[7];
                }

                // The login is done on the presenter before the model is loaded, so LoadSpace runs
                // with the server connection already in place.
                IAggregatorPresenter eSpacePresenter = new MockAggregatorPresenter(null, null, true, null, null, false);

                // Construct authentication data
                LoginOrThrow(eSpacePresenter, userName, password, serverToConnectTo, true);

                // The results file is created or overwritten in UTF-16 before the try block, so
                // the catch below can write "Internal error" text into it.
                using var writer = new StreamWriter(resultsPath, false, Encoding.Unicode);

                try
                {
                    using var eSpace = LoadSpace(eSpacePresenter, modelPath, screenQueryTenantid);

                    // "Path@Name": the part before '@' is the query path, and the part after it is
                    // a tenant name. Without '@', eSpaceName stays empty and ResolveTenantId
                    // returns 0.
                    var stText = queryTestInfo.Split('@');
                    string eSpaceName = string.Empty;
                    if (stText.Length > 1)
                    {
                        eSpaceName = stText[1];
                    }

                    int tenantId = ResolveTenantId(eSpaceName, eSpace, ((ITopLevelPresenter)eSpacePresenter).ServerCommunicationsProvider);

                    // Find the query to test
                    IQueryInstanceProvider? queryInstanceProviderFromModel = FindQueryInstanceProvider(eSpace, stText[0]);

                    // Advanced queries keep their columns in provider order; every other provider
                    // gets columns sorted by name.
                    bool shouldSortColumns = !(queryInstanceProviderFromModel is AdvancedQuery);

                    // Each child of the parameters root must be input, maxrecords or tenantid,
                    // matched case-insensitively; anything else throws and ends as an internal
                    // error in the results file.
                    if (queryParametersPath != null && !StringUtils.IsEmpty(queryParametersPath))
                    {
                        var xparams = XDocument.Load(queryParametersPath).Root;
                        foreach (XElement xparam in xparams.Elements())
                        {
                            switch (xparam.Name.LocalName.ToLower())
                            {
                                case "input":
                                {
                                    string inputName = xparam.GetAttribute("name");
                                    string inputValue = xparam.GetAttribute("value");
                                    // Single throws when no parameter or more than one parameter
                                    // has that display name.
                                    IQueryParameter queryParameter = queryInstanceProviderFromModel.Parameters.Single(q => q.AsAbstractObject.DisplayName == inputName);
                                    Command.Execute(((IPresenter)eSpacePresenter).GetPresenterContext(), "SetTestValues", delegate { queryParameter.SetTestValue(inputValue); });
                                    break;
                                }
                                case "maxrecords":
                                {
                                    string? maxRecords = xparam.GetAttribute("value");
                                    // An empty value clears the limit to null, while a non-numeric
                                    // value makes int.Parse throw.
                                    int? val = null;
                                    if (!StringUtils.IsEmpty(maxRecords))
                                    {
                                        val = int.Parse(maxRecords);
                                    }

                                    Command.Execute(((IPresenter)eSpacePresenter).GetPresenterContext(), "maxrecords", delegate { queryInstanceProviderFromModel.TestMaxRecords = val; });
                                    break;
                                }
                                case "tenantid":
                                {
                                    // The name attribute is resolved like the '@' suffix and set
                                    // as the model's test tenant; the tenantId passed to
                                    // TestQuery.Execute below still comes from the '@' suffix.
                                    int tenantIdFromParameters = ResolveTenantId(xparam.GetAttribute("name"), eSpace, ((ITopLevelPresenter)eSpacePresenter).ServerCommunicationsProvider);
                                    eSpacePresenter.TenantsManager.SetTestTenantFor(eSpace, tenantIdFromParameters);
                                    break;
                                }
                                default:
                                    throw new InvalidOperationException("Unknown rule in the params xml.");
                            }
                        }
                    }

                    var resultStringBuilder = new StringBuilder();
                    string errorMessage = null;

                    // The handler keeps the latest runtime exception message and returns true. A
                    // non-empty message after the run overrides any query result.
                    RuntimeImplementation.Instance.ExceptionOccurred += delegate(Exception _,
                        ExceptionType _, string msg)
                    {
                        errorMessage = msg;
                        return true;
                    };
                    MessageDefinition messageDefinition;
                    string errorResult;
                    var result = TestQuery.Execute(eSpacePresenter, (IQueryInstanceProvider)queryInstanceProviderFromModel, tenantId, null, out messageDefinition, out errorResult);

                    if (!StringUtils.IsEmpty(errorMessage))
                    {
                        writer.Write("Internal error: " + errorMessage);
                        return Result.ExitWithFailure;
                    }
                    // Two varying parts of the error text are normalized:
                    // "Application_CreateInstance_exConstructorNotFound.42" becomes the bare key
                    // (the regex dot matches any character), and every link URL is emptied, so
                    // runs differing only there give equal text.
                    if (errorResult is not null)
                    {
                        Regex rgx = new("Application_CreateInstance_exConstructorNotFound.\\d+", RegexOptions.IgnoreCase);
                        errorResult = rgx.Replace(errorResult, "Application_CreateInstance_exConstructorNotFound");

                        var regx1 = new Regex("<Link url=\".*?\".*?>", RegexOptions.IgnoreCase);
                        errorResult = regx1.Replace(errorResult, "<Link url=\"\">");
                    }

                    // Only data sets are checked against TestMaxRecords; the check also clears
                    // messages that are not errors. Other providers keep their message as is.
                    if (queryInstanceProviderFromModel is DataSet)
                    {
                        // Take the maximum records into account
                        QueryMessageResolver.CheckTestQueryResult(result, queryInstanceProviderFromModel.TestMaxRecords, ref messageDefinition);
                    }

                    // A null message or a Success message produces the data listing. Any other
                    // type produces a report: the type, the message (data sets only), the detail,
                    // a blank line, then errorResult.
                    if (messageDefinition is not null && messageDefinition.Type != MessageType.Success)
                    {
                        writer.Write(StringUtils.F("Error: {0}\r\n", messageDefinition.Type.ToString()));
                        if (queryInstanceProviderFromModel is DataSet)
                        {
                            writer.Write(StringUtils.F("{0}\r\n", messageDefinition.Message));
                        }

                        if (messageDefinition.Detail is not null)
                        {
                            writer.Write(StringUtils.F("{0}\r\n", messageDefinition.Detail));
                        }

                        writer.Write("\r\n");
                        writer.Write(errorResult);
                    }
                    else
                    {
                        // Convert C5 data-structure to a xml file
                        resultStringBuilder.Append("<xml version=\"1.0\">");
                        resultStringBuilder.Append("\r\n");

                        // originalColumnMap[i] is the sorted position of column i, compared
                        // case-insensitively. Example: columns [b, A, c] sort to [A, b, c], giving
                        // the map [1, 0, 2]; a row [vb, vA, vc] ordered by that map becomes [vA,
                        // vb, vc], matching the sorted header.
                        var columnNames = result.GetColumnNames();
                        var sortedColumnNames = columnNames.OrderBy(s => s, StringComparer.OrdinalIgnoreCase).ToArray();
                        var originalColumnMap = columnNames.Select(c => Array.IndexOf(sortedColumnNames, c)).ToArray();

                        foreach (string sColumnName in shouldSortColumns ? sortedColumnNames : columnNames)
                        {
                            // Each column name is written as a bare "<name>" line with no closing
                            // tag, followed by one blank line after all columns.
                            resultStringBuilder.Append("<" + sColumnName + ">\r\n");
                        }
                        resultStringBuilder.Append("\r\n");

                        foreach (var drRow in result.Rows)
                        {
                            resultStringBuilder.Append("\r\n");
                            var sortedDrRow = drRow.ZipWith(originalColumnMap)
                                .OrderBy(pair => pair.Second).Select(pair => pair.First).ToArray();

                            foreach (string sColName in shouldSortColumns ? sortedDrRow : drRow)
                            {
                                // Explicit check for control characters to remove
                                string columnValue = HttpUtility.RemoveControlCharacters(sColName);
                                // Each row becomes one line of <value> elements, with every value
                                // HTML-encoded after control characters are removed.
                                resultStringBuilder.Append("<value>" + WebUtility.HtmlEncode(columnValue) + "</value>");
                            }
                            resultStringBuilder.Append("\r\n");
                        }
                        resultStringBuilder.Append("</xml>");

                        // errorResult is appended after the listing, and a null value concatenates
                        // as an empty string.
                        writer.Write(resultStringBuilder.ToString() + "\r\n" + errorResult);
                    }
                }
                catch (Exception e)
                {
                    // Any failure after the file was opened is reported with the exception message
                    // and stack trace, and the run exits with failure.
                    writer.Write("Internal error: " + e.Message + " : " + e.StackTrace);
                    return Result.ExitWithFailure;
                }

                return Result.ExitWithSuccess;
            }

            /// <summary>
            /// An empty name gives tenant 0. Otherwise the server's tenant list for the model's
            /// user provider key (or its own key when that is null) is searched case-insensitively,
            /// and the first match is used. The call is asserted not to have found the tool
            /// offline.
            /// </summary>
            private static int ResolveTenantId(string? eSpaceName, ESpace model, ServerCommunicationsProvider serverCommunicationsProvider)
            {
                const int DEFAULT_TENANT_ID = 0;

                int tenantId = DEFAULT_TENANT_ID;
                if (!StringUtils.IsEmpty(eSpaceName))
                {
                    // Find the Tenant Id
                    bool serviceStudioOffline;
                    var tenants = serverCommunicationsProvider.EspaceTenants(model.UserProviderESpaceKey ?? model.Key, out serviceStudioOffline);
                    BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(serviceStudioOffline);
                    var idTenant = tenants.FirstOrDefault(t => StringUtils.EqualsIgnoreCase(t.Name, eSpaceName));
                    tenantId = idTenant.TenantId;
                }

                return tenantId;
            }

            /// <summary>
            /// Accepted paths are WebFlow/Flow/Screen/(Preparation or action)/Node, which needs at
            /// least 5 segments with the node at index 4, and ActionFlow/Action/Node, which needs
            /// at least 3 with the node at index 2. Extra segments are ignored. Every name matches
            /// case-insensitively and takes the first hit, as in
            /// "WebFlow/MainFlow/Home/Preparation/GetUsers".
            /// </summary>
            private static IQueryInstanceProvider FindQueryInstanceProvider(ESpace eSpace, string queryTestInfo)
            {
                var pathToQueryInstance = queryTestInfo.Split('/');
                if (pathToQueryInstance.Length == 0)
                {
                    return null;
                }

                AbstractActionFlow abstractFlow;
                int nodeIndex;
                // First element: type of the flow
                if (StringUtils.EqualsIgnoreCase(pathToQueryInstance[0], "WebFlow"))
                {
                    if (pathToQueryInstance.Length < 5)
                    {
                        throw new Exception("Expecting WebFlow/[Flow name]/[Screen name]/[Preparation or Action name] instead of " + queryTestInfo);
                    }
                    WebFlow? webFlow = eSpace.WebFlows.FirstOrDefault(f => StringUtils.EqualsIgnoreCase(f.Name, pathToQueryInstance[1]));
                    if (webFlow is null)
                    {
                        throw new Exception("Flow not found: " + pathToQueryInstance[1]);
                    }
                    var screen = webFlow.Nodes.FirstOrDefault(f => StringUtils.EqualsIgnoreCase(f.Name, pathToQueryInstance[2]))
                                   as AbstractWebInteractiveContentNode;
                    if (screen is null)
                    {
                        throw new Exception("Screen not found: " + pathToQueryInstance[2]);
                    }
                    // The literal segment "Preparation" selects the screen's preparation; any
                    // other value is looked up among the screen actions and may be null, which is
                    // reported below.
                    abstractFlow = StringUtils.EqualsIgnoreCase(pathToQueryInstance[3], "Preparation")
                        ? screen.Preparation
                        : screen.ScreenActions.FirstOrDefault(f => StringUtils.EqualsIgnoreCase(f.Name, pathToQueryInstance[3]));
                    nodeIndex = 4;
                }
                else if (StringUtils.EqualsIgnoreCase(pathToQueryInstance[0], "ActionFlow"))
                {
                    if (pathToQueryInstance.Length < 3)
                    {
                        throw new Exception("Expecting ActionFlow/[Flow name]/[Action or Query name] instead of " + queryTestInfo);
                    }
                    abstractFlow = eSpace.UserActions.FirstOrDefault(f => StringUtils.EqualsIgnoreCase(f.Name, pathToQueryInstance[1]));
                    nodeIndex = 2;
                }
                else
                {
                    throw new Exception("Unknown flow type: " + pathToQueryInstance[0]);
                }

                // The message names the segment just before the node, which is the action name in
                // both flow types.
                if (abstractFlow is null)
                {
                    throw new Exception("Preparation or ScreenAction not found: " +
                                        pathToQueryInstance[nodeIndex - 1]);
                }

                // A node with a matching name that is not a query instance provider is reported
                // the same way as a missing one.
                var queryInstanceProvider = abstractFlow.Nodes
                    .FirstOrDefault(n => StringUtils.EqualsIgnoreCase(n.Name, pathToQueryInstance[nodeIndex])) as IQueryInstanceProvider;
                if (queryInstanceProvider is null)
                {
                    throw new Exception("Query or structure not found: " + pathToQueryInstance[nodeIndex]);
                }

                return queryInstanceProvider;
            }
        }
        #endregion

        /// <summary>
        /// Shared base for these command-line commands, marked debug-only and requiring all model
        /// features to be loaded.
        /// </summary>
        private abstract class CommandLineCommandBase : CommandBase
        {
            /// <summary>
            /// Compared case-insensitively against the argument at the current cursor.
            /// </summary>
            private const string ConnectToServerSwitch = "-connectToServer";

            public override bool IsDebugOnly => true;

            public override bool RequiresLoadOfAllModelFeatures => true;

            /// <summary>
            /// Gets the parameter at the given index converted, or null when it is missing.
            /// </summary>
            protected static T GetArgumentOrDefault<T>(IList<string> args, int index, Func<string, T> convert) where T : class
            {
                // T is restricted to reference types so that null can stand for a missing
                // argument. Example: with 3 arguments, index 3 fails the count check and returns
                // null without calling convert.
                T result = null;
                if (args.Count < index + 1)
                {
                    return result;
                }
                return convert(args[index]);
            }

            /// <summary>
            /// Gets the string parameter at the given index, or null when it is missing.
            /// </summary>
            protected static string GetStringArgument(IList<string> args, int index)
            {
                // Uses the identity conversion, so the result is the raw argument or null.
                return GetArgumentOrDefault(args, index, s => s);
            }

            /// <summary>
            /// Process the server and login host supplied as command line arguments to the application.
            /// </summary>
            protected static bool ParseServerConnection(IList<string> args, ref int param, IAggregatorPresenter eSpacePresenter)
            {
                // Check if a server for login has been supplied in the arguments
                bool shouldAuthenticate = StringUtils.EqualsIgnoreCase(GetStringArgument(args, param), ConnectToServerSwitch);

                if (shouldAuthenticate)
                {
                    // The login runs only when all three values after the switch exist, but the
                    // cursor still moves by four. With 4 arguments and param 1, there is no login,
                    // param becomes 5, and every later read returns null.
                    if (args.Count >= param + 4)
                    {
                        LoginOrThrow(eSpacePresenter, args[param + 1], args[param + 2], args[param + 3], true);
                    }
                    param += 4;
                }

                return shouldAuthenticate;
            }

            // Acquire the model, using different logic when not logged in
            protected ESpace LoadEspace(IAggregatorPresenter eSpacePresenter, string modelPath, string resourcesPath, DatabaseProviderKey database, string databaseAdvancedSettings)
            {
                // When not logged in, the model is loaded directly with UpgradeInformation built
                // from the dev provider and the advanced settings file. When logged in, LoadSpace
                // is used and those database arguments are not passed.
                if (!((ITopLevelPresenter)eSpacePresenter).ServerCommunicationsProvider.IsLoggedIn)
                {
                    var informationForEspaceUpgrade = new UpgradeInformation(modelPath, database, databaseAdvancedSettings);
                    return ESpace.Load(modelPath, resourcesPath, informationForEspaceUpgrade, null);
                }

                return LoadSpace(eSpacePresenter, modelPath, resourcesPath);
            }

            /// <summary>
            /// Wraps upgrade information so that a missing server database provider key or a
            /// missing external-entity mapping throws InvalidOperationException naming the model
            /// path, instead of passing null on.
            /// </summary>
            internal class UpgradeInformation : InformationForEspaceUpgrade
            {
                private readonly string ConfigPath;
                public override DatabaseProviderKey ServerDatabaseProviderKey
                {
                    get
                    {
                        var key = base.ServerDatabaseProviderKey;
                        if (key == null)
                            ThrowMissingConfig(ConfigPath);
                        return key;
                    }
                }

                public UpgradeInformation(string modelPath, DatabaseProviderKey devDBProviderKey, string advancedStringSettingsPath)
                    : base(devDBProviderKey, LoadExternalDatabaseProviders(advancedStringSettingsPath))
                {
                    ConfigPath = modelPath;
                }

                private static IDictionary<ObjectKey, DatabaseProviderKey> LoadExternalDatabaseProviders(string path)
                {
                    // A null or empty path, a missing file or a document with no root yields null,
                    // which GetExternalEntityDatabaseProvider later reports as missing
                    // configuration.
                    if (string.IsNullOrEmpty(path))
                        return default;
                    if (!File.Exists(path))
                        return default;

                    var root = XDocument.Load(path).Root;
                    if (root == null)
                        return default;

                    // Each "entity" element maps an ObjectKey parsed from its key attribute to a
                    // provider parsed from its value attribute; a repeated key makes ToDictionary
                    // throw.
                    var xElements = root.Elements("entity");
                    return xElements
                        .ToDictionary(e => ObjectKey.Parse(e.GetAttribute("key")), e => DatabaseProviderKey.Deserialize(e.GetAttribute("value")));
                }

                public override DatabaseProviderKey GetExternalEntityDatabaseProvider(ObjectKey entityKey)
                {
                    // The inherited mapping is checked for null before delegating to the base
                    // lookup.
                    var ignoredDbProviders = externalEntitiesDatabaseProviders;
                    if (ignoredDbProviders == null)
                        ThrowMissingConfig(ConfigPath);
                    return base.GetExternalEntityDatabaseProvider(entityKey);
                }

                private static void ThrowMissingConfig(string modelPath)
                {
                    throw new InvalidOperationException(string.Format("Only models with the required upgrade information can be upgraded in the command line: {0}", modelPath));
                }
            }
        }
    }
}
