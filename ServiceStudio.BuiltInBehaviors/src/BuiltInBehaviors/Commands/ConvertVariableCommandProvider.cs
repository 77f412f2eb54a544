/*
 * Supplies "Convert to …" commands for scoped variables. For a single variable, the provider
 * offers one ConvertVariableCommand for each allowed kind conversion that the presenter can
 * display. For a multiple selection, every object must be a scoped variable and all must share one
 * parent. The target kinds are then intersected across the distinct source kinds, and one
 * ConvertMultipleVariableCommand is offered for each common kind. At execution, that command looks
 * up each variable's own conversion by perceived target kind and converts it through ObjectCloner.
 * Neither command applies to variables inside an object that behaves as an Entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Clone;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;

namespace ServiceStudio.BuiltInBehaviors.Commands
{
    public sealed class ConvertVariableCommandProvider : AutoRegistryCommandProvider<ConvertVariableCommandProvider>
    {
        public static IEnumerable<IKindConversion> GetAvailableConversions(AbstractScopedVariable target, IPresenter targetPresenter)
        {
            // The loader comes from the variable's own kind and is passed on so that
            // GetAllowedConversions can use the variable's import data.
            Func<string, IImportAdditionalData> attributeLoader = target.AbstractObjectKind.GetImportAdditionalData(target, false);
            return KindConversion.GetAllowedConversions(target.GetParent(), target.AbstractObjectKind, attributeLoader).Where(conversion => targetPresenter.CanDisplayKind(conversion.TargetKind));
        }
        public static IKindConversion GetConversion(AbstractScopedVariable target, IPresenter targetPresenter, AbstractObjectKind perceivedTargetKind)
        {
            // Matching is on the perceived kind, not the actual one, so one multi-selection
            // command can find a conversion for each source kind. The result is null when nothing
            // matches.
            return GetAvailableConversions(target, targetPresenter).FirstOrDefault(item => item.PerceivedTargetKind == perceivedTargetKind);
        }
        private static Dictionary<AbstractObjectKind, List<IKindConversion>> GetAllAvailableConversions(IEnumerable<AbstractObject> objects, IPresenter targetPresenter)
        {
            Dictionary<AbstractObjectKind, List<IKindConversion>> conversions = new Dictionary<AbstractObjectKind, List<IKindConversion>>();

            // The foreach casts each object to AbstractScopedVariable, so a non-variable here
            // would throw. HandleMultipleTarget checks this before calling.
            foreach (AbstractScopedVariable variable in objects)
            {
                // Conversions are computed once per kind, with the first variable of each kind
                // standing for all the others. For example, three local variables plus one input
                // parameter give two entries.
                if (!conversions.ContainsKey(variable.AbstractObjectKind))
                {
                    conversions.Add(variable.AbstractObjectKind, new List<IKindConversion>(GetAvailableConversions(variable, targetPresenter)));
                }
            }

            return conversions;
        }

        public static IEnumerable<AbstractObjectKind> GetTargetKindsForAvailableConversions(IEnumerable<AbstractObject> objects, IPresenter targetPresenter)
        {
            List<AbstractObjectKind> result = new List<AbstractObjectKind>();
            // The flag seeds the result from the first kind's list. Starting the intersection from
            // the empty list would always produce nothing.
            bool initial = true;

            foreach (var conversions in GetAllAvailableConversions(objects, targetPresenter))
            {
                IEnumerable<AbstractObjectKind> targetKinds = conversions.Value.Select(c => c.PerceivedTargetKind);

                if (initial)
                {
                    result.AddRange(targetKinds);
                    initial = false;
                }
                else
                {
                    // For example, {A: [X, Y]} and {B: [Y, Z]} leave [Y]. Intersect also drops
                    // duplicates, and an empty selection returns an empty list.
                    result = result.Intersect(targetKinds).ToList();
                }
            }

            return result;
        }

        public override bool AppliesTo(InteractionType interactionType)
        {
            return interactionType.IsSetIn(InteractionType.ContextMenu | InteractionType.Toolbar);
        }

        protected override IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter)
        {
            // A multiple selection is checked first, because it is a separate target type from a
            // single variable.
            MultipleSelectionCommandTarget multiTarget = target as MultipleSelectionCommandTarget;
            if (multiTarget != null)
            {
                return HandleMultipleTarget(multiTarget, targetPresenter);
            }

            return HandleSingleTarget(target, targetPresenter);
        }

        private IEnumerable<ICommand> HandleSingleTarget(ICommandTarget target, IPresenter targetPresenter)
        {
            AbstractScopedVariable sourceVariable = target as AbstractScopedVariable;
            if (sourceVariable != null)
            {
                return GetAvailableConversions(sourceVariable, targetPresenter).Select(t => new ConvertVariableCommand(t));
            }

            return Enumerable.Empty<ICommand>();
        }

        private IEnumerable<ICommand> HandleMultipleTarget(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            if (target != null)
            {
                if (target.Objects.All(obj => obj is AbstractScopedVariable))
                {
                    // Variables from different parents get no commands, for example one from
                    // action A and one from action B.
                    if (target.Objects.Select(o => o.GetParent()).Distinct().Count() != 1)
                    {
                        return Enumerable.Empty<ICommand>();
                    }

                    return GetTargetKindsForAvailableConversions(target.Objects,targetPresenter).Select(t => new ConvertMultipleVariableCommand(t));
                }
            }

            return Enumerable.Empty<ICommand>();
        }
    }

    [Command(InteractionType = InteractionType.ContextMenu | InteractionType.Toolbar)]
    public sealed class ConvertVariableCommand : ParameterizedCommand<AbstractScopedVariable>
    {
        /// <summary>
        /// This is the specific conversion chosen by the provider for the variable's kind.
        /// </summary>
        private readonly IKindConversion conversion;
        internal IKindConversion KindConversion { get => conversion; }

        public ConvertVariableCommand(IKindConversion conversion)
        {
            this.conversion = conversion;
        }

        protected override string GetDisplayName(AbstractScopedVariable target, IPresenter targetPresenter)
        {
            return "Convert to " + conversion.PerceivedTargetKind.DisplayName;
        }

        protected override Icon GetIcon(AbstractScopedVariable target, IPresenter targetPresenter)
        {
            return conversion.PerceivedTargetKind.Icon;
        }

        protected override bool InnerAppliesTo(AbstractScopedVariable target)
        {
            // Variables inside an object that behaves as an Entity are never offered conversion.
            return base.InnerAppliesTo(target) && !target.IsInsideObjThatBehavesAs<Entity>();
        }

        protected override CommandResult InnerExecute(AbstractScopedVariable target, IPresenter targetPresenter)
        {
            if (conversion != null)
            {
                // The converted object returned by ObjectCloner becomes the new selection.
                return CommandResult.SelectNew(ObjectCloner.ConvertObject(target, conversion, targetPresenter));
            }

            return null;
        }
    }

    [Command(InteractionType = InteractionType.ContextMenu | InteractionType.Toolbar)]
    public sealed class ConvertMultipleVariableCommand : ParameterizedCommand<MultipleSelectionCommandTarget>
    {
        /// <summary>
        /// Only the perceived kind is stored, because variables of different source kinds can need
        /// different actual conversions. Each one is resolved at execution time.
        /// </summary>
        private readonly AbstractObjectKind perceivedTargetKind;

        internal IKindConversion GetKindConversion(AbstractScopedVariable sourceVariable, IPresenter targetPresenter)
        {
            return ConvertVariableCommandProvider.GetConversion(sourceVariable, targetPresenter, perceivedTargetKind);
        }

        public ConvertMultipleVariableCommand(AbstractObjectKind perceivedTargetKind)
        {
            this.perceivedTargetKind = perceivedTargetKind;
        }

        protected override string GetDisplayName(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return "Convert to " + perceivedTargetKind.DisplayName;
        }

        protected override Icon GetIcon(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return perceivedTargetKind.Icon;
        }

        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
        {
            if (base.InnerAppliesTo(target))
            {
                return !target.Objects.Any(t => t.IsInsideObjThatBehavesAs<Entity>());
            }

            return false;
        }

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            if (perceivedTargetKind != null)
            {
                List<AbstractObject> selectedObjects = new List<AbstractObject>();

                // This relies on the provider having offered the command only when all selected
                // objects are scoped variables with one parent.
                foreach (AbstractScopedVariable sourceVariable in target.Objects)
                {
                    IKindConversion conversion = GetKindConversion(sourceVariable, targetPresenter);
                    selectedObjects.Add(ObjectCloner.ConvertObject(sourceVariable, conversion, targetPresenter));

                }

                // All the converted objects are selected together.
                return CommandResult.Select(selectedObjects);
            }
            
            return null;
        }
    }
}
