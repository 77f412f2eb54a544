using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaNia.GuidedTour.Framework
{
    //Object to be used for defining any target elements used by a certain Guided Tour Step
    public class GuidedTourStepTarget
    {
        /// <summary>
        /// Properties stay settable for the same reason, since a deserializer fills them after
        /// construction.
        /// </summary>
        public GuidedTourStepTarget() { } //Keep this default constructor for serialization/deserialization purposes.
        public string ElementPath { get; set; }
        public string ElementName { get; set; }
        public PointerTargetType TargetType { get; set; }
        public GuidedTourPointer PointerInfo { get; set; }
    }

    //Extension method to support the AssignNewPointer logic in all GuidedTourStep narratives.
    public static class StepTargetExtensions
    {
        //Assigns a new pointer to the CompletionTarget
        public static GuidedTourStepTarget AssignNewPointer(this GuidedTourStepTarget target, GuidedTourPointer newPointer)
        {
            // This mutates the passed target and returns the same instance rather than a copy, so
            // every holder of that target sees the new pointer.
            target.PointerInfo = newPointer;
            return target;
        }

        //Search dictionary for StepTarget that matches a particular key.
        public static GuidedTourStepTarget GetElementTarget(this Dictionary<string, GuidedTourStepTarget> validationTargets, string keyName)
        {
            // Returns null when no key matches, because the default KeyValuePair has a null Value.
            // This does a linear scan instead of a dictionary lookup.
            return validationTargets.FirstOrDefault(element => element.Key == keyName).Value;
        }
    }
}
