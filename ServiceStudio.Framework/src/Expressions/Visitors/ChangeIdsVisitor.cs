/*
 * Walks an expression and, on entering each element, replaces that element's identifier data with
 * data taken from the owner expression. The flag passed at construction tells the owner expression
 * whether old element ids may be reused.
 */
#region Using Directives

using System;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Scope;
using ServiceStudio.Model;
using ServiceStudio.Properties;

#endregion

namespace ServiceStudio.Expressions.Visitors {
	internal sealed partial class ChangeIdsVisitor : ExpressionElementVisitor {
		internal ParsedExpression ownerExpression;

		private Boolean reuseOldElementIds = false;
		public ChangeIdsVisitor(ParsedExpression ownerExpression, Boolean reuseOldElementIds) {
			this.ownerExpression = ownerExpression;
			this.reuseOldElementIds = reuseOldElementIds;
		}

		public ChangeIdsVisitor(ParsedExpression ownerExpression) : this(ownerExpression, false) {
		}

		/// <summary>
		/// Every element kind is routed here by the base OnEnter overloads, so each element
		/// receives new identifier data.
		/// </summary>
		public override VisitorResult OnEnterExpressionElement(ExpressionElement element) {
			element.SetIdentifierData(ownerExpression.GetIdentifierDataForElement(element, reuseOldElementIds));
			return VisitorResult.Continue;
		}


	}

}
