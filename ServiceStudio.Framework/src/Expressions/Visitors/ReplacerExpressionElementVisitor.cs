using System.Collections.Generic;

using ServiceStudio.Expressions.ExpressionElements;

namespace ServiceStudio.Expressions.Visitors
{
    /// <summary>
    /// Visitor that replaces expression elements for other expression elements.
    /// </summary>
    sealed internal class ReplacerExpressionElementVisitor : ExpressionElementVisitor
    {
        private ExpressionElement oldElement;
        private ExpressionElement newElement;

        /// <summary>
        /// Replace an element in the Expression Tree with a new element.
        /// </summary>
        public ReplacerExpressionElementVisitor(ExpressionElement oldElement, ExpressionElement newElement)
        {
            this.oldElement = oldElement;
            this.newElement = newElement;
        }

        /// <summary>
        /// Replacement happens in the parent: on exit, each parent rebuilds its child list with
        /// newElement in every position where oldElement stood.
        /// </summary>
        public override void OnExitExpressionElement(ExpressionElement element)
        {
            //No faster way to check if the elements are found, since we need to enumerate everything...            
            var elements = new Queue<ExpressionElement>(element.ChildElements);
            // The child list is rebuilt only when oldElement is present, so untouched parents keep
            // their children as they are.
            if (elements.Contains(oldElement))
            {
                Queue<ExpressionElement> checkedElements = new Queue<ExpressionElement>();
                while (elements.Count > 0)
                {
                    var currentElement = elements.Dequeue();
                    if (currentElement == oldElement)
                    {
                        checkedElements.Enqueue(newElement);
                    }
                    else
                    {
                        checkedElements.Enqueue(currentElement);
                    }
                }
                // The order of children is kept, because LoadElements dequeues children in fixed
                // positions.
                element.LoadElements(checkedElements);
            }
        }

    }
}
