/*
 * Models a dropdown widget whose state lives entirely in the property and event descriptors of
 * DropdownDescriptor. The explicit IDropdown and IDropdownSignature members read and write those
 * descriptors on this instance, so both views always show the same stored values. Child widgets
 * live in the widget's single placeholder. OnPropertyChanged keeps Mandatory in line with the
 * mandatory flag of a structure field whenever Variable is rebound to one. The nested Kind
 * singleton creates instances for loading, merging and insertion into a parent, and links the
 * class to its descriptor, tag name, interface and reference kind.
 */
#region Namespaces

using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;

using System.Linq;
using IExpression = BridaNia.Model.IExpression;
using IExtendedProperty = BridaNia.Model.IExtendedProperty;
using Type = System.Type;

#endregion Namespaces

namespace ServiceStudio.Plugin.NRWidgets
{
    #region Internal

    internal sealed class Dropdown : CustomWidget, IWidgetWithReplaceableDataDescriptor, IDropdown
    {
        #region Public

        public AfterReplaceWidgets WidgetTypesToProcess => default(AfterReplaceWidgets);

        public ServiceStudio.PluginAPI.Model.UI.IWidget ContextForAfterReplaceData => null;

        IWidgetDataSource IWidgetWithReplaceableDataDescriptor.DataSource
        {
            get
            {
                // Nothing is cached here: on each read the data source is derived from the current
                // List value, so editing List changes what replace operations see.
                return DataSourceOperations.TryGetDataSource(DropdownDescriptor.ListProperty.GetValue(this));
            }
        }

        #endregion Public

        #region Privates

        /// <summary>
        /// Base handling runs first. After that, the only extra step is syncing Mandatory, and only
        /// when Variable changed. Example: Mandatory is True and Variable is rebound to a structure
        /// field whose IsMandatory is false, so Mandatory is set to false.
        /// </summary>
        public override void OnPropertyChanged(IProperty changedProperty)
        {
            base.OnPropertyChanged(changedProperty);

            // Both expressions are read on every property change, even though they are only used
            // when Variable changed.
            ServiceStudio.PluginAPI.Model.IExpression mandatoryExp = DropdownDescriptor.MandatoryProperty.GetExpression(this);
            ServiceStudio.PluginAPI.Model.IExpression variableExp = DropdownDescriptor.VariableProperty.GetExpression(this);
            
            // This is null when Mandatory has no expression or does not evaluate to a boolean. In
            // that case the sync below is skipped and Mandatory is left as it is.
            bool? isMandatory = mandatoryExp?.AsBoolean();

            // A Variable expression with no resolved type is ignored, so a half-typed or invalid
            // binding never touches Mandatory.
            if (changedProperty == DropdownDescriptor.VariableProperty && variableExp != null && variableExp.Type != null) 
            {
                // Only structure-field bindings carry a mandatory flag to copy; other associated
                // objects, such as local variables, fall through untouched.
                if (variableExp.GetAssociatedObject() is ServiceStudio.PluginAPI.Model.IStructureField)
                {
                    var structureField = variableExp.GetAssociatedObject() as ServiceStudio.PluginAPI.Model.IStructureField;

                    // The value is written only when it differs. If SetValue re-enters this
                    // method, changedProperty will be Mandatory, not Variable, so the sync cannot
                    // loop.
                    if(isMandatory != null && structureField.IsMandatory != isMandatory)
                    {
                        DropdownDescriptor.MandatoryProperty.SetValue(this, structureField.IsMandatory);
                    }
                }
            }
        }

        #endregion Privates

        #region Constructors

        /// <summary>
        /// This constructor is used only by Kind when an instance is rebuilt from a key during
        /// loading or merging; it passes no descriptor.
        /// </summary>
        private Dropdown(ObjectKey key)
            : base(key, null)
        {
        }

        /// <summary>
        /// A null key is forwarded, leaving the key choice to the base class.
        /// </summary>
        public Dropdown(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }

        /// <summary>
        /// Binds the instance to the shared DropdownDescriptor singleton, which every property
        /// accessor below depends on.
        /// </summary>
        [ModelAPIConstructor]
        internal Dropdown(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<DropdownDescriptor>.Instance)
        {
        }

        public Dropdown(IUndoDeserializer reader) : 
            base(reader)
        {
        }

        #endregion Constructors

