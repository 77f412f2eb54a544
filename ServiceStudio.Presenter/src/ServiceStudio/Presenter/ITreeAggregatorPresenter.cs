/*
 * Declares a presenter that holds several trees under string ids. It adds trees under a group id,
 * removes, updates, displays and refreshes them, and raises SelectedTreeChanged with a string.
 */
#region Using Directives

using System;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.View;

#endregion

namespace ServiceStudio.Presenter
{
    public interface ITreeAggregatorPresenter : IPresenterWithAnimation
    {
        ITreeAggregatorView View { get; }

        event Action<String> SelectedTreeChanged;

        void AddTree(string treeGroupId, TreeInfo treeInfo);

        void RemoveTree(string treeId);

        void UpdateTree(TreeInfo treeInfo);

        /// <summary>
        /// DisplayTree returns a bool for the given id. CreateTreeView builds an ITreeView for a
        /// tree id.
        /// </summary>
        bool DisplayTree(string treeId);

        void RefreshTrees();

        ITreeView CreateTreeView(string treeId);
    }
}
