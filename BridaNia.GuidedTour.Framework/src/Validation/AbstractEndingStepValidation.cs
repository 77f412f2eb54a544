namespace BridaNia.GuidedTour.Framework.Validation
{
    //Simple base validation. Accepts generic IGuidedTourEvent for Send/Receive of custom events
    public abstract class AbstractEndingStepValidation<IGuidedTourEvent> : IGuidedTourEventValidation<IGuidedTourEvent>
    {
        /// <summary>
        /// The type parameter is named IGuidedTourEvent but is a free generic, so it hides the
        /// interface of that name.
        /// </summary>
        public virtual object ValidationParameters { get; set; }

        public bool Validate(IGuidedTourEvent guidedTourEvent)
        {
            return InnerValidate(guidedTourEvent);
        }

        /// <summary>
        /// With no override, every event passes, so a step would end on its first event.
        /// </summary>
        protected virtual bool InnerValidate(IGuidedTourEvent guidedTourEvent)
        {
            return true;
        }
    }
}
