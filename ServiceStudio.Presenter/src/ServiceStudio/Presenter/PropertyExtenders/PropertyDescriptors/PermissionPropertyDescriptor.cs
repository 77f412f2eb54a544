/*
 * Shows one role as a checkbox on a node that has permissions: checked when the node holds a
 * Permission for that role. Checking adds a Permission for the role if none exists, unchecking
 * deletes the matching one, and SetValue returns no CommandResult. The property name is
 * PERMISSION_PREFIX followed by the role name, so each role gets its own descriptor. During merges
 * GetMatchingProperty rebuilds the descriptor for the role matched in the other source.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using System;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public sealed class PermissionPropertyDescriptor : PropertyDescriptor<INodeWithPermissions, bool>, IChildObjectPropertyDescriptor
    {
        /// <summary>
        /// Permissions are matched to this role with ==.
        /// </summary>
        private readonly AbstractRole _role;

        public PermissionPropertyDescriptor(AbstractRole role)
            : base(new PropertyDescriptorInfo(PropertyType.CHECK_BOX, PresenterConstants.PropertyNames.PERMISSION_PREFIX + role.Name, role.DisplayName, null, PresenterConstants.PropertyGroups.PERMISSIONS,
                                              false, false, true, true, true, false, false, null, null), null, null, null)
        {
            _role = role;
        }

        public override bool GetValue(INodeWithPermissions obj)
        {
            // A null node reads as unchecked instead of throwing.
            if (obj == null) return false;
            return obj.Permissions.Any(perm => perm.Role == _role);
        }

        public override object GetDefaultValue(IObject obj)
        {
            // The default is the node's current state; a non-null obj that is not an
            // INodeWithPermissions makes the cast throw, while null reads as false.
            return GetValue((INodeWithPermissions)obj);
        }

        protected override CommandResult SetValue(INodeWithPermissions obj, bool propValue)
        {
            // Checking for an existing permission first means checking an already checked box adds
            // no duplicate. When unchecking, SingleOrDefault throws if two permissions share the
            // role, and ?. skips the delete when there is none.
            if (propValue)
            {
                if (!obj.Permissions.Any(perm => perm.Role == _role))
                    new Permission(obj, _role);
            }
            else
                obj.Permissions.SingleOrDefault(perm => perm.Role == _role)?.Delete();
            // Returns null in place of a CommandResult.
            return null;
        }

        protected override string InnerGetStringRepresentation(INodeWithPermissions obj, bool propValue, IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            // Shows the yes and no display values, not the raw bool.
            return propValue ? PresenterConstants.BooleanPropertyDisplayValues.YES : PresenterConstants.BooleanPropertyDisplayValues.NO;
        }

        public override string GetDescriptionOverride(IObject obj, string original)
        {
            var roleDescription = _role.GetDescription(true);
            // Uses the role's own description when it has one, else a formatted message built from
            // the role's display name.
            return StringUtils.IsEmpty(roleDescription) ? StringUtils.F(PresenterConstants.PropertyDescriptions.PermissionForRoleWithoutDescription, _role.DisplayName) : roleDescription;
        }

        public override String GetChangeCommandDisplayName(AbstractObject obj, object value)
        {
            // For value true this gives ADD_PERMISSION, then the role's display name, then " to
            // module"; false uses REMOVE_PERMISSION; a non-bool value makes the cast throw.
            return ((bool)value ? PresenterConstants.CommandsDisplayName.ADD_PERMISSION : PresenterConstants.CommandsDisplayName.REMOVE_PERMISSION) + _role.DisplayName + " to module";
        }

        public override PropertyDescriptor GetMatchingProperty(MergeSource source)
        {
            // Finds the counterpart of this role in the merge source; with none, no matching
            // property is returned.
            AbstractRole matchingRole = (AbstractRole)_role.Match.GetObject(source);
            return matchingRole != null ? new PermissionPropertyDescriptor(matchingRole) : null;
        }

        /// <summary>
        /// Ties this descriptor to the roles collection.
        /// </summary>
        public CollectionIndex CollectionIndex => CollectionIndex.Roles;
    }
}
