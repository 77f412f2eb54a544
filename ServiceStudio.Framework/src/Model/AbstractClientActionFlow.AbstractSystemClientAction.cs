/*
 * Extends two partial flow classes in the model. AbstractClientActionFlow hides itself from
 * ExecuteAction referers and reorders toolbox entries. It records a strong-dependency usage for
 * its Public property and decides which properties are read-only. AbstractSystemClientAction
 * adapts its own members to the BridaNia IFlow, IFlowSignature and ISystemEvent interfaces, mostly
 * by delegation or by wrapping its collections in SequenceOfModelObjects. It owns a Folder
 * reference whose changes go through SetFolder, which under a write lock keeps the folder's
 * referer list, undo history and change notification in step. Verification reports the action as
 * not executable when the owning eSpace has no WebScreen.
 */
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework.ModelFeatures.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using CollectionsExtensions = BridaNia.RuntimeCommon.CollectionsExtensions;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.API.V1;
using BridaNia.Model.Logic;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public abstract partial class AbstractClientActionFlow : Flows.AbstractStandaloneActionFlow,
            BridaNia.Model.Logic.IClientAction,
            BridaNia.Model.IShareable<BridaNia.Model.Logic.IClientAction, BridaNia.Model.Logic.IClientActionSignature>,
            Interfaces.IClientActionFlowWithChildJsController,
            Interfaces.IAction,
            Interfaces.IGlobalClientAction,
            Interfaces.ITopLevelReferenceableElement,
            Interfaces.IAsyncAction,
            Interfaces.IObjectWithCustomLocalsScopeFolder,
            ServiceStudio.PluginAPI.Model.UI.IGlobalClientSideAction,
            ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IGlobalClientSideAction>,
            Interfaces.IObjectWithCustomToolOrder, ServiceStudio.Model.Interfaces.IExecuteActionTarget
        {
            /// <summary>
            /// The action is offered to a referer only if the base rule allows it, and never when
            /// the referer is an ExecuteAction node.
            /// </summary>
            public override bool IsVisibleOnReferer(IReferer referer) => base.IsVisibleOnReferer(referer)
                && !(referer is ExecuteAction);

            /// <summary>
            /// "FeedbackMessage" must be before "ClientExecuteAction".
            /// "JavaScriptNode" must be before "RaiseError".
            /// "ActionComment" must be before "If".
            /// </summary>
            public void CustomizeToolsOrder(List<IDraggableKind> entries, Func<IDraggableKind, AbstractObjectKind> kindGetter)
            {
                // kindGetter maps each toolbox entry to the kind that is compared, so the moves
                // match entries by kind rather than by entry object.
                CollectionsExtensions.MoveBefore(entries, kindGetter, NRNodes.FeedbackMessage.Kind.Instance, NRNodes.ExecuteClientAction.Kind.Instance);
                CollectionsExtensions.MoveBefore(entries, kindGetter, NRNodes.JavascriptNode.Kind.Instance, RaiseError.Kind.Instance);
                CollectionsExtensions.MoveBefore(entries, kindGetter, Comment.Kind.Instance, If.Kind.Instance);
            }

            /// <summary>
            /// Base usages are reported first; the extension then adds a strong-dependency usage
            /// tied to the Public property only when it decides one is needed.
            /// </summary>
            internal override void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                base.AddModelFeaturesUsages(addUsage);
                this.AddStrongDependencyUsageIfNeeded(PublicPropertyDescriptor, addUsage);
            }


            /// <summary>
            /// &amp;&amp; binds tighter than ||, so a property is read-only if the base says so, or
            /// if strong dependencies make it read-only and the owner eSpace is not a library; in a
            /// library eSpace only the base rule applies.
            /// </summary>
            internal override bool PropertyIsReadOnly(PropertyDescriptor prop) => base.PropertyIsReadOnly(prop)
                || prop.IsReadOnlyInPropertiesWithStrongDependencies(this) && !this.OwnerESpace.IsLibraryEspace;
            #region Implementation of IAction
            /// <summary>
            /// Explicit IAction member that exposes the same LocalVariables sequence the class
            /// already holds.
            /// </summary>
            ISSSequence<Variables.LocalVariable> Interfaces.IAction.LocalVariables => this.LocalVariables;
            #endregion
        }

        /// <summary>
        /// Represents the base class for all client system event handler flows
        /// </summary>
        public abstract partial class AbstractSystemClientAction
        {
            /// <summary>
            /// Backing field for Folder; user edits, merges and reference replacement go through
            /// SetFolder, while deserialization, XML load and cleanup write it directly.
            /// </summary>
            private AbstractModelFolder _folder;
            /// <summary>
            /// Per-instance cache for Properties, filled on first access.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Implementation of IFlow
            /// <summary>
            /// Each IFlow member forwards to the property of the same name on this object, so both
            /// views always read and write the same state.
            /// </summary>
            string BridaNia.Model.IFlow.CreatedBy
            {
                get => this.CreatedBy;
                set => this.CreatedBy = value;
            }
            string BridaNia.Model.IFlow.Description
            {
                get => this.Description;
                set => this.Description = value;
            }
            string BridaNia.Model.IFlow.LastMergedBy
            {
                get => this.LastMergedBy;
                set => this.LastMergedBy = value;
            }
            DateTime BridaNia.Model.IFlow.LastMergedDate
            {
                get => this.LastMergedDate;
                set => this.LastMergedDate = value;
            }
            string BridaNia.Model.IFlow.LastModifiedBy
            {
                get => this.LastModifiedBy;
                set => this.LastModifiedBy = value;
            }
            DateTime BridaNia.Model.IFlow.LastModifiedDate
            {
                get => this.LastModifiedDate;
                set => this.LastModifiedDate = value;
            }
            /// <summary>
            /// Recomputed by GetTextResourcesIds on every access, not cached.
            /// </summary>
            IEnumerable<string> BridaNia.Model.IFlow.TextResourcesIds => GetTextResourcesIds();
            /// <summary>
            /// A new wrapper is built on each access; it reads this.Metadata through the lambda
            /// when enumerated, and c =&gt; c is the identity conversion.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlow.Metadata => new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
            /// <summary>
            /// When TextResources is null, callers get an empty sequence instead of null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlow.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            /// <summary>
            /// Created with a null key, so the factory decides the key of the new metadata.
            /// </summary>
            T BridaNia.Model.IFlow.CreateMetadata<T>(string name, string managedBy) => API.ModelFactory.Create<T>(this, null, name, managedBy);
            /// <summary>
            /// The API Culture enum is converted to a CultureInfo before the model's own
            /// CreateOrUpdateTranslation runs.
            /// </summary>
            void BridaNia.Model.IFlow.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            void BridaNia.Model.IFlow.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => this.CreateOrUpdateTranslationBehavior(id, behavior);
            #endregion


            #region Implementation of IFlowSignature
            string BridaNia.Model.IFlowSignature.Name
            {
                get => this.Name;

                // Through IFlowSignature the name is read-only; any assignment throws
                // InvalidOperationException.
                set => throw new InvalidOperationException("Property Name is not writable");
            }
            #endregion

            #region Implementation of ISystemEvent
            /// <summary>
            /// Each ISystemEvent sequence wraps this object's own collection, so additions and
            /// removals through the API show up in the model directly.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IInputParameter> ISystemEvent.InputParameters => new API.SequenceOfModelObjects<BridaNia.Model.IInputParameter, Variables.GenericInputParameter>(() => this.InputParameters, c => c);
            BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> ISystemEvent.LocalVariables => new API.SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => this.LocalVariables, c => c);
            /// <summary>
            /// Only nodes that implement IActionNode are exposed; other nodes in Nodes are filtered
            /// out.
            /// </summary>
            IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> ISystemEvent.Nodes => this.Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
            BridaNia.Model.ISequence<BridaNia.Model.IOutputParameter> ISystemEvent.OutputParameters => new API.SequenceOfModelObjects<BridaNia.Model.IOutputParameter, Variables.GenericOutputParameter>(() => this.OutputParameters, c => c);

            /// <summary>
            /// Each create method converts the API key with ToObjectKey and passes this action as
            /// the parent of the new object.
            /// </summary>
            BridaNia.Model.IInputParameter ISystemEvent.CreateInputParameter(string name, BridaNia.Model.IKey key) => new Variables.GenericInputParameter(this, ToObjectKey(key), name);
            BridaNia.Model.ILocalVariable ISystemEvent.CreateLocalVariable(string name, BridaNia.Model.IKey key) => new Variables.LocalVariable(this, ToObjectKey(key), name);
            /// <summary>
            /// A node created through the API is moved to the default position before it is
            /// returned.
            /// </summary>
            T ISystemEvent.CreateNode<T>(string name, BridaNia.Model.IKey key) => API.ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
            BridaNia.Model.IOutputParameter ISystemEvent.CreateOutputParameter(string name, BridaNia.Model.IKey key) => new Variables.GenericOutputParameter(this, ToObjectKey(key), name);
            #endregion

            #region Implementation of IAction
            ISSSequence<Variables.LocalVariable> Interfaces.IAction.LocalVariables => this.LocalVariables;
            #endregion


            /// <summary>
            /// Sealed so that subclasses set the system action kind only through
            /// AbstractSystemClientActionKind.
            /// </summary>
            public sealed override Flows.AbstractSystemActionKind AbstractSystemActionKind => this.AbstractSystemClientActionKind;

            /// <summary>
            /// Does nothing when the folder is the same reference. Only a user edit
            /// (PropertyChanged) goes through ValidateFolderChange, which can replace the value
            /// through ref; merge and reference replacement skip validation.
            /// </summary>
            private void SetFolder(AbstractModelFolder value, SetReason reason)
            {
                if (!ReferenceEquals(this._folder, value))
                {
                    this.EnterWriteLock();
                    try
                    {
                        if (reason == SetReason.PropertyChanged)
                        {
                            this.ValidateFolderChange(ref value);
                        }

                        // The old folder is saved so that it can drop this action as a referer
                        // after the field changes.
                        var lastReferer = this._folder;

                        // The undo record is created before the field is assigned, so it captures
                        // the previous folder through the raw field getter and setter.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);

                        this._folder = value;
                        // The new folder registers this action as a referer before the old folder
                        // removes it; a null on either side skips that step.
                        if (this._folder != null)
                        {
                            this._folder.AddReferer(this);
                        }
                        if (lastReferer != null)
                        {
                            lastReferer.RemoveReferer(this);
                        }
                        // Listeners are notified while the write lock is still held, after the
                        // field and both referer lists are updated.
                        this.OnPropertyUpdate(FolderPropertyMetadata);
                    }
                    finally
                    {
                        // Runs even when validation or an update throws, so the write lock is
                        // always released.
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Gets or sets the value of the <em>Folder</em> of this <c>AbstractSystemClientAction</c>.
            /// The value <em>Folder</em> encodes the folder where this object is stored. This provides a structure for
            /// the contents of the eSpace.
            /// </summary>
            /// <value>A <c>ModelFolder</c> that holds the value of this <em>Folder</em>.</value>
            public AbstractModelFolder Folder
            {
                get { return this._folder; }
                // Assigning Folder counts as a user edit, so it goes through validation, the undo
                // record and referer bookkeeping.
                set { this.SetFolder(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Gets the <c>Parent</c> <c>ESpace</c> that contains this <c>AbstractSystemClientAction</c> inside it.
            /// </summary>
            public ESpace Parent => (ESpace)GetParent();

            /// <summary>
            /// Hands the containing eSpace and this action to the action being executed.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) => action.Execute(Parent, this);

            /// <summary>
            /// Built once per instance as the base properties followed by the Folder descriptor;
            /// changes to base.Properties after the first access are not reflected.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties => this.properties ??= CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { FolderPropertyDescriptor }).ToArray();

            /// <summary>
            /// The Folder name is resolved here, and every other name goes to the base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name) => name == FolderPropertyDescriptor.Name
                ? FolderPropertyDescriptor
                : base.GetPropertyByName(name);

            /// <summary>
            /// Adds no checks of its own; only the base validation runs.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
            }

            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);
                // Searches the whole owner eSpace for a WebScreen; if there is none, reports
                // ClientSystemAction_NotExecutable with the display name as argument.
                if (!ModelExtensions.GetAllChildrenOfType<NRNodes.WebScreen>(OwnerESpace).Any())
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.ClientSystemAction_NotExecutable, new[] { DisplayName }));
                }
            }
        }
    }
}
