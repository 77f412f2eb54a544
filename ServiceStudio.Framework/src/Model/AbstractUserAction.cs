/*
 * Adapts a user action model object to several external model interfaces, using explicit
 * implementations that forward to its own properties (CreatedBy, Description, Name, Cache,
 * IsFunction, Image, Public) and wrap its parameter, variable and metadata collections in sequence
 * views. It also carries the action's editor behavior: a state refresh when the function flag
 * changes, verification rules for functions, caching and public visibility, scope exclusion, a
 * cached icon, a lazily computed list of testable action dependencies, and special handling of
 * built-in actions. Several caches are dropped so that later reads recompute them: the icon on an
 * Image update, the module's scope entries on an IsFunction refresh, the verify cache on referer
 * changes, and the testable dependencies on explicit invalidation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BridaNia.Internal.Db;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using static ServiceStudio.Model.EntityActions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRNodes.ExecuteClientAction;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.API;
using ServiceStudio.DragDrop;
using BridaNia.Model;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Verify;
using ServiceStudio.Framework.ModelFeatures.Extensions;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model.API.V1;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model {
    public static partial class Flows {
        public abstract partial class AbstractUserAction : BridaNia.Model.Logic.IAction, IAsyncAction, ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IReferedInScope {
            /// <summary>
            /// Cached result of GetTestableActionDependencies; null means it has not been computed
            /// yet or was cleared by InvalidateTestableActionDependencies.
            /// </summary>
            private IEnumerable<ITestableAction> testableActionDependencies;
            #region Implementing IFlow

            string IFlow.CreatedBy {
                get { return CreatedBy; }
                set { CreatedBy = value; }
            }

            string IFlow.Description {
                get { return Description; }
                set { Description = value; }
            }

            string IFlow.LastMergedBy {
                get { return LastMergedBy; }
                set { LastMergedBy = value; }
            }

            DateTime IFlow.LastMergedDate {
                get { return LastMergedDate; }
                set { LastMergedDate = value; }
            }

            string IFlow.LastModifiedBy {
                get { return LastModifiedBy; }
                set { LastModifiedBy = value; }
            }

            DateTime IFlow.LastModifiedDate {
                get { return LastModifiedDate; }
                set { LastModifiedDate = value; }
            }

            IEnumerable<string> IFlow.TextResourcesIds { get { return this.GetTextResourcesIds(); } }

            /// <summary>
            /// Each read builds a new sequence view; it is given a getter lambda for Metadata
            /// rather than the collection itself, and the identity lambda exposes each
            /// AbstractMetadata as IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> IFlow.Metadata { get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, (c) => c); } }

            /// <summary>
            /// Falls back to an empty sequence when the action has no TextResources container, so
            /// callers get an enumerable rather than null.
            /// </summary>
            IEnumerable<ITextResource> IFlow.TextResources { get { return this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); } }

            T IFlow.CreateMetadata<T>(string name, string managedBy) {
                // New metadata is created with this action as its owner and a null key passed to
                // the factory.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void IFlow.CreateOrUpdateTranslation(Culture culture, string id, string value) {
                // The interface-level Culture is converted to a CultureInfo before delegating to
                // the action's own translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IFlow.SetTranslationBehavior(string id, TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            #endregion

            #region Implementing IAction

            /// <summary>
            /// Like the other sequence views here, it is built from a getter lambda over the
            /// action's own collection, with an identity conversion to the interface element type.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IInputParameter> BridaNia.Model.Logic.IAction.InputParameters { get { return new SequenceOfModelObjects<global::BridaNia.Model.IInputParameter, Variables.GenericInputParameter>(() => InputParameters, (c) => c); } }

            BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.IAction.LocalVariables { get { return new SequenceOfModelObjects<ILocalVariable, LocalVariable>(() => LocalVariables, (c) => c); } }

            /// <summary>
            /// Only nodes that implement IActionNode are exposed; OfType silently filters out any
            /// other node.
            /// </summary>
            IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.IAction.Nodes { get { return Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>(); } }

            BridaNia.Model.ISequence<BridaNia.Model.IOutputParameter> BridaNia.Model.Logic.IAction.OutputParameters { get { return new SequenceOfModelObjects<IOutputParameter, Variables.GenericOutputParameter>(() => OutputParameters, (c) => c); } }

            BridaNia.Model.IInputParameter BridaNia.Model.Logic.IAction.CreateInputParameter(string name, BridaNia.Model.IKey key) {
                // Each create method converts the interface key with ToObjectKey and constructs
                // the new object with this action as its parent.
                return new Variables.GenericInputParameter(this, ToObjectKey(key), name);
            }

            BridaNia.Model.ILocalVariable BridaNia.Model.Logic.IAction.CreateLocalVariable(string name, BridaNia.Model.IKey key) {
                return new Variables.LocalVariable(this, ToObjectKey(key), name);
            }

            T BridaNia.Model.Logic.IAction.CreateNode<T>(string name, BridaNia.Model.IKey key) {
                // Unlike the parameter and variable creators, a created node is also placed at its
                // default position on the flow.
                return ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
            }

            BridaNia.Model.IOutputParameter BridaNia.Model.Logic.IAction.CreateOutputParameter(string name, BridaNia.Model.IKey key) {
                return new Variables.GenericOutputParameter(this, ToObjectKey(key), name);
            }

            #endregion

            #region Implementing IActionSignature

            /// <summary>
            /// OfType drops any input parameter that does not implement the signature interface
            /// instead of failing.
            /// </summary>
            IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters { get { return InputParameters.OfType<BridaNia.Model.IInputParameterSignature>(); } }

            IEnumerable<BridaNia.Model.IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters { get { return OutputParameters.OfType<BridaNia.Model.IOutputParameterSignature>(); } }

            #endregion

            #region Implementing IServerAction

            /// <summary>
            /// The stored Cache value is passed through unchanged in both directions, including
            /// null.
            /// </summary>
            int? BridaNia.Model.Logic.IServerAction.CacheInMinutes { get { return Cache; } set { Cache = value; } }

            /// <summary>
            /// Folders are not supported on this type: both the getter and the setter throw
            /// NotSupportedException, as does the signature Folder below.
            /// </summary>
            BridaNia.Model.IFolder BridaNia.Model.Logic.IServerAction.Folder { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

            bool BridaNia.Model.Logic.IServerAction.Function { get { return IsFunction; } set { IsFunction = value; } }

            byte[] BridaNia.Model.Logic.IServerAction.Icon { get { return Image;} set { Image = value; } }

            bool BridaNia.Model.Logic.IServerAction.Public { get { return Public; } set { Public = value; } }

            #endregion

            #region Implementing IServerActionSignature

            string BridaNia.Model.Logic.IServerActionSignature.CreatedBy { get { return CreatedBy; } }

            string BridaNia.Model.Logic.IServerActionSignature.Description { get { return Description; } }

            BridaNia.Model.IFolderSignature BridaNia.Model.Logic.IServerActionSignature.Folder { get { throw new NotSupportedException(); } }

            byte[] BridaNia.Model.Logic.IServerActionSignature.Icon { get { return Image; } }

            string BridaNia.Model.Logic.IServerActionSignature.LastMergedBy { get { return LastMergedBy; } }

            DateTime BridaNia.Model.Logic.IServerActionSignature.LastMergedDate { get { return LastMergedDate; } }

            string BridaNia.Model.Logic.IServerActionSignature.LastModifiedBy { get { return LastModifiedBy; } }

            DateTime BridaNia.Model.Logic.IServerActionSignature.LastModifiedDate { get { return LastModifiedDate; } }

            #endregion

            #region Implementing IFlowSignature

            string BridaNia.Model.IFlowSignature.Name {
                get { return Name; }
                // Setting the name through the interface goes through SetName instead of assigning
                // a field directly.
                set { SetName(value); }
            }

            #endregion

            #region RefreshState

            /// <summary>
            /// After the base refresh this acts only if IsFunction was set during the refresh. If
            /// the action is now a function, ForceNameClash is called with the refresh reason. In
            /// either case the module's top-level scope caches are cleared, because IsFunction
            /// decides whether ExcludeFromScope hides the action.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(IsFunctionPropertyMetadata)) {
                    if(IsFunction) {
                        ForceNameClash(reason, false);
                    }

                    InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
                }
            }
            #endregion

            #region Implementing IAction

            /// <summary>
            /// Cast, unlike OfType above, expects every element to be an AbstractInputParameter and
            /// throws on any other element.
            /// </summary>
            IEnumerable<AbstractInputParameter> IAction.InputParameters { get { return InputParameters.Cast<AbstractInputParameter>(); } }

            IEnumerable<AbstractOutputParameter> IAction.OutputParameters { get { return OutputParameters.Cast<AbstractOutputParameter>(); } }

            #endregion

            #region Validations

            internal override void InnerVerify(Action<VerifyMessage> addMessage) {
                base.InnerVerify(addMessage);

                // A function must have a single output parameter; a function with no outputs, or
                // with several, gets an InvalidFunction message.
                if (IsFunction && !OutputParameters.IsSingle()) {
                    addMessage(new VerifyMessage(this, IsFunctionPropertyDescriptor, VerifyMessageId.InvalidFunction_WrongOutputParameters, Name));
                }

                // The cache checks run only for a positive Cache value; null or 0 skips all three.
                // For example, Cache = 5 with an input whose type is not a constant DB type yields
                // InvalidInputsInActionFlow_Cache.
                if (Cache != null && Cache > 0) {
                    // Inputs without a type are ignored; one message is added however many typed
                    // inputs fail.
                    if (InputParameters.Any(i => (i.Type != null) && !i.Type.IsConstantDbType())) {
                        addMessage(new VerifyMessage(this, CachePropertyDescriptor, VerifyMessageId.InvalidInputsInActionFlow_Cache));
                    }

                    // A single message is added if any output has an entity as its underlying
                    // type.
                    if (OutputParameters.Any(o => o.Type != null && o.Type.UnderlyingType == TypeKind.Entity)) {
                        addMessage(new VerifyMessage(this, CachePropertyDescriptor, VerifyMessageId.InvalidOutputsInActionFlow_Cache));
                    }

                    // Adds one message per offending node, covering execute-action nodes that are
                    // direct children calling create, create-or-update, delete or update entity
                    // actions; nested nodes are not inspected.
                    foreach (var executeAction in this.GetDirectChildrenOfType<AbstractExecuteAction>().Where(ea => ea.Action is CreateEntity || ea.Action is CreateOrUpdateEntity || ea.Action is DeleteEntity || ea.Action is UpdateEntity)) {
                        addMessage(new VerifyMessage(executeAction, VerifyMessageId.InvalidEntityActionInActionFlow_Cache, DisplayName, executeAction.Name));
                    }
                }

                // Public actions must use only types from public records for both inputs and
                // outputs. Only non-public actions can be reported as unused, when nothing refers
                // to them.
                if (Public) {
                    VerifyUtils.VerifyAllTypesAreFromPublicRecords(this, InputParameters, param => param.Type, addMessage, PublicPropertyDescriptor, VerifyMessageId.InvalidPublic_ActionParameterNotPublic);
                    VerifyUtils.VerifyAllTypesAreFromPublicRecords(this, OutputParameters, param => param.Type, addMessage, PublicPropertyDescriptor, VerifyMessageId.InvalidPublic_ActionParameterNotPublic);
                }
                else {
                    if (!Referers.Any()) {
                        addMessage(new VerifyMessage(this, VerifyMessageId.UnusedUserAction, Name));
                    }
                }
            }

            /// <summary>
            /// Adding or removing a referer can change the UnusedUserAction result, so the verify
            /// cache must be cleared as well.
            /// </summary>
            protected override void InvalidateDependentsOnRefererAddedOrRemoved() {
                base.InvalidateDependentsOnRefererAddedOrRemoved();
                InvalidateSelfVerifyCache();
            }
            #endregion

            #region Utility Methods

            public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
                // The whole owning module's scope caches are cleared, since any element in it may
                // list this action in scope.
                OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
            }
            #endregion

            #region Editing

            public override Boolean ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
                // Non-functions are always excluded. A function is excluded only when the context
                // is inside a screen or a client-side context; a null context keeps it in scope.
                return !IsFunction || (context != null && context.IsInsideScreenOrClientSideContext());
            }

            #endregion

            #region Icons

            public override Icon Icon
            {
                // The computed icon is stored in the icon field passed by ref, so later reads can
                // reuse it.
                get { return this.GetEffectiveIcon(base.Icon, ref icon); }
            }

            protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
                base.InnerOnPropertyUpdate(metadata);

                // A change of Image resets the cached icon to Icon.Empty, so the icon from the
                // previous image is not kept.
                if (ReferenceEquals(metadata, ImagePropertyMetadata)) {
                    icon = Model.Icon.Empty;
                }
            }
            #endregion

            #region Testable Action Dependencies

            /// <summary>
            /// Computes the dependencies on first use and reuses the stored result until
            /// InvalidateTestableActionDependencies clears it.
            /// </summary>
            public IEnumerable<ITestableAction> GetTestableActionDependencies() {
                if (testableActionDependencies == null) {
                    testableActionDependencies = this.CalculateTestableActionDependencies();
                }
                return testableActionDependencies;
            }

            internal void InvalidateTestableActionDependencies() {
                // An invalidate-cache operation is registered with Operations, carrying a callback
                // that runs this same invalidation on the action it receives, before the cached
                // field is cleared.
                Operations.CreateInvalidateCache<AbstractUserAction>(this, Operations.CacheType.TestableActionDependencies, action => {
                    action.InvalidateTestableActionDependencies();
                });

                testableActionDependencies = null;
            }
            #endregion

            #region Built in actions

            /// <summary>
            /// Checks if action is a builtin action
            /// </summary>
            public Boolean IsBuiltinAction {
                get {
                    // Both conditions are required: the owning module must report IsServiceCenter,
                    // and the key must be in FixedKeys.BuiltinActions; the same key in another
                    // module is not built in.
                    return OwnerESpace.IsServiceCenter && FixedKeys.BuiltinActions.Contains(this.Key);
                }
            }

            public override Boolean CanBeUserDeleted {
                get {
                    // Built-in actions cannot be deleted by the user; they also skip validation
                    // and are shown read-only in the tree.
                    return !this.IsBuiltinAction;
                }
            }

            public override Boolean SkipValidation {
                get {
                    return IsBuiltinAction;
                }
            }

            public override Boolean ShowAsReadOnlyInTree {
                get {
                    return base.ShowAsReadOnlyInTree || IsBuiltinAction;
                }
            }

            internal override Boolean PropertyIsUserVisible(PropertyDescriptor prop) {
                // For built-in actions only the Cache property is hidden; every other property,
                // and every property of other actions, is decided by the base class.
                if (IsBuiltinAction) {
                    if (ReferenceEquals(prop, CachePropertyDescriptor)) {
                        return false;
                    }
                }

                return base.PropertyIsUserVisible(prop);
            }
            #endregion

            #region Indirectly referenced actions
            public Boolean HiddenWhenIndirectlyReferenced {
                get {
                    // Always false for user actions, whatever the reference.
                    return false;
                }
            }
            #endregion

            #region IAsyncAction

            /// <summary>
            /// IsAsync is fixed to true, so there is nothing to invalidate and this always reports
            /// false.
            /// </summary>
            Boolean IAsyncAction.InvalidateIsAsync() { return false; }

            public Boolean IsAsync { get { return true; } }

            Boolean IAsyncAction.IsAsyncByDefinition { get { return IsAsync; } }

            #endregion

            #region ValidForKind

            public override bool IsValidForKind(AbstractActionFlow actionFlow, IDraggableKind kindToMatch) {
                // Rejects only kinds that are instances of Kind; every other kind is accepted.
                return !(kindToMatch is Kind);
            }
            # endregion

            internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
                base.AddModelFeaturesUsages(addUsage);

                // Adds the Public property as a strong dependency usage when the extension decides
                // it is needed.
                this.AddStrongDependencyUsageIfNeeded(PublicPropertyDescriptor, addUsage);
            }


            internal override Boolean PropertyIsReadOnly(PropertyDescriptor prop) {
                // A property is read-only if the base says so, or if it is read-only under strong
                // dependencies, except in a library module, where that second rule does not apply.
                return base.PropertyIsReadOnly(prop) || (prop.IsReadOnlyInPropertiesWithStrongDependencies(this) && !OwnerESpace.IsLibraryEspace);
            }

            public abstract AbstractUserActionKind AbstractUserActionKind { get; }

            /// <summary>
            /// Sealed so that subclasses supply their kind only through AbstractUserActionKind.
            /// </summary>
            public override sealed AbstractStandaloneActionFlowKind AbstractStandaloneActionFlowKind => AbstractUserActionKind;

        }
    }
}
