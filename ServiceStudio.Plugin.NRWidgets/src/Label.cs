/*
 * Models a Label widget as three cooperating types: the editable Label, the read-only
 * ReferenceLabel used where the widget is referenced, and LabelDescriptor, which declares the
 * widget's properties, its one "content" placeholder, its validation and its initial text. Each
 * Kind builds its object type from a key while loading or merging. Property accessors on both
 * classes read and write through the descriptor's static property objects. When a widget is
 * initialized, the descriptor puts a built-in text widget in the content placeholder and sets it
 * to "label"; GetText and SetText later read or write that child.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Undo;

namespace ServiceStudio.Plugin.NRWidgets
{
    #region Widget

    /// <summary>
    /// Editable label object; each interface member forwards to a descriptor property, the single
    /// content placeholder or the base extended sequences.
    /// </summary>
    internal sealed class Label : CustomWidget, ILabel, ILabelSignature
    {
        #region Kind

        /// <summary>
        /// Factory that the model uses to create Label instances during load, merge and insertion
        /// into a parent.
        /// </summary>
        public new class Kind : CustomWidget.Kind
        {
            /// <summary>
            /// Shared singleton, also returned by ConcreteKind and used by the descriptor's
            /// GetESpaceTab.
            /// </summary>
            public static readonly Kind Instance = new Kind();
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Label(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Label(key);
            }
            /// <summary>
            /// Accepts only the LabelDescriptor singleton, compared by reference, and creates the
            /// label with a null key.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
            {
                if (!ReferenceEquals(customObjectDescriptor, LabelDescriptor.Instance))
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                return new Label(parent, null, name);
            }
            /// <summary>
            /// Tag that identifies this concrete class in stored models.
            /// </summary>
            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.Label";

            public override PluginAPI.Descriptors.CustomObjectDescriptor Descriptor => LabelDescriptor.Instance;

            public override Type ConcreteInterfaceType => typeof(ILabel);

            /// <summary>
            /// Links this kind to the kind used when the label is seen through a reference.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind => ReferenceLabel.Kind.Instance;
        }
        #endregion
        /// <summary>
        /// Used only by the Kind factories, which supply just a key; the parent is filled in later
        /// by the loader or merge.
        /// </summary>
        private Label(ObjectKey key) : base(key, null) { }

        public Label(AbstractObject parent, string name) : this(parent, null, name) { }

        /// <summary>
        /// Passes the LabelDescriptor singleton, so every label built in a parent shares one
        /// descriptor.
        /// </summary>
        [ModelAPIConstructor]
        internal Label(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, LabelDescriptor.Instance) { }

        /// <summary>
        /// Rebuilds a label from undo data.
        /// </summary>
        public Label(IUndoDeserializer reader) : base(reader) { }

        /// <summary>
        /// The signature view and the ILabel view read the same stored TargetWidget value.
        /// </summary>
        IWidgetSignature ILabelSignature.TargetWidget => LabelDescriptor.TargetWidgetProperty.GetValue(this);
        IWidgetSignature ILabel.TargetWidget
        {
            get { return LabelDescriptor.TargetWidgetProperty.GetValue(this); }
            set { LabelDescriptor.TargetWidgetProperty.SetValue(this, value); }
        }
        /// <summary>
        /// The style is read as an expression, while SetStyle below stores a plain string value.
        /// </summary>
        BridaNia.Model.IExpression ILabelSignature.Style => (BridaNia.Model.IExpression)LabelDescriptor.StyleProperty.GetExpression(this);
        BridaNia.Model.IExpression ILabel.Style => (BridaNia.Model.IExpression)LabelDescriptor.StyleProperty.GetExpression(this);
        void ILabel.SetStyle(string value)
        {
            LabelDescriptor.StyleProperty.SetValue(this, value);
        }
        /// <summary>
        /// Routes the ILabel name through the plugin API's named-object member, so both views share
        /// one name.
        /// </summary>
        string ILabel.Name
        {
            get { return ((PluginAPI.Model.IModelObjectWithName)this).Name; }
            set { ((PluginAPI.Model.IModelObjectWithName)this).Name = value; }
        }
        /// <summary>
        /// Single() throws unless exactly one placeholder exists; the descriptor declares only
        /// ContentPlaceholder, so this resolves to it.
        /// </summary>
        private IContent Content
        {
            get { return (IContent)((PluginAPI.Model.UI.ICustomWidget)this).Placeholders.Single(); }
        }
        IEnumerable<IMobileWidgetSignature> ILabelSignature.Widgets => Content.Widgets;
        IEnumerable<IMobileWidget> ILabel.Widgets => Content.Widgets;
        /// <summary>
        /// New child widgets are created inside the content placeholder.
        /// </summary>
        T ILabel.CreateWidget<T>(string name, IKey key) => Content.CreateWidget<T>(name, key);
        IEnumerable<IExtendedPropertySignature> ILabelSignature.ExtendedProperties => ExtendedPropertiesSequence;
        ISequence<IExtendedProperty> ILabel.ExtendedProperties => ExtendedPropertiesSequence;
        /// <summary>
        /// The new extended property gets this label as its owner.
        /// </summary>
        IExtendedProperty ILabel.CreateExtendedProperty() => new ExtendedProperty(this);
        ISequence<IEvent> ILabel.Events => ExtendedEventsSequence;
        IEvent ILabel.CreateEvent() => new ExtendedEvent(this);

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;
    }
    #endregion

    #region Reference Widget

    /// <summary>
    /// Read-only counterpart of Label, exposing only ILabelSignature; its Kind offers no way to
    /// create one in a parent.
    /// </summary>
    internal sealed class ReferenceLabel : ReferenceCustomWidget, ILabelSignature
    {
        #region Kind

        /// <summary>
        /// Factory for reference labels during load and merge.
        /// </summary>
        public new class Kind : ReferenceCustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceLabel(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceLabel(key);
            }
            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.ReferenceLabel";

            /// <summary>
            /// Shares the same descriptor as Label, so property objects and placeholders match.
            /// </summary>
            public override PluginAPI.Descriptors.CustomObjectDescriptor Descriptor => LabelDescriptor.Instance;
        }
        #endregion
        /// <summary>
        /// Used only by the Kind factories above.
        /// </summary>
        private ReferenceLabel(ObjectKey key) : base(key, null) { }

        public ReferenceLabel(IUndoDeserializer reader) : base(reader) { }

        IWidgetSignature ILabelSignature.TargetWidget => LabelDescriptor.TargetWidgetProperty.GetValue(this);
        BridaNia.Model.IExpression ILabelSignature.Style => (BridaNia.Model.IExpression)LabelDescriptor.StyleProperty.GetExpression(this);
        /// <summary>
        /// The placeholder is cast to IContent and then exposed only through its read-only
        /// signature.
        /// </summary>
        private IContentSignature Content
        {
            get { return (IContent)((PluginAPI.Model.UI.ICustomWidget)this).Placeholders.Single(); }
        }
        IEnumerable<IMobileWidgetSignature> ILabelSignature.Widgets => Content.Widgets;
        IEnumerable<IExtendedPropertySignature> ILabelSignature.ExtendedProperties => ExtendedPropertiesSequence;

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;
    }
    #endregion

    #region Widget Descriptor

    /// <summary>
    /// Registers the descriptor under a fixed identifier and sets how the widget appears in the
    /// tools, with the name optional.
    /// </summary>
    [BridaNia.Model.Plugins.CustomObject("{6e90ab02-1263-6cea-8788-f1cbc10e99a8}")]
    [PluginAPI.CustomServiceStudioObject(DisplayName = "Label", Description = "Displays text in the user interface.", Icon = "Label.ico", IsShownInTools = true, NameIsOptional = true)]
    internal sealed class LabelDescriptor : PluginAPI.Descriptors.CustomWidgetDescriptor<LabelDescriptor>, PluginAPI.Descriptors.Builtin.ILabelWidgetDescriptor
    {
        /// <summary>
        /// Initial text written into the child text widget by OnInitialize.
        /// </summary>
        private const string DefaultLabelText = "label";
        /// <summary>
        /// Its IsValidPredefinedValue filter is set in the descriptor constructor, limiting offered
        /// choices to input widgets.
        /// </summary>
        public static readonly PluginAPI.Descriptors.Properties.WidgetReferenceProperty TargetWidgetProperty = new PluginAPI.Descriptors.Properties.WidgetReferenceProperty(
            name: "TargetWidget",
            displayName: "Input Widget",
            description: "Specifies the input widget that gets focus when this Label widget is tapped.");

        /// <summary>
        /// Width and the two margins are declared by name only; ValidateProperty checks none of
        /// them.
        /// </summary>
        public static readonly PluginAPI.Descriptors.Properties.BuiltInProperty WidthProperty = new PluginAPI.Descriptors.Properties.BuiltInProperty(
            name: "Width");

        public static readonly PluginAPI.Descriptors.Properties.BuiltInProperty MarginTopProperty = new PluginAPI.Descriptors.Properties.BuiltInProperty(
            name: "MarginTop");

        public static readonly PluginAPI.Descriptors.Properties.BuiltInProperty MarginLeftProperty = new PluginAPI.Descriptors.Properties.BuiltInProperty(
            name: "MarginLeft");

        /// <summary>
        /// Defaults to an empty string; several classes are given separated by spaces.
        /// </summary>
        public static readonly PluginAPI.Descriptors.Properties.StyleProperty StyleProperty = new PluginAPI.Descriptors.Properties.StyleProperty(
            name: "Style",
            displayName: "Style Classes",
            description: "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.",
            defaultValue: "");

        /// <summary>
        /// The only placeholder; it holds the text widget that carries the label's text.
        /// </summary>
        internal static readonly PluginAPI.Descriptors.Placeholder ContentPlaceholder = new PluginAPI.Descriptors.Placeholder("content", "");

        #region Property Definitions

        /// <summary>
        /// Yields the properties in this order: target widget, width, margins, then style.
        /// </summary>
        protected sealed override IEnumerable<PluginAPI.Descriptors.Properties.Property> GetBasePropertyDefinitions()
        {
            yield return TargetWidgetProperty;

            yield return WidthProperty;
            yield return MarginTopProperty;
            yield return MarginLeftProperty;
            yield return StyleProperty;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Returns before any cast while obj is not yet initialized; after that the cast requires
        /// obj to be an ILabel.
        /// </summary>
        public sealed override void OnPropertyUpdate(PluginAPI.Model.ICustomObject obj, PluginAPI.Descriptors.Properties.Property property, object value, PluginAPI.UpdateReason reason)
        {
            if (!obj.IsInitialized)
                return;

            ILabel objT = (ILabel)obj;

            switch (property.Name)
            {
                case "TargetWidget":
                    break;
                case "Width":
                    break;
                case "MarginTop":
                    break;
                case "MarginLeft":
                    break;
                case "Style":
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Dispatches on property name; only TargetWidget has a check, and a non-ILabel obj makes
        /// the cast throw.
        /// </summary>
        public sealed override void ValidateProperty(PluginAPI.Model.ICustomObject obj, PluginAPI.Descriptors.Properties.Property property, object value, PluginAPI.Model.IValidationMessageCreator validationMessageCreator)
        {
            ILabel objT = (ILabel)obj;

            switch (property.Name)
            {
                case "TargetWidget":
                    ValidateTargetWidgetProperty(objT, (IWidgetSignature)value, validationMessageCreator);
                    break;
                case "Width":
                    // None
                    break;
                case "MarginTop":
                    // None
                    break;
                case "MarginLeft":
                    // None
                    break;
                case "Style":
                    // None
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// A null target is accepted, so leaving the label unattached is not an error; only a
        /// non-null value that is not an input widget raises the message.
        /// </summary>
        private void ValidateTargetWidgetProperty(ILabel obj, IWidgetSignature value, PluginAPI.Model.IValidationMessageCreator validationMessageCreator)
        {
            if (value != null && !IsValidTargetWidget(value))
                validationMessageCreator.CreateErrorMessage("Invalid Property Value", "An input widget must be selected.", GetHelpUrlForProperties(obj, TargetWidgetProperty.Name));
        }
        #endregion

        #region Interface Members

        /// <summary>
        /// The widget exposes no runtime properties and no events.
        /// </summary>
        public override IEnumerable<PluginAPI.Descriptors.RuntimeProperty> RuntimeProperties
        {
            get { return Enumerable.Empty<PluginAPI.Descriptors.RuntimeProperty>(); }
        }
        public override IEnumerable<PluginAPI.Descriptors.Event> Events
        {
            get { return Enumerable.Empty<PluginAPI.Descriptors.Event>(); }
        }
        /// <summary>
        /// Labels neither carry validation properties nor aggregate validation of other widgets.
        /// </summary>
        public override bool HasValidationProperties
        {
            get { return false; }
        }
        public override bool IsValidationAggregator
        {
            get { return false; }
        }

        /// <summary>
        /// Exactly one placeholder, which Label.Content and ReferenceLabel.Content rely on through
        /// Single().
        /// </summary>
        public override IEnumerable<PluginAPI.Descriptors.Placeholder> Placeholders
        {
            get
            {
                yield return ContentPlaceholder;
            }
        }

        /// <summary>
        /// TargetWidget is the property chosen by default for a label.
        /// </summary>
        public override string GetDefaultPropertyName(PluginAPI.Model.ICustomObject obj)
        {
            return TargetWidgetProperty.Name;
        }

        protected override PluginAPI.Descriptors.IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }

        /// <summary>
        /// These overloads cast the ILabel to ICustomObject and call the public overrides further
        /// down, which return fixed identifiers.
        /// </summary>
        private string GetHelpUrl(ILabel obj)
        {
            return GetHelpUrl((PluginAPI.Model.ICustomObject)obj);
        }
        private string GetHelpUrlForProperties(ILabel obj, string propertyName)
        {
            return GetHelpUrlForProperties((PluginAPI.Model.ICustomObject)obj, propertyName);
        }

        #endregion

        #region Overridden Methods

        public override Type ConcreteInterfaceType => typeof(ILabel);
        public override Type ConcreteClassType => typeof(Label);

        #endregion

        #region Constructors

        /// <summary>
        /// Reuses the tree tab of Label's kind.
        /// </summary>
        public override string GetESpaceTab()
        {
            return Label.Kind.Instance.ESpaceTreeTab;
        }

        /// <summary>
        /// Each instance registers itself as the ILabelWidgetDescriptor implementation and sets the
        /// predicate on the static TargetWidgetProperty; a later instance replaces the earlier
        /// predicate.
        /// </summary>
        public LabelDescriptor()
        {
            PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation<PluginAPI.Descriptors.Builtin.ILabelWidgetDescriptor>(this);
            TargetWidgetProperty.IsValidPredefinedValue = w => IsValidTargetWidget(w);
        }

        #endregion

        /// <summary>
        /// The base initialization runs first so the placeholder exists before SetText creates or
        /// finds the child text widget.
        /// </summary>
        protected override void OnInitialize(PluginAPI.Model.UI.ICustomWidget widget)
        {
            base.OnInitialize(widget);
            SetText(widget, DefaultLabelText);
        }

        /// <summary>
        /// When a text child exists, the feedback selects its whole text; for the default "label"
        /// the range starts at 0 with length 5, so typing replaces it. Without a child the base
        /// feedback is used.
        /// </summary>
        public override PluginAPI.DragDrop.DropFeedback OverrideInitializationFeedback(PluginAPI.Model.ICustomObject obj)
        {
            // Show feedback for the inner text widget, if it exists
            var childTextWidget = GetChildTextWidget((PluginAPI.Model.UI.ICustomWidget)obj);

            if (childTextWidget != null)
            {
                return new PluginAPI.DragDrop.DropFeedback(
                    GetIcon(),
                    "Created a label",
                    obj,
                    childTextWidget,
                    false,
                    0,
                    childTextWidget.Value.Length);
            }

            return base.OverrideInitializationFeedback(obj);
        }

        /// <summary>
        /// Creates the child text widget if none exists, so the value is always written somewhere.
        /// </summary>
        public void SetText(PluginAPI.Model.UI.ICustomWidget widget, string text)
        {
            GetChildTextWidget(widget, true).Value = text;
        }

        /// <summary>
        /// Returns null when the content placeholder holds no text widget, since no child is
        /// created here.
        /// </summary>
        public string GetText(PluginAPI.Model.UI.ICustomWidget widget)
        {
            return GetChildTextWidget(widget)?.Value;
        }

        /// <summary>
        /// Writes the reference without running IsValidTargetWidget; the cast throws if inputWidget
        /// is not an IWidgetSignature.
        /// </summary>
        public void SetInputWidget(PluginAPI.Model.UI.ICustomWidget labelWidget, PluginAPI.Model.UI.ICustomWidget inputWidget)
        {
            TargetWidgetProperty.SetValue(labelWidget, (IWidgetSignature)inputWidget);
        }

        /// <summary>
        /// Picks the first text widget in the placeholder, skipping other widget types; one is
        /// created only when createIfMissing is true, otherwise null can be returned.
        /// </summary>
        private PluginAPI.Model.UI.IText GetChildTextWidget(PluginAPI.Model.UI.ICustomWidget widget, bool createIfMissing = false)
        {
            var contentPlaceholderWidget = ContentPlaceholder.Get(widget);

            var childTextWidget = contentPlaceholderWidget.Widgets.OfType<PluginAPI.Model.UI.IText>().FirstOrDefault();

            if (childTextWidget == null && createIfMissing)
                childTextWidget = PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateBuiltinWidget<PluginAPI.Model.UI.IText>(contentPlaceholderWidget);

            return childTextWidget;
        }

        /// <summary>
        /// True only for a custom widget whose descriptor is a generic input widget descriptor;
        /// null or any other widget gives false.
        /// </summary>
        private static bool IsValidTargetWidget(IWidgetSignature targetWidget)
        {
            return targetWidget is PluginAPI.Model.UI.ICustomWidget customWidget && customWidget.CustomWidgetDescriptor is PluginAPI.Descriptors.Builtin.IGenericInputWidgetDescriptor;
        }

        /// <summary>
        /// Returns the same identifier for every object, ignoring obj.
        /// </summary>
        public override string GetHelpUrl(PluginAPI.Model.ICustomObject obj)
        {
            return "30011";
        }

        /// <summary>
        /// Returns one identifier for every property name, so all property help points to the same
        /// target.
        /// </summary>
        public override string GetHelpUrlForProperties(PluginAPI.Model.ICustomObject obj, string propertyName)
        {
            return "30033";
        }

        /// <summary>
        /// Rendering definition typed to the label signature; it adds nothing beyond the base and
        /// is built by CreateRenderingDefinition.
        /// </summary>
        private class RenderingDefinition : AbstractRenderingDefinition<ILabelSignature>
        {
            public RenderingDefinition(LabelDescriptor owner) : base(owner) { }
        }
    }
    #endregion
}
