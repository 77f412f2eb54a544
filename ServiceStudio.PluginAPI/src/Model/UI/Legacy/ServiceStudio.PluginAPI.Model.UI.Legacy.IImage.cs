using BridaNia.Model.UI;

namespace ServiceStudio.PluginAPI.Model.UI.Legacy
{
    /// <summary>
    /// Legacy image widget. Type decides which setters apply: SetStructureIdentifier, SetFilename
    /// and Field are used only with ImageType.Database.
    /// </summary>
    public interface IImage : IWidget, IReferenceableObject
    {
        /// <summary>
        /// Set the identifier in case you set a type Image widget with a Database Type
        /// </summary>
        /// <param name="value">StructureIdentifier expression</param>
        void SetStructureIdentifier(string value);

        /// <summary>
        /// Set the filename in case you set a type Image widget with a Database Type
        /// </summary>
        /// <param name="value">Filename expression</param>
        void SetFilename(string value);

        /// <summary>
        /// Type of image in terms of source
        /// </summary>
        ImageType Type { get; set; }

        /// <summary>
        /// Structure field in case of a type Database Image
        /// </summary>
        IStructureField Field { get; set; }

        /// <summary>
        /// Style of the image
        /// </summary>
        string Style { get; set; }
    }

    /// <summary>
    /// Types or origins of images in Service Studio
    /// </summary>
    public enum ImageType {
        /// <summary>
        /// Static Image resource from the Image Library
        /// </summary>
        Static = 0,
        /// <summary>
        /// Static Image from an External URL
        /// </summary>
        External,
        /// <summary>
        /// Image Dynamically rendered from a Database structure
        /// </summary>
        Database,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        Thumbnail = 3,
        Font = 4,
        ExtentedFont = 5,
    };
}
