/*
 * Describes the callback action flows that hang off a consumed REST client and creates, deletes,
 * validates and orders them. Static CreateOrReuse factories look up an existing flow by its
 * CallbackType value, or a callback structure by name prefix, and build one only when none is
 * found. The HTTPRequest and HTTPResponse structures they build share the HTTPHeader structure.
 * Deleting a flow first clears the client's OnBeforeRequest/OnAfterResponse references to it, then
 * removes callback structures that no other structure or flow still uses, recursing into nested
 * structures. The nested CallbackReferenceProperty lists existing flows for those client
 * properties and offers entries that create the missing ones on selection.
 */
#nullable enable annotations

using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.Utils;
using ModelFeature = BridaNia.MetaModel.ModelFeatures.ModelFeature;

namespace ServiceStudio.Plugin.REST;

/// <summary>
/// Descriptor whose parent is always the REST client, so every method here casts GetParent() to
/// ICustomClient; new instances come from the CreateOrReuse factories, reached through
/// CreateCallbackAction.
/// </summary>
[CustomServiceStudioObject(DisplayName = "REST API Callback", Description = "Action used to customize the request/response of a consumed REST API method call. There are four available action flows for implementing these customizations: OnBeforeRequest, OnAfterResponse, OnBeforeRequestAdvanced or OnAfterResponseAdvanced (defined in the consumed REST API element).", HasAddCommand = false, Icon = "Callback.ico")]
[CustomObject("{35085534-D0F6-4E8A-9193-7030E9A8BA66}")]
internal sealed class RestCallbackActionFlowDescriptor : CustomCallbackFlowDescriptor<RestCallbackActionFlowDescriptor, RestClientDescriptor>
{
  /// <summary>
  /// Identifies which of the four callback roles a flow plays; lookups such as GetCallbackFlow
  /// match on this value, not on the flow name, so a renamed flow is still found. Unknown is the
  /// default, and supportsValue accepts every value.
  /// </summary>
  public static readonly EnumProperty<CallbackType> CallbackTypeProperty = new( "CallbackType",
                                                                           "Callback Type",
                                                                           CallbackType.Unknown,
                                                                           "",
                                                                           "",
                                                                           isReadOnly: true,
                                                                           isDependent: false,
                                                                           predefinedValues: new EnumProperty<CallbackType>.Values
                                                                           {
                                                                             { CallbackType.Unknown, nameof(CallbackType.Unknown) },
                                                                             { CallbackType.OnBeforeRequest, nameof(CallbackType.OnBeforeRequest) },
                                                                             { CallbackType.OnBeforeRequestAdvanced, nameof(CallbackType.OnBeforeRequestAdvanced) },
                                                                             { CallbackType.OnAfterResponse, nameof(CallbackType.OnAfterResponse) },
                                                                             { CallbackType.OnAfterResponseAdvanced, nameof(CallbackType.OnAfterResponseAdvanced) }
                                                                           },
                                                                           supportsValue: (_, _) => true);

  /// <summary>
  /// True when another callback structure has an attribute typed with this structure (directly or
  /// through GetSelfOrElementStructure), or a callback flow other than objectToIgnoreUsage has such
  /// an input or output parameter. Only structures with the RestCallbackStructureDescriptor count
  /// as users.
  /// </summary>
  private bool IsUsedStructure(ICustomStructure structure, ICustomObject? objectToIgnoreUsage)
  {
    // The structure's parent is assumed to be the client; a different parent makes this cast throw
    // InvalidCastException.
    ICustomClient customClient = (ICustomClient)structure.GetParent();

    // The structure itself is skipped so its own attributes never mark it as used.
    foreach (ICustomStructure otherStructure in customClient.Structures.Where(s => s.GetCustomObjectDescriptor() == CustomObjectDescriptor<RestCallbackStructureDescriptor>.Instance && s != structure))
    {
      if (otherStructure.Attributes.Any(attr => attr.Type.GetSelfOrElementStructure() == structure))
      {
        return true;
      }
    }

    // objectToIgnoreUsage lets OnBeforeDelete exclude the flow being deleted, whose parameters
    // still reference the structures at that point.
    foreach (ICustomActionFlow flow in customClient.CallbackFlows.Where(c => c != objectToIgnoreUsage))
    {
      // A flow counts as a user if either side references the structure; e.g. OnBeforeRequest uses
      // HTTPRequest both as input and output.
      if (!flow.InputParameters.Any(inp => inp.Type.GetSelfOrElementStructure() == structure) &&
          !flow.OutputParameters.Any(inp => inp.Type.GetSelfOrElementStructure() == structure))
      {
        continue;
      }

      return true;
    }

    return false;
  }

