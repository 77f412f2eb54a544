/*
 * Replaces only the Value property of an Argument; every other property passes through unchanged.
 * An argument marked unused gets an UnusedPropertyDescriptor labelled with the provider name and
 * the argument's previous parameter name. Any other argument gets an
 * ArgumentWrapperPropertyDescriptor that carries the parameter's description and the consumer's
 * unused arguments. The argument's parent must be a consumer of input parameters, since it is cast
 * without a check.
 */
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyTransformers
{
    public class ArgumentsPropertyTransformer : AutoRegistryPropertyTransformer<ArgumentsPropertyTransformer, Argument>
    {
        protected override IPropertyDescriptor TransformProperty(Argument arg, IPropertyDescriptor originalProperty, MergeContext mergeContext, bool forFindText)
        {
            // This is a reference comparison against the shared static descriptor, not a
            // comparison by name.
            if (Argument.ValuePropertyDescriptor != originalProperty)
                return originalProperty;

            var parametersConsumer = (IInputParametersConsumer)arg.Parent;
            var parametersProvider = parametersConsumer.ParametersProvider;
            var unused = arg.Parameter;
            // The unused sibling arguments are sorted and passed to the wrapper alongside the
            // current argument.
            var parameters = ((IArgumentParametersConsumer<IInputParameter>)parametersConsumer)?.Arguments.Where(p => p.IsUnused).OrderBy(p => p).Cast<Argument>().ToList();
            // When the consumer no longer has a parameters provider, the provider name it had
            // before is used, so labels still show where the argument came from.
            var name = parametersProvider == null ? ((IArgumentParametersConsumer<IInputParameter>)parametersConsumer).PreviousParametersProviderValue?.PreviousName : parametersProvider.AsAbstractObject.Name;

            var argParent = (IArgumentParametersConsumer<IInputParameter>)arg.Parent;
            var parametersProviderPropertyDescriptor = argParent.ParametersProviderPropertyDescriptor;
            // The group is taken from the consumer's provider descriptor, so the unused entry
            // appears next to the provider property.
            if (arg.IsUnused) return new UnusedPropertyDescriptor<IInputParametersConsumer, Argument, Expressions.AbstractExpression>(Argument.ValuePropertyDescriptor, name + StringResources.LookupString(202469) + arg.PreviousParameterValue?.PreviousName,
                                                                                                                                             StringUtils.F(StringResources.LookupString(202484), arg.DisplayName),
                                                                                                                                             StringUtils.F(StringResources.LookupString(200967), arg.DisplayName),
                                                                                                                                             parametersProviderPropertyDescriptor.GetGroup(argParent),
                                                                                                                                             parametersProviderPropertyDescriptor, arg);

            var argumentDescription = arg.Parameter.AsAbstractObject.GetDescription(true);
            // An empty parameter description falls back to a standard text that includes the
            // argument's display name.
            if (StringUtils.IsEmpty(argumentDescription))
                argumentDescription = StringUtils.F(PresenterConstants.PropertyDescriptions.ArgumentForParameterWithoutDescription, arg.DisplayName);
            
            return new ArgumentWrapperPropertyDescriptor(name, argumentDescription, arg, parameters, parametersProviderPropertyDescriptor);
        }
    }
}
