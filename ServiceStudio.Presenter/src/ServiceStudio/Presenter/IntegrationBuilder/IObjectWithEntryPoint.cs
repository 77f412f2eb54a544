/*
 * Internal contract for objects with a settable name and an optional entry point.
 */
namespace ServiceStudio.Presenter.IntegrationBuilder
{
    internal interface IObjectWithEntryPoint
    {
        string Name { get; set; }
        string? EntryPoint { get; set; }
    }
}
