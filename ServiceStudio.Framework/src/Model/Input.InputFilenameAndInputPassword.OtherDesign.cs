// Left out of the build (see ServiceStudio.Framework.csproj): a constructor of
// WebWidgets.InputFilename.InputFilenameScopeEntry (Input.InputFilenameAndInputPassword.cs) written for another design of the scope entries,
// taking the owner and a Context (declared nowhere); the built constructor (parent entry, context object, owner)
// is in inputfilename.auto.cs. Moved here unchanged.
namespace ServiceStudio.Model
{
  public static partial class WebWidgets
  {
  public sealed partial class InputFilename
  {
    private partial class InputFilenameScopeEntry
    {
      public InputFilenameScopeEntry(InputFilename owner, Context context) : base(owner, context) { }
    }
  }
  }
}
