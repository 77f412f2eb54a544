/*
 * Records a session variable's name, its disposition and whether it is structured. Init accessors
 * fix these values once object initialization ends.
 */
namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
  internal sealed class SessionVariableClassification
  {
    public string VariableName { get; init; }

    public SessionVariableDisposition Disposition { get; init; }

    public bool IsStructured { get; init; }
  }
}
