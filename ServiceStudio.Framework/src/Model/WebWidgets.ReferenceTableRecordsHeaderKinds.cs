#pragma warning disable 1591 // No documentation
#pragma warning disable 219

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using global::ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using global::ServiceStudio.Undo;
using ServiceStudio;
using BridaNia.Model;
using global::BridaNia.Model.Plugins;
using BridaNia.Model.Implementation;
using BridaNia.Model.Concurrency;
using ServiceStudio.UserSettings;
using BridaNia.Model.Logic;
using static BridaNia.Model.Service;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using global::C5;
using ServiceStudio.DragDrop;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Common;
using BridaNia.SOAP.Introspection;
using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.Expressions;
using ServiceStudio.ServerCommunications.API;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using System.ComponentModel.Design;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
	    public static partial class WebWidgets
    {
            /// <summary>
        /// This widget represents a cell in a header row of a Reference Table (Records).
        /// </summary>
        public sealed partial class ReferenceTableRecordsHeaderCell : AbstractReferenceTableRecordsCell, IWidget, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ICustomCommandTarget, IHtmlElementWidget, IObjectWithExtendedProperties, ITableRecordsHeaderCell
        {
            public sealed partial class Kind : AbstractReferenceTableRecordsCellKind<Kind>
            {
                
                #region AbstractObjectKind overrides
                /// <summary>
                /// This is the user-facing label with a space. DocName below is the separate
                /// spaceless constant, so changing one does not change the other.
                /// </summary>
                public override string DisplayName
                {
                    get
                    {
                        return "Header Cell";
                    }
                }
                
                /// <summary>
                /// Merging builds the object from its key in the same way as loading.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Each call builds a new, distinct object from the key alone, so two merges
                    // with the same key give two separate instances. Nothing else from the merge
                    // source reaches this method.
                    ReferenceTableRecordsHeaderCell obj = new WebWidgets.ReferenceTableRecordsHeaderCell(key);
                    
                    return obj;
                }
                
                #endregion
                
                /// <summary>
                /// Returns a constant, so every header cell kind reports the same documentation
                /// name regardless of the instance's state.
                /// </summary>
                public override string DocName
                {
                    get
                    {
                        return "HeaderCell";
                    }
                }
            }
            
            
        }
        
        /// <summary>
        /// This widget represents a header row of a Reference Table (Records).
        /// </summary>
        public sealed partial class ReferenceTableRecordsHeaderRow : AbstractReferenceTableRecordsRow, IWidget, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ICustomCommandTarget, IHtmlElementWidget, IObjectWithExtendedProperties, ITableRecordsHeaderRow
        {
            public sealed partial class Kind : AbstractReferenceTableRecordsRowKind<Kind>
            {
                
                #region AbstractObjectKind overrides
                
                /// <summary>
                /// Unlike DocName, this tag carries the WebWidgets prefix before the row name, so
                /// the two strings are not interchangeable.
                /// </summary>
                public override string TagName
                {
                    get
                    {
                        return "WebWidgets.ReferenceTableRecordsHeaderRow";
                    }
                }
                public override string DisplayName
                {
                    get
                    {
                        return "Header Row";
                    }
                }
                /// <summary>
                /// The loader path builds the row exactly as the merge path below does, so a loaded
                /// row and a merged row both start from the state the key-only constructor gives.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new WebWidgets.ReferenceTableRecordsHeaderRow(key);
                }
                
                /// <summary>
                /// This does the same as the header cell merge path: a fresh instance is built from
                /// the key.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // A fresh object is made on every merge; no existing row is reused, even when
                    // the key matches.
                    ReferenceTableRecordsHeaderRow obj = new WebWidgets.ReferenceTableRecordsHeaderRow(key);
                    
                    return obj;
                }
                
                #endregion
                
                /// <summary>
                /// Both conditions must hold. The base rule must accept the parent, and the parent
                /// must be the single ReferenceTableRecords kind instance. A header row is
                /// therefore rejected under every other parent, even when the base rule alone would
                /// accept it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // The casts to object force a reference comparison, so any == overload on kind
                    // types is bypassed and only the identical Instance object passes.
                    return 
                        BaseIsAllowedInKind(parentKind) &&
                        (object)parentKind == (object)ReferenceTableRecords.Kind.Instance;
                }
                
                /// <summary>
                /// This is the spaceless counterpart of the "Header Row" DisplayName. Like the
                /// cell's DocName, it is a fixed constant.
                /// </summary>
                public override string DocName
                {
                    get
                    {
                        return "HeaderRow";
                    }
                }
                
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.WebWidgets_ReferenceTableRecordsHeaderCell;
                    }
                }
                
                /// <summary>
                /// Exactly one property is declared here: custom style, reusing the descriptor and
                /// metadata pair shared from AbstractWidget. Because this is an iterator, the pair
                /// is produced anew on each enumeration, and another property would be added as a
                /// further yield.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
                
                /// <summary>
                /// The row exposes no runtime properties. An empty sequence is returned rather than
                /// null, so callers can enumerate it without a check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                
                /// <summary>
                /// Yields two collections in a fixed order: extended properties first, then cells.
                /// Code that walks children therefore visits a row's extended properties before its
                /// cells.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                        yield return ReferenceTableRecordsHeaderRow.CellsCollectionMetadata;
                    }
                }
            }
            
            /// <summary>
            /// Scope cache for a header row. It contributes no entries beyond those the abstract
            /// row cache adds.
            /// </summary>
            private class ReferenceTableRecordsHeaderRowScopeCache : AbstractReferenceTableRecordsRowScopeCache
            {
                /// <summary>
                /// The cast relies on the constructor below, which only accepts a
                /// ReferenceTableRecordsHeaderRow as the owner passed to the base.
                /// </summary>
                private ReferenceTableRecordsHeaderRow Owner
                {
                    get
                    {
                        return (ReferenceTableRecordsHeaderRow) owner;
                    }
                }
                
                public ReferenceTableRecordsHeaderRowScopeCache(ReferenceTableRecordsHeaderRow owner) : base(owner)
                {
                    
                }
                
                /// <summary>
                /// Only the inherited entries are added. Any header-row entries would go after the
                /// base call so that the abstract row's entries stay present.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            
            /// <summary>
            /// Scope entry for a header row. The constructor forwards its parent, context and owner
            /// to the base unchanged, and the class adds only a typed Owner accessor.
            /// </summary>
            private class ReferenceTableRecordsHeaderRowScopeEntry : AbstractReferenceTableRecordsRowScopeEntry
            {
                private ReferenceTableRecordsHeaderRow Owner
                {
                    get
                    {
                        // The cast holds for the owner given to the constructor, which is typed as
                        // ReferenceTableRecordsHeaderRow.
                        return (ReferenceTableRecordsHeaderRow) OwnerObject;
                    }
                }
                
                /// <summary>
                /// The parent entry, context object and owning row are passed straight through, so
                /// the abstract row entry does all the linking.
                /// </summary>
                public ReferenceTableRecordsHeaderRowScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ReferenceTableRecordsHeaderRow owner)
                : base(parent, context, owner)
                {
                    
                }
            }
            
            /// <summary>
            /// This is the actions lookup for the header row. It uses exact type equality, and the
            /// first matching branch wins. A row holds widgets only through its cells, so most
            /// types map to CellsCollectionMetadata.
            /// </summary>
            public IEnumerable<CollectionMetadata> GetActionsCollections<Type>()
            {
                // The test is equality, not assignability. For example, Type = IWidget skips every
                // branch until the IWidget one and yields CellsCollectionMetadata, while a
                // subclass of AbstractWidget matches no branch here. Because the method is an
                // iterator, none of these checks runs until the result is enumerated.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                // Intermediate objects are looked up in the extended properties collection rather
                // than in the cells. This type and IReferenceElement below are the only two routed
                // there.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                // Like IIntermediateObject above, reference elements resolve to the extended
                // properties collection, not to the cells.
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                // The last three tests compare against concrete classes rather than interfaces, so
                // only those exact classes match. Derived classes fall through to the check at the
                // end.
                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferenceImage))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferencePlaceholder))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                
                // Reached only when no branch matched. This method then yields no collection of
                // its own, and the type is handed to the shared check instead.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            
            /// <summary>
            /// Uses the same exact-type lookup as GetActionsCollections, with two differences.
            /// AbstractObject is tested first and maps to TextResourcesCollectionMetadata.
            /// IIfWidget and IInlineExpressionWidget have no branch here, so for those types this
            /// method reaches the final check while GetActionsCollections yields the cells
            /// collection.
            /// </summary>
            public IEnumerable<CollectionMetadata> GetPropertyCollections<Type>()
            {
                // Only AbstractObject itself matches. For Type = AbstractWidget this test fails
                // and the next branch yields CellsCollectionMetadata instead of the text resources
                // collection.
                if (typeof(Type) == typeof(AbstractObject))
                {
                    yield return TextResourcesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                // As in the actions lookup, IIntermediateObject and IReferenceElement are the only
                // types mapped to the extended properties collection.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                // IAbstractTable maps to the cells here too, matching the actions lookup.
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferenceImage))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferencePlaceholder))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                
                // Reached only when none of the branches above matched. Nothing is yielded by this
                // method, and the type is passed to the shared check.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
