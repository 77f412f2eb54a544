/*
 * Adds a main-toolbar button that opens the generic feedback dialog, hidden whenever feedback is
 * disabled in the user settings.
 */
using ServiceStudio.Commands;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.Commands;

public static class FeedbackCommands
{
	#region Nested classes

	#region CSATGiveUsFeedback

	[Command(InteractionType.MainToolBar)]
	public class CSATGiveUsFeedback : AutoRegistryCommand<CSATGiveUsFeedback, ITopLevelPresenter>
	{
		#region Public methods

		public override bool AppliesTo(InteractionType interactionType)
		{
			// The settings flag is checked before the base rule, so disabling feedback hides the
			// button for any interaction type.
			return !Settings.Instance.IsFeedbackDisabled && base.AppliesTo(interactionType);
		}
		#endregion

		#region Protected methods

		protected override string GetDisplayName(ITopLevelPresenter target, IPresenter targetPresenter)
		{
			return "Give Us Feedback";
		}

		protected override Model.Icon GetIcon(ITopLevelPresenter target, IPresenter targetPresenter)
		{
			// The icon is built from a resource path rather than from the command attribute.
			return "/Main/Resources/Images/feedback.svg".ToIcon();
		}

		protected override void CustomizeInteractionItem(InteractionItem interactionItem, ITopLevelPresenter target, IPresenter targetPresenter, InteractionType interactionType)
		{
			// The tooltip text replaces the default one on the toolbar item.
			interactionItem.ToolTipOverride = "Let us know what you think and share your ideas";
		}

        protected override CommandResult InnerExecute(ITopLevelPresenter target)
        {
			// The dialog is opened with the Generic source; returning null means no further
			// command result.
			SingletonBase.Instance.ShowFeedbackDialog(target, CSATSource.Generic);

			return null;
        }
		#endregion
	}
	#endregion

	#endregion
}
