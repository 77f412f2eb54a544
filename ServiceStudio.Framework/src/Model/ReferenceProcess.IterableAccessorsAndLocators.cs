/*
 * Gives null-tolerant access to the process's four child collections and lets callers add and
 * remove children. Each collection stays null until the first Add. That Add creates it through
 * Collections.Initialize, with this process as owner and the matching collection metadata. The
 * Enumerate methods return an empty iterable while a collection is still null. Input and output
 * parameters are removed by position, and process actions and reference activities by the object
 * itself. The two nested locator classes only supply constructors for property value lookup over a
 * PVReferenceProcessInputEnumerable.
 */
using ServiceStudio.Import;
using ServiceStudio.Model.NameClashing;
using ServiceStudio.Undo;

using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceProcess : AbstractObject, Interfaces.IReferedByName, Interfaces.ITopLevelReferenceElement, Interfaces.IProcess
    {
        /// <summary>
        /// Returns an empty iterable rather than null when no input parameter exists, so callers
        /// can loop without a null check. The output, action and activity enumerators follow the
        /// same rule.
        /// </summary>
        public Iterable<Variables.ReferenceProcessInput> EnumerateInputParameters()
        {
            return this.InputParameters != null ? this.InputParameters.Enumerate() : Iterable.Empty<Variables.ReferenceProcessInput>();
        }

        public void AddInputParameters(Variables.ReferenceProcessInput child)
        {
            // Creates the sequence on first use and otherwise keeps the existing one.
            // InputParametersCollectionMetadata is the same metadata that
            // CollectionsMetadataThatContains reports for input parameter types.
            this.InputParameters = Collections.Initialize(this.InputParameters, this, InputParametersCollectionMetadata);
            // The result of Add is passed to AndCheckResult rather than discarded. Every Add, and
            // each object-based Remove in this file, follows this pattern.
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.InputParameters.Add(child));
        }

        /// <summary>
        /// Unlike Enumerate and Add, this does not guard against a null sequence, so
        /// InputParameters must already exist. indexInParent is the position within that sequence:
        /// 0 removes the first parameter.
        /// </summary>
        public void RemoveInputParameters(int indexInParent)
        {
            this.InputParameters.RemoveAt(indexInParent);
        }

        public Iterable<Variables.ReferenceProcessOutput> EnumerateOutputParameters()
        {
            return this.OutputParameters != null ? this.OutputParameters.Enumerate() : Iterable.Empty<Variables.ReferenceProcessOutput>();
        }

        public void AddOutputParameters(Variables.ReferenceProcessOutput child)
        {
            this.OutputParameters = Collections.Initialize(this.OutputParameters, this, OutputParametersCollectionMetadata);
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.OutputParameters.Add(child));
        }

        /// <summary>
        /// Same precondition as RemoveInputParameters: OutputParameters must exist, and
        /// indexInParent must lie within it.
        /// </summary>
        public void RemoveOutputParameters(int indexInParent)
        {
            this.OutputParameters.RemoveAt(indexInParent);
        }

        public Iterable<AbstractProcessAction> EnumerateProcessActions()
        {
            return this.ProcessActions != null ? this.ProcessActions.Enumerate() : Iterable.Empty<AbstractProcessAction>();
        }

        /// <summary>
        /// Process actions are identified by their Key, while reference activities below use
        /// OriginalKey. RetrieveFlowSignatureKeys applies the same split.
        /// </summary>
        public BridaNia.ObjectKeys.ObjectKey GetProcessActionKey(AbstractProcessAction child)
        {
            return child.Key;
        }

        public void AddProcessActions(AbstractProcessAction child)
        {
            this.ProcessActions = Collections.Initialize(this.ProcessActions, this, ProcessActionsCollectionMetadata);
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ProcessActions.Add(child));
        }

        /// <summary>
        /// Removes by object, matching the ISSCollection type of ProcessActions, whereas the
        /// parameter sequences are removed by position. The collection must already exist, since
        /// there is no null check.
        /// </summary>
        public void RemoveProcessActions(AbstractProcessAction child)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ProcessActions.Remove(child));
        }

        public Iterable<AbstractReferenceActivity> EnumerateReferenceActivities()
        {
            return this.ReferenceActivities != null ? this.ReferenceActivities.Enumerate() : Iterable.Empty<AbstractReferenceActivity>();
        }

        public BridaNia.ObjectKeys.ObjectKey GetReferenceActivityOriginalKey(AbstractReferenceActivity child)
        {
            return child.OriginalKey;
        }

        public void AddReferenceActivities(AbstractReferenceActivity child)
        {
            this.ReferenceActivities = Collections.Initialize(this.ReferenceActivities, this, ReferenceActivitiesCollectionMetadata);
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ReferenceActivities.Add(child));
        }

        /// <summary>
        /// Same as RemoveProcessActions: ReferenceActivities must be non-null, and the child is
        /// located by object.
        /// </summary>
        public void RemoveReferenceActivities(AbstractReferenceActivity child)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ReferenceActivities.Remove(child));
        }

        /// <summary>
        /// Only forwards its arguments to AbstractPropertyValueLocator. The context is a
        /// PVReferenceProcessInputEnumerable, tying a located value to this process and the given
        /// property metadata.
        /// </summary>
        private sealed class PVReferenceProcessInputLocator : Validation.AbstractPropertyValueLocator
        {
            #region Constructors
            public PVReferenceProcessInputLocator(
                ReferenceProcess contextObject,
                PropertyMetadata property,
                PVReferenceProcessInputEnumerable context)
                : base(contextObject, property, context)
            {
            }
            #endregion
        }


        /// <summary>
        /// Enumerator counterpart of the locator above. It passes the process, the property and the
        /// enumerable straight to its base.
        /// </summary>
        private sealed class PVReferenceProcessInputLocatorEnumerator : CustomPropertyValueLocatorEnumerator
        {
            #region Constructors
            public PVReferenceProcessInputLocatorEnumerator(
                              ReferenceProcess contextObject,
                PropertyMetadata property,
                PVReferenceProcessInputEnumerable contextEnumerable)
                : base(contextObject, property, contextEnumerable)
            {
            }
            #endregion
        }
    }
}
