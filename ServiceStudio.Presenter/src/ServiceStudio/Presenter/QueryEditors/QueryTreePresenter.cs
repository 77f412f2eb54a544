/*
 * Shows one query as an object tree. The query is the only root, and only objects whose kind is
 * one of QueryTreeService.SupportedKinds, or derives from one, are displayed. All nodes expand
 * automatically, dropping is allowed and tree state is stored. Errors and warnings show for every
 * node except the query itself.
 */
using System;
using System.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.View;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter.QueryEditors
{
    public class QueryTreePresenter : AbstractObjectTreeEditorPresenter, IQueryTreePresenter
    {

        private readonly AbstractQuery query;

        public QueryTreePresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, ITreeView view, AbstractQuery query)
            : base(id, parentPresenter, mergeContext, view, TreeType.Default, true, false, true,
            string.Empty, Resources.NoQueriesMsgInTreeViewWatermark, string.Empty, StringResources.LookupString(202515), null)
        {
            this.query = query;
            // The query is the single root, and GetRoot returns it for any object as well.
            AddRoots(query.ToEnumerable());
        }

        public override InteractionType ContextMenuInteractionType { get { return InteractionType.QueryTreeContextMenu; } }

        protected Type[] SupportedKindsTypes
        {
            get
            {
                return QueryTreeService.SupportedKinds;
            }
        }

        protected override bool AllowDrop
        {
            get
            {
                return true;
            }
        }

        protected override bool InnerShouldStoreState { get { return true; } }

        protected override bool IsShownInTree(AbstractObject obj, AbstractObjectKind kind)
        {
            // Subtypes match too, so a kind derived from a supported kind is shown without changes
            // here.
            return SupportedKindsTypes.Any(ty => kind.GetType().IsTypeOrDescendantOf(ty));
        }

        protected override bool InnerMayContainObjectsShownInTree(AbstractObject parent, CollectionMetadata collection, bool parentIsOutsideNormalFolder, string parentFolderName)
        {
            // Applies the same kind test to a collection's element type, so a collection whose
            // elements have an unsupported kind is reported as holding nothing to show.
            return SupportedKindsTypes.Any(ty => collection.ElementKindType.IsTypeOrDescendantOf(ty));
        }

        protected override bool ShouldAutoExpand(TreeViewNode<AbstractObject> node)
        {
            return true;
        }

        protected override AbstractObject GetRoot(AbstractObject obj)
        {
            return query;
        }

        protected override bool ShowErrorsAndWarnings(AbstractObject obj)
        {
            return obj != query;
        }

        protected override string GetNodeTypeDescription(TreeViewNode<AbstractObject> node)
        {
            // The label comes from the node's object kind rather than the node itself.
            return GetAbstractObjectFromNode(node).GetObjectKindDescription();
        }
    }
}
