/*
 * Contract for application templates and screen template bundles: template info, labels and module
 * bytes, bundle lists and bundle modules, and a check of which segmentation kinds are supported.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.ServerCommunications.API
{
    public interface ITemplatesService
    {
        Pair<string, ObjectKey> GetApplicationTemplateInfo(ObjectKey templateKey);

        byte[] GetESpaceForApplicationTemplate(ObjectKey templateKey);

        string GetApplicationTemplateLabel(ObjectKey templateKey);

        IEnumerable<ApplicationTemplateInfo> ListApplicationTemplates();
        IEnumerable<ScreenTemplatesBundleKey> GetTemplatesBundlesList(string pluginId = null);
        /// <summary>
        /// The sync and async forms take the same arguments, and pluginId defaults to null in both.
        /// </summary>
        ScreenTemplatesBundle GetTemplatesModule(string templateKey, string pluginId = null);

        Task<ScreenTemplatesBundle> GetTemplatesModuleAsync(string templateKey, string pluginId = null);

        bool IsSegmentationKindSupported(SegmentationKind kind);
    }
}
