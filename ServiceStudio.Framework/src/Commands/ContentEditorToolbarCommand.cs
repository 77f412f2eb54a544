/*
 * Provides a toolbar entry point for a widget whose text is being edited. It hands that widget's
 * command target on as a one-item list, and shows the command only when the shared applier accepts
 * the widget.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using System.Collections.Generic;

namespace ServiceStudio.Commands
{
    public abstract class ContentEditorToolbarCommand<TConcreteCommand, ApplierType>: ContentEditorToolbarCommandBase<TConcreteCommand, ApplierType>
        where TConcreteCommand : ContentEditorToolbarCommand<TConcreteCommand, ApplierType>, new()
        where ApplierType : IApplier, new()
    {
        protected ContentEditorToolbarCommand()
        {
        }

#region inner classes

        [Command(InteractionType.UIEditorToolBar)]
        public sealed class FromTextWidgetInEditModeAlwaysShow : InnerCommand<FromTextWidgetInEditModeAlwaysShow, IWidgetWithEditableTextInEditModeCommandTarget>
        {
            protected override IEnumerable<IWidgetCommandTarget> GetRealTarget(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                return target.WidgetCommandTarget.ToEnumerable();
            }

            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                // Only web widgets qualify. The widget's abstract-object form is then judged by
                // the applier from the base class, so this entry point and the base class's entry
                // points apply the same rule.
                return target.WidgetWithEditableText is AbstractWebWidget && CommandAppliesTo(target.WidgetWithEditableText.AsAbstractObject);
            }
        }


#endregion
    }
}
