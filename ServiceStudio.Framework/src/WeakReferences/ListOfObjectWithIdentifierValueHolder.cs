/*
 * Holds a list as one nested holder per item, each made by ValueHolderFactory for the item type
 * and kept in order. GetValue builds a new list resolved from those holders on every call.
 * SetValue drops every earlier holder before adding the new ones.
 */
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.WeakReferences
{
    class ListOfObjectWithIdentifierValueHolder<Type> : ValueHolder<IList<Type>> where Type : class, IObjectWithIdentifier
    {
        IList<ValueHolder<Type>> value = new List<ValueHolder<Type>>();

        public ListOfObjectWithIdentifierValueHolder()
        { }

        public override IList<Type> GetValue()
        {
            IList<Type> ret = new List<Type>();
            foreach (ValueHolder<Type> holder in value)
            {
                ret.Add(holder.GetValue());
            }

            return ret;
        }

        public override void SetValue(IList<Type> value)
        {
            value.MustBeSet();

            this.value.Clear();

            foreach (Type item in value)
            {
                this.value.Add(ValueHolderFactory<Type>.Create(item));
            }
        }
    }
}
