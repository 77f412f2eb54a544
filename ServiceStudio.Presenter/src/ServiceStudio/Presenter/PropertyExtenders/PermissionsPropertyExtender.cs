namespace ServiceStudio.Presenter.PropertyExtenders
{
    using System.Collections.Generic;
    using System.Linq;

    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using static ServiceStudio.Model.ProcessNodes;
    using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

    /// <summary>
    /// Extender responsible for the Permissions properties extension
    /// </summary>
    public sealed class PermissionsPropertyExtender : AutoRegistryPropertyExtender<PermissionsPropertyExtender, INodeWithPermissions>
    {
        /// <summary>
        /// Returns the permission properties descriptors based on existing roles
        /// </summary>
        /// <param name="nodeWithPermissions">Object to retrieve the properties from</param>
        /// <param name="mergeContext"></param>
        /// <param name="forFindText"></param>
        /// <returns>List of property descriptors representing the permission of each role</returns>
        protected override IEnumerable<PropertyDescriptor> GetProperties(
            INodeWithPermissions nodeWithPermissions,
            MergeContext mergeContext,
            bool forFindText)
        {
            // Roles come from the whole owning ESpace, not from the node itself. As a result,
            // every role defined in the module gets one permission row, even when the node grants
            // nothing to it.
            var roles = nodeWithPermissions.AsAbstractObject.OwnerESpace.GetAllChildrenOfType<AbstractRole>();
            if (nodeWithPermissions is AbstractProcessActivity)
            {
                // Process activities leave out anonymous roles, so they never offer a permission
                // row for an anonymous role. All other node kinds still list every role, anonymous
                // ones included.
                roles = roles.Where(r => !r.IsAnonymous);
            }

            // The rows are sorted by the role's own ordering, so the panel order stays stable.
            // Each call builds fresh descriptors, one per role. If the ESpace has no roles, or
            // only anonymous ones on a process activity, the result is empty.
            return from role in roles
                orderby role
                select (PropertyDescriptor)new PermissionPropertyDescriptor(role);
        }
    }
}
