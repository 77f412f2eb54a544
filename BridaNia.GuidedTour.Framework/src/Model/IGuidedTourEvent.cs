namespace BridaNia.GuidedTour.Framework.Model
{
    //Marker contract for any event that flows through a guided tour (user events, model events)
    public interface IGuidedTourEvent
    {
    }
}
