using BridaNia.GuidedTour.Framework;

namespace ServiceStudio.PluginAPI.GuidedTour {
    ///<summary> UI element targeted by a guided tour step </summary>
    public class UIElement {
        ///<summary> Element Target to be highlighted </summary>
        public GuidedTourStepTarget Target { get; set; }
        ///<summary> Value used to customize the step IComment object </summary>
        public string Value { get; set; }
    }
}
