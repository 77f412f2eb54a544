/*
 * Describes the container widget to the plugin host: its GUID and tool metadata, its property
 * definitions, one content placeholder, and the types and rendering definition used for its
 * instances. The constructor registers the descriptor with WidgetFactory, and the
 * IContainerWidgetDescriptor methods map between the API's Alignment enum and the plugin's Align
 * enum. When Visible changes outside deserialization, the code keeps Animate and
 * VisibleWasExpression in step with whether Visible holds a literal boolean or an expression.
 * Structure-type drops go to the base handling only for a show-record container that already holds
 * widgets.
 */
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI.DragDrop;
using System.Collections.Generic;
using System.Linq;
using System;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;
using Type = System.Type;

namespace ServiceStudio.Plugin.NRWidgets
{
    /// <summary>
    /// These attributes give the type a fixed identity and describe its entry in the tools, and
    /// NameIsOptional lets instances exist without a name.
    /// </summary>
    [CustomObject("{86c6c8e9-006e-f523-6d5a-c1e803877203}")]
    [CustomServiceStudioObject(DisplayName = "Container", Description = "Groups widgets and apply styles to them. Translates into an HTML div element.", Icon = "Container.ico", IsShownInTools = true, NameIsOptional = true)]
    internal sealed class ContainerDescriptor : CustomWidgetDescriptor<ContainerDescriptor>, IContainerWidgetDescriptor, IWidgetWithStyleDescriptor
    {

        public static readonly EnumProperty<Align> AlignProperty = new EnumProperty<Align>(
        "Align",
        "Align",
        Align.Default,
        "Specifies the horizontal alignment of the widgets inside this widget.",
        "",
        false,
        false,
        new EnumProperty<Align>.Values
        {
            {Align.Default, ""},
            {Align.Left, "Left"},
            {Align.Center, "Center"},
            {Align.Right, "Right"}
        },
        (ICustomObject obj, Align value) =>
        {
            // The validator accepts every Align value, so no choice is rejected here.
            return true;
        });

        public static readonly BuiltInProperty VisibleProperty = new BuiltInProperty("Visible", "", true);

        /// <summary>
        /// Remembers whether Visible held an expression, so OnVisiblePropertyUpdated can tell a
        /// switch of kind from an edit of the same kind; it starts false.
        /// </summary>
        public static readonly BooleanProperty VisibleWasExpressionProperty = new BooleanProperty("VisibleWasExpression", "", "Internal property used to understand if the visible property changed from expression to boolean", false, "", false, false);

        /// <summary>
        /// Defaults to false; PropertyIsReadOnly locks it while Visible is a literal boolean, and
        /// InnerPropertyIsVisible hides it inside email screens.
        /// </summary>
        public static readonly BooleanProperty AnimateProperty = new BooleanProperty("Animate", "Animate", "Performs an animation on the widget when the visible property changes at runtime.", false, "", false);

        public static readonly BuiltInProperty WidthProperty = new BuiltInProperty("Width", "", false);

        public static readonly BuiltInProperty MarginTopProperty = new BuiltInProperty("MarginTop", "", false);

        public static readonly BuiltInProperty MarginLeftProperty = new BuiltInProperty("MarginLeft", "", false);

        public static readonly StyleProperty StyleProperty = new StyleProperty("Style", "Style Classes", "", "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.");


        /// <summary>
        /// This is the only placeholder the container exposes, and TryDragDropIStructureType relies
        /// on there being exactly one.
        /// </summary>
        internal static readonly Placeholder ContentPlaceholder = new Placeholder("content", "");

        public ContainerDescriptor()
        {
            // Registration happens during construction, so the factory knows this instance as the
            // IContainerWidgetDescriptor implementation once the descriptor exists.
            WidgetFactory.RegisterImplementation<IContainerWidgetDescriptor>(this);
        }

        /// <summary>
        /// Maps each of the four Alignment values one-to-one; any other value, such as an
        /// out-of-range cast integer, throws.
        /// </summary>
        private static Align ToAlign(Alignment align)
        {
            switch (align)
            {
                case Alignment.Center:
                    return Align.Center;
                case Alignment.Left:
                    return Align.Left;
                case Alignment.Right:
                    return Align.Right;
                case Alignment.Default:
                    return Align.Default;
            }
            throw new InvalidOperationException("Unexpected case in switch: " + align);
        }

