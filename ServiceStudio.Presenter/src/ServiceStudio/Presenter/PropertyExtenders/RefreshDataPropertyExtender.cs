namespace ServiceStudio.Presenter.PropertyExtenders
{
    using ServiceStudio.Model;
    using static ServiceStudio.Model.Nodes;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;

    /// <summary>
    ///     Extender responsible for the Refresh Dataset/Query/Management flow
    /// </summary>
    public abstract class RefreshDataPropertyExtender<ConcretePropertyExtender, QueryObjectType>
        : AutoRegistryPropertyExtender<ConcretePropertyExtender, RefreshQuery>
        where ConcretePropertyExtender : AutoRegistryPropertyExtender<ConcretePropertyExtender, RefreshQuery>, new()
        where QueryObjectType : IRefreshQueryTarget
    {
    }

    /// <summary>
    ///     Extender responsible for Refresh Dataset/Query/Management flow
    /// </summary>
    public class RefreshDataSetPropertyExtender
        : RefreshDataPropertyExtender<RefreshDataSetPropertyExtender, DataSet>
    {
    }
}
