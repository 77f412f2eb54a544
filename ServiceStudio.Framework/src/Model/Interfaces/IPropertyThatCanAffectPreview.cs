/*
 * Internal flag telling whether a property affects the preview.
 */
namespace ServiceStudio.Model.Interfaces
{
    internal interface IPropertyThatCanAffectPreview
    {
        bool AffectsPreview { get; }
    }
}
