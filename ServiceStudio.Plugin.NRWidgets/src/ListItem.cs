/*
 * Models a list item widget on top of CustomWidget and keeps none of its own settings: the flags,
 * style, the three content placeholders and the click event are read or written through static
 * members of ListItemDescriptor, with this instance passed in. Each value appears twice, as a
 * read-only IListItemSignature member and a IListItemSignature-style IListItem member, and both
 * reach the same descriptor member, so the two views always agree. Instances come from the
 * parent-and-name constructors, from an undo reader, or from the nested Kind, which builds
 * key-only instances when loading or merging. Kind also ties this type to its tag, descriptor,
 * interface type and ReferenceListItem as its reference kind, and ConcreteKind returns that one
 * shared Kind.
 */
namespace ServiceStudio.Plugin.NRWidgets {
    // MARK: Class

    internal sealed class ListItem : ServiceStudio.Model.NRWebWidgets.CustomWidget, IListItem {
        // MARK: Instance Creation and Initialization

        public ListItem(
            ServiceStudio.Model.AbstractObject parent, 
            string name) : 
                this(parent, null, name) {}

        /// <summary>
        /// The public constructor forwards here with a null key, and every instance built through
        /// this path is bound to the single
        /// CustomObjectDescriptor&lt;ListItemDescriptor&gt;.Instance.
        /// </summary>
        [ServiceStudio.Model.ModelAPIConstructor]
        internal ListItem(
            ServiceStudio.Model.AbstractObject parent, 
            BridaNia.ObjectKeys.ObjectKey key, 
            string name) : 
                base(parent, key, name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ListItemDescriptor>.Instance) {}
                
        /// <summary>
        /// Passes only the key and null to the base class, with no parent, name or descriptor; only
        /// the Kind loader and merge factories call it.
        /// </summary>
        private ListItem(BridaNia.ObjectKeys.ObjectKey key) : base(key, null) {}
        
        /// <summary>
        /// Rebuilds an instance from an undo reader; all restoring is left to the base class.
        /// </summary>
        public ListItem(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {}

        // XmlReflection Constructor

        #region XmlReflection Constructor

        public new class Kind : ServiceStudio.Model.NRWebWidgets.CustomWidget.Kind {
            /// <summary>
            /// Loading and merging both produce the same bare key-only instance.
            /// </summary>
            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new ListItem(key);
            }
            
            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new ListItem(key);
            }

            public override ServiceStudio.Model.AbstractObject CreateInstanceInParent(ServiceStudio.Model.AbstractObject parent, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) {
                // Reference comparison with the shared descriptor instance, so a Kind handed
                // another widget's descriptor throws instead of creating a ListItem bound to the
                // wrong descriptor.
                if (customObjectDescriptor != ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ListItemDescriptor>.Instance)
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");

                // Same path as the public parent-and-name constructor: the key is null.
                return new ListItem(parent,  null, name);
            }

            protected override string ConcreteClassTagName {
                // Fixed tag for this kind, distinct from the tag of ReferenceListItem.Kind.
                get { return "BridaNia.Plugin.NRWidgets.ListItem"; }
            }

            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor {
                get { return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ListItemDescriptor>.Instance; }
            }

            /// <summary>
            /// Single shared Kind; ConcreteKind and CustomObjectDescriptor users refer to this one
            /// object.
            /// </summary>
            public static readonly ListItem.Kind Instance = new ListItem.Kind();

            public override System.Type ConcreteInterfaceType {
                get { return typeof(IListItem); }
            }
            
            /// <summary>
            /// Names ReferenceListItem.Kind.Instance as the kind used for references to this
            /// widget.
            /// </summary>
            public override ServiceStudio.Model.AbstractObjectKind ReferenceObjectKind {
                get { return ReferenceListItem.Kind.Instance; }
            }
        }
        #endregion

        // MARK: IListItemSignature
        #region IListItemSignature
        bool IListItemSignature.ExpandedInWebEditor {
            // The read-only view reads the same descriptor property as the IListItem getter and
            // setter below.
            get {
                return ListItemDescriptor.ExpandedInWebEditorProperty.GetValue(this);
            }
        }
        #endregion
        #region IListItem
        bool IListItem.ExpandedInWebEditor  {
            get {
                return ListItemDescriptor.ExpandedInWebEditorProperty.GetValue(this);
            }
            // Writes through the descriptor with this as owner; no local field is kept, so the
            // signature getter sees the new value at once.
            set {
                ListItemDescriptor.ExpandedInWebEditorProperty.SetValue(this, value);
            }
        }
        #endregion

        // MARK: IListItemSignature
        #region IListItemSignature
        bool IListItemSignature.TriggerActionOnFullSwipeLeft {
            get {
                return ListItemDescriptor.TriggerActionOnFullSwipeLeftProperty.GetValue(this);
            }
        }
        #endregion
        #region IListItem
        /// <summary>
        /// Same getter-and-setter pattern as ExpandedInWebEditor, on the left full-swipe flag.
        /// </summary>
        bool IListItem.TriggerActionOnFullSwipeLeft  {
            get {
                return ListItemDescriptor.TriggerActionOnFullSwipeLeftProperty.GetValue(this);
            }
            set {
                ListItemDescriptor.TriggerActionOnFullSwipeLeftProperty.SetValue(this, value);
            }
        }
        #endregion

