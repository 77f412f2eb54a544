/*
 * Provides the shared base for content-editor toolbar commands that act on a list of widget
 * command targets. One applier per generic instantiation decides whether a model object qualifies.
 * Nested entry-point commands each take a different kind of UI target: a single widget, a caret
 * position, a multiple selection or no selection. Each one turns its target into a list of widget
 * targets and asks the applier whether the command applies.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Commands
{
    public abstract class ContentEditorToolbarCommandBase<TConcreteCommand, ApplierType>: MultipleTargetCommand<TConcreteCommand, IEnumerable<IWidgetCommandTarget>>
        where TConcreteCommand : ContentEditorToolbarCommandBase<TConcreteCommand, ApplierType>, new()
        where ApplierType : IApplier, new()
    {
        /// <summary>
        /// This field is static in a generic class, so each pair of type arguments gets exactly one
        /// applier. Every command and nested command built on that pair shares it.
        /// </summary>
        private static readonly ApplierType Applier = Activator.CreateInstance<ApplierType>();

        protected static bool CommandAppliesTo(AbstractObject target)
        {
            var applier = Applier;
            return applier.AppliesTo(target);
        }

        protected override bool InnerAppliesTo(IEnumerable<IWidgetCommandTarget> target)
        {
            // Every target must be a web widget that the applier accepts. On an empty list All
            // returns true, so only the base check then decides.
            return target.All(t => t.Widget is AbstractWebWidget && CommandAppliesTo(t.Widget)) && base.InnerAppliesTo(target);
        }

        protected override bool InnerCanExecute(IEnumerable<IWidgetCommandTarget> target)
        {
            return true;
        }

        protected override bool InnerCanExecute(IEnumerable<IWidgetCommandTarget> target, IPresenter targetPresenter)
        {
            // An empty target list never executes. Otherwise the one-argument overload decides,
            // and here that overload returns true unless a subclass overrides it.
            return !target.IsEmpty() && InnerCanExecute(target);
        }

#region inner classes

        [Command(InteractionType.UIEditorToolBar)]
        public sealed class FromWebWidgetAlwaysShow : InnerCommand<FromWebWidgetAlwaysShow, IWidgetCommandTarget>, IContentEditorCommand
        {
            protected override bool InnerAppliesTo(IWidgetCommandTarget target, IPresenter targetPresenter)
            {
                // The null check comes first, so the member accesses after it are never reached
                // for a missing target.
                return target != null && target.Widget is AbstractWebWidget && base.InnerAppliesTo(target, targetPresenter) && CommandAppliesTo(target.Widget);
            }

            protected override IEnumerable<IWidgetCommandTarget> GetRealTarget(IWidgetCommandTarget target, IPresenter targetPresenter)
            {
                return target.ToEnumerable();
            }
        }

        [Command(InteractionType.UIEditorToolBar)]
        public sealed class FromCaretPositionAlwaysShow : InnerCommand<FromCaretPositionAlwaysShow, WidgetCaretPosition>
        {
            protected override IEnumerable<IWidgetCommandTarget> GetRealTarget(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                // The caret's own widget is what the applier checks, but the command acts on the
                // parent of the caret's widget target.
                return target.WidgetCommandTarget.Parent.ToEnumerable();
            }

            protected override bool InnerAppliesTo(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                return target.Widget is AbstractWebWidget && CommandAppliesTo(target.Widget);
            }
        }

        [Command(InteractionType.UIEditorToolBar)]
        public sealed class FromMultipleSelectionAlwaysShow : InnerCommand<FromMultipleSelectionAlwaysShow, MultipleSelectionCommandTarget>
        {
            protected override IEnumerable<IWidgetCommandTarget> GetRealTarget(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return target.Targets.Cast<IWidgetCommandTarget>();
            }

            protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                // The applier judges the object being edited, not the selected widgets. The cast
                // throws if the presenter is not an IEditorPresenter.
                var editedObject = ((IEditorPresenter)targetPresenter).ObjectInEdition;
                return editedObject is global::ServiceStudio.Model.Interfaces.IWebWidgetOwner && CommandAppliesTo(editedObject);
            }
        }

        [Command(InteractionType.UIEditorToolBar)]
        public sealed class NoSelectionAlwaysShow : InnerCommand<NoSelectionAlwaysShow, NoSelectionCommandTarget>
        {
            protected override IEnumerable<IWidgetCommandTarget> GetRealTarget(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return Enumerable.Empty<IWidgetCommandTarget>();
            }

            protected override bool InnerAppliesTo(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return target.ObjectInEdition is global::ServiceStudio.Model.Interfaces.IWebWidgetOwner && CommandAppliesTo(target.ObjectInEdition);
            }

            /// <summary>
            /// This is the only entry point in this file that lets the command apply to read-only
            /// presenters.
            /// </summary>
            public override bool MayApplyToReadOnlyPresenters
            {
                get
                {
                    return true;
                }
            }
        }

#endregion
    }
}
