/*
 * Presenter configuration with one init-only flag for whether compound data types can be edited.
 */
using ServiceStudio.Presenter;

internal interface IDataTypeEditionConfiguration : IPresenterConfiguration
{
    bool SupportsCompoundDataTypeEdition { get; init; }
}