        #region IDropdownSignature and IDropdown members

        /// <summary>
        /// The Signature and IDropdown members return the same expression; the casts assume the
        /// plugin expression object also implements the BridaNia IExpression.
        /// </summary>
        BridaNia.Model.IExpression IDropdownSignature.Variable => (BridaNia.Model.IExpression)DropdownDescriptor.VariableProperty.GetExpression(this);

        BridaNia.Model.IExpression IDropdown.Variable => (BridaNia.Model.IExpression)DropdownDescriptor.VariableProperty.GetExpression(this);

        void IDropdown.SetVariable(string value)
        {
            DropdownDescriptor.VariableProperty.SetValue(this, value);
        }

        /// <summary>
        /// List, Labels and Values are read with GetValue, while Variable, Mandatory, Enabled,
        /// EmptyValue and Style use GetExpression. In both cases the result is cast to IExpression,
        /// which throws InvalidCastException if the stored value is not one.
        /// </summary>
        BridaNia.Model.IExpression IDropdownSignature.List => (BridaNia.Model.IExpression)DropdownDescriptor.ListProperty.GetValue(this);

        BridaNia.Model.IExpression IDropdown.List => (BridaNia.Model.IExpression)DropdownDescriptor.ListProperty.GetValue(this);

        void IDropdown.SetList(string value)
        {
            DropdownDescriptor.ListProperty.SetValue(this, value);
        }

        DropdownMode IDropdownSignature.DropdownMode => DropdownDescriptor.DropdownModeProperty.GetValue(this);

        /// <summary>
        /// This is the only member that has both a getter and a setter on the interface. The other
        /// properties are changed through separate Set methods.
        /// </summary>
        DropdownMode IDropdown.DropdownMode
        {
            get { return DropdownDescriptor.DropdownModeProperty.GetValue(this); }
            set { DropdownDescriptor.DropdownModeProperty.SetValue(this, value); }
        }

        BridaNia.Model.IExpression IDropdownSignature.Labels => (BridaNia.Model.IExpression)DropdownDescriptor.LabelsProperty.GetValue(this);

        BridaNia.Model.IExpression IDropdown.Labels => (BridaNia.Model.IExpression)DropdownDescriptor.LabelsProperty.GetValue(this);

