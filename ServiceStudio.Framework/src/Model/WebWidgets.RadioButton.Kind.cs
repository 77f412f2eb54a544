/*
 * Declares which editable properties and which collections the RadioButton widget kind exposes, as
 * two lazily built sequences of static fields. The properties come from three places: the shared
 * custom style pair on AbstractWidget, four pairs owned by the parent-edit-record base class, and
 * eight declared on RadioButton itself, interleaved in a fixed order. The collections add the
 * common metadata collection, the base class's extended properties and the button's own OnChange
 * collection. Neither override holds state; each only yields existing static members when
 * enumerated.
 */
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System.Collections.Generic;
using System.ComponentModel;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class RadioButton : AbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.ISubmittableWidget
		{
			public sealed new partial class Kind : AbstractTopLevelWidgetWithParentEditRecordKind<WebWidgets.RadioButton.Kind>
			{
				/// <summary>
				/// Yields thirteen pairs, each matching a property descriptor with the metadata
				/// field for the same property name. As an iterator, the body runs again on every
				/// enumeration and calls Pair.Create anew, so every consumer sees the pairs in
				/// exactly the order listed here.
				/// </summary>
				protected override global::System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> CreatePropertyDescriptors() {
					// This is the same custom style pair that the PlaceholderArgument kind lists
					// first, taken from AbstractWidget rather than declared again.
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.RadioButton.NamePropertyDescriptor, WebWidgets.RadioButton.NamePropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.RadioButton.VariablePropertyDescriptor, WebWidgets.RadioButton.VariablePropertyMetadata);
					// ParentEditRecord, and later Style, Visible and Enabled, are static members
					// of AbstractTopLevelWidgetWithParentEditRecord, so changing those fields
					// there also changes this list. The RadioButton-specific pairs sit between and
					// after them.
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.RadioButton.SelectedValuePropertyDescriptor, WebWidgets.RadioButton.SelectedValuePropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.RadioButton.MarginLeftPropertyDescriptor, WebWidgets.RadioButton.MarginLeftPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata);
					// Inserting or removing a pair anywhere in this list shifts the position of
					// every later pair in the sequence.
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.RadioButton.WidthPropertyDescriptor, WebWidgets.RadioButton.WidthPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.RadioButton.MarginTopPropertyDescriptor, WebWidgets.RadioButton.MarginTopPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.RadioButton.EffectiveWidthPropertyDescriptor, WebWidgets.RadioButton.EffectiveWidthPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.RadioButton.EffectiveMarginLeftPropertyDescriptor, WebWidgets.RadioButton.EffectiveMarginLeftPropertyMetadata);
				}

				/// <summary>
				/// Yields three entries in order: the metadata collection from
				/// AbstractNonReferenceWidget, the extended properties collection from the
				/// parent-edit-record base class, and OnChange, the only collection declared on
				/// RadioButton.
				/// </summary>
				protected override global::System.Collections.Generic.IEnumerable<CollectionMetadata> CreateCollectionsMetadata() {
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield return WebWidgets.RadioButton.OnChangeCollectionMetadata;
				}
			}
		}
	}
}