  /// <summary>
  /// Removes a structure and, depth first, every structure it referenced that becomes unused as a
  /// result.
  /// </summary>
  private void DeleteStructure(ICustomStructure structure)
  {
    // Multipart structures are handed to their own helper, which decides whether to delete them,
    // and their attributes are not walked here.
    if (structure.GetCustomObjectDescriptor() is RestMultipartStructureDescriptor)
    {
      RestMultipartStructureHelper.DeleteMultipartStructureIfNotUsed(structure);

      // Done
      return;
    }

    // Only attributes whose type resolves to a structure (record or list element) lead to
    // recursion; scalar attributes are left as they are.
    foreach (ICustomStructureAttribute attribute in structure.Attributes)
    {
      if (attribute.Type.GetSelfOrElementStructure() is ICustomStructure attrStructure)
      {
        // The reference is cleared before the usage check because this structure is still a
        // callback structure and its attribute would otherwise keep attrStructure counted as used.
        // E.g. deleting HTTPRequest clears Headers, then HTTPHeader is deleted only if
        // HTTPResponse no longer lists it.
        attribute.SetType(TypeKind.Void);

        // Passing null means no flow is ignored: any remaining flow parameter keeps the nested
        // structure alive.
        if (!IsUsedStructure(attrStructure, null))
        {
          DeleteStructure(attrStructure);
        }
      }
    }

    // The structure is deleted last, after its nested structures have been dealt with.
    structure.Delete();
  }

  /// <summary>
  /// Runs before the flow is removed, so its parameters still exist and must be excluded explicitly
  /// when deciding which structures become unused.
  /// </summary>
  public override void OnBeforeDelete(ICustomObject obj)
  {
    ICustomClient prop = (ICustomClient)obj.GetParent();

    // The unused set is computed and materialised with ToArray before any deletion, so deletes do
    // not alter the sequence being evaluated and usage is judged on the model as it was.
    ICustomStructure[] unusedStructures = prop.Structures.Where(structure => structure.GetCustomObjectDescriptor() == CustomObjectDescriptor<RestCallbackStructureDescriptor>.Instance && !IsUsedStructure(structure, obj)).ToArray();

    // Only the two client callback properties are checked; a client reference that points to this
    // flow is reset to null so it does not dangle.
    if (obj == RestClientDescriptor.OnBeforeRequestCallbackProperty.GetValue(prop))
    {
      RestClientDescriptor.OnBeforeRequestCallbackProperty.SetValue(prop, null);
    }

    if (obj == RestClientDescriptor.OnAfterResponseCallbackProperty.GetValue(prop))
    {
      RestClientDescriptor.OnAfterResponseCallbackProperty.SetValue(prop, null);
    }

    // Each structure left unused by this flow's removal is deleted, along with the nested
    // structures it alone used.
    foreach (ICustomStructure structure in unusedStructures)
    {
      DeleteStructure(structure);
    }
  }

  /// <summary>
  /// Matches by prefix, so "HTTPRequest" also finds a structure whose name continues after that
  /// prefix; the first match in Structures order wins, and null means none exists.
  /// </summary>
  private static ICustomStructure? GetCallbackStructure(ICustomClient customClient, string name)
  {
    return customClient.Structures.FirstOrDefault(str => str.GetCustomObjectDescriptor() == CustomObjectDescriptor<RestCallbackStructureDescriptor>.Instance && str.Name.StartsWith(name));
  }

  /// <summary>
  /// Returns the first flow whose CallbackType equals the requested one, or null.
  /// </summary>
  private static ICustomActionFlow? GetCallbackFlow(ICustomClient customClient, CallbackType callbackType)
  {
    return customClient.CallbackFlows.FirstOrDefault(flow => CallbackTypeProperty.GetValue(flow) == callbackType);
  }

