/*
 * Defines the editor model classes for three custom widgets (a form, an editable table cell and a
 * label) and for read-only reference views of a form, an editable table and a table cell. No class
 * keeps its own fields. Every property reads or writes a static property object on a descriptor
 * class (FormDescriptor, EditableTableDescriptor, EditableTableCellDescriptor, LabelDescriptor),
 * so the typed members are thin views over descriptor-held values. Container widgets reach their
 * children through their single placeholder. Each class has a nested Kind singleton that the model
 * framework calls to create instances from a loader, on merge or inside a parent, and that reports
 * the class tag, the descriptor and, for the editable classes, the interface type and the matching
 * reference Kind.
 */
namespace ServiceStudio.Plugin.Widgets {
    /// <summary>
    /// Editable form widget. It serves both the read-only IFormSignature view and the writable
    /// IForm view from the same FormDescriptor values, and it answers the replace-data queries of
    /// IWidgetWithReplaceableDataDescriptor.
    /// </summary>
    internal sealed class Form : ServiceStudio.Model.WebWidgets.CustomWidget, ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor, IForm, IFormSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject {
        /// <summary>
        /// Returns the widget that FormDescriptor's content placeholder holds for this instance, so
        /// after-replace processing works inside the form's content rather than on the form itself.
        /// </summary>
        ServiceStudio.PluginAPI.Model.UI.IWidget ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor.ContextForAfterReplaceData { get {
                return FormDescriptor.ContentPlaceholder.Get(this);
            } }
        
        /// <summary>
        /// This is a constant that does not depend on any state of the form, so every Form answers
        /// the same way.
        /// </summary>
        ServiceStudio.PluginAPI.Descriptors.Builtin.AfterReplaceWidgets ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor.WidgetTypesToProcess { get {
                return ServiceStudio.PluginAPI.Descriptors.Builtin.AfterReplaceWidgets.OnlyWidgetsThatAreInstancesOfTheSameType;
            } }
        
        /// <summary>
        /// Reads the SourceRecord expression through the typed Property&lt;IExpression&gt; cast and
        /// gives it to TryGetDataSource. Whatever that helper returns for the expression is
        /// returned unchanged.
        /// </summary>
        ServiceStudio.PluginAPI.Model.IWidgetDataSource ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor.DataSource { get {
                return ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryGetDataSource(((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.PluginAPI.Model.IExpression>)FormDescriptor.SourceRecordProperty).GetValue(this));
            } }
        
        /// <summary>
        /// Only the Kind's loader and merge factories call this constructor. It builds a bare
        /// object from its key and passes null as the base's second argument.
        /// </summary>
        private Form(BridaNia.ObjectKeys.ObjectKey key) : base(key, null) {
        }
    
        /// <summary>
        /// Convenience overload that delegates with a null key, exactly as
        /// Kind.CreateInstanceInParent does.
        /// </summary>
        public Form(ServiceStudio.Model.AbstractObject parent, string name) : this(parent, null, name) {
        }
    
        /// <summary>
        /// Binds the FormDescriptor singleton to the new object. That is the same instance
        /// Kind.Descriptor returns and CreateInstanceInParent checks against.
        /// </summary>
        [ServiceStudio.Model.ModelAPIConstructorAttribute()]
        internal Form(ServiceStudio.Model.AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key, name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.Widgets.FormDescriptor>.Instance) {
        }
    
        /// <summary>
        /// Rebuilds the form from an undo stream. All state comes from the reader through the base
        /// class.
        /// </summary>
        public Form(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
        }
    
        /// <summary>
        /// Both SourceRecord getters read the same descriptor value. The explicit cast to
        /// BridaNia's IExpression throws InvalidCastException if a non-null stored value does not
        /// implement it, and it passes null through.
        /// </summary>
        BridaNia.Model.IExpression IFormSignature.SourceRecord { get {
                return (BridaNia.Model.IExpression)((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.PluginAPI.Model.IExpression>)FormDescriptor.SourceRecordProperty).GetValue(this);
            } }
        
        BridaNia.Model.IExpression IForm.SourceRecord { get {
                return (BridaNia.Model.IExpression)((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.PluginAPI.Model.IExpression>)FormDescriptor.SourceRecordProperty).GetValue(this);
            } }
        
        /// <summary>
        /// Passes raw text to the untyped descriptor property. The typed getters read the value
        /// back as an expression, so turning the string into an expression is left to the
        /// descriptor property.
        /// </summary>
        void IForm.SetSourceRecord(string value) {
            FormDescriptor.SourceRecordProperty.SetValue(this, value);
        }
        
