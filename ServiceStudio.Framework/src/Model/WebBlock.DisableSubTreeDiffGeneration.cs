/*
 * Extends the WebBlock kind's list of collections excluded from sub-tree diff generation. It keeps
 * every collection the base kind reports and adds the block's on-submit action collection and its
 * on-render JavaScript collection.
 */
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
                public override IEnumerable<CollectionMetadata> DisableSubTreeDiffGeneration
                {
                    get
                    {
                        // The base entries are yielded first so that no inherited exclusion is
                        // lost. The getter is an iterator, so the sequence is rebuilt each time a
                        // caller enumerates it.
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
