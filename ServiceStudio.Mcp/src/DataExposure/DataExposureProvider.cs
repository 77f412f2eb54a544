/*
 * Builds a report of where an open module reads data by walking its in-memory model for
 * aggregates, SQL nodes and data actions, plus its client and session variables, and turning each
 * into a DataSource with owner, entities, attributes and flags. GetDataExposure looks up the open
 * module and its aggregator, then runs Collect through that aggregator, capturing any exception
 * and rethrowing it on the caller's side. BuildResult then drops server-side sources when asked,
 * computes distinct attribute names, and optionally inverts the list into per-entity groups. Names
 * and keys come from NameOf and KeyOf, which fall back to an empty name or a null key.
 */
using System.Runtime.ExceptionServices;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Tools;
using DataSource = ServiceStudio.Mcp.Tools.DataSource;
using ServiceStudio.Model;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Types;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Web;
using ServiceStudio.Presenter;

namespace ServiceStudio.Mcp.DataExposure;

/// <summary>
/// Collects the data sources read in a module's logic (aggregates, SQL nodes,
/// data actions) and the module's client/session variables. The module must be
/// open in Service Studio.
/// </summary>
internal sealed class DataExposureProvider : IDataExposureProvider
{
  private readonly IModelSource modelSource;
  private readonly ILogger logger;

  public DataExposureProvider(IModelSource modelSource, ILogger logger)
  {
    this.modelSource = modelSource ?? throw new ArgumentNullException(nameof(modelSource));
    this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
  }

  public GetDataExposureResult GetDataExposure(string eSpaceName, bool includeServerSide, bool includeSources)
  {
    // GetValueOrDefault yields null for a name that is not open, which turns into
    // MODULE_NOT_LOADED.
    var openModule = this.modelSource.GetOpenModules().GetValueOrDefault(eSpaceName)
      ?? throw new ToolException("MODULE_NOT_LOADED",
        $"Module '{eSpaceName}' is not open in Service Studio. Open it before calling getDataExposure.");

    var moduleId = CommonUtils.ResolveInstanceId(openModule);
    // A null aggregator means the model cannot be read through RunOnContext, so it is reported
    // with the same error code as a module that is not open.
    var (aggregator, _) = CommonUtils.GetAggregatorAndESpace(moduleId, "getDataExposure", this.logger);
    if (aggregator is null)
    {
      throw new ToolException("MODULE_NOT_LOADED",
        $"Module '{eSpaceName}' is not open in Service Studio. Open it before calling getDataExposure.");
    }

    // Both locals are assigned inside the delegate and read right after RunOnContext returns, so
    // this code relies on the delegate having finished by then.
    List<DataSource>? collected = null;
    ExceptionDispatchInfo? failure = null;
    CommonUtils.RunOnContext(aggregator, () =>
    {
      try
      {
        collected = Collect(openModule, this.logger);
      }
      catch (Exception ex)
      {
        // Capturing keeps the original stack trace; the Throw below rethrows it here instead of
        // letting it escape inside the aggregator's context.
        failure = ExceptionDispatchInfo.Capture(ex);
      }
    });
    failure?.Throw();

    // collected is non-null here because the delegate either assigned it or recorded a failure
    // that was already rethrown.
    return BuildResult(collected!, includeServerSide, includeSources);
  }

  /// <summary>
  /// Filters, dedupes and (optionally) groups the collected ground truth.
  /// Pure: separated out for testability.
  /// </summary>
  internal static GetDataExposureResult BuildResult(List<DataSource> collected, bool includeServerSide, bool includeSources)
  {
    IEnumerable<DataSource> filtered = collected;
    // Without server-side sources only IsClientFacing entries survive, and Count, UnresolvedCount
    // and DistinctAttributes are computed from this filtered list.
    if (!includeServerSide)
    {
      filtered = filtered.Where(source => source.IsClientFacing);
    }

    var sources = filtered.ToList();

    // Names are deduplicated ignoring case and the first spelling wins, so "Order.Total" and
    // "order.total" give one entry; the result is sorted ignoring case.
    var allAttributes = sources
      .SelectMany(source => source.SelectedAttributes)
      .Select(attribute => attribute.Name)
      .Distinct(StringComparer.OrdinalIgnoreCase)
      .OrderBy(name => name, StringComparer.OrdinalIgnoreCase)
      .ToArray();

    EntityGroup[] byEntity;
    DataSource[] ungrouped;
    // When sources are not requested, both arrays are empty but the counts and attribute list are
    // still filled.
    if (includeSources)
    {
      (byEntity, ungrouped) = GroupByEntity(sources);
    }
    else
    {
      byEntity = Array.Empty<EntityGroup>();
      ungrouped = Array.Empty<DataSource>();
    }

    return new GetDataExposureResult
    {
      ByEntity = byEntity,
      UngroupedSources = ungrouped,
      Count = sources.Count,
      UnresolvedCount = sources.Count(source => source.ResolutionFailed),
      DistinctAttributes = allAttributes,
    };
  }

