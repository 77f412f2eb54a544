/*
 * Specializes the shared create/update generator for the Update kind, supplying its descriptor
 * words and narrowing which attributes count as audit attributes.
 */
using BridaNia.Model;
using BridaNia.Model.Data;
using IFolder = BridaNia.Model.IFolder;

namespace ServiceStudio.Presenter.CrudWrappers.Generators
{
    /// <summary>
    /// Restricts audit handling to update audit attributes only, since an update never sets
    /// creation fields.
    /// </summary>
    public class UpdateWrapperGenerator : AbstractCreateOrUpdateWrapperGenerator
    {
        private static string UpdateCrudWrapperActionText => "modified";
        private static string UpdateCrudWrapperActionVariationText => "modify";

        public UpdateWrapperGenerator(IESpace eSpace, IServerEntity entity, IFolder folder)
            : base(eSpace, entity, folder) { }

        /// <summary>
        /// The base constructor reads this before the subclass is built, and appends it to the
        /// entity name, e.g. Customer gives CustomerUpdate.
        /// </summary>
        public override CrudWrapperKind WrapperKind => CrudWrapperKind.Update;
        public override string WrapperActionDescriptor => "modified";
        public override string WrapperActionDescriptorVariation => "modify";

        /// <summary>
        /// Delegates to the update-only test, so a creation-only audit attribute returns false
        /// here.
        /// </summary>
        public override bool IsAuditAttribute(IEntityAttribute attribute)
        {
            return base.IsUpdateAuditAttribute(attribute);
        }
    }
}
