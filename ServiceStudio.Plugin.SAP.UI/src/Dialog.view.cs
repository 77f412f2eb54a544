/*
 * Backs a dialog view whose script module path, object name and module name are fixed by the three
 * string overrides. It publishes a title, message, icon, two button labels and a don't-show-again
 * flag as named values. CreateNativeObject supplies a Properties object whose four methods relay
 * help, primary button, secondary button and don't-show-again actions to the matching public
 * events. Each relay checks for a subscriber first, so an action with no handler is dropped. The
 * Events strings are the camelCase forms of those four method names, in the same order.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.Plugin.SAP;

namespace ServiceStudio.Plugin.SAP.UI
{
  /// <summary>
  /// Holds the message text and the visibility and checked state of the don't-show-again option; as
  /// a struct it is copied on every assignment.
  /// </summary>
  public struct DialogViewState
  {
    public string message { get; set; }

    public bool dontShowAgainVisible { get; set; }

    public bool dontShowAgainChecked { get; set; }
  }

  public class DialogView : ViewHost, IDialogView
  {
    internal interface IProperties
    {
      void HelpClicked();

      void PrimaryButtonHandler();

      void SecondaryButtonHandler();

      void DontShowAgainHandler(bool value);
    }

    /// <summary>
    /// Keeps only a reference to the owning view and reads the owner's event at call time, so a
    /// handler added after the object was created is still reached.
    /// </summary>
    private class Properties : IProperties
    {
      protected DialogView Owner { get; }
      public Properties(DialogView owner)
      {
        Owner = owner;
      }

      public void HelpClicked()
      {
        if (Owner.HelpClicked != null)
        {
          Owner.HelpClicked.Invoke();
        }
      }

      public void PrimaryButtonHandler()
      {
        if (Owner.PrimaryButtonHandler != null)
        {
          Owner.PrimaryButtonHandler.Invoke();
        }
      }

      public void SecondaryButtonHandler()
      {
        if (Owner.SecondaryButtonHandler != null)
        {
          Owner.SecondaryButtonHandler.Invoke();
        }
      }

      /// <summary>
      /// Passes the checked state through unchanged; with no subscriber the value is lost.
      /// </summary>
      public void DontShowAgainHandler(bool value)
      {
        if (Owner.DontShowAgainHandler != null)
        {
          Owner.DontShowAgainHandler.Invoke(value);
        }
      }
    }

    public event DialogViewHelpClickedEventHandler HelpClicked;

    public event DialogViewPrimaryButtonHandlerEventHandler PrimaryButtonHandler;

    public event DialogViewSecondaryButtonHandlerEventHandler SecondaryButtonHandler;

    public event DialogViewDontShowAgainHandlerEventHandler DontShowAgainHandler;

    public string Title { get; set; }

    public string Message { get; set; }

    public string Icon { get; set; }

    public string PrimaryButtonLabel { get; set; }

    public string SecondaryButtonLabel { get; set; }

    public bool DontShowAgainVisible { get; set; }

    protected override string MainJsSource { get { return "/ServiceStudio.Plugin.SAP.UI/Generated/Dialog.view.js"; } }
    protected override string NativeObjectName { get { return "DialogView"; } }
    protected override string ModuleName { get { return "Dialog.view"; } }

    protected override object CreateNativeObject()
    {
      return new Properties(this);
    }

    protected override string[] Events
    {
      get
      {
        return new string[]
        {
          "helpClicked",
          "primaryButtonHandler",
          "secondaryButtonHandler",
          "dontShowAgainHandler"
        };
      }
    }

    /// <summary>
    /// Rebuilt on each read from the current property values; each key is the camelCase form of its
    /// property name, and the bool DontShowAgainVisible is boxed into the object slot.
    /// </summary>
    protected override System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues
    {
      get
      {
        return new System.Collections.Generic.KeyValuePair<string, object>[]
        {
          new System.Collections.Generic.KeyValuePair<string, object>("title", Title),
          new System.Collections.Generic.KeyValuePair<string, object>("message", Message),
          new System.Collections.Generic.KeyValuePair<string, object>("icon", Icon),
          new System.Collections.Generic.KeyValuePair<string, object>("primaryButtonLabel", PrimaryButtonLabel),
          new System.Collections.Generic.KeyValuePair<string, object>("secondaryButtonLabel", SecondaryButtonLabel),
          new System.Collections.Generic.KeyValuePair<string, object>("dontShowAgainVisible", DontShowAgainVisible)
        };
      }
    }
  }
}
