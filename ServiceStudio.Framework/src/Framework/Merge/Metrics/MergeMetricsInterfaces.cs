/*
 * Collects telemetry for one merge session and reports it back. IMergeMetricsContext receives
 * start, stop and register calls while a merge runs, and exposes the gathered data as read-only
 * properties. Those properties return the other interfaces declared here: a record per eSpace, per
 * merge unit, per element and per property. The enums classify the merge's type, kind and final
 * state, and the class of each conflict.
 */
using System;
using System.Collections.Generic;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Merge;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Framework.Merge.Metrics
{
    /// <summary>
    /// Write-side calls are declared first and read-side properties after them; durations are
    /// reported as long values, and the timed phases are opened and closed by paired Start and Stop
    /// calls.
    /// </summary>
    public interface IMergeMetricsContext
    {
        /// <summary>
        /// FinishMerge, CancelMerge, OverrideMerge and FailMerge each end the session with a
        /// matching MergeState; FailMerge also supplies the error behind ErrorMessage.
        /// </summary>
        /// <summary>
        /// Opens the session for the three eSpaces of a merge; without a local and a foreign
        /// eSpace the session records nothing.
        /// </summary>
        void StartMerge(ServiceStudio.Model.ESpace localEspace, ServiceStudio.Model.ESpace foreignEspace, ServiceStudio.Model.ESpace baseEspace);
        void FinishMerge();
        void CancelMerge();
        void OverrideMerge();
        void FailMerge(Exception e);
        /// <summary>
        /// StartBuildMatchTree with StopBuildMatchTree, and StartMergeApply with StopMergeApply,
        /// bracket the two phases reported as BuildMatchTreeDuration and MergeApplyDuration.
        /// </summary>
        void StartBuildMatchTree();
        void StopBuildMatchTree();
        void StartMergeApply();
        void StopMergeApply();
        /// <summary>
        /// Takes no arguments, so it can only work on state the context already holds from earlier
        /// Register calls.
        /// </summary>
        void ProcessRegisteredConflicts();

        void RegisterMergeKind(MergeKind kind);
        /// <summary>
        /// Suggested actions are registered per Match and selected ones per PropertyPair; the
        /// element and property records below carry both as settable MergeAction properties.
        /// </summary>
        void RegisterSuggestedMergeAction(Match matchElement);
        void RegisterSelectedMergeAction(PropertyPair propertyPair);

        void RegisterMatchElementInfo(Match matchElement);

        /// <summary>
        /// These three bool flags are read back through RecoverPreviousMerge, IsFrom1CP and
        /// TryAutomaticMerge.
        /// </summary>
        void RegisterRecoverPreviousMerge(bool isMergeRecovered);
        void RegisterIsFrom1CP(bool isFrom1CP);
        void RegisterTryAutomaticMerge(bool isAutomaticMerge);

        void RegisterHasChanged(PropertyPair propertyPair);

        /// <summary>
        /// All three text-conflict calls take a PropertyPair and a line range from startLine to
        /// endLine; edit and toggle also pass a bool state, while import does not.
        /// </summary>
        void RegisterEditTextConflict(PropertyPair propertyPair, int startLine, int endLine, bool isResolved);
        void RegisterImportTextConflict(PropertyPair propertyPair, int startLine, int endLine);
        void RegisterToggleCheckTextConflict(PropertyPair propertyPair, int startLine, int endLine, bool isChecked);

        /// <summary>
        /// Four no-argument events, each matched by name to one of the GoToConflictModal counters
        /// read further down.
        /// </summary>
        void RegisterGoToConflictModalDisplayed();
        void RegisterGoToConflictModalAccepted();
        void RegisterGoToConflictModalSolvedWithLocal();
        void RegisterGoToConflictModalCanceled();

        void RegisterConflict(MergeElement mergeElement, ConflictType conflictType);
        void RegisterMergeUnitWithConflictDifference(MergeElement mergeElement);
        /// <summary>
        /// RegisterMergeEditorDisplay and RegisterMergeEditorClose bracket the span reported as
        /// MergeEditorDisplayedDuration.
        /// </summary>
        void RegisterMergeEditorDisplay();
        void RegisterMergeEditorClose();

        Guid Id { get; }
        DateTime MergeStartTime { get; }
        long MergeDuration { get; }
        long BuildMatchTreeDuration { get; }
        long MergeApplyDuration { get; }
        long MergeEditorDisplayedDuration { get; }
        MergeType MergeType { get; }
        MergeKind MergeKind { get; }
        MergeState MergeFinalState { get; }
        string ErrorMessage { get; }

        string ESpaceName { get; }
        IEnumerable<IMergeUnitWithDifferences> ElementPropertyWithDifference { get; }
        IEnumerable<IMergeUnitConflicts> MergeUnitElementsWithConflict { get; }
        IEnumerable<ElementKindCounter> ElementsKindCounter { get; }

        bool IsFrom1CP { get; }
        bool TryAutomaticMerge { get; }
        ESpaceOpenedFromSource MergeAfterOpenedFrom { get; }
        /// <summary>
        /// Nullable, unlike IsFrom1CP and TryAutomaticMerge, so besides true and false it can also
        /// report no value at all.
        /// </summary>
        bool? RecoverPreviousMerge { get; }
        IEnumerable<string> EnabledFeatures { get; }
        int GoToConflictModalDisplayCount { get; }
        int GoToConflictModalAcceptCount { get; }
        int GoToConflictModalSolvedWithLocalCount { get; }
        int GoToConflictModalCancelCount { get; }
        IESpaceInfo LocalESpaceInfo { get; }
        IESpaceInfo ForeignESpaceInfo { get; }
        IESpaceInfo BaseESpaceInfo { get; }
        ITelemetryParameters CustomTelemetry { get; }
    }

    /// <summary>
    /// Per-eSpace details, returned once for each of the local, foreign and base eSpaces through
    /// the context's three IESpaceInfo properties.
    /// </summary>
    public interface IESpaceInfo
    {
        string GeneralHash { get; }
        int LoadedRevision { get; }
        DateTime UploadDateTime { get; }
        string UploadServer { get; }
        string UploadUser { get; }
        bool IsPublished { get; }
    }

    /// <summary>
    /// Per-merge-unit conflict summary; the five counters after Conflicts line up by name with the
    /// ConflictType values other than Default.
    /// </summary>
    public interface IMergeUnitConflicts
    {
        string Element{ get; }
        bool StartedInConflict { get; }
        IEnumerable<IElementConflictInfo> ElementsInfo { get; }
        int Conflicts{ get; }
        int TextualConflicts{ get; }
        int CollectionOrderConflicts{ get; }
        int RemovedAndChangedConflicts{ get; }
        int ExtraConflicts{ get; }
        int UnknownConflicts { get; }
    }

    /// <summary>
    /// Adds a Match-keyed map of children with differences, so a merge unit carries its own
    /// differences and properties as well as those of its children.
    /// </summary>
    public interface IMergeUnitWithDifferences : IMergeElementWithDifferences, IMergeElementWithProperties
    {
        Dictionary<Match, IMergeElementWithDifferences> ChildrenWithDifferences { get; }
    }

    /// <summary>
    /// Element record identified by Key and linked to its parent by ParentKey; both action
    /// properties are settable, so the suggestion and the user's choice can be written after the
    /// record is built.
    /// </summary>
    public interface IMergeElementWithDifferences : IMergeElementWithProperties
    {
        string Key { get; }
        string DisplayName { get; }
        string Type { get; }
        string ParentKey { get; }
        DifferenceType VisibleDifferences { get; }
        MergeAction SuggestedAction { get; set; }
        MergeAction SelectedAction { get; set; }
    }

    public interface IMergeElementWithProperties
    {
        Dictionary<PropertyPair, IPropertyWithDifferences> PropertyWithDifferences { get; }
    }

    public interface IPropertyWithDifferences
    {
        string Property { get; }
        DifferenceType Differences { get; }
        MergeAction SuggestedAction { get; set; }
        MergeAction SelectedAction { get; set; }
        bool IsVisibleDifference { get; }
        PropertyType Type { get; }
        bool IsText { get; }
        /// <summary>
        /// HasChanged and IsPristine are the only writable flags here, so their state can change
        /// after the record exists.
        /// </summary>
        bool HasChanged { get; set; }
        bool IsPristine { get; set; }
        /// <summary>
        /// Keyed by a pair of ints, the same shape as the startLine and endLine taken by the
        /// context's text-conflict calls.
        /// </summary>
        Dictionary<Tuple<int, int>, TextConflict> TextConflicts { get; }
    }

    public enum MergeType
    {
        TwoWay,
        ThreeWay
    }

    /// <summary>
    /// Value passed to RegisterMergeKind and read back through the MergeKind property.
    /// </summary>
    public enum MergeKind
    {
        Automatic,
        Manual,
        // chosen: the tree holds no value for this
        Structured
    }

    /// <summary>
    /// End state read back through MergeFinalState.
    /// </summary>
    public enum MergeState
    {
        InCourse,
        Cancelled,
        Success,
        Failed,
        Override,
        // chosen: the tree holds no value for this
        Cancel,
        Error
    }

    /// <summary>
    /// One conflict record: its ConflictType, plus a snapshot of the property, the object and its
    /// parent, each with its own DifferenceType, and Custom key-value pairs for extra data.
    /// </summary>
    public interface IElementConflictInfo
    {
        ConflictType ConflictType { get; }
        IEnumerable<KeyValuePair<string, string>> Custom { get; }
        string PropertyName { get; }
        string PropertyPairTypeName { get; }
        string ObjectDisplayName { get; }
        bool IsActualObjectProperty { get; }
        DifferenceType PropertyDifference { get; }
        string ObjectKey { get; }
        string ObjectTypeName { get; }
        DifferenceType ObjectDifference { get; }
        MatchType MatchType { get; }
        bool IsMatchWithSameKey { get; }
        string ParentKey { get; }
        string ParentTypeName { get; }
        string ParentDisplayName { get; }
        DifferenceType ParentDifference { get; }
    }

    /// <summary>
    /// Class of a conflict; RegisterConflict takes it, and each IElementConflictInfo stores it.
    /// </summary>
    public enum ConflictType
    {
        Default,
        RemovedAndChanged,
        CollectionOrder,
        Textual,
        ExtraConflict,
        Unknown
    }
}
