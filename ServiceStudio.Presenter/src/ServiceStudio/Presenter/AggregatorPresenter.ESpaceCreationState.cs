/*
 * Opens a module from a file path or from in-memory content. It reads only the module header first
 * and passes it through a chain of checks: missing file, segmentation kind, upgrade version, model
 * features, licence, and protected or content modules. Each failed check shows a message and
 * returns null, and most of them also invoke OnOpened. Only after all checks does it build a load
 * delegate and run it inside a cancellable very-slow operation. On success it sends timing
 * telemetry, raises the loaded event and attaches runtime properties. IO, invalid-data and other
 * failures become messages or an AttachmentException that carries the path, the header name if it
 * was read, and the content.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter
    {
        internal partial class ESpaceCoordinator : IFeatureFlagged
        {
            // No feature flag stops a module's saved editor layout from being restored when it opens.
            public bool IsEnabled => false; // chosen: the tree holds no value for this

            /// <summary>
            /// Telemetry parameter names of a module that uses model features this build does not support.
            /// </summary>
            private static class AggregatorPresenterTelemetryParameters
            {
                /// <summary>
                /// Key that records in the unsupported-feature telemetry whether the failing open
                /// was a merge, taken from IsReadOnly.
                /// </summary>
                internal const string UnsupportedMFIsMerging = "UnsupportedMFIsMerging"; // chosen: the tree holds no value for this
                internal const string MissingUnsupportedMF = "MissingUnsupportedMF"; // chosen: the tree holds no value for this
            }

            /// <summary>
            /// Messages of the invalid-data errors the module loader (BridaNia.Model.Implementation Oml) raises for a file it
            /// cannot read and for a file whose header it does not recognise.
            /// </summary>
            private static class OmlLoadMessages
            {
                /// <summary>
                /// MessageExceptionMatching compares these by exact string equality, so they must
                /// match the loader's message text character for character; any other
                /// InvalidDataException message falls through to the generic invalid-format error.
                /// </summary>
                internal const string BEXDecompressExceptionMessage = "Error while loading architecture in OML";
                internal const string BEXHeaderExceptionMessage = "Architecture file is not a valid BridaNia component/module.";
            }

            internal sealed partial class ESpaceCreationState
            {
                /// <summary>
                /// Returns the loaded module, or null when a check fails, the user cancels or the
                /// slow operation does not complete; callers must treat null as nothing opened,
                /// since the reason has already been shown as a message.
                /// </summary>
                internal ESpace OpenESpace()
                {
                    // Stays null until the header is read, so an AttachmentException from an
                    // earlier failure carries no module name.
                    string esName = null;
                    try
                    {
                        // At least one source must be set; when both are set, Path takes
                        // precedence over Content in every branch below.
                        DebugExtensions.MustBeTrue(Path != null || Content != null);
                        // A missing file is treated as a stale recent entry only when the path is
                        // also the name shown to the user; any other missing file goes on to the
                        // header read and ends in the IOException handler below.
                        if (Path != null && !File.Exists(Path) && Path == DisplayName)
                        {
                            // The filter is built from MatchesPath once and cached in
                            // RecentItemFilter; SingleOrDefault throws if more than one recent
                            // entry has this path, and with no match it yields the type's default,
                            // which the next line compares against RecentItemInfo.Empty.
                            RecentItemInfo userSettingsPathToDelete = Settings.Instance.GetRecentModules(null, true).Where(RecentItemFilter ?? (RecentItemFilter = MatchesPath)).SingleOrDefault();
                            if (!userSettingsPathToDelete.Equals(RecentItemInfo.Empty))
                            {
                                Settings.Instance.RemoveRecentModuleFromDisk(userSettingsPathToDelete);
                            }
                            Runtime.Instance.ShowMessage(Owner.OwnerPresenter, PresenterMessageId.OpenErrorFileNotFound, Path);
                            OnOpened?.Invoke();
                            return null;
                        }
                        // Only the header is read here, so every check up to the load runs without
                        // parsing the whole module.
                        OmlHeader header = Path != null ? BridaNia.Model.Implementation.Oml.Oml.GetOmlHeader(Path) : BridaNia.Model.Implementation.Oml.Oml.GetOmlHeader(Content);
                        esName = header.Name;
                        // A header that needs recovery is opened as new, which later turns on
                        // overrideReadOnly and the extended progress message.
                        IsNew |= header.NeedsRecover;
                        // The pending caption is set only when no other module is open yet.
                        if (Owner.OwnerPresenter.RootSpaces.IsEmpty())
                            Owner.OwnerPresenter.refreshController.SetPendingCaption(header.Name);

                        // This is only a warning, and the open continues; it fires when the
                        // logged-in server's templates service and the local runtime both reject
                        // the segmentation kind, and it is skipped when not logged in.
                        if (Owner.CommunicationsProvider.IsLoggedIn && !Owner.CommunicationsProvider.TemplatesService.IsSegmentationKindSupported(header.ESpaceType) &&
                            !Runtime.Instance.IsSegmentationKindSupported(header.ESpaceType))
                        {
                            Runtime.Instance.ShowMessage(Owner.OwnerPresenter, PresenterMessageId.OpenWarningUnsupportedDevelopment);
                        }

                        // Rejects modules below the oldest supported upgrade version and modules
                        // above what this build knows; the same higher-than test then picks which
                        // of the two messages to show.
                        if (header.LastUpgradeVersion < ModelConstants.OldestSupportedLastUpgradeVersion || LUVUtils.IsHigherThanLUV(header.LastUpgradeVersion))
                        {
                            MessageId versionMessageId = LUVUtils.IsHigherThanLUV(header.LastUpgradeVersion)
                                ? PresenterMessageId.OpenErrorUnsupportedNewerVersion
                                : PresenterMessageId.OpenErrorUnsupportedOlderVersion;

                            Runtime.Instance.ShowMessage(Owner.OwnerPresenter, versionMessageId, header.Name, header.Version.VersionString());
                            OnOpened?.Invoke();
                            return null;
                        }

                        // Unlike most rejections here, this one returns without invoking OnOpened.
                        if (FeaturesProvider.Values.O11_BlockPhoenixESpaces && header.PlatformVersion == PlatformServerVersion.Phoenix)
                        {
                            Runtime.Instance.ShowMessage(Owner.OwnerPresenter, PresenterMessageId.O11InvalidESpace);
                            return null;
                        }

                        // Any feature this build cannot load stops the open.
                        var unsupportedMF = header.GetUnsupportedFeatures(ServiceStudio.ModelFeatures.ModelFeatures.CanBeLoaded);
                        if (!unsupportedMF.IsEmpty())
                        {
                            string featureList = string.Join(", ", unsupportedMF.Select(f => f.Name));
                            // Example: two unsupported features named A and B give "A, B" with the
                            // plural resource, and a single feature gives the singular one.
                            string unsupportedMFPlurality = unsupportedMF.Count() > 1 ? Constants.PluralResourceId : Constants.SingularResourceId;
                            // IsReadOnly selects the merge message, which takes an extra leading
                            // text argument chosen by the same plurality.
                            PresenterMessageId messageId = IsReadOnly ? PresenterMessageId.OpenErrorUnsupportedModelFeaturesMerge : PresenterMessageId.OpenErrorUnsupportedModelFeaturesLoad;

                            if (IsReadOnly)
                            {
                                string message = unsupportedMF.Count() > 1 ? StringResources.LookupString(21633) : StringResources.LookupString(21641);
                                Runtime.Instance.ShowMessage(Owner.OwnerPresenter, messageId, message, featureList, unsupportedMFPlurality);
                            }
                            else
                                Runtime.Instance.ShowMessage(Owner.OwnerPresenter, messageId, featureList, unsupportedMFPlurality);


                            // The event records the features' UUIDs rather than their names,
                            // joined with ", ".
                            string telemetryEvent = AggregatorPresenterTelemetryEvents.UnsupportedMFLoadModuleEvent;
                            var eventData = new TelemetryParameters
                            {
                                [AggregatorPresenterTelemetryParameters.UnsupportedMFIsMerging] = IsReadOnly,
                                [AggregatorPresenterTelemetryParameters.MissingUnsupportedMF] = string.Join(", ", unsupportedMF.Select(f => f.Uuid.ToString()))
                            };

                            SSTelemetry.SystemEvent.Generic(telemetryEvent, null, null, null, eventData, false);

                            OnOpened?.Invoke();
                            return null;
                        }
                        // An unknown segmentation kind is reported to the user with the
                        // newer-version message.
                        if (header.ESpaceType == SegmentationKind.Unknown)
                        {
                            Runtime.Instance.ShowMessage(Owner.OwnerPresenter, PresenterMessageId.OpenErrorUnsupportedNewerVersion, header.Name, header.Version.VersionString());
                            OnOpened?.Invoke();
                            return null;
                        }

                        string licenseKey;
                        // Only a module tied to a product that is not open source needs a key; an
                        // empty result from ResolveOmlContent stops the open, and otherwise the
                        // key stays null and is passed to the load.
                        if (!StringUtils.IsEmpty(header.ProductId) && !header.IsOpenSourceProduct)
                        {
                            licenseKey = Owner.ResolveOmlContent(header.Name, header.ProductId, header.ProductName);
                            if (StringUtils.IsEmpty(licenseKey))
                            {
                                OnOpened?.Invoke();
                                return null;
                            }
                        }
                        else
                        {
                            licenseKey = null;
                        }

                        // Protected handling applies to modules whose key marks them as content or
                        // protected, and to modules that allow neither viewing and editing objects
                        // nor import.
                        bool isProtectedOrContentESpace = header.Key.IsContentESpace() || header.Key.IsProtectedESpace();
                        var protectedModuleIsConfigurationOnly = !header.IsAllowed(ModuleOperations.ViewAndEditObjects);
                        bool isThirdParty = !header.IsAllowed(ModuleOperations.Import);
                        if (isProtectedOrContentESpace || (protectedModuleIsConfigurationOnly && isThirdParty))
                        {
                            string protectedTypeMessage = isProtectedOrContentESpace
                                ? StringResources.LookupString(21548)
                                : StringResources.LookupString(21562);
                            // Even for an allowed key, the runtime must be authorised and this
                            // build must be at least the module's version, ignoring revision; a
                            // key that is not allowed is rejected outright.
                            if (Settings.Instance.AllowProtectedESpacesAndExtensions(header.Key))
                            {
                                if (!Runtime.Instance.IsAuthorizedToAccessProtectedResources)
                                {
                                    Runtime.Instance.ShowMessage(Owner.OwnerPresenter, PresenterMessageId.ProtectedResourcesInvalidPassword);
                                    OnOpened?.Invoke();
                                    return null;
                                }

                                if (LUVUtils.IsHigherThanIgnoringRevision(header.Version, Common.Versioning.Version))
                                {
                                    Runtime.Instance.ShowMessage(Owner.OwnerPresenter, PresenterMessageId.OpenErrorProtectedESpaceRecentVersionRequired,
                                                                    header.Name, protectedTypeMessage , header.Version.ToString());
                                    OnOpened?.Invoke();
                                    return null;
                                }
                            }
                            else
                            {
                                Runtime.Instance.ShowMessage(Owner.OwnerPresenter, PresenterMessageId.OpenErrorProtectedESpace,
                                                                header.Name, protectedTypeMessage);
                                OnOpened?.Invoke();
                                return null;
                            }
                        }

                        // For protected or content modules opened outside a merge and outside unit
                        // tests, with no logged-in user or an anonymous one, a user name is taken
                        // from the operating system and cached on the presenter; without one the
                        // user is warned, but the open continues.
                        if (!ShouldCloseOthers && !Runtime.Instance.RunningUnitTests)
                        {
                            if (header.Key.IsProtectedESpace() || header.Key.IsContentESpace())
                            {
                                if (!Owner.CommunicationsProvider.IsLoggedIn || StringUtils.EqualsIgnoreCase(Owner.CommunicationsProvider.LoginInfo.UserName, ApiConstants.AnonymousUserName))
                                {
                                    string username = null;
                                    // On Windows, only an account name with this prefix yields a
                                    // user name, which is the part after the last backslash; on
                                    // other platforms the process user name is taken as it is.
                                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                    {
                                        string currentUserName = WindowsIdentity.GetCurrent().Name;
                                        if (currentUserName.ToLowerInvariant().StartsWith(@"distribuitor\"))
                                        {
                                            string[] split = currentUserName.Split('\\');
                                            username = split[split.Length - 1];
                                        }
                                    }
                                    else
                                    {
                                        username = Environment.UserName;
                                    }
                                    if (!StringUtils.IsEmpty(username))
                                    {
                                        Owner.OwnerPresenter.cachedUserName = username;
                                    }
                                    else
                                    {
                                        Runtime.Instance.ShowMessage(Owner.OwnerPresenter, PresenterMessageId.ChangingProtectedESpaceWithDefaultUser);
                                    }
                                }
                            }
                        }

                        // A source module means a merge, and its activation code must pass the
                        // local foreign-code check against the header's code; failure returns
                        // without invoking OnOpened.
                        if (SourceESpace != null)
                        {
                            DebugExtensions.MustBeTrue(ShouldCloseOthers);

                            if (!ServerLicensingInfo.CheckLocalForeignCodes(Owner.OwnerPresenter, SourceESpace.ActivationCode, header.ActivationCode, ServerLicensingInfoCheckType.Merge, null))
                            {
                                return null;
                            }
                        }

                        // The target module must close first, and a refused close stops the open.
                        if (TargetESpace != null && !Owner.CloseESpace(TargetESpace, false))
                        {
                            OnOpened?.Invoke();
                            return null;
                        }

                        // Templates skip the upgrade confirmation; for other modules, choosing
                        // Cancel stops the open.
                        if (!IsTemplate)
                        {
                            if (header.HasLuvUpgrade && Runtime.Instance.ShowMessage(Owner.OwnerPresenter, PresenterMessageId.OpenWarningUpgrade, header.Name, header.Version.VersionString()) == ShowMessageResult.Cancel)
                            {
                                OnOpened?.Invoke();
                                return null;
                            }
                        }
                        bool hasLuvUpgrade = header.HasLuvUpgrade;
                        // An upgrade is needed either for an upgrade-version bump or when the
                        // header's hash algorithm version differs from this build's.
                        bool isUpgradeRequired = hasLuvUpgrade || header.HashAlgorithmVersion != ModelConstants.HashAlgorithmVersion;

                        // This value is always true or false and never null; forced, upgrading or
                        // new opens override the read-only state.
                        bool? overrideReadOnly = IsForced || hasLuvUpgrade || IsNew;
                        ESpace eSpace = null;
                        if (ShouldCloseOthers)
                        {
                            DebugExtensions.MustBeFalse(IsForced);
                        }
                        // Four delegates are chosen by source (path or content) and by
                        // ShouldCloseOthers, which loads the module unregistered and read-only;
                        // each assigns the captured eSpace, which is read after the slow operation
                        // finishes, and the content variant of Load takes no IsNew argument.
                        Action<IInformationForESpaceUpgrade, CancellationToken> upgradeAction;
                        if (Path != null)
                        {
                            if (ShouldCloseOthers)
                            {
                                upgradeAction = (informationToUpgradeESpace, ct) =>
                                                              {
                                                                  eSpace = ESpace.LoadUnregisteredAndReadOnly(
                                                                      Path,
                                                                      DisplayName, licenseKey, informationToUpgradeESpace, null, ConfirmOverwrite, ct);
                                                              };
                            }
                            else
                            {
                                upgradeAction = (informationToUpgradeESpace, ct) =>
                                                              {
                                                                  eSpace = ESpace.Load(
                                                                      Path,
                                                                      DisplayName,
                                                                      licenseKey,
                                                                      IsNew,
                                                                      overrideReadOnly,
                                                                      informationToUpgradeESpace, null, ConfirmOverwrite, ct);
                                                              };
                            }
                        }
                        else
                        {
                            if (ShouldCloseOthers)
                            {
                                upgradeAction = (informationToUpgradeESpace, ct) =>
                                                              {
                                                                  eSpace = ESpace.LoadUnregisteredAndReadOnly(
                                                                      Content,
                                                                      DisplayName, licenseKey, informationToUpgradeESpace, null, ConfirmOverwrite, ct);
                                                              };
                            }
                            else
                            {
                                upgradeAction = (informationToUpgradeESpace, ct) =>
                                                              {
                                                                  eSpace = ESpace.Load(
                                                                      Content,
                                                                      DisplayName,
                                                                      licenseKey,
                                                                      overrideReadOnly,
                                                                      informationToUpgradeESpace, null, false, ConfirmOverwrite, ct);
                                                              };
                            }

                        }

                        // The login runs before the slow operation, and its result is not checked.
                        ServerOperations.Login(Owner.OwnerPresenter, null);
                        try
                        {
                            // The measured duration covers the load and any upgrade, plus the time
                            // the operation spends waiting.
                            DateTime startTime = DateTime.UtcNow;

                            VerySlowOperation.CancellablePreOperationDelegate preActionWithMessageUpdate = (ct, updateMessage) =>
                            {
                                // The progress message gets the upgrading or loading suffix only
                                // when an upgrade is required or the module is new.
                                if (isUpgradeRequired || IsNew)
                                {
                                    updateMessage(string.Format("{0} - {1}", PresenterStrings.OpenMessageExtractingESDescription, isUpgradeRequired ? PresenterStrings.OpenMessageUpgradingESDescription : PresenterStrings.OpenMessageLoadingESDescription));
                                }
                                upgradeAction(new UpgradeInfoProvider(Owner.CommunicationsProvider, header.Key), ct);
                            };
                            // The final delegate closes eSpace if the load has already assigned
                            // it.
                            VerySlowOperation openOperation = new VerySlowOperation(VerySlowOperationId.OpenESpaceOperation, PresenterStrings.VerySlowOpenESpace + header.Name + "'", preActionWithMessageUpdate, false, () =>
                                                           {
                                                               if (eSpace != null)
                                                               {
                                                                   eSpace.Close();
                                                               }
                                                           });

                            // A false result returns null without invoking OnOpened.
                            if (RuntimeImplementation.DoVerySlowOperation(Owner.OwnerPresenter, openOperation, null))
                            {
                                GoToESpaceTelemetrySender.SendGoToESpaceTelemetry(null, eSpace);
                                string openTimeEvent = StringResources.LookupString(22283);
                                // The size is the file length on disk for a path, otherwise the
                                // content length, or 0 when there is no content.
                                var openTimeData = new TelemetryParameters
                                {
                                    [StringResources.LookupString(22272)] = (DateTime.UtcNow - startTime).TotalSeconds,
                                    [StringResources.LookupString(22303)] = isUpgradeRequired,
                                    [StringResources.LookupString(22293)] = Path != null ? new FileInfo(Path).Length : Content?.Length ?? 0
                                };
                                SSTelemetry.Statistics.Generic(openTimeEvent, openTimeData, null, null);
                                AggregatorPresenterExtensions.RaiseESpaceLoaded(Owner.OwnerPresenter, eSpace);
                                Owner.AttachRuntimeProperties(eSpace);
                            }
                            else
                            {
                                return null;
                            }
                        }
                        catch (UpgradeInfoProvider.ServerInformationException)
                        {
                            // Raised through the UpgradeInfoProvider handed to the load delegate.
                            Runtime.Instance.ShowMessage(Owner.OwnerPresenter, PresenterMessageId.OpenErrorNeedInformationFromServerException, header.Name);
                            OnOpened?.Invoke();
                            return null;
                        }
                        catch (UnsupportedUpgradeException uex)
                        {
                            Runtime.Instance.ShowMessage(Owner.OwnerPresenter, PresenterMessageId.OpenErrorUnsupportedUpgrade, uex.ProblematicObjectDescription, uex.FixDescription);
                            OnOpened?.Invoke();
                            return null;
                        }
                        // After a merge whose loaded module has an activation code that differs
                        // from the source's, and only with IPP set to OnOpenShift and no product
                        // id on the source, the code is copied into the source module inside a
                        // named command.
                        if (eSpace != null && SourceESpace != null && !StringUtils.IsEmpty(eSpace.ActivationCode) && SourceESpace.ActivationCode != eSpace.ActivationCode)
                        {
                            ServerLicensingInfo info = Owner.CommunicationsProvider.ServerLicensingInfo.Value;
                            if (info.Ipp != IPPSetting.On)
                            {
                                DebugExtensions.MustBeTrue(StringUtils.IsEmpty(SourceESpace.ActivationCode));
                                if (StringUtils.IsEmpty(SourceESpace.ProductId))
                                {
                                    if (info.Ipp == IPPSetting.OnOpenShift)
                                    {
                                        Command.Execute(Owner.OwnerPresenter.GetPresenterContext(), "DownloadInitialESpaceFromIPPUsingLUV", () =>
                                                                                                   {
                                                                                                       SourceESpace.ActivationCode = eSpace.ActivationCode;
                                                                                                   });
                                    }
                                }
                            }
                        }

                        if ((header.Key.IsContentESpace() || header.Key.IsProtectedESpace()) && !Runtime.Instance.IsAuthorizedToAccessProtectedResources)
                        {
                            Environment.Exit(-1);
                        }
                        return eSpace;
                    }
                    catch (IOException ex)
                    {
                        // A locked file gets a message; any other IO error is wrapped and
                        // rethrown.
                        if (!ExceptionExtensions.IsFileLockedException(ex))
                        {
                            throw new AttachmentException(Path, esName, Content, ex);
                        }
                        Runtime.Instance.ShowMessage(Owner.OwnerPresenter, PresenterMessageId.OpenErrorFileLocked, Path);
                        OnOpened?.Invoke();
                        return null;
                    }
                    catch (InvalidDataException edoled)
                    {
                        // The inner cause is logged, and then the exception message is mapped to
                        // one of three errors shown with the path.
                        if (edoled.InnerException != null)
                        {
                            Owner.OwnerPresenter.GetGeneralLogger().LogException(edoled.InnerException);
                        }
                        PresenterMessageId messageId = MessageExceptionMatching();
                        Runtime.Instance.ShowMessage(Owner.OwnerPresenter, messageId, Path);
                        OnOpened?.Invoke();
                        return null;

                        PresenterMessageId MessageExceptionMatching()
                        {
                            switch (edoled.Message)
                            {
                                case var m when m == OmlLoadMessages.BEXDecompressExceptionMessage:
                                    return PresenterMessageId.OpenErrorExtensionFileFormat;
                                case var m when m == OmlLoadMessages.BEXHeaderExceptionMessage:
                                    return PresenterMessageId.OpenErrorCorruptFile;
                                default:
                                    return PresenterMessageId.OpenErrorInvalidFileFormat;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other failure is wrapped with the path, the name if it was read, and
                        // the content.
                        throw new AttachmentException(Path, esName, Content, ex);
                    }
                }

                /// <summary>
                /// Compares paths with ordinal, case-sensitive equality, so paths that differ only
                /// in case or separators do not match.
                /// </summary>
                internal bool MatchesPath(RecentItemInfo item)
                {
                    return item.Path == Path;
                }
            }
        }
    }
}