  /// <summary>
  /// recordTypeOwner supplies the element structure when type is List and is null for scalar types.
  /// </summary>
  private static void CreateCallbackStructureAttribute(ICustomStructure structure, string name, TypeKind type, ICustomStructure? recordTypeOwner, string? description = null)
  {
    ICustomStructureAttribute attr = structure.CreateStructureAttribute(name, CustomObjectDescriptor<RestCallbackStructureAttributeDescriptor>.Instance);
    // The description is assigned after the type; null leaves the attribute without one.
    attr.SetType(type, recordTypeOwner);
    attr.Description = description;
  }

  /// <summary>
  /// An existing structure is returned as is; its attributes are not compared with the set below.
  /// </summary>
  public static ICustomStructure CreateOrReuseHTTPRequestStructure(ICustomClient customClient)
  {
    ICustomStructure? requestStructure = GetCallbackStructure(customClient, "HTTPRequest");
    // Creation happens only on a miss, so repeated calls return the same structure.
    if (requestStructure == null)
    {
      requestStructure = customClient.CreateStructure("HTTPRequest", CustomObjectDescriptor<RestCallbackStructureDescriptor>.Instance);
      CreateCallbackStructureAttribute(requestStructure, "BaseURL", TypeKind.Text, null, "The base URL of the REST API.");
      CreateCallbackStructureAttribute(requestStructure, "URLPath", TypeKind.Text, null, "Customized URL for the method.");
      // The nested structure is created or reused while this argument is evaluated, before the
      // attribute that uses it.
      CreateCallbackStructureAttribute(requestStructure, "URLQueryParameters", TypeKind.List, CreateOrReuseQueryParameterStructure(customClient), "List of parameters sent in the query string to the API.");
      CreateCallbackStructureAttribute(requestStructure, "HTTPMethod", TypeKind.Text, null, "HTTP verb used in the request to access this method.");
      CreateCallbackStructureAttribute(requestStructure, "Headers", TypeKind.List, CreateOrReuseHTTPHeaderStructure(customClient), "List of headers sent to the API.");
      // RequestParts is added only when the multipart feature is usable in the client's context,
      // so structures built elsewhere may lack it.
      if (ModelFeatures.MultipartFormat.CanBeUsedInServerAndServiceStudio(PluginProvider.GetContext((BridaNia.Model.IObjectSignature)customClient)))
      {
        CreateCallbackStructureAttribute(requestStructure, "RequestParts", TypeKind.List, RestMultipartStructureHelper.CreateOrReuseRequestPartStructure(customClient), "List of parts sent to the API in case of a multipart request.");
      }
      CreateCallbackStructureAttribute(requestStructure, "RequestText", TypeKind.Text, null, "The request body in text/plain format sent to the API.");
      CreateCallbackStructureAttribute(requestStructure, "RequestBinary", TypeKind.BinaryData, null, "The request body in binary format sent to the API.");
    }
    return requestStructure;
  }

  private static ICustomStructure CreateOrReuseHTTPHeaderStructure(ICustomClient customClient)
  {
    ICustomStructure? httpHeaderStructure = GetCallbackStructure(customClient, "HTTPHeader");
    if (httpHeaderStructure == null)
    {
      httpHeaderStructure = customClient.CreateStructure("HTTPHeader", CustomObjectDescriptor<RestCallbackStructureDescriptor>.Instance);
      CreateCallbackStructureAttribute(httpHeaderStructure, "Name", TypeKind.Text, null, "The name of the header.");
      CreateCallbackStructureAttribute(httpHeaderStructure, "Value", TypeKind.Text, null, "The value of the header.");
    }
    return httpHeaderStructure;
  }

  private static ICustomStructure CreateOrReuseQueryParameterStructure(ICustomClient customClient)
  {
    ICustomStructure? queryParameterStructure = GetCallbackStructure(customClient, "URLQueryParameter");
    if (queryParameterStructure == null)
    {
      queryParameterStructure = customClient.CreateStructure("URLQueryParameter", CustomObjectDescriptor<RestCallbackStructureDescriptor>.Instance);
      CreateCallbackStructureAttribute(queryParameterStructure, "Name", TypeKind.Text, null, "The name of the query parameter.");
      CreateCallbackStructureAttribute(queryParameterStructure, "Value", TypeKind.Text, null, "The value of the query parameter.");
    }
    return queryParameterStructure;
  }

