/*
 * Describes the web block element: its kind metadata, the conversions that turn a block into
 * reference elements during import, and the scope cache and scope entry that expose a block's
 * contents to expressions. The Kind singleton accepts a block only under the web flow kind,
 * creates blocks that insert themselves into their parent, and lists the properties, runtime
 * properties and child collections a block has. The scope cache adds reference parameters, custom
 * runtime properties and the valid runtime property after the base entries, and always skips
 * placeholders and interface actions. The scope entry adds a RuntimeId runtime property to its
 * children, custom runtime properties to its extra children, and the valid runtime property as
 * well when validation behaviour is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Extensions;
using BridaNia.Model.Implementation;
using BridaNia.Model.Types;
using BridaNia.Model.UI;

using BridaNia.MetaModel.Enumerations;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Import;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        #region WebBlock

        public sealed partial class WebBlock : AbstractWebInteractiveContentNode, ServiceStudio.PluginAPI.Model.UI.IWebBlock
        {
            #region Kind Class

            public sealed partial class Kind : AbstractWebInteractiveContentNodeKind<Kind>, IWebBlockKind
            {
                #region Singleton

                /// <summary>
                /// Set once by the static constructor from the block's icon resource path.
                /// </summary>
                private static Icon _icon;

                #endregion

                #region AbstractNodeKind Implementation

                /// <summary>
                /// The parent must be an AbstractFlow, or the cast throws InvalidCastException. The
                /// null goes in the same constructor slot that CreateInstanceFromReferer fills with
                /// the referer's Name.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new WebBlock((AbstractFlow)parent, null); // Does automatic insert in parent!
                }

                /// <summary>
                /// Both checks must pass, and the base check runs first. The parent kind must then
                /// be the single web flow kind instance, so any other flow kind is rejected even
                /// when the base check accepts it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && parentKind == Flows.AbstractServerScreenFlowKind<Flows.WebFlow.Kind>.Instance;
                }

                #endregion

                #region AbstractObjectKind Implementation


                /// <summary>
                /// The base lookup is tried first. Only when it returns null does the top-level
                /// reference lookup run, using the referer, the original identifier and the
                /// importer.
                /// </summary>
                public override AbstractObject CreateReferenceOnImport(ServiceStudio.Import.CreateReferenceOnImportArgs args)
                {
                    return base.CreateReferenceOnImport(args) ??
                        Import.ImportExtensions.GetTopLevelReferenceOrReferenceElementOnImport(args.Referer, args.OriginallyReferedObjectIdentifier, args.Importer);
                }

                /// <summary>
                /// Base additional data is set before the element's own data. The cast requires
                /// self to implement ITopLevelReferenceableElement, otherwise it throws.
                /// </summary>
                protected override void SetAdditionalData(AbstractObject self, Action<Import.IImportAdditionalData> additionalDataSetter, bool forReference)
                {
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
                }

                public override bool IsBlock
                {
                    get { return true; }
                }

                public override int AllowedNonCommentInLinks
                {
                    get { return 0; }
                }

                public override RuntimeKind RuntimeKind
                {
                    get
                    {
                        // A bitwise OR of two flags, so checks against either LogicWeb or UI match
                        // a block.
                        return RuntimeKind.LogicWeb | RuntimeKind.UI; // This value is multiplatform from the model perspective
                    }
                }
                public override int PropertyHelpId
                {
                    get
                    {
                        return (int)ActionsHelpIDs.WEB_BLOCK;
                    }
                }

                public override int HelpId
                {
                    get
                    {
                        return (int)HelpIDs.WEB_BLOCK_PROPERTIES_HELP_ID;
                    }
                }

                public override bool IsSoftwareUnit
                {
                    get { return true; }
                }

                public override string DocName
                {
                    get { return "WebBlock"; }
                }

                public override bool CountReferers
                {
                    get { return true; }
                }

                public override bool DocSummary
                {
                    get { return true; }
                }

                public override bool IsTopLevelScopeEntry
                {
                    get { return true; }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.Nodes_WebBlock;
                    }
                }

                /// <summary>
                /// Pairs are yielded in this order each time the sequence is enumerated, and that
                /// order is the order of the list. Position, disabled state, name and authorship
                /// descriptors come from the shared node base types, and the rest belong to the
                /// block.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);

                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.NamePropertyDescriptor, AbstractContentNode.NamePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.CreatedByPropertyDescriptor, AbstractWebContentNode.CreatedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastModifiedByPropertyDescriptor, AbstractWebContentNode.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastModifiedDatePropertyDescriptor, AbstractWebContentNode.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastMergedByPropertyDescriptor, AbstractWebContentNode.LastMergedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastMergedDatePropertyDescriptor, AbstractWebContentNode.LastMergedDatePropertyMetadata);

                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(PublicPropertyDescriptor, PublicPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsNotAjaxSelfRefreshablePropertyDescriptor, IsNotAjaxSelfRefreshablePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IncludeRuntimeJavascriptPropertyDescriptor, IncludeRuntimeJavascriptPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CachePropertyDescriptor, CachePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(HasValidationBehaviorPropertyDescriptor, HasValidationBehaviorPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CallsNotifyWidgetPropertyDescriptor, CallsNotifyWidgetPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ContainsInvalidEmailWidgetsPropertyDescriptor, ContainsInvalidEmailWidgetsPropertyMetadata);
                    }
                }

                /// <summary>
                /// Each triplet is a runtime property's name, a flag and a type name. This single
                /// entry matches the RuntimeProperty that WebBlockScopeEntry.GetRuntimeProperties
                /// builds ("RuntimeId", true, TypeKind.Text), so the two must change together.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return Triplet.Create<string, bool, string>("RuntimeId", true, "Text");
                    }
                }

                /// <summary>
                /// The last six collections are specific to blocks. The reference parameter, custom
                /// runtime property and valid runtime property collections are the ones that
                /// WebBlockScopeCache.AddEntries gates through AvoidEntry.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                        yield return AbstractContentNode.MetadataCollectionMetadata;
                        yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
                        yield return AbstractWebContentNode.WidgetsCollectionMetadata;
                        yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
                        yield return AbstractWebInteractiveContentNode.JavaScriptCollectionMetadata;
                        yield return AbstractWebInteractiveContentNode.PreparationCollectionMetadata;
                        yield return AbstractWebInteractiveContentNode.ScreenActionsCollectionMetadata;
                        yield return WebBlock.ReferenceParametersCollectionMetadata;
                        yield return WebBlock.CustomRuntimePropertiesCollectionMetadata;
                        yield return WebBlock.ValidRuntimePropertyCollectionMetadata;
                        yield return WebBlock.OnSubmitActionCollectionMetadata;
                        yield return WebBlock.OnRenderJavascriptCollectionMetadata;
                        yield return WebBlock.CustomEventsCollectionMetadata;
                    }
                }

                #endregion

                #region IScreenFlowNodeKind Implementation

                /// <summary>
                /// The referer must be an AbstractWebBlockInstance, and the parent of its owner
                /// must be a WebFlow, or a cast throws. For an instance named "Header", a block
                /// named "Header" is created in that flow. The constructor inserts the block, so
                /// Parent is already set when it is cast to AbstractFlow for arranging. Only the
                /// new block is passed to ArrangeNodesInFlow.
                /// </summary>
                public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, ServiceStudio.Presenter.IPresenter targetPresenter)
                {
                    var refFlow = ((WebWidgets.AbstractWebBlockInstance)referer);
                    WebBlock webBlock = new WebBlock((Flows.WebFlow)refFlow.Owner.AsAbstractObject.GetParent(), refFlow.Name);
                    ServiceStudio.Commands.FlowArrange.ArrangeNodesInFlow((AbstractFlow)webBlock.Parent, webBlock.ToEnumerable());
                    return webBlock;
                }

                #endregion

                #region Singleton

                /// <summary>
                /// Runs once, before Kind is first used, so _icon is loaded a single time for the
                /// whole process.
                /// </summary>
                static Kind()
                {
                    _icon = "ServiceStudio.Framework/Images/WebBlock.ico".ToIcon();
                }

                #endregion
            }

            #endregion

            #region Conversion Classes

            /// <summary>
            /// Supplies just the source and target kinds; the conversion work comes from the
            /// generic base it derives from.
            /// </summary>
            public sealed class FromWebBlockToReferenceWebBlockConversion : Import.FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromWebBlockToReferenceWebBlockConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get { return WebBlock.Kind.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return ReferenceWebBlock.Kind.Instance; }
                }
            }

            /// <summary>
            /// The actual target is the reference web flow kind, through the base conversion for
            /// parent elements, while PerceivedTargetKind reports the reference web block kind.
            /// </summary>
            public sealed class FromWebBlockToReferenceWebFlowConversion : Import.FromTopLevelReferenceableElementToTopLevelReferenceElementParentConversion<FromWebBlockToReferenceWebFlowConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get { return WebBlock.Kind.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return ReferenceWebFlow.Kind.Instance; }
                }

                public override AbstractObjectKind PerceivedTargetKind
                {
                    get { return ReferenceWebBlock.Kind.Instance; }
                }
            }

            /// <summary>
            /// Converts to the generic Reference kind, while PerceivedTargetKind still reports the
            /// reference web block kind, as the flow-level conversion does.
            /// </summary>
            public sealed class FromWebBlockToReferenceConversion : Import.FromTopLevelReferenceableElementToReferenceConversion<FromWebBlockToReferenceConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get { return WebBlock.Kind.Instance; }
                }

                public override AbstractObjectKind TargetKind
                {
                    get { return Reference.Kind.Instance; }
                }

                public override AbstractObjectKind PerceivedTargetKind
                {
                    get { return ReferenceWebBlock.Kind.Instance; }
                }
            }

            #endregion

            #region ScopeCache

            /// <summary>
            /// Holds the scope entries reachable inside a block, starting from the shared
            /// interactive-node cache and adding the block-specific collections.
            /// </summary>
            private class WebBlockScopeCache : AbstractWebInteractiveContentNodeScopeCache
            {
                #region Constructor

                public WebBlockScopeCache(WebBlock owner)
                    : base(owner)
                {
                }

                #endregion

                #region Properties

                /// <summary>
                /// The cast holds because the constructor accepts only a WebBlock as owner.
                /// </summary>
                private WebBlock Owner
                {
                    get
                    {
                        return (WebBlock)this.owner;
                    }
                }

                #endregion

                #region Cache

                /// <summary>
                /// The base entries come first, then each block collection that AvoidEntry lets
                /// through. ValidRuntimeProperty is a single object rather than a collection, so it
                /// is added only when it is non-null.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();

                    if (!AvoidEntry(ReferenceParametersCollectionMetadata))
                    {
                        Owner.ReferenceParameters.Apply(obj => Add(obj));
                    }

                    if (!AvoidEntry(CustomRuntimePropertiesCollectionMetadata))
                    {
                        Owner.CustomRuntimeProperties.Apply(obj => Add(obj));
                    }

                    if (!AvoidEntry(ValidRuntimePropertyCollectionMetadata) && Owner.ValidRuntimeProperty != null)
                    {
                        Add(Owner.ValidRuntimeProperty);
                    }
                }

                /// <summary>
                /// Placeholders and interface actions are rejected before the base is consulted, so
                /// no base rule can re-enable them. Every other collection index falls through to
                /// the base decision.
                /// </summary>
                protected override bool AvoidEntry(CollectionMetadata metadata)
                {
                    if (metadata.Index == CollectionIndex.PLACEHOLDERS) // The placeholders are on widgets
                        return true;

                    if (metadata.Index == CollectionIndex.INTERFACE_ACTIONS) // Server actions can't be used
                        return true;

                    return base.AvoidEntry(metadata);
                }
                #endregion
            }

            #endregion

            #region ScopeEntry

            private partial class WebBlockScopeEntry : AbstractWebInteractiveContentNodeScopeEntry, IWatchableScopeEntry
            {
                #region Properties

                /// <summary>
                /// Casts OwnerObject to WebBlock, which holds because the constructor takes a
                /// WebBlock owner.
                /// </summary>
                private WebBlock Owner
                {
                    get
                    {
                        return (WebBlock)OwnerObject;
                    }
                }

                #endregion

                #region Constructor

                public WebBlockScopeEntry(ScopeEntry parent, AbstractObject context, WebBlock owner)
                    : base(parent, context, owner)
                {
                }

                #endregion

                #region IWatchableScopeEntry impl

                /// <summary>
                /// Groups this entry's watchable values under "Locals" in the scope tree.
                /// </summary>
                public override string ScopeTreeFolder
                {
                    get { return "Locals"; }
                }

                #endregion

                #region ScopeEntry impl

                /// <summary>
                /// Concat is lazy, so the RuntimeId entry is created only when the children are
                /// enumerated, and it always appears after the base children.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                /// <summary>
                /// Builds a new RuntimeProperty entry on every enumeration, with this entry as
                /// parent and the same context, so each call gets fresh objects.
                /// </summary>
                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    yield return new RuntimeProperty(this, this.context, "RuntimeId", true, TypeKind.Text);
                }

                /// <summary>
                /// The extra children are built as a lazy chain: the base extras, then the custom
                /// runtime properties that VisibleScopeEntries yields for this entry and context.
                /// The valid runtime property is appended only while HasValidationBehavior is true.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetExtraChildren()
                {
                    IEnumerable<ScopeEntry> extra = base.GetExtraChildren();
                    extra = extra.Concat(Owner.CustomRuntimeProperties.VisibleScopeEntries(this, this.context));
                    if (Owner.HasValidationBehavior)
                    {
                        extra = extra.Concat(Owner.ValidRuntimeProperty.AsScopeEntry(this, this.context));
                    }
                    return extra;
                }

                #endregion
            }

            #endregion
        }

        #endregion
    }
}
