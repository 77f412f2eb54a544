/*
 * Maps ModelObjects values to their ObjectDefinition via ModelDefinition.GetObject; Name and
 * FullName read from that lookup.
 */
using BridaNia.Model.Checker;

namespace CodeGeneration {
    public static class ModelObjectsExtensions {

        public static ObjectDefinition ObjectDefinition(this ModelObjects objectId) {
            return ModelDefinition.GetObject(objectId);
        }
        /// <summary>
        /// Each call repeats the lookup; nothing is cached.
        /// </summary>
        public static string Name(this ModelObjects objectId) {
            return objectId.ObjectDefinition().Name;
        }
        public static string FullName(this ModelObjects objectId) {
            return objectId.ObjectDefinition().FullName;
        }
    }
}
