// ServiceStudio.Presenter.WebIDETexts: texts the presenters show, read from WebIDETexts.resx beside this file (embedded as "ServiceStudio.Presenter.WebIDETexts"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class WebIDETexts
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(WebIDETexts).FullName, typeof(WebIDETexts).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string OwnerWithSeparators_TLT => Get(nameof(OwnerWithSeparators_TLT));
        public static string ParametersErrors_Tooltip => Get(nameof(ParametersErrors_Tooltip));
        public static string ParametersWarnings_Tooltip => Get(nameof(ParametersWarnings_Tooltip));
        public static string PropertyDefaultValue_ToolTip => Get(nameof(PropertyDefaultValue_ToolTip));
        public static string PropertyParameterExpandedInEditor_ToolTip => Get(nameof(PropertyParameterExpandedInEditor_ToolTip));
        public static string PropertyParameterIsFilter_ToolTip => Get(nameof(PropertyParameterIsFilter_ToolTip));
        public static string PropertyParameterIsMandatory_ToolTip => Get(nameof(PropertyParameterIsMandatory_ToolTip));
        public static string PropertyType_ToolTip => Get(nameof(PropertyType_ToolTip));
        public static string PropertyValueEmpty_ToolTip => Get(nameof(PropertyValueEmpty_ToolTip));
        public static string ShortName_CLT => Get(nameof(ShortName_CLT));
        public static string ShortName_SRV => Get(nameof(ShortName_SRV));
        public static string UnknownType => Get(nameof(UnknownType));
    }
}
