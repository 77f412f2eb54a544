namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// Ancestor tests over <see cref="IModelObject.GetParent"/>.
    /// </summary>
    public static class ModelObjectExtensions
    {
        /// <summary>
        /// True when some ancestor (not the object itself) is a T.
        /// </summary>
        public static bool IsInside<T>(this IModelObject obj)
        {
            for (var parent = obj.GetParent(); parent != null; parent = parent.GetParent())
            {
                if (parent is T)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsOrIsInside<T>(this IModelObject obj)
        {
            return obj is T || obj.IsInside<T>();
        }
    }
}
