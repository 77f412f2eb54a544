/*
 * Supplies a docked editor for objects that carry a flow. When the merge context reports no merge,
 * it casts the parent to a multiple-editors presenter, asks it for a flow view and builds one flow
 * presenter over the object's flow. During a merge it builds a double view and a double presenter
 * instead. A callback then creates one inner flow presenter for the local side and one for the
 * foreign side of the flow's match.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.View;

sealed class DockedFlowEditorProvider : ObjectEditorPresenterBase<DockedFlowEditorProvider, INodeWithFlow> {

    protected override bool CanMerge(INodeWithFlow anObject, PropertyDescriptor aPropertyDesc, MergeContext aMergeContext) {
        // Only whole-object requests qualify, since any property descriptor rejects the request,
        // and flows that are entity diagrams are refused.
        return !(anObject.Flow is EntityDiagram) && aPropertyDesc == null;
    }

    public override EditorType EditorKind => EditorType.Docked;

    protected override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string aTitle, AbstractPresenter aPresenter, MergeContext aMergeContext, INodeWithFlow anObject, PropertyDescriptor aPropertyDesc) {

        var isMerge = aMergeContext.IsMerge();

        if (isMerge) {
            return SetupFlowEditor(aTitle, aPresenter, anObject.Flow);
        }
        // The non-merge path casts the parent to IMultipleEditorsPresenter on the next line, so
        // the parent has to implement that interface here.
        aPresenter.MustBe<IMultipleEditorsPresenter>();
        var mergeCompatiblePresenter = (IMultipleEditorsPresenter)aPresenter;

        var doubleView = mergeCompatiblePresenter.CreateEditorView<IFlowView>();
        // One flow presenter is bound to the view created above, and the same view is returned as
        // the editor view.
        var container = PresenterFactory.Current.CreateFlowPresenter(aTitle, aPresenter, aMergeContext, doubleView, anObject.Flow);

        return new Pair<AbstractEditorPresenter, IEditorView>((AbstractEditorPresenter)container, doubleView);
    }

    private Pair<AbstractEditorPresenter, IEditorView> SetupFlowEditor(string aTitle, AbstractPresenter aPresenter, AbstractFlow anObject) {
        // A parent that does not implement IMergeEditorPresenter makes this direct cast throw
        // InvalidCastException.
        var flowMatchPresenter = (IMergeEditorPresenter)aPresenter;
        var doubleView = flowMatchPresenter.CreateDoubleView<IDoubleView>();
        // The local and foreign objects for the inner presenters come from this tree, while
        // MatchTree is what the double presenter itself receives.
        var matchMergeTree = anObject.ForcedMatchOrMatch;

        // The callback returns a triple of local presenter, foreign presenter and null, each inner
        // presenter getting its own inner view and the matching merge-side context.
        var presenter = PresenterFactory.Current.CreateDoublePresenter<IFlowEditorPresenter>(aTitle, flowMatchPresenter,
            doubleView, anObject.MatchTree, (localTitle, foreignTitle, presenter1) =>
            (CreateInnerPresenter(localTitle, presenter1, MergeContext.LocalPresenter, doubleView.CreateInnerLocalView<IFlowView>(), matchMergeTree.LocalObject),
                CreateInnerPresenter(foreignTitle, presenter1, MergeContext.ForeignPresenter, doubleView.CreateInnerForeignView<IFlowView>(), matchMergeTree.ForeignObject), null), CanvasMatchOperation.Instance);
        return new Pair<AbstractEditorPresenter, IEditorView>((AbstractEditorPresenter)presenter, (IEditorView)doubleView);
    }

    private IFlowEditorPresenter CreateInnerPresenter(string aTitle, IPresenter aPresenter, MergeContext aMergeContext, IFlowView aView, AbstractObject anObject) {
        // When one side of the match has no object, no presenter is built and that side of the
        // callback's tuple is null.
        if (anObject == null) {
            return null;
        }

        return PresenterFactory.Current.CreateFlowPresenter(aTitle, aPresenter, aMergeContext, aView, (AbstractFlow)anObject);
    }
}
