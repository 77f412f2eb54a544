/*
 * Defines the shared behaviour of actions that belong to an entity, layered on the element action
 * signature base. Parameter types are resolved against the owning entity, and visibility depends
 * on that entity. An action is excluded from screen and client-side scopes, usable in client-side
 * flows only when its entity is a client entity, and hidden for reference entities unless a model
 * feature allows it. Imported objects get their signature element types fixed after the base
 * refresh, and parameters with non-local keys can be rebuilt from scratch. The action always
 * reports itself as asynchronous.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Signatures;
using static ServiceStudio.Model.Variables;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Subclasses supply AbstractEntityActionKind, which is also returned as the sealed element
    /// signature kind.
    /// </summary>
    public abstract class AbstractEntityAction : AbstractElementActionSignature,
                                                 BridaNia.Model.Logic.IEntityActionSignature,
                                                 IAsyncAction, BridaNia.Model.IFlowSignature, BridaNia.Model.Logic.IActionSignature, ServiceStudio.Model.Interfaces.IExecuteActionClientSideTarget
    {
        #region Public Interfaces

        IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters { get { return InputParameters; } }

        IEnumerable<BridaNia.Model.IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters { get { return OutputParameters; } }

        /// <summary>
        /// The name is read-only through IFlowSignature; setting it through that interface throws
        /// InvalidOperationException.
        /// </summary>
        string BridaNia.Model.IFlowSignature.Name { get { return Name; } set { throw new InvalidOperationException(); } }

        public override Icon Icon
        {
            get
            {
                // Client entities get a fixed icon resource; other entities keep the inherited
                // icon.
                return Parent.IsClientEntity
                           ? "ServiceStudio.Framework/Images/ClientEntityAction.ico".ToIcon()
                           : base.Icon;
            }
        }

        /// <summary>
        /// Only basic-type signatures are remapped. For example, BasicType Record resolves to
        /// Parent.IdentifierType, and AnonymousRecordList resolves to the list type of the entity's
        /// singleton anonymous structure. Other kinds, and signatures that are not basic types,
        /// fall through to DefaultTypeResolver with the owner eSpace.
        /// </summary>
        protected override AbstractType ParameterTypeResolver(ConstantTypeSignature typeSignature)
        {
            if (typeSignature.Type == ConstantTypeSignature.SignatureType.BasicType)
            {
                switch (typeSignature.BasicType)
                {
                    case TypeKind.Entity:
                    case TypeKind.Structure:
                    case TypeKind.Record:
                        return Parent.IdentifierType;
                    case TypeKind.AnonymousRecord:
                        return Parent.SingletonAnonymousStructure;
                    case TypeKind.AnonymousRecordList:
                        return Parent.SingletonAnonymousStructure.ListType;
                }
            }
            return typeSignature.DefaultTypeResolver(OwnerESpace);
        }

        public override string ToString()
        {
            // Appends the parent's text, giving "<action text> of <entity text>".
            return base.ToString() + " of " + Parent.ToString();
        }

        /// <summary>
        /// Empty by default; subclasses override it to rebuild their parameters.
        /// </summary>
        public virtual void RefreshParameters()
        {
        }

        #endregion

        #region Private Interfaces

        #region Refresh

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            // The type fix runs only for imported objects, after the base refresh has finished.
            if (reason == RefreshReason.ImportedObject)
            {
                FixSignatureElementTypes();
            }
        }
        #endregion

        #region Inherited

        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // A screen or client-side context excludes the action outright; base rules are
            // consulted only outside such contexts.
            return context.IsInsideScreenOrClientSideContext()
                    || base.ExcludeFromScope(context, propertyInEdition);
        }

        bool IAsyncAction.InvalidateIsAsync()
        {
            return false;
        }

        public bool IsAsync { get { return true; } }

        /// <summary>
        /// This property is a wrapper around <see cref="IsAsync"/> intended as implementation of the interface <see cref="IAsyncAction.IsAsyncByDefinition"/>.
        /// </summary>
        bool IAsyncAction.IsAsyncByDefinition { get { return IsAsync; } }

        public override bool IsVisibleOnActionFlow(AbstractActionFlow actionFlow, AbstractExecuteActionKind kindToMatch)
        {
            // The base visibility check runs first, and the client entity restriction is applied
            // only when it passes.
            if (!base.IsVisibleOnActionFlow(actionFlow, kindToMatch))
                return false;

            // if this is a client entity action, it cannot be used on the server. Only on the client!!
            return !this.Parent.IsClientEntity || actionFlow.IsInsideClientSide;
        }

        /// <summary>
        /// Both flags require the feature check and the base flag. The merge variant checks the
        /// eSpace of the matched local object, which is null when there is no local match.
        /// </summary>
        public override bool IsUserVisible => InnerIsVisible(OwnerESpace) && base.IsUserVisible;
        public override bool IsUserVisibleInMerge => InnerIsVisible(Match.LocalObject?.OwnerESpace) && base.IsUserVisibleInMerge;

        /// <summary>
        /// Actions of entities that are not reference entities always pass. Reference entity
        /// actions pass only when the feature is usable in both the server and Service Studio for
        /// the given eSpace.
        /// </summary>
        private bool InnerIsVisible(ESpace eSpace) =>
            ModelFeatures.ModelFeatures.CanBeUsedInServerAndServiceStudio(ModelFeatures.ModelFeatures.ReferencedEntityActions, eSpace) || !(Parent is ReferenceEntity);

        #endregion

        #region Searchable

        /// <summary>
        /// Triggers when any input or output parameter has a non-local key. The collections are
        /// copied with ToArray before deleting, so enumeration is not disturbed by the removals.
        /// CreateSignatureElements then builds fresh parameters.
        /// </summary>
        internal void FixParameterKeys()
        {
            // Removing these parameters and recreating is much easier than handling all exceptions.
            if (InputParameters.Any(p => !p.Key.IsLocal) || OutputParameters.Any(p => !p.Key.IsLocal))
            {
                ((IEnumerable<GenericInputParameter>) InputParameters.ToArray()).Apply(p => p.Delete());
                ((IEnumerable<GenericOutputParameter>) OutputParameters.ToArray()).Apply(p => p.Delete());
                CreateSignatureElements();
            }
        }

        #endregion

        public abstract AbstractEntityActionKind AbstractEntityActionKind { get; }

        public sealed override AbstractElementActionSignatureKind AbstractElementActionSignatureKind => AbstractEntityActionKind;

        /// <summary>
        /// Casts the entity to IParent so it can reuse the parent-based constructor.
        /// </summary>
        protected AbstractEntityAction(AbstractEntity parent) : this((IParent<AbstractEntityAction>) parent)
        {
        }

        /// <summary>
        /// The write lock is released in finally, so it is freed even if the body throws.
        /// </summary>
        protected AbstractEntityAction(IParent<AbstractEntityAction> parent) : base(parent.AsAbstractObject)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractEntityAction(ObjectKey key) : base(key)
        {
        }

        protected internal AbstractEntityAction(IParent<AbstractEntityAction> parent, ObjectKey key) : base(parent.AsAbstractObject, key)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractEntityAction(IUndoDeserializer reader) : base(reader)
        {
        }

        #endregion

        #region Private Members

        #region Changes to model

        #region Identifiers

        /// <summary>
        /// Hides the base Parent with a cast; a parent that is not an AbstractEntity throws
        /// InvalidCastException.
        /// </summary>
        public new AbstractEntity Parent => (AbstractEntity)GetParent();

        #region Copy&Paste

        public sealed override void Execute(ParentDependentAction action)
        {
            // Dispatches the parent-dependent action with this entity as parent and the action
            // typed as AbstractEntityAction.
            action.Execute<AbstractEntityAction>(Parent, this);
        }

        #endregion

        #endregion

        #endregion

        #region Others

        protected class AbstractEntityActionScopeEntry : AbstractElementActionSignatureScopeEntry
        {
            /// <summary>
            /// Hidden only for reference entity actions whose feature is not usable on the server
            /// for the owner eSpace. This checks only the server, unlike InnerIsVisible, which
            /// checks both the server and Service Studio.
            /// </summary>
            public override bool IsHidden => Owner.Parent is ReferenceEntity && !ModelFeatures.ModelFeatures.CanBeUsedInServer(ModelFeatures.ModelFeatures.ReferencedEntityActions, OwnerESpace);

            private new AbstractEntityAction Owner => (AbstractEntityAction)OwnerObject;

            public AbstractEntityActionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractEntityAction owner) : base(parent, context, owner)
            {
            }

            /// <summary>
            /// Groups these entries under the "Entities" folder of the scope tree.
            /// </summary>
            public override string ScopeTreeFolder => "Entities";
        }

        protected class AbstractEntityActionScopeCache : AbstractElementActionSignatureScopeCache
        {
            private new AbstractEntityAction Owner => (AbstractEntityAction)owner;

            public AbstractEntityActionScopeCache(AbstractEntityAction owner) : base(owner)
            {
            }

            /// <summary>
            /// Adds only the entries of the base cache.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion

        #endregion
    }
}
