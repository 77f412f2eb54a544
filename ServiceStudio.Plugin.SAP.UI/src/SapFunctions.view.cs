/*
 * Hosts a view for browsing and picking functions grouped in folders. The search result, folder,
 * function, detail and parameter structs shape the data, and a Properties object relays twelve
 * calls from the view to public events of the same names. Seven are queries whose return value
 * comes from the subscriber: folders, search result, a group's functions, selected functions, a
 * function's details and fields, and the number returned by SetFunctionCheck. Without a subscriber
 * they return null arrays, default structs or 0. The other five are actions with no result.
 * NotifySearchResultCompleted is the only member that goes out through ExecutionEngine rather than
 * in through Properties.
 */
using System;
using System.ComponentModel;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.Plugin.SAP;

namespace ServiceStudio.Plugin.SAP.UI
{
  /// <summary>
  /// With no GetSearchResult subscriber the default value has both flags false and functions null.
  /// </summary>
  public struct SearchResult
  {
    public bool isValid { get; set; }

    public bool isPartialList { get; set; }

    public FunctionNode[] functions { get; set; }
  }

  /// <summary>
  /// Contains a DetailNode by value, so a default FunctionNode carries a DetailNode whose strings
  /// and parameter arrays are all null.
  /// </summary>
  public struct FunctionNode
  {
    public string id { get; set; }

    public string BapiName { get; set; }

    public string description { get; set; }

    public string BapiGroup { get; set; }

    public DetailNode details { get; set; }

    public bool isChecked { get; set; }

    public bool isReadonly { get; set; }
  }

  public struct FolderNode
  {
    public string id { get; set; }

    public string parent { get; set; }

    public string name { get; set; }

    public string group { get; set; }

    public string description { get; set; }

    public bool businessObject { get; set; }

    /// <summary>
    /// A struct cannot contain itself directly, but an array field is a reference, so folders can
    /// nest; a default FolderNode has children and functions both null.
    /// </summary>
    public FolderNode[] children { get; set; }

    public FunctionNode[] functions { get; set; }

    public bool isExpanded { get; set; }
  }

  public struct BapiParameter
  {
    public string Name { get; set; }

    public string Type { get; set; }

    public string AbapType { get; set; }

    public string OriginalDataType { get; set; }

    /// <summary>
    /// Sizes are doubles rather than integers; reading them as ints needs an explicit cast, which
    /// drops any fraction.
    /// </summary>
    public double Length { get; set; }

    public double ByteLength { get; set; }

    public double UnicodeByteLength { get; set; }

    public double Decimals { get; set; }

    public string DefaultValue { get; set; }

    public bool Mandatory { get; set; }

    public string Description { get; set; }

    public bool structure { get; set; }

    public bool table { get; set; }

    public FieldInfo[] fields { get; set; }

    public bool isExpanded { get; set; }
  }

  /// <summary>
  /// Wraps exactly one BapiParameter, so code reading a parameter list goes through
  /// p.BapiParameter.Name and the like.
  /// </summary>
  public struct SapParameter
  {
    public BapiParameter BapiParameter { get; set; }
  }

  public struct DetailNode
  {
    public string BapiName { get; set; }

    public SapParameter[] ImportParameters { get; set; }

    public SapParameter[] ExportParameters { get; set; }

    public SapParameter[] ChangingParameters { get; set; }

    public SapParameter[] TableParameters { get; set; }

    public string BapiDescription { get; set; }

    public string BapiGroupName { get; set; }
  }

  public struct FieldInfo
  {
    public string Name { get; set; }

    public string Type { get; set; }

    public string AbapType { get; set; }

    public string OriginalDataType { get; set; }

    public double Length { get; set; }

    public double ByteLength { get; set; }

    public double UnicodeByteLength { get; set; }

    public double Decimals { get; set; }

    public string Description { get; set; }
  }

  public struct SapFunctionsViewState
  {
    public bool isLoading { get; set; }

    public bool isFirstSearch { get; set; }

    public bool showSelectedOnly { get; set; }

    public string search { get; set; }

    public FunctionNode highlightedFunction { get; set; }

    public FolderNode[] folders { get; set; }

    public FolderNode[] rootFolders { get; set; }

    public FunctionNode[] queriedFunctions { get; set; }

    /// <summary>
    /// Count held as a double, the same type that SetFunctionCheck returns.
    /// </summary>
    public double selectedCount { get; set; }

    public bool showLoadAll { get; set; }
  }

  public class SapFunctionsView : ViewHost, ISapFunctionsView
  {
    internal interface IProperties
    {
      FolderNode[] GetFolders();

      SearchResult GetSearchResult();

      FunctionNode[] GetFunctions(string groupName);

      FunctionNode[] GetSelectedFunctions();

      DetailNode GetDetails(string bapiName);

      FieldInfo[] GetFields(string bapiName);

      double SetFunctionCheck(string bapiName, bool isChecked);

      void DoSearch(string query, bool loadAll);

      void ContinueClicked();

      void CancelClicked();

