/*
 * Immutable completion suggestion holding display text, an icon, a token, and the completion text
 * split around the cursor.
 */
using ServiceStudio.Common;
using ServiceStudio.Model;

namespace ServiceStudio.View
{
    public sealed class CompletionItem : BindableObject
    {
        public readonly string DisplayName;
        public readonly Icon Icon;
        public readonly Token Token;
        public readonly string CompletionTextBeforeCursor, CompletionTextAfterCursor;

        public CompletionItem(string displayName, Icon icon, Token token, string completionTextBeforeCursor, string completionTextAfterCursor)
        {
            DisplayName = displayName;
            Icon = icon;
            Token = token;
            CompletionTextBeforeCursor = completionTextBeforeCursor;
            CompletionTextAfterCursor = completionTextAfterCursor;
        }
        
        /// <summary>
        /// Always false and never notified, so a binding to it always reads false.
        /// </summary>
        public bool IsSelected => false;
    }    
}
