/*
 * Stores and reads a natural-language sentence attached to a database aggregate as hidden text
 * metadata, identified by a fixed name together with a managing namespace.
 * CreateOrUpdateNLMetadata looks for an existing entry and creates one only when none is found, so
 * repeated calls overwrite the same entry. GetNLSentence reads that entry back and returns an
 * empty string when it is absent.
 */
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model;
using System;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.AI.Model.Metadata
{
    public static class DataSetMetadataManager
    {
        private const string MetadataNLSentenceName = "CreatedFromNL";
        private const string MetadataNamespace = "ServiceStudio.Plugin.DataManipulationSmartAssistant";
        public static void CreateOrUpdateNLMetadata(IDatabaseAggregate agg, string nlSentence)
        {
            var metadata = GetTextMetadata(agg);
            if (metadata is null)
                metadata = CreateTextMetadata(agg);
            // Set on every call, so an entry that already existed also ends up hidden.
            metadata.Hidden = true; // Metadata hidden as not to be visible to the user in the UI
            metadata.Value = nlSentence;
        }
        
        private static ITextMetadata CreateTextMetadata(IDatabaseAggregate aggregate)
        {
            var stringMetadata = aggregate.CreateMetadata<ITextMetadata>(MetadataNLSentenceName, MetadataNamespace);
            return stringMetadata;
        }
        
        private static ITextMetadata GetTextMetadata(IDatabaseAggregate aggregate)
        {
            // SingleOrDefault throws if more than one entry matches both name and namespace. The
            // create path only adds an entry when this lookup returned null.
            var linkMetadata = aggregate.Metadata
                .OfType<ITextMetadata>()
                .SingleOrDefault(meta => meta.Name == MetadataNLSentenceName && meta.ManagedBy == MetadataNamespace);
            return linkMetadata;
        }
        
        public static string GetNLSentence(IDatabaseAggregate aggregate)
        {
            var metadata = GetTextMetadata(aggregate);
            return metadata?.Value ?? String.Empty;
        }
    }
}
