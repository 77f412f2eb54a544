/*
 * Defines the ComboBox widget's kind, plus a pair of kind conversions and a scope cache. The kind
 * reports fixed identity values: tag name, display name, help ids, documentation name and software
 * unit class. It builds ComboBox objects in three ways: from a key on load, from a key on merge,
 * or inside a parent. It also lists the widget's design-time properties, runtime properties and
 * child collections, and picks Variable as the default property. The two conversions are mirror
 * images that link this kind to the ReferenceComboBox kind. Both reach each kind through the
 * static Instance of the generic base closed over that kind.
 */
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using BridaNia.RuntimeCommon;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using System;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// Combo widget.
        /// </summary>
        public sealed partial class ComboBox
        {
            /// <summary>
            /// Kind class - serves as a type for instances of this class
            /// </summary>
            public new sealed partial class Kind : AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<WebWidgets.ComboBox.Kind>
            {
                /// <summary>
                /// Set once in the static constructor and shared by every reader of the Icon
                /// property.
                /// </summary>
                private static readonly Icon _icon;
                #region Object Kind interface members

                /// <inheritdoc />
                public override string TagName
                {
                    get
                    {
                        // A fixed tag string that names this kind; it is not derived from the type
                        // name, so renaming the class leaves it unchanged.
                        return "WebWidgets.ComboBox";
                    }
                }

                /// <inheritdoc />
                public override string DisplayName
                {
                    get
                    {
                        return "Combo Box";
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
                /// Used when a stored ComboBox is loaded; the key becomes the new object's
                /// identity.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ComboBox(key);
                }

                /// <summary>
                /// Same construction as the loading path; only the caller's context differs.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ComboBox(key);
                }

                #endregion

                #region Widget Kind interface members

                public override WebWidgets.AbstractTopLevelWidget CreateInstanceInParent(IParent<WebWidgets.AbstractTopLevelWidget> parent)
                {
                    // Builds a new ComboBox inside the given parent, passing null as the
                    // constructor's second argument, and returns it typed as
                    // AbstractTopLevelWidget.
                    return new WebWidgets.ComboBox(parent, null);
                }

                /// <inheritdoc />
                public override bool EnclosedInAjaxSpan
                {
                    get
                    {
                        // Always true for this kind, unlike the CheckBox kind, which does not
                        // override this property.
                        return true;
                    }
                }

                #endregion

                #region MSDN help docs

                /// <inheritdoc />
                public override int PropertyHelpId
                {
                    get
                    {
                        // A fixed id for property help; keep it paired with HelpId below.
                        return 4027;
                    }
                }

                /// <inheritdoc />
                public override int HelpId
                {
                    get
                    {
                        // A fixed help id for the widget itself, separate from the property help
                        // id above.
                        return 17076;
                    }
                }

                #endregion

                #region Software Unit related members

                /// <inheritdoc />
                public override bool IsSoftwareUnit
                {
                    get
                    {
                        // Marks ComboBox as a software unit; DocName and SoftwareUnitClass below
                        // give its name and class.
                        return true;
                    }
                }

                /// <inheritdoc />
                public override string DocName
                {
                    get
                    {
                        return "ComboBox";
                    }
                }

                #endregion

                #region Metadata and Properties

                public sealed override PropertyDescriptor DefaultPropertyForKind
                {
                    // Sealed, so no derived kind can swap the default away from the Variable
                    // descriptor.
                    get { return WebWidgets.ComboBox.VariablePropertyDescriptor; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.ComboBox;
                    }
                }

                /// <inheritdoc />
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Yields descriptor and metadata pairs in a fixed order. ComboBox's own
                        // pairs are mixed with ParentEditRecord, Style, Visible and Enabled, which
                        // come from AbstractTopLevelWidgetWithParentEditRecord. The source
                        // attribute and the source identifier attribute each take three pairs, for
                        // parent, attribute and record. The two Effective entries come last, after
                        // the Width and MarginLeft entries they share names with.
                        yield return Pair.Create(WebWidgets.ComboBox.CustomStylePropertyDescriptor, WebWidgets.ComboBox.CustomStylePropertyMetadata);
                        yield return Pair.Create(WebWidgets.ComboBox.NamePropertyDescriptor, WebWidgets.ComboBox.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.ComboBox.VariablePropertyDescriptor, WebWidgets.ComboBox.VariablePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ParentEditRecordPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.ComboBox.MandatoryPropertyDescriptor, WebWidgets.ComboBox.MandatoryPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.ComboBox.SourceRecordListPropertyDescriptor, WebWidgets.ComboBox.SourceRecordListPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.ComboBox.SourceAttributeParentPropertyDescriptor, WebWidgets.ComboBox.SourceAttributeParentPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.ComboBox.SourceAttributePropertyDescriptor, WebWidgets.ComboBox.SourceAttributePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.ComboBox.SourceAttributeRecordPropertyDescriptor, WebWidgets.ComboBox.SourceAttributeRecordPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.ComboBox.SourceIdentifierAttributeRecordPropertyDescriptor, WebWidgets.ComboBox.SourceIdentifierAttributeRecordPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.ComboBox.SourceIdentifierAttributeParentPropertyDescriptor, WebWidgets.ComboBox.SourceIdentifierAttributeParentPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.ComboBox.SourceIdentifierAttributePropertyDescriptor, WebWidgets.ComboBox.SourceIdentifierAttributePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.ComboBox.SpecialVariablePropertyDescriptor, WebWidgets.ComboBox.SpecialVariablePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.ComboBox.WidthPropertyDescriptor, WebWidgets.ComboBox.WidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.ComboBox.MarginLeftPropertyDescriptor, WebWidgets.ComboBox.MarginLeftPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.ComboBox.MarginTopPropertyDescriptor, WebWidgets.ComboBox.MarginTopPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.StylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor, WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyMetadata);
                        yield return Pair.Create(WebWidgets.ComboBox.EffectiveWidthPropertyDescriptor, WebWidgets.ComboBox.EffectiveWidthPropertyMetadata);
                        yield return Pair.Create(WebWidgets.ComboBox.EffectiveMarginLeftPropertyDescriptor, WebWidgets.ComboBox.EffectiveMarginLeftPropertyMetadata);
                    }
                }

                /// <inheritdoc />
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // Compared with CheckBox, this list adds SpecialListValue and leaves out
                        // Checked. Id is the only entry whose flag is true.
                        yield return Triplet.Create("SpecialListValue", false, "Text");
                        yield return Triplet.Create("Valid", false, "Boolean");
                        yield return Triplet.Create("ValidationMessage", false, "Text");
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }

                /// <inheritdoc />
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Same first three collections as CheckBox, plus SpecialList, which
                        // belongs only to ComboBox.
                        yield return WebWidgets.ComboBox.MetadataCollectionMetadata;
                        yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                        yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                        yield return WebWidgets.ComboBox.SpecialListCollectionMetadata;
                    }
                }

                #endregion

                /// <summary>
                /// static constructor that initializes the fields - ObjectKind implementations
                /// are Singletons so there is only one instance of this per loaded assembly.
                /// </summary>
                static Kind()
                {
                    // Runs once, before first use of the type, and loads the icon from the image
                    // path through ToIcon.
                    _icon = "ServiceStudio.Framework/Images/ComboBox.ico".ToIcon();
                }

            }
            /// <summary>
            /// Conversion from <see cref="WebWidgets.ComboBox.Kind"/> instances to <see cref="WebWidgets.ReferenceComboBox.Kind"/> instances
            /// </summary>
            public sealed class FromComboBoxToReferenceComboBoxConversion : FromReferenceableElementToReferenceElementConversion<WebWidgets.ComboBox.FromComboBoxToReferenceComboBoxConversion>
            {

                public override AbstractObjectKind SourceKind
                {
                    // The ComboBox kind instance, taken from the generic base closed over
                    // ComboBox.Kind; this conversion turns ComboBox kinds into ReferenceComboBox
                    // kinds.
                    get { return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<WebWidgets.ComboBox.Kind>.Instance; }
                }


                public override AbstractObjectKind TargetKind
                {
                    // The ReferenceComboBox kind instance, taken from the reference generic base.
                    // The mirror conversion below swaps this value with the source.
                    get { return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<WebWidgets.ReferenceComboBox.Kind>.Instance; }
                }
            }

            /// <summary>
            /// Conversion from <see cref="WebWidgets.ReferenceComboBox.Kind"/> instances to <see cref="WebWidgets.ComboBox.Kind"/> instances
            /// </summary>
            public sealed class FromReferenceComboBoxToComboBoxConversion : AutoRegistryKindConversion<WebWidgets.ComboBox.FromReferenceComboBoxToComboBoxConversion>
            {

                public override AbstractObjectKind SourceKind
                {
                    // Exactly the opposite source and target of the conversion above. If either
                    // conversion's kinds change, change the other too, so the two stay inverse.
                    get { return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<WebWidgets.ReferenceComboBox.Kind>.Instance; }
                }


                public override AbstractObjectKind TargetKind
                {
                    // Targets the same ComboBox kind instance that the conversion above uses as
                    // its source.
                    get { return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<WebWidgets.ComboBox.Kind>.Instance; }
                }
            }

            private partial class ComboBoxScopeCache : WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeCache
            {
                private WebWidgets.ComboBox Owner
                {
                    // Casts the base's owner field to ComboBox. A null owner gives null, and an
                    // owner of any other type throws InvalidCastException.
                    get { return (WebWidgets.ComboBox)owner; }
                }
            }
        }
    }
}
