/*
 * Describes web reference objects to the model framework. The nested kind class supplies a shared
 * icon, a fixed list of property descriptor and metadata pairs, five child collections, and a rule
 * that blocks some imports. A scope cache fills a web reference's scope with the base entries and
 * then its methods, unless the base cache says to skip that collection. A scope entry subclass
 * ties scope lookups to the owning web reference and adds nothing to the base behaviour.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

#endregion

namespace ServiceStudio.Model;

public sealed partial class WebReference
    : AbstractObject, IObjectWithOriginalName, IObjectWithChangeTracking, IObjectWithOriginalDescription,
        IObjectWithWritableName, ITrackableObject, ISSSerializable, IObjectWithIdentifier,
        IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IObjectWithDescription, IDropTarget,
        IDraggableObject, IDraggableType, IObjectWithModelFolder, IReferer, ICustomCommandTarget
{
    public new sealed partial class Kind : AbstractObjectKind<Kind>
    {
        /// <summary>
        /// Runs once per type, so every web reference kind shares the single icon loaded from the
        /// embedded image path.
        /// </summary>
        static Kind()
        {
            _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/WebReference.ico");
        }

        /// <summary>
        /// The pairs are produced lazily in this fixed order, and each enumeration yields all
        /// seventeen again. A property left out of this list is not reported for web references
        /// through this kind.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
        {
            get
            {
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(URLPropertyDescriptor, URLPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UsesOldStyleEnumsPropertyDescriptor, UsesOldStyleEnumsPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UsesOldStyleChoicePropertyDescriptor, UsesOldStyleChoicePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PrefixPropertyDescriptor, PrefixPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IntegratedAuthenticationPropertyDescriptor,
                    IntegratedAuthenticationPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WSDLPropertyDescriptor, WSDLPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EndpointPropertyDescriptor, EndpointPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalDescriptionPropertyDescriptor, OriginalDescriptionPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
            }
        }

        /// <summary>
        /// Web references report no runtime properties, so callers always get an empty sequence
        /// rather than null.
        /// </summary>
        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

        /// <summary>
        /// Lists the five child collections, methods first and metadata last; each enumeration
        /// yields them in this order.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Children
        {
            get
            {
                yield return WebReferenceMethodsCollectionMetadata;
                yield return WebReferenceStructuresCollectionMetadata;
                yield return ImportsCollectionMetadata;
                yield return ExternalSchemasCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind,
            Func<string, IImportAdditionalData?> childAdditionalDataGetter)
        {
            // The getter is asked for the "IsRootOfImport" key. Any non-null answer means the
            // import is refused for every child kind, before the base rules are checked.
            if (childAdditionalDataGetter.Invoke("IsRootOfImport") is not null)
            {
                return false;
            }

            // Only when that key has no data do the base class rules decide, for example for an
            // ordinary child import.
            return base.AllowImportOf(self, childKind, childAdditionalDataGetter);
        }
    }

    /// <summary>
    /// Builds the cached scope for one web reference so that its methods can be found by name
    /// inside it.
    /// </summary>
    private class WebReferenceScopeCache : AbstractObjectScopeCache
    {
        /// <summary>
        /// The constructor only accepts a WebReference, so this cast of the stored base owner
        /// holds.
        /// </summary>
        private WebReference Owner => (WebReference)owner;

        public WebReferenceScopeCache(WebReference owner)
            : base(owner)
        {
        }

        protected override void AddEntries()
        {
            // Base entries go in first, and the methods are then added after them.
            base.AddEntries();
            // AvoidEntry can exclude the methods collection, and in that case none of the methods
            // are added.
            if (!AvoidEntry(WebReferenceMethodsCollectionMetadata))
            {
                // Adds each method of the owner to the cache, one entry per method.
                Owner.WebReferenceMethods.Apply(obj => Add(obj));
            }
        }
    }

    /// <summary>
    /// Scope entry for a web reference; all lookup behaviour comes from the base entry, which
    /// receives the parent, context and owner.
    /// </summary>
    private class WebReferenceScopeEntry : AbstractObjectScopeEntry
    {
        private WebReference Owner => (WebReference)OwnerObject;

        public WebReferenceScopeEntry(ScopeEntry parent, AbstractObject? context, WebReference owner)
            : base(parent, context, owner)
        {
        }
    }
}
