/*
 * Describes the show-record cell and row elements. For the cell, it reports which metadata
 * collections apply when the element is viewed through a given interface or base type. For the
 * row, it supplies a kind descriptor giving the row's tag and display names, its instance creation
 * during load and merge, the one parent kind it may sit under, and its property and child
 * collections. The row's scope cache and scope entry only add typed Owner accessors over their
 * base classes and keep the base behaviour.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Xml.Serialization;


    using C5;
    using BridaNia.RuntimeCommon;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;

    public static partial class WebWidgets
    {
        public sealed partial class ReferenceShowRecordCell : AbstractReferenceSingleRecordCell
        {

            #region Collections
            /// <summary>
            /// Returns the collections that apply when this cell is viewed as the type argument,
            /// matching it by exact type equality against a fixed list, so a derived or unlisted
            /// type matches no branch. As an iterator, none of this runs until the result is
            /// enumerated. An unmatched type yields nothing and is passed to
            /// CheckIfTypeIsInTypesForESpaceElementSelector instead.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> Collections<Type>()
            {
                // Most branches yield only the child widgets collection. IIntermediateObject
                // yields extended properties then child widgets, and IReferenceElement yields the
                // same two in the reverse order, so callers that depend on order see different
                // sequences for those two.
                if (typeof(Type) == typeof(AbstractWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(ICustomObject)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IHtmlElementWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IIfWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IInlineExpressionWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IIntermediateObject)) { yield return AbstractReferenceCell.ExtendedPropertiesCollectionMetadata; yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithWritableName)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IPlaceholderWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IReferedByName)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IReferenceElement)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; yield return AbstractReferenceCell.ExtendedPropertiesCollectionMetadata; }
                else if (typeof(Type) == typeof(IServerPlaceholderWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IUserVisibleReferenceElement)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IWatchable)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IWebBlockInstanceWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(WebWidgetInterfaces.IAbstractTable)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }

                else if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(ReferenceImage)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(ReferencePlaceholder)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same type dispatch as Collections, but for the collections the element contains.
            /// IIntermediateObject yields only extended properties here. IObjectWithDefaultValue
            /// has no branch, so it reaches the final check and yields nothing.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> ContainedCollections<Type>()
            {
                // For the same type argument the results can differ from Collections: with
                // IIntermediateObject, Collections yields two entries and this yields one.
                if (typeof(Type) == typeof(AbstractWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(ICustomObject)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IHtmlElementWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IIfWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IInlineExpressionWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IIntermediateObject)) { yield return AbstractReferenceCell.ExtendedPropertiesCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithWritableName)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IPlaceholderWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IReferedByName)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IReferenceElement)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; yield return AbstractReferenceCell.ExtendedPropertiesCollectionMetadata; }
                else if (typeof(Type) == typeof(IServerPlaceholderWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IUserVisibleReferenceElement)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IWatchable)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IWebBlockInstanceWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(IWidget)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(WebWidgetInterfaces.IAbstractTable)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }

                else if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(ReferenceImage)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else if (typeof(Type) == typeof(ReferencePlaceholder)) { yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata; }
                else AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Lists every collection of the cell, regardless of type, in a fixed order of three
            /// entries.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> AllCollections()
            {
                // Text resources appears only in this list and is never yielded by either typed
                // query above.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                yield return AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
            }
            #endregion
        }

        public sealed partial class ReferenceShowRecordRow : AbstractReferenceSingleRecordRow
        {

            #region KindSingleton
            public sealed partial class Kind : AbstractReferenceSingleRecordRowKind<Kind>
            {
                #region Properties

                /// <summary>
                /// Serialized tag that identifies this row kind; it is qualified by the enclosing
                /// WebWidgets name.
                /// </summary>
                public override string TagName
                {
                    get { return "WebWidgets.ReferenceShowRecordRow"; }
                }

                /// <summary>
                /// Name shown to users for this kind; it is the same text as DocName.
                /// </summary>
                public override string DisplayName
                {
                    get { return "Row"; }
                }
                #endregion

                /// <summary>
                /// Used when the element is read from storage: builds a bare row carrying the given
                /// key, without copying any content.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ReferenceShowRecordRow(key);
                }

                /// <summary>
                /// Used during a merge; it builds the row the same way as the loader path, from the
                /// key alone.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ReferenceShowRecordRow(key);
                }

                /// <summary>
                /// A parent kind is accepted only if the base rules allow it and it is the table
                /// kind for ReferenceShowRecord. For example, a table kind built for another record
                /// type fails the second test even when the base check passes.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Compares with == against the shared Instance, so only that one instance of
                    // the generic table kind passes.
                    return BaseIsAllowedInKind(parentKind) && parentKind == AbstractReferenceSingleRecordTableKind<ReferenceShowRecord.Kind>.Instance;
                }

                public override string DocName
                {
                    get
                    {
                        return "Row";
                    }
                }

                /// <summary>
                /// Classifies this row under the web block software unit class.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.WEBBLOCK;
                    }
                }

                /// <summary>
                /// Exposes exactly one editable property, the custom style, with its descriptor and
                /// metadata paired together.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                /// <summary>
                /// The row declares no runtime properties, so callers get an empty sequence rather
                /// than null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Child collections in order: extended properties first, then cells.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Taken from AbstractReferenceRow, while the cells metadata below belongs
                        // to this row class.
                        yield return AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                        yield return ReferenceShowRecordRow.CellsCollectionMetadata;
                    }
                }

            }
            #endregion
            #region ScopeCache
            /// <summary>
            /// Scope cache for the row. It adds nothing beyond a typed view of its owner.
            /// </summary>
            private class ReferenceShowRecordRowScopeCache : AbstractReferenceSingleRecordRowScopeCache
            {
                /// <summary>
                /// Casts the base owner field. The constructor only accepts a
                /// ReferenceShowRecordRow, so the cast holds for instances built through it.
                /// </summary>
                private ReferenceShowRecordRow Owner { get { return (ReferenceShowRecordRow)this.owner; } }

                public ReferenceShowRecordRowScopeCache(ReferenceShowRecordRow owner) : base(owner) { }

                /// <summary>
                /// Overrides only to call the base, so the row contributes exactly the entries the
                /// single-record row base adds.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for the row. The parent entry, context and owner are passed to the base
            /// unchanged.
            /// </summary>
            private class ReferenceShowRecordRowScopeEntry : AbstractReferenceSingleRecordRowScopeEntry
            {
                /// <summary>
                /// Typed view of the base OwnerObject. It relies on the owner passed to the
                /// constructor being a ReferenceShowRecordRow.
                /// </summary>
                private ReferenceShowRecordRow Owner
                {
                    get { return (ReferenceShowRecordRow)this.OwnerObject; }
                }
                public ReferenceShowRecordRowScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ReferenceShowRecordRow owner) : base(parent, context, owner) { }
            }
            #endregion
            #region Serialization
            #endregion
        }
    }
}
