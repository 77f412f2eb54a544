/*
 * Hosts a connection form view: it publishes an update flag and a SapConnectionInfo record as
 * named values, and its Properties object relays continue, cancel, help and telemetry calls to the
 * view's public events. Continue is the only relay that returns a value, a bool taken from the
 * subscriber, and it falls back to false when nothing is subscribed. The Events list names the
 * four relays in camelCase, in interface order.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.Plugin.SAP;

namespace ServiceStudio.Plugin.SAP.UI
{
  /// <summary>
  /// One telemetry parameter name with its string values; arrays of these pass unchanged from
  /// SendTelemetryEvent to the subscriber.
  /// </summary>
  public struct TelemetryEventParameters
  {
    public string parameter { get; set; }

    public string[] info { get; set; }
  }

  /// <summary>
  /// Plain set of connection fields, the password included as a string; because it is a struct,
  /// each read of ConnectionInfo yields a copy.
  /// </summary>
  public struct SapConnectionInfo
  {
    public string route { get; set; }

    public string application { get; set; }

    public string instance { get; set; }

    public string system { get; set; }

    public string username { get; set; }

    public string password { get; set; }

    public string language { get; set; }

    public string client { get; set; }
  }

  public struct SapConnectionViewState
  {
    public bool hasSubmitted { get; set; }

    public bool showInvalidMessageForRoute { get; set; }

    public bool showRequiredMessageForApplication { get; set; }

    public bool showRequiredMessageForInstance { get; set; }

    public bool showRequiredMessageForUsername { get; set; }

    public bool showRequiredMessageForPassword { get; set; }

    public bool showRequiredMessageForClient { get; set; }
  }

  public class SapConnectionView : ViewHost, ISapConnectionView
  {
    internal interface IProperties
    {
      bool ContinueClicked(SapConnectionInfo connectionInfo);

      void CancelClicked();

      void HelpClicked();

      void SendTelemetryEvent(string eventName, TelemetryEventParameters[] telemetryParameters);
    }

    private class Properties : IProperties
    {
      protected SapConnectionView Owner { get; }
      public Properties(SapConnectionView owner)
      {
        Owner = owner;
      }

      public bool ContinueClicked(SapConnectionInfo connectionInfo)
      {
        // A multicast delegate returns only the last handler's result, so with several subscribers
        // the earlier results are discarded; with no subscriber the result is false.
        return Owner.ContinueClicked != null ? Owner.ContinueClicked.Invoke(connectionInfo) : false;
      }

      public void CancelClicked()
      {
        if (Owner.CancelClicked != null)
        {
          Owner.CancelClicked.Invoke();
        }
      }

      public void HelpClicked()
      {
        if (Owner.HelpClicked != null)
        {
          Owner.HelpClicked.Invoke();
        }
      }

      public void SendTelemetryEvent(string eventName, TelemetryEventParameters[] telemetryParameters)
      {
        if (Owner.SendTelemetryEvent != null)
        {
          Owner.SendTelemetryEvent.Invoke(eventName, telemetryParameters);
        }
      }
    }

    public event SapConnectionViewContinueClickedEventHandler ContinueClicked;

    public event SapConnectionViewCancelClickedEventHandler CancelClicked;

    public event SapConnectionViewHelpClickedEventHandler HelpClicked;

    public event SapConnectionViewSendTelemetryEventEventHandler SendTelemetryEvent;

    public bool IsUpdate { get; set; }

    /// <summary>
    /// Because the type is a struct, changing one field means reading the whole value, editing the
    /// copy and assigning it back; assigning to ConnectionInfo.route directly does not compile.
    /// </summary>
    public SapConnectionInfo ConnectionInfo { get; set; }

    protected override string MainJsSource { get { return "/ServiceStudio.Plugin.SAP.UI/Generated/SapConnection.view.js"; } }
    protected override string NativeObjectName { get { return "SapConnectionView"; } }
    protected override string ModuleName { get { return "SapConnection.view"; } }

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
          "continueClicked",
          "cancelClicked",
          "helpClicked",
          "sendTelemetryEvent"
        };
      }
    }

    /// <summary>
    /// Built anew on each read, pairing isUpdate and connectionInfo with their current values; the
    /// struct is boxed as a copy, so later edits to the property do not show up in an array already
    /// returned.
    /// </summary>
    protected override System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues
    {
      get
      {
        return new System.Collections.Generic.KeyValuePair<string, object>[]
        {
          new System.Collections.Generic.KeyValuePair<string, object>("isUpdate", IsUpdate),
          new System.Collections.Generic.KeyValuePair<string, object>("connectionInfo", ConnectionInfo)
        };
      }
    }
  }
}
