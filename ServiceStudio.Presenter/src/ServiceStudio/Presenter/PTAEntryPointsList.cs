using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.ServerCommunications;
using ServiceStudio.UserSettings;
using ServiceStudio.View;

namespace ServiceStudio.Presenter;


/// <summary>
/// Class with the logic that creates and organizes the entry points,
/// current module key, current eSpace key, and current eSpace name of
/// a given entry space.
/// </summary>
public sealed class PTAEntryPointsList : IDisposable
{

    /// <summary>
    /// Subscribes to static eSpace load and unload events, so every instance must be disposed or
    /// the static events keep it alive and it keeps reacting to module changes.
    /// </summary>
    public PTAEntryPointsList(ServerCommunicationsProvider serverCommunicationsProvider)
    {
        service = serverCommunicationsProvider;
        serverCommunicationsProvider.LoginChanged += OnLoginOut;
        ESpaceInstances.ESpaceLoad += NewESpaceLoaded;
        ESpaceInstances.ESpaceUnload += ESpaceUnloaded;
    }



    /// <summary>
    /// Unsubscribes the same three handlers added in the constructor and drops all cached state;
    /// the selected entry points are cleared here but not persisted to settings.
    /// </summary>
    public void Dispose()
    {
        service.LoginChanged -= OnLoginOut;
        ESpaceInstances.ESpaceLoad -= NewESpaceLoaded;
        ESpaceInstances.ESpaceUnload -= ESpaceUnloaded;
        espaceEntryPointKeyAndName.Clear();
        espaceEntryPointList.Clear();
        espaceSelectedEntryPoint.Clear();
    }




    /// <summary>
    /// Updates the selected item of an OML Window's entrypoints combobox.
    /// </summary>
    /// <param name="activeESpace">The current active eSpace.</param>
    /// <param name="selected"></param>
    public void SetSelectedEntryPointFor(ESpace activeESpace, EntryPoint? selected)
    {
        // If the selected new value is not null, check if it is present in the list of available entry-points.
        if (selected != null && !GetEntryPointsListFor(activeESpace).Contains((EntryPoint)selected))
            selected = null;

        // A selection that is not in the current list is stored as null, so a stale saved name
        // clears the choice instead of pointing at a missing entry point.
        UpdateSelectedEntryPointFor(activeESpace, selected);
    }



    private readonly ServerCommunicationsProvider service;

    /// <summary>
    /// Maps an eSpace to a pair, the first element is the eSpace Key and the second the eSpace Name.
    /// </summary>
    private IDictionary<ESpace, Pair<ObjectKey, string>> espaceEntryPointKeyAndName =
        new Dictionary<ESpace, Pair<ObjectKey, string>>();

    /// <summary>
    /// Maps an eSpace to a list of active entry points.
    /// </summary>
    private IDictionary<ESpace, IEnumerable<EntryPoint>> espaceEntryPointList =
        new Dictionary<ESpace, IEnumerable<EntryPoint>>();

    /// <summary>
    /// Maps an ESpace module to an optional of the EntryPoint.
    /// </summary>
    private IDictionary<ESpace, EntryPoint?> espaceSelectedEntryPoint =
        new Dictionary<ESpace, EntryPoint?>();

    /// <summary>
    /// Aggregates entry points and exposes ToString method.<br/>
    /// The entry point can either be a WebEntry or a string (for eSpace mode).
    /// </summary>
    public struct EntryPoint
    {
        /// <summary>
        /// Exactly one of these two fields is set, depending on the constructor used; the default
        /// struct value has neither, and Name, GetHashCode and Equals would throw on it.
        /// </summary>
        private string? alternativeName;
        private WebEntry? localEntryPoint;

        public EntryPoint(string name) : this()
        {
            alternativeName = name;
        }

        public EntryPoint(WebEntry entry) : this()
        {
            localEntryPoint = entry;
        }

        /// <summary>
        /// For a local entry point the name comes from the WebEntry, otherwise from the string
        /// given at construction.
        /// </summary>
        public string Name => IsLocal ? localEntryPoint!.Name : alternativeName!;
        public bool IsLocal => localEntryPoint != null;

