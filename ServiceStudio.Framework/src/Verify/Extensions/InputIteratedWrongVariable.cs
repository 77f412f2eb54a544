/*
 * Verification checks that report when an input widget or block argument is bound to a variable
 * that is not taken from any list-iterating widget around it. The public extension methods choose
 * the variable expressions for each widget type and give a callback that builds the message. The
 * shared walker climbs the widget's ancestors. It calls back with the nearest iterating ancestor
 * only when the expression references none of them.
 */
using System;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Verify.Extensions
{
	public static class InputIteratedWrongVariable
	{
		public static void VerifyInputIteratedWrongVariable(this AbstractInput widget, Action<VerifyMessage> addMessage)
		{
			VerifyInputIteratedWrongVariable(widget, AbstractInput.VariablePropertyDescriptor, widget.Variable, addMessage);
		}

		public static void VerifyInputIteratedWrongVariable(this CheckBox widget, Action<VerifyMessage> addMessage)
		{
			VerifyInputIteratedWrongVariable(widget, CheckBox.VariablePropertyDescriptor, widget.Variable, addMessage);
		}

		public static void VerifyInputIteratedWrongVariable(this ComboBox widget, Action<VerifyMessage> addMessage)
		{
			VerifyInputIteratedWrongVariable(widget, ComboBox.VariablePropertyDescriptor, widget.Variable, addMessage);
			// ComboBox checks both of its variables separately, so one combo box can produce two
			// messages.
			VerifyInputIteratedWrongVariable(widget, ComboBox.SpecialVariablePropertyDescriptor, widget.SpecialVariable, addMessage);
		}

		// Adds a trailing space only when the given name is not null.
		private static string WidgetNameWithTrailingSpace(string name)
		{
			return name + ((name == null) ? "" : " ");
		}

		public static void VerifyWidgetIteratedWrongVariable(this AbstractWebBlockInstance widget, Action<VerifyMessage> addMessage)
		{
			// Unused arguments are skipped, and each remaining argument can produce its own
			// message naming its reference parameter.
			foreach (ReferenceParameterArgument argument in widget.ReferenceParameterArguments.Where(a => !a.IsUnused))
			{
				VerifyWidgetIteratedWrongVariable(widget, argument.Variable, (firstParentIteratorWidget) =>
				{
					VerifyMessage msg = new VerifyMessage(argument, ReferenceParameterArgument.VariablePropertyDescriptor,
						VerifyMessageId.ReferenceParameterArgumentIteratedWrongVariable,
						new String[] {
							argument.ReferenceParameter.Name,
							WidgetNameWithTrailingSpace(widget.Name),
							widget.AbstractObjectKind.DisplayName,
							WidgetNameWithTrailingSpace(firstParentIteratorWidget.Name),
							firstParentIteratorWidget.AbstractObjectKind.DisplayName
						});

					addMessage(msg);
				});
			}
		}

		private static void VerifyInputIteratedWrongVariable(global::ServiceStudio.Model.AbstractWidget widget, IExpressionPropertyDescriptor variableDescriptor, AbstractExpression variable, Action<VerifyMessage> addMessage)
		{
			VerifyWidgetIteratedWrongVariable(widget, variable, (firstParentIteratorWidget) =>
			{
				VerifyMessage msg = new VerifyMessage(widget, variableDescriptor.AsPropertyDescriptor,
					VerifyMessageId.InputIteratedWrongVariable,
					new String[] {
						WidgetNameWithTrailingSpace(widget.Name),
						widget.AbstractObjectKind.DisplayName,
						WidgetNameWithTrailingSpace(firstParentIteratorWidget.Name),
						firstParentIteratorWidget.AbstractObjectKind.DisplayName
					});

				addMessage(msg);
			});
		}

		private static void VerifyWidgetIteratedWrongVariable(global::ServiceStudio.Model.AbstractWidget widget, AbstractExpression variable, Action<global::ServiceStudio.Model.AbstractWidget> addWarningMsg)
		{
			// Only parsed expressions are checked; a null variable or any other expression kind
			// produces no message.
			if(variable == null || !(variable is ParsedExpression))
				return;

			ServiceStudio.Model.AbstractWidget firstIteratorParent = null;

			ServiceStudio.Model.AbstractWidget parent = widget;
			while (parent != null)
			{
				ServiceStudio.Model.AbstractWidget child = parent;
				// Each pass moves one level up and keeps the level below in child, so the header
				// row case can be recognised. The walk ends at the first parent that is not an
				// AbstractWidget.
				parent = parent.GetParent() as ServiceStudio.Model.AbstractWidget;
				if (parent == null)
					break;

				if (parent is IRecordListCompositeWidget)
				{
					// A TableRecords reached from its header row is not treated as iterating for
					// that branch.
					if ((parent is TableRecords) && (child is TableRecordsHeaderRow))
						continue;

					// Referencing any enclosing iterator clears the check, not just the nearest
					// one. Example: a widget inside list A inside list B, bound to B's item, gives
					// no message.
					if (ExpressionIsUsingIteratorVariable(variable, parent))
						return;

					// Only the nearest iterating ancestor is kept, and that is the widget named in
					// the message.
					if (firstIteratorParent == null)
						firstIteratorParent = parent;
				}
			}

			if(firstIteratorParent != null)
				addWarningMsg(firstIteratorParent);
		}

		private static Boolean ExpressionIsUsingIteratorVariable(AbstractExpression variable, global::ServiceStudio.Model.AbstractWidget parentIterator)
		{
			// Compares, with ==, the object directly referenced by the expression's root element
			// with the iterator widget itself.
			return (AbstractExpression.GetDirectReferenceObj(variable.RootExpressionElement) == parentIterator);
		}
	}
}
