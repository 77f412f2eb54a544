/*
 * Presenter that has no view and answers every presenter query with a fixed neutral value: no id,
 * not read-only, no merge context, no parent or children, no command or drop target, and success
 * for every refresh. The only state is the aggregator passed to the constructor. It is returned as
 * both the aggregator and the top-level presenter, and it seeds each presenter context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.Commands
{
    public class MockPresenter : IPresenter, IBasePresenter, IDisposable
    {
        /// <summary>
        /// The only state of this presenter; it is set once in the constructor and never replaced.
        /// </summary>
        private readonly IAggregatorPresenter _aggregator; 

        public MockPresenter(IAggregatorPresenter aggregator)
        {
            _aggregator = aggregator;
        }

        string IBasePresenter.Id { get { return null; } }

        /// <summary>
        /// Both accessors discard the handler, so subscribing keeps no reference and no subscriber
        /// is ever called.
        /// </summary>
        public event Action<bool> Activated { add { } remove { } }

        public void Activate()
        {
        }

        bool IPresenter.IsRoot(AbstractObject obj) { return false; }

        bool IPresenter.CanDisplayKind(AbstractObjectKind kind) { return true; }

        bool IPresenter.ReadOnlyMode
        { get { return false; } }

        MergeContext IPresenter.MergeContext { get { return MergeContext.None; } }

        IBaseAggregatorPresenter IPresenter.Aggregator { get { return _aggregator; } }
        /// <summary>
        /// The same aggregator object serves as the top-level presenter, so IAggregatorPresenter
        /// has to be convertible to IBaseTopLevelPresenter for this to compile.
        /// </summary>
        IBaseTopLevelPresenter IPresenter.TopLevelPresenter { get { return _aggregator; } }
        public IPresenter ParentPresenter { get { return null; } }

        public IEnumerable<IPresenter> ChildPresenters { get { return Enumerable.Empty<IPresenter>(); } }

        public ICommandTarget CommandTarget { get { return null; } }

        public IEnumerable<InteractionItem> GetSpecialInteractionItems(InteractionType interactionType) { return Enumerable.Empty<InteractionItem>(); }

        public IDropTarget DefaultDropTarget { get { return null; } }
        bool IPresenter.CanDisplayProperties { get { return true; } }

        [System.Diagnostics.DebuggerNonUserCode]
        public PresenterContext GetPresenterContext()
        {
            // A new context is built on each call, with the aggregator given for both constructor
            // arguments.
            return new PresenterContext(_aggregator, _aggregator);
        }

        public string LocationNameForTelemetry => "MockPresenter";
        public void OnAfterNewObjectChild(CommandResult cmdResult)
        {
        }
        public virtual void Dispose() {}
        /// <summary>
        /// Both refresh methods do no work and report success.
        /// </summary>
        public bool RefreshView() { return true; }
        public bool ForceRefreshView() { return true; }
    }
}
