/*
 * Exposes a static list of built-in function descriptors through an enumerable property.
 */
using System.Collections.Generic;

namespace ServiceStudio.Scope
{
    /// <summary>
    /// This class represents built-in functions. 
    /// </summary>
    public static partial class BuiltinFunctions
    {
        private static readonly List<BuiltinFunctionDescriptor> functions;

        public static IEnumerable<BuiltinFunctionDescriptor> Functions
        {
            get
            {
                // Hands back the list itself, not a copy, so every call shares one instance.
                return functions;
            }
        }
    }
}
