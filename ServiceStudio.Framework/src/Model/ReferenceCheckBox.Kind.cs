/*
 * Defines the fixed metadata for the check box widget that is a reference top-level widget inside
 * a parent edit record and takes part in validation. The metadata covers its tag name, display and
 * documentation names, help identifiers and software unit class. Three factory methods build a
 * ReferenceCheckBox: two from an ObjectKey, one inside a given parent. Children declares a single
 * child collection, the extended properties collection shared through the parent-edit-record
 * widget base.
 */
namespace ServiceStudio.Model {
    using System.Collections.Generic;
    using System.Linq;
    using C5;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;

    using Enumerations = BridaNia.Model.Implementation.Enumerations;

    public static partial class WebWidgets {

        public sealed partial class ReferenceCheckBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ICheckBox {

            public new sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<ReferenceCheckBox.Kind> {

                /// <summary>
                /// Each name here is a fixed literal, and the three differ: the tag name is
                /// "WebWidgets.ReferenceCheckBox", the display name is "Check Box" and the
                /// documentation name is "CheckBox".
                /// </summary>
                public override string TagName {
                    get { return "WebWidgets.ReferenceCheckBox"; }
                }

                public override string DisplayName {
                    get { return "Check Box"; }
                }

                public override Icon Icon {
                    get { return _icon; }
                }

                /// <summary>
                /// The loader path and the merge path both use the key-based constructor, so an
                /// instance loaded from storage and one created during a merge start out the same
                /// way.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ReferenceCheckBox(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ReferenceCheckBox(key);
                }

                /// <summary>
                /// Unlike the key-based factories, this one uses the parent-based constructor and
                /// returns the instance as the top-level widget base type.
                /// </summary>
                public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent) {
                    return new ReferenceCheckBox(parent);
                }

                /// <summary>
                /// Reports true, so this widget is treated as wrapped in an Ajax span.
                /// </summary>
                public override bool EnclosedInAjaxSpan {
                    get { return true; }
                }

                public override int PropertyHelpId {
                    get { return 4026; }
                }

                public override int HelpId {
                    get { return 17075; }
                }

                public override bool IsSoftwareUnit {
                    get { return true; }
                }

                public override string DocName {
                    get { return "CheckBox"; }
                }

                public override SoftwareUnitClass SoftwareUnitClass {
                    get { return SoftwareUnitClass.WebWidgets_ReferenceCheckBox; }
                }

                /// <summary>
                /// The iterator yields exactly one collection and then stops, and it runs again
                /// from the start on every enumeration.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                        yield break;
                    }
                }

            }

            #region Model properties


            #endregion

        }
    }
}
