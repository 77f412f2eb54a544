/*
 * Applies the alignment rules to the descriptor-based widget model. There, a container is any
 * widget that behaves as the container descriptor, and new containers are made through the shared
 * widget factory or by enclosing widgets. GetContainer is overridden so that a placeholder target
 * passes alignment to the widget that owns it.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.UIProviders;
using System;
using System.Collections.Generic;
using System.Linq;
using IPlaceholderWidget = ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget;

namespace ServiceStudio.BuiltInBehaviors.Styles
{
    public class WidgetAlignmentHelper : AbstractWidgetAlignmentHelper
    {
        /// <summary>
        /// Resolved once when the type initializes and reused by every allowed check.
        /// </summary>
        private static readonly IContainerWidgetDescriptor ContainerDescriptor = WidgetFactory.Instance.GetWidgetDescriptor<IContainerWidgetDescriptor>();

        /// <summary>
        /// A custom widget is aligned itself and a placeholder passes alignment to its parent. Any
        /// other kind throws, which Execute's error handler turns into a null result.
        /// </summary>
        protected override AbstractWidget GetContainer(AbstractWidget widget)
        {
            switch (widget)
            {
                case ICustomWidget container:
                    return container.AsAbstractWidget();

                case IPlaceholderWidget plc:
                    return plc.Parent.AsAbstractWidget();

                default:
                    throw new NotSupportedException($"Was not expecting a alignment target that was not a widget or a placeholder");
            }
        }

        protected override bool IsContainer(AbstractWidget widget)
        {
            return widget.BehavesAs<IContainerWidgetDescriptor>();
        }

        protected override bool ContainerIsAllowedIn(AbstractWidget widget, IWidgetOwner owner, bool checkPlaceholder = false)
        {
            // With checkPlaceholder, the widget must not be one that holds a single placeholder;
            // without it, the widget must accept children. In both cases the descriptor must also
            // allow a container there, checked against the owner when the widget is null.
            return (checkPlaceholder ? !widget.IsWidgetWithSinglePlaceholder() : widget.AllowsChildren()) &&
                ContainerDescriptor.IsAllowedIn(widget ?? owner.AsAbstractObject, checkPlaceholder);
        }

        protected override AbstractWidget EncloseInContainer(IEnumerable<AbstractWidget> widgetsToAlign, AbstractWidget targetWidget)
        {
            return widgetsToAlign.ToArray().EncloseIn<IContainerWidgetDescriptor>(false).AsAbstractWidget();
        }

        protected override AbstractWidget CreateWidget(AbstractWidget widget)
        {
            return WidgetFactory.Instance.CreateWidget<IContainerWidgetDescriptor>((IObjectWithWidgets)widget).AsAbstractWidget();
        }
    }
}
