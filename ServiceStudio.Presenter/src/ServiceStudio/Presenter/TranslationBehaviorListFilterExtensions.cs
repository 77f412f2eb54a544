using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Presenter.TranslationsEditor;

namespace ServiceStudio.Presenter
{
    public static class TranslationBehaviorListFilterExtensions
    {
        /// <summary>
        /// ShowAll has no behavior to name and gives an empty string; any value not mapped by
        /// ToTranslationBehavior throws from that call.
        /// </summary>
        public static string DisplayName(this TranslationBehaviorListFilter value)
        {
            switch (value)
            {
                case TranslationBehaviorListFilter.ShowAll:
                    return string.Empty;
                default:
                    return TranslationsHelper.GetDisplayName(value.ToTranslationBehavior().Value);
            }
        }

        /// <summary>
        /// Casts TranslationBehaviorListFilter type to TranslationBehavior
        ///
        /// We use this extension method because TranslationBehaviorListFilter has one more
        /// enumeration - ShowAll - that allows us to display all values and not to apply a filter.
        /// </summary>
        /// <param name="value">Value to cast in the context of this function</param>
        public static TranslationBehavior? ToTranslationBehavior(this TranslationBehaviorListFilter value)
        {
            switch (value)
            {
                case TranslationBehaviorListFilter.ShowAll:
                    return null;
                case TranslationBehaviorListFilter.ShowDontTranslate:
                    return TranslationBehavior.DontTranslate;
                case TranslationBehaviorListFilter.ShowTranslate:
                    return TranslationBehavior.Translate;
                case TranslationBehaviorListFilter.ShowUndefined:
                    return TranslationBehavior.Undefined;
                default:
                    // New filter values must get a case here, or both this method and DisplayName
                    // throw for them.
                    throw new System.InvalidOperationException("Cannot cast " + value.ToString());
            }
        }
    }
}
