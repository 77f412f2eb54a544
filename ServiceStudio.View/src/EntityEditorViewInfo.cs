/*
 * Flags that tell the entity editor what to show and which index and import actions to enable,
 * with the entity's properties alongside.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// What the entity editor shows and enables.
    /// </summary>
    public struct EntityEditorViewInfo
    {
        public bool hasIndexes { get; set; }
        public bool isDeleteIndexEnabled { get; set; }
        public bool isImportFromDatabaseEnabled { get; set; }
        public bool isNewIndexEnabled { get; set; }
        public bool displayMultiTenantProps { get; set; }
        public ViewEntityProperties propertiesInfo { get; set; }
    }
}
