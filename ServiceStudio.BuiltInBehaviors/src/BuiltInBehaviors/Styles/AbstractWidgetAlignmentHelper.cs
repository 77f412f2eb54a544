/*
 * Decides which widget should receive an alignment change for a single command target and then
 * applies it. GetRealAlignmentTarget checks the cases in a fixed priority order and returns the
 * widget to align together with an AlignmentAction. When the widget it returns is null, Execute
 * first builds a new container, either inside the target or around the widgets to align. Execute
 * then passes the chosen widget, mapped through GetContainer, to the caller's setAlignment
 * callback and builds a selection or caret result. Subclasses decide what counts as a container or
 * a table cell and how containers are created.
 */
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;

namespace ServiceStudio.BuiltInBehaviors.Styles
{
    public abstract class AbstractWidgetAlignmentHelper : IWidgetAlignmentHelper
    {
        /// <summary>
        /// Overload for callers that need only the widget; the chosen action and the widget list
        /// are discarded.
        /// </summary>
        public AbstractWidget GetRealAlignmentTarget(IPresenterWithAlignment presenter, IWidgetCommandTarget target)
        {
            AlignmentAction action;
            return GetRealAlignmentTarget(presenter, target, out action);
        }

        /// <summary>
        /// Same as the four-argument overload, but the list of widgets to align is dropped.
        /// </summary>
        public AbstractWidget GetRealAlignmentTarget(IPresenterWithAlignment presenter, IWidgetCommandTarget target, out AlignmentAction action)
        {
            IEnumerable<AbstractWidget> targetsToAlign;
            return GetRealAlignmentTarget(presenter, target, out action, out targetsToAlign);
        }

        /// <summary>
        /// Every null return comes with SetAlignInNewChildContainer or
        /// SetAlignInNewParentContainer, which tells Execute to create a container first.
        /// targetsToAlign stays empty for the container, block and table-cell cases.
        /// </summary>
        public AbstractWidget GetRealAlignmentTarget(IPresenterWithAlignment presenter, IWidgetCommandTarget target, out AlignmentAction action, out IEnumerable<AbstractWidget> targetsToAlign)
        {
            var targetWidget = target.Widget;

            // Set first so that every early return leaves the out parameter assigned and empty.
            targetsToAlign = Enumerable.Empty<AbstractWidget>();

            //If target is a container -> container.alignin
            if (IsContainer(targetWidget))
            {
                action = AlignmentAction.SetAlignInSelf;
                return targetWidget;
            }

            //If target is widget -> (block).alignin
            if (target.BehavesAsBlock())
            {
                // A block whose only child is already a container has that child aligned. A block
                // with several children, or with one non-container child, falls through to the
                // later cases.
                var children = targetWidget.GetChildWidgets();
                //If widget does not contain any child and container is allowed -> insert.alignin into widget
                if (children.IsEmpty() && ContainerIsAllowedIn(targetWidget, targetWidget.Owner))
                {
                    action = AlignmentAction.SetAlignInNewChildContainer;
                    return null;
                }

                //If widget contains only one child -> child.horizontalalign
                var child = children.FirstIfSingleOrDefault();
                if (child != null && IsContainer(child))
                {
                    action = AlignmentAction.SetAlignInChild;
                    return child;
                }
            }

            //If target is a table cell -> insert.alignin
            if (IsTableCell(targetWidget))
            {
                action = AlignmentAction.SetAlignInNewChildContainer;
                return null;
            }

            // These are the widgets the presenter reports for the target's HTML id. They are kept
            // in the out parameter so that Execute wraps exactly these widgets.
            targetsToAlign = presenter.GetWidgetAlignmentTargets(target.HtmlId);

            //If target is widget with siblings and parent is container -> parent.alignin (target is last child)
            if (targetsToAlign.Any())
            {
                // The first widget's parent stands for the whole group. If that parent is null or
                // is not a widget, the allowed check below receives null.
                var parent = targetsToAlign.FirstOrDefault()?.GetParent() as AbstractWidget;
                // Example: if the presenter returns all 3 of a container's 3 children, the parent
                // itself is aligned. If it returns only 2 of them, those 2 are wrapped in a new
                // container, provided one is allowed there.
                if (parent != null && IsContainer(parent) && targetsToAlign.CountEquals(parent.GetChildWidgets().Count()))
                {
                    action = AlignmentAction.SetAlignInParent;
                    return parent;
                }
                //If container is allowed -> insert.alignin into parent (target is last child)
                if (ContainerIsAllowedIn(parent, targetWidget.Owner, true))
                {
                    action = AlignmentAction.SetAlignInNewParentContainer;
                    return null;
                }
            }

            //If target is a widget -> enclose.alignin (target is child)
            if (target.Widget is ITextWidget)
            {
                // A text widget is aligned on its own. A parent that is a container is aligned
                // directly; otherwise a new container is placed around just this widget, with the
                // placeholder check enabled.
                var textWidget = target.Widget;
                var widgetParent = textWidget?.GetParent() as AbstractWidget;

                targetsToAlign = new[] { textWidget };

                //If parent is container -> parent.alignin 
                if (widgetParent != null && IsContainer(widgetParent))
                {
                    action = AlignmentAction.SetAlignInParent;
                    return widgetParent;
                }

                //If container is allowed -> insert.alignin into parent 
                if (ContainerIsAllowedIn(widgetParent, targetWidget.Owner, true))
                {
                    action = AlignmentAction.SetAlignInNewParentContainer;
                    return null;
                }
            }

            //Resort on self.alignin
            action = AlignmentAction.SetAlignInSelf;
            // This is the fallback when no earlier case matched, for example a block with several
            // children and no widgets from the presenter.
            return targetWidget;
        }

