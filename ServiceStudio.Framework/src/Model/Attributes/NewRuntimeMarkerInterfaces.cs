// Marker interface that the base list of NewRuntime.ReferenceWebFlow (Model/NewRuntime/ReferenceWebFlow.GeneratedCode.cs)
// names and that is declared nowhere else; no code in this project reads it for members or tests for it.
namespace ServiceStudio.Model.NewRuntime
{
    public interface INRReferenceWebFlow { }
}
