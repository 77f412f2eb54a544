namespace BridaNia.GuidedTour.Framework.Model
{
    //Contract for simple operations that a step might need on its start or completion
    //For example, a step might require the Module Designer to be opened as a requirement for its completion.
    public interface IGuidedTourAction
    {
        /// <summary>
        /// The bool result reports whether the action succeeded.
        /// </summary>
        bool Execute();

        //Placeholder for action input parameters
        object ActionParameters { get; set; }
    }
}
