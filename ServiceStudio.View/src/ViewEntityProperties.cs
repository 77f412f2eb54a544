/*
 * Groups the ten entity properties that the entity editor shows, each as a ViewSimpleProperty.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// The properties of an entity that the entity editor shows.
    /// </summary>
    public struct ViewEntityProperties
    {
        /// <summary>
        /// Each property is a struct returned by value, so setting a member on what a getter
        /// returns changes only that copy; assign a whole new ViewSimpleProperty instead.
        /// </summary>
        public ViewSimpleProperty label { get; set; }
        public ViewSimpleProperty labelPlural { get; set; }
        public ViewSimpleProperty identifierAttribute { get; set; }
        public ViewSimpleProperty labelAttribute { get; set; }
        public ViewSimpleProperty isActiveAttribute { get; set; }
        public ViewSimpleProperty orderByAttribute { get; set; }
        public ViewSimpleProperty updateBehaviour { get; set; }
        public ViewSimpleProperty exposeProcessEvents { get; set; }
        public ViewSimpleProperty isMultiTenant { get; set; }
        public ViewSimpleProperty showTenantIdentifier { get; set; }
    }
}
