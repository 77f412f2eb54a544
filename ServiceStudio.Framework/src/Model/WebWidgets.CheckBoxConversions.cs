/*
 * Declares the two kind conversions between a check box and a reference check box, one for each
 * direction. Each conversion reports its source and target kinds as the shared Instance of the
 * matching generic kind wrapper. The check box side always uses the
 * top-level-widget-with-edit-record-and-validation kind, and the reference side uses its reference
 * counterpart.
 */
using ServiceStudio.Import;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public partial class CheckBox {
            /// <summary>
            /// Turns a check box into a reference check box. The referenceable-to-reference base
            /// supplies whatever the conversion does beyond naming the two kinds.
            /// </summary>
            public sealed class FromCheckBoxToReferenceCheckBoxConversion : FromReferenceableElementToReferenceElementConversion<FromCheckBoxToReferenceCheckBoxConversion> {
                public override AbstractObjectKind SourceKind {
                    get {
                        return AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<WebWidgets.CheckBox.Kind>.Instance;

                    }
                }

                public override AbstractObjectKind TargetKind {
                    get {
                        return AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<WebWidgets.ReferenceCheckBox.Kind>.Instance;
                    }
                }
            }

            /// <summary>
            /// Turns a reference check box back into a check box. It swaps the forward conversion's
            /// kinds but derives from a different base, the auto-registry one, so the two
            /// directions need not behave alike.
            /// </summary>
            public sealed class FromReferenceCheckBoxToCheckBoxConversion : AutoRegistryKindConversion<FromReferenceCheckBoxToCheckBoxConversion> {
                public override AbstractObjectKind SourceKind {
                    get {
                        return ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<WebWidgets.ReferenceCheckBox.Kind>.Instance;
                    }
                }

                public override AbstractObjectKind TargetKind {
                    get {
                        return ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<WebWidgets.CheckBox.Kind>.Instance;
                    }
                }
            }
        }
    }
}
