/*
 * Turns an expression widget back into a plain text widget. A new text widget is created in the
 * same parent, given the expression's example text and style, and placed right after the
 * expression; the expression is then deleted so the text takes its place. The command appears only
 * for expression widgets with a non-empty example. Its icon and name come from the text widget
 * kind of the enclosing content node.
 */
using System;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.UIProviders;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Model.UI;
using PluginAPI = ServiceStudio.PluginAPI;

namespace ServiceStudio.Commands.ContentEditor.NewRuntime
{
    [Command(InteractionType.UIEditorContextMenu)]
    public class ConvertExpressionToText : AbstractConvertTextToExpression<ConvertExpressionToText, CustomWidget, NewRuntimeApplier>
    {
        protected override bool InnerAppliesTo(CustomWidget target)
        {
            var descriptor = WidgetFactory.Instance.GetWidgetDescriptor<PluginAPI.Descriptors.Builtin.IExpressionWidgetDescriptor>();
            // A null or empty example leaves nothing to turn into text, so the command is not
            // offered.
            return target.BehavesAs<PluginAPI.Descriptors.Builtin.IExpressionWidgetDescriptor>() &&
                 !descriptor.GetExample(target).IsNullOrEmpty();
        }

        protected override CommandResult InnerExecute(CustomWidget target)
        {
            var descriptor = WidgetFactory.Instance.GetWidgetDescriptor<PluginAPI.Descriptors.Builtin.IExpressionWidgetDescriptor>();
            var content = descriptor.GetExample(target);
            var style = descriptor.GetStyle(target);
            PluginAPI.Model.UI.IText newWidget = WidgetFactory.Instance.CreateBuiltinWidget<PluginAPI.Model.UI.IText>(target.Parent as IObjectWithWidgets);
            newWidget.Value = content;
            newWidget.Style = style;
            ((PluginAPI.Model.UI.IWidget)newWidget).AsAbstractWidget().MoveAfterSibling(target);
            target.Delete();

            return CommandResult.Select(((PluginAPI.Model.IModelObject)newWidget).AsAbstractObject());
        }

        protected override Icon GetIcon(CustomWidget target, IPresenter targetPresenter) => target.FindParent<AbstractContentNode>().AbstractContentNodeKind.TextWidgetKind.AsAbstractObjectKind.Icon;
        protected override string GetDisplayName(CustomWidget target, IPresenter targetPresenter)
        {
            AbstractContentNode containingContentNode = target.FindParent<AbstractContentNode>();
            return "Convert to " + containingContentNode.AbstractContentNodeKind.TextWidgetKind.AsAbstractObjectKind.DisplayName;
        }
    }
}