  /// <summary>
  /// Entity-centric inversion: each entity the module reads, with every source
  /// that reads it. Sources with no model-resolvable entity land in the
  /// ungrouped bucket so nothing is silently dropped.
  /// </summary>
  internal static (EntityGroup[] ByEntity, DataSource[] Ungrouped) GroupByEntity(List<DataSource> sources)
  {
    // Keys compare ordinally, while group ordering below ignores case.
    var groups = new Dictionary<string, (NamedKey Entity, List<DataSource> Sources)>(StringComparer.Ordinal);
    var ungrouped = new List<DataSource>();
    foreach (var source in sources)
    {
      // Sources with no entity, such as variables or aggregates whose resolution failed, go to the
      // ungrouped bucket.
      if (source.SourceEntities.Length == 0)
      {
        ungrouped.Add(source);
        continue;
      }

      foreach (var entity in source.SourceEntities)
      {
        // The key falls back to the name when KeyOf returned null; a source reading two entities
        // is added to both groups.
        var key = entity.Key ?? entity.Name;
        if (!groups.TryGetValue(key, out var group))
        {
          // The first NamedKey seen for a key supplies the group's Entity.
          group = (entity, new List<DataSource>());
          groups[key] = group;
        }

        group.Sources.Add(source);
      }
    }

    // Groups are ordered by entity name ignoring case; sources inside a group keep the order in
    // which they were collected.
    var byEntity = groups.Values
      .OrderBy(group => group.Entity.Name, StringComparer.OrdinalIgnoreCase)
      .Select(group => new EntityGroup { Entity = group.Entity, Sources = group.Sources.ToArray() })
      .ToArray();
    return (byEntity, ungrouped.ToArray());
  }

  // -------------------------------------------------------------------------
  // Collection — reads the in-memory model; runs on the aggregator thread.
  // -------------------------------------------------------------------------

  private static List<DataSource> Collect(IESpace openModule, ILogger logger)
  {
    // Collection order is aggregates, SQL nodes, data actions, client variables, then session
    // variables, and that order carries into every list of the result.
    var sources = new List<DataSource>();
    sources.AddRange(CollectAggregates(openModule, logger));
    sources.AddRange(CollectSqlNodes(openModule));
    sources.AddRange(CollectDataActions(openModule));

    var moduleName = NameOf(openModule);
    sources.AddRange(CollectVariables(openModule.ClientVariables, moduleName, "clientVariable", "ClientVariable", isClientFacing: true));
    // Session variables are marked not client-facing, so they disappear when server-side sources
    // are excluded.
    sources.AddRange(CollectVariables(openModule.SessionVariables, moduleName, "sessionVariable", "SessionVariable", isClientFacing: false));
    return sources;
  }

  private static IEnumerable<DataSource> CollectAggregates(IESpace openModule, ILogger logger)
  {
    foreach (var aggregate in ((IObjectSignature)openModule).GetAllDescendantsOfType<IAggregate>())
    {
      var (entities, attributes, attributesAreDefault, resolutionFailed, error) = ExtractSources(aggregate);
      var (owner, ownerKind) = ResolveOwner(aggregate);
      // A failed resolution is logged as a warning, but the aggregate is still yielded with empty
      // lists and ResolutionFailed set so UnresolvedCount reflects it.
      if (resolutionFailed)
      {
        logger.Log(LogLevel.Warning,
          $"getDataExposure: could not resolve source/attributes for aggregate '{NameOf(aggregate)}' " +
          $"owned by '{owner}' ({ownerKind}).",
          new InvalidOperationException(error));
      }

      // An aggregate counts as client-facing if it is client-side itself or its owner is a screen,
      // block or unresolved owner.
      yield return MakeSource(owner, ownerKind, "aggregate", aggregate, DistinctByIdentity(entities),
        DistinctByIdentity(attributes), clientSide: aggregate.IsClientSide || IsClientFacingOwner(ownerKind),
        attributesAreDefault, resolutionFailed);
    }
  }

  private static IEnumerable<DataSource> CollectSqlNodes(IESpace openModule)
  {
    foreach (var node in ((IObjectSignature)openModule).GetAllDescendantsOfType<ISQLNode>())
    {
      var (owner, ownerKind) = ResolveOwner(node);
      // Each output becomes a NamedKey and outputs with an empty name are dropped; SQL nodes never
      // report selected attributes.
      var returns = DistinctByIdentity(node.Outputs
        .Select(output => new NamedKey { Name = NameOf(output.EntityOrStructure), Key = KeyOf(output.EntityOrStructure) })
        .Where(entity => entity.Name.Length > 0));
      // Any output that is not an entity, such as a structure, marks the node as unresolved.
      var returnsStructure = node.Outputs.Any(output => output.EntityOrStructure is not IEntitySignature);
      yield return MakeSource(owner, ownerKind, "sqlQuery", node, returns, null,
        clientSide: IsClientFacingOwner(ownerKind), resolutionFailed: returnsStructure);
    }
  }

