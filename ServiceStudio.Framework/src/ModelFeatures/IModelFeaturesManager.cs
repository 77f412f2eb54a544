using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Verify;
using ServiceStudio.Serialization;
using ServiceStudio.ServerCommunications;
using BridaNia.Model.Implementation.Oml;
using System.Collections.Generic;

namespace ServiceStudio.ModelFeatures {
    /// <summary>
    /// Tracks which model features the module uses so they can be checked against the connected
    /// environment.
    /// </summary>
    internal interface IModelFeaturesManager {


        /// <summary>
        /// Retrieves all the usages in the model.
        /// </summary>
        IEnumerable<ModelFeatureUsage> AllUsages { get; }

        /// <summary>
        /// Returns a distinct list of all the used <codeonly>ModelFeature</codeonly> in the model.
        /// </summary>
        IEnumerable<ModelFeature> GetAllModelFeaturesUsages();

        /// <summary>
        /// Retrieves a list of usages for a specified model feature.
        /// This can be used for debugging or any other intent where its intereting to know where a certain feature is being used
        /// </summary>
        IEnumerable<ModelFeatureUsage> GetUsages(ModelFeature feature);

        /// <summary>
        /// Returns a list of <codeonly>VerifyMessage</codeonly> for all incompatibilities between the 
        /// ModelFeatures used in the current version of the application and those defined on the environment.
        /// This implies there is a connection to the environment (and that this call would return an empty enumeration otherwise).
        /// </summary>
        IEnumerable<VerifyMessage> GetModelFeaturesVerifyMessages(IServerCommunicationsProvider serverCommunications);

        /// <summary>
        /// Load and Save use the XML format; Store writes the usages into the OML header.
        /// </summary>
        void Load(IXmlDeserializer loader);

        void Save(IXmlSerializer saver);

        /// <summary>
        /// Writes the feature usages into the given header.
        /// </summary>
        void Store(OmlHeader header);

        /// <summary>
        /// Updates the usages recorded for obj after it changed; ClearUsages drops them (obj left
        /// the model).
        /// </summary>
        void RecalculateUsages(ServiceStudio.Model.AbstractObject obj);

        void ClearUsages(ServiceStudio.Model.AbstractObject obj);
    }
}
