/*
 * Supplies the outline label for each widget in a preview tree, replacing the base presenter's
 * text lookup with richer previews. Label choice falls through in a fixed order: expression or
 * button previews, non-empty text, a display name that differs from the kind's default name, an
 * If's condition text, the element's CSS classes, and finally the plain display name. Icons, drag
 * and drop, refresh and the rewriting of newlines in the label all come from WidgetTreePresenter,
 * whose GetDisplayName calls this override.
 */
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.Implementation;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Presenter;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using BridaNia.RuntimeCommon;
using System;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Merge;
using ServiceStudio.View;
using static ServiceStudio.Model.HtmlModel.IHtmlContextProvider;using static BridaNia.Model.IObjectSignature;using static ServiceStudio.Model.WidgetExtensions;using static ServiceStudio.Presenter.PresenterExtensions;using String = System.String;
using Button = ServiceStudio.Model.WebWidgets.Button;

class PreviewTreePresenter : WidgetTreePresenter
{
    public PreviewTreePresenter(string id, IEditorWithSelectionPresenter editorPresenter, IDropTargetValidator dropTargetValidator, MergeContext mergeContext, WidgetOwnerFolder contentProvider, ITreeView view, IWidgetErrorStateProvider errorStateProvider) : base(id, editorPresenter, dropTargetValidator, mergeContext, contentProvider, view, errorStateProvider)
    {
    }

    protected override string GetWidgetText(AbstractWidget widget)
    {
        switch (widget)
        {
            case IInlineExpressionWidget inlineExpressionWidget:
                return inlineExpressionWidget.GetPreview();
            case Button button:
                // The cast makes the call resolve to the IButton GetPreview.
                return ((IButton)button).GetPreview();
            // A text widget whose text is empty falls through to the name-based checks below.
            case ITextWidget textWidget when !textWidget.Text.IsEmpty():
                return textWidget.Text;
        }

        var displayName = widget.DisplayName;

        // A display name equal to the kind's default name adds nothing beyond the kind, so it is
        // kept only as the last resort.
        if (!displayName.IsEmpty() && displayName != widget.AbstractWidgetKind.GetDisplayName(widget))
        {
            return displayName;
        }

        // Note: if we reach here, it means we can not rely on any text properties for displaying the widget in the outline
        // so we need a fallback basing the names on either the type or classes related to that widget html element (if any)
        switch (widget)
        {
            // An If without a condition falls through to the final return.
            case If ifWidget when ifWidget.Condition != null:
                return ifWidget.Condition.GetText();
            case IHtmlElementWidget htmlElementWidget:
                // CSS classes are read only when the widget has a style property; otherwise the
                // empty sequence skips the class-based label.
                var cssClasses = htmlElementWidget.AsAbstractWidget.GetStyleProperty() != null
                                     ? htmlElementWidget.CssClasses
                                     : Enumerable.Empty<string>();
                if (!cssClasses.IsEmpty())
                {
                    // The classes are joined with "." as the separator.
                    return cssClasses.StrCat(".");
                }

                break;
        }

        // Reached with an empty display name or one equal to the kind's default, and returned as
        // it is.
        return displayName;
    }
}
