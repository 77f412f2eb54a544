/*
 * Merges, refreshes and describes the list box's own layout properties: selection mode, width,
 * left and top margin, effective width, effective left margin and height. During a merge, each of
 * these seven is either added to the skipped set or copied from the matched foreign object with
 * SetReason.Merge. After a refresh, a change to any of the seven raises the preview generation of
 * the widget and of its referers. Descriptor lists are built lazily into static fields shared by
 * every instance, and scope lookups go through dedicated scope entry and cache objects.
 */
using System.Collections.Generic;
using ServiceStudio.Merge;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class ReferenceListBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, IListBox {
            /// <summary>
            /// Built on the first read of SpecificPropertyCollection and then reused. It holds six
            /// descriptors, and selection mode is not among them.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Inherited descriptors come first and this class's own follow, then
            /// CustomizePropertiesOrder reorders them once. The result is cached for all instances.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;

            /// <summary>
            /// The base merge runs first so inherited properties are settled before these. A
            /// property that Match says to skip is recorded in skippedProperties and left
            /// untouched, so the caller can see which values kept their local form.
            /// </summary>
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
	            base.MergeRegularProperties(skippedProperties);
                // The cast throws if the matched foreign object is not also a ReferenceListBox.
                var otherObject = (ReferenceListBox)Match.ForeignObject;

	            if (Match.SkipProperty(SelectionModePropertyMetadata))
	            {
		            skippedProperties.Add(SelectionModePropertyMetadata);
	            }
	            else
	            {
		            SetSelectionMode(otherObject.SelectionMode, SetReason.Merge);
	            }
	            if (Match.SkipProperty(WidthPropertyMetadata))
	            {
		            skippedProperties.Add(WidthPropertyMetadata);
	            }
	            else
	            {
		            SetWidth(otherObject.Width, SetReason.Merge);
	            }
	            if (Match.SkipProperty(MarginLeftPropertyMetadata))
	            {
		            skippedProperties.Add(MarginLeftPropertyMetadata);
	            }
	            else
	            {
		            SetMarginLeft(otherObject.MarginLeft, SetReason.Merge);
	            }
	            if (Match.SkipProperty(MarginTopPropertyMetadata))
	            {
		            skippedProperties.Add(MarginTopPropertyMetadata);
	            }
	            else
	            {
		            SetMarginTop(otherObject.MarginTop, SetReason.Merge);
	            }
	            if (Match.SkipProperty(EffectiveWidthPropertyMetadata))
	            {
		            skippedProperties.Add(EffectiveWidthPropertyMetadata);
	            }
	            else
	            {
		            SetEffectiveWidth(otherObject.EffectiveWidth, SetReason.Merge);
	            }
	            if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
	            {
		            skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
	            }
	            else
	            {
		            SetEffectiveMarginLeft(otherObject.EffectiveMarginLeft, SetReason.Merge);
	            }
	            if (Match.SkipProperty(HeightPropertyMetadata))
	            {
		            skippedProperties.Add(HeightPropertyMetadata);
	            }
	            else
	            {
		            SetHeight(otherObject.Height, SetReason.Merge);
	            }
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new ReferenceListBoxScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new ReferenceListBoxScopeCache(this);
            }

            protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // Only these seven properties trigger the preview bump here; changes to other
                // properties are left to the base refresh.
                if(wasSet(SelectionModePropertyMetadata) || wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata) || wasSet(HeightPropertyMetadata)) {
                    // The widget's own preview is bumped first, then that of the objects that
                    // refer to it, so both redraw with the new layout.
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection{
                get {
                    if (specificProperties == null) {
                        specificProperties = new List<IPropertyDescriptor>() { WidthPropertyDescriptor, MarginLeftPropertyDescriptor, MarginTopPropertyDescriptor, EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor, HeightPropertyDescriptor };
                    }
                    return specificProperties;
                }
            }
            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    // Locking on the type object makes concurrent first reads build the shared
                    // list only once.
                    lock (typeof(ReferenceListBox)) {
                        // Nothing else fills this list, so the combined collection ends up as the
                        // six specific descriptors in customized order.
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null) {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            // Reading SpecificPropertyCollection here may build that list inside
                            // this lock.
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Returns the style descriptor declared on the parent edit-record base class, not one
            /// of this class's own.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty() { return ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor; }
        }
    }
}
