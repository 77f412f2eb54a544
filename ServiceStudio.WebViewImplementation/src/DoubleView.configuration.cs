/*
 * Dialog configuration for the double view. It overrides nothing, so every setting comes from
 * DialogConfiguration.
 */
namespace ServiceStudio.WebViewImplementation
{
  using global::ReactViewControl;
  using global::ServiceStudio.WebViewImplementation.Framework;

  internal class DoubleViewDialogConfiguration : DialogConfiguration
  {
  } //class DoubleViewDialogConfiguration
} //namespace ServiceStudio.WebViewImplementation
