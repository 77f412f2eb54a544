using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.View;
using ServiceStudio.Telemetry;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// List editor presenter for selecting one out of a group of kinds of data
    /// widgets for the Data Tab. The main difference between this type of presenter
    /// and a SimpleListPresenter is that the view should be initially set in list mode,
    /// with the list's element's each take up the whole width of the view.
    /// </summary>
    public sealed class SelectDataWidgetKindListPresenter : AbstractListEditorPresenter<IDraggableKind>, ISelectDataWidgetKindListPresenter
    {
        private TextSelection textSelection;
        public override TextSelection TextSelection
        {
            get { return this.textSelection; }
            set { this.textSelection = value; }
        }

        public SelectDataWidgetKindListPresenter(
                string id,
                IPresenter parentPresenter,
                MergeContext mergeContext,
                IListView view,
                IEnumerable<IDraggableKind> selectDataWidgetKinds) :
            base(id, parentPresenter, mergeContext, view)
        {
            // List mode and large icons are set before the items are loaded and the view is set
            // up, so the first layout already shows each kind as a full-width row.
            view.DesignMode = ListDesignMode.List;
            view.IconSize = ListItemIconSize.Large;

            this.SetItems(selectDataWidgetKinds);

            this.SetupView();
        }

        protected override string GetDisplayName(IDraggableKind obj)
        {
            return obj.DisplayName;
        }

        protected override Icon GetIcon(IDraggableKind obj)
        {
            // The icon is requested without an object context, so it depends only on the kind
            // itself.
            return obj.GetIconForObject(null, false);
        }

        /// <summary>
        /// Every kind offered here is accepted; no item is ever rejected or marked invalid.
        /// </summary>
        protected override bool ItemIsValid(IDraggableKind obj)
        {
            return true;
        }
    }
}
