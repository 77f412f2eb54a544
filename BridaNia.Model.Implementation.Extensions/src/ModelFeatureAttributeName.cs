/*
 * Holds the XML attribute names for model features, so the serializer reads and writes each
 * attribute through one shared spelling.
 */
namespace BridaNia.Model.Implementation.Extensions {
    public class ModelFeatureAttributeName {
        public const string Uuid = "Uuid";
        public const string Id = "Id";
        public const string Name = "Name";
        public const string PredatesContinuousDelivery = "PredatesContinuousDelivery";
        public const string Status = "Status";
        public const string IsServiceStudioOnly = "IsServiceStudioOnly";
        public const string CheckEnvironmentCompatibility = "CheckEnvironmentCompatibility";
    }
}
