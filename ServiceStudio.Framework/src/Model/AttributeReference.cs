/*
 * Gives an AttributeReference its behavior inside table operations. It builds a scope name from
 * the owning AddSource's data source or from the parent, and resolves its type through the
 * referenced attribute or a scope lookup. It looks up existing filter and sort entries on the
 * enclosing CombineSources root operation. It also keeps the parent ITableOperation's preview
 * order in step when the reference is initialized, deleted or has its order or visibility changed.
 * It supplies the merge identity and decides when the reference is left out of a diff.
 */
#region Reserved

using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ModelFeatures;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using System;
using BridaNia.Model.Implementation;
using BridaNia.Model.Concurrency;

namespace ServiceStudio.Model
{
    public sealed partial class AttributeReference : IObjectWithPropertiesReferedByName
    {
        public override bool CanBeUserDeleted { get { return false; } }

        /// <summary>
        /// Under an AddSource the name is "&lt;source&gt;.&lt;attribute&gt;", for example
        /// "Orders.Id". The source part comes from the single DataSource that refers to the
        /// AddSource, or from the AddSource's own name when none does. The attribute part falls
        /// back to PreviousAttributeValue's previous name, and the result is null if neither is
        /// set. Under any other parent, the parent's name is returned.
        /// </summary>
        public string FullNameInScope {
            get {
                if (GetParent() is DataSetOperations.AddSource dataSource) {
                    DataSource actualDataSource = dataSource.ReferersOfType<DataSource>().SingleOrDefault();
                    string dataSourceName = actualDataSource == null ? dataSource.Name : actualDataSource.Name;

                    if (Attribute != null) {
                        return dataSourceName + "." + Attribute.Object.Name;
                    } else if (PreviousAttributeValue != null) {
                        return dataSourceName + "." + PreviousAttributeValue.PreviousName;
                    }
                    return null;
                } else {
                    return GetParent().Name;
                }
            }
        }

        /// <summary>
        /// References to the same attribute share that attribute's merge id, so merging matches
        /// them through their target. A reference with no attribute gets an id built from itself
        /// and an empty string.
        /// </summary>
        protected override MergeId InnerGetMergeId()
        {
            return Attribute == null
                ? new MergeId(this, "")
                : Attribute.AsAbstractObject.GetMergeId();
        }

        /// <summary>
        /// Returns the referenced attribute when one is set. It returns null when only a previous
        /// value remains, and the parent (such as a calculated attribute) when neither is set.
        /// </summary>
        public AbstractObject NameProvider
        {
            get
            {
                if (Attribute != null)
                {
                    return Attribute.Object;
                }
                else if (PreviousAttributeValue != null)
                {
                    return null;
                }
                else
                {
                    return GetParent();
                }
            }
        }

        public IObjectWithWritableName NameEditionTarget
        {
            get
            {
                var nameProvider = NameProvider;
                // The name can be edited only when the name provider lies inside a DataTable;
                // otherwise this returns null.
                return nameProvider.IsInside<DataTable>() ? nameProvider as IObjectWithWritableName : null;
            }
        }

        /// <summary>
        /// Without a referenced attribute, the type comes from looking up FullNameInScope, with
        /// functions excluded, in the enclosing table operation's scope. It is null when the lookup
        /// finds nothing.
        /// </summary>
        public AbstractType Type
        {
            get
            {
                if (Attribute != null)
                {
                    return Attribute.TypeForScope;
                }

                ITableOperation parent = this.FindParent<ITableOperation>();
                ScopeEntry tableEntry = parent.Object.Scope.Lookup(FullNameInScope, ScopeLookupKind.NotFunction);
                
                if (tableEntry != null)
                {
                    return tableEntry.Type;
                }
                
                return null;
            }
        }

        public override Icon Icon
        {
            get
            {
                // Uses the name provider's icon, or the default icon when there is no provider.
                return NameProvider != null ? NameProvider.Icon : base.Icon;
            }
        }

        /// <summary>
        /// Two references share a display parent when both resolve to the same local scope root
        /// operation.
        /// </summary>
        public bool SharesDisplayParentWith(AttributeReference other)
        {
            return GetLocalScopeRootOperation() == other.GetLocalScopeRootOperation();
        }

        public ITableOperation GetLocalScopeRootOperation()
        {
            var container = this.FindParent<ITableOperation>();

            return container.GetLocalScopeRootOperation();
        }

