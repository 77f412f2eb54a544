/*
 * Provides the abstract base for a value that is tied to an attribute. Subclasses supply the
 * attribute, its property descriptors and its metadata. When matching objects during a merge, it
 * identifies itself by its attribute's merge id. After a refresh that set the attribute, it
 * rejects a second value that points at the same attribute in the parent's collection by throwing.
 * It is hidden from the user, adds no properties as an intermediate object, and reports its
 * attribute's position through AttributeIndex.
 */
using System.Linq;

using BridaNia.ObjectKeys;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Hashes;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractAttributeValue : AbstractObject, IIntermediateObject
    {
        /// <summary>
        /// GetAttribute may return null: every caller in this class checks for null before using
        /// the result.
        /// </summary>
        public abstract global::ServiceStudio.Model.AbstractAttribute GetAttribute();
        public abstract global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetAttributePropertyDescriptor();
        public abstract global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetValuePropertyDescriptor();
        public abstract global::ServiceStudio.Model.PropertyMetadata GetAttributePropertyMetadata();
        /// <summary>
        /// Returns false for either value of the flag, so this object never adds properties of its
        /// own to the owner's property list.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties) { return false; }

        /// <summary>
        /// Two values for the same attribute get the same merge id, so a merge matches them across
        /// models. With no attribute set, the base id is used instead.
        /// </summary>
        protected override MergeId InnerGetMergeId() {
            AbstractAttribute attribute = GetAttribute();
            if (attribute == null)
            {
                return base.InnerGetMergeId();
            }
            return attribute.GetMergeId();
        }

        /// <summary>
        /// The base refresh runs first, then the duplicate check. An exception thrown by the check
        /// propagates out of the refresh.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            CheckForDuplicateAttributeValues(wasSet);
        }

        /// <summary>
        /// The check runs only when the refresh reports that the attribute property was set. It
        /// scans the siblings in the parent's collection and compares attributes by reference. For
        /// example, values A and B both pointing at attribute X: refreshing A with the attribute
        /// set finds B and throws InvalidOperationException naming X.
        /// </summary>
        protected virtual void CheckForDuplicateAttributeValues(Func<PropertyMetadata, bool> wasSet)
        {
            if (wasSet(GetAttributePropertyMetadata()))
            {
                AbstractAttribute attr = GetAttribute();
                if (attr != null)
                {
                    if (CollectionMetadata.GetCollection(GetParent()).Cast<AbstractAttributeValue>().Any(av => av != this && av.GetAttribute() == attr))
                    {
                        throw new System.InvalidOperationException("Duplicate attribute " + attr.GetDisplayNameUsedInReference(this));
                    }
                }
            }
        }

        /// <summary>
        /// Returns -1 when no attribute is set, otherwise the attribute's index as given by
        /// GetIndexInParentSequence.
        /// </summary>
        public int AttributeIndex
        {
            get
            {
                AbstractAttribute attribute = GetAttribute();
                if (attribute == null)
                {
                    return -1;
                }
                return attribute.GetIndexInParentSequence();
            }
        }

        public abstract AbstractAttributeValueKind AbstractAttributeValueKind { get; }

        /// <summary>
        /// The subclass's AbstractAttributeValueKind serves both as the object kind and as the
        /// intermediate object kind.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return AbstractAttributeValueKind; }
        }

        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind
        {
            get { return AbstractAttributeValueKind; }
        }

        /// <summary>
        /// Returns false, so these values are not shown to the user as objects of their own.
        /// </summary>
        public override bool IsUserVisible
        {
            get { return false; }
        }

        protected AbstractAttributeValue(AbstractObject parent) : base(parent)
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

        protected AbstractAttributeValue(ObjectKey key) : base(key) { }

        protected AbstractAttributeValue(IUndoDeserializer reader) : base(reader) { }

        /// <summary>
        /// Adds no scope entries beyond the base; it is a typed base for subclasses.
        /// </summary>
        protected class AbstractAttributeValueScopeCache : AbstractObjectScopeCache
        {
            private AbstractAttributeValue Owner
            {
                get { return (AbstractAttributeValue)owner; }
            }

            public AbstractAttributeValueScopeCache(AbstractAttributeValue owner) : base(owner) { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        protected class AbstractAttributeValueScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractAttributeValue Owner
            {
                get { return (AbstractAttributeValue)OwnerObject; }
            }

            public AbstractAttributeValueScopeEntry(ScopeEntry parent, AbstractObject context, AbstractAttributeValue owner)
                : base(parent, context, owner) { }
        }
    }
}
