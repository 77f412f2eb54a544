using BridaNia.GuidedTour.Framework.Model;
using System.Collections.Generic;

namespace ServiceStudio.GuidedTourFramework.Controller
{
    internal interface IStepManagerState
    {
        /// <summary>
        /// The current step
        /// </summary>
        public LinkedListNode<(IGuidedTourStep, int)> CurrentStepNode { get; set; }

        /// <summary>
        /// The current level one step index of the Guided Tour
        /// </summary>
        public int CurrentLevelOneStepIndex { get; set; }

        /// <summary>
        /// Navigates to next step in guided tour and returns it.
        /// </summary>
        /// <returns>The next step in guided tour.</returns>
        LinkedListNode<(IGuidedTourStep, int)> Next();

        /// <summary>
        /// Navigates to previous step in guided tour and returns it.
        /// </summary>
        /// <returns>The previous step in guided tour.</returns>
        LinkedListNode<(IGuidedTourStep, int)> Previous();
    }
}
