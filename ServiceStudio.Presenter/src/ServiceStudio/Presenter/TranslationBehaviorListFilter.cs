/*
 * Filters for a translation behavior list; ShowAll is the default value 0.
 */
namespace ServiceStudio.Presenter
{
    public enum TranslationBehaviorListFilter
    {
        ShowAll,
        ShowTranslate,
        ShowDontTranslate,
        ShowUndefined
    }
}
