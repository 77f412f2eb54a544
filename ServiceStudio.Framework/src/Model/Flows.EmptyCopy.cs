#pragma warning disable 1591 // disable checking for missing xml comments
namespace ServiceStudio.Model {
  public static partial class Flows {
  }
}
#pragma warning restore 1591 // enable checking for missing xml comments
