/*
 * Declares callbacks to supply a TreeNode array, receive the chosen nodes with telemetry
 * parameters, open documentation by help id, and close the dialog.
 */
#region

#endregion

namespace ServiceStudio.View
{
    public delegate void ClientEntityFromServerViewAddSelectedEntitiesAndAttributesEventHandler(TreeNode[] treeNodes, ClientEntityMetricParameters telemetryParameters);
    public delegate void ClientEntityFromServerViewCloseDialogEventHandler();
    public delegate TreeNode[] ClientEntityFromServerViewGetTreeDataEventHandler();
    public delegate void ClientEntityFromServerViewOpenDocumentationEventHandler(string helpId);
}
