/*
 * Lists the collection metadata of WebReferenceGenericOutputParameter. It yields three entries in
 * a fixed order: text resources, metadata, then default value.
 */
using System.Collections;
using System.Collections.Generic;
using C5;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class WebReferenceGenericOutputParameter : AbstractGenericOutputParameter
        {
            /// <summary>
            /// The new modifier hides the inherited static list; each enumeration yields these
            /// three items again.
            /// </summary>
            internal new static IEnumerable<CollectionMetadata> GetCollectionMetadataEnumerable()
            {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                // Reuses the default value metadata from AbstractScopedVariableWithDefaultValue,
                // although this class derives from AbstractGenericOutputParameter.
                yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
            }
        }
    }
}
