/*
 * Replaces the Attachments property of a SendEmail with a wrapper descriptor. The wrapper is
 * indented one level with its group at level zero, and it is tagged with the Attachments
 * collection index. All other SendEmail properties pass through unchanged.
 */
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyTransformers
{
    /// <summary>
    /// The collection index ties the wrapper to the attachments collection, and the indentation
    /// values control how far the property and its group are indented.
    /// </summary>
    public class AttachmentWrapperPropertyDescriptor : WrapperPropertyDescriptor<ServiceStudio.Expressions.AbstractExpression, ServiceStudio.Model.NRNodes.SendEmail, ServiceStudio.Model.AbstractType>
    {
        public AttachmentWrapperPropertyDescriptor(PropertyDescriptorInfo info, PropertyDescriptor wrappedProp, SendEmail wrappedObj) : base(info, wrappedProp, wrappedObj) { }
        public override int Indentation => 1;
        public override int GroupIndentation => 0;
        public CollectionIndex CollectionIndex => CollectionIndex.Attachments;
    }

    public class AttachmentPropertyTransformer : AutoRegistryPropertyTransformer<AttachmentPropertyTransformer, SendEmail>
    {
        protected override IPropertyDescriptor TransformProperty(SendEmail sendEmail, IPropertyDescriptor originalProperty, MergeContext mergeContext, bool forFindText)
        {
            // One resource string serves as the name, the display text and the description. The
            // boolean flags are passed positionally to PropertyDescriptorInfo, so their order must
            // match its constructor.
            if (originalProperty == SendEmail.AttachmentsPropertyDescriptor)
                return new AttachmentWrapperPropertyDescriptor(new PropertyDescriptorInfo(SendEmail.AttachmentsPropertyDescriptor.PropertyType, StringResources.LookupString(201022), StringResources.LookupString(201022), null, StringResources.LookupString(201022), false, false, false, true, true, false, false, null, null), SendEmail.AttachmentsPropertyDescriptor, sendEmail);            
            return originalProperty;
        }

    }
}