        /// <summary>
        /// Inverse of ToAlign, with the same throw for values outside the four named cases.
        /// </summary>
        private static Alignment ToContainerAlignment(Align align)
        {
            switch (align)
            {
                case Align.Center:
                    return Alignment.Center;
                case Align.Left:
                    return Alignment.Left;
                case Align.Right:
                    return Alignment.Right;
                case Align.Default:
                    return Alignment.Default;
            }
            throw new InvalidOperationException("Unexpected case in switch: " + align);
        }

        public void SetAlign(ICustomWidget widget, Alignment align)
        {
            AlignProperty.SetValue(widget, ToAlign(align));
        }

        public Alignment GetAlign(ICustomWidget widget)
        {
            return ToContainerAlignment(AlignProperty.GetValue(widget));
        }

        /// <summary>
        /// Width is passed through as an untyped object with no conversion or check.
        /// </summary>
        public void SetWidth(ICustomWidget widget, object width)
        {
            WidthProperty.SetValue(widget, width);
        }

        public object GetWidth(ICustomWidget widget)
        {
            return WidthProperty.GetValue(widget);
        }

        public void SetStyle(ICustomWidget widget, string style)
        {
            StyleProperty.SetValue(widget, style);
        }

        public string GetStyle(ICustomWidget widget)
        {
            // Reads the expression form of Style rather than a plain value, so the caller gets the
            // style text as written.
            return StyleProperty.GetExpressionValue(widget);
        }

        /// <summary>
        /// Animate is read-only only when Visible is a valid literal boolean: for True, AsBoolean
        /// is non-null and the result is true, while an expression like "x &gt; 0" gives null, so
        /// Animate stays editable, as it does when Visible is null or invalid.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            if (property == AnimateProperty)
            {
                ServiceStudio.PluginAPI.Model.IExpression visible = ((ICustomWidget)obj).Visible;
                if (visible != null && visible.IsValid)
                {
                    return visible.AsBoolean() != null;
                }
                return false;

            }
            return base.PropertyIsReadOnly(obj, property);
        }

