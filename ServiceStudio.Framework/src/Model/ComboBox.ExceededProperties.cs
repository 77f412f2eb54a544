/*
 * Supplies the combo box kind's list of property triplets, each pairing a property name with a
 * flag and a type name string. The getter is an iterator: it first passes through every triplet
 * from the base kind, then appends the combo box's own entries in a fixed order, so callers see
 * inherited entries before these. A separate private iterator for counter types and enum name
 * counters yields nothing.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
namespace ServiceStudio.Model;
public static partial class WebWidgets
{
    public sealed partial class ComboBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, WebWidgetInterfaces.IComboBox, ISubmittableWidget
    {
        public ComboBox()
        {
        }

        public sealed partial class Kind : AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<ComboBox.Kind>
        {

            /// <summary>
            /// Being an iterator, the body runs afresh on every enumeration, so the base list is
            /// re-read each time rather than cached.
            /// </summary>
            protected override IEnumerable<Triplet<string, bool, string>> ListExceededProperties
            {
                get
                {
                    foreach(var triplet in base.ListExceededProperties)
                    {
                        yield return triplet;
                    }

                    // Of the appended entries only this source record list and the final Id carry
                    // true as the flag; all the rest pass false.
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
                    // Size settings Width, MarginLeft and MarginTop are typed CssSize, while their
                    // Effective counterparts are typed Text.
                    yield return Triplet.Create(ComboBox.WidthPropertyName, false, "CssSize");
                    yield return Triplet.Create(ComboBox.EffectiveWidthPropertyName, false, "Text");
                    yield return Triplet.Create(ComboBox.MarginLeftPropertyName, false, "CssSize");
                    yield return Triplet.Create(ComboBox.EffectiveMarginLeftPropertyName, false, "Text");
                    yield return Triplet.Create(ComboBox.MandatoryPropertyName, false, "Boolean");
                    yield return Triplet.Create(ComboBox.MarginTopPropertyName, false, "CssSize");
                    // The last four names are string literals rather than ComboBox name constants;
                    // SpecialListValue is also exposed as a Text runtime property by the scope
                    // entry.
                    yield return Triplet.Create("SpecialListValue", false, "Text");
                    yield return Triplet.Create("Valid", false, "Boolean");
                    yield return Triplet.Create("ValidationMessage", false, "Text");
                    yield return Triplet.Create("Id", true, "Text");
                    yield break;
                }
            }

            /// <summary>
            /// Ends at once, so enumerating it produces an empty sequence of counter type pairs.
            /// </summary>
            [System.Diagnostics.DebuggerHidden]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Legacy suppression...")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Can prevent the VM from running the Service Studio")]
            private static System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<CounterType, int>> __GetCounterTypesAndEnumNameCounters
            {
                get
                {
                    yield break;
                }
            }
        }
    }
}
