// ServiceStudio.Presenter.CommonStrings: texts the presenters show, read from CommonStrings.resx beside this file (embedded as "ServiceStudio.Presenter.CommonStrings"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Gives static access to the CommonStrings resources. Each property below returns the entry
    /// named like the property and looks it up again through Get on every read.
    /// </summary>
    public static class CommonStrings
    {
        /// <summary>
        /// Null until the ResourceManager property is first read; after that it holds the one
        /// manager that all lookups share.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// The base name comes from typeof(CommonStrings).FullName, so moving the class to another
        /// namespace changes which embedded resource is searched.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(CommonStrings).FullName, typeof(CommonStrings).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Changing Culture affects only later calls; strings already returned stay in the language
        /// they were read in.
        /// </summary>
        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// Each name here is the exact, case-sensitive key of its resx entry. An entry missing for
        /// the chosen culture falls back to the neutral resources, and an entry missing there too
        /// gives null.
        /// </summary>
        public static string GoToAdhocTreeItemDefinitionCommandDisplayNamePrefix => Get(nameof(GoToAdhocTreeItemDefinitionCommandDisplayNamePrefix));
        public static string GoToAttributeTypeDefinitionCommandDisplayNamePrefix => Get(nameof(GoToAttributeTypeDefinitionCommandDisplayNamePrefix));
        public static string GoToBreakpointCommandDisplayNamePrefix => Get(nameof(GoToBreakpointCommandDisplayNamePrefix));
        public static string GoToButtonDisplayNamePostfix => Get(nameof(GoToButtonDisplayNamePostfix));
        public static string GoToButtonLabelDisplayNamePostfix => Get(nameof(GoToButtonLabelDisplayNamePostfix));
        public static string GoToButtonLabelDisplayNamePrefix => Get(nameof(GoToButtonLabelDisplayNamePrefix));
        public static string GoToDefinitionCommandDisplayNamePrefix => Get(nameof(GoToDefinitionCommandDisplayNamePrefix));
        public static string GoToErrorDefinitionCommandDisplayNamePrefix => Get(nameof(GoToErrorDefinitionCommandDisplayNamePrefix));
        public static string GoToExpressionReferenceCommandDisplayNamePrefix => Get(nameof(GoToExpressionReferenceCommandDisplayNamePrefix));
        public static string GoToParentCommandDisplayNamePrefix => Get(nameof(GoToParentCommandDisplayNamePrefix));
        public static string GoToTerminalDefinitionCommandDisplayNamePrefix => Get(nameof(GoToTerminalDefinitionCommandDisplayNamePrefix));
        public static string GoToVariableTypeDefinitionCommandDisplayNamePrefix => Get(nameof(GoToVariableTypeDefinitionCommandDisplayNamePrefix));
        /// <summary>
        /// The three Open properties are separate keys. OpenCommandDisplayNamePrefixEdit and
        /// OpenCommandDisplayNamePrefixNotEditable do not build on OpenCommandDisplayNamePrefix;
        /// each is looked up on its own.
        /// </summary>
        public static string OpenCommandDisplayNamePrefix => Get(nameof(OpenCommandDisplayNamePrefix));
        public static string OpenCommandDisplayNamePrefixEdit => Get(nameof(OpenCommandDisplayNamePrefixEdit));
        public static string OpenCommandDisplayNamePrefixNotEditable => Get(nameof(OpenCommandDisplayNamePrefixNotEditable));
        public static string PopInDataSetToolTip => Get(nameof(PopInDataSetToolTip));
        public static string PopOutDataSetToolTip => Get(nameof(PopOutDataSetToolTip));
        public static string SelectInsideOwnerCommandDisplayNamePrefix => Get(nameof(SelectInsideOwnerCommandDisplayNamePrefix));
        /// <summary>
        /// Like the rest, this returns the resource string unchanged; any joining of a prefix or
        /// postfix with other text happens where the string is read.
        /// </summary>
        public static string ShowTabCommandDisplayNamePrefix => Get(nameof(ShowTabCommandDisplayNamePrefix));
    }
}
