/*
 * Holds the step manager's position: the current node in the flattened step list and the top-level
 * step index it belongs to. Next and Previous expect a current node to be set.
 */
using System.Collections.Generic;
using BridaNia.GuidedTour.Framework.Model;

namespace ServiceStudio.GuidedTourFramework.Controller
{
    internal class StepManagerState : IStepManagerState
    {
        public LinkedListNode<(IGuidedTourStep, int)>? CurrentStepNode { get; set; }

        public int CurrentLevelOneStepIndex { get; set; }

        public LinkedListNode<(IGuidedTourStep, int)>? Next()
        {
            return CurrentStepNode!.Next;
        }

        public LinkedListNode<(IGuidedTourStep, int)>? Previous()
        {
            return CurrentStepNode!.Previous;
        }
    }
}
