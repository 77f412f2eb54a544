/*
 * Lists an entity's indexes in sorted order and rebuilds the list only when the entity's
 * child-collection generation changes. When an item is removed, BeforeRemoveItem records its row
 * position. The next rebuild moves the selection to the row before that position, or to the first
 * row, and then clears the record. Without a pending removal, the first row is selected only if
 * nothing is selected yet.
 */
using System;
using System.Linq;

using ServiceStudio.View;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
    {
    public class IndexesListPresenter : AbstractListEditorPresenter<AbstractEntityIndex>, IIndexesListPresenter
        {
        /// <summary>
        /// -1 means no removal is pending.
        /// </summary>
        private const int DEFAULT_INDEX = -1;
        /// <summary>
        /// Starts at -1 so the first refresh rebuilds, unless the generation itself is -1.
        /// </summary>
        private long lastUpdate = -1;
        private int selectedIndexOnRemoval = DEFAULT_INDEX;
        private TextSelection textSelection;
        private readonly AbstractEntity entity;

        protected override ListItemSize ListItemSize => ListItemSize.Normal;

        public IndexesListPresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, IListView view, AbstractEntity entity) :
            base(id, parentPresenter, mergeContext, view)
            {
            // InnerRefreshView reads entity, so it is assigned before the refresh.
            this.entity = entity;
            SetupView();
            RefreshView();
            }

        public override TextSelection TextSelection
            {
            get { return textSelection; }
            set { textSelection = value; }
            }

        protected override string GetDisplayName(AbstractEntityIndex obj)
            {
            return obj.DisplayName;
            }
        protected override string GetToolTip(AbstractEntityIndex obj)
            {
            return obj.GetToolTipForEditor(this, false, false);
            }
        protected override Icon GetIcon(AbstractEntityIndex obj)
            {
            return obj.Icon;
            }
        /// <summary>
        /// Every index counts as valid.
        /// </summary>
        protected override bool ItemIsValid(AbstractEntityIndex obj)
            {
            return true;
            }

        protected override void BeforeRemoveItem(ListItem<AbstractEntityIndex> item)
            {
            selectedIndexOnRemoval = Items.IndexOf(item);
            }

        protected override void InnerRefreshView()
            {
            if (lastUpdate != entity.ChildCollectionsViewGeneration)
                {
                long currentGeneration = entity.ChildCollectionsViewGeneration;
                lastUpdate = currentGeneration;

                var indices = entity.GetEntityIndices().OrderBy(i => i);

                SetItems(indices);
                // A pending removal always forces a new selection; otherwise the existing
                // selection is kept.
                if (Items.Any() && (selectedIndexOnRemoval != DEFAULT_INDEX || !SelectedItems.Any()))
                    {
                    // Removing the item at position 3 selects position 2; removing position 0
                    // selects position 0.
                    SetSelection(Items.ElementAt(selectedIndexOnRemoval > 0 ? selectedIndexOnRemoval - 1 : 0).ToEnumerable());
                    selectedIndexOnRemoval = DEFAULT_INDEX;
                    }
                }
            }
        }
    }