      void HelpClicked();

      void SendTelemetryEvent(string eventName, TelemetryEventParameters[] telemetryParameters);
    }

    private class Properties : IProperties
    {
      protected SapFunctionsView Owner { get; }
      public Properties(SapFunctionsView owner)
      {
        Owner = owner;
      }

      public FolderNode[] GetFolders()
      {
        // Every query relay follows this shape: it reads the event at call time and, with no
        // subscriber, returns null for arrays, default for structs and 0 for SetFunctionCheck, so
        // callers get those values instead of an error.
        return Owner.GetFolders != null ? Owner.GetFolders.Invoke() : null;
      }

      public SearchResult GetSearchResult()
      {
        return Owner.GetSearchResult != null ? Owner.GetSearchResult.Invoke() : default;
      }

      public FunctionNode[] GetFunctions(string groupName)
      {
        return Owner.GetFunctions != null ? Owner.GetFunctions.Invoke(groupName) : null;
      }

      public FunctionNode[] GetSelectedFunctions()
      {
        return Owner.GetSelectedFunctions != null ? Owner.GetSelectedFunctions.Invoke() : null;
      }

      public DetailNode GetDetails(string bapiName)
      {
        return Owner.GetDetails != null ? Owner.GetDetails.Invoke(bapiName) : default;
      }

      public FieldInfo[] GetFields(string bapiName)
      {
        return Owner.GetFields != null ? Owner.GetFields.Invoke(bapiName) : null;
      }

      public double SetFunctionCheck(string bapiName, bool isChecked)
      {
        // The default for double is 0, so having no subscriber looks the same as a handler that
        // returns 0.
        return Owner.SetFunctionCheck != null ? Owner.SetFunctionCheck.Invoke(bapiName, isChecked) : default;
      }

      /// <summary>
      /// Returns nothing, so this call carries no search results back; query and loadAll go to the
      /// subscriber unchanged.
      /// </summary>
      public void DoSearch(string query, bool loadAll)
      {
        if (Owner.DoSearch != null)
        {
          Owner.DoSearch.Invoke(query, loadAll);
        }
      }

      public void ContinueClicked()
      {
        if (Owner.ContinueClicked != null)
        {
          Owner.ContinueClicked.Invoke();
        }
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

    public event SapFunctionsViewGetFoldersEventHandler GetFolders;

    public event SapFunctionsViewGetSearchResultEventHandler GetSearchResult;

    public event SapFunctionsViewGetFunctionsEventHandler GetFunctions;

    public event SapFunctionsViewGetSelectedFunctionsEventHandler GetSelectedFunctions;

    public event SapFunctionsViewGetDetailsEventHandler GetDetails;

    public event SapFunctionsViewGetFieldsEventHandler GetFields;

    public event SapFunctionsViewSetFunctionCheckEventHandler SetFunctionCheck;

    public event SapFunctionsViewDoSearchEventHandler DoSearch;

    public event SapFunctionsViewContinueClickedEventHandler ContinueClicked;

    public event SapFunctionsViewCancelClickedEventHandler CancelClicked;

    public event SapFunctionsViewHelpClickedEventHandler HelpClicked;

    public event SapFunctionsViewSendTelemetryEventEventHandler SendTelemetryEvent;

    public bool IsUpdate { get; set; }

    /// <summary>
    /// Calls ExecutionEngine.ExecuteMethod with this view and the camelCase name
    /// notifySearchResultCompleted; it passes no data and, unlike the relays, it is called by the
    /// host rather than reached through Properties.
    /// </summary>
    public void NotifySearchResultCompleted()
    {
      ExecutionEngine.ExecuteMethod(this, "notifySearchResultCompleted");
    }

    protected override string MainJsSource { get { return "/ServiceStudio.Plugin.SAP.UI/Generated/SapFunctions.view.js"; } }
    protected override string NativeObjectName { get { return "SapFunctionsView"; } }
    protected override string ModuleName { get { return "SapFunctions.view"; } }

    protected override object CreateNativeObject()
    {
      return new Properties(this);
    }

    /// <summary>
    /// The twelve names are the camelCase forms of the IProperties methods in declaration order;
    /// keep the two lists aligned when adding or renaming a relay.
    /// </summary>
    protected override string[] Events
    {
      get
      {
        return new string[]
        {
          "getFolders",
          "getSearchResult",
          "getFunctions",
          "getSelectedFunctions",
          "getDetails",
          "getFields",
          "setFunctionCheck",
          "doSearch",
          "continueClicked",
          "cancelClicked",
          "helpClicked",
          "sendTelemetryEvent"
        };
      }
    }

    /// <summary>
    /// Only IsUpdate is published here; the data structs above travel as return values of the query
    /// relays instead.
    /// </summary>
    protected override System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues
    {
      get
      {
        return new System.Collections.Generic.KeyValuePair<string, object>[]
        {
          new System.Collections.Generic.KeyValuePair<string, object>("isUpdate", IsUpdate)
        };
      }
    }
  }
}
