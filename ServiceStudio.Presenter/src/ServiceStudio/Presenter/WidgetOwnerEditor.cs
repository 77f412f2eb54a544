/*
 * Opens a docked UI editor for a widget owner and flags its creation as a slow operation. Outside
 * a merge, it creates one editor view in the multiple-editors area with a single UI editor
 * presenter. During a merge, it builds a double presenter over the object's match tree, with a
 * local editor and a foreign editor created from the match's two sides and compared with
 * CanvasMatchOperation. Every UI editor is created through one helper. That helper returns null
 * for a missing owner and refuses unsupported runtimes with NotSupportedException.
 */
using System;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.Merge.DoublePresenter;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    internal sealed class WidgetOwnerEditor : ObjectEditorPresenterBase<WidgetOwnerEditor, IWidgetOwner>
    {
        public override EditorType EditorKind => EditorType.Docked;

        protected override bool RequiresSlowOperation => true;

        protected override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string title, AbstractPresenter presenter, MergeContext mergeContext, IWidgetOwner source, PropertyDescriptor associatedPropertyDescriptor)
        {
            // Only the branch below handles an editor with no merge context; any other context
            // falls through to the double view.
            if (mergeContext.IsNone())
            {
                var editorView = presenter.Aggregator.MultipleEditorsPresenter.CreateEditorView<IUIEditorView>();
                var editorPresenter = CreateUIEditorPresenter(title, presenter, mergeContext, editorView, source);
                // If the helper returned null, the pair carries a null presenter next to the new
                // view.
                return new Pair<AbstractEditorPresenter, IEditorView>(editorPresenter as AbstractEditorPresenter, editorView);
            }

            // The match supplies the local and foreign objects that the inner editors display.
            var match = ((IObject)source).AsAbstractObject.ForcedMatchOrMatch;
            var mergePresenter = (IMergeEditorPresenter)presenter;
            var mergeView = mergePresenter.CreateDoubleView<IDoubleView>();
            // The callback receives the two inner titles and the child presenter, and returns the
            // local and foreign presenters with null as the third element.
            return new Pair<AbstractEditorPresenter, IEditorView>((AbstractEditorPresenter)PresenterFactory.Current.CreateDoublePresenter<IUIEditorPresenter>(title, mergePresenter, mergeView, ((IObject)source).AsAbstractObject.MatchTree, (_, __, childPresenter) =>
            {
                var localView = mergeView.CreateInnerLocalView<IUIEditorView>();
                // If one side of the match has no object, the helper returns null for that side.
                var localEditorPresenter = CreateUIEditorPresenter(_, childPresenter, MergeContext.LocalPresenter, localView, (IWidgetOwner)match.LocalObject);
                var foreignView = mergeView.CreateInnerForeignView<IUIEditorView>();
                var foreignEditorPresenter = CreateUIEditorPresenter(__, childPresenter, MergeContext.ForeignPresenter, foreignView, (IWidgetOwner)match.ForeignObject);
                return (localEditorPresenter, foreignEditorPresenter, null);
            }, CanvasMatchOperation.Instance), mergeView);
        }

        public override string GetMergeLabel(AbstractObject source, PropertyDescriptor property, MergeContext mergeContext)
        {
            // Read-only sources and merge contexts get a "View" label, for example "View Screen",
            // and all others get "Edit".
            if (source.IsReadOnly || mergeContext.IsMerge())
            {
                return StringUtils.F("View {0}", source.AbstractObjectKind.GetDisplayName(source));
            }

            return StringUtils.F("Edit {0}", source.AbstractObjectKind.GetDisplayName(source));
        }

        protected override bool CanMerge(IWidgetOwner source, PropertyDescriptor property, MergeContext mergeContext)
        {
            // Reference elements are excluded before the base rules are checked.
            return !(source is IReferenceElement) && base.CanMerge(source, property, mergeContext);
        }

        private IUIEditorPresenter CreateUIEditorPresenter(string title, IPresenter parentPresenter, MergeContext mergeContext, IUIEditorView view, IWidgetOwner viewModel)
        {
            if (viewModel == null) return null;

            // Creation is allowed when the TraditionalWeb feature is on, when unit tests are
            // running, or when every flag in the owner eSpace's runtime kind is also part of
            // Mobile. Otherwise NotSupportedException is thrown.
            if (!FeaturesProvider.Values.TraditionalWeb && !Runtime.Instance.RunningUnitTests && !RuntimeKind.Mobile.HasFlag(viewModel.OwnerESpace.RuntimeKind))
                throw new NotSupportedException();

            return PresenterFactory.Current.CreateUIEditorPresenter(title, parentPresenter, mergeContext, view, viewModel);
        }
    }
}
