/*
 * Keeps a property value in a plain field. SetValue accepts null or any value whose runtime type
 * does not implement IObjectWithIdentifier.
 */
using System;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.WeakReferences
{
    /// <summary>
    /// Holds a property value in memory.
    /// </summary>
    sealed class BasicTypeValueHolder<Type> : ValueHolder<Type>
    {
        Type val;

        public override Type GetValue()
        {
            return val;
        }

        public override void SetValue(Type value)
        {
            (value == null || !typeof(IObjectWithIdentifier).IsAssignableFrom(value.GetType())).MustBeTrue();

            this.val = value;
        }

        public override string ToString()
        {
            return val?.ToString();
        }
    }
}