  /// <summary>
  /// Returns the existing OnBeforeRequest flow, or creates one with the Request input and
  /// CustomizedRequest output.
  /// </summary>
  public static ICustomActionFlow CreateOrReuseOnBeforeRequestFlow(ICustomClient customClient)
  {
    ICustomActionFlow? flow = GetCallbackFlow(customClient, CallbackType.OnBeforeRequest);
    if (flow == null)
    {
      flow = customClient.CreateCallbackFlow(nameof(CallbackType.OnBeforeRequest), CustomObjectDescriptor<RestCallbackActionFlowDescriptor>.Instance);
      CallbackTypeProperty.SetValue(flow, CallbackType.OnBeforeRequest);

      ICustomStructure request = CreateOrReuseHTTPRequestStructure(customClient);

      // Input and output share the single HTTPRequest structure, so the output has the same shape
      // the callback receives.
      flow.CreateActionInput("Request", CustomObjectDescriptor<RestCallbackActionFlowInputDescriptor>.Instance)
          .SetType(TypeKind.Record, request);

      flow.CreateActionOutput("CustomizedRequest", CustomObjectDescriptor<RestCallbackActionFlowOutputDescriptor>.Instance)
          .SetType(TypeKind.Record, request);
    }

    return flow;
  }

  /// <summary>
  /// The advanced variant is created with only its CallbackType set; no parameters or structures
  /// are added here.
  /// </summary>
  public static ICustomActionFlow CreateOrReuseOnBeforeRequestAdvancedFlow(ICustomClient customClient)
  {
    ICustomActionFlow? flow = GetCallbackFlow(customClient, CallbackType.OnBeforeRequestAdvanced);
    if (flow == null)
    {
      flow = customClient.CreateCallbackFlow(nameof(CallbackType.OnBeforeRequestAdvanced), CustomObjectDescriptor<RestCallbackActionFlowDescriptor>.Instance);
      CallbackTypeProperty.SetValue(flow, CallbackType.OnBeforeRequestAdvanced);
    }
    return flow;
  }

  /// <summary>
  /// Mirrors the request structure; Headers reuses the same HTTPHeader structure the request uses,
  /// so both share one definition.
  /// </summary>
  public static ICustomStructure CreateOrReuseHTTPResponseStructure(ICustomClient customClient)
  {
    ICustomStructure? responseStructure = GetCallbackStructure(customClient, "HTTPResponse");
    if (responseStructure == null)
    {
      responseStructure = customClient.CreateStructure("HTTPResponse", CustomObjectDescriptor<RestCallbackStructureDescriptor>.Instance);
      CreateCallbackStructureAttribute(responseStructure, "StatusCode", TypeKind.Integer, null, "The status code received from the API.");
      CreateCallbackStructureAttribute(responseStructure, "StatusLine", TypeKind.Text, null, "The name of the status code received from the API.");
      CreateCallbackStructureAttribute(responseStructure, "Headers", TypeKind.List, CreateOrReuseHTTPHeaderStructure(customClient), "List of headers received from the API.");
      CreateCallbackStructureAttribute(responseStructure, "ResponseText", TypeKind.Text, null, "The response body in text/plain format received from the API.");
      CreateCallbackStructureAttribute(responseStructure, "ResponseBinary", TypeKind.BinaryData, null, "The response body in binary format received from the API.");
    }
    return responseStructure;
  }

  /// <summary>
  /// Same pattern as the request flow, with Response and CustomizedResponse typed by HTTPResponse.
  /// </summary>
  public static ICustomActionFlow CreateOrReuseOnAfterResponseFlow(ICustomClient customClient)
  {
    ICustomActionFlow? flow = GetCallbackFlow(customClient, CallbackType.OnAfterResponse);
    if (flow == null)
    {
      flow = customClient.CreateCallbackFlow(nameof(CallbackType.OnAfterResponse), CustomObjectDescriptor<RestCallbackActionFlowDescriptor>.Instance);
      CallbackTypeProperty.SetValue(flow, CallbackType.OnAfterResponse);

      ICustomStructure response = CreateOrReuseHTTPResponseStructure(customClient);

      flow.CreateActionInput("Response", CustomObjectDescriptor<RestCallbackActionFlowInputDescriptor>.Instance)
          .SetType(TypeKind.Record, response);

      flow.CreateActionOutput("CustomizedResponse", CustomObjectDescriptor<RestCallbackActionFlowOutputDescriptor>.Instance)
          .SetType(TypeKind.Record, response);
    }
    return flow;
  }

