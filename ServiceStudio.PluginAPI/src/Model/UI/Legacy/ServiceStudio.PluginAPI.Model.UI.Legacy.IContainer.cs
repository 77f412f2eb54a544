namespace ServiceStudio.PluginAPI.Model.UI.Legacy
{
    // <summary>
    // This interface describes the representation of a Container widget to the RIA
    // 
    // The usage of each attribute is described in the BridaNia UI Documentation
    // It is recommended to convert the existing values between different units as needed (i.e. PX, PERCENT, EM, COL)
    // Optionally, you can do the conversion locally, before setting the values to the widget, 
    // according to your requirements.
    // </summary>
    public interface IContainer : IWidgetWithChildren, IObjectWithWidgets
    {
        /// <summary>
        /// Style attribute
        /// </summary>
        string Style { get; set; }

        /// <summary>
        /// Width attribute
        /// </summary>
        string Width { get; set; }

        /// <summary>
        /// Height attribute
        /// </summary>
        string Height { get; set; }

        /// <summary>
        /// MarginTop attribute
        /// </summary>
        string MarginTop { get; set; }

        /// <summary>
        /// MarginLeft attribute
        /// </summary>
        string MarginLeft { get; set; }

    }
}