  private static IEnumerable<DataSource> CollectDataActions(IESpace openModule)
  {
    foreach (var dataAction in ((IObjectSignature)openModule).GetAllDescendantsOfType<IDataAction>())
    {
      // A data action's entities are the union of its nested aggregates' entities, while its
      // attributes are its own output parameters rather than the aggregates' attributes.
      var aggregateSources = ((IObjectSignature)dataAction).GetAllDescendantsOfType<IAggregate>().Select(ExtractSources).ToList();
      var entities = DistinctByIdentity(aggregateSources.SelectMany(sources => sources.Entities));
      var outputs = dataAction.OutputParameters
        .Select(parameter => new NamedKey { Name = NameOf(parameter), Key = KeyOf(parameter) })
        .Where(output => output.Name.Length > 0).ToArray();
      // The data action is its own owner and is always client-facing; it is unresolved if any
      // nested aggregate failed.
      yield return MakeSource(NameOf(dataAction), "DataAction", "dataAction", dataAction, entities, outputs,
        clientSide: true, resolutionFailed: aggregateSources.Any(sources => sources.ResolutionFailed));
    }
  }

  private static IEnumerable<DataSource> CollectVariables(IEnumerable<object> variables, string moduleName, string kind, string attributePrefix, bool isClientFacing)
  {
    foreach (var variable in variables)
    {
      // The prefix qualifies the name, e.g. a client variable "UserId" becomes
      // "ClientVariable.UserId".
      var attribute = new NamedKey { Name = $"{attributePrefix}.{NameOf(variable)}", Key = KeyOf(variable) };
      yield return MakeSource(moduleName, "Module", kind, variable, null, new[] { attribute },
        clientSide: isClientFacing);
    }
  }

  internal static NamedKey[] DistinctByIdentity(IEnumerable<NamedKey> items)
  {
    // Items collapse by key, or by name when the key is null, comparing ordinally and keeping the
    // first occurrence.
    return items
      .DistinctBy(item => item.Key ?? item.Name, StringComparer.Ordinal)
      .ToArray();
  }

  /// <summary>
  /// Null entity or attribute arrays become empty arrays, so consumers such as GroupByEntity can
  /// read Length without a null check.
  /// </summary>
  private static DataSource MakeSource(string owner, string ownerKind, string kind, object obj, NamedKey[]? sourceEntities, NamedKey[]? selectedAttributes, bool clientSide, bool attributesAreDefault = false, bool resolutionFailed = false)
  {
    return new DataSource
    {
      Owner = owner,
      OwnerKind = ownerKind,
      Kind = kind,
      Name = NameOf(obj),
      Key = KeyOf(obj),
      SourceEntities = sourceEntities ?? Array.Empty<NamedKey>(),
      SelectedAttributes = selectedAttributes ?? Array.Empty<NamedKey>(),
      AttributesAreDefault = attributesAreDefault,
      ResolutionFailed = resolutionFailed,
      IsClientFacing = clientSide,
    };
  }

  // -------------------------------------------------------------------------
  // Aggregate attribute resolution — traverse the `ReturnsAll` operations for
  // add-source steps, pull the source from each source operation. Run on the
  // aggregator thread.
  // -------------------------------------------------------------------------

  private static (List<NamedKey> Entities, List<NamedKey> Attributes, bool AttributesAreDefault, bool ResolutionFailed, string? Error) ExtractSources(IAggregate aggregate)
  {
    var entities = new List<NamedKey>();
    var attributes = new List<NamedKey>();
    // Set when any source fell back to all entity attributes because its preview selection was
    // empty.
    var attributesAreDefaulted = false;

    try
    {
      // A database aggregate and a full aggregate are both inspected, each contributing its
      // sources to the same lists.
      var database = aggregate.AsDatabaseAggregate;
      if (database is not null)
      {
        foreach (var source in database.Sources)
        {
          if (AddSource(source.Source, source.AttributesInPreview, entities, attributes))
          {
            attributesAreDefaulted = true;
          }
        }
      }

      var full = aggregate.AsFullAggregate;
      if (full is not null)
      {
        foreach (var step in CollectAddSources(full.RootOperation))
        {
          if (AddSource(step.Source, step.AttributesInPreview, entities, attributes))
          {
            attributesAreDefaulted = true;
          }
        }
      }
    }
    catch (Exception ex) when (ex is InvalidCastException or NullReferenceException or InvalidOperationException)
    {
      // Report the failure rather than returning empty sources as if resolved.
      return (new List<NamedKey>(), new List<NamedKey>(), false, true, ex.Message);
    }

    // Exceptions other than the three caught types propagate to GetDataExposure, which rethrows
    // them to the caller.
    return (entities, attributes, attributesAreDefaulted, false, (string?)null);
  }

