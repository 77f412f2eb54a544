using BridaNia.Model.Plugins;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public abstract partial class AutoRegistryNameClashHandler<NameClashType, ObjectType, ParentObjectType> : AutoRegistryNameClashHandler<NameClashType>
        where NameClashType : AutoRegistryNameClashHandler<NameClashType, ObjectType, ParentObjectType>, new()
        where ObjectType : AbstractObject
        where ParentObjectType : AbstractObject
    {
        /// <summary>
        /// DO NOT USE. This is just here to satisfy the internal framework and will get the wrong parameters types.
        /// </summary>
        public sealed override IEnumerable<string> GetNamesToNameClash(AbstractObject clashAgainst, AbstractObject parent)
        {
            // The casts throw InvalidCastException if the framework passes objects that are not
            // ObjectType and ParentObjectType, so callers must only route objects matching Type
            // and ParentType here.
            return GetNamesToNameClash((ObjectType)clashAgainst, (ParentObjectType)parent);
        }

        /// <summary>
        /// Sealed so the registered type always matches the generic argument that the cast above
        /// relies on.
        /// </summary>
        public sealed override Type Type => typeof(ObjectType);

        /// <summary>
        /// Sealed for the same reason: the parent cast depends on this type matching
        /// ParentObjectType.
        /// </summary>
        public sealed override Type ParentType => typeof(ParentObjectType);

        public abstract IEnumerable<string> GetNamesToNameClash(ObjectType clashAgainst, ParentObjectType parent);

        protected AutoRegistryNameClashHandler()
        {
        }
    }

    /// <summary>
    /// This class exists so that plugin properties can be dealt with in a more generic way that is type safe. This means that there no need
    /// for checking and casting to the propert types which avoids the need for duplicate code of the same logic for the specific property.
    /// 
    /// Implement this class for each property and create new instances with the specific types (derived from PluginPropertyBase)
    /// </summary>
    /// <typeparam name="ObjectType">The type that has the property. This is used when invoking past values getters/setters.</typeparam>
    internal partial class PluginPropertyInfo<ObjectType> where ObjectType : AbstractObject, IObjectWithPropertiesReferedByName
    {
        public Func<ObjectType, PreviousValue> PreviousValueGetter { get; private set; }
        public Action<ObjectType, PreviousValue> PreviousValueSetter { get; private set; }
        public PropertyType RealType { get; private set; }
        public Func<ICustomProperty> DependencyGetter { get; private set; }

        /// <summary>
        /// The getter and setter take ObjectType directly, so each property's past-value handling
        /// needs no casting of its own.
        /// </summary>
        public PluginPropertyInfo(Func<ObjectType, PreviousValue> previousValueGetter, Action<ObjectType, PreviousValue> previousValueSetter,
            PropertyType realType, Func<ICustomProperty> depGetter)
        {
            this.PreviousValueGetter = previousValueGetter;
            this.PreviousValueSetter = previousValueSetter;
            this.RealType = realType;
            // The dependency getter is stored unevaluated and only runs when invoked.
            this.DependencyGetter = depGetter;
        }
    }
}
