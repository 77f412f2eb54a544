/*
 * Holds a sequence by its collection identifier and never returns null: when the identifier
 * resolves to null, an empty sequence comes back. A read-only sequence must be empty and is stored
 * as null, so reading it back yields Collections.EmptySequence rather than that instance.
 */
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using System;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.WeakReferences
{
    internal class SequenceValueHolder<Type> : ObjectWithIdentifierValueHolder<ISSSequence<Type>> where Type : class, IObject
    {
        public SequenceValueHolder()
            : base()
        {
        }

        public SequenceValueHolder(CollectionIdentifier id)
            : base(id)
        {
        }

        public override ISSSequence<Type> GetValue()
        {
            return base.GetValue() ?? Collections.EmptySequence<Type>();
        }

        public override ISSSequence<Type> TryGetValue()
        {
            return base.TryGetValue() ?? Collections.EmptySequence<Type>();
        }

        public override void SetValue(ISSSequence<Type> value)
        {
            value.MustBeSet();

            if (value.IsReadOnly)
            {
                value.MustBeEmpty(); //can't setValue to an already readonly list
                base.SetValue(null);
                return;
            }

            base.SetValue(value);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Requires the other holder to be a SequenceValueHolder as well, since the base check
            // alone would accept a plain ObjectWithIdentifierValueHolder with the same identifier.
            return obj is SequenceValueHolder<Type> && base.Equals(obj);
        }
    }
}
