/*
 * Describes the Text widget kind: its serialization tag, display name, icon and help identifiers,
 * how instances are created, which parent kinds may hold it, and the properties, runtime
 * properties and child collections it exposes. The loader, merge and parent-based factory
 * callbacks all build a Text object, and IsAllowedInKind widens the base placement rule. Two
 * conversions link the Text kind and the ReferenceText kind in both directions. Scope cache and
 * scope entry types tie scope lookups to a Text owner and describe its single runtime property.
 */
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using static ServiceStudio.Model.Metadata;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.PluginAPI.Commands;
using SFile = System.IO.File;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Text : AbstractTopLevelWidget, ITextWidget, BridaNia.Model.UI.Web.Widgets.ITextWidget, BridaNia.Model.UI.Web.Widgets.ITextWidgetSignature, IWidgetWithEditableText, ILegacyWidgetWithFormatting, IObjectWithExtendedProperties, IAbstractServerWebWidget, IAbstractWebWidget, IObjectWithWritableName
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind
            {
                /// <summary>
                /// Loaded once, when the Kind class's static fields are initialized, so every read
                /// of Icon returns this same Icon object.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Text.ico");

                /// <summary>
                /// XML tag that represents the <see cref="Text"/> single widget.
                /// </summary>
                public override string TagName { get { return "WebWidgets.Text"; } }

                /// <summary>
                /// Display name for content 
                /// </summary>
                public override string DisplayName { get { return "Text"; } }

                /// <summary>
                /// Icon that represents the <see cref="Text"/> widget.
                /// </summary>
                public override Icon Icon { get { return _icon; } }

                /// <summary>
                /// Callback to instantiate a <see cref="Text"/> instance from the serialized content on the disk.
                /// </summary>
                protected sealed override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // The loader builds the widget from its object key alone, the same way
                    // CreateInstanceOnMerge does, so both callbacks produce the same kind of
                    // object.
                    return new Text(key);
                }

                /// <summary>
                /// Callback to instantiate a <see cref="Text"/> instance from the merge process.
                /// </summary>
                protected sealed override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Same construction as the loader callback; only the process that calls it
                    // differs.
                    return new Text(key);
                }

                /// <summary>
                /// Default method to create <see cref="Text"/> instances.
                /// </summary>
                public sealed override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    // Used when a new Text is created directly under a parent; the second
                    // constructor argument is always null on this path.
                    return new Text(parent, null);
                }

                /// <summary>
                /// A <see cref="Text"/> is also allowed inside a Link.
                /// </summary>
                public sealed override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Accepts any parent the base rule accepts, plus the Link kind: for a Link
                    // parent the result is true even if the base check returns false.
                    return base.IsAllowedInKind(parentKind) ||
                        parentKind == AbstractSubmitWidgetKind<Link.Kind>.Instance;
                }

                public override int PropertyHelpId { get { return 17064; } }

                public override int HelpId { get { return 17070; } }

                public override string DocName { get { return "Text"; } }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.eSpaceWebText; } }

                /// <summary>
                /// Properties that can be changed in the Properties pane for this element.
                /// </summary>
                public override IEnumerable<global::BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The getter is a lazy iterator, so each enumeration yields these four
                        // pairs again, in this order: custom style, name, value, style. This first
                        // call lets the compiler infer the generic types; the others state them
                        // explicitly.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(ValuePropertyDescriptor, ValuePropertyMetadata);
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // One entry: a runtime property named "Id" with the flag true and the type
                        // "Text". It matches the RuntimeProperty that
                        // TextScopeEntry.GetRuntimeProperties creates.
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Two child collections, yielded in this order: metadata first, then
                        // extended properties.
                        yield return MetadataCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Converts the Text kind into the ReferenceText kind; the conversion logic comes from
            /// the generic base class, and this class only names the two kinds.
            /// </summary>
            public sealed class FromTextToReferenceTextConversion : FromReferenceableElementToReferenceElementConversion<FromTextToReferenceTextConversion>
            {
                public override AbstractObjectKind SourceKind { get { return AbstractTopLevelWidgetKind<WebWidgets.Text.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return AbstractReferenceTopLevelWidgetKind<ReferenceText.Kind>.Instance; } }
            }

            /// <summary>
            /// The reverse of the conversion above, from ReferenceText back to Text, so an element
            /// can be switched between the two kinds and back.
            /// </summary>
            public sealed class FromReferenceTextToTextConversion : AutoRegistryKindConversion<FromReferenceTextToTextConversion>
            {
                public override AbstractObjectKind SourceKind { get { return WebWidgets.AbstractReferenceTopLevelWidgetKind<WebWidgets.ReferenceText.Kind>.Instance; } }
                public override AbstractObjectKind TargetKind { get { return AbstractTopLevelWidgetKind<WebWidgets.Text.Kind>.Instance; } }
            }


            #region Scopes
#pragma warning disable 1591
            private class TextScopeCache : AbstractTopLevelWidgetScopeCache
            {
                /// <summary>
                /// Casts the base owner field to Text. The constructor accepts only a Text owner,
                /// so the cast holds for caches built through it.
                /// </summary>
                private new Text Owner { get { return (Text)owner; } }
                public TextScopeCache(Text owner) : base(owner) { }

                protected override void AddEntries()
                {
                    // Adds only the entries the base cache adds; Text contributes none of its own
                    // here.
                    base.AddEntries();
                }
            }

            private partial class TextScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// Casts OwnerObject to Text, which holds because the constructor's owner parameter
                /// is typed as Text.
                /// </summary>
                private new Text Owner { get { return (Text)OwnerObject; } }

                public TextScopeEntry(ScopeEntry parent, AbstractObject context, Text owner) : base(parent, context, owner) { }

                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // Uses the same name, flag and Text type as the Kind's RuntimeProperties
                    // entry, built with this entry as parent and the entry's current context.
                    yield return new RuntimeProperty(this, context, "Id", true, BridaNia.RuntimeCommon.TypeKind.Text);
                }
            }
#pragma warning restore 1591
            #endregion
        }
    }
}