  public static ICustomActionFlow CreateOrReuseOnAfterResponseAdvancedFlow(ICustomClient customClient)
  {
    ICustomActionFlow? flow = GetCallbackFlow(customClient, CallbackType.OnAfterResponseAdvanced);
    if (flow == null)
    {
      flow = customClient.CreateCallbackFlow(nameof(CallbackType.OnAfterResponseAdvanced), CustomObjectDescriptor<RestCallbackActionFlowDescriptor>.Instance);
      CallbackTypeProperty.SetValue(flow, CallbackType.OnAfterResponseAdvanced);
    }
    return flow;
  }

  /// <summary>
  /// Dispatches to the factory for the given type; every path except Unknown creates or reuses a
  /// flow.
  /// </summary>
  internal static ICustomActionFlow? CreateCallbackAction(ICustomClient customClient, CallbackType type)
  {
    switch (type)
    {
      case CallbackType.OnBeforeRequest:
        return CreateOrReuseOnBeforeRequestFlow(customClient);
      case CallbackType.OnBeforeRequestAdvanced:
        return CreateOrReuseOnBeforeRequestAdvancedFlow(customClient);
      case CallbackType.OnAfterResponse:
        return CreateOrReuseOnAfterResponseFlow(customClient);
      case CallbackType.OnAfterResponseAdvanced:
        return CreateOrReuseOnAfterResponseAdvancedFlow(customClient);
    }

    // Reached for Unknown or any value not listed, which callers treat as "nothing created".
    return null;
  }

  /// <summary>
  /// A flow is valid only while the client points to it through one of its two callback properties.
  /// </summary>
  public override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
  {
    ICustomClient client = (ICustomClient)obj.GetParent();

    // Either property can hold an advanced or a basic flow, so both are checked whatever this
    // flow's CallbackType is.
    if (RestClientDescriptor.OnBeforeRequestCallbackProperty.GetValue(client)  != obj &&
        RestClientDescriptor.OnAfterResponseCallbackProperty.GetValue(client)  != obj)
    {
      validationMessageCreator.CreateErrorMessage("Unused Callback", $"{obj.Name} is not used by {client.Name} REST API.", "17221");
    }
  }

  /// <summary>
  /// Offsets the base order by name so flows follow other items: names starting "OnBefore" get +1,
  /// "OnAfter" +2, anything else +0.
  /// </summary>
  public override int GetTreeOrderIndex(ICustomObject obj)
  {
    int ret = 0; // Types
    if (obj.Name != null)
    {
      // If a Flow
      if (obj.Name.StartsWith("OnBefore"))
      {
        ret = 1; // Before
      }
      else if (obj.Name.StartsWith("OnAfter"))
      {
        ret = 2; // After
      }
    }

    // E.g. a flow renamed away from its prefix loses its offset and sorts with offset 0, since the
    // check uses the name, not CallbackType.
    return base.GetTreeOrderIndex(obj) + ret;
  }

  /// <summary>
  /// Picks a help id from CallbackType: the two basic types share one id, and every other value,
  /// Unknown included, gets the advanced id.
  /// </summary>
  public override string GetHelpUrl(ICustomObject obj)
  {
    if (obj != null)
    {
      CallbackType type = CallbackTypeProperty.GetValue(obj);
      // A null obj falls through to the base implementation.
      if (type is CallbackType.OnBeforeRequest or CallbackType.OnAfterResponse)
      {
        return "17206";
      }

      return "17207"; // Advanced
    }

    return base.GetHelpUrl(obj);
  }

  /// <summary>
  /// CallbackTypeProperty is the only base property this descriptor declares.
  /// </summary>
  protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
  {
    yield return CallbackTypeProperty;
  }

