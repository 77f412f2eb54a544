/*
 * Reads and writes a model feature as an XML element. Load builds a meta-model feature from the
 * Uuid, Id, Name and PredatesContinuousDelivery attributes. The remaining constructor values are
 * fixed, with Enabled as the status. Save writes a ModelFeature child element with only Id, Name
 * and the delivery flag.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;

namespace BridaNia.Model.Implementation.Extensions {
    public class ModelFeatureSerializer : IXmlSerializable {
        public BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature { get; private set; }

        public static ModelFeatureSerializer Load(XElement element) {
            Guid guid;
            // A missing or malformed Uuid does not throw: TryParse leaves the guid at its default
            // value.
            Guid.TryParse(element.GetAttribute(ModelFeatureAttributeName.Uuid), out guid);
            var id = element.GetAttribute(ModelFeatureAttributeName.Id);
            var name = element.GetAttribute(ModelFeatureAttributeName.Name);
            // Unlike the uuid, the delivery flag is parsed strictly, and any text other than "Yes"
            // or "No" throws an ArgumentException that names the attribute.
            var predatesContinuousDelivery = ParseBoolean(element.GetAttribute(ModelFeatureAttributeName.PredatesContinuousDelivery), 
                                                         ModelFeatureAttributeName.PredatesContinuousDelivery);

            return new ModelFeatureSerializer(new BridaNia.MetaModel.ModelFeatures.ModelFeature(id, 
                                                                                        name, 
                                                                                        predatesContinuousDelivery, 
                                                                                        MetaModel.ModelFeatures.ModelFeatureStatus.Enabled, 
                                                                                        false, 
                                                                                        true, 
                                                                                        false, 
                                                                                        guid));
        }

        /// <summary>
        /// Example: "Yes" gives true and "No" gives false, but "yes" throws because the switch
        /// compares case-sensitively.
        /// </summary>
        private static bool ParseBoolean(string value, string attribute) {
            switch (value) {
                case "Yes":
                    return true;
                case "No":
                    return false;
                default:
                    throw new ArgumentException(attribute + " attribute can not be deserialized from value: " + value);
            }
        }

        public void Save(XElement parentElement) {
            var element = parentElement.AddElement("ModelFeature");
            element.CreateAttribute(ModelFeatureAttributeName.Id, ModelFeature.Id);
            element.CreateAttribute(ModelFeatureAttributeName.Name, ModelFeature.Name);
            // Uuid is not written here, so loading this element back leaves the guid at its
            // default value.
            element.CreateAttribute(ModelFeatureAttributeName.PredatesContinuousDelivery, ModelFeature.PredatesContinuousDelivery);
        }

        public ModelFeatureSerializer(BridaNia.MetaModel.ModelFeatures.ModelFeature modelFeature) {
            ModelFeature = modelFeature;
        }
    }
}
