/*
 * Decides which widget should receive a text-alignment value and, when no suitable widget exists,
 * creates one or wraps content in a new container. An abstract base holds the decision logic and
 * the command flow. Two nested strategies, one for classic and one for the new runtime, supply how
 * a container is recognized, whether one may be placed, and how one is created or enclosed. The
 * static properties hand out one instance of each strategy. Execute calls GetRealAlignmentTarget
 * to choose an AlignmentAction, makes the container if that action needs one, passes the chosen
 * widget to the caller's setAlignment callback, and returns a selection or caret result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Commands;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.UIProviders;
using PluginExtensions = ServiceStudio.Model.PluginExtensions;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using IPlaceholderWidget = ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget;
using ICustomWidget = ServiceStudio.PluginAPI.Model.UI.ICustomWidget;

namespace ServiceStudio.BuiltInBehaviors.Styles
{
    public static class WidgetAlignmentLegacyHelper
    {
        /// <summary>
        /// Each field stays null until its property is first read; from then on that property
        /// returns the same instance.
        /// </summary>
        private static NewRuntimeWidgetAlignmentLegacyHelper? newRuntimeWidgetAlignmentHelper; //this is a singleton class that should not be cached from the outside, so only locally here
        private static ClassicWidgetAlignmentLegacyHelper? classicWidgetAlignmentHelper;                       //this is a singleton class that should not be cached from the outside, so only locally here

        public static AbstractWidgetAlignmentLegacyHelper NewRuntimeWidgetAlignmentHelperInstance
        {get
         {
                if (newRuntimeWidgetAlignmentHelper == null)
                {
                    newRuntimeWidgetAlignmentHelper = new NewRuntimeWidgetAlignmentLegacyHelper();
                }
                return newRuntimeWidgetAlignmentHelper;
            }
           }

        public static AbstractWidgetAlignmentLegacyHelper ClassicWidgetAlignmentHelperInstance
        {
            get
            {
                if (classicWidgetAlignmentHelper == null)
                {
                    classicWidgetAlignmentHelper = new ClassicWidgetAlignmentLegacyHelper();
                }
                return classicWidgetAlignmentHelper;
            }
        }

        /// <summary>
        /// Container kinds come from the owner's content node kind, so every owner given to this
        /// strategy must be an AbstractContentNode or the cast in GetContainerWidgetKind throws.
        /// </summary>
        public class ClassicWidgetAlignmentLegacyHelper : AbstractWidgetAlignmentLegacyHelper
        {
            public override bool IsContainer(AbstractWidget widget)
            {
                var webWidget = widget as AbstractWebWidget;
                return webWidget is AbstractContainer;
            }

            /// <summary>
            /// checkPlaceholder is not used here. The owner's container kind is checked against
            /// widget, or against the owner object itself when widget is null.
            /// </summary>
            protected override bool ContainerIsAllowedIn(AbstractWidget widget, IWidgetOwner owner, bool checkPlaceholder)
            {
                return GetContainerWidgetKind(owner).AsAbstractObjectKind.IsAllowedIn(widget ?? owner.AsAbstractObject);
            }

            protected override bool IsTableCell(AbstractWidget widget)
            {
                return widget is IAbstractCell;
            }

            /// <summary>
            /// The targets are reduced to their widgets and wrapped together in a single new
            /// container of the kind that belongs to targetWidget's owner.
            /// </summary>
            protected override AbstractWidget EncloseInContainer(IEnumerable<IWidgetCommandTarget> widgetsToAlign, AbstractWidget targetWidget)
            {
                var containerDraggableKind = GetContainerWidgetKind(targetWidget.Owner);
                return
                    widgetsToAlign.Select(t => t.Widget)
                                    .ToArray()
                                    .EncloseIn(containerDraggableKind, true)
                                    .AsAbstractWidget();
            }

            /// <summary>
            /// Used for an empty block or cell: an empty container of the owner's kind is created
            /// inside widget itself.
            /// </summary>
            protected override AbstractWidget CreateWidget(AbstractWidget widget)
            {
                return
                    (AbstractWidget)
                    GetContainerWidgetKind(widget.Owner).CreateInstanceInParent(widget);
            }
            private IDraggableKind GetContainerWidgetKind(IWidgetOwner owner)
            {
                return ((AbstractContentNode) owner).AbstractContentNodeKind.ContainerWidgetKind;
            }
        }

       

        /// <summary>
        /// Containers here are widgets that behave as the container descriptor, and new ones are
        /// made through WidgetFactory rather than through content node kinds.
        /// </summary>
        public class NewRuntimeWidgetAlignmentLegacyHelper : AbstractWidgetAlignmentLegacyHelper
        {
            /// <summary>
            /// This is the widget that Execute hands to setAlignment. A custom widget is passed on
            /// as itself and a placeholder is replaced by its parent widget; any other input throws
            /// NotSupportedException.
            /// </summary>
            public override AbstractWidget GetContainer(AbstractWidget widget)
            {
                if (widget is ICustomWidget customWidget)
                    return customWidget.AsAbstractWidget();
                if (widget is IPlaceholderWidget placeholderWidget)
                    return placeholderWidget.Parent.AsAbstractWidget();

                //this should not happend
                throw new NotSupportedException("Was not expecting a alignment target that was not a widget or a placeholder");
            }

            /// <summary>
            /// Resolved once, when the class is first used, and shared by every instance.
            /// </summary>
            private static readonly IContainerWidgetDescriptor ContainerDescriptor = WidgetFactory.Instance.GetWidgetDescriptor<IContainerWidgetDescriptor>();

public override bool IsContainer(AbstractWidget widget)
            {
                return widget.BehavesAs<IContainerWidgetDescriptor>();
            }

            /// <summary>
            /// From the line-extension path (checkPlaceholder true), the widget qualifies unless it
            /// has a single placeholder; from the empty-block path (false), it must allow children.
            /// Only if it qualifies is the container descriptor asked whether it is allowed in
            /// widget, or in the owner object when widget is null.
            /// </summary>
            protected override bool ContainerIsAllowedIn(AbstractWidget widget, IWidgetOwner owner, bool checkPlaceholder)
            {
                var widgetAllowsChildren = false;

                //On rendering placeholders this does not matter, while on new widget instances it does
                if (checkPlaceholder)
                {
                    widgetAllowsChildren = !widget.IsWidgetWithSinglePlaceholder();
                }
                else
                {
                    widgetAllowsChildren = widget.AllowsChildren();
                }
                if (widgetAllowsChildren)
                {
                    return ContainerDescriptor.IsAllowedIn(widget ?? owner.AsAbstractObject, checkPlaceholder);
                }

                return false;
            }

            protected override AbstractWidget EncloseInContainer(IEnumerable<IWidgetCommandTarget> widgetsToAlign, AbstractWidget targetWidget)
            {
                return
                (widgetsToAlign.Select(t => t.Widget)
                                .ToArray()
                                .EncloseIn<IContainerWidgetDescriptor>(true))
                                .AsAbstractWidget();
            }

            protected override AbstractWidget CreateWidget(AbstractWidget widget)
            {
                // The cast requires widget to implement IObjectWithWidgets, or it throws.
                return (WidgetFactory.Instance.CreateWidget<IContainerWidgetDescriptor>((IObjectWithWidgets)widget, null)).AsAbstractWidget();
            }

        }
        /// <summary>
        /// Outcomes of GetRealAlignmentTarget, which Execute uses to decide whether a container
        /// must be made and what to select afterwards.
        /// </summary>
        public enum AlignmentAction
        {
            NotApplicable,
            /// <summary>
            /// Align the target itself.
            /// </summary>
            SetAlignInSelf,
            /// <summary>
            /// Align the single child, which is a block container.
            /// </summary>
            SetAlignInChild,
            /// <summary>
            /// Create a container inside the target, or wrap its children in one.
            /// </summary>
            SetAlignInNewChildContainer,
            /// <summary>
            /// Align the existing parent container, whose children are exactly the line.
            /// </summary>
            SetAlignInParent,
            /// <summary>
            /// Wrap the line's targets in a new container and align that.
            /// </summary>
            SetAlignInNewParentContainer
        }
        public abstract class AbstractWidgetAlignmentLegacyHelper
        {
            protected abstract AbstractWidget EncloseInContainer(IEnumerable<IWidgetCommandTarget> widgetsToAlign, AbstractWidget targetWidget);
            protected abstract AbstractWidget CreateWidget(AbstractWidget widget);
            public abstract bool IsContainer(AbstractWidget widget);
            protected abstract bool ContainerIsAllowedIn(AbstractWidget widget, IWidgetOwner owner, bool checkPlaceholder);

            /// <summary>
            /// Returns the run of siblings that makes up the visual line holding target. A block is
            /// its own line. Otherwise the loop climbs parents until it reaches a block, a
            /// container, or a missing parent or widget, and remembers the child just below it.
            /// Both must end up set, or MustBeSet fails.
            /// </summary>
            private IEnumerable<IWidgetCommandTarget> ExtendToFullLine(IWidgetCommandTarget target, Func<AbstractWidget, bool> behavesAsContainer)
            {
                if (target.BehavesAsBlock())
                {
                    return target.ToEnumerable();
                }

                IWidgetCommandTarget topContainerChild = null;
                IWidgetCommandTarget topContainer = target;
                while (topContainer != null && topContainer.Widget != null && !topContainer.BehavesAsBlock() && !behavesAsContainer(topContainer.Widget))
                {
                    topContainerChild = topContainer;
                    topContainer = topContainer.Parent;
                }

                topContainerChild.MustBeSet();
                topContainer.MustBeSet();

                IWidgetCommandTarget[] topContainerChildren = (topContainer.GetChildrenInOrder()).ToArray();

                int top = topContainerChildren.IndexOf(topContainerChild);
                int bottom = top;

                // Scans upward until it reaches a block or a sibling ending with a newline. That
                // sibling closes the previous line, so it is excluded.
                while (top >= 0 && !topContainerChildren[top].BehavesAsBlock())
                {
                    top--;
                    if (top >= 0 && (topContainerChildren[top].Widget as ITextWidget).EndsWithNewline())
                    {
                        break;
                    }
                }
                // Scans downward until it reaches a block. The first sibling ending with a newline
                // closes this line, so bottom steps past it before breaking and the sibling is
                // included.
                while (bottom >= 0 && bottom < topContainerChildren.Length && !topContainerChildren[bottom].BehavesAsBlock())
                {
                    if ((topContainerChildren[bottom].Widget as ITextWidget).EndsWithNewline())
                    {
                        bottom++;
                        break;
                    }
                    bottom++;
                }

                // Both bounds are exclusive. Example with text children ["a", "b\n", "x", "c\n",
                // Block] and target "x" at index 2: top moves to 1 ("b\n") and stops; bottom goes
                // 2, then 3, which ends with a newline, so it becomes 4. Skip(2).Take(4-2-1-... )
                // gives Take(1... ) — more precisely Skip(2).Take(4-1-1=2) yields ["x", "c\n"].
                return topContainerChildren.Skip(top + 1).Take(bottom - top - 1);
            }

            /// <summary>
            /// Convenience overloads that discard the out values.
            /// </summary>
            public IWidgetCommandTarget GetRealAlignmentTarget(IWidgetCommandTarget target)
            {
                AlignmentAction ignore;
                return GetRealAlignmentTarget(target, out ignore);
            }

            public IWidgetCommandTarget GetRealAlignmentTarget(IWidgetCommandTarget target, out AlignmentAction action)
            {
                IEnumerable<IWidgetCommandTarget> ignore;
                return GetRealAlignmentTarget(target, out action, out ignore);
            }

            /// <summary>
            /// Checks run in a fixed order and the first match wins. A null return means no widget
            /// exists yet, and Execute must create one for the returned action.
            /// </summary>
            public IWidgetCommandTarget GetRealAlignmentTarget(IWidgetCommandTarget target, out AlignmentAction action, 
                out IEnumerable<IWidgetCommandTarget> targetsToAlign)
            {
                var widget = target.Widget;
                targetsToAlign = Enumerable.Empty<IWidgetCommandTarget>();

                if (IsContainer(widget))
                {
                    action = AlignmentAction.SetAlignInSelf;  //if children want to be aligned with a widget that is a container then the container
                    return target;                              //should keep all the children in the beginning of the list

                }
                if (target.BehavesAsBlock())
                {
                    // An empty block where a container may be placed gets a new container inside
                    // it.
                    if (target.Children.IsEmpty() && ContainerIsAllowedIn(widget, widget.Owner, false))
                    {
                        action = AlignmentAction.SetAlignInNewChildContainer;
                        return null;
                    }

                    var child = target.Children.FirstIfSingleOrDefault();
                    if (child != null && IsContainer(child.Widget) && child.BehavesAsBlock())
                    {
                        action = AlignmentAction.SetAlignInChild;
                        return child;  //if it's a block container with one child, then try to set the align on the child widget.  
                    }
                }

                // Only the classic strategy reports table cells. Their content always goes into a
                // new child container instead of the cell being aligned directly.
                if (IsTableCell(widget))
                {
                    action = AlignmentAction.SetAlignInNewChildContainer;
                    return null;
                }

                // Inline content is aligned by its whole line. Example: a container with children
                // ["a", "b"] and no newlines, target "a": the line is both children, so 2 equals 2
                // and the parent container is aligned.
                targetsToAlign = ExtendToFullLine(target, w => IsContainer(w));
                if (targetsToAlign.Any())
                {
                    // Every line target comes from the same parent's children, so the first one's
                    // parent is that shared parent.
                    var topContainer = targetsToAlign.First().Parent;
                    var topContainerWidget = topContainer?.Widget;
                    if (topContainerWidget != null && IsContainer(topContainerWidget)
                        && targetsToAlign.CountEquals(topContainer.Children.Count()))
                    {
                        action = AlignmentAction.SetAlignInParent;
                        return topContainer;
                    }

                    // When the line covers only some children, or the parent is not a container,
                    // the line is wrapped in a new container, provided one is allowed there.
                    if (ContainerIsAllowedIn(topContainerWidget, widget.Owner, true))
                    {
                        action = AlignmentAction.SetAlignInNewParentContainer;
                        return null;
                    }
                }
                // The fallback, used when no container can be placed, aligns the target directly.
                action = AlignmentAction.SetAlignInSelf;
                return target;

            }
            public virtual AbstractWidget GetContainer(AbstractWidget widget)
            {
                return widget;
            }
            /// <summary>
            /// Single throws unless exactly one target is given.
            /// </summary>
            public CommandResult Execute(IEnumerable<IWidgetCommandTarget> targets, ICommandTarget originalTarget, Action<AbstractWidget> setAlignment)
            {
                var target = targets.Single();
                var widget = target.Widget;

                AlignmentAction action;
                IEnumerable<IWidgetCommandTarget> targetsToAlign;
                var realAlignmentTarget = GetRealAlignmentTarget(target, out action, out targetsToAlign);
                var alignmentTargetWidget = realAlignmentTarget?.Widget;
                TextSelection? textSelection = null;

                // Only the two New actions may leave the widget unset; Execute then makes the
                // container.
                if (alignmentTargetWidget == null)
                {
                    switch (action)
                    {
                        case AlignmentAction.SetAlignInChild:
                        case AlignmentAction.SetAlignInParent:
                            throw new InvalidOperationException("realAlignmentTargetWidget should be set");
                        case AlignmentAction.SetAlignInNewChildContainer:
                            if (target.Children.Any()) //Cannot enclose in the widget itself...need to get this child widgets and enclose them
                            {
                                alignmentTargetWidget = this.EncloseInContainer(target.Children, widget);
                            }
                            else
                            {
                                alignmentTargetWidget = this.CreateWidget(target.Widget);
                            }
                            break;
                        case AlignmentAction.SetAlignInNewParentContainer:
                            // The text selection is captured before enclosing, so it can be put
                            // back on the result afterwards.
                            var editable = originalTarget as IWidgetWithEditableTextInEditModeCommandTarget;
                            if (editable != null)
                            {
                                textSelection = new TextSelection(editable.SelectionStart, (editable.SelectedText ?? "").Length);
                            }

                            alignmentTargetWidget = this.EncloseInContainer(targetsToAlign, widget);
                            break;
                        default:
                            throw new InvalidOperationException("Error trying to align a " + widget.AbstractWidgetKind.GetDisplayName(widget) + " widget");
                    }
                }
                alignmentTargetWidget.MustBeSet("alignmentTargetWidget");
                // MustBeSet guarantees a widget at this point. Strategies may pass a different
                // widget to setAlignment through GetContainer.
                setAlignment(this.GetContainer(alignmentTargetWidget));


                switch (action)
                {
                    case AlignmentAction.SetAlignInNewChildContainer:
                        // A new child container is selected, except when the command started from
                        // a caret position.
                        if (!(originalTarget is WidgetCaretPosition)) //text widget
                        {
                            return CommandResult.Select(alignmentTargetWidget);
                        }
                        break;
                    case AlignmentAction.SetAlignInNewParentContainer:
                        var widgetAfterAlignStrategy = widget;
                        if (!widgetAfterAlignStrategy.IsLoaded)  //If the enclose container command rebuilds the tree, by compare shapes or by merge (that reloads all), then the 
                        {                                       //widget with the changed alignment is a new one that we need to look for on the new tree
                            widgetAfterAlignStrategy = (AbstractWebWidget)widgetAfterAlignStrategy.TryGetReplacement().AndCheckNotNull();
                        }
                        // After wrapping, a captured text selection wins; otherwise a caret
                        // position is restored before or after its replacement widget; otherwise
                        // the widget is selected.
                        if (textSelection != null)
                        {
                            return CommandResult.Select(widgetAfterAlignStrategy, null, textSelection);
                        }
                        var widgetCaretPosition = originalTarget as WidgetCaretPosition;
                        if (widgetCaretPosition != null) //text widget
                        {
                            widgetAfterAlignStrategy = (AbstractWebWidget)widgetCaretPosition.Widget.TryGetReplacement().AndCheckNotNull();
                            if (widgetCaretPosition.After)
                            {
                                return CommandResult.PutCaretAfterWidget(widgetAfterAlignStrategy);
                            }
                            else
                            {
                                return CommandResult.PutCaretBeforeWidget(widgetAfterAlignStrategy);
                            }
                        }
                        return CommandResult.Select(widgetAfterAlignStrategy);

                }

                // All other outcomes, and the caret case above, return null.
                return null;
            }
            /// <summary>
            /// Only the classic strategy overrides this. By default nothing is a table cell.
            /// </summary>
            protected virtual bool IsTableCell(AbstractWidget widget) { return false; }
        }

     
        /// <summary>
        /// Maps CSS text-align keywords to the model, matched case-sensitively; anything else,
        /// including justify, gives Null.
        /// </summary>
        public static Align ToModel(string textAlign)
        {
            switch (textAlign)
            {
                case "left":
                    return Align.Left;
                case "center":
                    return Align.Center;
                case "right":
                    return Align.Right;
                default:
                    return Align.Null;
            }
        }

    }
}
