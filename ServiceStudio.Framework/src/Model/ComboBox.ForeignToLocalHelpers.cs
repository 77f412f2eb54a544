/*
 * Private helpers for the ComboBox widget: four one-line wrappers each map an object through
 * MatchTree.ForeignToLocal, two identical predicates accept any widget other than this instance,
 * one checks whether an AjaxRefresh node targets this widget, and one exposes the base class's
 * ReferedObjects.
 */
using System.Collections.Generic;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class ComboBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, BridaNia.Model.UI.Web.Widgets.IComboBoxWidget
		{
			/// <summary>
			/// Returns the base class's ReferedObjects rather than any override in this class;
			/// DebuggerHidden keeps the debugger from stepping into it.
			/// </summary>
			[System.Diagnostics.DebuggerHidden]
			private IEnumerable<AbstractObject> GetBaseReferedObjects() => base.ReferedObjects;

			private bool IsOtherWidget(IWidgetWithVariables w) => !ReferenceEquals(w, this);

			private AbstractObject ToLocal(AbstractObject obj) => MatchTree.ForeignToLocal(obj);

			private AbstractObject ToLocalReference(AbstractObject obj) => MatchTree.ForeignToLocal(obj);

			private AbstractObject ToLocalSource(AbstractObject obj) => MatchTree.ForeignToLocal(obj);

			private AbstractObject ToLocalTarget(AbstractObject obj) => MatchTree.ForeignToLocal(obj);

			private bool IsOtherWidgetWithVariables(IWidgetWithVariables w) => !ReferenceEquals(w, this);

			/// <summary>
			/// The check is by reference, so a refresh that points at a different widget object
			/// counts as not matching, even if that object is equal to this one.
			/// </summary>
			private bool IsRefreshOfThisWidget(Nodes.AjaxRefresh e) => ReferenceEquals(e.WidgetOrWebBlock, this);
		}
	}
}
