/*
 * Role conversion from the SystemRole kind to the Role kind. Both kinds come from the same
 * AbstractRoleKind generic, closed over different nested Kind types, and anything beyond these
 * three overrides is inherited.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromSystemRoleToRole : ServiceStudio.Import.AutoRegistryKindConversion<ConversionFromSystemRoleToRole>
    {
        public override ServiceStudio.Model.AbstractObjectKind SourceKind
        {
            get
            {
                return ServiceStudio.Model.AbstractRoleKind<ServiceStudio.Model.SystemRole.Kind>.Instance;
            }
        }
        public override ServiceStudio.Model.AbstractObjectKind TargetKind
        {
            get
            {
                return ServiceStudio.Model.AbstractRoleKind<ServiceStudio.Model.Role.Kind>.Instance;
            }
        }
        public override int Order
        {
            get
            {
                // A fixed order value that does not depend on any input.
                return 683;
            }
        }
    }
}