        public override int GetHashCode()
        {
            return (IsLocal ? localEntryPoint!.GetHashCode() : alternativeName!.GetHashCode());
        }

        /// <summary>
        /// Only meaningful when IsLocal is true; otherwise this returns null despite the
        /// non-nullable type.
        /// </summary>
        public WebEntry WebEntry => localEntryPoint!;

        public override bool Equals(object? obj)
        {
            return obj is EntryPoint point && Equals(point);
        }

        /// <summary>
        /// A local entry point equals a name-only one when the names match, which lets a name
        /// restored from settings match a WebEntry. Hash codes differ between the two forms, so
        /// mixed kinds in a hashed collection will not find each other.
        /// </summary>
        public bool Equals(EntryPoint obj)
        {
            if (IsLocal && obj.IsLocal)
                return localEntryPoint!.Equals(obj.localEntryPoint);
            if (IsLocal)
                return localEntryPoint!.Name.Equals(obj.alternativeName);
            if (obj.IsLocal)
                return alternativeName!.Equals(obj.localEntryPoint!.Name);
            return alternativeName!.Equals(obj.alternativeName);
        }
    }

    /// <summary>
    /// Loads the EntryPoint combobox when the active eSpace is a new opened eSpace.<br/>
    /// If the eSpace is already loaded a new call won't be made.<br/>
    /// Variable espaceEntryPointList is full loaded after a first eSpace load.
    /// Each time an eSpace is unloaded, this variable updated accordingly.
    /// </summary>
    /// <param name="ezz">Current active ESpace</param>
    private void NewESpaceLoaded(ESpace ezz)
    {
        // Unregistered eSpaces get no entry points. For others, the name saved in settings is
        // restored and kept only if it is still in the list.
        if (!(ESpaceInstances.IsUnregisteredESpace(ezz))) // We do not want to generate entry points from XIF
            SetSelectedEntryPointFor(ezz, GetSavedEntryPointFor(ezz));
    }

    /// <summary>
    /// Updates espaceEntryPointList when am eSpace is unloaded.
    /// </summary>
    /// <param name="faa">Current active ESpace</param>
    private void ESpaceUnloaded(ESpace faa)
    {
        // Unregistered eSpaces were never added to these maps, so there is nothing to remove or
        // save for them.
        var wasXifESpace = ESpaceInstances.IsUnregisteredESpace(faa);
        if (!wasXifESpace)
        {
            // The selection must be saved before it is removed from the map below, because
            // SaveEntryPoint reads it through GetSelectedEntryPointFor.
            espaceEntryPointKeyAndName.Remove(faa);
            // Save currently selected entry point
            SaveEntryPoint(faa, GetSelectedEntryPointFor(faa));
            // Clear options from entry point according to the unloaded ESpace
            espaceEntryPointList.Remove(faa);
            // Update combo box
            espaceSelectedEntryPoint.Remove(faa);
        }
    }



    /// <summary>
    /// Clears only the cached entry eSpace info and lists; selections survive a login change and
    /// are re-checked when the list is rebuilt.
    /// </summary>
    private void OnLoginOut(ServerCommunicationsProvider x)
    {
        espaceEntryPointKeyAndName.Clear();
        espaceEntryPointList.Clear();
    }

