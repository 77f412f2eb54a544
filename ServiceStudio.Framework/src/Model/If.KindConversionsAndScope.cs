/*
 * Describes the If widget to the model: its Kind gives the tag name, display name, icon, help and
 * doc identifiers, editable properties, runtime properties and child collections, and builds new
 * If objects when one is loaded, merged or created in a parent. Two conversion classes let an If
 * be turned into a ReferenceIf and back. The scope cache and scope entry plug If into name lookup,
 * and the entry adds an Id runtime property after the inherited children. The Id name, flag and
 * Text type appear in both RuntimeProperties and GetRuntimeProperties, so a change to one should
 * be made in the other.
 */
#nullable disable
namespace ServiceStudio.Model
{
    using HtmlModel;
    using Import;
    using Interfaces;
    using Expressions;
    using Scope;
    using Serialization;
    using CopyPaste;
    using System.Linq.Expressions;
    using BridaNia.ObjectKeys;
    using BridaNia.Model.Implementation.Extensions;
    using ServiceStudio.WeakReferences;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.RuntimeCommon;
    using PropertyDescriptors;
    using static Interfaces.WebWidgetInterfaces;
    public static partial class WebWidgets
    {
        
        public sealed partial class If : AbstractTopLevelWidget, IIf
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind
            {
                /// <summary>
                /// The icon is loaded once into a static field and shared by every If kind lookup;
                /// the Icon getter only returns it.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/If.ico");

                public override string TagName
                {
                    get { return "WebWidgets.If"; }
                }

                public override string DisplayName
                {
                    get { return "If"; }
                }

                public override Icon Icon
                {
                    get { return _icon; }
                }

                /// <summary>
                /// The loader path and the merge path below both build an If from the object key
                /// alone, so loaded and merged widgets are created the same way.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new If(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new If(key);
                }

                /// <summary>
                /// The cast on null picks the If constructor overload that takes a string alongside
                /// the parent.
                /// </summary>
                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    return new If(parent, (string) null);
                }

                public override int PropertyHelpId
                {
                    get { return 4029; }
                }

                public override int HelpId
                {
                    get { return 17088; }
                }

                public override string DocName
                {
                    get { return "IfWidget"; }
                }

                /// <summary>
                /// Condition is the property the kind treats as its default.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind
                {
                    get { return ConditionPropertyDescriptor; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.IfWidget; }
                }

                /// <summary>
                /// Yields four descriptor and metadata pairs in a fixed order: custom style, name,
                /// condition and design mode.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ConditionPropertyDescriptor, ConditionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DesignModePropertyDescriptor, DesignModePropertyMetadata);
                    }
                }

                /// <summary>
                /// A single runtime property, Id, flagged true and typed as text.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return Triplet.Create<string, bool, string>("Id", true, "Text");
                    }
                }

                /// <summary>
                /// Two child collections, the metadata collection shared with other non-reference
                /// widgets first, then the branches.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return BranchesCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Converts from the If kind to the ReferenceIf kind; the conversion work comes from
            /// the generic base.
            /// </summary>
            public sealed class FromIfToReferenceIfConversion : FromReferenceableElementToReferenceElementConversion<FromIfToReferenceIfConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get { return Kind.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return ReferenceIf.Kind.Instance; }
                }
            }

            /// <summary>
            /// The reverse direction, from ReferenceIf back to If, registered through its generic
            /// base.
            /// </summary>
            public sealed class FromReferenceIfToIfConversion : AutoRegistryKindConversion<FromReferenceIfToIfConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get { return ReferenceIf.Kind.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return Kind.Instance; }
                }
            }

            private class IfScopeCache : AbstractTopLevelWidgetScopeCache
            {
                private If Owner
                {
                    get { return (If) owner; }
                }

                public IfScopeCache(If owner) : base(owner)
                {
                }

                /// <summary>
                /// Adds only the entries the base scope cache adds; If contributes none of its own
                /// here.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private partial class IfScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                private If Owner
                {
                    get { return (If) OwnerObject; }
                }

                public IfScopeEntry(ScopeEntry parent, AbstractObject context, If owner) : base(parent, context, owner)
                {
                }

                /// <summary>
                /// Children are the inherited entries followed by the runtime properties; Concat is
                /// lazy, so GetRuntimeProperties runs only when the result is enumerated.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // Each enumeration yields a new RuntimeProperty object under this entry and
                    // context.
                    yield return new RuntimeProperty(this, context, "Id", true, TypeKind.Text);
                }
            }
        }
    }
}
