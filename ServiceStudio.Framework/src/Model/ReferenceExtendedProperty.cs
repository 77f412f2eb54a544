/*
 * Defines a model element that attaches an extended property, an attribute name plus a value
 * expression, to the reference widget types listed in its constructors. Every typed constructor
 * casts its widget to IParent and funnels into the IParent constructor, which initializes under
 * the write lock. Loading and merging go through the nested Kind, which builds instances from an
 * ObjectKey without that initialization step. Kind also supplies the tag, display name, property
 * descriptors and the rule for which parent kinds may hold this element. The scope entry and scope
 * cache types add nothing beyond their bases except a typed Owner accessor.
 */
#nullable enable

using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Plugins;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
    public sealed class ReferenceExtendedProperty : AbstractExtendedProperty, IReferenceElement, IExtendedPropertySignature
    {
        /// <summary>
        /// Explicit interface member, so callers see the inherited AttributeName as Property only
        /// through IExtendedPropertySignature.
        /// </summary>
        string IExtendedPropertySignature.Property
        {
            get
            {
                return AttributeName;
            }
        }

        /// <summary>
        /// Explicit interface member that forwards the inherited Value expression to
        /// IExtendedPropertySignature callers.
        /// </summary>
        IExpression IExtendedPropertySignature.Value
        {
            get
            {
                return Value;
            }
        }

        /// <summary>
        /// Returns the shared Kind instance from the generic Instance property, so all objects of
        /// this class report one and the same kind object.
        /// </summary>
        public sealed override AbstractExtendedPropertyKind AbstractExtendedPropertyKind
        {
            get
            {
                return AbstractExtendedPropertyKind<Kind>.Instance;
            }
        }

        /// <summary>
        /// Casts the untyped result of GetParent; the cast throws InvalidCastException if the
        /// current parent does not implement IParent&lt;ReferenceExtendedProperty&gt;.
        /// </summary>
        public IParent<ReferenceExtendedProperty> Parent
        {
            get
            {
                return (IParent<ReferenceExtendedProperty>)GetParent();
            }
        }

        /// <summary>
        /// Double dispatch: the action receives the typed parent together with this object, so it
        /// can act on the pair without casting.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

        /// <summary>
        /// Visitor double dispatch, which selects the Visit overload for this exact type.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Lets the recursive visitor pick its OnEnter overload for this type and passes back the
        /// visitor's result unchanged.
        /// </summary>
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// Counterpart of CallOnEnterOfVisitor, which selects the OnExit overload for this type.
        /// </summary>
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Yields exactly one collection, the metadata of the Value child, as an iterator that runs
        /// on each enumeration.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return ValueCollectionMetadata;
            }
        }

        /// <summary>
        /// Each typed overload limits, at compile time, which widgets can be passed in. It then
        /// casts the widget and delegates, so a widget type that does not implement
        /// IParent&lt;ReferenceExtendedProperty&gt; fails at runtime with InvalidCastException.
        /// </summary>
        public ReferenceExtendedProperty(WebWidgets.ReferenceCustomWidget parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        public ReferenceExtendedProperty(WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        public ReferenceExtendedProperty(WebWidgets.AbstractReferenceTable parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        public ReferenceExtendedProperty(WebWidgets.AbstractReferenceRow parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        public ReferenceExtendedProperty(WebWidgets.AbstractReferenceCell parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        public ReferenceExtendedProperty(WebWidgets.ReferenceText parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        public ReferenceExtendedProperty(WebWidgets.AbstractReferenceContainer parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        public ReferenceExtendedProperty(WebWidgets.ReferenceInlineExpression parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        public ReferenceExtendedProperty(WebWidgets.ReferenceListRecords parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        public ReferenceExtendedProperty(WebWidgets.ReferenceEmailLink parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        public ReferenceExtendedProperty(WebWidgets.ReferenceImage parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        public ReferenceExtendedProperty(WebWidgets.ReferencePlaceholder parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        public ReferenceExtendedProperty(NRWebWidgets.ReferencePlaceholder parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        public ReferenceExtendedProperty(NRWebWidgets.ReferenceCustomWidget parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        public ReferenceExtendedProperty(NRWebWidgets.ReferenceText parent) : this((IParent<ReferenceExtendedProperty>)parent)
        {
        }

        /// <summary>
        /// The parent is reached through IObject.AsAbstractObject to give the base constructor its
        /// AbstractObject; OnAfterInit then runs while the write lock is held.
        /// </summary>
        [ModelAPIConstructor]
        public ReferenceExtendedProperty(IParent<ReferenceExtendedProperty> parent) : base(((IObject)parent).AsAbstractObject)
        {
            // The lock is released in finally, so an exception thrown from OnAfterInit still
            // leaves the object unlocked.
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by Kind's loader and merge factories below; unlike the public parent
        /// constructor, it does not call OnAfterInit.
        /// </summary>
        private ReferenceExtendedProperty(ObjectKey key) : base(key)
        {
        }

        /// <summary>
        /// Rebuilds the object from undo data; all of the work happens in the base constructor.
        /// </summary>
        public ReferenceExtendedProperty(IUndoDeserializer reader) : base(reader)
        {
        }

        /// <summary>
        /// Singleton metadata for this element type, reached through
        /// AbstractExtendedPropertyKind&lt;Kind&gt;.Instance.
        /// </summary>
        public sealed class Kind : AbstractExtendedPropertyKind<Kind>
        {
            public override string TagName
            {
                get
                {
                    return "ReferenceExtendedProperty";
                }
            }

            public override string DisplayName
            {
                get
                {
                    return "Extended Property";
                }
            }

            /// <summary>
            /// Returning true excludes this kind from automatically generated documentation.
            /// </summary>
            public override bool ExcludeFromAutoDoc
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// The loader and merge factories build an object the same way, from the key alone.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceExtendedProperty(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceExtendedProperty(key);
            }

            /// <summary>
            /// Both BaseIsAllowedInKind and one of the listed parent checks must pass. The "is"
            /// tests also accept subclasses of the abstract kinds, while the "==" tests accept only
            /// one exact kind Instance. For example, a ReferenceText parent passes only when its
            /// kind equals AbstractReferenceTopLevelWidgetKind&lt;ReferenceText.Kind&gt;.Instance.
            /// This list mirrors the typed constructors above, so when one changes, the other
            /// should change with it.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) &&
                    (parentKind is WebWidgets.ReferenceCustomWidget.Kind ||
                     parentKind is WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordKind ||
                     parentKind is WebWidgets.AbstractReferenceTableKind ||
                     parentKind is WebWidgets.AbstractReferenceRowKind ||
                     parentKind is WebWidgets.AbstractReferenceCellKind ||
                     parentKind == WebWidgets.AbstractReferenceTopLevelWidgetKind<WebWidgets.ReferenceText.Kind>.Instance ||
                     parentKind is WebWidgets.AbstractReferenceContainerKind ||
                     parentKind == WebWidgets.AbstractReferenceTopLevelWidgetKind<WebWidgets.ReferenceInlineExpression.Kind>.Instance ||
                     parentKind == WebWidgets.AbstractReferenceTopLevelWidgetKind<WebWidgets.ReferenceListRecords.Kind>.Instance ||
                     parentKind == WebWidgets.AbstractReferenceTopLevelWidgetKind<WebWidgets.ReferenceEmailLink.Kind>.Instance ||
                     parentKind == WebWidgets.AbstractReferenceTopLevelWidgetKind<WebWidgets.ReferenceImage.Kind>.Instance ||
                     parentKind == WebWidgets.AbstractReferenceTopLevelWidgetKind<WebWidgets.ReferencePlaceholder.Kind>.Instance ||
                     parentKind == NRWebWidgets.AbstractReferenceTopLevelWidgetKind<NRWebWidgets.ReferencePlaceholder.Kind>.Instance ||
                     parentKind is NRWebWidgets.ReferenceCustomWidget.Kind ||
                     parentKind == NRWebWidgets.AbstractReferenceTopLevelWidgetKind<NRWebWidgets.ReferenceText.Kind>.Instance);
            }

            /// <summary>
            /// This element stores no text resources of its own.
            /// </summary>
            public override bool StoresTextResources
            {
                get
                {
                    return false;
                }
            }

            public override string DocName
            {
                get
                {
                    return "";
                }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return SoftwareUnitClass.AC_REFERENCE_EXTENDED_PROPERTY;
                }
            }

            /// <summary>
            /// Yields two descriptor and metadata pairs in a fixed order, the attribute name first
            /// and then the value.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AttributeNamePropertyDescriptor, AttributeNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ValuePropertyDescriptor, ValuePropertyMetadata);
                }
            }

            /// <summary>
            /// This element has no runtime properties, so an empty sequence is returned.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Kind declares no child collections, even though an instance's ChildCollections
            /// yields the Value collection.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    return Enumerable.Empty<CollectionMetadata>();
                }
            }
        }

        #region ScopeEntry

        /// <summary>
        /// Adds only a typed Owner, which casts the base's OwnerObject back to this class; all
        /// scope behaviour comes from AbstractExtendedPropertyScopeEntry.
        /// </summary>
        private class ReferenceExtendedPropertyScopeEntry : AbstractExtendedPropertyScopeEntry
        {
            private ReferenceExtendedProperty Owner
            {
                get
                {
                    return (ReferenceExtendedProperty)OwnerObject;
                }
            }

            public ReferenceExtendedPropertyScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceExtendedProperty owner) : base(parent, context, owner)
            {                
            }
        }

        /// <summary>
        /// Builds a new entry on every call, bound to the given parent scope and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceExtendedPropertyScopeEntry(parent, context, this);
        }

        #endregion

        #region Identifier Scope Cache

        /// <summary>
        /// Scope cache for top-level identifiers; its owner is cast to this class through the typed
        /// Owner property.
        /// </summary>
        private class ReferenceExtendedPropertyScopeCache : AbstractExtendedPropertyScopeCache
        {
            private ReferenceExtendedProperty Owner
            {
                get
                {
                    return (ReferenceExtendedProperty)owner;
                }
            }

            public ReferenceExtendedPropertyScopeCache(ReferenceExtendedProperty owner) : base(owner)
            {
            }

            /// <summary>
            /// Adds no entries beyond those that the base cache registers.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Creates a cache bound to this object on each call; what the base does with it is defined
        /// elsewhere.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceExtendedPropertyScopeCache(this);
        }

        #endregion
    }
}
