/*
 * Holds two descriptor types nested in the static partial BuiltinFunctions class: one for a single
 * parameter and one for a whole builtin function. Each constructor assigns every value once, and
 * each value is then read through a getter-only property. A function descriptor groups its
 * parameter descriptors, documentation text, per-context visibility flags and a delegate that
 * produces a ScopeEntry from a ScopeEntry and an AbstractObject context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ServiceStudio.Model;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Scope
{
    public static partial class BuiltinFunctions
    {
        /// <summary>
        /// Describes one parameter. Its fields are assigned only in the constructor, and no member
        /// writes them afterwards. Type is a plain string that nothing here checks against real
        /// types.
        /// </summary>
        public class BuiltinFunctionParameterDescriptor
        {
            private string name;
            private string description;
            private string type;
            private bool isOptional;
            public string Name { get { return name; } }
            public string Description { get { return description; } }
            public string Type { get { return type; } }
            public bool IsOptional { get { return isOptional; } }
            public BuiltinFunctionParameterDescriptor(string name, string description, string type, bool isOptional)
            {
                this.name = name;
                this.description = description;
                this.type = type;
                this.isOptional = isOptional;
            }
        }

        public partial class BuiltinFunctionDescriptor
        {
            /// <summary>
            /// Stored exactly as passed and never checked for null, so a caller invoking
            /// Constructor must handle a descriptor built with no delegate.
            /// </summary>
            private readonly Func<ScopeEntry, AbstractObject, ScopeEntry> constructor;
            private string name;
            private string group;
            private bool isVisibleInServerQueries;
            private bool isVisibleInClientQueries;
            private bool dbAndMemSemanticsAreEqual;
            private bool isVisibleInScripts;
            private bool isVisibleInClientSide;
            private bool isVisibleInNREmails;
            private string description;
            private string examples;
            /// <summary>
            /// Never null once the constructor has run, because a null argument is replaced with an
            /// empty sequence.
            /// </summary>
            private IEnumerable<BuiltinFunctionParameterDescriptor> parameters;
            private string returnType;
            public string Name { get { return name; } }
            public string Group { get { return group; } }
            public bool IsVisibleInServerQueries { get { return isVisibleInServerQueries; } }
            public bool IsVisibleInClientQueries { get { return isVisibleInClientQueries; } }
            public bool DBAndMemSemanticsAreEqual { get { return dbAndMemSemanticsAreEqual; } }
            public bool IsVisibleInScripts { get { return isVisibleInScripts; } }
            public bool IsVisibleInClientSide { get { return isVisibleInClientSide; } }
            public bool IsVisibleInNREmails { get { return isVisibleInNREmails; } }
            public Func<ScopeEntry, AbstractObject /* context */, ScopeEntry> Constructor { get { return constructor; } }
            public string Description { get { return description; } }
            public string Examples { get { return examples; } }
            public IEnumerable<BuiltinFunctionParameterDescriptor> Parameters { get { return parameters; } }
            public string ReturnType { get { return returnType; } }
            /// <summary>
            /// The arguments are positional, and the six booleans sit next to each other, so
            /// swapping two flags still compiles. For example, passing (true, false, ...) instead
            /// of (false, true, ...) silently exchanges server-query and client-query visibility.
            /// </summary>
            public BuiltinFunctionDescriptor(string name, string group, bool isVisibleInServerQueries, bool isVisibleInClientQueries, bool dbAndMemSemanticsAreEqual, bool isVisibleInScripts, bool isVisibleInClientSide, bool isVisibleInNREmails, string description, string examples, IEnumerable<BuiltinFunctionParameterDescriptor> parameters, string returnType, Func<ScopeEntry, AbstractObject /* context */, ScopeEntry> constructor)
            {
                this.name = name;
                this.group = group;
                this.isVisibleInServerQueries = isVisibleInServerQueries;
                this.isVisibleInClientQueries = isVisibleInClientQueries;
                this.dbAndMemSemanticsAreEqual = dbAndMemSemanticsAreEqual;
                this.isVisibleInScripts = isVisibleInScripts;
                this.isVisibleInClientSide = isVisibleInClientSide;
                this.isVisibleInNREmails = isVisibleInNREmails;
                this.description = description;
                this.examples = examples;
                // Substituting an empty sequence lets callers enumerate Parameters without a null
                // check. The given sequence is kept by reference, so later changes to a mutable
                // collection, or a deferred query, show through this property.
                this.parameters = parameters ?? Enumerable.Empty<BuiltinFunctionParameterDescriptor>();
                this.returnType = returnType;
                this.constructor = constructor;
            }
        }
    }
}
