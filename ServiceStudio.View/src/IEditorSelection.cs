/*
 * Declares a selection as a settable start and length.
 */
namespace ServiceStudio.View
{
    public interface IEditorSelection
    {
        int Start { get; set; }
        int Length { get; set; }
    }
}
