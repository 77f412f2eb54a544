/*
 * Supplies the Create kind and its descriptor words; everything else about the generated action
 * comes from its base class.
 */
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic.Nodes;
using IFolder = BridaNia.Model.IFolder;

namespace ServiceStudio.Presenter.CrudWrappers.Generators
{
    public class CreateWrapperGenerator : AbstractCreateOrUpdateWrapperGenerator
    {
        private static string AddAuditAttribute => "created";
        private static string AddAuditAttributeVariation => "create";

        public CreateWrapperGenerator(IESpace eSpace, IServerEntity entity, IFolder folder)
            : base(eSpace, entity, folder) { }

        public override CrudWrapperKind WrapperKind => CrudWrapperKind.Create;
        /// <summary>
        /// The base class puts this word into the action description and the start-node comment.
        /// </summary>
        public override string WrapperActionDescriptor => "created";
        public override string WrapperActionDescriptorVariation => "create";
    }
}
