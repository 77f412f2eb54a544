/*
 * Converts folder values between the implementation's ESpaceTreeFolder enum and the Model API's
 * enum of the same name, using two static lookup tables, one per direction. The alias Model =
 * BridaNia.Model tells the two apart: Model.Enumerations.ESpaceTreeFolder is the API type, and the
 * bare name is the implementation type from the using directive. Both tables pair the same 18
 * folders by name, so a folder converted one way and back returns to itself. A folder that is in
 * neither table cannot be converted at all.
 */
namespace ServiceStudio.Model.API.V1
{
    using System.Collections.Generic;
    using BridaNia.Model.Implementation.Enumerations;
    using Model = BridaNia.Model;

    /// <summary>
    /// These are extension methods, so callers write folder.ToModelAPI() or
    /// apiFolder.FromModelAPI().
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Implementation-to-API table read by ToModelAPI. Its keys must match the values of
        /// ApiToSS, because a folder added here but not there converts in one direction only.
        /// </summary>
        private static readonly Dictionary<ESpaceTreeFolder, Model.Enumerations.ESpaceTreeFolder> ssToApi = new()
        {
            { ESpaceTreeFolder.Entities, Model.Enumerations.ESpaceTreeFolder.Entities },
            { ESpaceTreeFolder.SiteProperties, Model.Enumerations.ESpaceTreeFolder.SiteProperties },
            { ESpaceTreeFolder.USER_INTERFACE, Model.Enumerations.ESpaceTreeFolder.USER_INTERFACE },
            { ESpaceTreeFolder.SCREENS, Model.Enumerations.ESpaceTreeFolder.SCREENS },
            { ESpaceTreeFolder.BLOCKS, Model.Enumerations.ESpaceTreeFolder.BLOCKS },
            { ESpaceTreeFolder.WIDGETS, Model.Enumerations.ESpaceTreeFolder.WIDGETS },
            { ESpaceTreeFolder.STYLE_SHEETS, Model.Enumerations.ESpaceTreeFolder.STYLE_SHEETS },
            { ESpaceTreeFolder.Processes, Model.Enumerations.ESpaceTreeFolder.Processes },
            { ESpaceTreeFolder.Timers, Model.Enumerations.ESpaceTreeFolder.Timers },
            { ESpaceTreeFolder.CONTINUOUS_PROCESSES, Model.Enumerations.ESpaceTreeFolder.CONTINUOUS_PROCESSES },
            { ESpaceTreeFolder.Conditions, Model.Enumerations.ESpaceTreeFolder.Conditions },
            { ESpaceTreeFolder.WEB_SERVICES, Model.Enumerations.ESpaceTreeFolder.WEB_SERVICES },
            { ESpaceTreeFolder.REST_APIS, Model.Enumerations.ESpaceTreeFolder.REST_APIS },
            { ESpaceTreeFolder.ServerActions, Model.Enumerations.ESpaceTreeFolder.ServerActions },
            { ESpaceTreeFolder.ClientActions, Model.Enumerations.ESpaceTreeFolder.ClientActions },
            { ESpaceTreeFolder.APPLICATION_ACTIONS, Model.Enumerations.ESpaceTreeFolder.APPLICATION_ACTIONS },
            { ESpaceTreeFolder.Exceptions, Model.Enumerations.ESpaceTreeFolder.Exceptions },
            { ESpaceTreeFolder.TEMPLATES, Model.Enumerations.ESpaceTreeFolder.TEMPLATES },
        };

        /// <summary>
        /// API-to-implementation table read by FromModelAPI, the exact inverse of ssToApi entry by
        /// entry; for example Model.Enumerations.ESpaceTreeFolder.REST_APIS maps back to the
        /// implementation's REST_APIS.
        /// </summary>
        private static readonly Dictionary<Model.Enumerations.ESpaceTreeFolder, ESpaceTreeFolder> ApiToSS = new()
        {
            { Model.Enumerations.ESpaceTreeFolder.Entities, ESpaceTreeFolder.Entities },
            { Model.Enumerations.ESpaceTreeFolder.SiteProperties, ESpaceTreeFolder.SiteProperties },
            { Model.Enumerations.ESpaceTreeFolder.USER_INTERFACE, ESpaceTreeFolder.USER_INTERFACE },
            { Model.Enumerations.ESpaceTreeFolder.SCREENS, ESpaceTreeFolder.SCREENS },
            { Model.Enumerations.ESpaceTreeFolder.BLOCKS, ESpaceTreeFolder.BLOCKS },
            { Model.Enumerations.ESpaceTreeFolder.WIDGETS, ESpaceTreeFolder.WIDGETS },
            { Model.Enumerations.ESpaceTreeFolder.STYLE_SHEETS, ESpaceTreeFolder.STYLE_SHEETS },
            { Model.Enumerations.ESpaceTreeFolder.Processes, ESpaceTreeFolder.Processes },
            { Model.Enumerations.ESpaceTreeFolder.Timers, ESpaceTreeFolder.Timers },
            { Model.Enumerations.ESpaceTreeFolder.CONTINUOUS_PROCESSES, ESpaceTreeFolder.CONTINUOUS_PROCESSES },
            { Model.Enumerations.ESpaceTreeFolder.Conditions, ESpaceTreeFolder.Conditions },
            { Model.Enumerations.ESpaceTreeFolder.WEB_SERVICES, ESpaceTreeFolder.WEB_SERVICES },
            { Model.Enumerations.ESpaceTreeFolder.REST_APIS, ESpaceTreeFolder.REST_APIS },
            { Model.Enumerations.ESpaceTreeFolder.ServerActions, ESpaceTreeFolder.ServerActions },
            { Model.Enumerations.ESpaceTreeFolder.ClientActions, ESpaceTreeFolder.ClientActions },
            { Model.Enumerations.ESpaceTreeFolder.APPLICATION_ACTIONS, ESpaceTreeFolder.APPLICATION_ACTIONS },
            { Model.Enumerations.ESpaceTreeFolder.Exceptions, ESpaceTreeFolder.Exceptions },
            { Model.Enumerations.ESpaceTreeFolder.TEMPLATES, ESpaceTreeFolder.TEMPLATES },
        };

        /// <summary>
        /// Uses the dictionary indexer, so an implementation folder with no entry in ssToApi throws
        /// KeyNotFoundException instead of returning a default value.
        /// </summary>
        public static Model.Enumerations.ESpaceTreeFolder ToModelAPI(this BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder folder)
            => ssToApi[folder];

        /// <summary>
        /// The same indexer rule applies in reverse: any API folder missing from ApiToSS throws
        /// KeyNotFoundException.
        /// </summary>
        public static BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder FromModelAPI(this Model.Enumerations.ESpaceTreeFolder folder)
            => ApiToSS[folder];
    }
}
