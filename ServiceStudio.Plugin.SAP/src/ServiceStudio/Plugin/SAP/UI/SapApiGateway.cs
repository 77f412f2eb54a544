using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Communication.Rest;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServiceStudio.Plugin.SAP.DTO;
using ServiceStudio.Plugin.SAP.Model;
using ServiceStudio.Plugin.SAP.Telemetry;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugin.SAP.UI
{
    /// <summary>
    /// The SAP side of the plugin (written for the build: the first commit calls it from the SAP
    /// commands, descriptors and the connection wizard but does not hold it). The SAP system is reached
    /// through the Platform Server's SAP development service, at the server the IDE is connected to
    /// (<c>{protocol}://{host}/SAPDevService/rest/SAPDevService/{method}</c>, the form of the REST
    /// development service); each call answers a dictionary with "methodResult" (a JSON text) or
    /// "methodError". The model side (dynamic login, structures, refresh) works on the client's objects.
    /// </summary>
    public static class SapApiGateway
    {
        /// <summary>
        /// Licence state of the SAP connector on the server. Anything the server does not answer as one
        /// of these reads as NotLicensed.
        /// </summary>
        public enum SAPLicenseSetting
        {
            NotLicensed,
            Evaluation,
            Licensed,
            SapApiModuleErrorMissingFiles,
            SapApiModuleErrorMissingDLL
        }

        private const string MethodResult = "methodResult";
        private const string MethodError = "methodError";
        private const string DynamicLoginInputName = "SAPUsername"; // chosen: the tree holds no value for this
        private const string DynamicPasswordInputName = "SAPPassword"; // chosen: the tree holds no value for this

        /// <summary>
        /// The connection the wizard works on; the function and field look-ups go to it.
        /// </summary>
        public static Connection CurrentConnection { get; set; }

        #region Server calls

        private static string GetServiceUrl(ServerConnection serverConnection, string method)
        {
            return serverConnection.Protocol + "://" + serverConnection.HostName + "/SAPDevService/rest/SAPDevService/" + method;
        }

        /// <summary>
        /// Posts the connection (with the user's login to the server) and the method's arguments; a
        /// failure of any kind is answered as a methodError.
        /// </summary>
        private static Dictionary<string, object> CallMethod(IWorkspace workspace, string method, Connection connection, params (string Name, object Value)[] arguments)
        {
            var result = new Dictionary<string, object>();
            try
            {
                var serverConnection = workspace.ServerConnection;
                var request = JObject.FromObject(connection ?? CurrentConnection ?? new Connection());
                request[nameof(Connection.SCLogin)] = serverConnection.UserName;
                request[nameof(Connection.SCPassword)] = serverConnection.EncryptedPassword;
                foreach (var (name, value) in arguments)
                {
                    request[name] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                }
                var parameters = new HttpRequestParameters(
                    uri: GetServiceUrl(serverConnection, method),
                    requestBody: request,
                    timeout: TimeSpan.FromSeconds(60));
                var response = workspace.RestService.Post(parameters).GetStringResult();
                var answer = string.IsNullOrEmpty(response) ? new JObject() : JObject.Parse(response);
                foreach (var property in answer.Properties())
                {
                    result[property.Name] = property.Value.Type == JTokenType.String ? (string)property.Value : property.Value.ToString(Formatting.None);
                }
                if (!result.ContainsKey(MethodResult) && !result.ContainsKey(MethodError))
                {
                    result[MethodResult] = response;
                }
            }
            catch (Exception e)
            {
                result[MethodError] = e.Message;
            }
            return result;
        }

        public static Dictionary<string, object> GetAllFunctions(IWorkspace workspace)
        {
            return CallMethod(workspace, "GetAllFunctions", null);
        }

        public static Dictionary<string, object> GetFields(IWorkspace workspace, string parameterName)
        {
            return CallMethod(workspace, "GetFields", null, ("ParameterName", parameterName));
        }

        public static Dictionary<string, object> GetFunctionDetail(IWorkspace workspace, string bapiName)
        {
            return CallMethod(workspace, "GetFunctionDetail", null, ("BapiName", bapiName));
        }

        public static Dictionary<string, object> GetBapiBOData(IWorkspace workspace, string id)
        {
            return CallMethod(workspace, "GetBapiBOData", null, ("Id", id));
        }

        public static Dictionary<string, object> GetFolderTreeData(IWorkspace workspace)
        {
            return CallMethod(workspace, "GetFolderTreeData", null);
        }

        /// <summary>
        /// Asks the server for the licence state of its SAP connector. No answer, an error or an
        /// unknown value is NotLicensed: nothing passes the check that the server did not grant.
        /// </summary>
        public static SAPLicenseSetting GetSAPLicenseLimit(IWorkspace workspace)
        {
            var answer = CallMethod(workspace, "GetSAPLicenseLimit", null);
            if (answer.TryGetValue(MethodResult, out var value) && value is string text
                && Enum.TryParse(text.Trim('"'), out SAPLicenseSetting setting) && Enum.IsDefined(typeof(SAPLicenseSetting), setting))
            {
                return setting;
            }
            return SAPLicenseSetting.NotLicensed;
        }

        /// <summary>
        /// The SAP objects can be worked on when the server's connector is licensed or in evaluation;
        /// otherwise the user is told so and nothing is done.
        /// </summary>
        public static bool CheckSAPEnabled(IWorkspace workspace)
        {
            var setting = GetSAPLicenseLimit(workspace);
            if (setting == SAPLicenseSetting.Licensed || setting == SAPLicenseSetting.Evaluation)
            {
                return true;
            }
            workspace.ShowMessage("SAP", "The SAP connector is not available on the server (" + setting + ").", DialogMessageType.Error);
            return false;
        }

        public static void SendTelemetryEvent(string eventName, TelemetryParameters parameters)
        {
            TelemetryHelper.SendTelemetryEvent(eventName, parameters);
        }

        #endregion

        #region Connection

        /// <summary>
        /// The connection settings of a SAP client, in the form the development service takes.
        /// </summary>
        public static Connection GetConnection(ICustomClient client)
        {
            return new Connection
            {
                Server = SapClientDescriptor.AppServerHostProperty.GetValue(client),
                ServerId = SapClientDescriptor.SystemIdProperty.GetValue(client),
                SystemNumber = SapClientDescriptor.InstanceNumberProperty.GetValue(client),
                SapRouter = SapClientDescriptor.SAPRouterProperty.GetValue(client),
                Client = SapClientDescriptor.ClientProperty.GetValue(client),
                User = SapClientDescriptor.UserProperty.GetValue(client),
                Password = SapClientDescriptor.PasswordProperty.GetValue(client),
                Language = SapClientDescriptor.LanguageProperty.GetValue(client),
                IdleCheckTime = SapClientDescriptor.IdleCheckTimeProperty.GetValue(client) ?? 0
            };
        }

        /// <summary>
        /// The connection settings the wizard holds, in the form the development service takes.
        /// </summary>
        public static Connection GetConnection(UIContext context)
        {
            return new Connection
            {
                Server = context.AppServerHost,
                ServerId = context.SystemId,
                SystemNumber = context.InstanceNumber,
                SapRouter = context.SAPRouter,
                Client = context.Client,
                User = context.User,
                Password = context.Password,
                Language = context.Language,
                IdleCheckTime = context.IdleCheckTime
            };
        }

        /// <summary>
        /// Phrases that mark a failed connection test in the service's answer.
        /// </summary>
        public static readonly string[] SapRestErrorResponses = { "Error", "Exception", "Failed" }; // chosen: the tree holds no value for this

        /// <summary>
        /// Tests the wizard's connection on the SAP system and makes it the connection the function
        /// look-ups go to. Answers the service's raw answer; a failure to reach it is answered as a
        /// JSON "Result" with the error, which the caller shows.
        /// </summary>
        public static string CallTestConnection(IWorkspace workspace, UIContext context)
        {
            CurrentConnection = GetConnection(context);
            var answer = CallMethod(workspace, "TestConnection", CurrentConnection);
            if (answer.TryGetValue(MethodError, out var error) && !string.IsNullOrEmpty(error as string))
            {
                return new JObject { ["Result"] = "Error: " + error }.ToString(Formatting.None);
            }
            answer.TryGetValue(MethodResult, out var result);
            return (result as string) ?? string.Empty;
        }

        #endregion

        #region Dynamic login

        private static IEnumerable<ICustomAction> SapActions(ICustomClient client)
        {
            return client.Actions.Where(a => a.GetCustomObjectDescriptor() == SapActionDescriptor.Instance);
        }

        private static bool IsDynamicLoginInput(ICustomActionInput input)
        {
            var descriptor = input.GetCustomObjectDescriptor();
            return descriptor == SapDynamicLoginInputDescriptor.Instance || descriptor == SapDynamicPasswordInputDescriptor.Instance;
        }

        public static bool HasDynamicLoginParameters(ICustomClient client)
        {
            return SapActions(client).Any(a => a.InputParameters.Any(IsDynamicLoginInput));
        }

        /// <summary>
        /// Gives every SAP function of the client a mandatory user name and password input, which the
        /// call then logs in with instead of the connection's user.
        /// </summary>
        public static void AddDynamicLoginParameters(ICustomClient client)
        {
            foreach (var action in SapActions(client).ToList())
            {
                if (action.InputParameters.Any(IsDynamicLoginInput))
                {
                    continue;
                }
                foreach (var (name, descriptor) in new (string, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor)[] {
                    (DynamicLoginInputName, SapDynamicLoginInputDescriptor.Instance), (DynamicPasswordInputName, SapDynamicPasswordInputDescriptor.Instance) })
                {
                    var input = action.CreateActionInput(name, descriptor);
                    input.SetType(BridaNia.Model.Plugins.TypeKind.Text);
                    ((BridaNia.Model.IInputParameter)input).IsMandatory = true;
                }
            }
        }

        public static void RemoveDynamicLoginParameters(ICustomClient client)
        {
            foreach (var action in SapActions(client).ToList())
            {
                foreach (var input in action.InputParameters.Where(IsDynamicLoginInput).ToList())
                {
                    ((BridaNia.Model.IObjectSignature)input).Delete();
                }
            }
        }

        #endregion

        #region Structures and refresh

        private static IEnumerable<ICustomStructure> StructuresOf(IEnumerable<IType> types)
        {
            return types.Select(t => t == null ? null : (t as ICustomStructure) ?? (t.ListElementType as ICustomStructure)).Where(s => s != null);
        }

        /// <summary>
        /// Deletes the client's structures that only the given function (about to be deleted) uses:
        /// a structure stays while another function's parameters, or a structure that stays, use it.
        /// </summary>
        public static void PruneUnusedStructures(ICustomClient client, string functionName)
        {
            var used = new HashSet<ICustomStructure>(StructuresOf(SapActions(client)
                .Where(a => SapActionDescriptor.FunctionNameProperty.GetValue(a) != functionName)
                .SelectMany(a => a.InputParameters.Select(p => p.Type).Concat(a.OutputParameters.Select(p => p.Type)))));
            var pending = new Queue<ICustomStructure>(used);
            while (pending.Count > 0)
            {
                foreach (var inner in StructuresOf(pending.Dequeue().Attributes.Select(at => at.Type)))
                {
                    if (used.Add(inner))
                    {
                        pending.Enqueue(inner);
                    }
                }
            }
            foreach (var structure in client.Structures.Where(s => !used.Contains(s)).ToList())
            {
                ((BridaNia.Model.IObjectSignature)structure).Delete();
            }
        }

        /// <summary>
        /// Reads each function of the client from the SAP system again; the functions whose parameters
        /// are no longer those of the module, and the fields of their structure parameters, are
        /// handed back to be refreshed.
        /// </summary>
        public static void GatherFreshActionInformation(ICustomClient client, IWorkspace workspace,
            Dictionary<string, BapiFunction> outOfSynchFunctions, Dictionary<string, List<BapiStructureField>> outOfSynchStructureFields)
        {
            var connection = GetConnection(client);
            foreach (var action in SapActions(client))
            {
                var functionName = SapActionDescriptor.FunctionNameProperty.GetValue(action);
                var function = FetchFunction(workspace, connection, functionName);
                if (function == null)
                {
                    continue;
                }
                var inputs = action.InputParameters.Where(p => !IsDynamicLoginInput(p)).Select(p => p.Name).OrderBy(n => n);
                var outputs = action.OutputParameters.Select(p => p.Name).OrderBy(n => n);
                var freshInputs = InputsOf(function).Select(p => p.Name).OrderBy(n => n);
                var freshOutputs = OutputsOf(function).Select(p => p.Name).OrderBy(n => n);
                if (inputs.SequenceEqual(freshInputs) && outputs.SequenceEqual(freshOutputs))
                {
                    continue;
                }
                outOfSynchFunctions[functionName] = function;
                FetchStructureFields(workspace, connection, function, outOfSynchStructureFields);
            }
        }

        /// <summary>
        /// Reads a function's parameters from the SAP system (null when the system does not know it);
        /// an error of the system is thrown.
        /// </summary>
        private static BapiFunction FetchFunction(IWorkspace workspace, Connection connection, string functionName)
        {
            var answer = CallMethod(workspace, "GetFunctionDetail", connection, ("BapiName", functionName));
            if (answer.TryGetValue(MethodError, out var error) && !string.IsNullOrEmpty(error as string))
            {
                throw new InvalidOperationException((string)error);
            }
            answer.TryGetValue(MethodResult, out var json);
            return JsonConvert.DeserializeObject<BapiFunction>((json as string) ?? "null");
        }

        private static void FetchStructureFields(IWorkspace workspace, Connection connection, BapiFunction function, Dictionary<string, List<BapiStructureField>> structureFields)
        {
            foreach (var parameter in AllParameters(function).Where(p => p.structure || p.table))
            {
                var key = parameter.Type ?? parameter.Name;
                if (structureFields.ContainsKey(key))
                {
                    continue;
                }
                var fields = CallMethod(workspace, "GetFields", connection, ("ParameterName", parameter.Name));
                if (fields.TryGetValue(MethodResult, out var fieldsJson))
                {
                    structureFields[key] = JsonConvert.DeserializeObject<List<BapiStructureField>>((fieldsJson as string) ?? "null") ?? new List<BapiStructureField>();
                }
            }
        }

        /// <summary>
        /// Adds the named SAP functions to the client as functions with their parameters and
        /// structures, as the SAP system defines them; the new functions are returned.
        /// </summary>
        public static List<ICustomAction> AddFunctions(ICustomClient client, IWorkspace workspace, IEnumerable<string> functionNames)
        {
            var connection = GetConnection(client);
            var structureFields = new Dictionary<string, List<BapiStructureField>>();
            var added = new List<ICustomAction>();
            foreach (var functionName in functionNames)
            {
                var function = FetchFunction(workspace, connection, functionName);
                if (function == null)
                {
                    continue;
                }
                FetchStructureFields(workspace, connection, function, structureFields);
                var action = client.CreateAction(functionName, SapActionDescriptor.Instance);
                SapActionDescriptor.FunctionNameProperty.SetValue(action, functionName);
                SapActionDescriptor.FunctionDescriptionProperty.SetValue(action, function.BapiDescription);
                SyncParameters(client, action, function, structureFields);
                added.Add(action);
            }
            if (HasDynamicLoginParameters(client))
            {
                AddDynamicLoginParameters(client);
            }
            return added;
        }

        /// <summary>
        /// Brings the gathered functions' parameters in line with the SAP system: parameters that the
        /// function no longer has are deleted, new ones are added, the structures get their fields.
        /// </summary>
        public static void RefreshActionInformation(ICustomClient client, Dictionary<string, BapiFunction> outOfSynchFunctions,
            Dictionary<string, List<BapiStructureField>> outOfSynchStructureFields)
        {
            foreach (var action in SapActions(client).ToList())
            {
                if (!outOfSynchFunctions.TryGetValue(SapActionDescriptor.FunctionNameProperty.GetValue(action), out var function))
                {
                    continue;
                }
                SapActionDescriptor.FunctionDescriptionProperty.SetValue(action, function.BapiDescription);
                SyncParameters(client, action, function, outOfSynchStructureFields);
            }
        }

        /// <summary>
        /// Parameters that the function no longer has are deleted, new ones are added.
        /// </summary>
        private static void SyncParameters(ICustomClient client, ICustomAction action, BapiFunction function, Dictionary<string, List<BapiStructureField>> structureFields)
        {
            var freshInputs = InputsOf(function).ToList();
            var freshOutputs = OutputsOf(function).ToList();
            foreach (var input in action.InputParameters.Where(p => !IsDynamicLoginInput(p) && freshInputs.All(f => f.Name != p.Name)).ToList())
            {
                ((BridaNia.Model.IObjectSignature)input).Delete();
            }
            foreach (var output in action.OutputParameters.Where(p => freshOutputs.All(f => f.Name != p.Name)).ToList())
            {
                ((BridaNia.Model.IObjectSignature)output).Delete();
            }
            foreach (var parameter in freshInputs.Where(f => action.InputParameters.All(p => p.Name != f.Name)))
            {
                var input = action.CreateActionInput(parameter.Name, SapActionInputDescriptor.Instance);
                SetParameter(client, input, parameter, structureFields);
                ((BridaNia.Model.IInputParameter)input).IsMandatory = parameter.Mandatory;
                SapActionInputDescriptor.OriginalNameProperty.SetValue(input, parameter.Name);
                SapActionInputDescriptor.OriginalTypeProperty.SetValue(input, parameter.AbapType);
            }
            foreach (var parameter in freshOutputs.Where(f => action.OutputParameters.All(p => p.Name != f.Name)))
            {
                var output = action.CreateActionOutput(parameter.Name, SapActionOutputDescriptor.Instance);
                SetParameter(client, output, parameter, structureFields);
            }
        }

        private static IEnumerable<BapiParameter> Parameters(IEnumerable<BapiParameterRecord> records)
        {
            return (records ?? Enumerable.Empty<BapiParameterRecord>()).Select(r => r?.BapiParameter).Where(p => p != null);
        }

        private static IEnumerable<BapiParameter> AllParameters(BapiFunction function)
        {
            return Parameters(function.ImportParameters).Concat(Parameters(function.ExportParameters))
                .Concat(Parameters(function.ChangingParameters)).Concat(Parameters(function.TableParameters));
        }

        // Import, changing and table parameters are sent; export, changing and table parameters come back.
        private static IEnumerable<BapiParameter> InputsOf(BapiFunction function)
        {
            return Parameters(function.ImportParameters).Concat(Parameters(function.ChangingParameters)).Concat(Parameters(function.TableParameters));
        }

        private static IEnumerable<BapiParameter> OutputsOf(BapiFunction function)
        {
            return Parameters(function.ExportParameters).Concat(Parameters(function.ChangingParameters)).Concat(Parameters(function.TableParameters));
        }

        private static void SetParameter(ICustomClient client, ICustomObjectWithType parameter, BapiParameter bapi, Dictionary<string, List<BapiStructureField>> structureFields)
        {
            if (bapi.Description != null && parameter is IModelObjectWithDescription described)
            {
                described.Description = bapi.Description;
            }
            if (!(bapi.structure || bapi.table))
            {
                parameter.SetType(TypeKindOf(bapi.AbapType));
                return;
            }
            var structureName = bapi.Type ?? bapi.Name;
            var structure = client.Structures.FirstOrDefault(s => s.Name == structureName);
            if (structure == null)
            {
                structure = client.CreateStructure(structureName, SapStructureDescriptor.Instance);
                SapStructureDescriptor.OriginalNameProperty.SetValue(structure, structureName);
                if (structureFields.TryGetValue(structureName, out var fields))
                {
                    foreach (var field in fields)
                    {
                        var attribute = structure.CreateStructureAttribute(field.Name, SapStructureAttributeDescriptor.Instance);
                        attribute.SetType(TypeKindOf(field.AbapType));
                        SapStructureAttributeDescriptor.OriginalNameProperty.SetValue(attribute, field.Name);
                        SapStructureAttributeDescriptor.OriginalTypeProperty.SetValue(attribute, field.AbapType);
                    }
                }
            }
            if (bapi.table)
            {
                parameter.SetType(BridaNia.Model.Plugins.TypeKind.List, structure);
            }
            else
            {
                parameter.SetType(structure);
            }
        }

        /// <summary>
        /// The module type of an ABAP type (the mapping the structure attribute validation assumes:
        /// packed and decimal floats to Decimal, integers to Integer, dates and times to Date and Time,
        /// raw data to Binary Data, the rest to Text).
        /// </summary>
        private static BridaNia.Model.Plugins.TypeKind TypeKindOf(string abapType)
        {
            switch ((abapType ?? string.Empty).ToUpperInvariant())
            {
                case "I": case "INT1": case "INT2": case "B": case "S": case "INT4": return BridaNia.Model.Plugins.TypeKind.Integer;
                case "INT8": return BridaNia.Model.Plugins.TypeKind.LongInteger;
                case "P": case "F": case "DECFLOAT16": case "DECFLOAT34": case "BCD": return BridaNia.Model.Plugins.TypeKind.Decimal;
                case "D": case "DATE": return BridaNia.Model.Plugins.TypeKind.Date;
                case "T": case "TIME": return BridaNia.Model.Plugins.TypeKind.Time;
                case "X": case "XSTRING": case "BYTE": return BridaNia.Model.Plugins.TypeKind.BinaryData;
                default: return BridaNia.Model.Plugins.TypeKind.Text;
            }
        }

        #endregion
    }
}
