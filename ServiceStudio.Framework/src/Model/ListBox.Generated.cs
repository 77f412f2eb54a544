/*
 * Describes the ListBox widget kind to the model: the editable properties it exposes, in order,
 * each with its metadata; the runtime properties it publishes as name, flag and type-name
 * triplets; the child collections it owns; and its icon. Each getter is an iterator, so its
 * sequence is produced lazily and afresh on every enumeration rather than stored. The static
 * constructor loads the icon once, before Kind is first used. The three warnings disabled here
 * stay off for the whole file and are restored after the namespace closes.
 */
#pragma warning disable 436 // Type conflicts with imported type
#pragma warning disable 108 // Member hides a member in base class
#pragma warning disable 618 // Type or member is obsolete
namespace ServiceStudio.Model {
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Serialization;
    using Dependency = System.Tuple<ServiceStudio.Serialization.ISSSerializable, object>;

    public static partial class WebWidgets {

        /// <summary>
        /// ListBox widget
        ///
        /// Represents a Listbox for the UI framework where it is possible to select options.
        /// The Source of the listbox is provided by a RecordList.
        /// </summary>
        public sealed partial class ListBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, IListBox {
            public sealed partial class Kind : AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<Kind> {
                /*<AutoRegisteredKindConversions>*/
                /*</AutoRegisteredKindConversions>*/
                /*<RegisteredAggregateInfoComponents apply="false">*/
                /*</RegisteredAggregateInfoComponents>*/
                /*<RegisteredInfoComponentAggregateInputConversions apply="false">*/
                /*</RegisteredInfoComponentAggregateInputConversions>*/
                /*<RegisteredElements apply="false">*/
                /*</RegisteredElements>*/

                public override System.Collections.Generic.IEnumerable<global::BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    // Yields one descriptor/metadata pair per property, so adding, removing or
                    // reordering a line changes the sequence every caller of Properties receives.
                    // Descriptors qualified with a base class come from that class; unqualified
                    // ones resolve through Kind, the enclosing ListBox and their bases.
                    get {
                        ///<Properties1 apply="false">
                        ///</Properties1>
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        // Name follows the custom style inherited from AbstractWidget and precedes
                        // the parent edit record.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata);
                        // SourceRecordList is the expression from which the scope entry in
                        // ListBox.ScopeAndConversions.cs derives the type of the List runtime
                        // property.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SourceRecordListPropertyDescriptor, SourceRecordListPropertyMetadata);
                        // Source and selection are each described by a parent/attribute pair of
                        // descriptors, with SelectionMode placed between the two groups.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SourceAttributeParentPropertyDescriptor, SourceAttributeParentPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SourceAttributePropertyDescriptor, SourceAttributePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SelectionModePropertyDescriptor, SelectionModePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SelectionAttributeParentPropertyDescriptor, SelectionAttributeParentPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SelectionAttributePropertyDescriptor, SelectionAttributePropertyMetadata);
                        // Width, Height and the two margins are the layout descriptors owned by
                        // this widget, listed before the inherited style and state flags.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(HeightPropertyDescriptor, HeightPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        // Style, Visible and Enabled are taken from
                        // AbstractTopLevelWidgetWithParentEditRecord rather than declared on
                        // ListBox.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor, AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata);
                        // The effective width and left margin close the sequence; they are
                        // descriptors distinct from Width and MarginLeft above.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                        ///<Properties2 apply="false">
                        ///</Properties2>
                    }
                }

                /*<Properties3>*/
                /*</Properties3>*/

                public override System.Collections.Generic.IEnumerable<global::BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    // Each triplet holds a runtime property name, a boolean flag and the name of
                    // its data type; for example List is a RecordList with the flag false.
                    get {
                        ///<RuntimeProperties1 apply="false">
                        ///</RuntimeProperties1>
                        yield return global::BridaNia.RuntimeCommon.Triplet.Create("List", false, "RecordList");
                        // Valid is typed Boolean and ValidationMessage Text, both with the flag
                        // false.
                        yield return global::BridaNia.RuntimeCommon.Triplet.Create("Valid", false, "Boolean");
                        yield return global::BridaNia.RuntimeCommon.Triplet.Create("ValidationMessage", false, "Text");
                        // Id is the only entry in this sequence whose flag is true.
                        yield return global::BridaNia.RuntimeCommon.Triplet.Create("Id", true, "Text");
                        ///<RuntimeProperties2 apply="true">
                        ///</RuntimeProperties2>
                    }
                }

                /// <summary>
                /// Lists the child collections a ListBox carries, each described by the
                /// CollectionMetadata of the base class that declares it.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
                    get {
                        ///<ChildrenProperties1 apply="false">
                        ///</ChildrenProperties1>
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                        // OnChange comes from the validation base class, so a ListBox has an
                        // on-change collection next to its metadata and extended properties
                        // collections.
                        yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                        ///<ChildrenProperties2 apply="false">
                        ///</ChildrenProperties2>
                    }
                }

                /// <summary>
                /// A static constructor runs once, before Kind is first accessed, so _icon is
                /// assigned before any member of Kind is used.
                /// </summary>
                static Kind() {
                    // The argument is an image path under ServiceStudio.Framework/Images, which
                    // ModelExtensions.ToIcon turns into the stored icon value.
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ListBox.ico");
                }
                /*<&Kind>*/
            } // End of the Kind class

            /*<&ListBox>*/
        }
    }
}
#pragma warning restore 436
#pragma warning restore 108
#pragma warning restore 618