        void IDropdown.SetLabels(string value)
        {
            DropdownDescriptor.LabelsProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IDropdownSignature.Values => (BridaNia.Model.IExpression)DropdownDescriptor.ValuesProperty.GetValue(this);

        BridaNia.Model.IExpression IDropdown.Values => (BridaNia.Model.IExpression)DropdownDescriptor.ValuesProperty.GetValue(this);

        void IDropdown.SetValues(string value)
        {
            DropdownDescriptor.ValuesProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IDropdownSignature.Mandatory => (BridaNia.Model.IExpression)DropdownDescriptor.MandatoryProperty.GetExpression(this);

        BridaNia.Model.IExpression IDropdown.Mandatory => (BridaNia.Model.IExpression)DropdownDescriptor.MandatoryProperty.GetExpression(this);

        /// <summary>
        /// The string overload stores expression text. The bool overload below stores a literal
        /// value on the same descriptor.
        /// </summary>
        void IDropdown.SetMandatory(string value)
        {
            DropdownDescriptor.MandatoryProperty.SetValue(this, value);
        }

        void IDropdown.SetMandatory(bool value)
        {
            DropdownDescriptor.MandatoryProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IDropdownSignature.Enabled => (BridaNia.Model.IExpression)DropdownDescriptor.EnabledProperty.GetExpression(this);

        BridaNia.Model.IExpression IDropdown.Enabled => (BridaNia.Model.IExpression)DropdownDescriptor.EnabledProperty.GetExpression(this);

        void IDropdown.SetEnabled(string value)
        {
            DropdownDescriptor.EnabledProperty.SetValue(this, value);
        }

        void IDropdown.SetEnabled(bool value)
        {
            DropdownDescriptor.EnabledProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IDropdownSignature.EmptyValue => (BridaNia.Model.IExpression)DropdownDescriptor.EmptyValueProperty.GetExpression(this);

        BridaNia.Model.IExpression IDropdown.EmptyValue => (BridaNia.Model.IExpression)DropdownDescriptor.EmptyValueProperty.GetExpression(this);

        void IDropdown.SetEmptyValue(string value)
        {
            DropdownDescriptor.EmptyValueProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IDropdownSignature.Style => (BridaNia.Model.IExpression)DropdownDescriptor.StyleProperty.GetExpression(this);

        BridaNia.Model.IExpression IDropdown.Style => (BridaNia.Model.IExpression)DropdownDescriptor.StyleProperty.GetExpression(this);

        void IDropdown.SetStyle(string value)
        {
            DropdownDescriptor.StyleProperty.SetValue(this, value);
        }

        /// <summary>
        /// Routed through IModelObjectWithName so that IDropdown.Name and the model object's name
        /// are the same stored value.
        /// </summary>
        string IDropdown.Name
        {
            get => ((IModelObjectWithName)this).Name;
            set => ((IModelObjectWithName)this).Name = value;
        }

        /// <summary>
        /// Single() throws InvalidOperationException if the widget has zero or more than one
        /// placeholder. The cast assumes that placeholder is an IContent.
        /// </summary>
        private IContent GetContent()
        {
            return (IContent)((ServiceStudio.PluginAPI.Model.UI.ICustomWidget)this).Placeholders.Single();
        }

        /// <summary>
        /// The signature view and the IDropdown view enumerate the same placeholder content.
        /// </summary>
        IEnumerable<IMobileWidgetSignature> IDropdownSignature.Widgets => GetContent().Widgets;

        IEnumerable<IMobileWidget> IDropdown.Widgets => GetContent().Widgets;

        /// <summary>
        /// Creation is delegated to the placeholder content, so new widgets are created in that
        /// content rather than on the dropdown itself.
        /// </summary>
        T IDropdown.CreateWidget<T>(string name, IKey key)
        {
            return GetContent().CreateWidget<T>(name, key);
        }

        /// <summary>
        /// The handler comes from the descriptor's OnChange event and is cast to IBuiltinEvent.
        /// </summary>
        IBuiltinEvent IDropdown.OnChange => (IBuiltinEvent)DropdownDescriptor.OnChangeEvent.GetEventHandler(this);

        /// <summary>
        /// Both interface views expose the same base sequence, so any edit made through one is
        /// visible through the other.
        /// </summary>
        IEnumerable<IExtendedPropertySignature> IDropdownSignature.ExtendedProperties => base.ExtendedPropertiesSequence;

        ISequence<IExtendedProperty> IDropdown.ExtendedProperties => base.ExtendedPropertiesSequence;

        /// <summary>
        /// Only this widget is passed to the new property's constructor; no sequence is touched
        /// here.
        /// </summary>
        IExtendedProperty IDropdown.CreateExtendedProperty()
        {
            return new ExtendedProperty(this);
        }

        ISequence<IEvent> IDropdown.Events => base.ExtendedEventsSequence;

        IEvent IDropdown.CreateEvent()
        {
            return new ExtendedEvent(this);
        }

        /// <summary>
        /// Links every Dropdown instance to the Kind singleton below.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        #endregion IDropdownSignature and IDropdown members

        #region Kind

        public class Kind : CustomWidget.Kind
        {
            #region Singleton

            /// <summary>
            /// Hides the base Instance, so code that goes through CustomWidget.Kind.Instance gets
            /// the base kind, not this one.
            /// </summary>
            public new static readonly Kind Instance = new Kind();
            public Kind() { }

            #endregion Singleton

            #region Overrides

            public override string Keywords => "combobox, combo box";

            /// <summary>
            /// Loading and merging both use the private key-only constructor, so the descriptor is
            /// not supplied on these paths.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Dropdown(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Dropdown(key);
            }

            /// <summary>
            /// Other descriptors are rejected so that a Dropdown is never created with properties
            /// it cannot read. The key is passed as null, which matches the public two-argument
            /// constructor.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<DropdownDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }

                return new Dropdown(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.Dropdown";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<DropdownDescriptor>.Instance;

            /// <summary>
            /// Declares IDropdown as the interface that model API callers see for this kind.
            /// </summary>
            public override Type ConcreteInterfaceType => typeof(IDropdown);

            /// <summary>
            /// Pairs this kind with the ReferenceDropdown kind singleton.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind => ReferenceDropdown.Kind.Instance;

            #endregion Overrides
        }

        #endregion Kind
    }

    #endregion Internal
}