        /// <summary>
        /// Returns filter information only when the root operation is a CombineSources. It takes
        /// the first filter whose representative attribute has a left side whose text equals this
        /// reference's FullNameInScope.
        /// </summary>
        public Filter.FilterAttributeInformation GetExistingFilterInformation()
        {
            DataSetOperations.CombineSources combineSources = GetLocalScopeRootOperation() as DataSetOperations.CombineSources;

            if (combineSources == null)
                return null;

            return combineSources.Filters.Select(filter => filter.GetRepresentativeAttributeInformation()).FirstOrDefault(filterInfo => filterInfo != null && filterInfo.LeftSide.GetText() == FullNameInScope);
        }

        public override void OnAfterInit()
        {
            base.OnAfterInit();

            // A DisplayOrder still at its default means the reference has no place yet, so the
            // parent moves it to the end of the preview order.
            if (DisplayOrder == DisplayOrderDefaultValue)
            {
                var parent = this.FindParent<ITableOperation>();

                parent.MovePreviewAttributeLast(this);
            }
        }

        protected override void OnStartingToDelete()
        {
            // Must be called BEFORE OnAfterChildRemoved

            base.OnStartingToDelete();

            // Before removal, the parent moves this reference to the end of the preview order.
            var parent = this.FindParent<ITableOperation>();

            parent.MovePreviewAttributeLast(this);
        }

        public sealed override IComparer<AbstractObject> CustomViewCollectionOrder
        {
            get { return AttributeReferenceComparer.Instance; }
        }
        
        /// <summary>
        /// A change to DisplayOrder or IsVisible alters how the parent's children are ordered or
        /// shown. The parent's child view generation is raised and its consumer is notified, so
        /// that views are rebuilt.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(AttributeReference.DisplayOrderPropertyMetadata) || wasSet(AttributeReference.IsVisiblePropertyMetadata))
            {
                ITableOperation tableOperation = this.FindParent<ITableOperation>();
                tableOperation.Object.IncreaseChildCollectionsViewGeneration();

                tableOperation.NotifyConsumerOfViewUpdate(true);
            }
        }

        /// <summary>
        /// Finds the first filter on the enclosing CombineSources whose static filter information
        /// for the given entity succeeded. It returns null when there is none or when the root
        /// operation is not a CombineSources.
        /// </summary>
        public Filter.StaticFilterInformation GetExistingStaticFilterInformation(AbstractEntity entity)
        {
            DataSetOperations.CombineSources combineSources = GetLocalScopeRootOperation() as DataSetOperations.CombineSources;

            if(combineSources == null)
                return null;

            return combineSources.Filters.Select(filter => filter.GetStaticFilterInformation(entity)).FirstOrDefault(filterInfo => filterInfo != null && filterInfo.Success);
        }

        /// <summary>
        /// Matches a sort whose original attribute text equals FullNameInScope. Sorts with no
        /// original attribute are skipped.
        /// </summary>
        public AttributeSort GetExistingSortInformation()
        {
            DataSetOperations.CombineSources combineSources = GetLocalScopeRootOperation() as DataSetOperations.CombineSources;

            if (combineSources == null)
                return null;

            return combineSources.Sorts.FirstOrDefault(attrSort => attrSort.OriginalAttribute != null && attrSort.OriginalAttribute.GetText() == FullNameInScope);
        }
        
        /// <summary>
        /// Examples: "#2 " followed by the base text for a visible reference with order 2, and "#?
        /// [hidden] " followed by the base text for a hidden reference whose order is still the
        /// default.
        /// </summary>
        public override string ToString()
        {
            string displayOrderString = this.DisplayOrder == DisplayOrderDefaultValue ? "?" : DisplayOrder.ToString();
            string visibilityString = this.IsVisible ? "" : "[hidden] ";
            
            return "#" + displayOrderString + " " + visibilityString + base.ToString();
        }

        internal override bool IgnoreForDiff
        {
            get
            {
                // Match must already be set before this property is read.
                DebugExtensions.MustBeSet(Match);

                // A reference that exists only in the base eSpace is always ignored.
                if (Match.MatchType == MatchType.InBaseESpaceOnly) return true;
                // Even for the same kind of reference, some are placeholders for missing externals, so they are the same
                if (Match.MatchType != MatchType.NotInBaseESpace && !this.IsVisible && this.Attribute != null && Attribute.AsAbstractObject.Match.MatchType != MatchType.NotInBaseESpace) return true;

                return false;
            }
        }
    }
}
#endregion
