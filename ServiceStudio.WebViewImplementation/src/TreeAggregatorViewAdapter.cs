/*
 * Exposes a tree aggregator through the ITreeAggregatorView interface by forwarding each member to
 * Component, which is the module typed as ITreeAggregatorViewModuleReact. The adapter can be built
 * from a TreeAggregatorView or straight from a module with an optional view name. Besides
 * forwarding, it creates child tree views keyed by tree id.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class TreeAggregatorViewAdapter : ViewAdapter<ITreeAggregatorViewModuleReact>, ITreeAggregatorView
    {
        public TreeAggregatorViewAdapter(TreeAggregatorView view)
            : base(view)
        {
        }

        /// <summary>
        /// viewName defaults to null; TreeAggregatorViewModule.GetViewAdapter passes an empty
        /// string here instead.
        /// </summary>
        public TreeAggregatorViewAdapter(ITreeAggregatorViewModuleReact module, string viewName = null)
            : base(module, viewName)
        {
        }
        public ITreeAggregatorView View
        {
            get { return this; }
        }

        public event TreeAggregatorViewGetTreeGroupsEventHandler GetTreeGroups
        {
            add { Component.GetTreeGroups += value; }
            remove { Component.GetTreeGroups -= value; }
        }

        public event TreeAggregatorViewSelectedTreeChangedEventHandler SelectedTreeChanged
        {
            add { Component.SelectedTreeChanged += value; }
            remove { Component.SelectedTreeChanged -= value; }
        }

        public bool ShowTreeAccessors
        {
            get { return Component.ShowTreeAccessors; }
            set { Component.ShowTreeAccessors = value; }
        }

        public void DisplayTree(string treeGroupId, string treeId)
        {
            Component.DisplayTree(treeGroupId, treeId);
        }

        public void RefreshTrees()
        {
            Component.RefreshTrees();
        }

        public void StartStarsAnimation(string treeGroupId)
        {
            Component.StartStarsAnimation(treeGroupId);
        }

        /// <summary>
        /// The tree id is the key handed to GetOrAddChildView, and the caller gets that child
        /// module's View rather than the module itself.
        /// </summary>
        ITreeView ITreeAggregatorView.CreateTreeView(string treeId)
        {
            return Component.GetOrAddChildView<TreeViewModule>(treeId).View;
        }

        string IWebView.ViewName
        {
            get { return ViewName; }
        }
    }
}
