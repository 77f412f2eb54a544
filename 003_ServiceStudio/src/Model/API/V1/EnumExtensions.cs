namespace ServiceStudio.Model.API.V1
{
    using System.Collections.Generic;
    using BridaNia.Model.Implementation.Enumerations;
    using Model = BridaNia.Model;

    /// <summary>
    /// Maps tree-folder kinds between the internal model enumeration and the public API enumeration
    /// of the same name; the two dictionaries must list the same pairs in both directions.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Only the folders listed here can be converted; any other internal folder value makes
        /// ToModelAPI throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<ESpaceTreeFolder, Model.Enumerations.ESpaceTreeFolder> ssToApi = new()
        {
            { ESpaceTreeFolder.ENTITIES, Model.Enumerations.ESpaceTreeFolder.ENTITIES },
            { ESpaceTreeFolder.SITE_PROPERTIES, Model.Enumerations.ESpaceTreeFolder.SITE_PROPERTIES },
            { ESpaceTreeFolder.USER_INTERFACE, Model.Enumerations.ESpaceTreeFolder.USER_INTERFACE },
            { ESpaceTreeFolder.SCREENS, Model.Enumerations.ESpaceTreeFolder.SCREENS },
            { ESpaceTreeFolder.BLOCKS, Model.Enumerations.ESpaceTreeFolder.BLOCKS },
            { ESpaceTreeFolder.WIDGETS, Model.Enumerations.ESpaceTreeFolder.WIDGETS },
            { ESpaceTreeFolder.STYLE_SHEETS, Model.Enumerations.ESpaceTreeFolder.STYLE_SHEETS },
            { ESpaceTreeFolder.PROCESSES, Model.Enumerations.ESpaceTreeFolder.PROCESSES },
            { ESpaceTreeFolder.TIMERS, Model.Enumerations.ESpaceTreeFolder.TIMERS },
            { ESpaceTreeFolder.CONTINUOUS_PROCESSES, Model.Enumerations.ESpaceTreeFolder.CONTINUOUS_PROCESSES },
            { ESpaceTreeFolder.CONDITIONS, Model.Enumerations.ESpaceTreeFolder.CONDITIONS },
            { ESpaceTreeFolder.WEB_SERVICES, Model.Enumerations.ESpaceTreeFolder.WEB_SERVICES },
            { ESpaceTreeFolder.REST_APIS, Model.Enumerations.ESpaceTreeFolder.REST_APIS },
            { ESpaceTreeFolder.SERVER_ACTIONS, Model.Enumerations.ESpaceTreeFolder.SERVER_ACTIONS },
            { ESpaceTreeFolder.CLIENT_ACTIONS, Model.Enumerations.ESpaceTreeFolder.CLIENT_ACTIONS },
            { ESpaceTreeFolder.APPLICATION_ACTIONS, Model.Enumerations.ESpaceTreeFolder.APPLICATION_ACTIONS },
            { ESpaceTreeFolder.EXCEPTIONS, Model.Enumerations.ESpaceTreeFolder.EXCEPTIONS },
            { ESpaceTreeFolder.TEMPLATES, Model.Enumerations.ESpaceTreeFolder.TEMPLATES },
        };

        /// <summary>
        /// Inverse of ssToApi; a folder added to one dictionary must be added to the other too, or
        /// the round trip breaks in one direction.
        /// </summary>
        private static readonly Dictionary<Model.Enumerations.ESpaceTreeFolder, ESpaceTreeFolder> ApiToSS = new()
        {
            { Model.Enumerations.ESpaceTreeFolder.ENTITIES, ESpaceTreeFolder.ENTITIES },
            { Model.Enumerations.ESpaceTreeFolder.SITE_PROPERTIES, ESpaceTreeFolder.SITE_PROPERTIES },
            { Model.Enumerations.ESpaceTreeFolder.USER_INTERFACE, ESpaceTreeFolder.USER_INTERFACE },
            { Model.Enumerations.ESpaceTreeFolder.SCREENS, ESpaceTreeFolder.SCREENS },
            { Model.Enumerations.ESpaceTreeFolder.BLOCKS, ESpaceTreeFolder.BLOCKS },
            { Model.Enumerations.ESpaceTreeFolder.WIDGETS, ESpaceTreeFolder.WIDGETS },
            { Model.Enumerations.ESpaceTreeFolder.STYLE_SHEETS, ESpaceTreeFolder.STYLE_SHEETS },
            { Model.Enumerations.ESpaceTreeFolder.PROCESSES, ESpaceTreeFolder.PROCESSES },
            { Model.Enumerations.ESpaceTreeFolder.TIMERS, ESpaceTreeFolder.TIMERS },
            { Model.Enumerations.ESpaceTreeFolder.CONTINUOUS_PROCESSES, ESpaceTreeFolder.CONTINUOUS_PROCESSES },
            { Model.Enumerations.ESpaceTreeFolder.CONDITIONS, ESpaceTreeFolder.CONDITIONS },
            { Model.Enumerations.ESpaceTreeFolder.WEB_SERVICES, ESpaceTreeFolder.WEB_SERVICES },
            { Model.Enumerations.ESpaceTreeFolder.REST_APIS, ESpaceTreeFolder.REST_APIS },
            { Model.Enumerations.ESpaceTreeFolder.SERVER_ACTIONS, ESpaceTreeFolder.SERVER_ACTIONS },
            { Model.Enumerations.ESpaceTreeFolder.CLIENT_ACTIONS, ESpaceTreeFolder.CLIENT_ACTIONS },
            { Model.Enumerations.ESpaceTreeFolder.APPLICATION_ACTIONS, ESpaceTreeFolder.APPLICATION_ACTIONS },
            { Model.Enumerations.ESpaceTreeFolder.EXCEPTIONS, ESpaceTreeFolder.EXCEPTIONS },
            { Model.Enumerations.ESpaceTreeFolder.TEMPLATES, ESpaceTreeFolder.TEMPLATES },
        };

        /// <summary>
        /// Throws KeyNotFoundException for a folder with no entry in ssToApi.
        /// </summary>
        public static Model.Enumerations.ESpaceTreeFolder ToModelAPI(this BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder folder)
            => ssToApi[folder];

        /// <summary>
        /// Throws KeyNotFoundException for a folder with no entry in ApiToSS.
        /// </summary>
        public static BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder FromModelAPI(this Model.Enumerations.ESpaceTreeFolder folder)
            => ApiToSS[folder];
    }
}
