/*
 * Keeps the arguments of consumer objects in step with the parameters of their providers, and
 * holds shared string constants for runtime property names and schedule symbols.
 * SynchronizeArguments is the core step: it unbinds arguments whose parameter is no longer valid,
 * keeps their old name in PreviousParameterValue, and gives each valid parameter an argument,
 * reusing an unused one by name when possible. SynchronizeProviderArguments starts at a provider
 * and runs that step on every consumer and provider that refers to it. Deletion, refresh and
 * rename hooks trigger it during merges, imports and edits. The rest supports verification, merge
 * ids, ordering and argument lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Common.Observability;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class ModelFrameworkConstants
    {
        /// <summary>
        /// Each constant's value is spelled exactly like its own name, so the constant and the
        /// property name it stands for always agree.
        /// </summary>
        public static class RuntimePropertyNames
        {
            public const string Schedule = "Schedule";
            public const string LastRun = "LastRun";
            public const string NextRun = "NextRun";
            public const string URL = "URL";
            public const string Content = "Content";
            public const string ProcessId = "ProcessId";
            public const string IsDataFetched = "IsDataFetched";
            public const string HasFetchError = "HasFetchError";
            public const string List = "List";
            public const string Count = "Count";
            public const string EmailId = "EmailId";
            public const string ExceptionMessage = "ExceptionMessage";
            public const string JSON = "JSON";
            public const string Data = "Data";
            public const string RuntimeId = "RuntimeId";
            public const string ActivityId = "ActivityId";
            public const string ClosedInstant = "ClosedInstant";
            public const string ClosedBy = "ClosedBy";
            public const string Skipped = "Skipped";
            public const string Expired = "Expired";
            public const string StartedBy = "StartedBy";
            public const string StartedInstant = "StartedInstant";
            public const string Id = "Id";
            public const string Valid = "Valid";
            public const string ValidationMessage = "ValidationMessage";
            public const string Record = "Record";
            public const string LineCount = "LineCount";
            public const string StartIndex = "StartIndex";
            public const string TypedValue = "TypedValue";
            public const string SpecialListValue = "SpecialListValue";
            public const string Type = "Type";
            public const string Filename = "Filename";
            public const string Current = "Current";
            public const string EOF = "EOF";
            public const string BOF = "BOF";
            public const string CurrentRowNumber = "CurrentRowNumber";
            public const string Length = "Length";
            public const string Empty = "Empty";
            public const string LargeAccount = "LargeAccount";
            public const string MessageId = "MessageId";
            public const string OriginalMessageId = "OriginalMessageId";
            public const string Priority = "Priority";
            public const string Connection = "Connection";
            public const string OperatorCode = "OperatorCode";
            public const string BillingDescription  = "BillingDescription";
            public const string BillingCode = "BillingCode";
            public const string Custom1 = "Custom1";
            public const string Custom2 = "Custom2";
            public const string Custom3 = "Custom3";
            public const string CustomId = "CustomId";
            public const string Indexer = "Indexer";
        }

        public static class Schedule
        {
            public const string CronAnySymbol = "*";
            public const string CronEverySymbol = "*/";
            public const string CronRangeSymbol = "-";
            public const char CronRangeSymbolChar = '-';
            public const string CronSeparatorSymbol = ",";
            public const char CronSeparatorSymbolChar = ',';
            public const char SplitOnSpace = ' ';
            public const string LegacyTimeSeparator = ":";
            public const char LegacyTimeSeparatorChar = ':';
        }
    }
    public static partial class ArgumentUtils
    {
        static readonly Logger ArgumentLogger = new Logger("a7db127e-1b6e-5a91-b47e-f5de29aa70d4", Runtime.Instance, null, null);

        /// <summary>
        /// Finds the first unused argument whose remembered parameter name matches paramName,
        /// ignoring case, or returns null. This lets a parameter that comes back under an old name
        /// reclaim that argument and its value. For example, an argument left from a removed
        /// "Amount" is taken by a new parameter named "amount".
        /// </summary>
        private static IArgument<TParameter> GetCorrespondingUnusedArgument<TParameter>(IArgumentParametersConsumer<TParameter> parametersConsumer, string paramName) where TParameter : IArgumentParameter {
            return parametersConsumer.Arguments
                .FirstOrDefault(a => a.IsUnused && a.PreviousParameterValue != null && a.PreviousParameterValue.PreviousName.EqualsIgnoreCase(paramName));
        }

        /// <summary>
        /// Two references that resolve to the same AbstractObject are equal even when they are
        /// different interface views. If either side is null, object.Equals applies: two nulls are
        /// equal, and null never equals an object. So a null parameter matches every argument whose
        /// Parameter is null.
        /// </summary>
        private static bool AreObjectsEqual(IObject param1, IObject param2) {
            if (param1 != null && param2 != null) {
                return param1.AsAbstractObject == param2.AsAbstractObject;
            }
            else {
                return object.Equals(param1, param2);
            }
        }

        /// <summary>
        /// The provider first synchronizes itself if it consumes its own parameters. Then it
        /// synchronizes every consumer that refers to it, and then recurses into every provider
        /// that refers to it, so changes spread along chains of providers. Each referer list is
        /// copied with ToList before any synchronization runs.
        /// </summary>
        internal static void SynchronizeProviderArguments<TParameter>(this IArgumentParametersProvider<TParameter> argumentParametersProvider) where TParameter : IArgumentParameter {

            IArgumentParametersConsumer<TParameter> parametersConsumer = argumentParametersProvider as IArgumentParametersConsumer<TParameter>;

            if (parametersConsumer != null && parametersConsumer.ParametersProvider == argumentParametersProvider) {
                SynchronizeArguments(parametersConsumer);
            }

            argumentParametersProvider.AsAbstractObject.ReferersOfType<IArgumentParametersConsumer<TParameter>>().ToList().Apply(obj => {
                SynchronizeArguments(obj);
            });

            argumentParametersProvider.AsAbstractObject.ReferersOfType<IArgumentParametersProvider<TParameter>>().ToList().Apply(obj => {
                SynchronizeProviderArguments(obj);
            });

            IAction parametersProviderAsAction = argumentParametersProvider as IAction;
            // Expressions that call a function bind to its signature, so when a function provider
            // changes, every referring expression is rebound and its verify cache cleared. Without
            // this they would keep stale results.
            if (parametersProviderAsAction != null && parametersProviderAsAction.IsFunction) {
                foreach (ParsedExpression expression in parametersProviderAsAction.AsAbstractObject.ReferersOfType<ParsedExpression>().ToList()) {
                    expression.Rebind(null);
                    expression.InvalidateSelfVerifyCache();
                }
            }

        }

        internal static void ArgumentRefreshState<TParameter>(IArgument<TParameter> argument, RefreshReason reason, 
            bool parameterPropertyMetadataWasSet, bool previousParameterValuePropertyMetadataWasSet) where TParameter : IArgumentParameter {

            // After an import or merge, a bound argument no longer needs the name of a lost
            // parameter, so the stale value is dropped. Unused arguments keep theirs for reuse and
            // messages.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                if (!argument.IsUnused) {
                    argument.PreviousParameterValue = null;
                }
            }
            // The PropertyChange is needed only on merge as on import there are no block consumers with the parameters set
            if (reason == RefreshReason.MergedObject && (parameterPropertyMetadataWasSet || previousParameterValuePropertyMetadataWasSet)) {
                // Resynchronizes only when the merge actually set the Parameter or
                // PreviousParameterValue metadata of this argument.
                SynchronizeArguments(GetConsumer(argument));
            }
        
        }

        internal static void OnArgumentStartingToDelete<TParameter>(IArgument<TParameter> argument) where TParameter : IArgumentParameter {

            // we dont want to sync if the object is NotMerging because the delete is made by import and synchronization would alther the imported data.
            AbstractObject obj = argument.AsAbstractObject;
            // GetConsumer casts the parent, so an argument whose parent is not a consumer of this
            // parameter type fails here.
            IArgumentParametersConsumer<TParameter> consumer = GetConsumer(argument);
            if (!obj.MergeStep.IsOneOf(MergeStep.NotMerging, MergeStep.RefreshState, MergeStep.RefreshDataSetType) 
                && !consumer.AsAbstractObject.IsZombie
                ) {
                // The synchronization is not run now but registered to run before refresh state.
                // It is skipped during the NotMerging, RefreshState and RefreshDataSetType steps,
                // and when the consumer is a zombie.
                obj.MatchTree.RegisterActionForBeforeRefreshState(() => SynchronizeArguments(consumer));
            }
        
        }

        /// <summary>
        /// Runs after a parameter was renamed or deleted. If obj is a parameter with an owning
        /// provider, it resynchronizes the provider's whole chain and only then calls
        /// executeOnProvider. Any other object, or a parameter without an owner, does nothing.
        /// </summary>
        internal static void HandleRebindCustomSynchronizationsAfterNameChangeAndDeleteForParameter<TParameter>(AbstractObject obj, Action<IArgumentParametersProvider<TParameter>> executeOnProvider = null) where TParameter : class, IArgumentParameter {

            TParameter parameter = obj as TParameter;
            if (parameter != null) {
                IArgumentParametersProvider<TParameter> provider = GetOwner(parameter);
                if(provider != null) {
                    provider.SynchronizeProviderArguments();
                    if(executeOnProvider != null) {
                        executeOnProvider(provider);
                    }
                }
            }
        
        }

        /// <summary>
        /// Adds one message for an unused argument and returns true; a bound argument adds nothing
        /// and returns false.
        /// </summary>
        internal static bool VerifyUnusedArgument<TParameter>(this IArgument<TParameter> argument, Action<VerifyMessage> addMessage, Func<string> getValueDescription = null) where TParameter : IArgumentParameter {

            if (argument.IsUnused) {

                // Message parameters are, in order: the value description if one is given, the old
                // parameter name as used in the reference if one is remembered, and the parent's
                // display name with its kind. That makes one to three entries.
                List<string> MessageParameters = new List<string>();

                string valueDescription = getValueDescription != null ? getValueDescription() : null;
                if (valueDescription != null) {
                    MessageParameters.Add(valueDescription);
                }

                if (argument.PreviousParameterValue != null) {
                    MessageParameters.Add(argument.PreviousParameterValue.PreviousNameUsedInReference);
                }
                MessageParameters.Add(argument.AsAbstractObject.GetParent().DisplayNameWithKind());

                addMessage(new VerifyMessage(argument, argument.ValuePropertyDescriptor, argument.MessageIdIfUnused, MessageParameters.ToArray()));

                return true;
            }

            return false;

        }

        /// <summary>
        /// Returns null if either argument is missing. Otherwise it defers to
        /// CompareArgumentParameters, which can also return null for unbound arguments.
        /// </summary>
        internal static int? CompareArguments<TParameter>(AbstractObjectComparer comparer, IArgument<TParameter> objAArgument, IArgument<TParameter> objBArgument) where TParameter : IArgumentParameter {

            if (objAArgument != null && objBArgument != null) {
				return CompareArgumentParameters(comparer, objAArgument.Parameter, objBArgument.Parameter);
            }

            return null;

        }

        /// <summary>
        /// Brings the consumer's arguments in step with the valid parameters of its provider. An
        /// argument whose parameter is no longer among them becomes unused and remembers the
        /// parameter's name; a parameter without an argument takes the unused argument left under
        /// its name, or else a new argument. Unused arguments without a value are deleted.
        /// </summary>
        public static void SynchronizeArguments<TParameter>(this IArgumentParametersConsumer<TParameter> parametersConsumer) where TParameter : IArgumentParameter {

            // The state returned here is opaque to this method and is only passed back to
            // OnAfterSynchronizeArguments.
            object stateBeforeSynchronization = parametersConsumer.OnBeforeSynchronizeArguments();

            // The parameter list is copied once, so every step below compares against the same set
            // even while arguments change.
            List<TParameter> parameters = parametersConsumer.GetParameters().ToList();

            // Arguments whose Parameter is already null are skipped, as they are unused already.
            // The matches are copied, because the loop changes Parameter, which the filter reads.
            foreach (IArgument<TParameter> argument in parametersConsumer.Arguments.Where(arg => arg.Parameter != null && !parameters.Any(param => AreObjectsEqual(arg.Parameter, param))).ToList()) {
                AbstractObject parameterObj = argument.Parameter.AsAbstractObject;
                // Both the plain name and the name as referenced from the argument are kept.
                // GetCorrespondingUnusedArgument matches on the first, and VerifyUnusedArgument
                // shows the second.
                PreviousValue previousParameterValue = new PreviousValue(parameterObj.Name, parameterObj.GetNameUsedInReference(argument.AsAbstractObject));
                argument.Parameter = default(TParameter);
                argument.PreviousParameterValue = previousParameterValue;
            }

            foreach (TParameter parameter in parameters) {
                if (!parametersConsumer.HasCorrespondingArgument(parameter)) {
                    // Trace: removing parameter "Id" leaves its argument unused, remembering "Id".
                    // A later parameter named "Id" takes that same argument back with its value,
                    // instead of a new one.
                    IArgument<TParameter> argument = GetCorrespondingUnusedArgument(parametersConsumer, parameter.AsAbstractObject.Name) ?? parametersConsumer.CreateNewArgument();
                    argument.Parameter = parameter;
                    // A bound argument must not keep a remembered name, or it could be claimed
                    // again by name.
                    argument.PreviousParameterValue = null;
                }
            }

            // The list is copied first, because deleting changes the consumer's arguments.
            parametersConsumer.Arguments.Where(arg => arg.IsUnused && arg.ValueIsEmpty).ToList().Apply(arg => arg.AsAbstractObject.Delete());

            // Runs after unused, empty arguments are deleted, so the hook sees the final argument
            // list.
            parametersConsumer.OnAfterSynchronizeArguments(stateBeforeSynchronization);
        }

        /// <summary>
        /// Arguments are matched in merges by their parameter: a bound argument takes the merge id
        /// of its parameter, an unused one the parameter name it remembers, and one with neither
        /// its own key.
        /// </summary>
        internal static ServiceStudio.Hashes.MergeId GetArgumentMergeId<TParameter>(this IArgument<TParameter> argument) where TParameter : IArgumentParameter {
            AbstractObject obj = argument.AsAbstractObject;
            if (argument.Parameter != null) {
                return argument.Parameter.AsAbstractObject.GetMergeId();
            }
            if (argument.PreviousParameterValue != null) {
                // An unused argument is identified by its remembered name, since it has no
                // parameter to take a merge id from. An argument with neither falls back to its
                // own key.
                return new ServiceStudio.Hashes.MergeId(obj, argument.PreviousParameterValue.PreviousName);
            }
            return new ServiceStudio.Hashes.MergeId(obj, obj.Key, true);
        }

        /// <summary>
        /// Returns null unless both parameters exist. Then arguments are ordered as their
        /// parameters are.
        /// </summary>
        internal static int? CompareArgumentParameters<TParameter>(AbstractObjectComparer comparer, TParameter parameterA, TParameter parameterB) where TParameter : IArgumentParameter {

            if (parameterA != null && parameterB != null) {
                return comparer.Compare(parameterA.AsAbstractObject, parameterB.AsAbstractObject);
            }

            return null;

        }

        /// <summary>
        /// With no provider, the result is empty, so synchronizing makes every bound argument
        /// unused. Parameters with IsValidParameter false are left out the same way. The sequence
        /// is lazy and reads the provider each time it is enumerated.
        /// </summary>
        public static IEnumerable<TParameter> GetParameters<TParameter>(this IArgumentParametersConsumer<TParameter> parametersConsumer) where TParameter : IArgumentParameter {
            IArgumentParametersProvider<TParameter> parametersProvider = parametersConsumer.ParametersProvider;

            return parametersProvider == null? Enumerable.Empty<TParameter>() : parametersProvider.Parameters.Where(input => input.IsValidParameter);
        }

        /// <summary>
        /// Single throws unless exactly one argument is bound to param. Callers should check
        /// HasCorrespondingArgument first. A null param matches every unused argument.
        /// </summary>
        public static IArgument<TParameter> GetCorrespondingArgument<TParameter>(this IArgumentParametersConsumer<TParameter> parametersConsumer, TParameter param) where TParameter : IArgumentParameter {
            return parametersConsumer.Arguments.Single(arg => AreObjectsEqual(arg.Parameter, param));
        }

        public static bool HasCorrespondingArgument<TParameter>(this IArgumentParametersConsumer<TParameter> parametersConsumer, TParameter param) where TParameter : IArgumentParameter {
            return parametersConsumer.Arguments.Any(arg => AreObjectsEqual(arg.Parameter, param));
        }

        /// <summary>
        /// The consumer is the argument's direct parent. A parent of another type throws
        /// InvalidCastException, and a null parent yields null.
        /// </summary>
        public static IArgumentParametersConsumer<TParameter> GetConsumer<TParameter>(this IArgument<TParameter> argument) where TParameter : IArgumentParameter {
            return (IArgumentParametersConsumer<TParameter>)argument.AsAbstractObject.GetParent();
        }

        /// <summary>
        /// The provider that owns a parameter is its nearest ancestor that provides parameters of
        /// the same type. Returns null when there is none.
        /// </summary>
        public static IArgumentParametersProvider<TParameter> GetOwner<TParameter>(TParameter parameter) where TParameter : IArgumentParameter {
            return parameter.AsAbstractObject.FindParent<IArgumentParametersProvider<TParameter>>();
        }

        /// <summary>
        /// Returns null when there is no provider or no bound argument has the key. Because
        /// SingleOrDefault is used, it throws if more than one argument matches.
        /// </summary>
        public static IArgument<TParameter> GetArgumentByParameterKey<TParameter>(this IArgumentParametersConsumer<TParameter> parametersConsumer, BridaNia.ObjectKeys.ObjectKey parameterKey) where TParameter : IArgumentParameter {

            if (parametersConsumer.ParametersProvider == null) {
                return null;
            }

            IEnumerable<IArgument<TParameter>> arguments = parametersConsumer.Arguments.Where(arg => arg.Parameter != null);

            IArgumentParametersProvider<TParameter> parametersProvider = parametersConsumer.ParametersProvider;
            // Signature-visible providers are matched on the parameter's OriginalKey, other
            // providers on its current ObjectKey.
            if (parametersProvider is ISignatureVisibleReferenceElement) {
                // Check copyOfParameterKey rather than parameterKey as the later changes with the name of the parameter while the former doesn't
                return arguments.SingleOrDefault(arg => ((ISignatureVisibleReferenceElement)arg.Parameter).OriginalKey == parameterKey);
            }
            else {
                return arguments.SingleOrDefault(arg => arg.Parameter.ObjectKey == parameterKey);
            }
        }
    }
}
