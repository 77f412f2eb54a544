/*
 * Model reference property whose values are read as IWidget; its UnderlyingType is the same
 * ModelReference it inherits.
 */
using System;
using BridaNia.CompilerAPI.Model.UI;
using BridaNia.ModelPlugins;

namespace BridaNia.CompilerAPI.Descriptors.Properties
{
    public class WidgetReferenceProperty : ModelReferenceProperty<IWidget>
    {
        public WidgetReferenceProperty(String name) : base(name) { }
        public override PropertyType UnderlyingType { get { return PropertyType.ModelReference; } }
    }
}
