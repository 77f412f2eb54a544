/*
 * Defines the model object for a REST callback action flow, together with the Kind factory that
 * builds it for loading, merging and creation inside a parent. The parent-based constructors hand
 * the RestCallbackActionFlowDescriptor singleton to the base class. The key-only constructor is
 * reached only through the Kind factories. Input and output parameters are exposed as typed copies
 * of the base action's lists. The callback type is read and written through a descriptor property
 * instead of a field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Undo;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Integrations;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.REST
{
    internal sealed class RestCallbackActionFlow : CustomCallbackFlow, IRestCallbackActionFlow
    { 
        /// <summary>
        /// Passes null as the second base argument. Only the Kind loader and merge factories below
        /// call this constructor.
        /// </summary>
        private RestCallbackActionFlow(ObjectKey key)
            : base(key, null) 
        {
        }

        /// <summary>
        /// Chains with a null key, so the internal constructor always receives null for key on this
        /// path.
        /// </summary>
        public RestCallbackActionFlow(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }

        /// <summary>
        /// Binds the object to the descriptor singleton, the same instance that
        /// Kind.CreateInstanceInParent compares against.
        /// </summary>
        [ModelAPIConstructor]
        internal RestCallbackActionFlow(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<RestCallbackActionFlowDescriptor>.Instance)
        {
        }  
        
        /// <summary>
        /// Rebuilds the object from an undo deserializer. All of the work happens in the base
        /// constructor.
        /// </summary>
        public RestCallbackActionFlow(IUndoDeserializer reader) : base(reader)
        {
        }

        #region Concretes
        public class Kind : CustomCallbackFlow.Kind
        {
            /// <summary>
            /// Single shared Kind. ConcreteKind returns this instance, so every flow of this class
            /// reports the same kind object.
            /// </summary>
            public static readonly RestCallbackActionFlow.Kind Instance = new RestCallbackActionFlow.Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestCallbackActionFlow(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestCallbackActionFlow(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // The check is by reference, so only the exact descriptor singleton passes. Any
                // other descriptor object, including null, reaches the throw below.
                if (ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<RestCallbackActionFlowDescriptor>.Instance))
                { 
                    return new RestCallbackActionFlow(parent, null, name); 
                }

                throw new InvalidOperationException("Object descriptor is not of the correct type");
            }

            protected override string ConcreteClassTagName
            {
                // Fixed tag text under the BridaNia.Plugin.REST prefix. It does not follow this
                // type's C# namespace, so renaming the namespace leaves it unchanged.
                get { return "BridaNia.Plugin.REST.RestCallbackActionFlow"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<RestCallbackActionFlowDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType
            {
                get { return typeof(IRestCallbackActionFlow); }
            }
        }
        #endregion Concretes
        
        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        IEnumerable<IRestCallbackActionFlowInputSignature> IRestCallbackActionFlow.InputParameters
        {
            // Casts each base input parameter to the signature interface and copies the result
            // into a new list, so callers get a snapshot. A parameter of another type makes Cast
            // throw InvalidCastException while ToList runs.
            get { return ((IAction)this).InputParameters.Cast<IRestCallbackActionFlowInputSignature>().ToList(); }
        }

        protected override BridaNia.Model.IInputParameter CreateInputParameter(string name, BridaNia.Model.IKey key) 
        {
            // Throws on every call, so any base path that creates an input parameter through this
            // override fails.
            throw new InvalidOperationException();
        }

        IEnumerable<IRestCallbackActionFlowOutputSignature> IRestCallbackActionFlow.OutputParameters 
        {
            // Same cast-and-copy approach as InputParameters, applied to the base output
            // parameters.
            get { return ((IAction)this).OutputParameters.Cast<IRestCallbackActionFlowOutputSignature>().ToList(); }
        }        

        protected override BridaNia.Model.IOutputParameter CreateOutputParameter(string name, BridaNia.Model.IKey key) 
        {
            // Throws on every call, just as CreateInputParameter does for inputs.
            throw new InvalidOperationException();
        }

        Enumerations.CallbackType IRestCallbackActionFlow.CallbackType 
        { 
            get { return RestCallbackActionFlowDescriptor.CallbackTypeProperty.GetValue(this); }
            // No field on this class holds the value. Both get and set go through
            // CallbackTypeProperty with this object as the target.
            set { RestCallbackActionFlowDescriptor.CallbackTypeProperty.SetValue(this, value); }
        }
    }
}
