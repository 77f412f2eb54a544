/*
 * Defines resource kinds and a callback mapping a key plus any number of option strings to a
 * ViewResource.
 */
#region

#endregion

namespace ServiceStudio.View
{
    public enum CustomResourceType { None, PropertyValue, PropertyPredefinedValue }

    public delegate ViewResource CustomResourceRequestedHandler(string resoureKey, params string[] options);
}
