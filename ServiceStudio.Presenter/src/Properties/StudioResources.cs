// ServiceStudio.Presenter.StudioResources: texts the presenters show, read from StudioResources.resx beside this file (embedded as "ServiceStudio.Presenter.StudioResources"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class StudioResources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(StudioResources).FullName, typeof(StudioResources).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string Serializing => Get(nameof(Serializing));
        public static string UnknownPublicationStatus => Get(nameof(UnknownPublicationStatus));
        public static string UnknownTestQueryStatus => Get(nameof(UnknownTestQueryStatus));
        public static string CrudEntityActionsMainError => Get(nameof(CrudEntityActionsMainError));
        public static string CrudEntityWrappersMainError => Get(nameof(CrudEntityWrappersMainError));
        public static string CrudWrapperFolderDescription => Get(nameof(CrudWrapperFolderDescription));
        public static string PropertyPanel_TagNameTool_Tooltip => Get(nameof(PropertyPanel_TagNameTool_Tooltip));
        public static string Values_Not_Editable => Get(nameof(Values_Not_Editable));
        public static string Dialog_AdvancedQueryEditor_FooterAction_TestIcon_TooltipTemplate => Get(nameof(Dialog_AdvancedQueryEditor_FooterAction_TestIcon_TooltipTemplate));
    }
}
