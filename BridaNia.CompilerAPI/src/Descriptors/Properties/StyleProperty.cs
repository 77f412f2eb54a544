/*
 * Defines a property that keeps the string handling inherited from StringProperty but reports
 * PropertyType.Style as its underlying type.
 */
using BridaNia.ModelPlugins;

namespace BridaNia.CompilerAPI.Descriptors.Properties
{
    public class StyleProperty : StringProperty
    {
        public StyleProperty(string name, string defaultValue) : base(name, defaultValue) { }
        public override PropertyType UnderlyingType { get { return PropertyType.Style; } }
    }
}
