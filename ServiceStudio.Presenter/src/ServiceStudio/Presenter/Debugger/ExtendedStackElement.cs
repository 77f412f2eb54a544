/*
 * Wraps a StackElement as a leaf in the debugger's thread tree, with its ExtendedThreadData as
 * parent. DisplayName resolves the frame's FunctionId through the thread's aggregator and uses
 * that object's display name. If the lookup yields nothing, it builds a fallback text. Two
 * wrappers are equal when their stack elements are equal. The hash also mixes in the thread's
 * hash.
 */
using ServiceStudio.Framework.Recorder;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.View.Debugger;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.Debugger
{
    public class ExtendedStackElement : IRecordable, IThreadTreeElement, ICommandTarget
    {
        /// <summary>
        /// A recording refers to a stack element only to name it; a stack frame cannot be deleted.
        /// </summary>
        void IRecordable.Delete()
        {
            throw new NotSupportedException("Stack element '" + ToString() + "' cannot be deleted.");
        }


        private StackElement ownerStackElement;
        private ExtendedThreadData thread;

        public ExtendedStackElement(StackElement stackElement, ExtendedThreadData threadData)
        {
            OwnerStackElement = stackElement;
            Thread = threadData;
        }


        public StackElement OwnerStackElement
        {
            get => ownerStackElement;
            set => ownerStackElement = value;
        }

        public ESpace OwnerESpace => null;

        public string DisplayName
        {
            get
            {
                // If the lookup fails, a function "Foo" in eSpace "App" shows as "Foo @ App -
                // Unknown".
                var obj = DebuggerExtensions.TryGetObject(OwnerStackElement.FunctionId, Thread.Aggregator);
                return obj == null ? OwnerStackElement.FunctionName + " @ " + OwnerStackElement.ESpaceName + " - Unknown" : obj.DisplayName;
            }
        }

        public ExtendedThreadData Thread
        {
            get => thread;
            private set => thread = value;
        }

        #region IThreadTreeElement implemenation
        IThreadTreeElement IThreadTreeElement.Parent => Thread;

        /// <summary>
        /// Stack frames are always leaves, so the children sequence is empty.
        /// </summary>
        IEnumerable<IThreadTreeElement> IThreadTreeElement.Children => Enumerable.Empty<IThreadTreeElement>();

        #endregion IThreadTreeElement implementation

        public override int GetHashCode()
        {
            // Combines the stack element's hash with the thread's hash using XOR.
            return OwnerStackElement.GetHashCode() ^ Thread.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is ExtendedStackElement other)
            {
                // Only the wrapped stack elements are compared; the thread is not part of the
                // comparison.
                return OwnerStackElement.Equals(other.OwnerStackElement);
            }
            return false;
        }
    }
}
