using ServiceStudio.Properties;
namespace ServiceStudio.Presenter.PropertyExtenders
{
    using System.Collections.Generic;

    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;

    /// <summary>
    ///     Extender responsible for the IsUnused property extention
    /// </summary>
    public sealed class IsUnusedPropertyExtender : AutoRegistryPropertyExtender<IsUnusedPropertyExtender, IReferenceElementWithUsage>
    {
        /// <summary>
        ///     IsUnused property descriptor
        /// </summary>
        private static readonly PropertyDescriptor isUnusedDescriptor = new BooleanPropertyDescriptor<IReferenceElementWithUsage>(
            new ReadOnlyPropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.Boolean,
                    Resources.General_IsUnused),
                null,
                element => element.IsUnused,
                null);

        /// <summary>
        ///     Returns the IsUnused property descriptor
        /// </summary>
        /// <param name="refElem">The model object with the properties defined by this extender.</param>
        /// <param name="mergeContext">Context shared across several extenders for the same object.</param>
        /// <returns>List of property descriptors to display in the Property Pane</returns>
        protected override IEnumerable<PropertyDescriptor> GetProperties(IReferenceElementWithUsage refElem, MergeContext mergeContext, bool forFindText)
        {
            // The same static read-only descriptor is returned for every element that exposes
            // usage information. The getter evaluates element.IsUnused when the panel reads the
            // value, so the displayed flag reflects current usage rather than a value captured
            // when the descriptor was built. The setter is null, so the row can't be edited.
            yield return isUnusedDescriptor;
        }
    }
}
