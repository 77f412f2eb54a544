using ServiceStudio.Properties;
namespace ServiceStudio.Presenter.PropertyExtenders
{
    using System.Collections.Generic;

    using ServiceStudio.Model;
    using ServiceStudio.Model.PropertyDescriptors;

    /// <summary>
    ///     Extender responsible for the IsTemplatesBundle property extension
    /// </summary>
    public sealed class IsTemplatesBundlePropertyExtender : AutoRegistryPropertyExtender<IsTemplatesBundlePropertyExtender, ESpace>
    {
        /// <summary>
        ///     IsTemplatesBundle property descriptor
        /// </summary>
        private static PropertyDescriptor isTemplatesBundleDescriptor = new BooleanPropertyDescriptor<ESpace>(
            new ReadOnlyPropertyDescriptorInfo(
                BridaNia.MetaModel.Enumerations.PropertyType.Boolean,
                Resources.General_Template,
                Resources.Presenter_ESpace_IsTemplateBundle),
            null,
            g => g.IsTemplateBundle,
            null);

        /// <summary>
        ///     Returns the IsTemplatesBundle property descriptor
        /// </summary>
        /// <returns>List of property descriptors to display in the Property Pane</returns>
        protected override IEnumerable<PropertyDescriptor> GetProperties(ESpace eSpace, MergeContext mergeContext, bool forFindText)
        {
            // A single shared read-only descriptor serves every ESpace. The getter reads
            // g.IsTemplateBundle each time it is evaluated, and the setter is null, so the panel
            // shows the flag but never lets it be edited. The list always yields exactly one
            // descriptor, whatever the mergeContext or forFindText values.
            yield return isTemplatesBundleDescriptor;
        }
    }
}
