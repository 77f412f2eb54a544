/*
 * Declares the contract for finding the widget an alignment change really applies to and for
 * applying it, with AlignmentAction naming where the change lands. The three
 * GetRealAlignmentTarget overloads return the same widget and differ only in how much they report
 * back: nothing, the chosen action, or the action plus the widgets to align. Execute applies a
 * caller-supplied setter to each widget it aligns.
 */
using BridaNia.FrameworkExtensions;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;
using System;
using System.Collections.Generic;

namespace ServiceStudio.BuiltInBehaviors.Styles
{
    public enum AlignmentAction { NotApplicable, SetAlignInSelf, SetAlignInChild, SetAlignInNewChildContainer, SetAlignInParent, SetAlignInNewParentContainer }

    public interface IWidgetAlignmentHelper
    {
        AbstractWidget GetRealAlignmentTarget(IPresenterWithAlignment presenter, IWidgetCommandTarget target);

        AbstractWidget GetRealAlignmentTarget(IPresenterWithAlignment presenter, IWidgetCommandTarget target, out AlignmentAction action);

        AbstractWidget GetRealAlignmentTarget(IPresenterWithAlignment presenter, IWidgetCommandTarget target, out AlignmentAction action, out IEnumerable<AbstractWidget> targetsToAlign);

        CommandResult Execute(IPresenterWithAlignment presenter, IEnumerable<IWidgetCommandTarget> targets, ICommandTarget originalTarget, Action<AbstractWidget> setAlignment);
    }
}
