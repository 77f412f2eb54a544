/*
 * Exposes the style and width facts that custom widget code shares. It works from one owner object
 * that implements ICustomWidgetCommon, and that owner reference is the only state it keeps. Every
 * property recomputes its value on each read by casting the owner to a widget interface: the
 * widget descriptor comes from ICustomWidget, and width comes from the web-widget ICustomWidget.
 * CSS classes come from the descriptor's style property, with an expression-based property tried
 * before the legacy string property.
 */
using System;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    internal class CustomWidgetCommonBehaviors
    {
        /// <summary>
        /// Gathers every capability a custom widget owner must have, so one reference can serve
        /// model, serialization, undo, command, drag-drop and paste code.
        /// </summary>
        public interface ICustomWidgetCommon : IReferenceableObject,
            global::ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            global::BridaNia.Model.IObjectSignature,
            IModelObjectWithName,
            global::BridaNia.Model.UI.IWidgetSignature,
            IWidgetWithPlaceholders,
            ICustomObjectWithEventHandlers,
            ICustomObject,
            global::ServiceStudio.Model.Interfaces.IObject,
            ITrackableObject,
            ISSSerializable,
            global::ServiceStudio.WeakReferences.IObjectWithIdentifier,
            global::ServiceStudio.Serialization.IXmlSerializable,
            global::ServiceStudio.Commands.ICommandTarget,
            global::ServiceStudio.Import.IImportTarget,
            global::ServiceStudio.CopyPaste.IPasteTarget,
            global::ServiceStudio.DragDrop.IDropTarget,
            global::ServiceStudio.DragDrop.IDraggableObject
        {
            /// <summary>
            /// The new modifier hides any inherited member with the same name, so reading
            /// CustomObjectImplKey through this interface is never ambiguous.
            /// </summary>
            new Guid CustomObjectImplKey { get; }
        }

        private readonly ICustomWidgetCommon OwnerCustomWidget;

        public CustomWidgetCommonBehaviors(ICustomWidgetCommon ownerCustomWidget)
        {
            OwnerCustomWidget = ownerCustomWidget;
        }

        /// <summary>
        /// The owner must also implement ICustomWidget; otherwise the as cast yields null and this
        /// getter throws NullReferenceException.
        /// </summary>
        public ICustomWidgetDescriptor CustomWidgetDescriptor { get { return (OwnerCustomWidget as ICustomWidget).CustomWidgetDescriptor; } }

        public string[] CssClasses
        {
            get
            {
                // when CssClasses are ExpressionProperty - expression
                var stProperty = CustomWidgetDescriptor.Properties.OfType<StyleProperty>().FirstIfSingleOrDefault();
                // When there is no single StyleProperty, stProperty is null and the
                // null-conditional makes expressionObj null, so the code falls through to the
                // legacy path.
                var expressionObj = stProperty?.GetExpression(OwnerCustomWidget);
                if (expressionObj is AbstractExpression expression)
                {
                    // Takes the expression's preview text, escapes it for XML and splits it on
                    // spaces, so "btn btn-primary" gives two classes.
                    return expression.TryGetPreviewText().EscapeXml().SafeSplit(' ');
                }

                // when CssClasses are LegacyProperty - string
                var legacyStProperty = CustomWidgetDescriptor.Properties.OfType<LegacyStyleProperty>().FirstIfSingleOrDefault();
                var legacyPropertyStr = legacyStProperty?.GetValue(OwnerCustomWidget);
                // If there is no legacy property or its value is null, the result is an empty
                // array rather than null.
                return legacyPropertyStr?.Split(' ') ?? Array.Empty<string>();
            }
        }

        /// <summary>
        /// This is an exact, case-sensitive match against the literal "(fill parent)"; leading or
        /// trailing spaces make it false.
        /// </summary>
        public bool HasFillParentWidth { get { return (OwnerCustomWidget as Interfaces.NRWebWidgetInterfaces.ICustomWidget).Width == "(fill parent)"; } }
        
        public bool HasGridColsWidth
        {
            get
            {
                var width = (OwnerCustomWidget as Interfaces.NRWebWidgetInterfaces.ICustomWidget).Width?.Trim();
                // The width is trimmed first, and a null or empty width returns false without
                // calling the grid helper; " 4col" is checked as "4col" against the unit "col".
                return !width.IsNullOrEmpty() && AbstractGridLayoutHelper.IsMeasureInSpecifiedUnit(width, "col");
            }
        }
    }
}
