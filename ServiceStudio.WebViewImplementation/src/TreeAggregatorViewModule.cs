/*
 * Links the tree aggregator in .NET to its script module in both directions. Commands go to the
 * script by method name through ExecutionEngine. The script calls back into the Properties object
 * returned by CreateNativeObject, which raises this module's events. MainJsSource,
 * NativeObjectName and ModuleName tell the container which script to load and under which names;
 * Events and PropertiesValues list what is exposed to it. The adapter is cached, so the first
 * viewName passed is the one that sticks.
 */
using System.Collections.Generic;
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ITreeAggregatorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ITreeAggregatorViewModule
    {
    }

    public class TreeAggregatorViewModule : ViewModuleContainer, ITreeAggregatorViewModuleReact
    {

        private ITreeAggregatorView view;
        public virtual ITreeAggregatorView View => GetViewAdapter("");

        internal ITreeAggregatorView GetViewAdapter(string viewName)
        {
            // Only the first call's viewName is used; later calls return the cached adapter even
            // when they pass a different name.
            return view ?? (view = new TreeAggregatorViewAdapter(this, viewName));
        }
        public event TreeAggregatorViewGetTreeGroupsEventHandler GetTreeGroups;

        public event TreeAggregatorViewSelectedTreeChangedEventHandler SelectedTreeChanged;

        public bool ShowTreeAccessors { get; set; }
        public void DisplayTree(string treeGroupId, string treeId)
        {
            // This string must match a function the script module exposes; a wrong name compiles
            // without complaint.
            ExecutionEngine.ExecuteMethod(this, "displayTree", treeGroupId, treeId);
        }

        public void RefreshTrees()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshTrees");
        }

        public void StartStarsAnimation(string treeGroupId)
        {
            ExecutionEngine.ExecuteMethod(this, "startStarsAnimation", treeGroupId);
        }

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/TreeAggregator.view.js";

        protected override string NativeObjectName => "TreeAggregatorView";
        protected override string ModuleName => "TreeAggregator.view";
        protected override object CreateNativeObject() => new Properties(this);
        protected override string[] Events => new string[]
        {
            "getTreeGroups",
            "selectedTreeChanged",
        };
        /// <summary>
        /// A new array is built on each read, so it carries whatever ShowTreeAccessors holds at
        /// that moment.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues => new KeyValuePair<string, object>[]
        {
            new KeyValuePair<string, object>("showTreeAccessors", ShowTreeAccessors),
        };

        private sealed class Properties : IProperties
        {
            public Properties(TreeAggregatorViewModule owner)
            {
                Owner = owner;
            }
            private TreeAggregatorViewModule Owner { get; }

            public TreeGroup[] GetTreeGroups()
            {
                // Returns null when no handler is attached; with several handlers, only the last
                // one's array is returned.
                return Owner.GetTreeGroups?.Invoke();
            }

            public void SelectedTreeChanged(string treeGroupId, string treeId)
            {
                Owner.SelectedTreeChanged?.Invoke(treeGroupId, treeId);
            }
        }
        internal interface IProperties
        {
            TreeGroup[] GetTreeGroups();
            void SelectedTreeChanged(string treeGroupId, string treeId);
        }
    }
}
