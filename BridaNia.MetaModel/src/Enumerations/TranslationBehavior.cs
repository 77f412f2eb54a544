/*
 * Lists translation behaviours, whose display names come from
 * TranslationBehaviorExtensions.DisplayName through the DisplayNameMethod attribute.
 */
namespace BridaNia.MetaModel.Enumerations
{
    using BridaNia.FrameworkExtensions;

    [DisplayNameMethod(typeof(TranslationBehaviorExtensions), nameof(TranslationBehaviorExtensions.DisplayName))]
    public enum TranslationBehavior
    {
        /// <summary>
        /// Undefined has the value 0, so it is what an unset TranslationBehavior field holds.
        /// </summary>
        Undefined,
        Translate,
        DontTranslate,
        // chosen: the tree holds no value for this
        AutomaticTranslation,
        Extensible,
        Fixed,
        Mandatory,
        NotApplicable,
        NotDefined,
        NotUsed,
        Optional,
        ToDefine
    }
}
