/*
 * Offers a single placeholder for adding a new argument to a parent's argument list. The
 * placeholder appears only when the parent consumes input parameters and its provider allows
 * another parameter. ghostChildIndex is not used, because the descriptor is tied to the provider
 * rather than to a slot.
 */
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.CollectionExtenders
{
    public class NewArgumentCollectionExtender : AbstractGhostPropertyCollectionExtender<NewArgumentCollectionExtender, IParent<Argument>, Argument>
    {
        public NewArgumentCollectionExtender()
            : base(CollectionIndex.Arguments)
        { }

        protected override IEnumerable<PropertyDescriptor> CreateGhostProperties(IParent<Argument> obj, int ghostChildIndex, bool forFindText)
        {
            // Only parents that consume input parameters get the placeholder.
            if (obj is not IInputParametersConsumer parametersConsumer)
                yield break;
            // Yields nothing during find-text collection. The property pattern also fails when
            // ParametersProvider is null, so a missing provider gives an empty sequence rather
            // than an exception.
            if (!forFindText && parametersConsumer.ParametersProvider is { MayAddNewParameter: true })
                yield return new NewArgumentPropertyDescriptor(parametersConsumer, parametersConsumer.ParametersProviderPropertyDescriptor);
        }
    }
}
