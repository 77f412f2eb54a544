// Left out of the build (see ServiceStudio.Framework's csproj): members of IObjectWithMetadata cut from the built IObject.BaseObjectInterfaces.cs, of another
// generator design. AddMetadata returns a ChildMetadataWrapper, which exists nowhere; ChildFeatureMetadata and
// IsMetadataApplicable gate metadata by a model feature taken from an AbstractInternalModelKind, which exists nowhere.
// Nothing calls any of the three and no class of the built design implements them: built objects add metadata as
// IParent<AbstractMetadata> children, and ModelExtensions.CreateMissingMetadata works on Metadata alone.
namespace ServiceStudio.Model.Interfaces {
    public partial interface IObjectWithMetadata {
        /*
         * There are implementors of this interface that are also IObjectWithObjectKind objects.
         * If an object implements both IObjectWithMetadata and IObjectWithObjectKind but not IObjectWithInternalModel,
         * then both the ChildFeatureMetadata and AbstractObjectFeatureMetadata will not be null.
         * On the other hand, if it implements all three interfaces, the ChildFeatureMetadata should be null,
         * and the AbstractObjectFeatureMetadata should be retrieved from the AbstractInternalModelKind.
         */
        global::BridaNia.MetaModel.ModelFeatures.ModelFeature? ChildFeatureMetadata {
            get;
        }

        ChildMetadataWrapper AddMetadata(AbstractMetadata metadata);

        bool IsMetadataApplicable(AbstractMetadata metadata);
    }
}
