/*
 * Declares the static metadata and descriptor fields for the EventName, Handler and
 * PreviousHandlerValue properties, and the static constructor fills them in. Each property pairs a
 * PropertyMetadata with a typed descriptor.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public sealed partial class ExtendedEvent
    {
        #region Properties
        #region EventName
        public readonly static PropertyMetadata EventNamePropertyMetadata;
        public readonly static IdentifierPropertyDescriptor<ExtendedEvent> EventNamePropertyDescriptor;
        #endregion
        #region Handler
        public readonly static PropertyMetadata HandlerPropertyMetadata;
        public readonly static DestinationPropertyDescriptor<ExtendedEvent, ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs> HandlerPropertyDescriptor;
        #endregion
        #region PreviousHandlerValue
        /// <summary>
        /// PreviousHandlerValue is kept beside Handler, and the Handler descriptor reads and writes
        /// it through delegates.
        /// </summary>
        public readonly static PropertyMetadata PreviousHandlerValuePropertyMetadata;
        public readonly static PreviousValuePropertyDescriptor<ExtendedEvent> PreviousHandlerValuePropertyDescriptor;
        #endregion
        #endregion
    }
}
