/*
 * Defines the model object for a SOAP client as an interface plus a sealed implementation. Every
 * client setting is read and written through a typed property object taken from
 * SOAPClientDescriptor, not through a field. A nested Kind singleton is the factory for loading,
 * merging or adding a client under a parent, and every parent-based path binds the new client to
 * the same descriptor instance. Child actions, structures and static entities are made through the
 * interface methods, each with this client as parent, and the Actions view recasts the base
 * client's actions to the SOAP action interface.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using BridaNia.Model.Logic.Integrations;
using ServiceStudio.Plugin.SOAP.Enumerations;
using BridaNia.ObjectKeys;
using System.Linq;

namespace ServiceStudio.Plugin.SOAP
{
    public interface ISOAPClient : IClient
    {

        AuthenticationType AuthenticationType { get; set; }
        string AuthenticationUsername { get; set; }
        string AuthenticationPassword { get; set; }
        string WSDLLocation { get; set; }
        string WSDL { get; set; }
        string Binding { get; set; }
        string OriginalName { get; set; }
        string OriginalDescription { get; set; }
        string Contract { get; set; }
        string DefaultUri { get; set; }
        string MetaData { get; set; }
        bool IsDynamicallyAuthenticated { get; set; }
        IntegratedAuthentication IntegratedAuthentication { get; set; }

        /// <summary>
        /// Hides the inherited Actions with a SOAP-typed sequence, while callers holding an IClient
        /// reference still get the base member.
        /// </summary>
        new System.Collections.Generic.IEnumerable<ISOAPAction> Actions { get; }

        /// <summary>
        /// Each Create method takes the name before the key, and the implementation reorders them
        /// for the child constructors, which take parent, key, name.
        /// </summary>
        ISOAPAction CreateAction(string name, BridaNia.Model.IKey key);
        ISOAPStructure CreateSOAPStructure(string name, BridaNia.Model.IKey key);
        ISOAPStructurePolymorphic CreateSOAPStructurePolymorphic(string name, BridaNia.Model.IKey key);
        ISOAPStaticEntity CreateSOAPStaticEntity(string name, BridaNia.Model.IKey key);
        ISOAPStaticEntityPolymorphic CreateSOAPStaticEntityPolymorphic(string name, BridaNia.Model.IKey key);

    }

    internal sealed class SOAPClient : CustomClient, ISOAPClient
    {

        /// <summary>
        /// Per-type factory and metadata. ConcreteKind returns the single shared Instance, which is
        /// how an object reaches its Kind.
        /// </summary>
        public new class Kind : CustomClient.Kind
        {
            public new static readonly SOAPClient.Kind Instance = new SOAPClient.Kind();

            public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature => ModelFeatures.ConsumeSOAP;
            /// <summary>
            /// Loader and merge both go through the key-only private constructor, so no parent or
            /// name is supplied at that point.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new SOAPClient(key);
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new SOAPClient(key);

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // The descriptor is compared by reference against the singleton, so even an equal
                // but different descriptor instance is rejected. A wrong descriptor throws before
                // any object is built.
                if (!ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<SOAPClientDescriptor>.Instance))
                { throw new System.InvalidOperationException("Object descriptor is not of the correct type"); }

                // No key is given here, because the (parent, name) constructor forwards a null
                // key.
                return new SOAPClient(parent, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.SOAP.SOAPClient";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<SOAPClientDescriptor>.Instance;

            public override System.Type ConcreteInterfaceType => typeof(ISOAPClient);
        }

        /// <summary>
        /// The settings below store nothing in this class: get and set go to the descriptor's
        /// property object with this instance as the target. The cast to Property&lt;T&gt; throws
        /// InvalidCastException if the descriptor property is not of exactly that generic type, so
        /// each property's value type must match the interface type.
        /// </summary>
        AuthenticationType ISOAPClient.AuthenticationType
        {
            get { return ((Property<AuthenticationType>)SOAPClientDescriptor.AuthenticationTypeProperty).GetValue(this); }
            set { ((Property<AuthenticationType>)SOAPClientDescriptor.AuthenticationTypeProperty).SetValue(this, value); }
        }
        string ISOAPClient.AuthenticationUsername
        {
            get { return ((Property<string>)SOAPClientDescriptor.AuthenticationUsernameProperty).GetValue(this); }
            set { ((Property<string>)SOAPClientDescriptor.AuthenticationUsernameProperty).SetValue(this, value); }
        }
        string ISOAPClient.AuthenticationPassword
        {
            get { return ((Property<string>)SOAPClientDescriptor.AuthenticationPasswordProperty).GetValue(this); }
            set { ((Property<string>)SOAPClientDescriptor.AuthenticationPasswordProperty).SetValue(this, value); }
        }
        string ISOAPClient.WSDLLocation
        {
            get { return ((Property<string>)SOAPClientDescriptor.WSDLLocationProperty).GetValue(this); }
            set { ((Property<string>)SOAPClientDescriptor.WSDLLocationProperty).SetValue(this, value); }
        }
        string ISOAPClient.WSDL
        {
            get { return ((Property<string>)SOAPClientDescriptor.WSDLProperty).GetValue(this); }
            set { ((Property<string>)SOAPClientDescriptor.WSDLProperty).SetValue(this, value); }
        }
        string ISOAPClient.Binding
        {
            get { return ((Property<string>)SOAPClientDescriptor.BindingProperty).GetValue(this); }
            set { ((Property<string>)SOAPClientDescriptor.BindingProperty).SetValue(this, value); }
        }
        string ISOAPClient.OriginalName
        {
            get { return ((Property<string>)SOAPClientDescriptor.OriginalNameProperty).GetValue(this); }
            set { ((Property<string>)SOAPClientDescriptor.OriginalNameProperty).SetValue(this, value); }
        }
        string ISOAPClient.OriginalDescription
        {
            get { return ((Property<string>)SOAPClientDescriptor.OriginalDescriptionProperty).GetValue(this); }
            set { ((Property<string>)SOAPClientDescriptor.OriginalDescriptionProperty).SetValue(this, value); }
        }
        string ISOAPClient.Contract
        {
            get { return ((Property<string>)SOAPClientDescriptor.ContractProperty).GetValue(this); }
            set { ((Property<string>)SOAPClientDescriptor.ContractProperty).SetValue(this, value); }
        }
        string ISOAPClient.DefaultUri
        {
            get { return ((Property<string>)SOAPClientDescriptor.DefaultUriProperty).GetValue(this); }
            set { ((Property<string>)SOAPClientDescriptor.DefaultUriProperty).SetValue(this, value); }
        }
        string ISOAPClient.MetaData
        {
            get { return ((Property<string>)SOAPClientDescriptor.MetaDataProperty).GetValue(this); }
            set { ((Property<string>)SOAPClientDescriptor.MetaDataProperty).SetValue(this, value); }
        }
        bool ISOAPClient.IsDynamicallyAuthenticated
        {
            get { return ((Property<bool>)SOAPClientDescriptor.IsDynamicallyAuthenticatedProperty).GetValue(this); }
            set { ((Property<bool>)SOAPClientDescriptor.IsDynamicallyAuthenticatedProperty).SetValue(this, value); }
        }

        IntegratedAuthentication ISOAPClient.IntegratedAuthentication
        {
            get { return ((Property<IntegratedAuthentication>)SOAPClientDescriptor.IntegratedAuthenticationProperty).GetValue(this); }
            set { ((Property<IntegratedAuthentication>)SOAPClientDescriptor.IntegratedAuthenticationProperty).SetValue(this, value); }
        }

        /// <summary>
        /// Cast throws InvalidCastException at the first base action that does not implement
        /// ISOAPAction. ToList takes a snapshot, so an already obtained list does not show actions
        /// added later, and an empty action set gives an empty list.
        /// </summary>
        System.Collections.Generic.IEnumerable<ISOAPAction> ISOAPClient.Actions => ((IClient)this).Actions.Cast<ISOAPAction>().ToList();

        /// <summary>
        /// ToObjectKey converts the model key into the object key the constructor needs, and the
        /// new action gets this client as its parent.
        /// </summary>
        ISOAPAction ISOAPClient.CreateAction(string name, BridaNia.Model.IKey key)
        {
            return new SOAPAction(this, ToObjectKey(key), name);
        }

        ISOAPStructure ISOAPClient.CreateSOAPStructure(string name, BridaNia.Model.IKey key)
        {
            return new SOAPStructure(this, ToObjectKey(key), name);
        }

        ISOAPStructurePolymorphic ISOAPClient.CreateSOAPStructurePolymorphic(string name, BridaNia.Model.IKey key)
        {
            return new SOAPStructurePolymorphic(this, ToObjectKey(key), name);
        }

        ISOAPStaticEntity ISOAPClient.CreateSOAPStaticEntity(string name, BridaNia.Model.IKey key)
        {
            return new SOAPStaticEntity(this, ToObjectKey(key), name);
        }

        ISOAPStaticEntityPolymorphic ISOAPClient.CreateSOAPStaticEntityPolymorphic(string name, BridaNia.Model.IKey key)
        {
            return new SOAPStaticEntityPolymorphic(this, ToObjectKey(key), name);
        }

        /// <summary>
        /// Used only by the Kind loader and merge paths.
        /// </summary>
        private SOAPClient(ObjectKey key)
            : base(key)
        { }

        public SOAPClient(AbstractObject parent, string name)
            : this(parent, null, name)
        { }

        /// <summary>
        /// All parent-based construction ends here. It binds the object to the SOAPClientDescriptor
        /// singleton, whose property objects the accessors above read and write.
        /// </summary>
        [ModelAPIConstructor]
        internal SOAPClient(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<SOAPClientDescriptor>.Instance)
        { }

        /// <summary>
        /// Rebuilds the client from an undo record, leaving all reading to the base constructor.
        /// </summary>
        public SOAPClient(IUndoDeserializer reader) : base(reader)
        { }

        /// <summary>
        /// Returns the shared Kind singleton, which links this object to its factory and
        /// descriptor.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind => Kind.Instance;
    }
}
