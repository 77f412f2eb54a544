/*
 * Opens the editor for an advanced query in one of two forms, chosen by the merge context. With no
 * merge context it builds a modeless dialog holding the SQL editor, then wires the footer buttons
 * and the Test SQL shortcut to the inner presenter. Inside a merge it builds a side-by-side view
 * whose two query tree presenters show the local and foreign objects of the element's match.
 */
using System.Runtime.InteropServices;

using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Merge;
using ServiceStudio.Presenter.QueryEditors;
using ServiceStudio.View;

internal sealed class AdvancedQueryEditor : ObjectEditorPresenterBase<AdvancedQueryEditor, AdvancedQuery>
{
	/// <summary>
	/// These footer action ids are also the cases in the FooterActionTriggered switch, so renaming
	/// one side alone leaves that button doing nothing.
	/// </summary>
	private const string Help = nameof(Help);
	private const string Close = nameof(Close);
	private const string Test = nameof(Test);

	public const string TestSqlTitle = "Test SQL";
	public const string FooterActionCloseLabel = "Close";
	public const string TestSqlFooterActionLabel = "Test SQL ({0})";

	public override EditorType EditorKind => EditorType.StandaloneModeless;

	/// <summary>
	/// This is recomputed on each access: Windows maps Run and other platforms map RunPar2. The
	/// label, tooltip and key handler all read it, so they all show and react to the same key.
	/// </summary>
	internal static ShortcutKey TestSqlShortcut =>
		RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
			? ShortcutKeysMappings.Current.MapShortcutToPlatform(ShortcutKey.Run)
			: ShortcutKeysMappings.Current.MapShortcutToPlatform(ShortcutKey.RunPar2);

	public override Icon GetIcon(AbstractObject obj, PropertyDescriptor propertyDescriptor) =>
		StringResources.LookupString(201729).ToIcon();

	/// <summary>
	/// The whole element (null descriptor) can be edited in any context, but a single property only
	/// when it is the SQL property and there is no merge.
	/// </summary>
	protected override bool CanMerge(AdvancedQuery element, PropertyDescriptor propertyDescriptor, MergeContext context) =>
		propertyDescriptor is null || (context.IsNone() && propertyDescriptor == AdvancedQuery.SQLPropertyDescriptor);

	/// <summary>
	/// Help is an image on the left, and Close is a button on the right. Test shows the shortcut's
	/// description in both its label and its tooltip.
	/// </summary>
	private static DialogFooterAction[] GetAdvancedQueryEditorDialogFooterActions() =>
		[
			new DialogFooterAction
			{
				id = Help,
				label = "",
				actionType = DialogFooterActionType.Image,
				alignment = DialogFooterActionAlignment.Left,
				isEnabled = true
			},
			new DialogFooterAction
			{
				id = Test,
				label = string.Format(TestSqlFooterActionLabel, TestSqlShortcut.GetDescription(ShortcutKeysMappings.Current)),
				actionType = DialogFooterActionType.String,
				alignment = DialogFooterActionAlignment.Right,
				isEnabled = true,
				tooltip = string.Format(
					StudioResources.Dialog_AdvancedQueryEditor_FooterAction_TestIcon_TooltipTemplate,
					TestSqlShortcut.GetDescription(ShortcutKeysMappings.Current)
				)
			},
			new DialogFooterAction
			{
				id = Close,
				label = Close,
				actionType = DialogFooterActionType.Button,
				alignment = DialogFooterActionAlignment.Right,
				isEnabled = true
			}
		];

