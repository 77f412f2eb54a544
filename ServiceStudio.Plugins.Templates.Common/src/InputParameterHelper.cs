/*
 * Metadata helpers for input parameters. A table of two screen composition entries is created by
 * AddInputParameterMetadata when missing. Typed lookups skip entries that have a ManagedBy owner,
 * and IsScreenCompositionComponent combines the flag with the label. Creation happens only when
 * the input parameter feature check passes and the owning eSpace is a template bundle; reads have
 * no such gate. Only text and boolean kinds can be created here.
 */
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugins.Templates.Common
{
    internal static class InputParameterHelper
    {

		/// <summary>
		/// Metadata-related names
		/// </summary>
		internal class InputParameterMetadata
		{
			internal const string EnableScreenComposition = "Enable Screen composition";
            internal const string ScreenCompositionTargetComponentLabel = "Element label on Screen composition";
		}

        /// <summary>
        /// Name-to-kind table that AddInputParameterMetadata walks. Every value must be String or
        /// Boolean, because CreateMetadataObject throws for any other kind.
        /// </summary>
        private static readonly Dictionary<string, MetadataType> InputParameterMetadataDictionary = new()
		{
			{ InputParameterMetadata.EnableScreenComposition, MetadataType.Boolean },
			{ InputParameterMetadata.ScreenCompositionTargetComponentLabel, MetadataType.String },
		};
		
		/// <summary>
		/// Only entries of kind T with a matching name and an empty ManagedBy are considered. None
		/// gives null, and more than one makes SingleOrDefault throw InvalidOperationException.
		/// </summary>
		internal static T GetMetadata<T>(this IInputParameter inputParameter, string metadataName) where T : class, IMetadata
			=> inputParameter.Metadata.OfType<T>().SingleOrDefault(meta => meta.Name == metadataName && string.IsNullOrEmpty(meta.ManagedBy));
        /// <summary>
        /// A missing entry, or one whose value is null, gives an empty string.
        /// </summary>
        internal static string GetTextMetadata(this IInputParameter inputParameter, string metadataName)
            => inputParameter.GetMetadata<ITextMetadata>(metadataName)?.Value ?? string.Empty;
        /// <summary>
        /// A missing entry gives false.
        /// </summary>
        internal static bool GetBooleanMetadata(this IInputParameter inputParameter, string metadataName)
            => inputParameter.GetMetadata<IBooleanMetadata>(metadataName)?.Value ?? false;
		
        internal static void AddInputParameterMetadata(this IInputParameter inputParameter)
        {
            // Parameters outside a template bundle, or with the feature off, get no entries.
            if (!inputParameter.IsAddedToTemplateBundle()) 
                return;

			foreach (var pair in InputParameterMetadataDictionary)
			{
                // Presence is checked by name only, across every kind. A user-owned entry of the
                // wrong kind with the same name still stops creation.
                if (!inputParameter.Metadata.Any(metadata => metadata.Name == pair.Key && string.IsNullOrEmpty(metadata.ManagedBy)))
                    inputParameter.CreateMetadataObject(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Mandatory defaults to false and is set on the new entry after it is created. Binary and
        /// Numeric throw here, unlike the flow-node version.
        /// </summary>
        internal static void CreateMetadataObject(this IInputParameter inputParameter, string name, MetadataType type, bool mandatory = false)
        {
            IMetadata metadata = type switch
            {
                MetadataType.String => inputParameter.CreateMetadata<ITextMetadata>(name, null),
                MetadataType.Boolean => inputParameter.CreateMetadata<IBooleanMetadata>(name, null),
                _ => throw new System.InvalidOperationException($"Invalid operation trying to create a metadata of type {type}"),
            };
            metadata.Mandatory = mandatory;
        }

        internal static bool GetMetadataIsScreenComposition(this IInputParameter inputParameter)
        {
            return inputParameter.GetBooleanMetadata(InputParameterMetadata.EnableScreenComposition);
        }

        internal static string GetMetadataScreenCompositionTargetComponentLabel(this IInputParameter inputParameter)
        {
            return inputParameter.GetTextMetadata(InputParameterMetadata.ScreenCompositionTargetComponentLabel);
        }
		
        internal static bool IsScreenCompositionComponent(this IInputParameter inputParameter)
        {
            // Both conditions must hold. For example, a flag of true with an empty label gives
            // false, and so does a label "Main Content" with the flag false.
            return inputParameter.GetMetadataIsScreenComposition() && !inputParameter.GetMetadataScreenCompositionTargetComponentLabel().IsNullOrEmpty();
        }

        internal static bool SupportsInputParameterMetadata()
        {
            return WorkspaceProvider.Features.IsFeatureEnabled("d7cf1140-b8ab-5acd-847f-25ef66fbcd92");
        }

        private static bool IsAddedToTemplateBundle(this IInputParameter inputParameter)
        {
            // The feature check runs first, then the owning eSpace's template bundle flag.
            return SupportsInputParameterMetadata() && inputParameter.GetESpace().IsTemplateBundle;
        }
    }
}
