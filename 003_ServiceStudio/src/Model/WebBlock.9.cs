using System.Collections.Generic;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI;
using Newtonsoft.Json.Linq;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WebBlock
        {

            #region TypeStaticInfo

            public sealed partial class Kind
            {
                /// <summary>
                /// Each entry is a triplet of a property name, a flag and a handler name. Here the
                /// events runtime property is paired with false and with the handler that calls
                /// block events when a parameter is modified.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Triplet.Create<string, bool, string>(BlockRuntimePropertiesHelper.UIBlockInput_Events, false, "CallBlockEventsIfParameterModified");
                    }
                }
                /// <summary>
                /// The base collections are yielded first, so they keep their positions. The
                /// block-specific collections are appended after them in a fixed order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        foreach (CollectionMetadata savedMetadata in base.Children)
                        {
                            yield return savedMetadata;
                        }
                        yield return WebBlock.ReferenceParametersCollectionMetadata;
                        yield return WebBlock.CustomRuntimePropertiesCollectionMetadata;
                        yield return WebBlock.ValidRuntimePropertyCollectionMetadata;
                        // The offline valid runtime properties collection comes from the shared
                        // helper and is not defined on WebBlock.
                        yield return OfflineValidRuntimePropertiesHelper.ValidRuntimePropertyCollectionMetadata;
                        yield return WebBlock.OnSubmitActionCollectionMetadata;
                        yield return WebBlock.OnRenderJavascriptCollectionMetadata;
                        yield return WebBlock.CustomEventsCollectionMetadata;
                    }
                }
                /// <summary>
                /// Diff generation is turned off for the subtrees of the collections listed here.
                /// These are the base ones plus the on-submit action and on-render JavaScript
                /// collections.
                /// </summary>
                public override IEnumerable<CollectionMetadata> DisableSubTreeDiffGeneration
                {
                    get
                    {
                        foreach (CollectionMetadata metadata in base.DisableSubTreeDiffGeneration)
                            yield return metadata;
                        yield return WebBlock.OnSubmitActionCollectionMetadata;
                        yield return WebBlock.OnRenderJavascriptCollectionMetadata;
                    }
                }
            }
            #endregion TypeStaticInfo
        }
    }
}
