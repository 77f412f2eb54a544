/*
 * Defines typed property descriptors that custom object descriptors use to declare model
 * properties and read their values. Property<T> finds an object's ICustomProperty by matching
 * PropertyName to the descriptor's Name, casts its value to T, and falls back to DefaultValue when
 * the object has no such property. Subclasses fix UnderlyingType, and some add behaviour.
 * EnumProperty rejects a non-enum T when it is constructed and rejects undefined values when read.
 * Record and record list properties always read as null, and StringProperty can also return the
 * encrypted value.
 */
using System;
using System.Linq;
using BridaNia.ModelPlugins;
using BridaNia.CompilerAPI.Model;
using BridaNia.RuntimeCommon;

namespace BridaNia.CompilerAPI.Descriptors.Properties
{
    public abstract class Property : AbstractProperty
    {
        public Property(String name) : base(name) { }

        /// <summary>
        /// Untyped entry point, so callers can read any property without knowing T.
        /// </summary>
        public abstract object GetValue(ICustomProperty property);
    }

    [STAttribute(MapTo = "GenericProperty")]
    public abstract class Property<T> : Property
    {
        protected ICustomProperty GetPropertyForObject(ICustomObjectWithProperties obj)
        {
            // If several properties share the name, the first one wins; the result is null when
            // none matches.
            return obj.GetCustomObjectProperties().FirstOrDefault(p => p.PropertyName == this.Name);
        }

        /// <summary>
        /// default(T) is null for reference and nullable types, false for bool and the zero value
        /// for enums.
        /// </summary>
        public Property(String name) : this(name, default(T)) { }

        public Property(String name, T defaultValue)
            : base(name)
        {
            this.DefaultValue = defaultValue;
        }

        public override object GetValue(ICustomProperty property)
        {
            // A missing property yields DefaultValue. A present one is cast to T, so a stored
            // value of another type throws InvalidCastException.
            return property != null ? (T)property.GetPropertyValue() : DefaultValue;
        }

        public T GetValue(ICustomObjectWithProperties obj)
        {
            ICustomProperty p = this.GetPropertyForObject(obj);
            // Because p is typed ICustomProperty, this calls the virtual object overload, so
            // overrides such as EnumProperty's check still apply before the cast back to T.
            return (T)GetValue(p);
        }
    }

    public class BooleanProperty : Property<bool>
    {
        public BooleanProperty(String name, bool defaultValue) : base(name, defaultValue) { }
        public override PropertyType UnderlyingType { get { return PropertyType.Boolean; } }
    }

    public class EnumProperty<T> : Property<T>
    {
        public EnumProperty(String name, T defaultValue)
            : base(name, defaultValue)
        {
            // This is checked at run time, so for example EnumProperty<int> throws
            // InvalidOperationException as soon as it is constructed.
            if (!typeof(T).IsEnum) { throw new InvalidOperationException(" Generic type parameter must be an enumeration."); }
        }

        public EnumProperty(String name) : this(name, default(T)) { }
        public override PropertyType UnderlyingType { get { return PropertyType.Enum; } }

        [STAttribute(ReplaceBy = "public Object getValue(ICustomProperty property) {\r\n                if (property != null) {\r\n                    int indexValue = ((Integer) property.getPropertyValue()).intValue();\r\n                    T[] enumValues = classTypeArg_T.getTypeClass().getEnumConstants();\r\n                    if (enumValues.length > indexValue) {\r\n    \t                return (Object)enumValues[indexValue];\r\n                    } else {\r\n                        throw new CustomObjectException(\"Unknown property value in '\" + property.getCustomObjectParent().getName() + \"'. This eSpace is not compatible with the current Server version.\");\r\n                    }\r\n                } else {\r\n                    return this.getDefaultValue();\r\n                }\r\n            }  ")]
        public override object GetValue(ICustomProperty property)
        {
            var value = base.GetValue(property);
            // A value that matches no declared member throws, for example 7 for an enum whose
            // members are 0, 1 and 2.
            if (Enum.IsDefined(typeof(T), (Object)value))
            {
                return value;
            }

            throw new CustomObjectException("Unknown property value in '" + property.GetCustomObjectParent().GetName() + "'. This eSpace is not compatible with the current Server version.");
        }
    }

    public interface IExpressionProperty
    {
        PropertyType RuntimeType { get; }
    }

    public class ExpressionProperty<T> : Property<T>, IExpressionProperty
    {
        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public PropertyType RuntimeType { get; private set; }

        public ExpressionProperty(String name, PropertyType runtimeType) : this(name, default(T), runtimeType) { }

        public ExpressionProperty(String name, T defaultValue, PropertyType runtimeType)
            : base(name, defaultValue)
        {
            // RuntimeType describes the evaluated value, while UnderlyingType is always
            // Expression.
            this.RuntimeType = runtimeType;
        }

        public override PropertyType UnderlyingType { get { return PropertyType.Expression; } }
    }

    public class IntegerProperty : Property<int?>
    {
        /// <summary>
        /// A null default means there is no value.
        /// </summary>
        public IntegerProperty(String name) : this(name, null) { }
        public IntegerProperty(String name, int? defaultValue) : base(name, defaultValue) { }
        public override PropertyType UnderlyingType { get { return PropertyType.Integer; } }
    }

    public class ModelReferenceProperty<T> : Property<T>
    {
        public ModelReferenceProperty(String name) : base(name) { }
        public override PropertyType UnderlyingType { get { return PropertyType.ModelReference; } }
    }

    public class RecordListProperty : Property
    {
        public RecordListProperty(String name) : base(name) { }
        public override PropertyType UnderlyingType { get { return PropertyType.RecordList; } }
        /// <summary>
        /// Always null, whatever the object holds.
        /// </summary>
        public override object GetValue(ICustomProperty property) { return null; }
    }

    public class RecordProperty : Property
    {
        public RecordProperty(String name) : base(name) { }
        public override PropertyType UnderlyingType { get { return PropertyType.Record; } }
        public override Object GetValue(ICustomProperty property) { return null; }
    }

    public class StringProperty : Property<string>
    {
        public StringProperty(String name, string defaultValue) : base(name, defaultValue) { }
        public override PropertyType UnderlyingType { get { return PropertyType.Text; } }

        public virtual string GetEncryptedValue(ICustomObjectWithProperties obj)
        {
            ICustomProperty p = this.GetPropertyForObject(obj);
            // Returns an empty string when the object has no property with this name.
            return (p != null) ? p.GetEncryptedValue() : string.Empty;
        }
    }

    public class VariableProperty : Property<String>
    {
        /// <summary>
        /// The default value is null.
        /// </summary>
        public VariableProperty(String name) : base(name) { }
        public override PropertyType UnderlyingType { get { return PropertyType.Variable; } }
    }

}
