/*
 * Typed reads and creation of user-owned metadata on flow nodes, plus one text read on an eSpace.
 * Each read takes the single entry of the requested kind whose name matches and whose ManagedBy is
 * empty, and turns a missing entry into a fixed default. SupportsSampleBlockMetadata decides
 * whether block metadata may be created at all.
 */
using BridaNia.Model;
using ServiceStudio.PluginAPI;

using System.Linq;
using System;
namespace ServiceStudio.Plugins.Templates.Common
{
    internal static class MetadataHelper
    {
        /// <summary>
        /// More than one matching entry makes SingleOrDefault throw; no match gives null.
        /// </summary>
        internal static T GetMetadata<T>(this IFlowNode flowNode, string metadataName) where T : class, IMetadata
            => flowNode.Metadata.OfType<T>().SingleOrDefault(meta => meta.Name == metadataName && string.IsNullOrEmpty(meta.ManagedBy));
        /// <summary>
        /// Repeats the flow-node lookup rule inline for an eSpace, with an empty string when
        /// missing.
        /// </summary>
        internal static string GetTextMetadata(this IESpace espace, string metadataName)
            => espace.Metadata.OfType<ITextMetadata>().SingleOrDefault(meta => meta.Name == metadataName && string.IsNullOrEmpty(meta.ManagedBy))?.Value ?? string.Empty;
        internal static string GetTextMetadata(this IFlowNode flowNode, string metadataName)
            => flowNode.GetMetadata<ITextMetadata>(metadataName)?.Value ?? string.Empty;
        internal static bool GetBooleanMetadata(this IFlowNode flowNode, string metadataName)
            => flowNode.GetMetadata<IBooleanMetadata>(metadataName)?.Value ?? false;
        /// <summary>
        /// Unlike the other getters, there is no default: a missing entry returns null, so callers
        /// test for null before encoding.
        /// </summary>
        internal static byte[] GetBinaryMetadata(this IFlowNode flowNode, string metadataName)
            => flowNode.GetMetadata<IBinaryMetadata>(metadataName)?.Value;
        /// <summary>
        /// A missing entry gives 0.
        /// </summary>
        internal static int GetNumericMetadata(this IFlowNode flowNode, string metadataName)
            => flowNode.GetMetadata<INumericMetadata>(metadataName)?.Value ?? 0;

        /// <summary>
        /// Handles four kinds, and any other MetadataType throws InvalidOperationException.
        /// Mandatory is applied after creation.
        /// </summary>
        internal static void CreateMetadataObject(this IFlowNode flowNode, string name, MetadataType type, bool mandatory = false)
        {
            IMetadata metadata = type switch
            {
                MetadataType.String => flowNode.CreateMetadata<ITextMetadata>(name, null),
                MetadataType.Binary => flowNode.CreateMetadata<IBinaryMetadata>(name, null),
                MetadataType.Boolean => flowNode.CreateMetadata<IBooleanMetadata>(name, null),
                MetadataType.Numeric => flowNode.CreateMetadata<INumericMetadata>(name, null),
                _ => throw new System.InvalidOperationException($"Invalid operation trying to create a metadata of type {type}"),
            };
            metadata.Mandatory = mandatory;
        }

        internal static bool SupportsSampleBlockMetadata()
        {
            // Both feature flags must be enabled; if either is off, no block metadata is added.
            return WorkspaceProvider.Features.IsFeatureEnabled("aa1aa12b-8d51-5f64-a0ca-ba8c64656bdf") && WorkspaceProvider.Features.IsFeatureEnabled("af9dc3a9-738f-5229-9471-e76ac841bfdb");
        }
    }
}