        // MARK: IListItemSignature
        #region IListItemSignature
        bool IListItemSignature.TriggerActionOnFullSwipeRight {
            get {
                return ListItemDescriptor.TriggerActionOnFullSwipeRightProperty.GetValue(this);
            }
        }
        #endregion
        #region IListItem
        /// <summary>
        /// Same pattern for the right full-swipe flag, which is stored separately from the left
        /// one.
        /// </summary>
        bool IListItem.TriggerActionOnFullSwipeRight  {
            get {
                return ListItemDescriptor.TriggerActionOnFullSwipeRightProperty.GetValue(this);
            }
            set {
                ListItemDescriptor.TriggerActionOnFullSwipeRightProperty.SetValue(this, value);
            }
        }
        #endregion

        // MARK: IListItemSignature
        #region IListItemSignature
        BridaNia.Model.IExpression IListItemSignature.Style {
            get {
                // Style is kept as an expression: the getter casts what GetExpression returns,
                // while SetStyle takes a plain string.
                return (BridaNia.Model.IExpression)ListItemDescriptor.StyleProperty.GetExpression(this);
            }
        }
        #endregion
        #region IListItem
        BridaNia.Model.IExpression IListItem.Style {
            get {
                return (BridaNia.Model.IExpression)ListItemDescriptor.StyleProperty.GetExpression(this);
            }
        }
        /// <summary>
        /// Hands the raw string to the descriptor's SetValue; nothing here parses or checks it.
        /// </summary>
        void IListItem.SetStyle(string value) {
            ListItemDescriptor.StyleProperty.SetValue(this, value);
        }
        #endregion

        // MARK: IListItem
        #region IListItem
        string IListItem.Name {
            get {
                return Name;
            }
            // Casting to IModelObjectWithName sends the assignment through that interface's Name
            // setter rather than setting Name directly.
            set {
                ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)this).Name = value;
            }
        }
        #endregion

        // MARK: IListItemSignature
        #region IListItemSignature
        BridaNia.Model.UI.Mobile.IContentSignature IListItemSignature.LeftActions {
            get {
                // Each placeholder returns its own container from Get(this); the signature view
                // casts it to IContentSignature, the IListItem view to IContent.
                return (BridaNia.Model.UI.Mobile.IContentSignature)ListItemDescriptor.LeftActionsPlaceholder.Get(this);
            }
        }
        #endregion
        #region IListItem
        BridaNia.Model.UI.Mobile.IContent IListItem.LeftActions {
            get {
                return (BridaNia.Model.UI.Mobile.IContent)ListItemDescriptor.LeftActionsPlaceholder.Get(this);
            }
        }
        #endregion

        // MARK: IListItemSignature
        #region IListItemSignature
        BridaNia.Model.UI.Mobile.IContentSignature IListItemSignature.Content {
            get {
                return (BridaNia.Model.UI.Mobile.IContentSignature)ListItemDescriptor.ContentPlaceholder.Get(this);
            }
        }
        #endregion
        #region IListItem
        BridaNia.Model.UI.Mobile.IContent IListItem.Content {
            get {
                return (BridaNia.Model.UI.Mobile.IContent)ListItemDescriptor.ContentPlaceholder.Get(this);
            }
        }
        #endregion

        // MARK: IListItemSignature
        #region IListItemSignature
        BridaNia.Model.UI.Mobile.IContentSignature IListItemSignature.RightActions {
            get {
                return (BridaNia.Model.UI.Mobile.IContentSignature)ListItemDescriptor.RightActionsPlaceholder.Get(this);
            }
        }
        #endregion
        #region IListItem
        BridaNia.Model.UI.Mobile.IContent IListItem.RightActions {
            get {
                return (BridaNia.Model.UI.Mobile.IContent)ListItemDescriptor.RightActionsPlaceholder.Get(this);
            }
        }
        #endregion

        // MARK: IListItem
        #region IListItem
        BridaNia.Model.UI.Mobile.Events.IBuiltinEvent IListItem.OnClick {
            get {
                // Only IListItem exposes OnClick; the handler comes from the descriptor's
                // OnClickEvent and is cast to IBuiltinEvent.
                return (BridaNia.Model.UI.Mobile.Events.IBuiltinEvent)ListItemDescriptor.OnClickEvent.GetEventHandler(this);
            }
        }
        #endregion

        // MARK: IListItemSignature
        #region IListItemSignature
        System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> IListItemSignature.ExtendedProperties {
            get {
                // Both views return the same ExtendedPropertiesSequence from the base class.
                return this.ExtendedPropertiesSequence;
            }
        }
        #endregion
        #region IListItem
        BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> IListItem.ExtendedProperties {
            get {
                    return this.ExtendedPropertiesSequence;
            }
        }

        BridaNia.Model.IExtendedProperty IListItem.CreateExtendedProperty() {
            // Builds a new ExtendedProperty with this object as owner; this method itself does not
            // add it to ExtendedPropertiesSequence.
            return new ServiceStudio.Model.ExtendedProperty(this);
        }
        #endregion

        // MARK: IListItem
        #region IListItem
        BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> IListItem.Events {
            get {
                // Events exposes the base class's ExtendedEventsSequence; CreateEvent builds an
                // ExtendedEvent with this object in the same way.
                return this.ExtendedEventsSequence;
            }
        }

        BridaNia.Model.UI.Mobile.Events.IEvent IListItem.CreateEvent() {
            return new ServiceStudio.Model.ExtendedEvent(this);
        }
        #endregion

        // MARK: Custom code
        #region Custom code
        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind {
            get {
                // Returns the shared Kind.Instance defined above.
                return Kind.Instance;
            }
        }
        #endregion
    }
}
