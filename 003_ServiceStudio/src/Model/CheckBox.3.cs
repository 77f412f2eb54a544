using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class CheckBox
        {
            /// <summary>
            /// Kind class - serves as a type for instances of this class
            /// </summary>
            public new sealed partial class Kind : AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<WebWidgets.CheckBox.Kind>
            {
                #region Object Kind interface members

                /// <summary>
                /// Serialized tag that identifies this kind in stored models. Renaming it would
                /// stop existing check boxes from loading as this kind.
                /// </summary>
                public override string TagName
                {
                    get
                    {
                        return "WebWidgets.CheckBox";
                    }
                }

                /// <inheritdoc />
                public override string DisplayName
                {
                    get
                    {
                        return "Check Box";
                    }
                }

                /// <inheritdoc />
                public override Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                /// <summary>
                /// Builds an empty check box for an element that the loader is reading by key. Its
                /// properties are filled in by the loader afterwards.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new CheckBox(key);
                }

                /// <summary>
                /// Builds the check box under the given key when a merge brings the element in.
                /// This mirrors the loader path so both paths yield the same type.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new CheckBox(key);
                }

                #endregion

                #region Widget Kind interface members

                /// <summary>
                /// Creates a new check box attached to the given parent, as when the widget is
                /// dropped into a screen.
                /// </summary>
                public override WebWidgets.AbstractTopLevelWidget CreateInstanceInParent(IParent<WebWidgets.AbstractTopLevelWidget> parent)
                {
                    return new WebWidgets.CheckBox(parent);
                }

                /// <inheritdoc />
                public override bool EnclosedInAjaxSpan
                {
                    get
                    {
                        return true;
                    }
                }

                #endregion

                #region MSDN help docs

                /// <summary>
                /// The help Id for the Properties pane.
                /// </summary>
                public override int PropertyHelpId
                {
                    get
                    {
                        return 4029;
                    }
                }

                /// <summary>
                /// The help Id for the Toolbox pane.
                /// </summary>
                public override int HelpId
                {
                    get
                    {
                        return 17077;
                    }
                }

                #endregion

                #region Software Unit related members

                /// <inheritdoc />
                public override bool IsSoftwareUnit
                {
                    get
                    {
                        return true;
                    }
                }

                /// <inheritdoc />
                public override string DocName
                {
                    get
                    {
                        return "CheckBox";
                    }
                }

                #endregion

                #region Metadata and Properties

                /// <summary>
                /// Names the Variable property as the one to focus for this kind. It is sealed, so
                /// derived kinds cannot pick another default.
                /// </summary>
                public sealed override PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind
                {
                    get { return WebWidgets.CheckBox.VariablePropertyDescriptor; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.CheckBox;
                    }
                }

                /// <inheritdoc />
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    // Order here is the order the properties are listed for the widget. Name and
                    // Variable come first, and Enabled is last.
                    get
                    {
                        yield return Pair.Create(WebWidgets.CheckBox.NamePropertyDescriptor, WebWidgets.CheckBox.NamePropertyMetadata);
                        yield return Pair.Create(WebWidgets.CheckBox.VariablePropertyDescriptor, WebWidgets.CheckBox.VariablePropertyMetadata);
                        yield return Pair.Create(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata);
                        yield return Pair.Create(WebWidgets.CheckBox.TypePropertyDescriptor, WebWidgets.CheckBox.TypePropertyMetadata);
                        yield return Pair.Create(WebWidgets.CheckBox.LayoutPropertyDescriptor, WebWidgets.CheckBox.LayoutPropertyMetadata);
                        yield return Pair.Create(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata);
                        yield return Pair.Create(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata);
                        yield return Pair.Create(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata);
                    }
                }

                /// <inheritdoc />
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    // Each entry holds a runtime name, a flag and a data type name. Id and Checked
                    // are flagged true and the two validation entries false. Checked exists only
                    // on the check box, not the combo box.
                    get
                    {
                        yield return Triplet.Create("Valid", false, "Boolean");
                        yield return Triplet.Create("ValidationMessage", false, "Text");
                        yield return Triplet.Create("Id", true, "Text");
                        yield return Triplet.Create("Checked", true, "Boolean");
                    }
                }

                /// <inheritdoc />
                public override IEnumerable<CollectionMetadata> Children
                {
                    // Child collections owned by a check box: metadata, extended properties and
                    // the OnChange handlers inherited from the validation base.
                    get
                    {
                        yield return WebWidgets.CheckBox.MetadataCollectionMetadata;
                        yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                        yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    }
                }

                #endregion

                /// <summary>
                /// Loads the icon once per process when the kind is first used, so the Icon getter
                /// just returns the cached value.
                /// </summary>
                static Kind()
                {
                    _icon = "ServiceStudio.Framework/Images/CheckBox.ico".ToIcon();
                }
            }
        }
    }
}
