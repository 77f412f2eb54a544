/*
 * Describes the Expression widget for the designer, which shows a text literal or a computed
 * expression. The constructor registers the descriptor with the shared widget factory. The Value,
 * Example, Width, MarginTop, MarginLeft and Style properties are held in static property objects,
 * and every accessor reads or writes through them. Drops of screen data elements, structure fields
 * and client-side functions each write a generated expression into Value. Data elements are first
 * wrapped in a formatting call chosen by their type. In design mode the widget shows Example, or
 * else a preview of Value, or else the word "Expression".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    [CustomObject("{1d5edc0a-ee7b-31cc-6845-364937d7ffff}")]
    [CustomServiceStudioObject(
        DisplayName = "Expression",
        Description = "Displays a text literal or an expression to be calculated at runtime.",
        Icon = "Expression.ico",
        IsShownInTools = true,
        NameIsOptional = true
    )]
    internal sealed class ExpressionDescriptor : CustomWidgetDescriptor<ExpressionDescriptor>, IExpressionWidgetDescriptor, IWidgetWithStyleDescriptor, IUIDropHandler<IGlobalClientSideAction>, IWidgetWithWidthDescriptor
    {
        #region Constructor
        public ExpressionDescriptor()
        {
            // Each time a descriptor is built, this instance is registered as the
            // IExpressionWidgetDescriptor implementation with the factory shared through
            // UIProviders.
            ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation((IExpressionWidgetDescriptor) this);
        }
        #endregion

        #region IExpressionWidgetDescriptor implementation

        public ServiceStudio.PluginAPI.Model.IExpression GetExpression(ICustomWidget obj)
        {
            return ValueProperty.GetExpression(obj);
        }

        public string GetExpressionValue(ICustomWidget obj)
        {
            // Goes through GetExpression, so it reads the same Value property that SetValue writes
            // and returns that expression's DisplayValue.
            return GetExpression(obj).DisplayValue;
        }

        public void SetValue(ICustomWidget obj, string value)
        {
            // Takes expression text as a string; the drop handlers call this to store the
            // expressions they build.
            ValueProperty.SetValue(obj, value);
        }

        public string GetExample(ICustomWidget obj)
        {
            // Example is a plain string kept apart from Value, and the rendering definition
            // prefers it over the Value preview.
            return ExampleProperty.GetValue(obj);
        }

        public void SetExample(ICustomWidget obj, string example)
        {
            ExampleProperty.SetValue(obj, example);
        }

        #endregion IExpressionWidgetDescriptor

        #region Helpers

        /// <summary>
        /// Wraps a variable's expression text in a built-in formatting call chosen by its type
        /// kind. The separators, currency symbol and formats are fixed here rather than read from
        /// settings. For a Decimal variable the result calls FormatDecimal with the variable text,
        /// 2, "." and ",".
        /// </summary>
        private static string FormatText(TypeKind typeKind, string variableName)
        {
            var expressionsBuilder = ServiceStudio.PluginAPI.Model.UI.UIProviders.ExpressionsBuilder;
            var decimalSeparator = expressionsBuilder.Literal(".");
            var thousandSeparator = expressionsBuilder.Literal(",");
            // Passed as decimals.ToString(), so it enters the call as bare text "2" and is not
            // wrapped by Literal like the other arguments.
            var decimals = 2;
            var currency = expressionsBuilder.Literal("$");
            var dateFormat = "d MMM yyyy";
            var timeFormat = "HH:mm";
            // Joins the two formats with a space into one literal, "d MMM yyyy HH:mm". The Date
            // and Time cases below use each half on its own.
            var dateTimeFormat = expressionsBuilder.Literal(dateFormat + " " + timeFormat);

            switch (typeKind)
            {
                case TypeKind.Decimal:
                    return expressionsBuilder.CallBuiltinFunction(
                        BuiltinFunctions.FormatDecimal,
                        variableName, decimals.ToString(), decimalSeparator, thousandSeparator);
                case TypeKind.Currency:
                    return expressionsBuilder.CallBuiltinFunction(
                        BuiltinFunctions.FormatCurrency,
                        variableName, currency, decimals.ToString(), decimalSeparator, thousandSeparator);
                case TypeKind.DateTime:
                    return expressionsBuilder.CallBuiltinFunction(
                        BuiltinFunctions.FormatDateTime,
                        variableName, dateTimeFormat);
                case TypeKind.Date:
                    return expressionsBuilder.CallBuiltinFunction(
                        BuiltinFunctions.FormatDateTime,
                        variableName, expressionsBuilder.Literal(dateFormat));
                case TypeKind.Time:
                    return expressionsBuilder.CallBuiltinFunction(
                        BuiltinFunctions.FormatDateTime,
                        variableName, expressionsBuilder.Literal(timeFormat));
                // Accepted kinds that need no formatting reach this branch, such as Boolean,
                // Integer and Text, and keep the raw expression text.
                default:
                    return variableName;
            }
        }

        #endregion Helpers

        #region DropHandlers

        public override DropFeedback CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            // SingleOrDefault gives null when nothing is dropped and throws when more than one
            // element is dropped.
            var itemToDrop = dropParameters.ObjectsToDrop.SingleOrDefault();
            if (itemToDrop == null)
            {
                return null;
            }

            // The null Type check comes first so that elements without a type are refused instead
            // of throwing on TypeKind.
            if (itemToDrop.Type != null && CanHandleDropOfTypeKind(itemToDrop.Type.TypeKind))
            {
                return new DropFeedback(GetIcon(), itemToDrop.Name);
            }

            return null;
        }

        public override DropFeedback HandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            var expression = dropParameters.WidgetHandlingDrop;
            // This relies on CanHandleDrop having accepted exactly one element with a non-null
            // Type, and First takes that element.
            var dataItemExpression = dropParameters.ObjectsToDrop.First();

            // The element's expression text is formatted by type before it is stored. A Date
            // element's text becomes a FormatDateTime call with the literal "d MMM yyyy".
            SetValue(expression, FormatText(dataItemExpression.Type.TypeKind, dataItemExpression.GetExpressionText(expression, true)));

            // Value is written before this check, so the check decides only whether Replace
            // feedback is returned. That feedback names the widget both as the item replaced and
            // as the result.
            if (dataItemExpression.Type != null && CanHandleDropOfTypeKind(dataItemExpression.Type.TypeKind))
            {
                return new DropFeedback(DropType.Replace, GetIcon(), dataItemExpression.Name, expression, expression);
            }

            return null;
        }

        public override DropFeedback CanHandleDrop(UIDropParameters<IStructureField> dropParameters)
        {
            // Count is checked instead of SingleOrDefault so that dropping several fields returns
            // null rather than throwing.
            if (dropParameters.ObjectsToDrop.Count() != 1)
            {
                return null;
            }
            // Fields that IsAppropriateToBeDisplayed rejects for the content node are refused
            // before the shared helper runs.
            if (!dropParameters.ObjectsToDrop.Single().IsAppropriateToBeDisplayed(dropParameters.ContentNode))
            {
                return null;
            }

            // CanHandleDrop passes true and HandleDrop passes false to the same
            // TryDragDropIStructureField. The count and display checks above therefore run only on
            // the query path.
            return TryDragDropIStructureField(dropParameters, true);
        }

        public override DropFeedback HandleDrop(UIDropParameters<IStructureField> dropParameters)
        {
            return TryDragDropIStructureField(dropParameters, false);
        }

        /// <summary>
        /// Lists the scalar type kinds this widget accepts from a data-element drop. Any kind not
        /// listed returns false, so CanHandleDrop returns null for it.
        /// </summary>
        private bool CanHandleDropOfTypeKind(TypeKind typeKind) => typeKind switch
        {
            TypeKind.Boolean or TypeKind.Decimal or TypeKind.Integer or TypeKind.Currency or TypeKind.Date or
                TypeKind.DateTime or TypeKind.Text or
                TypeKind.LongInteger or TypeKind.PhoneNumber or TypeKind.Password or
                TypeKind.Time or TypeKind.Email => true,
            _ => false
        };

        #endregion DropHandlers

        #region IDataSourceWidgetDescriptor implementation

        public override bool ShouldAutoOpenOnDrop => true;

        protected override IEnumerable<IWidgetDataSource> GetDataSources(ICustomWidget widget)
        {
            // Only Expression instances yield a source, and they yield at most one, found from the
            // Value expression. When TryGetDataSource returns null the sequence is empty.
            if (widget is Expression expression)
            {
                var source = ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryGetDataSource(ValueProperty.GetExpression(expression));
                if (source != null)
                {
                    yield return source;
                }
            }
        }

        #endregion IDataSourceWidgetDescriptor

        public override string GetWidthDefaultValue(ICustomWidget widget)
        {
            return null;
        }

        public override DropFeedback CanHandleDrop(UIDropParameters<IGlobalClientSideAction> dropParameters)
        {
            _ = dropParameters.WidgetHandlingDrop;
            var itemToDrop = dropParameters.ObjectsToDrop.SingleOrDefault();
            // Only client-side actions marked as functions are accepted, because only a function
            // call can serve as the expression's value.
            if (itemToDrop != null && itemToDrop.IsFunction)
            {
                return new DropFeedback(GetIcon(), itemToDrop.Name);
            }

            return null;
        }

        public override DropFeedback HandleDrop(UIDropParameters<IGlobalClientSideAction> dropParameters)
        {
            var expression = dropParameters.WidgetHandlingDrop;
            var itemToDrop = dropParameters.ObjectsToDrop.SingleOrDefault();

            if (itemToDrop != null)
            {
                // Value becomes the function name followed by empty parentheses, so a function
                // named GetTotal gives "GetTotal()". This relies on CanHandleDrop having checked
                // IsFunction, since that flag is not checked again here.
                SetValue(expression, itemToDrop.Name + "()");

                return new DropFeedback(GetIcon(), itemToDrop.Name, expression);
            }
            return null;
        }

        /// <summary>
        /// A static field shared by all instances. GetExpression, SetValue, GetDataSources and
        /// GetDefaultPropertyName all go through it, and the rendering definition stores its
        /// preview text under this property's Name.
        /// </summary>
        public readonly static ExpressionProperty<string> ValueProperty = new ExpressionProperty<string>(
            "Value", "Value",
            PropertyType.Text,
            "Combination of values, operands, operators and variables or the result of a function whose value is computed at runtime.",
            null,
            true);

        public readonly static StringProperty ExampleProperty = new StringProperty(
            "Example", "",
            null,
            "Text displayed in the Preview and Design modes.", false);

        public void SetWidth(ICustomWidget widget, object width)
        {
            WidthProperty.SetValue(widget, width);
        }

        public object GetWidth(ICustomWidget widget)
        {
            return WidthProperty.GetValue(widget);
        }

        /// <summary>
        /// These built-in properties hold no logic here. They are listed in
        /// GetBasePropertyDefinitions, and Width is also read and written by GetWidth and SetWidth.
        /// </summary>
        public readonly static BuiltInProperty WidthProperty = new BuiltInProperty("Width", "");
        public readonly static BuiltInProperty MarginTopProperty = new BuiltInProperty("MarginTop", "");
        public readonly static BuiltInProperty MarginLeftProperty = new BuiltInProperty("MarginLeft", "");

        /// <summary>
        /// Provides the Help page identifier for the given object.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30006";
        }

        /// <summary>
        /// Provides the Help page identifier for specific properties of this object.
        /// </summary>
        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "30028";
        }

        public void SetStyle(ICustomWidget widget, string style)
        {
            StyleProperty.SetValue(widget, style);
        }

        public string GetStyle(ICustomWidget widget)
        {
            // SetStyle stores a plain string, while GetStyle returns the property's expression
            // value.
            return StyleProperty.GetExpressionValue(widget);
        }

        public readonly static StyleProperty StyleProperty = new StyleProperty(
            "Style", "Style Classes", "",
            "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.",
            "");

        #region CustomWidgetDescriptor

        /// <summary>
        /// The order of these yields is the order in which the six definitions are handed to the
        /// base descriptor.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return ValueProperty;
            yield return ExampleProperty;
            yield return WidthProperty;
            yield return MarginTopProperty;
            yield return MarginLeftProperty;
            yield return StyleProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value,
            UpdateReason reason)
        {
            // Updates that arrive before the object is initialized return here, before the cast to
            // IExpression.
            if (!obj.IsInitialized)
            {
                return;
            }

            var expression = (IExpression)obj;

            switch (property.Name)
            {
                case "Value":
                case "Example":
                case "Width":
                case "MarginTop":
                case "MarginLeft":
                case "Style":
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value,
            IValidationMessageCreator validationMessageCreator)
        {
            var expression = (IExpression)obj;

            switch (property.Name)
            {
                case "Value":
                case "Example":
                case "Width":
                case "MarginTop":
                case "MarginLeft":
                case "Style":
                    break;
            }
        }
        public override IEnumerable<RuntimeProperty> RuntimeProperties => base.RuntimeProperties;
        public override IEnumerable<Event> Events => base.Events;
        public override bool HasValidationProperties => false;
        public override bool IsValidationAggregator => false;
        public override IEnumerable<Placeholder> Placeholders => base.Placeholders;
        public override string GetDefaultPropertyName(ICustomObject obj)
        {
            // Value is the default property, the same one that drops write and that rendering
            // replaces.
            return ValueProperty.Name;
        }

        public override bool IsAllowedInEmails => true;

        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }

        private sealed class RenderingDefinition : AbstractRenderingDefinition<IExpressionSignature>
        {
            /// <summary>
            /// Picks the design-mode text in three steps. Example comes first. When it is null or
            /// empty, the Value preview is used, and the null-conditional yields null when Value is
            /// null. If that is also empty, the fixed word "Expression" is used. With Example ""
            /// and Value null, the result is "Expression".
            /// </summary>
            protected override IDictionary<string, object> CustomizeProperties(IExpressionSignature widget)
            {
                var properties = base.CustomizeProperties(widget);
                var text = widget.Example;
                if (string.IsNullOrEmpty(text))
                {
                    text = widget.Value?.TryGetPreviewText();
                }
                if (string.IsNullOrEmpty(text))
                {
                    text = "Expression";
                }
                // Overwrites the Value entry taken from the base properties, so the design view
                // shows this preview text instead of the raw expression.
                properties[ValueProperty.Name] = text;
                return properties;
            }

            public RenderingDefinition(ExpressionDescriptor owner) : base(owner) { }
        }

        #endregion CustomWidgetDescriptor

        #region ICustomObjectDescriptor

        /// <summary>
        /// Type of the C# interface that matches the descriptor
        /// </summary>
        public override Type ConcreteInterfaceType => typeof(IExpression);
        /// <summary>
        /// Type of the C# class that implements the C# interface that matches the descriptor
        /// </summary>
        public override Type ConcreteClassType => typeof(Expression);

        /// <summary>
        /// The name of the eSpace tree area where we want the custom object to be shown
        /// </summary>
        public override string GetESpaceTab()
        {
            // The eSpace tree tab comes from the Expression kind rather than being fixed in this
            // descriptor.
            return Expression.Kind.Instance.ESpaceTreeTab;
        }

        /// <summary>
        /// Casting to CustomObjectDescriptor still dispatches virtually to this class's public
        /// override. These private overloads therefore return the same help identifiers as the
        /// overrides above.
        /// </summary>
        private string GetHelpUrl(IExpression obj)
            => ((CustomObjectDescriptor)this).GetHelpUrl((ICustomObject)obj);

        private string GetHelpUrlForProperties(IExpression obj, string propertyName)
            => ((CustomObjectDescriptor)this).GetHelpUrlForProperties((ICustomObject)obj, propertyName);

        #endregion ICustomObjectDescriptor
    }
}
