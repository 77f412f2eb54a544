using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
namespace ServiceStudio.Model;
public static partial class WebWidgets
{
    public sealed partial class ComboBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, WebWidgetInterfaces.IComboBox, ISubmittableWidget
    {
        /// <summary>
        /// Describes the legacy web drop-down widget kind: which properties it carries and which
        /// values it exposes to expressions.
        /// </summary>
        public sealed partial class Kind : AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<ComboBox.Kind>
        {
            /// <summary>
            /// Lists each property descriptor paired with its metadata. The sequence is lazy, so it
            /// is rebuilt on every enumeration. The yield order is the order in which properties
            /// are enumerated.
            /// </summary>
            internal protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyDescriptors
            {
                get
                {
                    // CustomStyle comes from AbstractWidget and not from ComboBox, so it is shared
                    // with other widgets.
                    yield return Pair.Create(
                        (PropertyDescriptor) AbstractWidget.CustomStylePropertyDescriptor,
                        AbstractWidget.CustomStylePropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.NamePropertyDescriptor,
                        ComboBox.NamePropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.VariablePropertyDescriptor,
                        ComboBox.VariablePropertyMetadata
                    );
                    // ParentEditRecord is declared on the parent-edit-record base. It sits between
                    // Variable and Mandatory so it is listed next to the binding it relates to.
                    yield return Pair.Create(
                        (PropertyDescriptor) AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor,
                        AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.MandatoryPropertyDescriptor,
                        ComboBox.MandatoryPropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.SourceRecordListPropertyDescriptor,
                        ComboBox.SourceRecordListPropertyMetadata
                    );
                    // The Source* properties make up the data source. They come in parent,
                    // attribute and record variants for both the displayed attribute and the
                    // identifier attribute.
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.SourceAttributeParentPropertyDescriptor,
                        ComboBox.SourceAttributeParentPropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.SourceAttributePropertyDescriptor,
                        ComboBox.SourceAttributePropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.SourceAttributeRecordPropertyDescriptor,
                        ComboBox.SourceAttributeRecordPropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.SourceIdentifierAttributeRecordPropertyDescriptor,
                        ComboBox.SourceIdentifierAttributeRecordPropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.SourceIdentifierAttributeParentPropertyDescriptor,
                        ComboBox.SourceIdentifierAttributeParentPropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.SourceIdentifierAttributePropertyDescriptor,
                        ComboBox.SourceIdentifierAttributePropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.SpecialVariablePropertyDescriptor,
                        ComboBox.SpecialVariablePropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.WidthPropertyDescriptor,
                        ComboBox.WidthPropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.MarginLeftPropertyDescriptor,
                        ComboBox.MarginLeftPropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.MarginTopPropertyDescriptor,
                        ComboBox.MarginTopPropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor,
                        AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor,
                        AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor,
                        AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata
                    );
                    // EffectiveWidth and EffectiveMarginLeft are listed after the raw Width and
                    // MarginLeft they correspond to.
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.EffectiveWidthPropertyDescriptor,
                        ComboBox.EffectiveWidthPropertyMetadata
                    );
                    yield return Pair.Create(
                        (PropertyDescriptor) ComboBox.EffectiveMarginLeftPropertyDescriptor,
                        ComboBox.EffectiveMarginLeftPropertyMetadata
                    );
                    // Nothing follows this, so any property added to the widget has to be yielded
                    // above.
                    yield break;
                }
            }

            /// <summary>
            /// Extends the base list with this widget's entries. Each triplet is a name, a flag and
            /// a type name.
            /// </summary>
            protected override IEnumerable<Triplet<string, bool, string>> ListExceededProperties
            {
                get
                {
                    // The base entries are yielded first so inherited entries keep their position
                    // ahead of the widget's own.
                    foreach(var triplet in base.ListExceededProperties)
                    {
                        yield return triplet;
                    }

                    // SourceRecordList and Id are the only entries here with the flag set to true.
                    // Every other entry uses false.
                    yield return Triplet.Create(ComboBox.SourceRecordListPropertyName, true, "Text");
                    yield return Triplet.Create(ComboBox.SourceAttributeParentPropertyName, false, "Text");
                    yield return Triplet.Create(ComboBox.SourceAttributePropertyName, false, "Text");
                    yield return Triplet.Create(ComboBox.SourceAttributeRecordPropertyName, false, "Text");
                    yield return Triplet.Create(ComboBox.SourceIdentifierAttributeRecordPropertyName, false, "Text");
                    yield return Triplet.Create(
                        ComboBox.SourceIdentifierAttributeParentPropertyName,
                        false,
                        "Text"
                    );
                    yield return Triplet.Create(ComboBox.SourceIdentifierAttributePropertyName, false, "Text");
                    yield return Triplet.Create(ComboBox.SpecialVariablePropertyName, false, "Text");
                    // Width, MarginLeft and MarginTop are typed CssSize, while their Effective
                    // counterparts are typed Text.
                    yield return Triplet.Create(ComboBox.WidthPropertyName, false, "CssSize");
                    yield return Triplet.Create(ComboBox.EffectiveWidthPropertyName, false, "Text");
                    yield return Triplet.Create(ComboBox.MarginLeftPropertyName, false, "CssSize");
                    yield return Triplet.Create(ComboBox.EffectiveMarginLeftPropertyName, false, "Text");
                    yield return Triplet.Create(ComboBox.MandatoryPropertyName, false, "Boolean");
                    yield return Triplet.Create(ComboBox.MarginTopPropertyName, false, "CssSize");
                    // SpecialListValue, Valid, ValidationMessage and Id are given as string
                    // literals because they have no property-name constant here. A renamed value
                    // must be updated by hand.
                    yield return Triplet.Create("SpecialListValue", false, "Text");
                    yield return Triplet.Create("Valid", false, "Boolean");
                    yield return Triplet.Create("ValidationMessage", false, "Text");
                    yield return Triplet.Create("Id", true, "Text");
                    yield break;
                }
            }
        }
    }
}
