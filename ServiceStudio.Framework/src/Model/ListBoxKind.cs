/*
 * Publishes what the list box kind exposes to the designer model: an ordered table pairing each
 * property descriptor with its metadata, the outputs a list box writes, and the child collections
 * it owns. All three members are iterators with no stored state, so every enumeration rebuilds the
 * same sequence in the same order and callers may enumerate them as often as they like.
 * Descriptors come partly from ListBox itself and partly from its base widget classes, and each is
 * paired with the metadata declared beside it on the same class.
 */
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Model.Expressions;
using BridaNia.Model.UI;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace ServiceStudio.Model{
public static partial class WebWidgets {

public sealed partial class ListBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, Interfaces.ISubmittableWidget, Interfaces.IWidgetWithDataSource, Interfaces.WebWidgetInterfaces.IListBox, PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor {

    
    public sealed partial class Kind : AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<ListBox.Kind> {

        /// <summary>
        /// Yields eighteen descriptor/metadata pairs; because this is an iterator, a consumer that
        /// needs the count or indexed access must materialize the sequence first.
        /// </summary>
        internal static IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor,PropertyMetadata>> PropertiesMetadata {
            get {
                // Custom style comes from the root widget class and is yielded first, ahead of the
                // name.
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ListBox.NamePropertyDescriptor, ListBox.NamePropertyMetadata);
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata);
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ListBox.SourceRecordListPropertyDescriptor, ListBox.SourceRecordListPropertyMetadata);
                // Each attribute-parent pair is yielded directly before the attribute it belongs
                // to, here for the source attribute and below for the selection attribute.
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ListBox.SourceAttributeParentPropertyDescriptor, ListBox.SourceAttributeParentPropertyMetadata);
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ListBox.SourceAttributePropertyDescriptor, ListBox.SourceAttributePropertyMetadata);
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ListBox.SelectionModePropertyDescriptor, ListBox.SelectionModePropertyMetadata);
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ListBox.SelectionAttributeParentPropertyDescriptor, ListBox.SelectionAttributeParentPropertyMetadata);
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ListBox.SelectionAttributePropertyDescriptor, ListBox.SelectionAttributePropertyMetadata);
                // Width, height and the two margins are the plain layout values; the effective
                // width and effective margin-left pairs come last, after style, visible and
                // enabled.
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ListBox.WidthPropertyDescriptor, ListBox.WidthPropertyMetadata);
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ListBox.HeightPropertyDescriptor, ListBox.HeightPropertyMetadata);
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ListBox.MarginLeftPropertyDescriptor, ListBox.MarginLeftPropertyMetadata);
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ListBox.MarginTopPropertyDescriptor, ListBox.MarginTopPropertyMetadata);
                // Style, visible and enabled are inherited from the parent-edit-record base class
                // rather than declared on ListBox.
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata);
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata);
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata);
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ListBox.EffectiveWidthPropertyDescriptor, ListBox.EffectiveWidthPropertyMetadata);
                yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ListBox.EffectiveMarginLeftPropertyDescriptor, ListBox.EffectiveMarginLeftPropertyMetadata);
            }
        }

        /// <summary>
        /// Unlike the static members around it, this is an instance property, yet its four triplets
        /// are constant: an output name, a flag, and the output's type name given as text.
        /// </summary>
        public IEnumerable<Triplet<string, bool, string>> WriteOnlyOutputs {get
 {
                yield return Triplet.Create("List", false, "RecordList");
                yield return Triplet.Create("Valid", false, "Boolean");
                yield return Triplet.Create("ValidationMessage", false, "Text");
                // Id is the only output whose flag is true; the other three carry false.
                yield return Triplet.Create("Id", true, "Text");
            }}

        /// <summary>
        /// Yields three collection metadata entries, each taken from a different base class level.
        /// </summary>
        internal static IEnumerable<CollectionMetadata> ChildRelatedWidgetsCollectionMetadata {
            get {
                yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                // OnChange is the only entry that comes from the validation-level base class,
                // which is the class ListBox derives from directly.
                yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
            }
        }

    }

    private partial class ListBoxScopeEntry : AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeEntry {


    }

}

}
}
