/*
 * Extends a generic input parameter by listing the types it references and its previous generic
 * type name. It also supplies scope cache and scope entry classes typed to this parameter. The
 * referenced types are the base enumeration followed by the parameter's own type. The previous
 * name is read from the stored previous type value.
 */
namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using Interfaces;
    using static Metadata;
    using Serialization;
    using Undo;

    public static partial class Variables
    {
        /// <summary>
        /// Just like AbstractGenericOutputParameter, but for input parameters.
        /// </summary>
        public abstract partial class AbstractGenericInputParameter : AbstractInputParameter
        {
            /// <summary>
            /// Holds the previous generic type if it exists otherwise it's <see langword="null"/>.
            /// </summary>
            public string PreviousGenericTypeName => PreviousTypeValue?.PreviousName;



            /// <inheritdoc />
            internal override IEnumerable<AbstractObject> YieldReferencedTypes()
            {
                // Base references are yielded first, so the own type, when present, is always the
                // last item.
                foreach (var obj in base.YieldReferencedTypes())
                {
                    yield return obj;
                }
                if (_type != null)
                    yield return _type;
            }

            internal IEnumerable<string> YieldGenericTypes()
            {
                // Yields at most one name; the sequence is empty while no previous type value is
                // stored.
                if (PreviousTypeValue != null)
                {
                    yield return PreviousTypeValue.PreviousName;
                }
            }

            protected class AbstractGenericInputParameterScopeCache : AbstractInputParameterScopeCache
            {
                /// <summary>
                /// Casts the base owner back to this parameter type; an owner of any other type
                /// would make the cast throw.
                /// </summary>
                private Variables.AbstractGenericInputParameter Owner { get { return (Variables.AbstractGenericInputParameter)owner; } }

                public AbstractGenericInputParameterScopeCache(Variables.AbstractGenericInputParameter owner) : base(owner) { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractGenericInputParameterScopeEntry : AbstractInputParameterScopeEntry
            {
                private Variables.AbstractGenericInputParameter Owner { get { return (Variables.AbstractGenericInputParameter)OwnerObject; } }

                public AbstractGenericInputParameterScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Variables.AbstractGenericInputParameter owner) : base(parent, context, owner) { }
            }

        }
    }
}
