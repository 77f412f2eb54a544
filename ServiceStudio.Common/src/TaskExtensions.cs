using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace ServiceStudio.Common
{
    /// <summary>
    /// Utils to be used on top of Tasks(async methods).
    /// </summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// Usage to prevent warnings for not waiting the completion of non-async tasks.
        /// </summary>
        /// <param name="self"></param>
        [SuppressMessage("Naming", "S2325:Methods and properties that don't access instance data should be static", Justification = "It cannot be static because it's an extension.")]
        public static void FireAndForgetIgnoringResultAndErrors(this Task self)
        { }
    }
}
