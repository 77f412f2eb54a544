/*
 * Maps each base value kind of a custom plugin property (string, integer, nullable integer,
 * boolean, enum, key, guid, date-time, object) to a factory delegate that builds a property
 * descriptor for that kind. Every descriptor built here reads and writes through the object's
 * EffectiveValue, casting it to the kind's type, and its metadata callback returns the metadata
 * handed to the factory. The string and object factories also branch on the plugin's RealType to
 * choose a more specific descriptor. One shared, stateless instance exists per closed
 * PropertyType, reached through Instance.
 */
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using System;

namespace ServiceStudio.Model
{
    partial class PropertyDescriptorPropertyMapper<PropertyType> : PropertyMapper<PropertyDescriptorPropertyMapper<PropertyType>.MapperDelegate>
        where PropertyType : AbstractObject, ICustomProperty, IObjectWithPropertiesReferedByName, IReferer
    {
        /// <summary>
        /// One shared mapper per closed PropertyType; it holds no per-property state, since
        /// everything a descriptor needs comes through the delegate's arguments.
        /// </summary>
        public static readonly PropertyDescriptorPropertyMapper<PropertyType> Instance;

        /// <summary>
        /// Runs once per closed generic type, before Instance is first read, so Instance is set
        /// before any use.
        /// </summary>
        static PropertyDescriptorPropertyMapper()
        {
            Instance = new PropertyDescriptorPropertyMapper<PropertyType>();
        }

        /// <summary>
        /// Without an access modifier this constructor is private, so outside code can only reach
        /// the mapper through Instance.
        /// </summary>
        PropertyDescriptorPropertyMapper()
        {
        }

        protected override MapperDelegate GetString()
        {
            // The metadata argument is captured, so the descriptor reports that same metadata
            // object whatever object it is asked about.
            return delegate (PluginPropertyInfo<PropertyType> modelRefInfo, PropertyDescriptorInfo descriptorInfo, PropertyMetadata metadata)
            {
				// Style strings get a style descriptor whose last callback expects the object's
				// parent to be an AbstractWidget; any other parent makes that cast throw
				// InvalidCastException.
				if (modelRefInfo.RealType == BridaNia.Model.Plugins.PropertyType.Style)
				{
					return new StylePropertyDescriptor<PropertyType>(
						descriptorInfo,
						(o) => metadata,
						(obj) => (String)obj.EffectiveValue,
						(obj, val) => obj.EffectiveValue = val,
						(obj) => ((AbstractWidget)obj.GetParent()).Owner);
				}
				else
				{
					// Any other RealType keeps the plain string descriptor; the string cast passes
					// a null EffectiveValue through as null.
					return new StringPropertyDescriptor<PropertyType>(
						descriptorInfo,
						(o) => metadata,
						(obj) => (String)obj.EffectiveValue,
						(obj, val) => obj.EffectiveValue = val,
						false);
				}
			};
        }

        protected override MapperDelegate GetInteger()
        {
            return delegate (PluginPropertyInfo<PropertyType> modelRefInfo, PropertyDescriptorInfo descriptorInfo, PropertyMetadata metadata)
            {
                // Unboxing to int throws if EffectiveValue is null or holds another boxed type,
                // such as a boxed long.
                return new IntegerPropertyDescriptor<PropertyType>(
                    descriptorInfo,
                    (o) => metadata,
                    (obj) => (int)obj.EffectiveValue,
                    (obj, val) => obj.EffectiveValue = val);
            };
        }

        protected override MapperDelegate GetNullableInteger()
        {
            return delegate (PluginPropertyInfo<PropertyType> modelRefInfo, PropertyDescriptorInfo descriptorInfo, PropertyMetadata metadata)
            {
                // Casting to int? turns a null EffectiveValue into a null value rather than
                // throwing, so an unset value is allowed here.
                return new NullableIntegerPropertyDescriptor<PropertyType>(
                    descriptorInfo,
                    (o) => metadata,
                    (obj) => (int?)obj.EffectiveValue,
                    (obj, val) => obj.EffectiveValue = val);
            };
        }

        protected override MapperDelegate GetBoolean()
        {
            return delegate (PluginPropertyInfo<PropertyType> modelRefInfo, PropertyDescriptorInfo descriptorInfo, PropertyMetadata metadata)
            {
                // As with integers, unboxing to bool throws when EffectiveValue is null.
                return new BooleanPropertyDescriptor<PropertyType>(
                    descriptorInfo,
                    (o) => metadata,
                    (obj) => (bool)obj.EffectiveValue,
                    (obj, val) => obj.EffectiveValue = val);
            };
        }

        protected override MapperDelegate GetEnum()
        {
            return delegate (PluginPropertyInfo<PropertyType> modelRefInfo, PropertyDescriptorInfo descriptorInfo, PropertyMetadata metadata)
            {
                // Enums reuse the integer descriptor, so the value is read and written as a plain
                // int and the enum's own type is not carried into the descriptor.
                return new IntegerPropertyDescriptor<PropertyType>(
                    descriptorInfo,
                    (o) => metadata,
                    (obj) => (int)obj.EffectiveValue,
                    (obj, val) => obj.EffectiveValue = val);
            };
        }

        protected override MapperDelegate GetKey()
        {
            return delegate (PluginPropertyInfo<PropertyType> modelRefInfo, PropertyDescriptorInfo descriptorInfo, PropertyMetadata metadata)
            {
                // ObjectKey is a reference cast, so a null EffectiveValue comes back as null
                // instead of throwing.
                return new PropertyDescriptor<PropertyType, ObjectKey>(
                    descriptorInfo,
                    (o) => metadata,
                    (obj) => (ObjectKey)obj.EffectiveValue,
                    (obj, val) => obj.EffectiveValue = val);
            };
        }

        protected override MapperDelegate GetGuid()
        {
            return delegate (PluginPropertyInfo<PropertyType> modelRefInfo, PropertyDescriptorInfo descriptorInfo, PropertyMetadata metadata)
            {
                // A Guid is a value type, so a null EffectiveValue makes this unboxing cast throw.
                return new PropertyDescriptor<PropertyType, Guid>(
                    descriptorInfo,
                    (o) => metadata,
                    (obj) => (Guid)obj.EffectiveValue,
                    (obj, val) => obj.EffectiveValue = val);
            };
        }

        protected override MapperDelegate GetDateTime()
        {
            return delegate (PluginPropertyInfo<PropertyType> modelRefInfo, PropertyDescriptorInfo descriptorInfo, PropertyMetadata metadata)
            {
                // Unboxing to DateTime likewise throws on null or on a value of another type.
                return new DateTimePropertyDescriptor<PropertyType>(
                    descriptorInfo,
                    (o) => metadata,
                    (obj) => (DateTime)obj.EffectiveValue,
                    (obj, val) => obj.EffectiveValue = val);
            };
        }

        protected override MapperDelegate GetObject()
        {
            return delegate(PluginPropertyInfo<PropertyType> modelRefInfo, PropertyDescriptorInfo descriptorInfo, PropertyMetadata metadata)
            {
                // Object values pick their descriptor by RealType. Every branch except Expression
                // also passes on the plugin's previous-value getter and setter from modelRefInfo.
                switch (modelRefInfo.RealType)
                {
                    // Widget references are cast to IReferableWidget on read, so any other stored
                    // object throws InvalidCastException.
                    case BridaNia.Model.Plugins.PropertyType.Widget:
                        return new WidgetPropertyDescriptor<PropertyType, IReferableWidget>(
                            descriptorInfo,
                            (o) => metadata,
                            (obj) => (IReferableWidget)obj.EffectiveValue,
                            (obj, val) => obj.EffectiveValue = val,
                            modelRefInfo.PreviousValueGetter,
                            modelRefInfo.PreviousValueSetter);

                    // Parameter references are cast to IParameter on read.
                    case BridaNia.Model.Plugins.PropertyType.Parameter:
                        return new ParameterPropertyDescriptor<PropertyType, IParameter>(
                            descriptorInfo,
                            (o) => metadata,
                            (obj) => (IParameter)obj.EffectiveValue,
                            (obj, val) => obj.EffectiveValue = val,
                            modelRefInfo.PreviousValueGetter,
                            modelRefInfo.PreviousValueSetter);

                    // General types are cast to AbstractType on read.
                    case BridaNia.Model.Plugins.PropertyType.GeneralType:
                        return new TypePropertyDescriptor<PropertyType, AbstractType>(
                            descriptorInfo,
                            (o) => metadata,
                            (obj) => (AbstractType)obj.EffectiveValue,
                            (obj, val) => obj.EffectiveValue = val,
                            modelRefInfo.PreviousValueGetter,
                            modelRefInfo.PreviousValueSetter);

                    // Expressions keep the raw object with no cast and no previous-value
                    // callbacks, so any stored value, null included, passes through unchanged.
                    case BridaNia.Model.Plugins.PropertyType.Expression:
                        return new PropertyDescriptor<PropertyType, Object>(
                            descriptorInfo,
                            (o) => metadata,
                            (obj) => obj.EffectiveValue,
                            (obj, val) => obj.EffectiveValue = val);

                    // Media values are read as AbstractImage.
                    case BridaNia.Model.Plugins.PropertyType.Media:
                        return new ImagePropertyDescriptor<PropertyType>(
                            descriptorInfo,
                            (o) => metadata,
                            (obj) => (AbstractImage)obj.EffectiveValue,
                            (obj, val) => obj.EffectiveValue = val,
                            modelRefInfo.PreviousValueGetter,
                            modelRefInfo.PreviousValueSetter);

                    // Any RealType not handled above falls back to a descriptor for objects
                    // referred to by name, reading the value as IReferedByName.
                    default:
                        return new GeneralReferedByNamePropertyDescriptor<PropertyType, IReferedByName>(
                            descriptorInfo,
                            (o) => metadata,
                            (obj) => (IReferedByName)obj.EffectiveValue,
                            (obj, val) =>
                            {
                                obj.EffectiveValue = val;
                            },
                            modelRefInfo.PreviousValueGetter,
                            modelRefInfo.PreviousValueSetter);
                }
            };
        }
                
    }
}