        /// <summary>
        /// Returns null when there is not exactly one target or when alignment fails. A result is
        /// produced only for the two actions that create a container; for a new child container at
        /// a caret position the result is also null.
        /// </summary>
        public CommandResult Execute(IPresenterWithAlignment presenter, IEnumerable<IWidgetCommandTarget> targets, ICommandTarget originalTarget, Action<AbstractWidget> setAlignment)
        {
            AlignmentAction action;
            IEnumerable<AbstractWidget> targetsToAlign;

            //O alinhamento não deve ser aplicado a múltiplos widgets.
            if (!(targets.FirstIfSingleOrDefault() is IWidgetCommandTarget widgetCommandTarget))
            {
                return null;
            }

            var targetWidget = widgetCommandTarget.Widget;
            var realAlignmentTargetWidget = GetRealAlignmentTarget(presenter, widgetCommandTarget, out action, out targetsToAlign);
            // Captured before the enclosure runs, so that the same text range can be selected
            // again on the enclosed widget.
            TextSelection selection = null;

            // Cleared only by the error handler, and it gates the whole result-building step
            // below.
            bool alignmentWasExecuted = true;

            // Exceptions thrown in this block, including the InvalidOperationException guards,
            // reach the OnError handler below, which makes Execute return null.
            Safe.Action(() =>
                {
                    // A null target means GetRealAlignmentTarget chose to create a container, so
                    // only the two SetAlignInNew actions are expected here.
                    if (realAlignmentTargetWidget == null)
                    {
                        switch (action)
                        {
                            case AlignmentAction.SetAlignInChild:
                            case AlignmentAction.SetAlignInParent:
                                throw new InvalidOperationException("realAlignmentTargetWidget should be set");

                            case AlignmentAction.SetAlignInNewChildContainer:
                                // A target that already has children, such as a non-empty table
                                // cell, has all of them wrapped. An empty target gets a new
                                // container created inside it.
                                if (targetWidget.GetChildWidgets().Any()) 
                                {
                                    realAlignmentTargetWidget = EncloseInContainer(targetWidget.GetChildWidgets(), targetWidget);
                                }
                                else
                                {
                                    realAlignmentTargetWidget = CreateWidget(targetWidget);
                                }
                                break;

                            case AlignmentAction.SetAlignInNewParentContainer:
                                // Keeps the caret offset and the length of the selected text. For
                                // example, start 4 with "abc" selected gives TextSelection(4, 3),
                                // and null selected text gives length 0.
                                if (originalTarget is IWidgetWithEditableTextInEditModeCommandTarget textTarget)
                                {
                                    selection = new TextSelection(textTarget.SelectionStart, (textTarget.SelectedText ?? string.Empty).Length);
                                }
                                realAlignmentTargetWidget = EncloseInContainer(targetsToAlign, targetWidget);
                                break;

                            default:
                                throw new InvalidOperationException("Error trying to align a " + targetWidget.AbstractWidgetKind.GetDisplayName(targetWidget) + " widget");
                        }
                    }

                    realAlignmentTargetWidget.MustBeSet();
                    // GetContainer lets a subclass redirect the alignment, for example from a
                    // placeholder to the widget that owns it.
                    setAlignment(GetContainer(realAlignmentTargetWidget));

                }).OnError(_ =>
                {
                    alignmentWasExecuted = false;
                }).ExecuteWithFullyVisibleIfRecurrentErrorHandling("Set widget alignment", ExceptionType.TECHNICAL_KEEP_EDITING);

            if (alignmentWasExecuted)
            {
                switch (action)
                {
                    case AlignmentAction.SetAlignInNewChildContainer:
                        {
                            //on caret position we don`t select the item
                            if (!(originalTarget is WidgetCaretPosition))
                            {
                                return CommandResult.Select(realAlignmentTargetWidget);
                            }
                            break;
                        }
                    case AlignmentAction.SetAlignInNewParentContainer:
                        {
                            //O widget original pode não estar associado ao modelo nesta altura. 
                            //Isto pode acontecer porque o align foi a primeira coisa executada após inserir o widget.
                            var widget = targetWidget.IsLoaded ? targetWidget : (AbstractWebWidget) targetWidget.TryGetReplacement().AndCheckNotNull();

                            // Order of precedence: a saved text selection, then a caret position
                            // placed before or after the caret widget or its replacement, then
                            // plain selection of the widget.
                            if (selection != null)
                            {
                                return CommandResult.Select(widget, property: null, textSelection: selection);
                            }
                            if (originalTarget is WidgetCaretPosition pos)
                            {
                                widget = pos.Widget.IsLoaded ? (AbstractWebWidget) pos.Widget : (AbstractWebWidget) pos.Widget.TryGetReplacement().AndCheckNotNull();
                                if (pos.After)
                                {
                                    return CommandResult.PutCaretAfterWidget(widget);
                                }
                                return CommandResult.PutCaretBeforeWidget(widget);
                            }
                            return CommandResult.Select(widget);
                        }
                }
            }
            return null;
        }

