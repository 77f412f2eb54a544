/*
 * Wraps one reference-parameter argument of a consumer for display in a property list. The group
 * is derived from the parent descriptor, and unused arguments are offered under their previous
 * parameter name.
 */
using System.Collections.Generic;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public sealed class ReferenceParameterArgumentWrapperPropertyDescriptor : BaseArgumentWrapperPropertyDescriptor<IReferenceParametersConsumer,
        ReferenceParameterArgument, IReferenceParameter, AbstractExpression>
    {
        /// <summary>
        /// The label of each unused argument is formatted from the name its reference parameter had
        /// previously.
        /// </summary>
        public ReferenceParameterArgumentWrapperPropertyDescriptor(string parametersProviderName, string description,
            ReferenceParameterArgument argument, IEnumerable<ReferenceParameterArgument> unusedArguments,
            PropertyDescriptor parentPropertyDescriptor) :
            base(parametersProviderName, StringResources.LookupString(200565), description, GetGroupBasedOnParentPropertyDescriptor(argument, parentPropertyDescriptor), argument, unusedArguments, parentPropertyDescriptor,
                unusedArgument => StringUtils.F(StringResources.LookupString(200585), unusedArgument.PreviousReferenceParameterValue.PreviousName))
        {
        }

        /// <summary>
        /// Names the argument's reference-parameter property as the second property this wrapper
        /// covers.
        /// </summary>
        public override PropertyDescriptor SecondWrappedProperty => ReferenceParameterArgument.ReferenceParameterPropertyDescriptor;
    }
}
