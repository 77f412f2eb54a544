using System;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Checks on the .NET types of model kinds.
    /// </summary>
    public static class TypeHierarchyExtensions
    {
        /// <summary>
        /// True when the type is the given one, derives from it or implements it.
        /// </summary>
        public static bool IsTypeOrDescendantOf(this Type type, Type other)
        {
            return type != null && other != null && other.IsAssignableFrom(type);
        }
    }
}