  private static IEnumerable<IAddSourceOperation> CollectAddSources(IOperation operation)
  {
    // Recursion ends at an add-source step; combine steps recurse into each source and group-by
    // steps into their single source, while any other operation yields nothing.
    if (operation is IAddSourceOperation addSource)
    {
      yield return addSource;
      yield break;
    }

    if (operation is ICombineSourcesOperation combine)
    {
      foreach (var source in combine.Sources)
      {
        foreach (var step in CollectAddSources(source.SourceOperation))
        {
          yield return step;
        }
      }

      yield break;
    }

    if (operation is IGroupByOperation groupBy)
    {
      foreach (var step in CollectAddSources(groupBy.SourceOperation))
      {
        yield return step;
      }
    }
  }

  private static bool AddSource(IDataSource source, IEnumerable<IAttributeSignature>? attributesInPreview, List<NamedKey> entities, List<NamedKey> attributes)
  {
    // Returns true only when the entity's full attribute list replaced an empty preview.
    var entityName = source is IEntitySignature entity ? NameOf(entity) : NameOf(source);
    if (entityName.Length > 0)
    {
      entities.Add(new NamedKey { Name = entityName, Key = KeyOf(source) });
    }

    var selected = attributesInPreview?.ToList() ?? new List<IAttributeSignature>();
    var usedDefault = false;
    // An empty preview on an entity means every attribute of that entity is reported; a non-entity
    // source with an empty preview adds no attributes.
    if (selected.Count == 0 && source is IEntitySignature entitySignature)
    {
      selected = entitySignature.Attributes.Cast<IAttributeSignature>().ToList();
      usedDefault = true;
    }

    foreach (var attribute in selected)
    {
      var attributeName = NameOf(attribute);
      if (attributeName.Length == 0)
      {
        continue;
      }

      // Attributes are qualified with the entity name, e.g. "Order" and "Total" give
      // "Order.Total"; without an entity name the bare attribute name is used.
      var qualified = entityName.Length > 0 ? $"{entityName}.{attributeName}" : attributeName;
      attributes.Add(new NamedKey { Name = qualified, Key = KeyOf(attribute) });
    }

    return usedDefault;
  }

  // -------------------------------------------------------------------------
  // Owner resolution + helpers.
  // -------------------------------------------------------------------------

  private static (string Owner, string OwnerKind) ResolveOwner(object source)
  {
    // Walks up the parent chain and stops at the nearest recognised owner, so an aggregate in a
    // client action inside a screen is owned by the ClientAction.
    for (var current = (source as AbstractObject)?.GetParent(); current is not null; current = current.GetParent())
    {
      switch (current)
      {
        case IDataAction dataAction:
          return (NameOf(dataAction), "DataAction");
        case IClientAction clientAction:
          return (NameOf(clientAction), "ClientAction");
        case IServerAction serverAction:
          return (NameOf(serverAction), "ServerAction");
        case IMobileScreen screen:
          return (NameOf(screen), "Screen");
        case IMobileBlock block:
          return (NameOf(block), "Block");
        case IWebScreen screen:
          return (NameOf(screen), "Screen");
        case IWebBlock block:
          return (NameOf(block), "Block");
      }
    }

    // When no owner is found, the object names itself with kind "Unknown", which
    // IsClientFacingOwner treats as client-facing.
    return (NameOf(source), "Unknown");
  }

  /// <summary>True for owners that sit in the view layer (screens, blocks)
  /// and for owners that could not be resolved.</summary>
  internal static bool IsClientFacingOwner(string ownerKind)
  {
    return ownerKind is "Screen" or "Block" or "Unknown";
  }

  private static string NameOf(object obj)
  {
    // Objects that are not AbstractObject, or have no name, yield an empty string, which callers
    // use to drop entries.
    return (obj as AbstractObject)?.Name ?? string.Empty;
  }

  /// <summary>
  /// The serialized Service Studio CompoundKey. Null when the key cannot be
  /// resolved.
  /// </summary>
  private static string? KeyOf(object obj)
  {
    try
    {
      // Only InvalidOperationException and ArgumentException turn into null; other exceptions
      // propagate to the caller.
      return (obj as AbstractObject)?.Id.CompoundKey.SerializeToString();
    }
    catch (Exception ex) when (ex is InvalidOperationException or ArgumentException)
    {
      return null;
    }
  }
}
