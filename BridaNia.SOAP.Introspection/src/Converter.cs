/*
 * Turns System.ServiceModel and System.Web.Services description objects into this library's
 * ServiceModel and WebServices wrapper types. Each public Convert overload hands a factory lambda
 * to a shared generic Convert, which returns null for null input, reuses a wrapper already
 * recorded for the same source object, and otherwise builds a new one. Wrappers are recorded only
 * through OnNew, in a per-instance dictionary. Lookups check a process-wide static converter
 * first, so wrappers recorded there during static initialization are reused by every Converter
 * instance. Collection overloads map each element through the same cached path into a List.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using att=System.Web.Services;
using serviceModel=System.ServiceModel;

namespace BridaNia.SOAP.Introspection {

    /// <summary>
    /// Holds the mapping from source objects to their wrappers for one conversion session, and
    /// takes part in a shared static instance whose mappings every instance sees.
    /// </summary>
    internal class Converter {

        // Conversion that is always valid, regardless of the current initialization state
        // (i.e.: not only valid after ServiceModelStaticInitialize())
        private static readonly Converter staticConverter;

        /// <summary>
        /// The order here matters: staticConverter must be assigned before
        /// ServiceModelStaticInitialize runs, because that method passes the field on and would
        /// otherwise pass null.
        /// </summary>
        static Converter() {
            staticConverter = new Converter();
            ServiceModelStaticInitialize();
        }

        // This is not thread-safe!
        // But we can make sure it is not used in a multi-threaded environment.
        private Dictionary<object, ConvertedObject> convertedObjectsBySource = new Dictionary<object, ConvertedObject>();

        /// <summary>
        /// Records the wrapper for a source object so that later Convert calls return it instead of
        /// building a new one. Dictionary.Add throws ArgumentException if the same source (by its
        /// default equality) is registered twice on one instance. Convert never calls this itself,
        /// so an object is reused only if something passed it here.
        /// </summary>
        internal void OnNew(object from, ConvertedObject to) {
            convertedObjectsBySource.Add(from, to);
        }

        /// <summary>
        /// Looks the source up in the static converter first and then in this instance, returning
        /// null when neither holds it. The check against staticConverter stops the static instance
        /// from calling itself without end.
        /// </summary>
        private To GetExistingConvertedObject<From, To>(From from)
            where From: class 
            where To: ConvertedObject 
        {
            To result = null;

            // First, try getting a converted object from the static converter
            if (this != staticConverter) {
                result = staticConverter.GetExistingConvertedObject<From, To>(from);
                if (result != null) { return result; }
            }

            ConvertedObject obj;
            bool found = convertedObjectsBySource.TryGetValue(from, out obj);
            if (found) {
                // The cast throws InvalidCastException if the source was recorded with a wrapper
                // of an unrelated type.
                result = (To)obj;
            }
            return result;
        }

        /// <summary>
        /// Returns null for null input without running the factory. Otherwise it returns a recorded
        /// wrapper or the factory's result. Any arguments the factory captures, such as a wsdl
        /// string, are ignored when a wrapper is found.
        /// </summary>
        private To Convert<From, To>(From from, Func<To> conversion)
            where From: class 
            where To: ConvertedObject 
        {
            // Special case: conversion of null is always null
            if (from == null) { return null; }

            var to = GetExistingConvertedObject<From, To>(from);
            if (to == null) {
                // The new wrapper is returned as is. It is found on a later call only if it was
                // passed to OnNew along the way.
                to = conversion();
            }
            return to;
        }

        /// <summary>
        /// Converts an untyped collection by casting each element to From, which throws
        /// InvalidCastException on an element of another type. A null collection gives null and an
        /// empty one gives an empty list. A null element converts to null, so the list can hold
        /// nulls.
        /// </summary>
        private List<To> Convert<From,To>(IEnumerable collection, Func<From,To> elemConversion)
            where From: class 
            where To: ConvertedObject 
        {
            if (collection == null) { return null; }

            // ToList runs every conversion now, in enumeration order, rather than leaving a lazy
            // query. The lambda reads the current element o, so each factory wraps its own
            // element.
            return (
                from object o in collection
                 select Convert<From, To>((From)o,() => elemConversion((From)o))
            ).ToList();
        }

        /// <summary>
        /// Typed twin of the overload above, for collections that expose IEnumerable&lt;From&gt;.
        /// No casts are needed, and null and empty are handled the same way.
        /// </summary>
        private List<To> Convert<From,To>(IEnumerable<From> collection, Func<From,To> elemConversion)
            where From: class
            where To: ConvertedObject 
        {
            if (collection == null) { return null; }

            return (
                from From e in collection
                 select Convert<From, To>(e,() => elemConversion(e))
            ).ToList();
        }

        private static void ServiceModelStaticInitialize() {
            // Gives MessageVersion the static converter, so anything it converts there is recorded
            // on the instance every other converter checks first.
            ServiceModel.MessageVersion.StaticInitialize(staticConverter);
        }

        public ServiceModel.MessageDirection Convert(serviceModel.Description.MessageDirection direction) {
            // Plain enum cast on the underlying value, with no cache and no range check. The
            // underlying value 1 maps to whatever member has value 1 in the target enum.
            return (ServiceModel.MessageDirection)direction;
        }

        public ServiceModel.Binding Convert(serviceModel.Channels.Binding binding) {
            // Each overload of this form wraps one source object through the cached generic path,
            // passing this converter to the wrapper so it can convert its own child objects with
            // the same cache.
            return Convert(binding, () => new ServiceModel.Binding(this, binding));
        }

        public ServiceModel.MessageVersion Convert(serviceModel.Channels.MessageVersion messageVersion) {
            return Convert(messageVersion, () => new ServiceModel.MessageVersion(this, messageVersion));
        }

        /// <summary>
        /// The wsdl string reaches only a newly built wrapper. A wrapper already recorded for this
        /// importer is returned unchanged.
        /// </summary>
        public ServiceModel.WsdlImporter Convert(serviceModel.Description.WsdlImporter importer, string wsdl) {
            return Convert(importer, () => new ServiceModel.WsdlImporter(this, importer, wsdl));
        }

        public ServiceModel.ContractDescription Convert(serviceModel.Description.ContractDescription contract) {
            return Convert(contract, () => new ServiceModel.ContractDescription(this, contract));
        }

        public ServiceModel.MessageBodyDescription Convert(serviceModel.Description.MessageBodyDescription body) {
            return Convert(body, () => new ServiceModel.MessageBodyDescription(this, body));
        }

        public ServiceModel.MessagePartDescription Convert(serviceModel.Description.MessagePartDescription part) {
            return Convert(part, () => new ServiceModel.MessagePartDescription(this, part));
        }

        /// <summary>
        /// Declared as IEnumerable, but the value is the List built by the typed collection helper,
        /// one wrapper per endpoint.
        /// </summary>
        public IEnumerable<ServiceModel.ServiceEndpoint> Convert(serviceModel.Description.ServiceEndpointCollection endpoints) {
            return Convert<serviceModel.Description.ServiceEndpoint, ServiceModel.ServiceEndpoint>(
                endpoints, e => new ServiceModel.ServiceEndpoint(this,e)
            );
        }

        /// <summary>
        /// A null errors sequence returns null rather than an empty sequence.
        /// </summary>
        public IEnumerable<ServiceModel.MetadataConversionError> Convert(IEnumerable<serviceModel.Description.MetadataConversionError> errors) {
            return Convert<serviceModel.Description.MetadataConversionError, ServiceModel.MetadataConversionError>(
                errors, e => new ServiceModel.MetadataConversionError(this,e)
            );
        }

        public IEnumerable<ServiceModel.OperationDescription> Convert(serviceModel.Description.OperationDescriptionCollection operations) {
            return Convert<serviceModel.Description.OperationDescription, ServiceModel.OperationDescription>(
                operations, o => new ServiceModel.OperationDescription(this,o)
            );
        }

        public IEnumerable<ServiceModel.MessageDescription> Convert(serviceModel.Description.MessageDescriptionCollection messages) {
            return Convert<serviceModel.Description.MessageDescription, ServiceModel.MessageDescription>(
                messages, m => new ServiceModel.MessageDescription(this,m)
            );
        }

        public IEnumerable<ServiceModel.MessagePartDescription> Convert(serviceModel.Description.MessagePartDescriptionCollection parts) {
            return Convert<serviceModel.Description.MessagePartDescription, ServiceModel.MessagePartDescription>(
                parts, m => new ServiceModel.MessagePartDescription(this,m)
            );
        }

        /// <summary>
        /// Like the other wsdl-taking overloads, the wsdl string is used only when no wrapper is
        /// recorded yet for this service description.
        /// </summary>
        public WebServices.ServiceDescription Convert(att::Description.ServiceDescription service, string wsdl) {
            return Convert(service, () => new WebServices.ServiceDescription(this, service, wsdl));
        }

        public WebServices.Message Convert(att::Description.Message message) {
            return Convert(message, () => new WebServices.Message(this, message));
        }

        /// <summary>
        /// Named differently from Convert(MessageCollection) below, because C# cannot overload on
        /// return type alone. This wraps the whole collection as one object, cached by the
        /// collection instance, while the other returns one wrapper per message.
        /// </summary>
        public WebServices.MessageCollection ConvertToCollection(att::Description.MessageCollection messages) {
            return Convert(messages, () => new WebServices.MessageCollection(this, messages));
        }

        /// <summary>
        /// Dispatches on the runtime type, so the wrapper is cached under the concrete input or
        /// output overload. Null returns null before the switch.
        /// </summary>
        public WebServices.OperationMessage Convert(att::Description.OperationMessage message) {
            if (message == null) { return null; }

            switch (message) { 
                case att::Description.OperationInput input: return Convert(input);
                case att::Description.OperationOutput output: return Convert(output);
            }
            // Reached only for an OperationMessage that is neither an OperationInput nor an
            // OperationOutput.
            throw new ArgumentException("Unhandled message type '"+message.GetType().FullName+"'");
        }

        public WebServices.OperationInput Convert(att::Description.OperationInput message) {
            return Convert(message, () => new WebServices.OperationInput(this, message));
        }

        public WebServices.OperationOutput Convert(att::Description.OperationOutput message) {
            return Convert(message, () => new WebServices.OperationOutput(this, message));
        }

        /// <summary>
        /// Whole-collection wrapper, the counterpart of the per-element
        /// Convert(OperationMessageCollection) further down.
        /// </summary>
        public WebServices.OperationMessageCollection ConvertToCollection(att::Description.OperationMessageCollection messages) {
            return Convert(messages, () => new WebServices.OperationMessageCollection(this, messages));
        }

        public WebServices.MessagePart Convert(att::Description.MessagePart message) {
            return Convert(message, () => new WebServices.MessagePart(this, message));
        }

        public WebServices.Binding Convert(att::Description.Binding binding) {
            return Convert(binding, () => new WebServices.Binding(this, binding));
        }

        public WebServices.PortType Convert(att::Description.PortType portType) {
            return Convert(portType, () => new WebServices.PortType(this, portType));
        }

        /// <summary>
        /// As with the other wsdl-taking overloads, wsdl affects only a wrapper that is newly built
        /// here.
        /// </summary>
        public WebServices.Types Convert(att::Description.Types types, string wsdl) {
            return Convert(types, () => new WebServices.Types(this, types, wsdl));
        }

        public WebServices.Operation Convert(att::Description.Operation operation) {
            return Convert(operation, () => new WebServices.Operation(this, operation));
        }

        public WebServices.Service Convert(att::Description.Service service, string wsdl) {
            return Convert(service, () => new WebServices.Service(this, service, wsdl));
        }

        public WebServices.Import Convert(att::Description.Import import) {
            return Convert(import, () => new WebServices.Import(this, import));
        }

        public WebServices.Port Convert(att::Description.Port port) {
            return Convert(port, () => new WebServices.Port(this, port));
        }

        public WebServices.OperationBinding Convert(att::Description.OperationBinding operation) {
            return Convert(operation, () => new WebServices.OperationBinding(this, operation));
        }

        public WebServices.FaultBinding Convert(att::Description.FaultBinding fault) {
            return Convert(fault, () => new WebServices.FaultBinding(this, fault));
        }

        /// <summary>
        /// A MessageBinding is wrapped as a BindingHeaders object, cached by the MessageBinding
        /// instance.
        /// </summary>
        public WebServices.BindingHeaders Convert(att::Description.MessageBinding bindingHeaders) {
            return Convert(bindingHeaders, () => new WebServices.BindingHeaders(this, bindingHeaders));
        }

        /// <summary>
        /// Every service description in the collection gets the same wsdl string through the
        /// single-object overload.
        /// </summary>
        public List<WebServices.ServiceDescription> Convert(att::Description.ServiceDescriptionCollection services, string wsdl) {
            return Convert<att::Description.ServiceDescription, WebServices.ServiceDescription>(
                services, s => Convert(s, wsdl)
            );
        }

        /// <summary>
        /// Each element goes through the single-message overload, so a message already wrapped
        /// elsewhere yields that same wrapper in the list.
        /// </summary>
        public List<WebServices.Message> Convert(att::Description.MessageCollection messages) {
            return Convert<att::Description.Message, WebServices.Message>(
                messages, m => Convert(m)
            );
        }

        /// <summary>
        /// Elements are typed OperationMessage, so each one goes through the type dispatcher and
        /// fails with ArgumentException on an unsupported subtype.
        /// </summary>
        public List<WebServices.OperationMessage> Convert(att::Description.OperationMessageCollection messages) {
            return Convert<att::Description.OperationMessage, WebServices.OperationMessage>(
                messages, m => Convert(m)
            );
        }

        public List<WebServices.MessagePart> Convert(att::Description.MessagePartCollection messages) {
            return Convert<att::Description.MessagePart, WebServices.MessagePart>(
                messages, m => Convert(m)
            );
        }

        public List<WebServices.Binding> Convert(att::Description.BindingCollection bindings) {
            return Convert<att::Description.Binding, WebServices.Binding>(
                bindings, b => Convert(b)
            );
        }

        public List<WebServices.PortType> Convert(att::Description.PortTypeCollection portTypes) {
            return Convert<att::Description.PortType, WebServices.PortType>(
                portTypes, p => Convert(p)
            );
        }

        public List<WebServices.Operation> Convert(att::Description.OperationCollection operations) {
            return Convert<att::Description.Operation, WebServices.Operation>(
                operations, p => Convert(p)
            );
        }

        /// <summary>
        /// Shares one wsdl string across all services in the collection, as the service-description
        /// list does.
        /// </summary>
        public List<WebServices.Service> Convert(att::Description.ServiceCollection services, string wsdl) {
            return Convert<att::Description.Service, WebServices.Service>(
                services, s => Convert(s, wsdl)
            );
        }

        public List<WebServices.Import> Convert(att::Description.ImportCollection imports) {
            return Convert<att::Description.Import, WebServices.Import>(
                imports, i => Convert(i)
            );
        }

        public List<WebServices.Port> Convert(att::Description.PortCollection ports) {
            return Convert<att::Description.Port, WebServices.Port>(
                ports, p => Convert(p)
            );
        }

        public List<WebServices.OperationBinding> Convert(att::Description.OperationBindingCollection operations) {
            return Convert<att::Description.OperationBinding, WebServices.OperationBinding>(
                operations, p => Convert(p)
            );
        }

        /// <summary>
        /// Fault bindings follow the same per-element cached path as the other collection
        /// overloads.
        /// </summary>
        public List<WebServices.FaultBinding> Convert(att::Description.FaultBindingCollection faults) {
            return Convert<att::Description.FaultBinding, WebServices.FaultBinding>(
                faults, f => Convert(f)
            );
        }

    }

}