        public override string GetHelpUrl(ICustomObject obj)
        {
            // Returns the same help id for every container, whatever object is passed.
            return "30005";
        }

        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "30027";
        }

        public override DropFeedback HandleDrop(UIDropParameters<IStructureType> dropParameters)
        {
            // HandleDrop and CanHandleDrop share one routine and differ only in testOnly, so their
            // answers cannot drift apart.
            return TryDragDropIStructureType(dropParameters);
        }

        public override DropFeedback CanHandleDrop(UIDropParameters<IStructureType> dropParameters)
        {
            return TryDragDropIStructureType(dropParameters, testOnly: true);
        }

        protected override DropFeedback TryDragDropIStructureType(UIDropParameters<IStructureType> dropParameters, bool testOnly = false)
        {
            // Single throws if the widget handling the drop has zero or several placeholders.
            IPlaceholderWidget container = dropParameters.WidgetHandlingDrop.Placeholders.Single();
            bool hasInnerWidgets = container.Widgets.Any();
            // A drop is passed to the base only for a show-record container with at least one
            // inner widget; every other case returns null feedback.
            if (IsShowRecordsContainer(dropParameters.WidgetHandlingDrop) && hasInnerWidgets)
            {
                return base.TryDragDropIStructureType(dropParameters, testOnly);
            }
            return null;
        }

        private static bool IsShowRecordsContainer(ICustomWidget widget)
        {
            if (widget == null) { return false; }
            // A missing extended property or a non-boolean value both count as false.
            return widget.GetExtendedPropertyValue("servicestudio-showRecord")?.AsBoolean() ?? false;
        }

        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            // The definitions are reported in this order.
            yield return AlignProperty;
            yield return VisibleProperty;
            yield return VisibleWasExpressionProperty;
            yield return AnimateProperty;
            yield return WidthProperty;
            yield return MarginTopProperty;
            yield return MarginLeftProperty;
            yield return StyleProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Updates on objects that are not yet initialized are ignored, and the cast below
            // throws if obj is not an IContainer.
            if (!obj.IsInitialized)
                return;
            IContainer container = (IContainer)obj;
            switch (property.Name)
            {
                case "Align":
                    break;
                case "Width":
                    break;
                case "Style":
                    break;
                case "Visible":
                    // Visible is the only property whose update has an effect; the other cases do
                    // nothing.
                    this.OnVisiblePropertyUpdated(container, (BridaNia.Model.IExpression)value, reason);
                    break;
                case "Animate":
                    break;
                case "MarginTop":
                    break;
                case "VisibleWasExpression":
                    break;
                case "MarginLeft":
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            // Every case is empty, so no property produces a validation message.
            IContainer container = (IContainer)obj;
            switch (property.Name)
            {
                case "Align":
                    break;
                case "Width":
                    break;
                case "Style":
                    break;
                case "Visible":
                    break;
                case "Animate":
                    break;
                case "MarginTop":
                    break;
                case "VisibleWasExpression":
                    break;
                case "MarginLeft":
                    break;
            }
        }

        protected override bool InnerPropertyIsVisible(ICustomObject obj, Property property)
        {
            // Animate is hidden for a container that is, or sits inside, an email screen, while
            // other properties fall through to the base rule.
            if (((IModelObject)obj).IsOrIsInside<IEmailScreen>() && property == AnimateProperty)
            {
                return false;
            }
            return base.InnerPropertyIsVisible(obj, property);
        }

        private void OnVisiblePropertyUpdated(IContainer obj, BridaNia.Model.IExpression value, UpdateReason reason)
        {
            // Deserialization is skipped so that the stored Animate and VisibleWasExpression
            // values are loaded as saved rather than recomputed.
            if (reason == UpdateReason.FromDeserialization)
            {
                return;
            }
            if (value == null || !value.IsValid())
            {
                return;
            }
            bool valueIsExpression = value.AsBoolean().HasValue == false;
            bool wasExpression = obj.VisibleWasExpression;
            // Nothing changes when the kind stays the same, for example literal to literal or
            // expression to expression.
            if ((!wasExpression && !valueIsExpression) || (wasExpression && valueIsExpression))
            {
                return;
            }
            // Expression to literal: for a flag that is true and a new Visible of True, Animate
            // becomes false and the flag is cleared.
            if (!valueIsExpression)
            {
                obj.Animate = false;
                obj.VisibleWasExpression = false;
                return;
            }
            // Literal to expression: Animate is switched on and the flag is set to true.
            obj.Animate = true;
            obj.VisibleWasExpression = true;
        }

        /// <summary>
        /// Runtime properties and events are taken unchanged from the base.
        /// </summary>
        public override IEnumerable<RuntimeProperty> RuntimeProperties => base.RuntimeProperties;

        public override IEnumerable<Event> Events => base.Events;

        /// <summary>
        /// The container neither has validation properties nor aggregates validation.
        /// </summary>
        public override bool HasValidationProperties
        {
            get
            {
                return false;
            }
        }

        public override bool IsValidationAggregator
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Yields the single content placeholder, matching the Single call in the drop handling.
        /// </summary>
        public override IEnumerable<Placeholder> Placeholders
        {
            get
            {
                yield return ContentPlaceholder;
            }
        }

        /// <summary>
        /// Containers may appear in emails, though Animate is hidden there.
        /// </summary>
        public override bool IsAllowedInEmails
        {
            get
            {
                return true;
            }
        }

        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            // Each call builds a new definition bound to this descriptor.
            return new RenderingDefinition(this);
        }

        private string GetHelpUrl(IContainer obj)
        {
            // The cast to ICustomObject chooses the public override; without it, the call would
            // resolve to this same method and recurse without end.
            return GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(IContainer obj, string propertyName)
        {
            // Same cast pattern as the GetHelpUrl overload, forwarding to the public version.
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        public override Type ConcreteInterfaceType
        {
            // Instances of this widget are exposed through IContainer and implemented by
            // Container.
            get { return typeof(IContainer); }
        }

        public override Type ConcreteClassType
        {
            get { return typeof(Container); }
        }

        public override string GetESpaceTab()
        {
            // The tree tab comes from the Container kind's singleton rather than being set here.
            return Container.Kind.Instance.ESpaceTreeTab;
        }

        /// <summary>
        /// Adds nothing beyond binding the base rendering definition to IContainerSignature for
        /// this owner.
        /// </summary>
        private class RenderingDefinition : AbstractRenderingDefinition<IContainerSignature>
        {

            public RenderingDefinition(ContainerDescriptor owner) : base(owner)
            {
            }
        }
    }
}
