namespace ServiceStudio.Model {

    public static partial class Flows {
        /// <summary>
        /// Sealed, adds no members; all behavior comes from AbstractProcessCallback.
        /// </summary>
        public sealed partial class OnActivitySkip : AbstractProcessCallback {
        }
    }
}
