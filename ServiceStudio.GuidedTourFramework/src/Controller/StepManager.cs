/*
 * Walks a tour's steps as one flat sequence. The first GetNextStep after ResetState expands the
 * top-level steps into a linked list. Each step with substeps is replaced by those substeps, two
 * levels deep, and each entry is tagged with the index of its top-level step. Later calls move
 * along that list through the state object, which also records the current top-level index. Being
 * a singleton, it holds one tour's position at a time, which is why StartGuidedTour resets it.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.GuidedTour.Framework.Model;
using ServiceStudio.GuidedTourFramework.Model;

namespace ServiceStudio.GuidedTourFramework.Controller
{
    internal class StepManager : IStepManager
    {
        private readonly IStepManagerState stepManagerState;

        private StepManager()
        : this(new StepManagerState())
        {
        }

        internal StepManager(IStepManagerState stepManagerState)
        {
            this.stepManagerState = stepManagerState;
        }

        public static StepManager Instance { get; } = new();

        #region StepManager methods

        public IGuidedTourStep GetNextStep(IGuidedTourSession guidedTourSession)
        {
            IGuidedTourStep[] steps = guidedTourSession.GuidedTour.Steps;
            // A null current node means fresh state, so the list is built and its first node
            // taken; otherwise the state moves one node forward.
            var next = stepManagerState.CurrentStepNode is null ? PrepareSteps(steps).First : stepManagerState.Next();
            return GetAdjacentStepAndUpdateState(next);
        }

        public IGuidedTourStep GetPreviousStep(IGuidedTourSession guidedTourSession)
        {
            // Relies on a current node already being set by an earlier GetNextStep.
            var previous = stepManagerState.Previous();
            return GetAdjacentStepAndUpdateState(previous);
        }

        public int GetSubstepNumber(IGuidedTourSession guidedTourSession, IGuidedTourStep substep)
        {
            // Searches only within the top-level step the current position belongs to.
            IGuidedTourStep levelOneStep = guidedTourSession.GuidedTour.Steps[stepManagerState.CurrentLevelOneStepIndex];
            return GetCurrentSubstepNumber(substep, levelOneStep);
        }

        public int GetCurrentStepNumber(IGuidedTourSession guidedTourSession)
        {
            // Zero-based index of the top-level step, shared by all substeps expanded from it.
            return stepManagerState.CurrentLevelOneStepIndex;
        }

        public bool IsAtFirstStep()
        {
            // Requires a current node; both checks compare it with the ends of the flattened list.
            return stepManagerState.CurrentStepNode == stepManagerState.CurrentStepNode.List.First;
        }

        public bool IsAtLastStep()
        {
            return stepManagerState.CurrentStepNode == stepManagerState.CurrentStepNode.List.Last;
        }

        public void ResetState()
        {
            stepManagerState.CurrentStepNode = null;
        }
        #endregion

        #region Auxiliary methods
        private static LinkedList<(IGuidedTourStep step, int levelOneStepIndex)> PrepareSteps(IEnumerable<IGuidedTourStep> steps)
        {
            // Example: steps [A with substeps a1, a2; B], where a1 has substeps x, y. The first
            // pass gives (a1,0),(a2,0),(B,1) and the second gives (x,0),(y,0),(a2,0),(B,1).
            return new LinkedList<(IGuidedTourStep, int)>(FlattenStepTuples(FlattenSteps(steps)));
        }

        private IGuidedTourStep GetAdjacentStepAndUpdateState(LinkedListNode<(IGuidedTourStep, int)>? node)
        {
            // Both state fields are updated together so the step number always matches the
            // returned step.
            stepManagerState.CurrentStepNode = node;
            stepManagerState.CurrentLevelOneStepIndex = node.Value.Item2;
            return node.Value.Item1;
        }

        private static IEnumerable<(IGuidedTourStep step, int levelOneStepIndex)> FlattenSteps(IEnumerable<IGuidedTourStep> list)
        {
            // This SelectMany overload passes each step's position in the top-level list, which
            // becomes the levelOneStepIndex.
            return list.SelectMany(Flatten);
        }

        private static IEnumerable<(IGuidedTourStep step, int levelOneStepIndex)> FlattenStepTuples(IEnumerable<(IGuidedTourStep step, int index)> list)
        {
            return list.SelectMany(tuple => Flatten(tuple.step, tuple.index));
        }

        private static IEnumerable<(IGuidedTourStep step, int levelOneStepIndex)> Flatten(IGuidedTourStep step, int index)
        {
            // A step without substeps stands for itself, so leaves survive each flattening pass.
            var selectedSteps = step.Substeps.Any() ? step.Substeps : [step];
            return selectedSteps.Select(selectedStep => (selectedStep, index));
        }

        private int GetCurrentSubstepNumber(IGuidedTourStep substep, IGuidedTourStep parentStep)
        {
            var substepList = parentStep.Substeps?.ToList();
            // Returns the index among parentStep's direct substeps of the one that is, or
            // recursively contains, the substep. For substeps [s0, s1] where s1 holds t, t gives
            // 1; no match or null substeps give -1.
            return substepList?.FindIndex(s => s == substep || GetCurrentSubstepNumber(substep, s) >= 0) ?? -1;
        }
        #endregion
    }
}