        /// <summary>
        /// The cast to Property&lt;LabelsPosition&gt; throws if the descriptor's property is of
        /// another type. The getter and setter of IForm below use the same cast.
        /// </summary>
        ServiceStudio.Plugin.Widgets.Enumerations.LabelsPosition IFormSignature.LabelsPosition { get {
                return ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.Widgets.Enumerations.LabelsPosition>)FormDescriptor.LabelsPositionProperty).GetValue(this);
            } }
        
        ServiceStudio.Plugin.Widgets.Enumerations.LabelsPosition IForm.LabelsPosition { get {
                return ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.Widgets.Enumerations.LabelsPosition>)FormDescriptor.LabelsPositionProperty).GetValue(this);
            } set {
                ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.Widgets.Enumerations.LabelsPosition>)FormDescriptor.LabelsPositionProperty).SetValue(this, value);
            } }
        
        /// <summary>
        /// IsEditable is read with GetExpression instead of a typed cast, because this one property
        /// accepts both a string and a bool through the two SetIsEditable overloads below.
        /// </summary>
        BridaNia.Model.IExpression IFormSignature.IsEditable { get {
                return (BridaNia.Model.IExpression)FormDescriptor.IsEditableProperty.GetExpression(this);
            } }
        
        BridaNia.Model.IExpression IForm.IsEditable { get {
                return (BridaNia.Model.IExpression)FormDescriptor.IsEditableProperty.GetExpression(this);
            } }
        
        /// <summary>
        /// Text overload. The value goes to the untyped SetValue, the same path that
        /// SetSourceRecord uses.
        /// </summary>
        void IForm.SetIsEditable(string value) {
            FormDescriptor.IsEditableProperty.SetValue(this, value);
        }

        /// <summary>
        /// Bool overload. It works only if IsEditableProperty can be cast to Property&lt;bool&gt;,
        /// so this property must support both that cast and GetExpression.
        /// </summary>
        void IForm.SetIsEditable(bool value) {
            ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<bool>)FormDescriptor.IsEditableProperty).SetValue(this, value);
        }

        /// <summary>
        /// Forwards to the IModelObjectWithName implementation, so IForm.Name and the model
        /// object's name are one stored value.
        /// </summary>
        string IForm.Name { get {
                return ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)(this)).Name;
            } set {
                ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)(this)).Name = value;
            }}
        
        /// <summary>
        /// Enumerable.Single throws InvalidOperationException when Placeholders has zero elements
        /// or more than one, and the cast throws if the one placeholder is not IContent. Widgets
        /// and CreateWidget both depend on a form having exactly one content placeholder.
        /// </summary>
        private BridaNia.Model.UI.Web.IContent GetContent() {
            return (BridaNia.Model.UI.Web.IContent)System.Linq.Enumerable.Single(((ServiceStudio.PluginAPI.Model.UI.ICustomWidget)(this)).Placeholders);
        }
        
        /// <summary>
        /// Calls GetContent again on each access, so the result always reflects the current
        /// placeholder.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> IFormSignature.Widgets { get {
                return GetContent().Widgets;
            } }
        
        /// <summary>
        /// Writable view of the same children that IFormSignature.Widgets returns.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidget> IForm.Widgets { get {
                return GetContent().Widgets;
            } }
        
        /// <summary>
        /// New children are created inside the single content placeholder, not directly under the
        /// form. The name and key are passed on unchanged.
        /// </summary>
        T IForm.CreateWidget<T>(string name, BridaNia.Model.IKey key) {
            return GetContent().CreateWidget<T>(name, key);
        }

        /// <summary>
        /// Both views of ExtendedProperties return the base class's one sequence, so changes made
        /// through IForm are seen through IFormSignature.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> IFormSignature.ExtendedProperties { get {
                return base.ExtendedPropertiesSequence;
            } }
        
        BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> IForm.ExtendedProperties { get {
                return base.ExtendedPropertiesSequence;
            } }
        
        /// <summary>
        /// Builds a new ExtendedProperty with this form as its constructor argument. This method
        /// does not itself add it to ExtendedPropertiesSequence.
        /// </summary>
        BridaNia.Model.IExtendedProperty IForm.CreateExtendedProperty() {
            return new ServiceStudio.Model.ExtendedProperty(this);
        }

        /// <summary>
        /// Links each Form instance to the shared Kind singleton, which carries the factory methods
        /// and type metadata.
        /// </summary>
        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind { get {
                return ServiceStudio.Plugin.Widgets.Form.Kind.Instance;
            } }
        
        /// <summary>
        /// Factory and metadata for Form. The framework reaches it through Kind.Instance, and
        /// ReferenceObjectKind pairs it with ReferenceForm.Kind.
        /// </summary>
        public class Kind : ServiceStudio.Model.WebWidgets.CustomWidget.Kind {
            /// <summary>
            /// Loading needs only the object key. All other state is filled in later by the
            /// framework through the base class.
            /// </summary>
            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new ServiceStudio.Plugin.Widgets.Form(key);
            }

            /// <summary>
            /// Merge creation uses the same key-only constructor as loading.
            /// </summary>
            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new ServiceStudio.Plugin.Widgets.Form(key);
            }

            /// <summary>
            /// Accepts only the FormDescriptor singleton. Passing, for example, the LabelDescriptor
            /// instance throws InvalidOperationException before any object is created. A valid call
            /// creates the form with a null key.
            /// </summary>
            public override ServiceStudio.Model.AbstractObject CreateInstanceInParent(ServiceStudio.Model.AbstractObject parent, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) {
                if ((customObjectDescriptor != ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.Widgets.FormDescriptor>.Instance)) {
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new ServiceStudio.Plugin.Widgets.Form(parent, null, name);
            }

            /// <summary>
            /// The tag is a fixed string that does not follow the C# namespace. Renaming or moving
            /// the class leaves it unchanged, but editing the string changes the tag this Kind
            /// reports.
            /// </summary>
            protected override string ConcreteClassTagName { get {
                    return "BridaNia.Plugin.Widgets.Form";
                } }

            /// <summary>
            /// Single shared Kind. ConcreteKind returns it, and so does any ReferenceObjectKind
            /// link that points at this type.
            /// </summary>
            public static readonly ServiceStudio.Plugin.Widgets.Form.Kind Instance = new ServiceStudio.Plugin.Widgets.Form.Kind();

            /// <summary>
            /// The same descriptor singleton that the ModelAPI constructor binds and
            /// CreateInstanceInParent checks against.
            /// </summary>
            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor { get {
                    return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.Widgets.FormDescriptor>.Instance;
                } }
            
            /// <summary>
            /// Reports IForm as the public interface that objects of this kind implement.
            /// </summary>
            public override System.Type ConcreteInterfaceType { get {
                    return typeof(ServiceStudio.Plugin.Widgets.IForm);
                } }

            /// <summary>
            /// Pairs the editable form with its read-only counterpart, ReferenceForm.
            /// </summary>
            public override ServiceStudio.Model.AbstractObjectKind ReferenceObjectKind { get {
                    return ServiceStudio.Plugin.Widgets.ReferenceForm.Kind.Instance;
                } }

            public Kind() {
            }
        }
    }
    
    /// <summary>
    /// Read-only table view that implements only IEditableTableSignature. It has no setters or
    /// create methods, and it reads its values from EditableTableDescriptor's static properties.
    /// </summary>
    internal sealed class ReferenceEditableTable : ServiceStudio.Model.WebWidgets.ReferenceCustomWidget, IEditableTableSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature {
        /// <summary>
        /// Key-only constructor, called only by the Kind's loader and merge factories.
        /// </summary>
        private ReferenceEditableTable(BridaNia.ObjectKeys.ObjectKey key) : base(key, null) {
        }

        /// <summary>
        /// Rebuilds the view from an undo stream through the base class.
        /// </summary>
        public ReferenceEditableTable(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
        }
    
        /// <summary>
        /// SourceRecordList uses a typed Property&lt;IExpression&gt; read, unlike LineCount below,
        /// which is read with GetExpression.
        /// </summary>
        BridaNia.Model.IExpression IEditableTableSignature.SourceRecordList { get {
                return (BridaNia.Model.IExpression)((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.PluginAPI.Model.IExpression>)EditableTableDescriptor.SourceRecordListProperty).GetValue(this);
            } }
        
        BridaNia.Model.IExpression IEditableTableSignature.LineCount { get {
                return (BridaNia.Model.IExpression)EditableTableDescriptor.LineCountProperty.GetExpression(this);
            } }
        
        /// <summary>
        /// Returns a plain bool, not an expression. The cast throws if ShowHeaderProperty is not a
        /// Property&lt;bool&gt;.
        /// </summary>
        bool IEditableTableSignature.ShowHeader { get {
                return ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<bool>)EditableTableDescriptor.ShowHeaderProperty).GetValue(this);
            } }
        
        BridaNia.Model.IExpression IEditableTableSignature.IsEditable { get {
                return (BridaNia.Model.IExpression)EditableTableDescriptor.IsEditableProperty.GetExpression(this);
            } }
        
        /// <summary>
        /// The confirmation message and AddRecordMessage below are each read as an expression with
        /// GetExpression.
        /// </summary>
        BridaNia.Model.IExpression IEditableTableSignature.DeleteConfirmationMessage { get {
                return (BridaNia.Model.IExpression)EditableTableDescriptor.DeleteConfirmationMessageProperty.GetExpression(this);
            } }
        
        BridaNia.Model.IExpression IEditableTableSignature.AddRecordMessage { get {
                return (BridaNia.Model.IExpression)EditableTableDescriptor.AddRecordMessageProperty.GetExpression(this);
            } }
        
        /// <summary>
        /// The table keeps its header cells and body cells in two separate descriptor placeholders.
        /// For that reason it does not use the single-placeholder GetContent that the other
        /// containers use.
        /// </summary>
        BridaNia.Model.UI.Web.IContentSignature IEditableTableSignature.HeaderRow { get {
                return (BridaNia.Model.UI.Web.IContentSignature)EditableTableDescriptor.HeaderCellsPlaceholder.Get(this);
            } }
        
        /// <summary>
        /// Returns the placeholder for body cells. The cast throws if that placeholder is not an
        /// IContentSignature.
        /// </summary>
        BridaNia.Model.UI.Web.IContentSignature IEditableTableSignature.Row { get {
                return (BridaNia.Model.UI.Web.IContentSignature)EditableTableDescriptor.BodyCellsPlaceholder.Get(this);
            } }
        
        /// <summary>
        /// Same base extended-property sequence as the editable classes use, offered read-only.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> IEditableTableSignature.ExtendedProperties { get {
                return base.ExtendedPropertiesSequence;
            } }

        /// <summary>
        /// Links instances to ReferenceEditableTable.Kind.Instance.
        /// </summary>
        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind { get {
                return ServiceStudio.Plugin.Widgets.ReferenceEditableTable.Kind.Instance;
            } }
        
        /// <summary>
        /// Overrides only the loader, merge, tag and descriptor members. Creation in a parent, the
        /// interface type and the reference kind are left to ReferenceCustomWidget.Kind.
        /// </summary>
        public class Kind : ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.Kind {
            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new ServiceStudio.Plugin.Widgets.ReferenceEditableTable(key);
            }

            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new ServiceStudio.Plugin.Widgets.ReferenceEditableTable(key);
            }

            /// <summary>
            /// Fixed tag string for the reference table, independent of the C# class name.
            /// </summary>
            protected override string ConcreteClassTagName { get {
                    return "BridaNia.Plugin.Widgets.ReferenceEditableTable";
                } }

            /// <summary>
            /// Shared Kind instance that ConcreteKind returns.
            /// </summary>
            public static readonly ServiceStudio.Plugin.Widgets.ReferenceEditableTable.Kind Instance = new ServiceStudio.Plugin.Widgets.ReferenceEditableTable.Kind();

            /// <summary>
            /// The same EditableTableDescriptor singleton whose static properties the getters above
            /// read.
            /// </summary>
            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor { get {
                    return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.Widgets.EditableTableDescriptor>.Instance;
                } }
            
            public Kind() {
            }
        }
    }
    
    /// <summary>
    /// Editable table cell. It has no properties of its own except its name and extended
    /// properties, and it holds child widgets in one content placeholder.
    /// </summary>
    internal sealed class EditableTableCell : ServiceStudio.Model.WebWidgets.CustomWidget, IEditableTableCell, IEditableTableCellSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject {
        /// <summary>
        /// Key-only constructor, called only by Kind's loader and merge factories.
        /// </summary>
        private EditableTableCell(BridaNia.ObjectKeys.ObjectKey key) : base(key, null) {
        }
    
        /// <summary>
        /// Delegates with a null key.
        /// </summary>
        public EditableTableCell(ServiceStudio.Model.AbstractObject parent, string name) : this(parent, null, name) {
        }
    
        /// <summary>
        /// Binds the EditableTableCellDescriptor singleton, the same instance that
        /// Kind.CreateInstanceInParent requires.
        /// </summary>
        [ServiceStudio.Model.ModelAPIConstructorAttribute()]
        internal EditableTableCell(ServiceStudio.Model.AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key, name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.Widgets.EditableTableCellDescriptor>.Instance) {
        }
    
        /// <summary>
        /// Rebuilds the cell from an undo stream.
        /// </summary>
        public EditableTableCell(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
        }
    
        /// <summary>
        /// Shares the model object's name through IModelObjectWithName, so there is no separate
        /// storage.
        /// </summary>
        string IEditableTableCell.Name { get {
                return ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)(this)).Name;
            } set {
                ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)(this)).Name = value;
            }}
        
        /// <summary>
        /// Needs exactly one placeholder of type IContent. With zero placeholders, more than one,
        /// or a placeholder of another type, the call throws, and Widgets and CreateWidget throw
        /// with it.
        /// </summary>
        private BridaNia.Model.UI.Web.IContent GetContent() {
            return (BridaNia.Model.UI.Web.IContent)System.Linq.Enumerable.Single(((ServiceStudio.PluginAPI.Model.UI.ICustomWidget)(this)).Placeholders);
        }
        
        /// <summary>
        /// Looks up the single placeholder again on every access.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> IEditableTableCellSignature.Widgets { get {
                return GetContent().Widgets;
            } }
        
        /// <summary>
        /// Writable view of the same child list.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidget> IEditableTableCell.Widgets { get {
                return GetContent().Widgets;
            } }
        
        /// <summary>
        /// Children are created inside the cell's one placeholder, with the name and key passed on
        /// unchanged.
        /// </summary>
        T IEditableTableCell.CreateWidget<T>(string name, BridaNia.Model.IKey key) {
            return GetContent().CreateWidget<T>(name, key);
        }

        /// <summary>
        /// Both views return the one base sequence.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> IEditableTableCellSignature.ExtendedProperties { get {
                return base.ExtendedPropertiesSequence;
            } }
        
        BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> IEditableTableCell.ExtendedProperties { get {
                return base.ExtendedPropertiesSequence;
            } }
        
        /// <summary>
        /// Builds a new ExtendedProperty with this cell as its argument. Adding it to the sequence
        /// is not done here.
        /// </summary>
        BridaNia.Model.IExtendedProperty IEditableTableCell.CreateExtendedProperty() {
            return new ServiceStudio.Model.ExtendedProperty(this);
        }

        /// <summary>
        /// Links instances to EditableTableCell.Kind.Instance.
        /// </summary>
        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind { get {
                return ServiceStudio.Plugin.Widgets.EditableTableCell.Kind.Instance;
            } }
        
        /// <summary>
        /// Factory and metadata for EditableTableCell, paired with ReferenceEditableTableCell.Kind.
        /// </summary>
        public class Kind : ServiceStudio.Model.WebWidgets.CustomWidget.Kind {
            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new ServiceStudio.Plugin.Widgets.EditableTableCell(key);
            }

            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new ServiceStudio.Plugin.Widgets.EditableTableCell(key);
            }

            /// <summary>
            /// Throws InvalidOperationException for any descriptor other than the
            /// EditableTableCellDescriptor singleton. Otherwise it creates the cell with a null
            /// key.
            /// </summary>
            public override ServiceStudio.Model.AbstractObject CreateInstanceInParent(ServiceStudio.Model.AbstractObject parent, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) {
                if ((customObjectDescriptor != ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.Widgets.EditableTableCellDescriptor>.Instance)) {
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new ServiceStudio.Plugin.Widgets.EditableTableCell(parent, null, name);
            }

            /// <summary>
            /// Fixed tag string. Changing it changes the tag this kind reports.
            /// </summary>
            protected override string ConcreteClassTagName { get {
                    return "BridaNia.Plugin.Widgets.EditableTableCell";
                } }

            /// <summary>
            /// Shared Kind instance used by ConcreteKind.
            /// </summary>
            public static readonly ServiceStudio.Plugin.Widgets.EditableTableCell.Kind Instance = new ServiceStudio.Plugin.Widgets.EditableTableCell.Kind();

            /// <summary>
            /// The same descriptor that the ModelAPI constructor binds and CreateInstanceInParent
            /// checks.
            /// </summary>
            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor { get {
                    return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.Widgets.EditableTableCellDescriptor>.Instance;
                } }
            
            /// <summary>
            /// Reports IEditableTableCell as the interface of objects of this kind.
            /// </summary>
            public override System.Type ConcreteInterfaceType { get {
                    return typeof(ServiceStudio.Plugin.Widgets.IEditableTableCell);
                } }

            /// <summary>
            /// Points to the read-only counterpart kind.
            /// </summary>
            public override ServiceStudio.Model.AbstractObjectKind ReferenceObjectKind { get {
                    return ServiceStudio.Plugin.Widgets.ReferenceEditableTableCell.Kind.Instance;
                } }

            public Kind() {
            }
        }
    }
    
    /// <summary>
    /// Read-only cell view that exposes only the child widgets and extended properties through
    /// IEditableTableCellSignature.
    /// </summary>
    internal sealed class ReferenceEditableTableCell : ServiceStudio.Model.WebWidgets.ReferenceCustomWidget, IEditableTableCellSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature {
        /// <summary>
        /// Key-only constructor for the loader and merge factories.
        /// </summary>
        private ReferenceEditableTableCell(BridaNia.ObjectKeys.ObjectKey key) : base(key, null) {
        }
    
        /// <summary>
        /// Rebuilds the view from an undo stream.
        /// </summary>
        public ReferenceEditableTableCell(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
        }
    
        /// <summary>
        /// The return type is only the signature, but the cast to IContent still throws if the
        /// placeholder is not an IContent. Single throws unless there is exactly one placeholder.
        /// </summary>
        private BridaNia.Model.UI.Web.IContentSignature GetContent() {
            return (BridaNia.Model.UI.Web.IContent)System.Linq.Enumerable.Single(((ServiceStudio.PluginAPI.Model.UI.ICustomWidget)(this)).Placeholders);
        }
        
        /// <summary>
        /// Read-only list of the children in the single placeholder.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> IEditableTableCellSignature.Widgets { get {
                return GetContent().Widgets;
            } }
        
        /// <summary>
        /// Same base sequence, offered read-only.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> IEditableTableCellSignature.ExtendedProperties { get {
                return base.ExtendedPropertiesSequence;
            } }
        
        /// <summary>
        /// Links instances to ReferenceEditableTableCell.Kind.Instance.
        /// </summary>
        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind { get {
                return ServiceStudio.Plugin.Widgets.ReferenceEditableTableCell.Kind.Instance;
            } }
        
        /// <summary>
        /// Overrides only loading, merging, the tag and the descriptor. Everything else comes from
        /// ReferenceCustomWidget.Kind.
        /// </summary>
        public class Kind : ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.Kind {
            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new ServiceStudio.Plugin.Widgets.ReferenceEditableTableCell(key);
            }

            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new ServiceStudio.Plugin.Widgets.ReferenceEditableTableCell(key);
            }

            /// <summary>
            /// Fixed tag string for the reference cell.
            /// </summary>
            protected override string ConcreteClassTagName { get {
                    return "BridaNia.Plugin.Widgets.ReferenceEditableTableCell";
                } }

            /// <summary>
            /// Shared Kind instance.
            /// </summary>
            public static readonly ServiceStudio.Plugin.Widgets.ReferenceEditableTableCell.Kind Instance = new ServiceStudio.Plugin.Widgets.ReferenceEditableTableCell.Kind();

            /// <summary>
            /// Uses the same EditableTableCellDescriptor singleton as the editable cell.
            /// </summary>
            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor { get {
                    return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.Widgets.EditableTableCellDescriptor>.Instance;
                } }
            
            public Kind() {
            }
        }
    }
    
    /// <summary>
    /// Read-only form view. It reads the same FormDescriptor properties as Form through
    /// IFormSignature and has no setters.
    /// </summary>
    internal sealed class ReferenceForm : ServiceStudio.Model.WebWidgets.ReferenceCustomWidget, IFormSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature {
        /// <summary>
        /// Key-only constructor, called only by the Kind's loader and merge factories.
        /// </summary>
        private ReferenceForm(BridaNia.ObjectKeys.ObjectKey key) : base(key, null) {
        }

        /// <summary>
        /// Rebuilds the view from an undo stream.
        /// </summary>
        public ReferenceForm(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
        }
    
        /// <summary>
        /// Reads with the same typed cast as Form.IFormSignature.SourceRecord, so it fails the same
        /// way if the property type differs.
        /// </summary>
        BridaNia.Model.IExpression IFormSignature.SourceRecord { get {
                return (BridaNia.Model.IExpression)((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.PluginAPI.Model.IExpression>)FormDescriptor.SourceRecordProperty).GetValue(this);
            } }
        
        /// <summary>
        /// The cast to Property&lt;LabelsPosition&gt; throws if the descriptor property is of
        /// another type.
        /// </summary>
        ServiceStudio.Plugin.Widgets.Enumerations.LabelsPosition IFormSignature.LabelsPosition { get {
                return ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.Widgets.Enumerations.LabelsPosition>)FormDescriptor.LabelsPositionProperty).GetValue(this);
            } }
        
        /// <summary>
        /// Read with GetExpression, matching the editable form.
        /// </summary>
        BridaNia.Model.IExpression IFormSignature.IsEditable { get {
                return (BridaNia.Model.IExpression)FormDescriptor.IsEditableProperty.GetExpression(this);
            } }
        
        /// <summary>
        /// Requires exactly one placeholder that is an IContent, just as Form.GetContent does.
        /// </summary>
        private BridaNia.Model.UI.Web.IContentSignature GetContent() {
            return (BridaNia.Model.UI.Web.IContent)System.Linq.Enumerable.Single(((ServiceStudio.PluginAPI.Model.UI.ICustomWidget)(this)).Placeholders);
        }
        
        /// <summary>
        /// Read-only list of children in the form's single placeholder.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> IFormSignature.Widgets { get {
                return GetContent().Widgets;
            } }
        
        /// <summary>
        /// Same base sequence, offered read-only.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> IFormSignature.ExtendedProperties { get {
                return base.ExtendedPropertiesSequence;
            } }

        /// <summary>
        /// Links instances to ReferenceForm.Kind.Instance, the kind that
        /// Form.Kind.ReferenceObjectKind returns.
        /// </summary>
        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind { get {
                return ServiceStudio.Plugin.Widgets.ReferenceForm.Kind.Instance;
            } }
        
        /// <summary>
        /// Overrides only the loader, merge, tag and descriptor members of
        /// ReferenceCustomWidget.Kind.
        /// </summary>
        public class Kind : ServiceStudio.Model.WebWidgets.ReferenceCustomWidget.Kind {
            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new ServiceStudio.Plugin.Widgets.ReferenceForm(key);
            }

            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new ServiceStudio.Plugin.Widgets.ReferenceForm(key);
            }

            /// <summary>
            /// Fixed tag string for the reference form.
            /// </summary>
            protected override string ConcreteClassTagName { get {
                    return "BridaNia.Plugin.Widgets.ReferenceForm";
                } }

            /// <summary>
            /// Shared instance that Form.Kind.ReferenceObjectKind and ConcreteKind both return.
            /// </summary>
            public static readonly ServiceStudio.Plugin.Widgets.ReferenceForm.Kind Instance = new ServiceStudio.Plugin.Widgets.ReferenceForm.Kind();

            /// <summary>
            /// Uses the same FormDescriptor singleton as the editable form.
            /// </summary>
            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor { get {
                    return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.Widgets.FormDescriptor>.Instance;
                } }
            
            public Kind() {
            }
        }
    }
    
    /// <summary>
    /// Editable label widget. It stores a value expression, a text string and a target widget
    /// reference in LabelDescriptor properties, and it has no child placeholder.
    /// </summary>
    internal sealed class Label : ServiceStudio.Model.WebWidgets.CustomWidget, ILabel, ILabelSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject {
        /// <summary>
        /// Key-only constructor for the loader and merge factories.
        /// </summary>
        private Label(BridaNia.ObjectKeys.ObjectKey key) : base(key, null) {
        }
    
        /// <summary>
        /// Delegates with a null key.
        /// </summary>
        public Label(ServiceStudio.Model.AbstractObject parent, string name) : this(parent, null, name) {
        }
    
        /// <summary>
        /// Binds the LabelDescriptor singleton, which Kind.CreateInstanceInParent also requires.
        /// </summary>
        [ServiceStudio.Model.ModelAPIConstructorAttribute()]
        internal Label(ServiceStudio.Model.AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key, name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.Widgets.LabelDescriptor>.Instance) {
        }
    
        /// <summary>
        /// Rebuilds the label from an undo stream.
        /// </summary>
        public Label(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
        }
    
        /// <summary>
        /// Both Value getters read LabelDescriptor.ValueProperty as an expression.
        /// </summary>
        BridaNia.Model.IExpression ILabelSignature.Value { get {
                return (BridaNia.Model.IExpression)LabelDescriptor.ValueProperty.GetExpression(this);
            } }
        
        BridaNia.Model.IExpression ILabel.Value { get {
                return (BridaNia.Model.IExpression)LabelDescriptor.ValueProperty.GetExpression(this);
            } }
        
        /// <summary>
        /// Passes raw text to the untyped SetValue. Reading it back through the Value getters gives
        /// an expression.
        /// </summary>
        void ILabel.SetValue(string value) {
            LabelDescriptor.ValueProperty.SetValue(this, value);
        }

        /// <summary>
        /// Text is a plain string read through a Property&lt;string&gt; cast, which throws if the
        /// property type differs.
        /// </summary>
        string ILabelSignature.Text { get {
                return ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<string>)LabelDescriptor.TextProperty).GetValue(this);
            } }
        
        /// <summary>
        /// The getter and setter go through the same Property&lt;string&gt; cast as the signature
        /// getter.
        /// </summary>
        string ILabel.Text { get {
                return ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<string>)LabelDescriptor.TextProperty).GetValue(this);
            } set {
                ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<string>)LabelDescriptor.TextProperty).SetValue(this, value);
            }}
        
        /// <summary>
        /// Returns the stored widget signature as it is, and null when the property holds null.
        /// </summary>
        BridaNia.Model.UI.IWidgetSignature ILabelSignature.TargetWidget { get {
                return ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<BridaNia.Model.UI.IWidgetSignature>)LabelDescriptor.TargetWidgetProperty).GetValue(this);
            } }
        
        /// <summary>
        /// The setter stores whatever signature it is given. It does not check whether that widget
        /// exists or where it sits.
        /// </summary>
        BridaNia.Model.UI.IWidgetSignature ILabel.TargetWidget { get {
                return ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<BridaNia.Model.UI.IWidgetSignature>)LabelDescriptor.TargetWidgetProperty).GetValue(this);
            } set {
                ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<BridaNia.Model.UI.IWidgetSignature>)LabelDescriptor.TargetWidgetProperty).SetValue(this, value);
            }}
        
        /// <summary>
        /// Shares the model object's name through IModelObjectWithName.
        /// </summary>
        string ILabel.Name { get {
                return ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)(this)).Name;
            } set {
                ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)(this)).Name = value;
            }}
        
        /// <summary>
        /// Both views return the one base sequence.
        /// </summary>
        System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> ILabelSignature.ExtendedProperties { get {
                return base.ExtendedPropertiesSequence;
            } }
        
        BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> ILabel.ExtendedProperties { get {
                return base.ExtendedPropertiesSequence;
            } }
        
        /// <summary>
        /// Builds a new ExtendedProperty with this label as its argument. Adding it to the sequence
        /// is not done here.
        /// </summary>
        BridaNia.Model.IExtendedProperty ILabel.CreateExtendedProperty() {
            return new ServiceStudio.Model.ExtendedProperty(this);
        }

        /// <summary>
        /// Links instances to Label.Kind.Instance.
        /// </summary>
        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind { get {
                return ServiceStudio.Plugin.Widgets.Label.Kind.Instance;
            } }
        
        /// <summary>
        /// Factory and metadata for Label, paired with the ReferenceLabel kind.
        /// </summary>
        public class Kind : ServiceStudio.Model.WebWidgets.CustomWidget.Kind {
            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new ServiceStudio.Plugin.Widgets.Label(key);
            }

            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new ServiceStudio.Plugin.Widgets.Label(key);
            }

            /// <summary>
            /// Throws InvalidOperationException unless it is given the LabelDescriptor singleton.
            /// Otherwise it creates the label with a null key.
            /// </summary>
            public override ServiceStudio.Model.AbstractObject CreateInstanceInParent(ServiceStudio.Model.AbstractObject parent, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) {
                if ((customObjectDescriptor != ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.Widgets.LabelDescriptor>.Instance)) {
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new ServiceStudio.Plugin.Widgets.Label(parent, null, name);
            }

            /// <summary>
            /// Fixed tag string for the label.
            /// </summary>
            protected override string ConcreteClassTagName { get {
                    return "BridaNia.Plugin.Widgets.Label";
                } }

            /// <summary>
            /// Shared Kind instance used by ConcreteKind.
            /// </summary>
            public static readonly ServiceStudio.Plugin.Widgets.Label.Kind Instance = new ServiceStudio.Plugin.Widgets.Label.Kind();

            /// <summary>
            /// The same descriptor that the ModelAPI constructor binds and CreateInstanceInParent
            /// checks.
            /// </summary>
            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor { get {
                    return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.Widgets.LabelDescriptor>.Instance;
                } }
            
            /// <summary>
            /// Reports ILabel as the interface of objects of this kind.
            /// </summary>
            public override System.Type ConcreteInterfaceType { get {
                    return typeof(ServiceStudio.Plugin.Widgets.ILabel);
                } }

            /// <summary>
            /// Points to ReferenceLabel.Kind.Instance as the label's read-only counterpart kind.
            /// </summary>
            public override ServiceStudio.Model.AbstractObjectKind ReferenceObjectKind { get {
                    return ServiceStudio.Plugin.Widgets.ReferenceLabel.Kind.Instance;
                } }

            public Kind() {
            }
        }
    }
}
