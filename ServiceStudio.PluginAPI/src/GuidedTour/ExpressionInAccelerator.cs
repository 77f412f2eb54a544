namespace ServiceStudio.PluginAPI.GuidedTour {
    /// <summary>
    /// Class to represent an expression contained in an accelerator
    /// </summary>
    public class ExpressionInAccelerator {
        ///<summary> Accelerator name </summary>
        public string AcceleratorWrapperName { get; set; }
        ///<summary> Expression substring </summary>
        public string ExpressionSubstring { get; set; }
    }
}
