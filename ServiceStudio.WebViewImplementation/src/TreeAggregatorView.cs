/*
 * Hosts the tree aggregator as a React-based view. All of its behaviour lives in a
 * TreeAggregatorViewModule that the constructor creates and passes to the base class. Every event,
 * property and command here forwards to that module through MainModule, so ShowTreeAccessors and
 * the event subscriptions are held by the module, not by this view. View hands out a
 * TreeAggregatorViewAdapter that wraps this instance.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class TreeAggregatorView : ExtendedReactView, ITreeAggregatorViewModule
    {
        private ITreeAggregatorView view;
        public ITreeAggregatorView View
        {
            // The adapter is built on first read and kept in the field, so every later caller gets
            // that same adapter.
            get { return view ?? (view = new TreeAggregatorViewAdapter(this)); }
        }

        public TreeAggregatorView()
            : base(new TreeAggregatorViewModule())
        {
        }

        protected new TreeAggregatorViewModule MainModule
        {
            get { return (TreeAggregatorViewModule) base.MainModule; }
        }


        public event TreeAggregatorViewGetTreeGroupsEventHandler GetTreeGroups
        {
            add { MainModule.GetTreeGroups += value; }
            remove { MainModule.GetTreeGroups -= value; }
        }

        public event TreeAggregatorViewSelectedTreeChangedEventHandler SelectedTreeChanged
        {
            add { MainModule.SelectedTreeChanged += value; }
            remove { MainModule.SelectedTreeChanged -= value; }
        }

        public bool ShowTreeAccessors
        {
            get { return MainModule.ShowTreeAccessors; }
            set { MainModule.ShowTreeAccessors = value; }
        }

        public void DisplayTree(string treeGroupId, string treeId)
        {
            MainModule.DisplayTree(treeGroupId, treeId);
        }

        public void RefreshTrees()
        {
            MainModule.RefreshTrees();
        }

        public void StartStarsAnimation(string treeGroupId)
        {
            MainModule.StartStarsAnimation(treeGroupId);
        }
    }
}
