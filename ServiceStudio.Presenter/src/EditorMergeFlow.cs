/*
 * Decides whether a flow can be merged and builds the editor used to show it. CanMerge allows only
 * the flow as a whole, and rejects intermediate objects and built-in user or client actions.
 * CreateEditor then picks the setup from the merge context. In a merge, it builds a double
 * presenter whose callback creates one flow presenter for the local object and one for the foreign
 * object of the flow's match, each with its own inner view. Otherwise it creates a single flow
 * presenter over a standalone view, or over a view from the multiple-editors presenter.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Merge;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Merge.DoublePresenter;
using ServiceStudio.View;

/// <summary>
/// EditorFactory for <see cref="AbstractFlow"/>.
/// </summary>
internal sealed class EditorMergeFlow : ObjectEditorPresenterBase<EditorMergeFlow, AbstractFlow>
{
    /// <summary>
    /// Any non-null property yields false, so only the whole flow is offered. The type checks run
    /// in order, and the first one that matches decides.
    /// </summary>
    protected override bool CanMerge(AbstractFlow flow, PropertyDescriptor property, MergeContext mergeContext)
    {
        if (property != null)
        {
            return false;
        }

        if (flow is IIntermediateObject)
        {
            return false;
        }

        // Built-in actions of either action kind are excluded. Flows of any other kind fall
        // through to true.
        if (flow is AbstractUserAction action)
        {
            return !action.IsBuiltinAction;
        }

        if (flow is AbstractClientActionFlow clientActionFlow)
        {
            return !clientActionFlow.IsBuiltinAction;
        }

        return true;
    }

    public override EditorType EditorKind => EditorType.Docked;

    protected override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string name, AbstractPresenter parentPresenter, MergeContext mergeContext, AbstractFlow flow, PropertyDescriptor property)
    {
        IFlowView flowView;
        if (mergeContext.IsMerge())
        {
            // In merge mode the parent must be an IMergeEditorPresenter; the cast throws
            // otherwise.
            var presenter = (IMergeEditorPresenter)parentPresenter;
            var doubleView = presenter.CreateDoubleView<IDoubleView>();
            // The match is read once, so the local and foreign presenters are built from the same
            // match.
            var match = flow.ForcedMatchOrMatch;
            // The callback returns the local presenter, the foreign presenter and null. A side
            // whose object is null gets a null presenter.
            return new Pair<AbstractEditorPresenter, IEditorView>((AbstractEditorPresenter)PresenterFactory.Current.CreateDoublePresenter<IFlowEditorPresenter>(name, presenter, doubleView, flow.MatchTree, (localName, foreignName, matchPresenter) => (CreateInnerMergeEditorPresenter(localName, matchPresenter, MergeContext.LocalPresenter, doubleView.CreateInnerLocalView<IFlowView>(), match.LocalObject), CreateInnerMergeEditorPresenter(foreignName, matchPresenter, MergeContext.ForeignPresenter, doubleView.CreateInnerForeignView<IFlowView>(), match.ForeignObject), null), CanvasMatchOperation.Instance), doubleView);
        }
        
        // Contexts that are neither merge nor none get a standalone view. Only the none context
        // takes its view from the aggregator.
        if (!mergeContext.IsNone())
        {
            flowView = ViewImplementationProvider.Instance.CreateView<IFlowView>();
        }
        else
        {
            flowView = parentPresenter.Aggregator.MultipleEditorsPresenter.CreateEditorView<IFlowView>();
        }

        return new Pair<AbstractEditorPresenter, IEditorView>((AbstractEditorPresenter)CreateInnerMergeEditorPresenter(name, parentPresenter, mergeContext, flowView, flow), flowView);
    }

    private IFlowEditorPresenter CreateInnerMergeEditorPresenter(string name, IPresenter parentPresenter, MergeContext mergeContext, IFlowView view, AbstractObject obj)
    {
        // Yields null for a null object. Otherwise the object is cast to AbstractFlow, which
        // throws for any other kind.
        return obj == null ? null : PresenterFactory.Current.CreateFlowPresenter(name, parentPresenter, mergeContext, view, (AbstractFlow)obj);
    }
}