  /// <summary>
  /// Ignores updates during initialization; afterwards the discard cast throws InvalidCastException
  /// when obj is not an IRestCallbackActionFlow and otherwise does nothing.
  /// </summary>
  public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
  {
    if (!obj.IsInitialized)
    {
      return;
    }

    // The result is discarded; the cast acts only as a type check.
    _ = (IRestCallbackActionFlow)obj;
  }

  public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
  {
    // Same type check as OnPropertyUpdate; no validation message is produced.
    _ = (IRestCallbackActionFlow)obj;
  }

  /// <summary>
  /// Model objects of this kind are exposed through IRestCallbackActionFlow and implemented by
  /// RestCallbackActionFlow.
  /// </summary>
  public override Type ConcreteInterfaceType => typeof(IRestCallbackActionFlow);

  public override Type ConcreteClassType => typeof(RestCallbackActionFlow);

  /// <summary>
  /// The tree tab comes from the RestCallbackActionFlow kind rather than being set here.
  /// </summary>
  public override string GetESpaceTab()
  {
    return RestCallbackActionFlow.Kind.Instance.ESpaceTreeTab;
  }

  /// <summary>
  /// Reference property on the client that points to a callback flow and restricts its dropdown to
  /// the given callback types.
  /// </summary>
  internal class CallbackReferenceProperty : ModelReferenceProperty<ICustomActionFlow>
  {
    private readonly CallbackType[] allowedCallbackTypes;

    public CallbackReferenceProperty(string name, string displayName, string description = "", string group = "", bool shownInProperties = true, CallbackType[]? allowedCallbackTypes = null)
      : base(name, displayName, null, description, false, group, shownInProperties)
    {
      // A null list becomes empty, in which case the dropdown offers only "(None)".
      this.allowedCallbackTypes = allowedCallbackTypes ?? [];
    }

    /// <summary>
    /// Lazily yields existing flows first, in allowedCallbackTypes order, then "New ..." entries
    /// for the missing types, then "(None)" last.
    /// </summary>
    protected override IEnumerable<PredefinedValue> InnerGetPredefinedValues(ICustomObject parent)
    {
      // Runs when a "New ..." entry is picked: it creates or reuses the flow and points this
      // property at it; a null result leaves the property unchanged.
      void CreateNewCallbackAndSetProperty(ICustomClient client, CallbackType type)
      {
        ICustomActionFlow? flow = CreateCallbackAction(client, type);
        if (flow != null)
        {
          SetValue(client, flow);
        }
      }

      if (parent is ICustomClient client)
      {
        // Creation entries are buffered here so they come after all existing flows rather than
        // interleaved with them.
        List<PredefinedValue> values = new(allowedCallbackTypes.Length);

        // Only flows with this descriptor are candidates; other callback flows on the client are
        // never offered.
        ICustomActionFlow[] customActionFlows = client.CallbackFlows.Where(flow => flow.GetCustomObjectDescriptor() == CustomObjectDescriptor<RestCallbackActionFlowDescriptor>.Instance).ToArray();

        // Add all allowed
        foreach (CallbackType type in allowedCallbackTypes)
        {
          // Is there a Callback already this flow type
          ICustomActionFlow? flow = customActionFlows.FirstOrDefault(f => RestCallbackActionFlowDescriptor.CallbackTypeProperty.GetValue(f) == type);
          // An existing flow is offered by reference under its current name.
          if (flow != null)
          {
            yield return new PredefinedValue(flow, flow.Name);
          }
          else
          {
            // E.g. OnBeforeRequestAdvanced becomes "New OnBeforeRequest (Advanced)"; basic types
            // just gain the "New " prefix.
            string name = "New " + type.ToString().Replace("Advanced", " (Advanced)");
            values.Add( new PredefinedValue(_ => CreateNewCallbackAndSetProperty(client, type), name, name, CustomObjectDescriptor<RestCallbackActionFlowDescriptor>.Instance, null));
          }
        }

        // When parent is not a client this block is skipped, so only "(None)" is yielded.
        foreach (PredefinedValue value in values)
        {
          yield return value;
        }
      }

      // Allow undef value
      yield return new PredefinedValue(null, "(None)");
    }
  }
}
