/*
 * Holds one queued action and its flushable and completed flags.
 */
#region

using System;

#endregion

namespace ServiceStudio.WebViewImplementation.Framework
{
    public class FrameAction
    {
        public Action Action { get; init; } = null!;
        public bool IsFlushable { get; init; }
        public bool IsCompleted { get; set; }
    }
}
