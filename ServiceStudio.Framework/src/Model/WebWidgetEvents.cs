/*
 * Describes kinds of web widget events as abstract metadata classes, each paired with a generic
 * subclass that holds a static Instance of its concrete kind. Ajax event kinds and submit-widget
 * OnClick kinds point both their default property and their navigation property at the event's
 * destination descriptor. They seal those overrides, so every descendant keeps that target. The
 * OnClick kind also sets its documentation name and property group.
 */
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using System;
using ServiceStudio.Model.Interfaces;
namespace ServiceStudio.Model
{
    public static partial class WebWidgetEvents
    {
        /// <summary>
        /// The icon and both descriptor properties are sealed, so AbstractBuiltinAjaxEventKind and
        /// every concrete Ajax kind inherit them unchanged.
        /// </summary>
        public abstract class AbstractAjaxEventKind : AbstractBuiltinWebWidgetEventKind
        {
            private static Icon _icon = "ServiceStudio.Framework/Images/Action.ico".ToIcon();
            public sealed override Icon Icon
            {
                get { return _icon; }
            }
            public sealed override PropertyDescriptor DefaultPropertyForKind
            {
                get { return AbstractAjaxEvent.DestinationPropertyDescriptor; }
            }
            public sealed override PropertyDescriptor NavigationProperty
            {
                get { return AbstractAjaxEvent.DestinationPropertyDescriptor; }
            }
        }
        public abstract class AbstractAjaxEventKind<ConcreteKindType> : AbstractAjaxEventKind
            where ConcreteKindType : AbstractAjaxEventKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        public abstract class AbstractBuiltinAjaxEventKind : AbstractAjaxEventKind
        {
        }
        public abstract class AbstractBuiltinAjaxEventKind<ConcreteKindType> : AbstractBuiltinAjaxEventKind
            where ConcreteKindType : AbstractBuiltinAjaxEventKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
        public abstract class AbstractSubmitWidgetOnClickEventKind : AbstractBuiltinWebWidgetEventKind
        {
            public override string DocName
            {
                get { return "OnClick"; }
            }
            public sealed override PropertyDescriptor DefaultPropertyForKind
            {
                get { return AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor; }
            }
            public sealed override PropertyDescriptor NavigationProperty
            {
                get { return AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor; }
            }
            /// <summary>
            /// Ignores obj and returns On Click for any object, so every such event falls in one
            /// property group.
            /// </summary>
            public override string GetPropertyGroup(IIntermediateObject obj)
            {
                return "On Click";
            }
        }
        public abstract class AbstractSubmitWidgetOnClickEventKind<ConcreteKindType> : AbstractSubmitWidgetOnClickEventKind
            where ConcreteKindType : AbstractSubmitWidgetOnClickEventKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
