/*
 * Saves a module to disk, asking for a path when none is given or when the given one cannot be
 * written. For the whole save it coordinates with autosave: it stops the autosave timer, marks the
 * status bar busy, and on every exit restarts the timer. A successful save renames a never-saved,
 * default-named module after the chosen file, writes the module during a slow operation, records
 * it among recent modules and removes the autosave file.
 */
using System;
using System.IO;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.UserSettings;
namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter
    {
        internal partial class ESpaceCloner : IDisposable
        {
            private readonly IAggregatorPresenter presenter;
            /// <summary>
            /// True only while SaveESpace runs; its finally block resets it.
            /// </summary>
            private bool isSaving;
            private bool autoSaveQueued;
            private CancellableTimer autoSaveTimer;
            private string savedPath;
            private readonly object saveLock = new object();
            public ESpaceCloner(IAggregatorPresenter presenter)
            {
                this.presenter = presenter;
            }
            public string SavedPath
            {
                get
                {
                    return savedPath;
                }
                private set
                {
                    savedPath = value;
                }
            }
            private sealed class SaveContext
            {
                public ESpace espace;
                public string savePath;
                public bool forceOverwrite;
                public ESpaceCloner owner;
                public byte[] savedBytes;

                /// <summary>
                /// Writes the module to the chosen path; a path the user may not write to leaves
                /// savedBytes null, which the caller takes as a failed save.
                /// </summary>
                internal void SaveWithAccessCheck()
                {
                    try
                    {
                        savedBytes = espace.Save(savePath);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        savedBytes = null;
                    }
                }
            }

            private void SetSaveInProgress(bool value)
            {
                presenter.StatusBarPresenter.IsSaveInProgress = value;
            }
            /// <summary>
            /// Returns false when the user abandons choosing a path or the write hits
            /// UnauthorizedAccessException; moduleBinaryKeys holds the saved bytes only on success
            /// and is null otherwise.
            /// </summary>
            public bool SaveESpace(ESpace esp, string path, bool showSaveAsDialog, out byte[] moduleBinaryKeys)
            {
                var saveContext = new SaveContext
                {
                    espace = esp,
                    savePath = path,
                    forceOverwrite = showSaveAsDialog,
                    owner = this
                };
                try
                {
                    isSaving = true;
                    moduleBinaryKeys = null;
                    StopAutoSaveTimer();
                    SetSaveInProgress(true);
                    // Decided before any prompt: only a module never saved and still on its
                    // default name is renamed after the file.
                    bool shouldSetDefaultName = StringUtils.IsEmpty(saveContext.espace.LastSavePath) && saveContext.espace.HasDefaultName();
                    // An empty path triggers a prompt, and an unwritable path shows an
                    // access-denied message; declining that message ends with no path, while
                    // accepting it prompts again. The loop ends once a writable path is set or the
                    // prompt returns empty.
                    do
                    {
                        bool needToComputePath = StringUtils.IsEmpty(saveContext.savePath);
                        if (!StringUtils.IsEmpty(saveContext.savePath) && !CanWriteFile(saveContext.savePath))
                        {
                            needToComputePath = true;
                            if (!ShowSaveAccessDenied())
                            {
                                saveContext.savePath = null;
                                break;
                            }
                        }
                        if (!needToComputePath) break;
                        saveContext.savePath = PromptForSavePath(saveContext.espace, StringResources.LookupString(22467));
                    } while (!StringUtils.IsEmpty(saveContext.savePath));
                    if (StringUtils.IsEmpty(saveContext.savePath))
                    {
                        return false;
                    }
                    if (shouldSetDefaultName)
                    {
                        // Example: saving to a file named Orders, with any extension, renames the
                        // module to Orders.
                        string moduleName = Path.GetFileNameWithoutExtension(saveContext.savePath);
                        if (Command.IsInsideCommand(presenter))
                        {
                            Command.ChangeCurrentCommandDescription(presenter, ESpace.NamePropertyDescriptor.GetChangeCommandDisplayName(saveContext.espace, moduleName));
                        }
                        PropertiesCommands.ChangeProperty(saveContext.espace, ESpace.NamePropertyDescriptor, moduleName, Guid.NewGuid(), presenter);
                    }
                    // Cleared so that a leftover value cannot pass for success; null after the
                    // slow operation means the write was denied.
                    saveContext.savedBytes = null;
                    Runtime.Instance.DoSlowOperation(presenter, saveContext.SaveWithAccessCheck);
                    if (saveContext.savedBytes == null)
                    {
                        return false;
                    }
                    moduleBinaryKeys = saveContext.savedBytes;
                    presenter.RefreshAfterLoad();
                    Settings.Instance.StoreRecentModuleFromDisk(new RecentItemInfo()
                    {
                        HostInfo = presenter.ServerCommunicationsProvider.LoginInfo.HostInfo,
                        ESpace = saveContext.espace.Name,
                        Path = saveContext.savePath,
                        LastOpenedDate = DateTime.UtcNow
                    });
                    RuntimeImplementation.OnAfterSave(saveContext.espace);
                    CleanUpAutoSaveFile();

                    return true;
                }
                finally
                {
                    // Runs on every exit, including early returns; the busy indicator stays on if
                    // an autosave was queued in the meantime.
                    isSaving = false;
                    SetSaveInProgress(autoSaveQueued);
                    RestartAutoSaveTimer();
                }
            }
        }
    }
}
