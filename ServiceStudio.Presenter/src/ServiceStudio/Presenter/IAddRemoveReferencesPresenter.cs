/*
 * Reference management presenter built on tree and list sub-presenters. It runs a processing
 * phase, lets matches be checked, then applies or cancels. Events report an apply, a failed apply,
 * the end of processing and changes in which commands are available.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.Merge;
using ServiceStudio.View;
using System;

namespace ServiceStudio.Presenter;

public interface IAddRemoveReferencesPresenter : ICommandTarget, IDisposable, IPresenter
{
    int HelpId { get; }
    bool HasCommandsAvailable { get; }
    bool CanRefreshAll { get; }
    IReferenceTreePresenter ReferenceTreePresenter { get; }
    IReferenceListPresenter ReferenceListPresenter { get; }
    ITopLevelPresenter TopLevelPresenter { get; }
    ReferenceListMode ReferenceListMode { get; }
    void SetIsChecked(Match match, bool value);
    /// <summary>
    /// Lookups by ObjectKey: first find the producer match, then pass it to FindMatchElementByKey
    /// to find an element within that producer.
    /// </summary>
    Match FindProducerMatch(ObjectKey producerKey);
    Match FindMatchElementByKey(Match producer, ObjectKey elementKey);
    event Action Applied;
    event Action FinishedProcessing;
    event Action ApplyFailed;
    event Action CommandsAvailabilityChanged;
    void StartProcessing(bool refManagerAlreadyInitialized, TimeSpan timeToLogin, bool forceCheckInitialReference);
    void CancelProcessing();
    void Apply();
    void RefreshAll();
    void Cancel();
    bool CanBeClosed();
}
