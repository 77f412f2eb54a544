/*
 * Defines a command target that carries only an eSpace, and the Zoom menu commands. Each zoom
 * command targets an aggregator presenter. GetTargetZoomablePresenter takes the aggregator's
 * selected editor and returns the first presenter among it and its descendants that implements
 * IZoomablePresenter. The ApplyOnZoomablePresenter overloads then run a check or an action on that
 * presenter. ZoomIn and ZoomOut step the zoom, while the AbstractZoomValueCommand subclasses set
 * fixed factors from 0.25 to 2 and check-mark the one that matches the current zoom; when no
 * zoomable presenter is found, execution does nothing and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using KeysEnum = BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey;

namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Minimal ICommandTarget that only reports the eSpace it was built with.
    /// </summary>
    public class VariableContainerCommandTarget : ServiceStudio.Commands.ICommandTarget
    {
        private ServiceStudio.Model.ESpace ownerESpace;

        public VariableContainerCommandTarget(ESpace eSpace)
        {
            ownerESpace = eSpace;
        }

        /// <summary>
        /// Explicit interface implementation, so the eSpace is reachable only through an
        /// ICommandTarget reference.
        /// </summary>
        ESpace ServiceStudio.Commands.ICommandTarget.OwnerESpace => ownerESpace;
    }

    public static class ZoomCommands
    {
        /// <summary>
        /// Shared base for zoom commands; the self-referencing ConcreteCommandType constraint lets
        /// AutoRegistryCommand work with the concrete subclass type.
        /// </summary>
        public abstract class AbstractZoomCommand<ConcreteCommandType, TargetType> : ServiceStudio.Commands.AutoRegistryCommand<ConcreteCommandType, TargetType>
            where ConcreteCommandType : AbstractZoomCommand<ConcreteCommandType, TargetType>, new()
            where TargetType : class, ServiceStudio.Commands.ICommandTarget
        {
            /// <summary>
            /// Returns null when the target is not an IAggregatorPresenter or when nothing in the
            /// selected editor's presenter tree is zoomable. FirstOrDefault stops the lazy search
            /// at the first match.
            /// </summary>
            protected AbstractPresenter GetTargetZoomablePresenter(TargetType target)
            {
                AbstractPresenter presenter = target is IAggregatorPresenter aggregatorPresenter ? aggregatorPresenter.SelectedEditor.AsPresenter() : null;
                return this.GetZoomables(presenter).FirstOrDefault(candidate => candidate is IZoomablePresenter);
            }

            /// <summary>
            /// Yields in this order: the presenter, then its direct children, then each child's
            /// full subtree, which starts with that child again. For a root R with children A and
            /// B, where A has child C, the order is R, A, B, A, C, B. Shallower presenters are
            /// therefore found before deeper ones.
            /// </summary>
            private IEnumerable<AbstractPresenter> GetZoomables(AbstractPresenter presenter)
            {
                if (presenter != null)
                {
                    yield return presenter;

                    foreach (AbstractPresenter childPresenter in presenter.ChildPresenters)
                    {
                        yield return childPresenter;
                    }

                    foreach (AbstractPresenter childPresenter in presenter.ChildPresenters)
                    {
                        foreach (AbstractPresenter zoomable in GetZoomables(childPresenter))
                        {
                            yield return zoomable;
                        }
                    }
                }
            }

            /// <summary>
            /// Base rule: the command can run only if a zoomable presenter exists and reports
            /// IsZoomEnabled. ZoomIn, ZoomOut and the value commands inherit or override this.
            /// </summary>
            protected override bool InnerCanExecute(TargetType target)
            {
                AbstractPresenter zoomablePresenter = GetTargetZoomablePresenter(target);
                return zoomablePresenter != null && ApplyOnZoomablePresenter(zoomablePresenter, zoomable => zoomable.IsZoomEnabled);
            }

            /// <summary>
            /// Always returns null. When no zoomable presenter is found, the action is skipped.
            /// </summary>
            protected CommandResult ApplyOnZoomablePresenter(TargetType target, Action<IZoomablePresenter> action)
            {
                AbstractPresenter zoomablePresenter = GetTargetZoomablePresenter(target);
                if (zoomablePresenter != null)
                {
                    ApplyOnZoomablePresenter(zoomablePresenter, action);
                }
                return null;
            }

            /// <summary>
            /// The cast assumes the presenter implements IZoomablePresenter, which holds when it
            /// comes from GetTargetZoomablePresenter.
            /// </summary>
            protected CommandResult ApplyOnZoomablePresenter(AbstractPresenter presenter, Action<IZoomablePresenter> action)
            {
                action((IZoomablePresenter)presenter);
                return null;
            }

            /// <summary>
            /// Yields false without calling the predicate when no zoomable presenter exists.
            /// </summary>
            protected bool ApplyOnZoomablePresenter(TargetType target, Func<IZoomablePresenter, bool> action)
            {
                AbstractPresenter zoomablePresenter = GetTargetZoomablePresenter(target);
                return zoomablePresenter != null && ApplyOnZoomablePresenter(zoomablePresenter, action);
            }

            protected bool ApplyOnZoomablePresenter(AbstractPresenter presenter, Func<IZoomablePresenter, bool> action)
            {
                return action((IZoomablePresenter)presenter);
            }
        }

        public abstract class AbstractAggregatorZoomCommand<ConcreteCommandType> : AbstractZoomCommand<ConcreteCommandType, IAggregatorPresenter>
            where ConcreteCommandType : AbstractAggregatorZoomCommand<ConcreteCommandType>, new()
        {
            /// <summary>
            /// The command applies only to aggregators whose selected editor tree contains a
            /// zoomable presenter.
            /// </summary>
            protected override bool InnerAppliesTo(IAggregatorPresenter target)
            {
                return GetTargetZoomablePresenter(target) != null;
            }
        }

        [Command(InteractionType.Menu, "Zoom _In",
            ParentDisplayName = "_Zoom",
            IsReadOnly = true,
            ShortcutKey = KeysEnum.CtrlPlus,
            ShortcutDescription = "Zoom in",
            ShortcutGroup = ServiceStudio.Commands.ShortcutGroup.General,
            ShortcutPosition = 11)]
        public sealed class ZoomIn : AbstractAggregatorZoomCommand<ZoomIn>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                // Adds the presenter's own CanZoomIn limit to the IsZoomEnabled check.
                return ApplyOnZoomablePresenter(target, zoomable => zoomable.IsZoomEnabled && zoomable.CanZoomIn);
            }

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // The cast selects the Action overload instead of the Func<IZoomablePresenter,
                // bool> one.
                return ApplyOnZoomablePresenter(target, (Action<IZoomablePresenter>)(zoomable => zoomable.ZoomIn()));
            }

            public override KeysEnum GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.ShortcutWithCustomMapping(KeysEnum.None, KeysEnum.CtrlPlus);
            }
        }

        [Command(InteractionType.Menu, "Zoom _Out",
            ParentDisplayName = "_Zoom",
            IsReadOnly = true,
            ShortcutKey = KeysEnum.CtrlMinus,
            ShortcutDescription = "Zoom out",
            ShortcutGroup = ServiceStudio.Commands.ShortcutGroup.General,
            ShortcutPosition = 12)]
        public sealed class ZoomOut : AbstractAggregatorZoomCommand<ZoomOut>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                // Adds CanZoomOut to the IsZoomEnabled check.
                return ApplyOnZoomablePresenter(target, zoomable => zoomable.IsZoomEnabled && zoomable.CanZoomOut);
            }

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                return ApplyOnZoomablePresenter(target, (Action<IZoomablePresenter>)(zoomable => zoomable.ZoomOut()));
            }

            public override KeysEnum GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.ShortcutWithCustomMapping(KeysEnum.None, KeysEnum.CtrlMinus);
            }
        }

        /// <summary>
        /// Base for the fixed-factor menu items; each subclass supplies only the factor through
        /// GetValue.
        /// </summary>
        public abstract class AbstractZoomValueCommand<ConcreteCommandType> : AbstractAggregatorZoomCommand<ConcreteCommandType>
            where ConcreteCommandType : AbstractZoomValueCommand<ConcreteCommandType>, new()
        {
            protected abstract double GetValue();

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // Writes the factor directly to ZoomValue, so CanZoomIn and CanZoomOut are not
                // consulted here.
                return ApplyOnZoomablePresenter(target, (Action<IZoomablePresenter>)(zoomable => zoomable.ZoomValue = GetValue()));
            }

            /// <summary>
            /// Decides the menu check mark from the current zoom of the zoomable presenter.
            /// </summary>
            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IAggregatorPresenter target, IPresenter targetPresenter, InteractionType interactionType)
            {
                // Defaults to 1, so when no zoomable presenter exists the 100% item is the one
                // shown as checked.
                double zoomValue = 1;
                ApplyOnZoomablePresenter(target, zoomable => zoomValue = zoomable.ZoomValue);
                // Rounding to two decimals lets near values match a preset. For example, a zoom of
                // 0.7499 rounds to 0.75 and checks the 75% item, while 0.7449 rounds to 0.74 and
                // checks none.
                interactionItem.IsChecked = Math.Round(zoomValue, 2) == GetValue();
            }
        }

        /// <summary>
        /// Preset factors are listed from 25% to 200% under the Zoom menu.
        /// </summary>
        [Command(InteractionType.Menu, "25%", ParentDisplayName = "_Zoom", IsReadOnly = true)]
        public class Zoom25 : AbstractZoomValueCommand<Zoom25>
        {
            protected override double GetValue()
            { return .25; }
        }

        [Command(InteractionType.Menu, "35%", ParentDisplayName = "_Zoom", IsReadOnly = true)]
        public class Zoom35 : AbstractZoomValueCommand<Zoom35>
        {
            protected override double GetValue()
            { return .35; }
        }

        [Command(InteractionType.Menu, "50%", ParentDisplayName = "_Zoom", IsReadOnly = true)]
        public class Zoom50 : AbstractZoomValueCommand<Zoom50>
        {
            protected override double GetValue()
            { return .50; }
        }

        [Command(InteractionType.Menu, "75%", ParentDisplayName = "_Zoom", IsReadOnly = true)]
        public class Zoom75 : AbstractZoomValueCommand<Zoom75>
        {
            protected override double GetValue()
            { return .75; }
        }

        /// <summary>
        /// 100% is the only preset that also has a keyboard shortcut.
        /// </summary>
        [Command(InteractionType.Menu, "100%", ParentDisplayName = "_Zoom", IsReadOnly = true,
            ShortcutKey = KeysEnum.Ctrl0,
            ShortcutDescription = "Zoom 100%",
            ShortcutGroup = ServiceStudio.Commands.ShortcutGroup.General,
            ShortcutPosition = 13)]
        public class Zoom100 : AbstractZoomValueCommand<Zoom100>
        {
            protected override double GetValue()
            { return 1; }
        }

        [Command(InteractionType.Menu, "125%", ParentDisplayName = "_Zoom", IsReadOnly = true)]
        public class Zoom125 : AbstractZoomValueCommand<Zoom125>
        {
            protected override double GetValue()
            { return 1.25; }
        }

        [Command(InteractionType.Menu, "150%", ParentDisplayName = "_Zoom", IsReadOnly = true)]
        public class Zoom150 : AbstractZoomValueCommand<Zoom150>
        {
            protected override double GetValue()
            { return 1.5; }
        }

        [Command(InteractionType.Menu, "175%", ParentDisplayName = "_Zoom", IsReadOnly = true)]
        public class Zoom175 : AbstractZoomValueCommand<Zoom175>
        {
            protected override double GetValue()
            { return 1.75; }
        }

        [Command(InteractionType.Menu, "200%", ParentDisplayName = "_Zoom", IsReadOnly = true)]
        public class Zoom200 : AbstractZoomValueCommand<Zoom200>
        {
            protected override double GetValue()
            { return 2; }
        }
    }
}
