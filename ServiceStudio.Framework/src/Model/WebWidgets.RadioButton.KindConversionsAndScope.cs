/*
 * Describes how the model treats a radio button widget. The nested Kind gives its tag name,
 * display name, icon, help ids, an ordered list of editable properties with their metadata, one
 * runtime property and three child collections. Kind also builds RadioButton instances when
 * loading, merging or adding to a parent. Two conversion classes pair the radio button kind with
 * the reference radio button kind, one for each direction, each naming a source kind and a target
 * kind. Two private scope classes extend the parent-edit-record scope cache and entry, adding only
 * a typed Owner accessor.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using Enumerations = BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI;
using BridaNia.Model;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public sealed partial class RadioButton : AbstractTopLevelWidgetWithParentEditRecord, IRadioButtonWidget
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
            public sealed new partial class Kind : AbstractTopLevelWidgetWithParentEditRecordKind<RadioButton.Kind>
            {
                /// <summary>
                /// Read-only icon shared by every Kind instance and set once by the static
                /// constructor, so the image resource is read a single time.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName
                {
                    get
                    {
                        // Fixed string that is the same as DocName below except for the leading
                        // WebWidgets. part.
                        return "WebWidgets.RadioButton";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "Radio Button";
                    }
                }

                /// <summary>
                /// Runs once, before any member of Kind is first used, so _icon is filled before
                /// the Icon getter can read it.
                /// </summary>
                static Kind()
                {
                    _icon = "ServiceStudio.Framework/Images/RadioButton.ico".ToIcon();
                }

                public override Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                /// <summary>
                /// Fixed true for this kind.
                /// </summary>
                public override bool IsAdvanced
                {
                    get { return true; }
                }

                /// <summary>
                /// Loading and merging both rebuild the widget from an existing key, so both
                /// factories build the same object.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new RadioButton(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    // Same construction as the loader path; no parent is given here.
                    return new RadioButton(key);
                }

                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    // Builds a new widget inside the given parent rather than from a key, passing
                    // null as the constructor's second argument.
                    return new RadioButton(parent, null);
                }

                /// <summary>
                /// Fixed true for every radio button.
                /// </summary>
                public override bool EnclosedInAjaxSpan
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// Fixed help id for the property panel, separate from HelpId below.
                /// </summary>
                public override int PropertyHelpId
                {
                    get
                    {
                        return 4045;
                    }
                }

                public override int HelpId
                {
                    get
                    {
                        return 17075;
                    }
                }

                public override bool IsSoftwareUnit
                {
                    get
                    {
                        return true;
                    }
                }

                public override string DocName
                {
                    get { return "RadioButton"; }
                }

                /// <summary>
                /// Sealed override that returns the Variable descriptor, which is also the third
                /// pair yielded by Properties.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind { get { return VariablePropertyDescriptor; } }

                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.OdcWebScreen; } }

                /// <summary>
                /// The iterator runs again on each enumeration and yields the same 13 descriptor
                /// and metadata pairs in the same order every time.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(VariablePropertyDescriptor, VariablePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ParentEditRecordPropertyDescriptor, ParentEditRecordPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SelectedValuePropertyDescriptor, SelectedValuePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(VisiblePropertyDescriptor, VisiblePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EnabledPropertyDescriptor, EnabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        // The effective width and effective margin-left pairs come last, after
                        // their plain Width and MarginLeft counterparts.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    }
                }

                /// <summary>
                /// Yields exactly one triplet, built from the Id name, true and Text.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }

                /// <summary>
                /// Three child collections, in this order: metadata, extended properties and
                /// OnChange.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return MetadataCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield return OnChangeCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Converts an element of this radio button kind into a reference radio button, through
            /// the base for referenceable-to-reference conversions.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
            public sealed class FromRadioButtonToReferenceRadioButtonConversion : FromReferenceableElementToReferenceElementConversion<FromRadioButtonToReferenceRadioButtonConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    // Uses the singleton Kind instance reached through the generic base type; the
                    // reverse conversion below returns the same object as its TargetKind.
                    get { return AbstractTopLevelWidgetWithParentEditRecordKind<Kind>.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return AbstractReferenceTopLevelWidgetWithParentEditRecordKind<ReferenceRadioButton.Kind>.Instance; }
                }
            }

            /// <summary>
            /// The reverse direction, from reference radio button back to radio button. Unlike the
            /// class above, it derives from AutoRegistryKindConversion.
            /// </summary>
            [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
            public sealed class FromReferenceRadioButtonToRadioButtonConversion : AutoRegistryKindConversion<FromReferenceRadioButtonToRadioButtonConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    // Same reference kind instance that the conversion above returns as its
                    // TargetKind.
                    get { return AbstractReferenceTopLevelWidgetWithParentEditRecordKind<ReferenceRadioButton.Kind>.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return AbstractTopLevelWidgetWithParentEditRecordKind<Kind>.Instance; }
                }
            }

            /// <summary>
            /// Scope cache for a radio button. It adds no entries of its own.
            /// </summary>
            private class RadioButtonScopeCache : AbstractTopLevelWidgetWithParentEditRecordScopeCache
            {
                /// <summary>
                /// Hides the base Owner with a typed cast; the constructor only accepts a
                /// RadioButton, so the cast is expected to hold.
                /// </summary>
                private new RadioButton Owner { get { return (RadioButton)owner; } }

                public RadioButtonScopeCache(RadioButton owner) : base(owner)
                {
                }

                /// <summary>
                /// Only calls the base, so the entries are exactly those of a top-level widget with
                /// a parent edit record.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for a radio button that takes its parent entry, context and owner and
            /// passes all three to the base unchanged.
            /// </summary>
            private class RadioButtonScopeEntry : AbstractTopLevelWidgetWithParentEditRecordScopeEntry
            {
                /// <summary>
                /// Typed view of OwnerObject, cast to RadioButton in the same way as the cache's
                /// Owner.
                /// </summary>
                private new RadioButton Owner { get { return (RadioButton)OwnerObject; } }

                public RadioButtonScopeEntry(ScopeEntry parent, AbstractObject context, RadioButton owner) : base(parent, context, owner)
                {
                }

                // no specialized methods
            }
        }
    }
}
