using BridaNia.Model;
using ServiceStudio.PluginAPI.Templates;

namespace ServiceStudio.PluginAPI.SampleBlocks {
#region Plugin class

    ///<summary>Discoverable unit that validates tutorial template bundles.</summary>
    public abstract class TutorialTemplateValidateProvider : IDiscoverable {

        /// <summary>
        /// This method makes the validation when exporting a tutorial bundle
        /// </summary>
        /// <param name="espace">espace to be validated</param>
        /// <returns>Validation result</returns>
        public abstract ValidationResult ValidateTemplateBundle(IESpace espace);

        /// <summary>
        /// This method indicates whether a given espace is a valid tutorial
        /// </summary>
        /// <param name="espace">espace to verify</param>
        /// <returns>true if it is an espace with tutorial </returns>
        public abstract bool IsTutorialTemplate(IESpace espace);

        /// <summary>
        /// Constructor to register the validator
        /// </summary>
        public TutorialTemplateValidateProvider() {
            // Registers the validator when it is constructed, so each instance is registered
            // separately.
            PluginProvider.RegisterTutorialTemplateValidateProvider(this);
        }

    }

    ///<summary>Base class for concree validation providers. This adds singleton style access to concree instances.
    ///</summary>
    ///<typeparam name="ConcreteType">Concrete validation provider type extending this class.</typeparam>
    ///<see cref="TutorialTemplateValidateProvider"/>
    public abstract class TutorialTemplateValidateProvider<ConcreteType> : TutorialTemplateValidateProvider where ConcreteType : TutorialTemplateValidateProvider<ConcreteType>, new() {

        /// <summary>Singleton instance of the provider.</summary>
        public static readonly ConcreteType Instance = new ConcreteType();
    }

#endregion

}
