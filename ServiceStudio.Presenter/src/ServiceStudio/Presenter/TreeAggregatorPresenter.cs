/*
 * Keeps an ordered list of tree groups, each holding one or more trees, and serves it to a view
 * that shows tree accessors, pulls the groups through its GetTreeGroups event and reports
 * selection changes back. The constructor turns each initial TreeInfo into its own one-tree group,
 * subscribes to the view and then loads it. Add, update and remove calls edit that list by group
 * and tree id. Separately, it starts a star animation on the selected eSpace tree presenter or,
 * failing that, on the tab of another presenter whose tree holds the target.
 */
using ServiceStudio.Model;


using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.View;

using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter {
    #region ITreeAggregatorPresenter
    public class TreeAggregatorPresenter : AbstractPresenter, ITreeAggregatorPresenter, IPresenterWithAnimation {
        private IEnumerable<IESpaceTreePresenter> _eSpaceTreePresenters;
        /// <summary>
        /// Only presenters that also implement IPresenterWithAnimation are scanned. The selected
        /// one may animate itself; if it declines, it is skipped and scanning goes on. The first
        /// other presenter whose GetNode finds the target gets its tab animated by the view. False
        /// means no presenter matched.
        /// </summary>
        bool IPresenterWithAnimation.StartStarsAnimation(AbstractObject target)
        {
            _eSpaceTreePresenters = Aggregator.ESpaceTreePresenters;
            IESpaceTreePresenter selectedESpaceTreePresenter = Aggregator.GetSelectedESpaceTreePresenter();
            foreach (IESpaceTreePresenter treeEditor in _eSpaceTreePresenters.OfType<IPresenterWithAnimation>())
            {
                bool isSelected = treeEditor == selectedESpaceTreePresenter;
                if (isSelected && ((IPresenterWithAnimation)treeEditor).StartStarsAnimation(target))
                {
                    return true;
                }
                if (isSelected)
                {
                    continue;
                }
                if (treeEditor.GetNode(target, false) == null)
                {
                    continue;
                }
                _iTreeAggregatorView.StartStarsAnimation(((IAbstractObjectTreeEditorPresenter)treeEditor).Tab);
                return true;
            }
            return false;
        }

        private readonly ITreeAggregatorView _iTreeAggregatorView;
        private readonly IList<TreeGroup> _trees;

        public TreeAggregatorPresenter(string id, IPresenter parentPresenter, ITreeAggregatorView view, IEnumerable<TreeInfo> trees) : base(id, parentPresenter, MergeContext.None, view) {
            _iTreeAggregatorView = view;
            _iTreeAggregatorView.ShowTreeAccessors = true;
            // Each initial tree gets a group whose id is the tree's own id.
            _trees = trees.Select(ConvertTreeInfoToTreeGroup).ToList();

            // Handlers are attached before Load, so any events Load raises already reach this
            // presenter.
            _iTreeAggregatorView.SelectedTreeChanged += OnSelectedTreeChanged;
            _iTreeAggregatorView.GetTreeGroups += OnGetTreeGroups;
            _iTreeAggregatorView.Load();
        }

        public event Action<string> SelectedTreeChanged;

        ITreeAggregatorView ITreeAggregatorPresenter.View => _iTreeAggregatorView;

        protected override bool InnerShouldStoreState => true;

        public void AddTree(string treeGroupId, TreeInfo treeInfo) {
            AddOrReplaceTree(treeGroupId, treeInfo);
        }

        public void UpdateTree(TreeInfo treeInfo) {
            // An empty group id means no group holds this tree, so updates to trees never added
            // are ignored.
            TreeGroup treeGroup = GetTreeGroupById(treeInfo.Id);
            if (!string.IsNullOrEmpty(treeGroup.id))
                AddOrReplaceTree(treeGroup.id, treeInfo);
        }

        public void RemoveTree(string treeId) {
            TreeGroup treeGroup = GetTreeGroupById(treeId);
            if (string.IsNullOrEmpty(treeGroup.id))
                return;

            // A group left with no other trees is dropped whole; otherwise its array is rebuilt
            // without the tree.
            if (!treeGroup.trees.Any(tree => tree.id != treeId))
                _trees.Remove(treeGroup);
            else {
                treeGroup.trees = treeGroup.trees.Where(tree => tree.id != treeId).ToArray();
                // The changed group is stored back at its index so the list holds the new tree
                // array.
                _trees[GetTreeGroupIndex(treeGroup.id)] = treeGroup;
            }
        }


        public bool DisplayTree(string treeId) {
            TreeGroup treeGroup = GetTreeGroupById(treeId);
            // Fails for unknown trees and for disabled ones, leaving the view untouched.
            if (string.IsNullOrEmpty(treeGroup.id) || !treeGroup.trees.Any(tree => tree.id == treeId && !tree.disabled))
                return false;

            _iTreeAggregatorView.DisplayTree(treeGroup.id, treeId);
            return true;
        }

        public ITreeView CreateTreeView(string treeId) => _iTreeAggregatorView.CreateTreeView(treeId);

        /// <summary>
        /// An unknown group id appends a new one-tree group. Otherwise a tree with the same id is
        /// replaced in its slot, or the tree is appended. Example: group A holds x and y; adding x
        /// replaces slot 0, adding z gives x, y, z.
        /// </summary>
        private void AddOrReplaceTree(string treeGroupId, TreeInfo treeInfo) {
            int treeGroupIndex = GetTreeGroupIndex(treeGroupId);
            if (treeGroupIndex < 0) {
                _trees.Add(CreateTreeGroup(treeGroupId, treeInfo));
                return;
            }

            Tree newTree = ConvertTreeInfoToTree(treeInfo);
            TreeGroup treeGroup = _trees[treeGroupIndex];
            var replaceIndex = treeGroup.trees.IndexOf(tree => tree.id == treeInfo.Id);
            if (replaceIndex >= 0)
                treeGroup.trees[replaceIndex] = newTree;
            else
                treeGroup.trees = treeGroup.trees.Append(newTree).ToArray();
            _trees[treeGroupIndex] = treeGroup;
        }

        /// <summary>
        /// Looks a group up by the id of a tree inside it, not by the group's own id.
        /// </summary>
        private TreeGroup GetTreeGroupById(string treeId) => _trees.FirstOrDefault(trees => trees.trees.Any(tree => tree.id == treeId));
        private int GetTreeGroupIndex(string treeGroupId) => _trees.IndexOf(treeGroup => treeGroup.id == treeGroupId);

        public void RefreshTrees()
        {
            _iTreeAggregatorView.RefreshTrees();

        }

        private void OnSelectedTreeChanged(string treeGroupId, string treeId) {
            // Empty tree ids are rejected before subscribers see them; the group id is not passed
            // on.
            treeId.MustNotBeEmpty();
            SelectedTreeChanged?.Invoke(treeId);
        }

        private TreeGroup CreateTreeGroup(string id, TreeInfo treeInfo) => new TreeGroup {
            id = id,
            tooltip = treeInfo.Tooltip,
            trees = new [] { ConvertTreeInfoToTree(treeInfo) }
        };

        private Tree ConvertTreeInfoToTree(TreeInfo treeInfo) => new Tree {
            id = treeInfo.Id,
            displayName = treeInfo.DisplayName,
            hiddenAccessor = treeInfo.IsHidden,
            disabled = treeInfo.IsDisabled,
            icon = treeInfo.Icon.ConvertToViewIcon(),
        };

        private TreeGroup ConvertTreeInfoToTreeGroup(TreeInfo treeInfo) =>
            CreateTreeGroup(treeInfo.Id, treeInfo);

        /// <summary>
        /// The view gets a new array each time, so it cannot add or remove entries in this list.
        /// </summary>
        private TreeGroup[] OnGetTreeGroups() => _trees.ToArray();
    }
    #endregion
}
