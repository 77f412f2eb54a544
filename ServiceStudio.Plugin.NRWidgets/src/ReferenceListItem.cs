/*
 * Read-only counterpart of ListItem that implements only IListItemSignature, so it has no setters,
 * Name, events or factory methods. It reads each value through the same ListItemDescriptor members
 * ListItem uses, passing itself. Its nested Kind builds key-only instances for loading and merging
 * and uses the same descriptor instance as ListItem.Kind under its own tag. ListItem.Kind names
 * this Kind as its ReferenceObjectKind.
 */
namespace ServiceStudio.Plugin.NRWidgets {
    /// <summary>
    /// Object representing a reference to the ListItem template widget.
    /// </summary>
    internal sealed class ReferenceListItem : ServiceStudio.Model.NRWebWidgets.ReferenceCustomWidget, IListItemSignature {
        /// <summary>
        /// The only key-taking constructor and it is private, so instances come from Kind loading
        /// or merging or from the undo reader.
        /// </summary>
        private ReferenceListItem(BridaNia.ObjectKeys.ObjectKey key) : base(key, null) {}

        /// <summary>
        /// Restores an instance from an undo reader, leaving the work to ReferenceCustomWidget.
        /// </summary>
        public ReferenceListItem(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {}

        // XmlReflection Constructor
        #region XmlReflection Constructor
        public new class Kind : ServiceStudio.Model.NRWebWidgets.ReferenceCustomWidget.Kind {
            /// <summary>
            /// Loading and merging both create key-only instances; unlike ListItem.Kind, this Kind
            /// does not override CreateInstanceInParent.
            /// </summary>
            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new ReferenceListItem(key);
            }
            
            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new ReferenceListItem(key);
            }

            protected override string ConcreteClassTagName {
                // Own tag, distinct from ListItem.Kind's, although the descriptor is shared.
                get { return "BridaNia.Plugin.NRWidgets.ReferenceListItem"; }
            }

            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor {
                // Same descriptor instance as ListItem.Kind, so the descriptor members read below
                // apply to both types.
                get { return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ListItemDescriptor>.Instance; }
            }

            /// <summary>
            /// Shared Kind returned by ConcreteKind and by ListItem.Kind.ReferenceObjectKind.
            /// </summary>
            public static readonly ReferenceListItem.Kind Instance = new ReferenceListItem.Kind();
        }
        #endregion

        // MARK: IListItemSignature
        #region IListItemSignature
        bool IListItemSignature.ExpandedInWebEditor {
            get {
                // Reads the same descriptor property ListItem uses, with this reference object as
                // owner.
                return ListItemDescriptor.ExpandedInWebEditorProperty.GetValue(this);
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

        // MARK: IListItemSignature
        #region IListItemSignature
        bool IListItemSignature.TriggerActionOnFullSwipeRight {
            get {
                return ListItemDescriptor.TriggerActionOnFullSwipeRightProperty.GetValue(this);
            }
        }
        #endregion

        // MARK: IListItemSignature
        #region IListItemSignature
        BridaNia.Model.IExpression IListItemSignature.Style {
            get {
                // Casts the descriptor's expression to IExpression, as ListItem does; no string
                // setter exists here.
                return (BridaNia.Model.IExpression)ListItemDescriptor.StyleProperty.GetExpression(this);
            }
        }
        #endregion

        // MARK: IListItemSignature
        #region IListItemSignature
        BridaNia.Model.UI.Mobile.IContentSignature IListItemSignature.LeftActions {
            get {
                // Each placeholder getter casts its container to IContentSignature only, never to
                // the writable IContent.
                return (BridaNia.Model.UI.Mobile.IContentSignature)ListItemDescriptor.LeftActionsPlaceholder.Get(this);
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

        // MARK: IListItemSignature
        #region IListItemSignature
        BridaNia.Model.UI.Mobile.IContentSignature IListItemSignature.RightActions {
            get {
                return (BridaNia.Model.UI.Mobile.IContentSignature)ListItemDescriptor.RightActionsPlaceholder.Get(this);
            }
        }
        #endregion

        // MARK: IListItemSignature
        #region IListItemSignature
        System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> IListItemSignature.ExtendedProperties {
            get {
                // Returns the ExtendedPropertiesSequence inherited from ReferenceCustomWidget.
                return this.ExtendedPropertiesSequence;
            }
        }
        #endregion

        // MARK: Custom code
        #region Custom code
        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind {
            get {
                // Returns ReferenceListItem.Kind.Instance, not ListItem's Kind.
                return Kind.Instance;
            }
        }
        #endregion
    }
}
