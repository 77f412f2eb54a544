/*
 * Checks whether the data model objects sent to a merge still match a package manifest, and builds
 * a message that lists those that don't. The constructor does all the work. It indexes entities,
 * user-visible reference entities and references by merge id, then checks each one against the
 * manifest's objects. References and reference entities count as outdated only when they are
 * missing from the manifest; other entities also count when their used-elements hash differs from
 * the manifest entry. The results are read through IsUpToDate and OutdatedMessage, and the
 * message's wording depends on the merge kind passed in.
 */
using ServiceStudio.Hashes;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using System.Text;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;

internal sealed class OutdatedDataModelChecker
{
    /// <summary>
    /// True when no object was reported as missing or changed; the constructor sets it once.
    /// </summary>
    public bool IsUpToDate => _shouldCloseMergeAssistant;
    /// <summary>
    /// Null while IsUpToDate is true, because the message is built only when at least one object
    /// was reported.
    /// </summary>
    public MessageDefinition OutdatedMessage => _messageOnClose;

    private readonly HashSet<AbstractObject> _processedObjects;
    private readonly PackageManifest _packageManifest;
    private readonly bool _isMergeConflict;
    private readonly IAggregatorPresenter? _model;
    private readonly AbstractDataSet? _dataSetSub;
    /// <summary>
    /// Keyed by merge id; Dictionary.Add throws if two processed objects share a merge id.
    /// </summary>
    private readonly Dictionary<MergeId, AbstractObject> _objectsSentToMerge;

    private bool _shouldCloseMergeAssistant = true;
    private MessageDefinition? _messageOnClose;
    public OutdatedDataModelChecker(HashSet<AbstractObject> processedObjects, PackageManifest packageManifest, bool typeOfMerge, IAggregatorPresenter? model, AbstractDataSet? dataSetSub = null)
    {
        _processedObjects = processedObjects;
        _packageManifest = packageManifest;
        _isMergeConflict = typeOfMerge;
        _model = model;
        _dataSetSub = dataSetSub;
        _objectsSentToMerge = new Dictionary<MergeId, AbstractObject>();
        _messageOnClose = null;

        PopulateObjectsSentToMerge();
        CheckForDataModelOutdated();
    }

    private void PopulateObjectsSentToMerge()
    {
        _processedObjects.OfType<Entity>().Apply(AddEntity);
        // Reference entities that are not user visible are left out, so they are never reported.
        _processedObjects.OfType<ReferenceEntity>().Where(x => x.IsUserVisible).Apply(AddReferenceEntity);
        _processedObjects.OfType<Reference>().Apply(AddReference);
    }

    private void CheckForDataModelOutdated()
    {
        var stringBuilder = new StringBuilder();

        foreach (var pair in _objectsSentToMerge)
        {
            // References and reference entities are only checked for presence in the manifest, not
            // for content changes.
            if (pair.Value is Reference || pair.Value is ReferenceEntity)
            {
                PopulateStringsOfRejectedObjects(pair.Value, pair.Value.Name, pair.Value.AbstractObjectKind, stringBuilder);
                continue;
            }

            PopulateStringsOfRejectedObjectsIncludingChangedObjects(pair.Value, pair.Value.Name, pair.Value.AbstractObjectKind, stringBuilder);
        }

        // Each reported object appends one line, so an empty builder means every object was found
        // and unchanged.
        if (stringBuilder.IsEmpty())
        {
            _shouldCloseMergeAssistant = true;
            return;
        }

        _shouldCloseMergeAssistant = false;
        // When _isMergeConflict is false the message carries only the list; otherwise it also
        // carries the refresh list that TestQuery builds from the model and data set.
        if (!_isMergeConflict)
        {
            _messageOnClose = MessageDefinition.GetMessage(PresenterMessageId.TestQuery_OudatedDataModel, stringBuilder.ToString());
            return;
        }

        var refreshList = TestQuery.GetEntityDataModeMessage(_model, _dataSetSub);

        _messageOnClose = MessageDefinition.GetMessage(PresenterMessageId.PreviewData_OutdatedDataModel, stringBuilder.ToString(), refreshList);
    }

    private bool PopulateStringsOfRejectedObjects(AbstractObject abstractObject, string objectName, AbstractObjectKind objectType, StringBuilder content)
    {
        if (!_packageManifest.Objects.TryGetValue(abstractObject.GetMergeId(), out ObjectEntry? entry))
        {
            // An object absent from the manifest is worded as a referenced object when it sits
            // inside a Reference, and as a created object otherwise.
            var key = abstractObject.IsInside<Reference>() ? PresenterMessageId.TestQuery_ReferencedObject : PresenterMessageId.TestQuery_CreatedObject;
            // Each reported object becomes a newline, a tab and an asterisk, followed by the
            // message detail.
            content.Append("\n\t *" + MessageDefinition.GetMessage(key, objectName, objectType.DisplayName).Detail);
            return true;
        }
        return false;
    }

    private bool PopulateStringsOfRejectedObjectsIncludingChangedObjects(AbstractObject abstractObject, string objectName, AbstractObjectKind objectType, StringBuilder content)
    {
        // Looked up before the presence check so the entry is at hand for the hash comparison; the
        // lookup's return value is ignored here.
        _packageManifest.Objects.TryGetValue(abstractObject.GetMergeId(), out ObjectEntry? entry);
        if (PopulateStringsOfRejectedObjects(abstractObject, objectName, objectType, content))
        {
            return true;
        }

        // Reached only when the presence check found the entry, so entry is not null here; a
        // differing used-elements hash reports the object as changed.
        if (abstractObject.GetHash(HashType.UsedElements) != entry!.Hash)
        {
            content.Append("\n\t *" + MessageDefinition.GetMessage(PresenterMessageId.TestQuery_ChangedObject, objectName, objectType.DisplayName).Detail);
            return true;
        }

        return false;
    }

    private void AddEntity(Entity entity) => 
                     _objectsSentToMerge.Add(entity.GetMergeId(), entity);
    private void AddReferenceEntity(ReferenceEntity referenceEntity) => 
                     _objectsSentToMerge.Add(referenceEntity.GetMergeId(), referenceEntity);
    private void AddReference(Reference referenceNode) => 
                     _objectsSentToMerge.Add(referenceNode.GetMergeId(), referenceNode);
}
