using System;

namespace ServiceStudio
{
    /// <summary>
    /// Marks a type whose class carries an attribute of the given type; <see cref="IHasAttributeExtensions.GetAttribute{AttributeType}"/>
    /// reads it from the object's runtime type.
    /// </summary>
    public interface IHasAttribute<AttributeType>
        where AttributeType : Attribute
    {
    }
}
