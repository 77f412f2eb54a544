/*
 * Keeps template metadata on screens and emails in step with whether the node is a template. On
 * creation and on import, the handler asks TemplatesHelper.IsTemplate. For a template it creates
 * the entries listed in TemplatesMetadataConstructors. On import only, a non-template loses those
 * entries when their ManagedBy is empty. The two concrete handlers just fix the node type to
 * screens or emails.
 */
using BridaNia.Model;
using BridaNia.Model.Events;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using ServiceStudio.Plugins.Templates.Common;
using ServiceStudio.Plugins.Templates.Common.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.ScreenTemplates
{
    class ScreenTemplatesModelEventsHandler : AbstractTemplateModelEventsHandler<IScreen>
    {
        
    }

    class EmailTemplatesModelEventsHandler : AbstractTemplateModelEventsHandler<IEmail>
    { }

    abstract partial class AbstractTemplateModelEventsHandler<T> : ModelEventsHandler<T> where T : IUIFlowNode
    {
        /// <summary>
        /// Maps each metadata name to its type and whether it is required; for example,
        /// Accelerators is an optional string. The keys also decide which entries
        /// RemoveTemplateMetadata deletes.
        /// </summary>
        protected Dictionary<string, (MetadataType, bool)> TemplatesMetadataConstructors { get; } = new Dictionary<string, (MetadataType, bool)>()
        {
            {"Title", (MetadataType.String, true) },
            {"Description", (MetadataType.String, true) },
            {"Tags", (MetadataType.String, true) },
            {"Category", (MetadataType.String, true) },
            {"Accelerators", (MetadataType.String, false)},
            {"Preview", (MetadataType.Image, false)}
        };

        private void AddTemplateMetadata(T obj)
        {
            if (!TemplatesHelper.IsTemplate(obj)) return;

            // Skips the key equal to TemplatesHelper.TemplatesMetadata.Preview; each other entry
            // is created with its own type and required flag.
            foreach (var metadata in TemplatesMetadataConstructors.Where(x => x.Key != TemplatesHelper.TemplatesMetadata.Preview))
            {
                var (metadataType, isRequired) = metadata.Value;
                MetadataHelper.CreateMetadataObject(obj, metadata.Key, metadataType, isRequired);
            }
        }

        /// <summary>
        /// Deletes the unmanaged template entries (Title, Description, Tags, Category, Accelerators
        /// and Preview) of a node that is no longer a template.
        /// </summary>
        private void RemoveTemplateMetadata(T obj)
        {
            // The matches are copied to a list first, so deleting entries does not change the
            // sequence being enumerated; entries with a ManagedBy value are kept.
            foreach (var metadata in obj.Metadata.Where(meta => TemplatesMetadataConstructors.ContainsKey(meta.Name) && string.IsNullOrEmpty(meta.ManagedBy)).ToList())
            {
                metadata.Delete();
            }
        }

        protected sealed override void CreatedObject(T obj)
        {
            base.CreatedObject(obj);

            if (TemplatesHelper.IsTemplate(obj))
            {
                AddTemplateMetadata(obj);
            }
        }

        protected sealed override void FixOnImport(T obj)
        {
            base.FixOnImport(obj);

            if (TemplatesHelper.IsTemplate(obj))
            {
                AddTemplateMetadata(obj);
            }
            else
            {
                // Only import clears leftovers; a newly created non-template gets no change.
                RemoveTemplateMetadata(obj);
            }
        }
    }

}
