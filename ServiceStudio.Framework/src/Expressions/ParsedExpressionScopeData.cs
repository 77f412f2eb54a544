using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Expressions
{
    partial class ParsedExpression
    {
        #region ParsedExpressionScopeEntry

        /// <summary>
        /// Adds no behaviour of its own; it exists so the scope entry is typed to this expression.
        /// </summary>
        private class ParsedExpressionScopeEntry : AbstractExpressionScopeEntry
        {
            private ParsedExpression Owner
            {
                get
                {
                    return ((ParsedExpression)OwnerObject);
                }
            }

            public ParsedExpressionScopeEntry(ScopeEntry parent, AbstractObject context, ParsedExpression owner)
                : base(parent, context, owner)
            {
            }
        }
        #endregion

        #region ParsedExpressionScopeCache

        /// <summary>
        /// Adds no entries beyond those of the base cache.
        /// </summary>
        private class ParsedExpressionScopeCache : AbstractExpressionScopeCache
        {
            private ParsedExpression Owner
            {
                get
                {
                    return (ParsedExpression)owner;
                }
            }

            public ParsedExpressionScopeCache(ParsedExpression owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        #endregion

        #region Scope

        /// <summary>
        /// Builds a Scope entry for the current element
        /// </summary>
        /// <param name="parent">The parent scope entry that activates this element</param>
        /// <param name="context">The context object that activates the current scope entry</param>
        /// <returns>A new scope entry for the current element</returns>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // A new entry is created on every call, tied to the given parent and context.
            return new ParsedExpressionScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Gets the scope cache for the current element.
        /// Subclasses should override this method if they want to provide a different type of cache.
        /// </summary>
        /// <returns>Returns the scope cache for the current element or null if the current element is not a scope changer</returns>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ParsedExpressionScopeCache(this);
        }
        #endregion Scopes
    }
}
