/*
 * Records each entered expression element in the order it is visited and exposes the collected
 * list both as Result and by enumerating the visitor.
 */
#region Using Directives

using System.Collections.Generic;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;

#endregion

namespace ServiceStudio.Expressions.Visitors {
	internal sealed class ExpressionElementEnumeratorVisitor : ExpressionElementVisitor, IEnumerable<ExpressionElement> {

		/// <summary>
		/// Filled while the visitor runs; enumerate it only after the walk has finished.
		/// </summary>
		private readonly IList<ExpressionElement> result = new List<ExpressionElement>();

		public IEnumerable<ExpressionElement> Result {
			get { return result; }
		}

		private void ProcessReferedType(ExpressionElement expr) {
			result.Add(expr);
		}

		public override VisitorResult OnEnterExpressionElement(ExpressionElement element) {
			ProcessReferedType(element);
			// Each element is added before the base result, Continue, is returned.
			return base.OnEnterExpressionElement(element);
		}

		public IEnumerator<ExpressionElement> GetEnumerator() {
			return result.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
		  return result.GetEnumerator();
		}
	}

}