    /// <summary>
    /// Builds the entry point list for an eSpace. When the entry eSpace is the eSpace itself, names
    /// come from its WebEntry children, sorted; otherwise they come from the server, and only while
    /// logged in.
    /// </summary>
    private IEnumerable<EntryPoint> GetEntryPointButch(ESpace activeESpace)
    {

        // Gets the entrypoint eSpace key and name associated with activeESpace
        Pair<ObjectKey, string?> entryESpacePair = GetEntryESpaceInfoFor(activeESpace);
        var key = entryESpacePair.First;
        var entryESpaceName = entryESpacePair.Second;
        // Gets the entry points of the entrypoint eSpace.
        IEnumerable<EntryPoint> entryPoints = Enumerable.Empty<EntryPoint>();

        // The collection expression materializes the local list, while the server result below
        // stays a lazy query that runs again on each enumeration.
        if (key == activeESpace.Key)
        {
            // Determines the EPs from the local ESpace
            entryPoints =
                [.. activeESpace
                    .GetAllChildrenOfType<WebEntry>()
                    .OrderBy(x => x)
                    .Select(x => new EntryPoint(x))];
        }
        // If there is an active session, get the entry point from the cloud
        else if (service.IsLoggedIn)
        {
            // A communication failure leaves the list empty rather than propagating.
            try
            {
                entryPoints = service.DebuggerService
                    .GetEntryPointsESpaceNames(key, entryESpaceName!, false)
                    .Select(x => new EntryPoint(x));
            }
            catch (BridaNia.Communication.Identity.Exceptions.CommunicationException)
            { /* There are no available options */ }
        }


        // Local lists are never cached, because WebEntry children can change; remote lists are
        // cached until the next login change or a new SetEntryESpaceFor.
        if (key == activeESpace.Key)
            OmlEntryPointsInValid(activeESpace);
        else
            UpdateEntryPoint(activeESpace, entryPoints);

        // Get the currently selected entry point
        var selectedEntryPoint = GetSelectedEntryPointFor(activeESpace);
        // Swaps the stored selection for the matching item in the new list, so a name-only
        // selection becomes the local WebEntry form; if nothing matches, the selection becomes
        // null.
        if (selectedEntryPoint is not null)
        {
            // Get the new entry point considering the new entry points
            var newEntryPoint = entryPoints.Where(e => e.Equals(selectedEntryPoint.Value));

            EntryPoint? entrypoint = null;
            // If the entry point was found, save it. If not, set the entry point to null.
            if (!newEntryPoint.IsEmpty())
                entrypoint = newEntryPoint.First();

            // Ensure selected entry point is kept
            UpdateSelectedEntryPointFor(activeESpace, entrypoint);

        }

        return entryPoints;
    }


    private void OmlEntryPointsInValid(ESpace activeESpace)
    {
        espaceEntryPointList.Remove(activeESpace);
    }


    /// <summary>
    /// Retrieves the entry points from a given ESpace.
    /// </summary>
    /// <param name="activeESpace">The given ESpace.</param>
    /// <returns></returns>
    public IEnumerable<EntryPoint> GetEntryPointsListFor(ESpace activeESpace)
    {
        // If there was a call to a given eSpace previously, reuse it
        return espaceEntryPointList.TryGetValue(activeESpace, out var ret) ? ret : GetEntryPointButch(activeESpace);
    }

    private void UpdateEntryPoint(ESpace activeESpace, IEnumerable<EntryPoint> entryPoints)
    {
        espaceEntryPointList[activeESpace] = entryPoints;
    }

    /// <summary>
    /// Retrieves the entry point selected for a given ESpace.
    /// </summary>
    /// <param name="activeESpace">The given ESpace.</param>
    /// <returns></returns>
    public EntryPoint? GetSelectedEntryPointFor(ESpace activeESpace)
    {
        // Returns null both when nothing is selected and when the eSpace is unknown.
        return espaceSelectedEntryPoint.GetValueOrDefault(activeESpace);
    }

    /// <summary>
    /// Updates the selected entry point for a given ESpace.
    /// </summary>
    /// <param name="activeESpace">>The given ESpace.</param>
    /// <param name="entryPoint">The new selected entry point.</param>
    private void UpdateSelectedEntryPointFor(ESpace activeESpace, EntryPoint? entryPoint)
    {
        // Nothing to update when there is no new value and no previous entry
        if (entryPoint == null && !espaceSelectedEntryPoint.ContainsKey(activeESpace))
            return;

        // Data dump if there is a new value for entry point
        if (ServiceStudio.Runtime.Instance.Recorder.IsActive && entryPoint != null &&
            (!espaceSelectedEntryPoint.ContainsKey(activeESpace) ||
             (espaceSelectedEntryPoint[activeESpace] is { } current && current.Name != entryPoint.Value.Name)))
        {
            // Recorded only when the name actually changes or when an eSpace gets its first
            // selection, so re-setting the same entry point is not recorded again.
            ServiceStudio.Runtime.Instance.Recorder.RecordSelectEntryPoint(entryPoint.Value.Name);
        }

        // A null value is stored, not removed, once the eSpace has an entry, which keeps that
        // entry in place for later comparisons.
        espaceSelectedEntryPoint[activeESpace] = entryPoint;
    }

