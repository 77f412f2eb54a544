/*
 * Compares the current module with a package manifest during construction and keeps one message
 * for the change found. The constructor first indexes the module's site properties, session
 * variables, entities, reference entities, references, timers, roles and processes by merge id. It
 * then checks the enabled manifest entries, the indexed objects missing from the manifest, a few
 * module properties and finally the name. Each reported change overwrites the message, so the last
 * one found in that order is the one exposed.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Hashes;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry.Data;
using static ServiceStudio.Telemetry.SSTelemetry;
using Timer = ServiceStudio.Model.Timer;
using Process = ServiceStudio.Model.Flows.Process;

/// <summary>
/// Compares a module with the manifest of its last published package and keeps a message describing the change found.
/// </summary>
internal sealed class ESpaceChangeReporter
{
    private readonly ESpace eSpace;
    private readonly PackageManifest manifest;
    private readonly bool isTestAction;
    private MessageDefinition? message;
    /// <summary>
    /// Holds every collected object keyed by merge id, whether or not it requires 1CP; the
    /// Requires1CP filter is applied later, during the checks.
    /// </summary>
    private readonly Dictionary<MergeId, AbstractObject> objectsRequiring1CP = new Dictionary<MergeId, AbstractObject>();

    public ESpaceChangeReporter(ESpace eSpace, PackageManifest manifest, bool isTestAction)
    {
        this.isTestAction = isTestAction;
        this.eSpace = eSpace;
        this.manifest = manifest;

        // The index must exist before both object checks, which look objects up in it. Later
        // reports overwrite earlier ones, so a deleted timer followed by a renamed module leaves
        // only the changed-property message.
        CollectObjectsRequiring1CP();
        CheckPublishedObjects();
        CheckNewObjects();
        CheckESpaceProperties();

        if (eSpace.Name != manifest.Space.Name)
            ReportChangedProperty(eSpace, ESpace.NamePropertyDescriptor);
    }

    public MessageDefinition? Message => message;

    private void CheckNewObjects()
    {
        foreach (var pair in objectsRequiring1CP)
        {
            // Objects already in the manifest were handled by CheckPublishedObjects. ReportChange
            // finds no manifest entry for these objects and reports them as created.
            if (manifest.Objects.ContainsKey(pair.Key) || !pair.Value.Requires1CP)
                continue;

            ReportObject(pair.Value);
        }
    }

    private void CheckPublishedObjects()
    {
        // Disabled manifest entries are ignored, so removing their objects reports nothing.
        foreach (var entry in manifest.Objects.Values.Where(entry => entry.IsEnabled))
        {
            if (!objectsRequiring1CP.TryGetValue(entry.MergeId, out var obj))
            {
                ReportDeletedObject(entry.Name, entry.Kind);
                continue;
            }

            if (obj is ESpace)
                continue;

            // ReportChange sets a message here only when the object's full hash differs from the
            // manifest hash.
            if (obj.Requires1CP)
                ReportObject(obj);
        }
    }

    private void ReportObject(AbstractObject obj)
    {
        ReportChange(obj, obj.Name, obj.AbstractObjectKind);
    }

    private void ReportDeletedObject(string name, AbstractObjectKind kind)
    {
        ReportChange(null, name, kind);
    }

    private void ReportChangedProperty(ESpace space, PropertyDescriptor property)
    {
        // Unlike object changes, property changes are not sent to telemetry.
        message = MessageDefinition.GetMessage(
            isTestAction ? PresenterMessageId.TestAction_ChangedESpaceProperty : PresenterMessageId.Run_ChangedESpaceProperty,
            new[] { property.GetDisplayName(space) });
    }

    /// <summary>
    /// A null object means deleted, a missing manifest entry means created, and a differing full
    /// hash means changed; an equal hash leaves the message as it was. Telemetry records the Run_
    /// id name even for test actions.
    /// </summary>
    private void ReportChange(AbstractObject? obj, string name, AbstractObjectKind kind)
    {
        if (obj == null)
        {
            message = MessageDefinition.GetMessage(
                isTestAction ? PresenterMessageId.TestAction_DeletedObject : PresenterMessageId.Run_DeletedObject,
                new[] { name, kind.DisplayName });
            TrackChange(PresenterMessageId.Run_DeletedObject.ToString(), name, kind);
            return;
        }

        manifest.Objects.TryGetValue(obj.GetMergeId(), out var entry);

        if (entry == null)
        {
            message = MessageDefinition.GetMessage(
                isTestAction ? PresenterMessageId.TestAction_CreatedObject : PresenterMessageId.Run_CreatedObject,
                new[] { name, kind.DisplayName });
            TrackChange(PresenterMessageId.Run_CreatedObject.ToString(), name, kind);
            return;
        }

        if (obj.GetHash(HashType.Full) != entry.Hash)
        {
            message = MessageDefinition.GetMessage(
                isTestAction ? PresenterMessageId.TestAction_ChangedObject : PresenterMessageId.Run_ChangedObject,
                new[] { name, kind.DisplayName });
            TrackChange(PresenterMessageId.Run_ChangedObject.ToString(), name, kind);
        }
    }

    /// <summary>
    /// Sends one generic event carrying the change kind, the object kind's display name and the
    /// object name.
    /// </summary>
    private static void TrackChange(string messageKind, string name, AbstractObjectKind kind)
    {
        var parameters = new TelemetryParameters
        {
            { StringResources.LookupString(278010), messageKind },
            { StringResources.LookupString(278014), kind.DisplayName },
            { StringResources.LookupString(278001), name }
        };

        Statistics.Generic(StringResources.LookupString(278004), parameters, null, null);
    }

    private void CollectObjectsRequiring1CP()
    {
        eSpace.GetAllChildrenOfType<SiteProperty>().Apply(AddObject);
        eSpace.GetAllChildrenOfType<SessionVariable>().Apply(AddObject);
        eSpace.GetAllChildrenOfType<Entity>().Apply(AddObject);
        eSpace.GetAllChildrenOfType<ReferenceEntity>().Apply(AddObject);
        eSpace.GetAllChildrenOfType<Reference>().Apply(AddObject);
        eSpace.GetAllChildrenOfType<Timer>().Apply(AddObject);
        eSpace.GetAllChildrenOfType<Role>().Apply(AddObject);
        eSpace.GetAllChildrenOfType<Process>().Apply(AddObject);
    }

    private void CheckESpaceProperties()
    {
        if (eSpace.IsUserProvider != manifest.Space.IsUserProvider)
            ReportChangedProperty(eSpace, ESpace.IsUserProviderPropertyDescriptor);

        if (eSpace.UserProviderESpaceKey != manifest.Space.UserProviderESpaceKey)
            ReportChangedProperty(eSpace, ESpace.UserProviderESpaceNamePropertyDescriptor);

        if (eSpace.IsMultitenant != manifest.Space.IsMultitenant)
            ReportChangedProperty(eSpace, ESpace.IsMultitenantPropertyDescriptor);
    }

    private void AddObject(AbstractObject obj)
    {
        // Dictionary.Add throws if two collected objects share a merge id.
        objectsRequiring1CP.Add(obj.GetMergeId(), obj);
    }
}
