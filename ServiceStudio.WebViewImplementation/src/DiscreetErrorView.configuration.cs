/*
 * Fixed dialog settings for the discreet error view: 345 wide and 40 high, with no title bar and
 * with transparency allowed. These values override the base DialogConfiguration.
 */
namespace ServiceStudio.WebViewImplementation
{
  using global::ReactViewControl;
  using global::ServiceStudio.WebViewImplementation.Framework;

  internal class DiscreetErrorViewDialogConfiguration : DialogConfiguration
  {
    public override int Width
    {
      get { return 345; }
    }

    public override int Height
    {
      get { return 40; }
    }

    public override bool ShowTitleBar
    {
      get { return false; }
    }

    public override bool AllowsTransparency
    {
      get { return true; }
    }
  } //class DiscreetErrorViewDialogConfiguration
} //namespace ServiceStudio.WebViewImplementation
