using System;

namespace BridaNia.GuidedTour.Framework.Validation
{
    //Object to be used for validating each step
    public interface IGuidedTourValidation
    {
        /// <summary>
        /// Untyped, so each validation casts this to whatever shape it expects.
        /// </summary>
        object ValidationParameters { get; set; }
    }

    //Generic common validator which should be able to support all validation needs.
    public interface IGuidedTourEventValidation<IGuidedTourEvent> : IGuidedTourValidation
    {
        /// <summary>
        /// The type parameter shadows the IGuidedTourEvent interface name, so it may be any type.
        /// </summary>
        bool Validate(IGuidedTourEvent guidedTourEvent);
    }
}