	protected override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(
		string title,
		AbstractPresenter parentStrategy,
		MergeContext context,
		AdvancedQuery element,
		PropertyDescriptor propertyDescriptor
	)
	{
		// With no merge context this is the standalone dialog path; any other context falls
		// through to the double view below.
		if (context.IsNone())
		{
			var sqlPropertyDescriptor = AdvancedQuery.SQLPropertyDescriptor;
			var sqlEditorTitle = element.DisplayName;
			var aggregator = parentStrategy.Aggregator;
			var (dialogWindowView, dialogView, advancedQueryEditorView) =
				ViewImplementationProvider.Instance.CreateDialogWindowView<IAdvancedQueryEditorView>(
					aggregator.View,
					sqlEditorTitle,
					default
				);
			dialogView.Type = DialogType.AdvancedQueryEditor;
			// The callback builds the inner presenter under the window presenter, and it always
			// edits the SQL property whatever descriptor was passed in.
			var (dialogEditorWindowPresenter, advancedQueryEditorPresenter) =
				PresenterFactory.Current.CreateDialogEditorWindow<IAdvancedQueryEditorPresenter>(
					title,
					aggregator,
					dialogWindowView,
					localParentStrategy => PresenterFactory.Current.CreateAdvancedQueryEditorPresenter(title, localParentStrategy, advancedQueryEditorView, element, sqlPropertyDescriptor));

			dialogView.GetFooterActions += GetAdvancedQueryEditorDialogFooterActions;
			// Only the Test SQL shortcut returns true, after running the current query; every
			// other key returns false.
			dialogView.KeyPressed += key =>
			{
				switch (key)
				{
					case var shortcutKey when shortcutKey == TestSqlShortcut:
						advancedQueryEditorPresenter.TestCurrentQuery();
						return true;
				}

				return false;
			};
			dialogView.FooterActionTriggered += footerActionId =>
			{
				switch (footerActionId)
				{
					case Close:
						dialogEditorWindowPresenter.Close();
						break;

					case Help:
						advancedQueryEditorPresenter.AsPresenter().ShowHelpForPresenter();
						break;

					case Test:
						advancedQueryEditorPresenter.TestCurrentQuery();
						break;
				}
			};

			// This runs after the handlers are attached, so the footer is built through
			// GetFooterActions.
			dialogView.RefreshFooter();
			return new Pair<AbstractEditorPresenter, IEditorView>(dialogEditorWindowPresenter.AsEditorPresenter(), advancedQueryEditorView);
		}

		var match = element.ForcedMatchOrMatch;
		// The cast throws if a merge context is given but the parent is not a merge editor
		// presenter.
		var mergePresenter = (IMergeEditorPresenter)parentStrategy;
		var doubleView = mergePresenter.CreateDoubleView<IDoubleView>();
		return new Pair<AbstractEditorPresenter, IEditorView>(
			(AbstractEditorPresenter)PresenterFactory.Current.CreateDoublePresenter<IQueryTreePresenter>(
				title,
				mergePresenter,
				doubleView,
				element.MatchTree,
				CreateSelectionPresenters,
				TreeSelectionSynchronizer.Instance
			),
			doubleView
		);

		(IQueryTreePresenter, IQueryTreePresenter, ServiceStudio.Presenter.Merge.DoublePresenter.IMatchElementsSelectionService)
			CreateSelectionPresenters(string leftPresenterTitle, string rightPresenterTitle,
				IPresenter strategy
			)
		{
			// Each side gets its own inner tree view, and a side whose matched object is null gets
			// a null presenter.
			var localPresenter = CreateVariablesTreePresenter(
				leftPresenterTitle,
				strategy,
				MergeContext.LocalPresenter,
				doubleView.CreateInnerLocalView<ITreeView>(),
				match.LocalObject
			);
			var foreignPresenter = CreateVariablesTreePresenter(
				rightPresenterTitle,
				strategy,
				MergeContext.ForeignPresenter,
				doubleView.CreateInnerForeignView<ITreeView>(),
				match.ForeignObject
			);
			return new(localPresenter, foreignPresenter, default);
		}
	}

	/// <summary>
	/// The cast throws if a non-null object is not an AdvancedQuery.
	/// </summary>
	private IQueryTreePresenter? CreateVariablesTreePresenter(string presenterTitle, IPresenter strategy, MergeContext context, ITreeView view, AbstractObject? abstractObject) =>
		abstractObject is not null
			? PresenterFactory.Current.CreateQueryTreePresenter(presenterTitle, strategy, context, view, (AdvancedQuery)abstractObject)
			: default;
}
