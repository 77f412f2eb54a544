using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// Commands that alters text must use this Command since it will split a textWidget if there is any selection
    /// Note: InnerClass FromTextWidgetInEditModeAlwaysShow will take care of the split and should be the one responsible for executing the Custom Executes in this class
    ///       The Custom executes will take the command result and return it after the split.
    /// </summary>
    public abstract class ContentEditorToolbarCommandWithTextSplitting<TConcreteCommand, ApplierType>: ContentEditorToolbarCommandBase<TConcreteCommand, ApplierType>
        where TConcreteCommand : ContentEditorToolbarCommandWithTextSplitting<TConcreteCommand, ApplierType>, new()
        where ApplierType : IApplier, new()
    {
        protected ContentEditorToolbarCommandWithTextSplitting()
        {
        }


#region inner classes

        [Command(InteractionType.UIEditorToolBar)]
        public sealed class FromTextWidgetInEditModeAlwaysShow : InnerCommand<FromTextWidgetInEditModeAlwaysShow, IWidgetWithEditableTextInEditModeCommandTarget>, IContentEditorCommand
        {
            protected override IEnumerable<IWidgetCommandTarget> GetRealTarget(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                return target.WidgetCommandTarget.ToEnumerable();
            }

            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                if (target.WidgetWithEditableText is AbstractWebWidget) 
                {
                    // A target with no widget blocks the command; only widgets that exist
                    // can satisfy the applier.
                    return GetRealTarget(target, targetPresenter).All(t => t.Widget != null && CommandAppliesTo(t.Widget));
                }
                return false;

            }

            /// <summary>
            /// A partial selection is split off before the base command runs, so only the selected
            /// text changes.
            /// </summary>
            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                var shouldSelect = false;
                if (!target.SelectedText.IsEmpty())
                {
                    shouldSelect = true;
                    // Split must happen before base.InnerExecute, otherwise the change would apply
                    // to the whole text widget.
                    target.Split();
                }
                var outResult = base.InnerExecute(target, targetPresenter);
                if (shouldSelect)
                {
                    // When the base command returns no result, the split text widget is selected
                    // so the selection survives the split; a result from the base command is kept
                    // as is.
                    outResult = outResult ?? CommandResult.Select(target.WidgetWithEditableText.AsAbstractObject);
                }

                return outResult;
            }
        }
#endregion
    }
}
