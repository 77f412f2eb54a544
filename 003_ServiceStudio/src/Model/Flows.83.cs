namespace ServiceStudio.Model {

    public static partial class Flows {
        /// <summary>
        /// Sealed, adds no members; all behavior comes from AbstractProcessCallback.
        /// </summary>
        public sealed class OnActivitySkip : AbstractProcessCallback {
        }
    }
}
