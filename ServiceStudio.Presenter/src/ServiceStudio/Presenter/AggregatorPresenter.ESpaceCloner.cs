#nullable disable
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter : AbstractPresenter, IAggregatorDropTarget, IAggregatorPresenter, IAggregatorPresenterWithPublishSupport, ICustomTelemetryProvider, IEditorPresenterHost, ITelemetryInteractionProvider
    {
        /// <summary>
        /// Clones or saves as the eSpaces shown by this aggregator presenter and keeps a periodic automatic save
        /// of the active eSpace.
        /// </summary>
        internal partial class ESpaceCloner : IDisposable
        {
            /// <summary>
            /// Clones the given eSpace, optionally saving the clone to a path picked by the user, and opens it.
            /// </summary>
            /// <param name="sourceEspace">The eSpace to clone.</param>
            /// <param name="cloneSaveAsActiveEspaceSave">
            /// If true, a save file dialog is shown and the clone is saved to the chosen path and named after it.
            /// </param>
            /// <param name="preserveIds">Passed to the clone operation.</param>
            /// <param name="newEspace">The eSpace created by the clone.</param>
            /// <param name="parentKey">Passed to the clone operation.</param>
            /// <returns>
            /// The opened eSpace, or null if the user cancelled the save file dialog.
            /// </returns>
            public ESpace OpenOrCloneESpace(ESpace sourceEspace, bool cloneSaveAsActiveEspaceSave, bool preserveIds,
                out ESpace newEspace, ObjectKey parentKey = null)
            {
                // Both stay null unless the save-as branch runs; newEspace is an out parameter, so
                // it must be assigned before any return, including the cancel path.
                string savePath = null;
                newEspace = null;

                if (cloneSaveAsActiveEspaceSave)
                {
                    // The dialog starts in the folder of the source's last save path, when it has
                    // one.
                    savePath = PromptForSavePath(sourceEspace, "SavePresenter_SaveChangesTypeESpaceTitle");

                    // An empty path means the user cancelled the dialog, so nothing is cloned and
                    // null is returned with newEspace still null.
                    if (StringUtils.IsEmpty(savePath))
                    {
                        return null;
                    }
                }

                // Save-as names the clone after the chosen file, e.g. "C:\x\Orders2.oml" gives
                // "Orders2"; a plain clone prefixes the source name, e.g. "Orders" gives
                // "CloneModuleOrders".
                string targetName = cloneSaveAsActiveEspaceSave ? Path.GetFileNameWithoutExtension(savePath) :
                    "CloneModule" + sourceEspace.Name;

                UpgradeInfoProvider upgradeInfo = new UpgradeInfoProvider(presenter.ServerCommunicationsProvider, null);
                IAggregatorPresenter aggregatorPresenter;

                // When the source already has an aggregator, its presenter state is stored before
                // cloning; otherwise the state is cleared and the clone runs as a very slow
                // upgrade-before-save operation.
                if (Runtime.Instance.HasAggregatorFor(sourceEspace))
                {
                    newEspace = Runtime.Instance.DoSlowOperation(presenter, () =>
                    {
                        sourceEspace.StorePresenterState();

                        // The initializer delegate renames the clone, drops the copied icon and
                        // unlocks the header, so the copy is never shown under the source's name
                        // or icon.
                        return (ESpace)sourceEspace.Clone(sourceEspace.LastSavePath, upgradeInfo, true, preserveIds, delegate(ESpace e)
                        {
                            e.SetName(targetName);
                            e.Image = null; // clear eSpace icon
                            e.Oml.Header.Unlock(ResourceStrings.GetLiteralSix());
                        },
                        parentKey);
                    });
                }
                else
                {
                    // Captured by the delegate below, because the very slow operation returns no
                    // value.
                    ESpace clonedEspace = null;

                    RuntimeImplementation.DoVerySlowOperation(presenter, "SavePresenter_SaveChangesType" + sourceEspace.Name + "Title", delegate
                    {
                        sourceEspace.ClearPresenterState();

                        clonedEspace = sourceEspace.Clone(sourceEspace.LastSavePath, upgradeInfo, true, preserveIds, delegate(ESpace e)
                        {
                            e.SetName(targetName);
                            e.Image = null; // clear eSpace icon
                            e.Oml.Header.Unlock(ResourceStrings.GetLiteralSix());
                        },
                        parentKey);

                    }, VerySlowOperationId.UpgradeBeforeSave);

                    newEspace = clonedEspace;
                }

                // The clone is written to disk before it is opened, so the recent-modules entry
                // points to a file that already exists.
                if (cloneSaveAsActiveEspaceSave)
                {
                    newEspace.Save(savePath);

                    // store newly saved e-Space in MRU list
                    Settings.Instance.StoreRecentModuleFromDisk(
                        new RecentItemInfo()
                        {
                            Path = savePath,
                            LastOpenedDate = DateTime.UtcNow
                        });
                }

                // With multiple modules allowed, the clone opens in this same presenter; otherwise
                // an aggregator is looked up or created for the clone's name.
                aggregatorPresenter = Settings.Instance.AllowMultipleESpaces ? presenter : RuntimeImplementation.Instance.GetAggregatorFor(presenter, null, false, targetName, false, false);
                // Silent mode only covers the open call; the finally block always resets it, even
                // when opening throws.
                aggregatorPresenter.ServerSilentMode = true;
                try
                {
                    ESpace newOpenedEspace = aggregatorPresenter.OpenESpace(newEspace);
                    // Opening can return a different module than the one passed in; the clone is
                    // then closed and the module that was opened is returned, and no clone message
                    // is shown.
                    if (!object.Equals(newOpenedEspace, newEspace))
                    {
                        // If we didn't open the created eSpace another was opened, so we need to close the one we just created
                        newEspace.Close();

                        return newOpenedEspace;
                    }
                }
                finally
                {
                    aggregatorPresenter.ResetServerSilentMode();
                }

                // The message differs depending on whether independent modules can be published to
                // an application.
                Runtime.Instance.ShowMessage(aggregatorPresenter, Common.FeatureManagement.FeaturesProvider.Values.PublishIndependentModuleToApplication ? MessageDefinition.GetMessage(PresenterMessageId.Clone) :
                    MessageDefinition.GetMessage(PresenterMessageId.CloneToIndependentModules));
                return newEspace;
            }

            /// <summary>
            /// Returns the chosen path, or an empty value when the user cancels.
            /// </summary>
            private string PromptForSavePath(ESpace espace, string saveType)
            {
                if (StringUtils.IsEmpty(espace.LastSavePath))
                {
                    return Runtime.Instance.ShowSaveFileDialog(presenter, saveType, Runtime.LastUsedFolder.Save, espace.DisplayName, Runtime.FileDialogFilter.Oml);
                }

                // The last-save folder setting is changed for the time of the dialog only; it is
                // put back only when the dialog is cancelled, so an accepted save keeps the new
                // folder.
                string originalLastUsedSaveFolder = Settings.Instance.LastSaveESpaceFolder;
                string tempSaveFolder = null;
                try
                {
                    Settings.Instance.LastSaveESpaceFolder = Path.GetDirectoryName(espace.LastSavePath);
                    tempSaveFolder = Runtime.Instance.ShowSaveFileDialog(presenter, saveType, Runtime.LastUsedFolder.Save, Path.GetFileName(espace.LastSavePath), Runtime.FileDialogFilter.Oml);
                }
                finally
                {
                    if (StringUtils.IsEmpty(tempSaveFolder))
                    {
                        Settings.Instance.LastSaveESpaceFolder = originalLastUsedSaveFolder;
                    }
                }

                return tempSaveFolder;
            }

            /// <summary>
            /// Stops the timer and deletes the last automatic save file, then starts the timer again.
            /// </summary>
            public void CleanUpAutoSaveFile()
            {
                // The file is deleted under saveLock, so it cannot happen while an automatic save
                // is writing to the same path.
                try
                {
                    lock (saveLock)
                    {
                        // The timer is stopped first so no tick queues a save during the delete;
                        // the finally block restarts it even when the delete throws.
                        StopAutoSaveTimer();

                        // SavedPath is kept after the delete, so the next automatic save reuses
                        // the same file name.
                        if (SavedPath != null)
                        {
                            if (File.Exists(SavedPath))
                            {
                                File.Delete(SavedPath);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    presenter.GetGeneralLogger().LogException(e);
                }
                finally
                {
                    this.RestartAutoSaveTimer();
                }
            }

            /// <summary>
            /// Starts a periodic and cancellable timer that triggers automatic saves, given that the automatic save feature
            /// is enabled.
            /// </summary>
            public void RestartAutoSaveTimer()
            {
                if (Settings.Instance.AllowMultipleESpaces) //Can't autosave when allowing multiple espaces.
                {
                    return;
                }

                // A timer that already exists is left running, so calling this twice never starts
                // two timers; no automatic save runs while a debugger is attached.
                if (autoSaveTimer != null
                    || !Settings.Instance.AutoSaveEnabled
                    || System.Diagnostics.Debugger.IsAttached
                ) {
                    return;
                }

                // AutoSaveInterval is in seconds, e.g. 300 gives a first tick after 5 minutes and
                // then one tick every 5 minutes.
                TimeSpan saveInterval = TimeSpan.FromSeconds(Settings.Instance.AutoSaveInterval);
                autoSaveTimer = new CancellableTimer(OnAutoSaveTimerTick, // invokes Save automatically after the given interval
                    null, saveInterval, saveInterval);
            }

            /// <summary>
            /// Represents a callback for a periodic automatic timer that triggers a save operation.
            /// </summary>
            /// <param name="obj">Not in use</param>
            /// <param name="cancellationToken">The token for observing a cancellation request.</param>
            private void OnAutoSaveTimerTick(object obj, CancellationToken cancellationToken)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                if (presenter != null) // could be it is being closed
                {
                    // SafeExecute keeps an exception from an automatic save from closing the
                    // application.
                    Runtime.SafeExecute(ExceptionType.AutoSave, delegate()
                    { // avoids app closing when an exception occurs
                        AutoSaveIfNeeded(cancellationToken);
                    }, presenter.GetPresenterContext());
                }
            }

            /// <summary>
            /// Runs as a chain of steps: update signatures in the presenter context, serialize the
            /// module, then write the bytes. The locals are shared between the steps through their
            /// closures.
            /// </summary>
            private void RunAutoSave(ESpace targetEspace, CancellationToken cancellationToken)
            {
                presenter.GetGeneralLogger().LogOperation(TelemetryConstants.Events.EDITORS_SAVING_ESPACE, "SaveESpaceProtected");

                byte[] serializedBytes = null;
                Exception caughtException = null;
                bool wasModified = false;
                bool writeSucceeded = false;

                Task task = presenter.ExecuteInContext(() =>
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;  // don't do anything if already cancelled
                    }

                    if (targetEspace == null)
                    {
                        return; // eSpace deleted
                    }

                    // Set only when the module is really saved; LogAutoSaveResult restores it from
                    // isSaving.
                    SetSaveInProgress(true);

                    Command.Execute(presenter.GetPresenterContext(), "Update signatures of " + targetEspace.Name, delegate()
                    {
                        if (!cancellationToken.IsCancellationRequested) // don't do anything if already cancelled
                        {
                            targetEspace.UpdateSignatures();
                        }

                        return null;
                    }, Guid.Empty, false, true);
                }, true);

                // Runs only if the signature update faults, so the queued flag is still cleared
                // and the result is still logged.
                task
                    .ContinueWith(unused => LogAutoSaveResult(wasModified, writeSucceeded, caughtException, cancellationToken),
                        cancellationToken,
                        TaskContinuationOptions.OnlyOnFaulted,
                        TaskScheduler.Current);

                // NotOnFaulted together with the token means this step is skipped when the update
                // faulted or the save was cancelled.
                Task finalizeTask = task.ContinueWith(
                    unused =>
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;    // don't do anything if already cancelled
                        }

                        if (targetEspace == null)
                        {
                            return; // eSpace deleted
                        }

                        Command.Execute(presenter.GetPresenterContext(), "Serialize and store e-space for " + targetEspace.Name,
                            delegate()
                        {
                            try {
                                serializedBytes = targetEspace.GetBytes(out wasModified, null, default(ESpace.SaveMode), true, true);
                            }
                            catch (OutOfMemoryException)
                            {
                                // When out of memory, the write step sees null bytes and skips the
                                // write; other exceptions are kept so they can be logged.
                                serializedBytes = null;
                            }
                            catch (Exception e)
                            {
                                caughtException = e;
                            }
                            return null;
                        }, Guid.Empty, false, true);
                    },
                    cancellationToken,
                    TaskContinuationOptions.NotOnFaulted,
                    TaskScheduler.Current);

                // Covers a fault in the serialization step in the same way as the first fault
                // handler.
                finalizeTask
                    .ContinueWith(
                        unused => LogAutoSaveResult(wasModified, writeSucceeded, caughtException, cancellationToken),
                        cancellationToken,
                        TaskContinuationOptions.OnlyOnFaulted,
                        TaskScheduler.Current);

                finalizeTask
                    .ContinueWith(
                        unused =>
                        {   // dump e-space to file
                            // The finally block logs the result and clears the queued flag on
                            // every early return below.
                            try
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    return; // don't do anything if already cancelled
                                }

                                if (!wasModified)
                                {
                                    return; // nothing changed
                                }

                                if (serializedBytes == null)
                                {
                                    return; // couldn't generate content
                                }

                                if (!Directory.Exists(RuntimeImplementation.AutoSavePath))
                                {
                                    Directory.CreateDirectory(RuntimeImplementation.AutoSavePath);
                                }

                                // The name is chosen once per cloner. It starts with the process
                                // id, so the next run can find the latest automatic save, and up
                                // to three random names are tried to avoid an existing file.
                                if (StringUtils.IsEmpty(SavedPath))
                                {
                                    for (int i = 0; i < 3; i++)
                                    {
                                        SavedPath = // store config file path content to find latest auto save in the next run
                                            Path.Combine(
                                                RuntimeImplementation.AutoSavePath,
                                                Process.GetCurrentProcess().Id + "-" + Path.GetRandomFileName() + ".config"
                                            );

                                        if (File.Exists(SavedPath))
                                        {
                                            SavedPath = null;
                                        }
                                    }

                                    DebugExtensions.MustNotBeEmpty(SavedPath, "We wasn't able to generate a random autosave file name. This should never happen");
                                }

                                // The same lock as the cleanup, so a file that was just deleted is
                                // not written again in the middle of the delete.
                                lock (saveLock)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        return; // don't do anything if already cancelled
                                    }
                                    writeSucceeded = RuntimeImplementation.Instance.WriteBinary(presenter,
                                        "AutoSaveConfigurationFile", // can fail silently
                                        SavedPath,
                                        serializedBytes,
                                        true);
                                }
                            }
                            finally
                            {
                                LogAutoSaveResult(wasModified, writeSucceeded, caughtException, cancellationToken);
                            }
                        },
                        CancellationToken.None,
                        TaskContinuationOptions.NotOnFaulted,
                        TaskScheduler.Current);
            }

            /// <summary>
            /// Clears the queued flag so the next tick can save again; this must run on every path,
            /// or automatic saves stop for good.
            /// </summary>
            private void LogAutoSaveResult(bool loadedUserControlsSaved, bool save, Exception exception,
                                             CancellationToken cancel)
            {
                autoSaveQueued = false;
                SetSaveInProgress(isSaving);

                IGeneralLogger logger = presenter.GetGeneralLogger();

                if (exception != null)
                {
                    logger.LogException(exception);
                }

                logger.LogOperation(TelemetryConstants.Events.EDITORS_SAVING_ESPACE, cancel.IsCancellationRequested ? TelemetryConstants.Events.EspaceSavingFinished : TelemetryConstants.Events.EspaceSavingCancelled);

                SSTelemetry.SystemEvent.Generic(TelemetryConstants.Events.EDITORS_SAVING_ESPACE,
                parameters: new TelemetryParameters
                {
                    { TelemetryConstants.Parameters.UserControlsSaved, loadedUserControlsSaved },
                    { TelemetryConstants.Parameters.SaveSucceeded, save },
                    { TelemetryConstants.Parameters.Exception, exception?.ToString() },
                    { TelemetryConstants.Parameters.Cancelled, cancel.IsCancellationRequested }
                });
            }

            /// <summary>
            /// Automatically saves the active eSpace, unless the automatic save is disabled, a save is already in
            /// progress or queued, or the eSpace is still loading or importing.
            /// </summary>
            ///<param name="token">The cancellation token.</param>
            private void AutoSaveIfNeeded(CancellationToken token)
            {
                // A null timer means the timer was stopped after this tick was queued.
                if (autoSaveTimer == null)
                {
                    return;
                }

                if (!Settings.Instance.AutoSaveEnabled)
                {
                    return;
                }

                ESpace currentEspace = presenter.ActiveESpace;

                // A null active module passes this check; RunAutoSave then returns early, and
                // autoSaveQueued stays true.
                if (isSaving || autoSaveQueued || (currentEspace is { IsLoadingOrImporting: true }) || (currentEspace is { IsLoaded: false }))
                {
                    return;
                }

                // Set before the save starts so that overlapping ticks skip while this save is
                // still pending.
                autoSaveQueued = true;

                RunAutoSave(currentEspace, token);
            }

            /// <summary>
            /// Shows a warning message saying that the eSpace could not be saved due to denied access.
            /// </summary>
            /// <returns>
            /// True if the user confirmed the message. False otherwise.
            /// </returns>
            private bool ShowSaveAccessDenied()
            {
                return
                    Runtime.Instance.ShowMessage(presenter, PresenterMessageId.EspaceSaveAccessDenied)
                    == ShowMessageResult.Ok;
            }

            /// <summary>
            /// Determines if the current user has access to write at the specified path.
            /// </summary>
            /// <param name="path">The path to check</param>
            /// <returns>True if the current user has write access; False, if not.</returns>
            static private bool CanWriteFile(string path)
            {
                FileInfo fileInfo = new FileInfo(path);

                // A read-only file counts as not writable without trying to open it.
                if (fileInfo.Exists && (fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    return false;
                }

                try
                {
                    if (fileInfo.Exists)
                    {   // file exists so simply try to open the file without allow anyone else to access it
                        // Opening for append checks access without changing the file's content.
                        File.Open(fileInfo.FullName, FileMode.Append, FileAccess.Write).Close();
                        return true;
                    }

                    // A file that does not exist is created and then removed, to test write access
                    // to its folder.
                    File.Create(fileInfo.FullName).Close();
                    File.Delete(fileInfo.FullName);
                    return true;
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }
                catch (IOException)
                {
                    return false;
                }
            }

            /// <summary>
            /// Setting the field to null lets RestartAutoSaveTimer create a new timer.
            /// </summary>
            private void StopAutoSaveTimer()
            {
                if (autoSaveTimer == null)
                {
                    return;
                }

                autoSaveTimer.Dispose();
                autoSaveTimer = null;
            }

            public void Dispose()
            {
                StopAutoSaveTimer();
            }
        }
    }
}
