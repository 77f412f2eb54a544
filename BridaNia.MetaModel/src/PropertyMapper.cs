/*
 * Maps a runtime type name, given as a fixed string such as "int?" or "ObjectKey", to a value of T
 * by calling one protected virtual method per name. Every such method throws
 * InvalidOperationException in this base, so a subclass overrides only the names it supports and
 * the rest fail when requested. Unknown names also throw, with the name in the message.
 */
using System;
namespace BridaNia.MetaModel
{
    public abstract class PropertyMapper<T>
        where T : class
    {
        /// <summary>
        /// Map is itself virtual, so a subclass can handle extra names and pass the rest on to this
        /// base version.
        /// </summary>
        public virtual T Map(String runtimeType)
        {
            // Matching is exact and case-sensitive, so "Int", "int " or "System.Int32" reach the
            // default branch; a null name does too.
            switch (runtimeType)
            {
                case "byte[]":
                    return GetBinary();
                case "bool":
                    return GetBoolean();
                case "int":
                    return GetInteger();
                // Nullable and non-nullable forms are separate names, each with its own method.
                case "int?":
                    return GetNullableInteger();
                case "long":
                    return GetLongInteger();
                case "long?":
                    return GetNullableLongInteger();
                case "Guid":
                    return GetGuid();
                case "ObjectKey":
                    return GetKey();
                case "string":
                    return GetString();
                case "DateTime":
                    return GetDateTime();
                case "Hash":
                    return GetHash();
                case "Enum":
                    return GetEnum();
                case "CultureInfo":
                    return GetCultureInfo();
                case "PreviousValue":
                    return GetPreviousValue();
                case "object":
                    return GetObject();
                default:
                    throw new InvalidOperationException("Invalid property runtime type: " + runtimeType);
            }
        }

        /// <summary>
        /// The base methods throw with no message, so the exception does not name the type that was
        /// requested.
        /// </summary>
        protected virtual T GetBinary()
        {
            throw new InvalidOperationException();
        }

        protected virtual T GetString()
        {
            throw new InvalidOperationException();
        }

        protected virtual T GetInteger()
        {
            throw new InvalidOperationException();
        }

        protected virtual T GetNullableInteger()
        {
            throw new InvalidOperationException();
        }

        protected virtual T GetLongInteger()
        {
            throw new InvalidOperationException();
        }

        protected virtual T GetNullableLongInteger()
        {
            throw new InvalidOperationException();
        }

        protected virtual T GetBoolean()
        {
            throw new InvalidOperationException();
        }

        protected virtual T GetEnum()
        {
            throw new InvalidOperationException();
        }

        protected virtual T GetKey()
        {
            throw new InvalidOperationException();
        }

        protected virtual T GetGuid()
        {
            throw new InvalidOperationException();
        }

        protected virtual T GetDateTime()
        {
            throw new InvalidOperationException();
        }

        protected virtual T GetHash()
        {
            throw new InvalidOperationException();
        }

        protected virtual T GetCultureInfo()
        {
            throw new InvalidOperationException();
        }

        protected virtual T GetPreviousValue()
        {
            throw new InvalidOperationException();
        }

        protected virtual T GetObject()
        {
            throw new InvalidOperationException();
        }
    }
}
