/*
 * Builds static metadata tables for two web widget kinds as lazy iterators. The check box kind
 * lists pairs of a property descriptor and its metadata, plus triplets of a collection name, a
 * flag and a type name. The combo box kind lists collection metadata objects. Each table yields
 * its entries in a fixed order every time it is enumerated. Entries come from the widget's own
 * class and from its base widget classes. The three COP warnings disabled here are restored after
 * the namespace closes.
 */
#pragma warning disable COP4003
#pragma warning disable COP4070
#pragma warning disable COP4072
namespace ServiceStudio.Model
{
    using System.Linq;
    using BridaNia.Communication;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Plugins;
    using BridaNia.Model.Concurrency;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web.Widgets;
    using ServiceStudio.Serialization;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Telemetry;
    using ServiceStudio.Commands;
    using ServiceStudio.Undo;
    using ServiceStudio.Model.PropertyDescriptors;
    using System.Diagnostics.CodeAnalysis;

    public static partial class WebWidgets
    {
        public sealed partial class CheckBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, BridaNia.Model.UI.Web.Widgets.ICheckBoxWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ICheckBox
        {
            [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "All metadata descriptions need to be declared in the constructor")]
            public sealed partial class Kind
            {
                /// <summary>
                /// DebuggerHidden keeps the debugger from stepping into this iterator. It yields
                /// twelve descriptor and metadata pairs, mixing the check box's own properties with
                /// inherited ones in a fixed, unsorted order.
                /// </summary>
                [System.Diagnostics.DebuggerHidden]
                [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Legacy suppression...")]
                [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Can prevent the VM from running the Service Studio")]
                private static System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> __GetPropertyDescriptorsAndValues
                {
                    // As an iterator getter, this body runs only while the sequence is enumerated,
                    // not when the property is read. Each new enumeration starts again from the
                    // first entry.
                    get
                    {
                        // Custom style is declared on AbstractWidget rather than on the check box
                        // class. Each pair takes its descriptor and metadata from the same class,
                        // so the two halves stay matched.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        // Name, Variable and the margins below come from the check box's own
                        // static members.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.CheckBox.NamePropertyDescriptor, WebWidgets.CheckBox.NamePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.CheckBox.VariablePropertyDescriptor, WebWidgets.CheckBox.VariablePropertyMetadata);
                        // The parent edit record property is declared on the top-level base class.
                        // Listing it here places it between Variable and MarginLeft in this kind's
                        // order.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.CheckBox.MarginLeftPropertyDescriptor, WebWidgets.CheckBox.MarginLeftPropertyMetadata);
                        // Style, Visible and Enabled are also shared from the base class, so their
                        // metadata is the same object used by other widgets built on that base.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata);
                        // Width is yielded before MarginTop, and both come ahead of their
                        // effective counterparts.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.CheckBox.WidthPropertyDescriptor, WebWidgets.CheckBox.WidthPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.CheckBox.MarginTopPropertyDescriptor, WebWidgets.CheckBox.MarginTopPropertyMetadata);
                        // The effective width and effective left margin pairs end the sequence. A
                        // consumer that reads this list in order sees them last.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.CheckBox.EffectiveWidthPropertyDescriptor, WebWidgets.CheckBox.EffectiveWidthPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.CheckBox.EffectiveMarginLeftPropertyDescriptor, WebWidgets.CheckBox.EffectiveMarginLeftPropertyMetadata);
                    }
                }

                /// <summary>
                /// Collections are described here by plain triplets rather than metadata objects.
                /// Each triplet holds a name, a boolean flag and a type name.
                /// </summary>
                [System.Diagnostics.DebuggerHidden]
                [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Legacy suppression...")]
                [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Can prevent the VM from running the Service Studio")]
                private static System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> __GetCollectionNamesAndTypes
                {
                    // Like the property list, this is evaluated lazily and rebuilt on each
                    // enumeration.
                    get
                    {
                        // Valid is paired with the Boolean type name and a false flag.
                        yield return BridaNia.RuntimeCommon.Triplet.Create("Valid", false, "Boolean");
                        // ValidationMessage uses the Text type name with the flag false.
                        yield return BridaNia.RuntimeCommon.Triplet.Create("ValidationMessage", false, "Text");
                        // Id is the only triplet here with the flag set to true, and it also uses
                        // the Text type name.
                        yield return BridaNia.RuntimeCommon.Triplet.Create("Id", true, "Text");
                    }
                }
            }
        }
        public sealed partial class ComboBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, BridaNia.Model.UI.Web.Widgets.IComboBoxWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IComboBox
        {
            [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "All metadata descriptions need to be declared in the constructor")]
            public sealed partial class Kind
            {
                /// <summary>
                /// For the combo box, collections are returned as ready metadata objects, not as
                /// triplets. Three come from base classes and one from the combo box itself.
                /// </summary>
                [System.Diagnostics.DebuggerHidden]
                [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Legacy suppression...")]
                [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Can prevent the VM from running the Service Studio")]
                private static System.Collections.Generic.IEnumerable<CollectionMetadata> __GetCollections
                {
                    // The entries are yielded lazily in declaration order, from the most general
                    // base class down to the combo box.
                    get
                    {
                        // The metadata collection comes from AbstractNonReferenceWidget.
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        // Extended properties are shared from the top-level parent edit record
                        // base.
                        yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                        // OnChange comes from the validation base class that ComboBox derives
                        // from.
                        yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                        // The special list collection is the only entry declared on the combo box
                        // class itself.
                        yield return WebWidgets.ComboBox.SpecialListCollectionMetadata;
                    }
                }
            }
        }
    }
}
#pragma warning restore COP4003
#pragma warning restore COP4070
#pragma warning restore COP4072
