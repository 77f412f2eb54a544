/*
 * Defines the exception CheckGlobalState throws and the numeric codes it carries; the exception's
 * Message puts the code in front of the base message.
 */
using System;

namespace ServiceStudio.Undo
{
    public static partial class UndoManager
    {
        public class InvalidGlobalStateException : InvalidOperationException
        {
            readonly int code;
            public InvalidGlobalStateException(int code, string message) : base(message)
            {
                this.code = code;
            }

            /// <summary>
            /// Example: code 2 with "eSpace has expressions with pending rebind" gives "2 - eSpace
            /// has expressions with pending rebind".
            /// </summary>
            public override string Message => code + " - " + base.Message;
        }

        /// <summary>
        /// Codes of the inconsistencies that CheckGlobalState reports through InvalidGlobalStateException.
        /// </summary>
        internal enum CheckGlobalStateErrors
        {
            /// <summary>
            /// Numbering starts at 1 and each later member is one more, so
            /// ESpaceHasMissingAnonymousStructureLists is 8.
            /// </summary>
            ESpaceHasOutdatedCacheProperty = 1,
            ESpaceHasExpressionWithPendingRebind,
            ESpaceHasVerifyCacheEntryNotVerified,
            ESpaceHasVerifyCacheNotVerified,
            ESpaceHasDuplicateAnonymousStructures,
            ESpaceHasUnusedAnonymousStructures,
            ESpaceHasMissingAnonymousStructures,
            ESpaceHasMissingAnonymousStructureLists
        }
    }
}
