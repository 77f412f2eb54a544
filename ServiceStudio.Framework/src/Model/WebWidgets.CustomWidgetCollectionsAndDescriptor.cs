/*
 * Extends CustomWidget with filtered views of its custom properties and event handlers, typed
 * child collections kept in step with the object tree, and static helpers that read widget
 * descriptors. OnChildAdded and OnChildRemoved route each child by runtime type into one of four
 * collections, using the metadata declared here. The static helpers find properties, placeholders
 * and extended properties by name, decide whether a drop target accepts a child, and build
 * expression scopes by walking up the parent chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BridaNia.Model.Plugins;
using BridaNia.Model.Plugins.UI;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Telemetry;
using C5;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Telemetry;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Model.Interfaces.WebWidgetInterfaces.CustomWidget;
using System.Collections;
using System.Collections.Immutable;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public partial class CustomWidget : AbstractTopLevelWidget, global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ICustomWidget, ILegacyCustomWidget, IWebCustomWidget, ILegacyWidgetWithFormatting {
            /// <summary>
            /// Keeps only custom properties whose underlying type is Attributes or HtmlAttributes.
            /// A new list is built on every access, so changing it does not change
            /// CustomProperties.
            /// </summary>
            internal List<ICustomProperty> CustomPropertiesWithAttributes {
                get {
                    return this.CustomProperties.Where(p => ((AbstractProperty)p.Property).UnderlyingType.IsOneOf(PropertyType.Attributes, PropertyType.HtmlAttributes)).Cast<ICustomProperty>().ToList();
                }
            }

            // This is a workaround for redundant events in case there is no destination
            // Temporary fix until the propoer .json fix is done.
            internal List<WebWidgetEvents.EventHandler> RealEventHandlers => EventHandlers.Where(e => e != null && e.Destination != null).ToList();

        #region Collections & Composition

        /// <summary>
        /// Each metadata value is derived from the AbstractWebWidget one with the concrete element
        /// type set, and hides the base static through new. OnChildAdded passes these when
        /// initializing the collections.
        /// </summary>
        public new static CollectionMetadata CustomPropertiesCollectionMetadata { get; } = SetCollectionProperties(AbstractWebWidget.CustomPropertiesCollectionMetadata, typeof(CustomProperty), null);
        public new static CollectionMetadata ChildPlaceholdersCollectionMetadata { get; } = SetCollectionProperties(AbstractWebWidget.ChildPlaceholdersCollectionMetadata, typeof(CustomPlaceholderWidget), null);
        public new static CollectionMetadata EventHandlersCollectionMetadata { get; } = SetCollectionProperties(AbstractWebWidget.EventHandlersCollectionMetadata, typeof(WebWidgetEvents.EventHandler), null);
        public new static CollectionMetadata ExtendedPropertiesCollectionMetadata { get; } = SetCollectionProperties(AbstractWebWidget.ExtendedPropertiesCollectionMetadata, typeof(ExtendedProperty), null);

        /// <summary>
        /// The base handler runs first. Then the child's runtime type picks the one collection it
        /// joins. Before each Add, the current collection, this widget and the matching metadata
        /// are passed to Collections.Initialize and the result is stored back. Children of any
        /// other type are handled only by the base.
        /// </summary>
        internal override void OnChildAdded(AbstractObject child, int? indexInParent) {
            base.OnChildAdded(child, indexInParent);

            switch(child) {
                case CustomProperty childCustomProperty:
                    CustomProperties = Collections.Initialize(CustomProperties, this, CustomPropertiesCollectionMetadata);
                    CustomProperties.Add(childCustomProperty).AndCheckResult();
                    break;
                case CustomPlaceholderWidget childChildPlaceholder:
                    ChildPlaceholders = Collections.Initialize(ChildPlaceholders, this, ChildPlaceholdersCollectionMetadata);
                    ChildPlaceholders.Add(childChildPlaceholder).AndCheckResult();
                    break;
                case WebWidgetEvents.EventHandler childEventHandler:
                    EventHandlers = Collections.Initialize(EventHandlers, this, EventHandlersCollectionMetadata);
                    EventHandlers.Add(childEventHandler).AndCheckResult();
                    break;
                case ExtendedProperty childExtendedProperty:
                    ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
                    ExtendedProperties.Add(childExtendedProperty).AndCheckResult();
                    break;
            }
        }

        /// <summary>
        /// The same four types are matched as in OnChildAdded, but removal goes by position.
        /// indexInParent must be non-null for these types, because reading Value on a null int?
        /// throws. It is used as the index within the typed collection, so it must be the child's
        /// position there.
        /// </summary>
        internal override void OnChildRemoved(AbstractObject child, int? indexInParent) {
            base.OnChildRemoved(child, indexInParent);

            switch(child) {
                case CustomProperty childCustomProperty:
                    CustomProperties.RemoveAt(indexInParent!.Value);
                    break;
                case CustomPlaceholderWidget childChildPlaceholder:
                    ChildPlaceholders.RemoveAt(indexInParent!.Value);
                    break;
                case WebWidgetEvents.EventHandler childEventHandler:
                    EventHandlers.RemoveAt(indexInParent!.Value);
                    break;
                case ExtendedProperty childExtendedProperty:
                    ExtendedProperties.RemoveAt(indexInParent!.Value);
                    break;
            }
        }

        #endregion


        #region Definition Descriptor

        /// <summary>
        /// The first property with exactly this name wins, using ordinal, case-sensitive string
        /// equality. If there is no match, the result is null.
        /// </summary>
        public static CustomProperty? GetCustomPropertyByName(ICustomProperty widget, string propertyName) => widget.AllProperties.FirstOrDefault(p => p.Name == propertyName);
        public static CustomProperty? GetCustomPropertyByName(IExtendableProfileBehavior widget, string propertyName) => widget.AllProperties.FirstOrDefault(p => p.Name == propertyName);

        /// <summary>
        /// A root target, or a target that is not an IWidget, never accepts anything.
        /// </summary>
        public static bool AllowsChild(IChildWidget child, global::ServiceStudio.DragDrop.IDropTarget dropTarget) {
            if (dropTarget.IsRoot || dropTarget is not IWidget realDropTarget)
                return false;

            // A built-in child contributes its wrapped Widget. Any other child is tried directly
            // as an IWidget. Either value may end up null.
            var widget = (child as IChildBuiltinWidget)?.Widget ?? child as IWidget;
            var builtinWidgetKind = (child as IChildBuiltinWidget)?.BuiltinWidgetKind;

            // Either test is enough. The built-in kind is checked first, then the widget itself.
            // If both the kind and the widget are null, the result is false.
            return (builtinWidgetKind != null && realDropTarget.CustomWidgetDescriptor.AllowsChildBuiltinWidgetKind(builtinWidgetKind, realDropTarget)) || (widget != null && realDropTarget.CustomWidgetDescriptor.AllowsChild(widget, realDropTarget));
        }

        /// <summary>
        /// The lookup is delegated to the widget's CustomWidgetProperties collection.
        /// </summary>
        public static AbstractProperty? GetProperty(IWebWidget widget, string propertyName) => widget.CustomWidgetProperties.GetProperty(propertyName);

        /// <summary>
        /// The first placeholder with a matching Name is returned, or null if there is none.
        /// </summary>
        public static Placeholder? GetPlaceholderWidget(IWebWidgetDesignTime designTime, string placeholderName) => designTime.Placeholders.FirstOrDefault(p => p.Name == placeholderName);

        /// <summary>
        /// Extended properties are matched on AttributeName, not on a display name. The first match
        /// is returned, or null.
        /// </summary>
        public static ExtendedProperty? GetExtendedProperty(ICustomWidgetWithExtendedProperties widget, string name) => widget.ExtendedPropertyDescriptors.FirstOrDefault(p => p.AttributeName == name);

        /// <summary>
        /// This is a thin pass-through to the UI extensibility descriptor for the given widget
        /// type.
        /// </summary>
        public static IEnumerable<Placeholder> GetAllowedPlaceholders(Type widgetType) => UIExtensibilityDescriptors.WidgetPlaceholder.GetAllowedPlaceholders(widgetType);

        /// <summary>
        /// Builds the set of scopes an expression inside this widget can see. The first scope is
        /// the widget's own. One more scope is added for each CustomWidget, Container, UserControl
        /// or WebBlock ancestor, up to the root. For ancestors other than CustomWidget, the scope
        /// records how many ChildWidget ancestors with a non-null Widget lie between the widget and
        /// that ancestor.
        /// </summary>
        public static ISet<ExpressionScope> GetExpressionScope(CustomWidget widget) {
            var result = new HashSet<ExpressionScope>();

            // Scope for this widget
            result.Add(new ExpressionScope(widget.Id, IDGenerator.Parent, widget.SourceId)
                {
                    Properties = widget.CustomProperties.Select(p => p.Id).ToHashSet(),
                    Placeholders = widget.ChildPlaceholders.Select(cp => cp.TemplateName).ToHashSet(),
                    BuiltinWidgetDescendants = new() // None as there is no "None" BuiltinWidgetKind
                }
            );

            // Scopes for all parents
            // This widget inherits all parents scopes, search for them recursively
            // Also look at # of BuiltInKinds widgets on this widget and antecessors
            var parent = widget.Parent;
            // Starts at 1 only when this widget is a ChildWidget wrapping a non-null Widget,
            // otherwise 0. Each ancestor that is such a ChildWidget adds 1 for the scopes above it.
            int antecessorBuiltinWidgetDescendants = (widget is ChildWidget cw && cw.Widget != null ? 1 : 0);
            // The walk ends when Parent is null. Ancestors of other types add no scope, but they
            // can still raise the counter.
            while(parent != null) {
                switch(parent) {
                    case WebWidgets.CustomWidget custWidget: {
                            var customWidgetScope = new ExpressionScope(custWidget.Id, IDGenerator.Parent, custWidget.SourceId)
                            {
                                Properties = custWidget.CustomProperties.Select(p => p.Id).ToHashSet(),
                                Placeholders = custWidget.ChildPlaceholders.Select(cp => cp.TemplateName).ToHashSet(),
                                BuiltinWidgetDescendants = new Dictionary<string, int>()
                            };

                            // A CustomWidget ancestor records the NoneKind count only when it is
                            // above zero. Containers, UserControls and WebBlocks always record it,
                            // even when it is 0.
                            if(antecessorBuiltinWidgetDescendants > 0) {
                                customWidgetScope.BuiltinWidgetDescendants.Add(BuiltinWidgets.NoneKind.Id, antecessorBuiltinWidgetDescendants);
                            }

                            result.Add(customWidgetScope);
                            break;
                        }
                    // Container, UserControl and WebBlock scopes carry no properties or
                    // placeholders, only the NoneKind descendant count.
                    case Container container: {
                            result.Add(new ExpressionScope(container.Id, IDGenerator.Parent, container.SourceId)
                            {
                                Properties = new HashSet<string>(),
                                Placeholders = new HashSet<string>(),
                                BuiltinWidgetDescendants = new Dictionary<string, int>()
                                {
                                    { BuiltinWidgets.NoneKind.Id, antecessorBuiltinWidgetDescendants}
                                }
                            });
                            break;
                        }
                    case UserControl userControl: {
                            result.Add(new ExpressionScope(userControl.Id, IDGenerator.Parent, userControl.SourceId)
                            {
                                Properties = new HashSet<string>(),
                                Placeholders = new HashSet<string>(),
                                BuiltinWidgetDescendants = new Dictionary<string, int>()
                                {
                                    { BuiltinWidgets.NoneKind.Id, antecessorBuiltinWidgetDescendants}
                                }
                            });
                            break;
                        }
                    case Nodes.WebBlock webBlock: {
                            result.Add(new ExpressionScope(webBlock.Id, IDGenerator.Parent, webBlock.SourceId)
                            {
                                Properties = new HashSet<string>(),
                                Placeholders = new HashSet<string>(),
                                BuiltinWidgetDescendants = new Dictionary<string, int>()
                                {
                                    { BuiltinWidgets.NoneKind.Id, antecessorBuiltinWidgetDescendants}
                                }
                            });
                            break;
                        }
                }

                // The counter rises only after the switch, so an ancestor's own scope counts only
                // the ChildWidgets below it. Example: the count starts at 0 and two ChildWidget
                // ancestors wrapping non-null widgets are passed. A WebBlock found above them then
                // records NoneKind as 2.
                if(parent is ChildWidget parentChildWidget && parentChildWidget.Widget != null) {
                    antecessorBuiltinWidgetDescendants++;
                }

                // Step one level up. Every ancestor is visited once, whatever its type.
                parent = parent.Parent;
            }

            // The set always holds at least the widget's own scope, which has no NoneKind entry.
            return result;
        }

        #endregion

        }
    }
}
