/*
 * Represents a value that may be absent. Some wraps a non-null value, None stands for no value,
 * and IsSome and IsNone tell them apart. Callers should check IsSome before reading Value, because
 * reading it on None throws.
 */
using System;
using ServiceStudio.Presenter;

namespace ServiceStudio.Presenter
{
    public abstract class Option<T>
    {
        public static Option<T> Some(T val)
        {
            return new SomeOption<T>(val);
        }

        /// <summary>
        /// One shared None instance per type argument is returned by every read of None.
        /// </summary>
        private static readonly NoneOption<T> none = new();

        public static Option<T> None
        {
            get { return none; }
        }

        protected Option()
        {
        }

        public abstract T Value { get; }

        public abstract bool IsSome { get; }
        public abstract bool IsNone { get; }
    }
}

internal sealed class SomeOption<TA> : Option<TA>
{
    public SomeOption(TA val)
    {
        // Null is rejected, so a Some always has a value; for a non-nullable value type this check
        // never fails.
        if (val == null)
        {
            throw new ArgumentNullException(nameof(val),
                Localized.CantCreateNotasNoneNullVal("Option<T>.Some"));
        }

        theVal = val;
    }

    public override TA Value
    {
        get { return theVal; }
    }

    public override bool IsSome
    {
        get { return true; }
    }

    public override bool IsNone
    {
        get { return false; }
    }

    private TA theVal;
}

internal sealed class NoneOption<TA> : Option<TA>
{
    public override TA Value
    {
        // Reading Value on None throws NotSupportedException instead of returning a default.
        get { throw new NotSupportedException(Localized.WithOperationOnNoneType("Option<T>.Value")); }
    }

    public override bool IsSome
    {
        get { return false; }
    }

    public override bool IsNone
    {
        get { return true; }
    }
}