        /// <summary>
        /// By default no widget counts as a table cell, so the table-cell case never fires unless a
        /// subclass overrides this.
        /// </summary>
        protected virtual bool IsTableCell(AbstractWidget widget)
        {
            return false;
        }

        /// <summary>
        /// Returns the widget unchanged by default; WidgetAlignmentHelper overrides it so that
        /// placeholders pass alignment to their parent.
        /// </summary>
        protected virtual AbstractWidget GetContainer(AbstractWidget widget)
        {
            return widget;
        }

        /// <summary>
        /// Wraps the given widgets in one new container and returns that container, which Execute
        /// then aligns.
        /// </summary>
        protected abstract AbstractWidget EncloseInContainer(IEnumerable<AbstractWidget> widgetsToAlign, AbstractWidget targetWidget);

        /// <summary>
        /// Creates an empty container inside the given widget; Execute uses it when a target with
        /// no children needs a child container.
        /// </summary>
        protected abstract AbstractWidget CreateWidget(AbstractWidget widget);

        protected abstract bool IsContainer(AbstractWidget widget);

        /// <summary>
        /// checkPlaceholder is true on the sibling and text-widget paths, where widget may be a
        /// null parent.
        /// </summary>
        protected abstract bool ContainerIsAllowedIn(AbstractWidget widget, IWidgetOwner owner, bool checkPlaceholder = false);

    }
}
