using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Mcp.Tools;
using ServiceStudio.Model;
using BridaNia.Model;

namespace ServiceStudio.Mcp.Model
{
  /// <summary>
  /// Maps an eSpace to the IDE's module-type labels.
  /// </summary>
  public static class ModuleTypeResolver
  {
    public const string Traditional = "Traditional";
    public const string TraditionalLibrary = "TraditionalLibrary";
    public const string Mobile = "Mobile";
    public const string MobileLibrary = "MobileLibrary";
    public const string Reactive = "Reactive";
    public const string ReactiveLibrary = "ReactiveLibrary";
    public const string Service = "Service";
    public const string Unknown = "Unknown";

    /// <summary>
    /// Resolves the module type label for an eSpace. Returns <see cref="Unknown"/> when the eSpace
    /// isn't a full <see cref="ESpace"/> instance.
    /// </summary>
    public static string ResolveModuleType(IESpace eSpace)
    {
      // Anything that is only an IESpace and not the concrete ESpace, null included, yields
      // Unknown instead of throwing.
      if (!(eSpace is ESpace concrete))
        return Unknown;

      return MapSegmentationKind(concrete.ESpaceType);
    }

    public static string MapSegmentationKind(BridaNia.MetaModel.Enumerations.SegmentationKind kind)
    {
      // Any SegmentationKind that has no case here, including values added to the enum later,
      // falls through to Unknown.
      return kind switch
      {
        BridaNia.MetaModel.Enumerations.SegmentationKind.WebResponsive => Traditional,
        BridaNia.MetaModel.Enumerations.SegmentationKind.WebResponsiveLibrary => TraditionalLibrary,
        BridaNia.MetaModel.Enumerations.SegmentationKind.Mobile => Mobile,
        BridaNia.MetaModel.Enumerations.SegmentationKind.MobileLibrary => MobileLibrary,
        BridaNia.MetaModel.Enumerations.SegmentationKind.CrossDevice => Reactive,
        BridaNia.MetaModel.Enumerations.SegmentationKind.ReactiveLibrary => ReactiveLibrary,
        BridaNia.MetaModel.Enumerations.SegmentationKind.Service => Service,
        _ => Unknown
      };
    }
  }

  /// <summary>
  /// Project-specific <see cref="IModelSource"/> that delegates to Service Studio's
  /// in-memory model registry — loaded eSpaces only, no disk fallback. Host code supplies the
  /// current open-modules dictionary.
  /// </summary>
  public sealed class ServiceStudioModelSource : IModelSource
  {
    private readonly Func<Dictionary<string, IESpace>> openModuleAccessor;

    /// <param name="openModuleAccessor">
    /// Called on every model lookup, so it must stay cheap.
    /// </param>
    public ServiceStudioModelSource(Func<Dictionary<string, IESpace>> openModuleAccessor)
    {
      this.openModuleAccessor = openModuleAccessor
                                ?? throw new ArgumentNullException(nameof(openModuleAccessor));
    }

    public IESpace GetOpenModule()
    {
      // The first value of the dictionary counts as the open module, so with several entries the
      // result depends on the dictionary's enumeration order; with no entries it is null.
      IESpace activeESpace = openModuleAccessor().Values.FirstOrDefault();
      return activeESpace;
    }

    public Dictionary<string, IESpace> GetOpenModules()
    {
      return openModuleAccessor();
    }

    /// <summary>
    /// Returns the other registered eSpaces loaded in memory (every loaded eSpace except the open
    /// module), excluding the unregistered-eSpaces holder. Never touches the model file on disk.
    /// </summary>
    public IReadOnlyList<IESpace> GetLoadedReferences(string eSpaceName)
    {
      // The indexer throws KeyNotFoundException when eSpaceName is not a key. A value that isn't a
      // concrete ESpace leaves openInstanceId null, and then nothing is excluded.
      ESpace concreteOpenModule = GetOpenModules()[eSpaceName] as ESpace;
      Guid? openInstanceId = concreteOpenModule?.InstanceId;
      return ESpaceInstances.LoadedESpaces
        .Where(e => !ESpaceInstances.IsUnregisteredESpace(e)
                    && (!openInstanceId.HasValue || e.InstanceId != openInstanceId.Value))
        .Cast<IESpace>()
        .ToList();
    }

    /// <summary>
    /// Resolves a module key/name against the loaded Service Studio eSpaces only — no disk fallback.
    /// Accepts a GUID instance id (exact match) or a name (case-insensitive; throws on ambiguity).
    /// Skips the unregistered-eSpaces holder so an unregistered eSpace can't be reached by name.
    /// </summary>
    public bool TryFindModule(string keyOrName, out IESpace eSpace)
    {
      eSpace = null;
      if (string.IsNullOrWhiteSpace(keyOrName))
        return false;

      // The holder is filtered out before both the GUID lookup and the name lookup, so neither
      // path can return it.
      List<ESpace> candidates = ESpaceInstances.LoadedESpaces
        .Where(e => !ESpaceInstances.IsUnregisteredESpace(e))
        .ToList();

      // Any string that parses as a GUID is treated only as an instance id and is never also tried
      // as a name, so a module whose name parses as a GUID can't be found by name.
      if (Guid.TryParse(keyOrName, out Guid keyGuid))
      {
        ESpace byGuid = candidates.FirstOrDefault(e => e.InstanceId == keyGuid);
        if (byGuid != null)
        {
          eSpace = byGuid;
          return true;
        }
        return false;
      }

      List<ESpace> byName = candidates.Where(e => string.Equals(e.Name, keyOrName, StringComparison.OrdinalIgnoreCase)).ToList();

      if (byName.Count == 0)
        return false;

      // Two loaded modules can share a name in different letter case. Throwing with their ids lets
      // the caller retry with an exact GUID instead of silently picking one.
      if (byName.Count > 1)
      {
        List<string> matchingGuids = byName.Select(e => e.InstanceId.ToString()).ToList();
        throw new AmbiguousModuleException(keyOrName, matchingGuids);
      }

      eSpace = byName[0];
      return true;
    }
  }
}
