using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Identifies property descriptors referring to a value that can be translated.
    /// </summary>
    public interface ITranslatablePropertyDescriptor
    {
        /// <summary>
        /// Translation behaviour applied when the value has no explicit setting.
        /// </summary>
        TranslationBehavior DefaultTranslationBehavior { get; }
    }
}
