using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.CollectionExtenders
{
    /// <summary>
    /// Placeholder for adding a new argument to a parameter consumer.
    /// </summary>
    public class NewArgumentCollectionExtender : AbstractGhostPropertyCollectionExtender<NewArgumentCollectionExtender, IInputParametersConsumer, Argument>
    {
        public NewArgumentCollectionExtender()
            : base(CollectionIndex.NewArguments)
        { }

        protected override IEnumerable<PropertyDescriptor> CreateGhostProperties(IInputParametersConsumer parametersConsumer, int ghostChildIndex, bool forFindText)
        {
            // It is left out of find-text searches. The pattern also yields nothing when
            // ParametersProvider is null or doesn't allow new parameters.
            if (!forFindText && parametersConsumer.ParametersProvider is { MayAddNewParameter: true })
                yield return new NewArgumentPropertyDescriptor(parametersConsumer, parametersConsumer.ParametersProviderPropertyDescriptor);
        }
    }
}
