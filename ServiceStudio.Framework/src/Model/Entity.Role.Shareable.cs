namespace ServiceStudio.Model
{
    // Entities and roles are shared to other modules like the other top-level elements (Theme, WebBlock, UserAction...),
    // which declare the model API's IShareable forms; IESpace.AddDependency takes them in that form.
    public sealed partial class Entity : BridaNia.Model.IShareable<BridaNia.Model.Data.IEntity, BridaNia.Model.Data.IEntitySignature>, BridaNia.Model.IShareable
    {
    }

    public sealed partial class Role : BridaNia.Model.IShareable<BridaNia.Model.Logic.IRole, BridaNia.Model.Logic.IRoleSignature>, BridaNia.Model.IShareable
    {
    }
}