    /// <summary>
    /// Saves the given ESpace entry point to the settings file.
    /// </summary>
    /// <param name="currentEspace">The current ESpace.</param>
    /// <param name="entryPoint">The entry point to save.</param>
    private void SaveEntryPoint(ESpace currentEspace, EntryPoint? entryPoint)
    {
        if (entryPoint == null)
        {
            // A null selection deletes the saved association instead of storing an empty name.
            Settings.Instance.OmlEntryPointAssociations.Remove(currentEspace.Key.AsGuid);
        }
        else
        {
            // Only the name is persisted, so a restored entry point is always the name-only form
            // until GetEntryPointButch replaces it.
            Settings.Instance.OmlEntryPointAssociations[currentEspace.Key.AsGuid] = ((EntryPoint)entryPoint).Name;
        }
    }

    /// <summary>
    /// Reads the saved ESpace entry point from the settings file.
    /// </summary>
    /// <param name="currentEspace">The current ESpace.</param>
    /// <returns></returns>
    private EntryPoint? GetSavedEntryPointFor(ESpace currentEspace)
    {
        var savedEntryPoint = Settings.Instance.OmlEntryPointAssociations.GetValueOrDefault(currentEspace.Key.AsGuid);
        // The restored name is not checked here; SetSelectedEntryPointFor discards it if it is not
        // in the list.
        return savedEntryPoint is not null ? new EntryPoint(savedEntryPoint) : null;
    }


    /* Public interface */

    /// <summary>
    /// Updates the eSpace key and name from the entry point given module
    /// </summary>
    /// <param name="activeESpace">The current active eSpace.</param>
    /// <param name="entryESpaceKey">The entry point module's eSpace key.</param>
    /// <param name="entryESpaceName"> The entry point module's eSpace name.</param>
    public void SetEntryESpaceFor(ESpace activeESpace, ObjectKey entryESpaceKey, string entryESpaceName)
    {
        //If is the same module key set the its own eSpace display name, else use the entry eSpace name from OML
        if (activeESpace.Key == entryESpaceKey)
            entryESpaceName = activeESpace.DisplayName!;

        // Changing the entry eSpace drops the cached list so that the next request rebuilds it
        // against the new key.
        espaceEntryPointKeyAndName[activeESpace] =
            Pair.Create(entryESpaceKey, entryESpaceName);

        OmlEntryPointsInValid(activeESpace);
    }

    //Get information

    private Pair<ObjectKey, string?> GetEntryESpaceInfoFor(ESpace activeESpace)
    {

        // When nothing was set, the value is computed on each call and is not stored.
        return espaceEntryPointKeyAndName.TryGetValue(activeESpace, out var ret)
            ? ret
            : Debugger.DebuggerManager.CreateEntryESpace(activeESpace).AsKeyValuePair();
    }

    /// <summary>
    /// Retrieves the entry points eSpace key for a given module key.
    /// </summary>
    /// <param name="activeESpace">The given ESpace.</param>
    /// <returns></returns>
    public ObjectKey GetEntryESpaceKeyFor(ESpace activeESpace)
    {
        return GetEntryESpaceInfoFor(activeESpace).First;
    }

    /// <summary>
    /// Retrieves the active entry point eSpace name for a given module key.
    /// </summary>
    /// <param name="activeESpace">The given ESpace.</param>
    /// <returns></returns>
    public string? GetEntryESpaceNameFor(ESpace activeESpace)
    {
        return GetEntryESpaceInfoFor(activeESpace).Second;
    }
}
