/*
 * Gives the web service method its action behaviour: visibility and parameter access for callers,
 * editability rules, cache verification and the rule that ties IsFunction to having a single
 * output. Turning IsFunction on forces a name clash check, and losing a single output clears the
 * flag. The method always reports itself as asynchronous.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using global::ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using ServiceStudio.Scope;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Flows;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;

using global::ServiceStudio.CopyPaste;
using BridaNia.Model.Implementation;
using global::BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using global::ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Verify;
using System.Runtime.CompilerServices;

namespace ServiceStudio.Model
{
    public sealed partial class WebReferenceMethod : IAction, IAsyncAction, ServiceStudio.Model.Interfaces.IExecuteActionTarget, ServiceStudio.Model.Interfaces.IReferedInScope
    {
        #region IAction

        public bool IsVisibleOnReferer(IReferer referer)
        {
            // Visibility rules are shared with other actions through AbstractExecuteAction.
            return AbstractExecuteAction.BaseIsVisibleOnReferer(this, referer);
        }

        public bool IsVisibleOnActionFlow(AbstractActionFlow actionFlow, AbstractExecuteActionKind kindToMatch)
        {
            return AbstractExecuteAction.BaseIsVisibleOnActionFlow(this, actionFlow, kindToMatch);
        }

        IEnumerable<AbstractInputParameter> IAction.InputParameters
        {
            get
            {
                return InputParameters.Cast<AbstractInputParameter>();
            }
        }

        IEnumerable<AbstractOutputParameter> IAction.OutputParameters
        {
            get
            {
                return OutputParameters.Cast<AbstractOutputParameter>();
            }
        }

        public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
        {
            // Invalidates every top-level scope cache in the owning eSpace, not only the caches of
            // actual referers.
            OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
        }

        #endregion IAction

        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            // Timeout and Cache stay editable despite IsReadOnly. IsFunction is editable only when
            // Collections.IsSingle holds for the outputs, so with two outputs it is read-only.
            if (prop == TimeoutPropertyDescriptor || prop == CachePropertyDescriptor)
            {
                return false;
            }
            if (prop == IsFunctionPropertyDescriptor)
            {
                return !Collections.IsSingle(OutputParameters);
            }
            return base.PropertyIsReadOnly(prop);
        }

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);
            // Runs only for a positive cache. An input with a set type that is not a constant
            // database type, or an output of object type, each add one message.
            if (Cache.HasValue && Cache.Value > 0)
            {
                if (InputParameters.Any(i => i.Type != null && !ModelExtensions.IsConstantDbType(i.Type)))
                {
                    addMessage(new VerifyMessage(this, CachePropertyDescriptor, VerifyMessageId.InvalidInputsInActionFlow_Cache));
                }
                if (OutputParameters.Any(o => o.Type != null && o.Type.UnderlyingType == TypeKind.Object))
                {
                    addMessage(new VerifyMessage(this, CachePropertyDescriptor, VerifyMessageId.InvalidOutputsInActionFlow_Cache));
                }
            }
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            if (wasSet(IsFunctionPropertyMetadata))
            {
                // Turning the flag on forces a name clash check. In both directions, referers'
                // scope caches are invalidated.
                if (IsFunction)
                {
                    ForceNameClash(reason, false);
                }
                InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
            }
        }

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);
            // When a function gains or loses an output and no longer has exactly one, for example
            // going from one to two, it stops being a function.
            if (IsFunction
                && collection == OutputParametersCollectionMetadata
                && CollectionsExtensions.IsOneOf(reason, new[] { UpdateReason.ChildCreated, UpdateReason.ChildDeleted })
                && !Collections.IsSingle(OutputParameters))
            {
                IsFunction = false;
            }
        }

        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // Only methods marked as functions stay in scope.
            return !IsFunction;
        }

        public override Icon Icon
        {
            get
            {
                // Uses the parent web reference's icon, while the tree uses InnerGetIcon.
                return Parent.Icon;
            }
        }

        public override Icon IconForTree
        {
            get
            {
                return InnerGetIcon();
            }
        }

        #region IAsyncAction

        bool IAsyncAction.InvalidateIsAsync()
        {
            // Returns false and changes nothing; IsAsync stays fixed at true.
            return false;
        }

        public bool IsAsync
        {
            get
            {
                return true;
            }
        }

        bool IAsyncAction.IsAsyncByDefinition
        {
            get
            {
                return IsAsync;
            }
        }

        #endregion IAsyncAction
    }
}
