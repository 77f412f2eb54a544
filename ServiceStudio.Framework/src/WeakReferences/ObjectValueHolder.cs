/*
 * Adapts a typed holder from ValueHolderFactory to ValueHolder<object>; SetValue casts the value
 * to ConcreteType and maps null to that type's default.
 */
using System.Runtime.CompilerServices;

namespace ServiceStudio.WeakReferences
{
    internal sealed class ObjectValueHolder<ConcreteType> : ValueHolder<object>
    {
        readonly ValueHolder<ConcreteType> innerValueHolder = ValueHolderFactory<ConcreteType>.Create();

        public override object GetValue()
        {
            return innerValueHolder.GetValue();
        }

        public override void SetValue(object value)
        {
            innerValueHolder.SetValue(value != null ? (ConcreteType)value : default(ConcreteType));
        }
    }
}
