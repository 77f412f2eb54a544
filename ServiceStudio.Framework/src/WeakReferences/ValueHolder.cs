/*
 * Chooses and builds the value holder for each held type. The generic factory decides once per
 * type in its static constructor. An entry in the specific-holder table comes first; types
 * carrying identifiers get identifier-based holders, and any other type gets a basic holder.
 * Create with an initial value also calls SetValue, and for a held type of object it wraps a
 * holder for the given concrete type. NullObjectIdentifier is the shared identifier for a null
 * reference.
 */
using System;
using ServiceStudio.Model;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ServiceStudio.Expressions;
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.LightweightExpressions;
using ServiceStudio.SQLExpressions.SQLElements;
using System.Collections;
using ServiceStudio.Common;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.WeakReferences
{
    public class MissingObjectException : Exception
    {
        public MissingObjectException(string message) : base(message) { }
    }

    public class NullObjectIdentifier : IObjectIdentifier
    {
        private NullObjectIdentifier() { }

        /// <summary>
        /// Serializing and saving write nothing, all three default lookups return null, and the
        /// owner is Guid.Empty.
        /// </summary>
        void IObjectIdentifier.Serialize(ServiceStudio.Serialization.IBinarySerializer serializer) { return; }
        void IObjectIdentifier.Save(BridaNia.MetaModel.IPropertyMetadata keyProperty, ServiceStudio.Serialization.IXmlSerializer saver) { return; }

        IObjectWithIdentifier IObjectIdentifier.GetObjectForDefaultHandler() { return null; }
        IObjectWithIdentifier IObjectIdentifier.TryGetObjectForDefaultHandler() { return null; }
        IObjectWithIdentifier IObjectIdentifier.TryGetObjectIfLoadedForDefaultHandler() { return null; }

        public Guid OwnerESpaceInstanceId
        {
            get { return Guid.Empty; }
        }

        public static readonly NullObjectIdentifier Instance = new NullObjectIdentifier();

        public override string ToString()
        {
            return "NullObjectIdentifier";
        }
    }

    internal class ValueHolderFactory
    {
        /// <summary>
        /// Types listed here skip the general rules below. string and byte[] implement IEnumerable
        /// and would otherwise hit the basic-type check. Their holders are created with Guid.Empty
        /// as owner.
        /// </summary>
        internal static readonly IDictionary<Type, Func<object>> SpecificHolders = new Dictionary<Type, Func<object>>
        {
            { typeof(string), () => new StringValueHolder(Guid.Empty) },
            { typeof(byte[]), () => new ByteArrayValueHolder(Guid.Empty) },
            { typeof(ExpressionTypeReference), () => new ExpressionTypeReferenceValueHolder() },
            { typeof(ExpressionElementReference), () => new ExpressionElementReferenceValueHolder() },
            { typeof(ImplicitParameterReference), () => new ImplicitParameterReferenceValueHolder() },
            { typeof(SQLExpressionElement), () => new SQLExpressionElementValueHolder() },
            { typeof(IList<SQLExpressionElement>), () => new ListOfObjectWithIdentifierValueHolder<SQLExpressionElement>() },
            { typeof(JavascriptElement), () => new JSExpressionElementValueHolder() },
            { typeof(IList<JavascriptElement>), () => new ListOfObjectWithIdentifierValueHolder<JavascriptElement>() },
            { typeof(LightweightElement), () => new LightweightExpressionElementValueHolder()},
            { typeof(IList<LightweightElement>), () => new ListOfObjectWithIdentifierValueHolder<LightweightElement>() },
        };
    }

    public static class ValueHolderFactory<HoldedType>
    {
        /// <summary>
        /// Set once by the static constructor and shared by every Create call for this HoldedType.
        /// </summary>
        private static Func<ValueHolder<HoldedType>> NewValueHolder;

        static ValueHolderFactory()
        {
            Type holderType = typeof(HoldedType);

            if (ValueHolderFactory.SpecificHolders.TryGetValue(holderType, out Func<object> specificHolderConstructor))
            {
                NewValueHolder = () => (ValueHolder<HoldedType>)specificHolderConstructor();
            }
            else if (typeof(IObjectWithIdentifier).IsAssignableFrom(holderType))
            {
                // Generic identifier types must be collections with exactly one type argument. For
                // example, ISSSequence<X> gets SequenceValueHolder<X>, and other collections get
                // CollectionValueHolder<X>.
                if (holderType.IsGenericType)
                {
                    typeof(ISSCollection).IsAssignableFrom(holderType).MustBeTrue();
                    Type internalType = holderType.GetGenericArguments().Single();
                    ConstructorInfo constructor;
                    if (typeof(ISSSequence).IsAssignableFrom(holderType))
                        constructor = typeof(SequenceValueHolder<>).MakeGenericType(internalType).GetConstructor(Type.EmptyTypes);
                    else
                        constructor = typeof(CollectionValueHolder<>).MakeGenericType(internalType).GetConstructor(Type.EmptyTypes);

                    // The constructor call is compiled into a delegate once, so later Create calls
                    // do not go through reflection.
                    NewValueHolder = Expression.Lambda<Func<ValueHolder<HoldedType>>>(Expression.Convert(Expression.New(constructor), typeof(ValueHolder<HoldedType>))).Compile();
                }
                else
                {
                    NewValueHolder = Expression.Lambda<Func<ValueHolder<HoldedType>>>(Expression.Convert(Expression.New(typeof(ObjectWithIdentifierValueHolder<>).MakeGenericType(holderType).GetConstructor(Type.EmptyTypes)), typeof(ValueHolder<HoldedType>))).Compile();
                }
            }
            else
            {
                // Any other held type must not be enumerable (MustBeFalse), so list types need an
                // entry in the table above.
                typeof(IEnumerable).IsAssignableFrom(typeof(HoldedType)).MustBeFalse();
                NewValueHolder = () => new BasicTypeValueHolder<HoldedType>();
            }
        }

        /// <summary>
        /// Returns a holder without calling SetValue, so it holds only whatever the new holder
        /// starts with.
        /// </summary>
        internal static ValueHolder<HoldedType> Create()
        {
            return NewValueHolder();
        }

        public static ValueHolder<HoldedType> Create(HoldedType initialValue)
        {
            return Create(initialValue, typeof(HoldedType));
        }

        public static ValueHolder<HoldedType> Create(HoldedType initialValue, Type concreteType)
        {
            ValueHolder<HoldedType> value;
            // For object, reflection builds an ObjectValueHolder for concreteType on every call.
            // Through Create(initialValue), concreteType is object itself, so the inner holder
            // ends up as BasicTypeValueHolder<object>.
            if (typeof(HoldedType) == typeof(object))
            {
                value = (ValueHolder<HoldedType>)typeof(ObjectValueHolder<>).MakeGenericType(concreteType).GetConstructor(Type.EmptyTypes).Invoke(null);
            }
            else
            {
                value = NewValueHolder();
            }

            value.SetValue(initialValue);
            return value;
        }
    }

    public abstract class ValueHolder<Type>
    {
        public abstract void SetValue(Type value);

        public abstract Type GetValue();

        /// <summary>
        /// Overrides in these files go through Try lookups and turn a null result into null or an
        /// empty sequence; this default just calls GetValue.
        /// </summary>
        public virtual Type TryGetValue()
        {
            return GetValue();
        }
    }
}
