/*
 * Describes the IfBranch widget to the model: its tag, display and doc names, icon, help ids, one
 * style property and two child collections. Its kind accepts an IfBranch only directly under an If
 * widget, and it is flagged to come along when its parent is copied. Two conversions map IfBranch
 * to ReferenceIfBranch and back during import. The scope cache and scope entry subclasses tie
 * scope lookups to the owning IfBranch but add nothing beyond the base server web widget
 * behaviour.
 */
namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;

    public static partial class WebWidgets
    {
        public sealed partial class IfBranch : AbstractServerWebWidget
        {
            /// <summary>
            /// Kind of WebWidgets.IfBranch
            /// </summary>
            public sealed partial class Kind : AbstractServerWebWidgetKind<WebWidgets.IfBranch.Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind
            {
                /// <summary>
                /// Static readonly, so the icon is loaded once when the type is initialized and the
                /// same instance is returned to every caller of Icon.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/If.ico");

                public override string TagName
                {
                    get
                    {
                        return "WebWidgets.IfBranch";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "IfBranch";
                    }
                }

                public override Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                public override bool ExcludeFromAutoDoc
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// The loader path and the merge path below both build the same widget from the
                /// key, so a branch created either way has the same type and starting state.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new WebWidgets.IfBranch(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new WebWidgets.IfBranch(key);
                }

                /// <summary>
                /// Both checks must pass: the base rules, and the parent kind being the If kind
                /// singleton itself, compared by reference, so any other parent kind is rejected.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && parentKind == AbstractTopLevelWidgetKind<WebWidgets.If.Kind>.Instance;
                }

                protected override bool DisallowImportFromIfRoot
                {
                    get { return true; }
                }

                public override int PropertyHelpId
                {
                    get
                    {
                        return 4029;
                    }
                }

                public override int HelpId
                {
                    get
                    {
                        return 17088;
                    }
                }

                /// <summary>
                /// Returning true marks each branch for inclusion whenever its parent is copied.
                /// </summary>
                public override bool MustBeIncludedWhenCopyingParent
                {
                    get
                    {
                        return true;
                    }
                }

                public override string DocName
                {
                    get
                    {
                        return "IfBranch";
                    }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.SsWidget;
                    }
                }

                /// <summary>
                /// Yields exactly one pair, the shared custom style descriptor and metadata from
                /// AbstractWidget; the iterator is lazy, so the pair is produced again on every
                /// enumeration.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                /// <summary>
                /// An empty sequence rather than null, so callers can enumerate it without a null
                /// check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Two collections in a fixed order: the metadata collection first, then the
                /// branch's child widgets.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return WebWidgets.IfBranch.ChildWidgetsCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Import conversion from an IfBranch to a ReferenceIfBranch; it derives from the
            /// referenceable-to-reference base, while the reverse conversion below uses the
            /// auto-registry base.
            /// </summary>
            public sealed class FromIfBranchToReferenceIfBranchConversion : ServiceStudio.Import.FromReferenceableElementToReferenceElementConversion<WebWidgets.IfBranch.FromIfBranchToReferenceIfBranchConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get { return AbstractServerWebWidgetKind<WebWidgets.IfBranch.Kind>.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return AbstractReferenceServerWebWidgetKind<WebWidgets.ReferenceIfBranch.Kind>.Instance; }
                }
            }

            /// <summary>
            /// Reverse direction: a ReferenceIfBranch converts back into an IfBranch, so with the
            /// class above each kind maps onto the other.
            /// </summary>
            public sealed class FromReferenceIfBranchToIfBranchConversion : ServiceStudio.Import.AutoRegistryKindConversion<WebWidgets.IfBranch.FromReferenceIfBranchToIfBranchConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get { return AbstractReferenceServerWebWidgetKind<WebWidgets.ReferenceIfBranch.Kind>.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return AbstractServerWebWidgetKind<WebWidgets.IfBranch.Kind>.Instance; }
                }
            }

            /// <summary>
            /// AddEntries only calls the base method, so this cache holds exactly the entries of a
            /// generic server web widget; Owner just casts the base owner field and throws if it
            /// holds another type.
            /// </summary>
            private class IfBranchScopeCache : AbstractServerWebWidget.AbstractServerWebWidgetScopeCache
            {
                private WebWidgets.IfBranch Owner
                {
                    get { return (WebWidgets.IfBranch)this.owner; }
                }

                public IfBranchScopeCache(WebWidgets.IfBranch owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Passes parent, context and owner through to the base entry unchanged; Owner casts
            /// OwnerObject back to IfBranch and throws if it holds another type.
            /// </summary>
            private class IfBranchScopeEntry : AbstractServerWebWidget.AbstractServerWebWidgetScopeEntry
            {
                private WebWidgets.IfBranch Owner
                {
                    get { return (WebWidgets.IfBranch)this.OwnerObject; }
                }

                public IfBranchScopeEntry(ScopeEntry parent, AbstractObject context, WebWidgets.IfBranch owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
