/*
 * Wraps a ThreadData as a node in the debugger's thread tree. The constructor creates one
 * ExtendedStackElement per entry of the thread's stack, and these become its children. The parent
 * comes from the static ParentGetter, which must be assigned before Parent is read. Equality and
 * hashing both go to the wrapped ThreadData.
 */
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.View.Debugger;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.Debugger
{
    public class ExtendedThreadData : IThreadTreeElement, ICommandTarget
    {

        /// <summary>
        /// A single delegate shared by every instance and assigned outside this class. Reading
        /// Parent while it is null throws.
        /// </summary>
        public static Func<ExtendedThreadData, IThreadTreeElement> ParentGetter;

        private ThreadData threadData;
        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        private bool queuedForRemove;
        private IAggregatorPresenter aggregator;
        private IEnumerable<ExtendedStackElement> childrenElements;

        public ExtendedThreadData(IAggregatorPresenter aggregator, ThreadData threadData)
        {
            Aggregator = aggregator;
            OwnerThreadData = threadData;
            // ToArray takes a snapshot of the stack at construction time. Frames added to or
            // removed from the stack later are not reflected in the children.
            ChildrenElements = OwnerThreadData.Stack.Select(mit => new ExtendedStackElement(mit, this)).ToArray();
        }

        public ThreadData OwnerThreadData
        {
            get => threadData;
            private set => threadData = value;
        }

        public bool QueuedForRemove
        {
            get => queuedForRemove;
            set => queuedForRemove = value;
        }

        public IAggregatorPresenter Aggregator
        {
            get => aggregator;
            private set => aggregator = value;
        }

        public ESpace OwnerESpace => null;

        public string DisplayName => OwnerThreadData.ThreadName;

        public IEnumerable<IThreadTreeElement> Children => ChildrenElements;

        public IEnumerable<ExtendedStackElement> ChildrenElements
        {
            get => childrenElements;
            private set => childrenElements = value;
        }

        public IThreadTreeElement Parent => ParentGetter(this);

        public override int GetHashCode()
        {
            return OwnerThreadData.GetHashCode();
        }

        /// <summary>
        /// Two wrappers are equal when the ThreadData objects they wrap are equal, which matches
        /// GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ExtendedThreadData other)
            {
                return OwnerThreadData.Equals(other.OwnerThreadData);
            }
            return false;
        }
    }
}
