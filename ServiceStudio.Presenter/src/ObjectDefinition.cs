/*
 * Reads three extra attributes from an XML element after the base ObjectEntry constructor has
 * handled it. It parses two booleans and one object key with OmlAttrParser and exposes them as
 * read-only properties.
 */
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Implementation.Oml;
using BridaNia.ObjectKeys;

internal sealed class ObjectDefinition : ObjectEntry
{
    private bool firstFlag;

    private ObjectKey keyValue;

    private bool secondFlag;

    public bool IsUserProvider => this.firstFlag;

    public ObjectKey UserProviderESpaceKey => this.keyValue;

    public bool IsMultitenant => this.secondFlag;

    /// <summary>
    /// Attribute names come from StringResources lookups. The parsing of missing or malformed
    /// values is left to OmlAttrParser.
    /// </summary>
    public ObjectDefinition(XElement xElement) : base(xElement)
    {
        this.firstFlag = OmlAttrParser.GetBoolean(xElement.GetAttribute(StringResources.LookupString(276997)));
        this.keyValue = OmlAttrParser.GetKey(xElement.GetAttribute(StringResources.LookupString(277014)));
        this.secondFlag = OmlAttrParser.GetBoolean(xElement.GetAttribute(StringResources.LookupString(277048)));
    }
}
