using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using BridaNia;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.Common;
using ServiceStudio.Properties;
using BridaNia.Model;


namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode, ServiceStudio.Model.Interfaces.IWebBlock
        {
            public sealed partial class Kind : AbstractWebInteractiveContentNodeKind<Nodes.WebBlock.Kind>, IWebBlockKind
            {
                /// <summary>
                /// Yields the inherited collections first, walking up from AbstractNode to
                /// AbstractWebInteractiveContentNode. The block's own collections come last. The
                /// sequence is lazy, so each caller that enumerates it gets the same fifteen
                /// entries again in the same order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> CollectionMetadataIterator()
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
                    // From here on, the collections are declared on WebBlock itself: reference
                    // parameters, custom and valid runtime properties, on-submit action, on-render
                    // JavaScript and custom events.
                    yield return WebBlock.ReferenceParametersCollectionMetadata;
                    yield return WebBlock.CustomRuntimePropertiesCollectionMetadata;
                    yield return WebBlock.ValidRuntimePropertyCollectionMetadata;
                    yield return WebBlock.OnSubmitActionCollectionMetadata;
                    yield return WebBlock.OnRenderJavascriptCollectionMetadata;
                    yield return WebBlock.CustomEventsCollectionMetadata;
                }

                /// <summary>
                /// The inherited properties (position, disabled flag, name, authorship and merge
                /// stamps) come before the block-specific ones, grouped by the base type that
                /// declares them.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyMetadataIterator
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        // Name is taken from AbstractContentNode, not from WebBlock. Renaming
                        // behaviour therefore follows the shared content-node descriptor.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContentNode.NamePropertyDescriptor, AbstractContentNode.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.CreatedByPropertyDescriptor, AbstractWebContentNode.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastModifiedByPropertyDescriptor, AbstractWebContentNode.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastModifiedDatePropertyDescriptor, AbstractWebContentNode.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastMergedByPropertyDescriptor, AbstractWebContentNode.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWebContentNode.LastMergedDatePropertyDescriptor, AbstractWebContentNode.LastMergedDatePropertyMetadata);
                        // The properties below are declared on WebBlock. This covers description,
                        // visibility, image, refresh, runtime script, caching and validation
                        // flags, and the two widget checks.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebBlock.DescriptionPropertyDescriptor, WebBlock.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebBlock.PublicPropertyDescriptor, WebBlock.PublicPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebBlock.ImagePropertyDescriptor, WebBlock.ImagePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebBlock.IsNotAjaxSelfRefreshablePropertyDescriptor, WebBlock.IsNotAjaxSelfRefreshablePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebBlock.IncludeRuntimeJavascriptPropertyDescriptor, WebBlock.IncludeRuntimeJavascriptPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebBlock.CachePropertyDescriptor, WebBlock.CachePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebBlock.HasValidationBehaviorPropertyDescriptor, WebBlock.HasValidationBehaviorPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebBlock.CallsNotifyWidgetPropertyDescriptor, WebBlock.CallsNotifyWidgetPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebBlock.ContainsInvalidEmailWidgetsPropertyDescriptor, WebBlock.ContainsInvalidEmailWidgetsPropertyMetadata);
                    }
                }

                /// <summary>
                /// Describes the runtime properties the block makes available, as (name, flag, type
                /// name) triples. The block exposes exactly one entry, RuntimeId, typed as Text
                /// with the flag set. This entry must stay in step with the RuntimeProperty yielded
                /// by WebBlockScopeEntry.
                /// </summary>
                public IEnumerable<Triplet<string, bool, string>> GetRuntimeProperties()
                {
                    yield return Triplet.Create("RuntimeId", true, "Text");
                }
            }

            /// <summary>
            /// Scope entry for a block, through which expressions and watches can reach the block's
            /// members.
            /// </summary>
            private partial class WebBlockScopeEntry : AbstractWebInteractiveContentNodeScopeEntry, IWatchableScopeEntry
            {
                /// <summary>
                /// Produces the scope entries for the runtime properties. Its one entry mirrors
                /// Kind.GetRuntimeProperties: RuntimeId, true, Text. If a property is added or
                /// renamed in one place but not the other, the advertised list and what expressions
                /// can resolve will no longer match.
                /// </summary>
                private IEnumerable<ScopeEntry> GetRuntimePropertyEntries()
                {
                    yield return new RuntimeProperty(this, context, "RuntimeId", true, TypeKind.Text);
                }
            }
        }
    }
}
