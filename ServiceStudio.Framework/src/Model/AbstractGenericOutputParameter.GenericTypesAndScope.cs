/*
 * Extends a generic output parameter, mirroring the input variant, by listing the types it
 * references and its previous generic type name. It also supplies scope cache and scope entry
 * classes typed to this parameter. The referenced types are the base enumeration followed by the
 * own type. The previous name is read from the stored previous type value.
 */
namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using Interfaces;
    using static Metadata;
    using Serialization;

public static partial class Variables
    {
        /// <summary>
        /// Just like AbstractGenericInputParameter, but for output parameters.
        /// </summary>
        public abstract partial class AbstractGenericOutputParameter : AbstractOutputParameter
        {
            /// <summary>
            /// Holds the previous generic type if it exists otherwise it's <see langword="null"/>.
            /// </summary>
            public string PreviousGenericTypeName => PreviousTypeValue?.PreviousName;

            /// <inheritdoc />
            internal override IEnumerable<AbstractObject> YieldReferencedTypes()
            {
                foreach (var obj in base.YieldReferencedTypes())
                {
                    yield return obj;
                }
                // A null own type adds nothing, leaving only the base references.
                if (_type != null)
                    yield return _type;
            }

            internal IEnumerable<string> YieldGenericTypes()
            {
                // Yields at most one name, the same value PreviousGenericTypeName returns, or
                // nothing when no previous value exists.
                if (PreviousTypeValue != null)
                {
                    yield return PreviousTypeValue.PreviousName;
                }
            }

            protected class AbstractGenericOutputParameterScopeCache : AbstractOutputParameterScopeCache
            {
                private Variables.AbstractGenericOutputParameter Owner { get { return (Variables.AbstractGenericOutputParameter)owner; } }

                public AbstractGenericOutputParameterScopeCache(Variables.AbstractGenericOutputParameter owner) : base(owner) { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractGenericOutputParameterScopeEntry : AbstractOutputParameterScopeEntry
            {
                /// <summary>
                /// Reads OwnerObject rather than the cache's owner field; the cast throws if it
                /// holds another type.
                /// </summary>
                private Variables.AbstractGenericOutputParameter Owner { get { return (Variables.AbstractGenericOutputParameter)OwnerObject; } }

                public AbstractGenericOutputParameterScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Variables.AbstractGenericOutputParameter owner) : base(parent, context, owner) { }
            }

        }
    }
}
