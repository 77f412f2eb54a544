/*
 * Holds one integer help identifier as a compile-time constant.
 */
namespace ServiceStudio.Plugin.SAP.UI
{
  public class HelpIds
  {
    public const int RefreshRestMethodsHelpId = 30398;
  }
}
