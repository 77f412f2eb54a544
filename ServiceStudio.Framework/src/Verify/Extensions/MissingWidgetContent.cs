/*
 * Verification that reports MissingWidgetContent when a widget has no user-visible direct
 * children. Tables count as empty when they have no rows or when every row lacks visible children.
 */
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Verify.Extensions
{
	public static class MissingWidgetContent
	{
		public static void VerifyMissingWidgetContent(this global::ServiceStudio.Model.AbstractWidget widget, System.Action<VerifyMessage> addMessage)
		{
			if (widget.DirectChildren.Where(w => w.IsUserVisible).IsEmpty())
				addMessage(new VerifyMessage(widget, VerifyMessageId.MissingWidgetContent, widget.Name));
		}

		public static void VerifyMissingWidgetContent(this AbstractTable widget, System.Action<VerifyMessage> addMessage)
		{
			// A null AllRows reports the message, and so does an empty set of rows, because All
			// returns true on an empty sequence.
			if (widget.AllRows == null || widget.AllRows.All(child => child.DirectChildren.Where(w => w.IsUserVisible).IsEmpty()))
				addMessage(new VerifyMessage(widget, VerifyMessageId.MissingWidgetContent, widget.Name));
		}
	}
}
