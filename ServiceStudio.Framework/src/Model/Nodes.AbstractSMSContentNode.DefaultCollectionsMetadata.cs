/*
 * Base class for SMS content nodes. Its XmlInclude attributes name the concrete flow, output,
 * destination, pattern, input parameter and widget types, so XmlSerializer can handle them where
 * this base type is declared. Its members supply default collection metadata, the two construction
 * paths and a fixed display string.
 */
using ServiceStudio.Serialization;
using System.Xml.Serialization;
using ServiceStudio.Expressions;
using ServiceStudio.Common;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        [XmlInclude(typeof(Flows.SmsPreparationFlow))]
        [XmlInclude(typeof(Flows.SmsScreenActionFlow))]
        [XmlInclude(typeof(SMSContentOutput))]
        [XmlInclude(typeof(SMSDestination))]
        [XmlInclude(typeof(SMSPattern))]
        [XmlInclude(typeof(Variables.SmsInputParameter))]
        [XmlInclude(typeof(Widgets.SmsButtonWidget))]
        [XmlInclude(typeof(Widgets.SmsCheckboxWidget))]
        [XmlInclude(typeof(Widgets.SmsDateTimeWidget))]
        [XmlInclude(typeof(Widgets.SmsDisplayTextWidget))]
        [XmlInclude(typeof(Widgets.SmsDynamicWidget))]
        [XmlInclude(typeof(Widgets.SmsHyperlinkWidget))]
        [XmlInclude(typeof(Widgets.SmsIfWidget))]
        [XmlInclude(typeof(Widgets.SmsImageWidget))]
        [XmlInclude(typeof(Widgets.SmsInputTextWidget))]
        [XmlInclude(typeof(Widgets.SmsListItemWidget))]
        [XmlInclude(typeof(Widgets.SmsListWidget))]
        [XmlInclude(typeof(Widgets.SmsNumericWidget))]
        [XmlInclude(typeof(Widgets.SmsSelectWidget))]
        [XmlInclude(typeof(Widgets.SmsTextWidget))]
        [XmlInclude(typeof(Widgets.PlaceholderHtmlElementWidget))]
        public abstract partial class AbstractSMSContentNode : Nodes.AbstractContentNode
        {
            /// <summary>
            /// Declared with new, so it hides the inherited static and the class named at the call
            /// site picks which version runs. It extends the AbstractContentNode defaults with SMS
            /// input parameter, placeholder HTML widget and SMS text widget metadata through
            /// CollectionMetadata.Combine.
            /// </summary>
            public new static CollectionMetadata[] DefaultCollectionsMetadata()
            {
                return CollectionMetadata.Combine(Nodes.AbstractContentNode.DefaultCollectionsMetadata(), new CollectionMetadata[]
        {
          Variables.SmsInputParameter.CollectionMetadata,
          Widgets.PlaceholderHtmlElementWidget.CollectionMetadata,
          Widgets.SmsTextWidget.CollectionMetadata
        });
            }

            /// <summary>
            /// Creates a node at the given location and leaves all setup to the base constructors.
            /// </summary>
            public AbstractSMSContentNode(ApplicationLocation location)
                : base(location)
            {
            }

            /// <summary>
            /// Protected, so only derived classes can build a node from an ASN.1 BER decode buffer;
            /// the decoding is done by the base constructor.
            /// </summary>
            protected AbstractSMSContentNode(Asn1BerDecodeBuffer buffer)
                : base(buffer)
            {
            }

            /// <summary>
            /// Returns the same SmsContent resource string for every instance, whatever the node's
            /// name or contents.
            /// </summary>
            public override string ToString()
            {
                return ServiceStudio.Resources.NodeToStringResources.SmsContent;
            }
        }
    }
}
