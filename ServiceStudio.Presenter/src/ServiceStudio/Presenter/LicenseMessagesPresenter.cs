/*
 * Builds the license banner messages for a license-messages view and handles the action links the
 * view raises. The view pulls messages through GetLicenseMessages, which runs Fetch: it requires a
 * login, loads license information from the licensing service and returns at most two messages.
 * The first is an edition and expiry message; the second is either a software-unit and named-user
 * consumption message or, when that is not produced, a generic invalid-license message. Fetch also
 * keeps the consumed software-unit count and the environment flag in fields for the upgrade link,
 * and writes license validity back to the shared ServerCommunicationsProvider. RefreshList asks
 * the view to redraw, skipping overlapping refreshes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using static ServiceStudio.Presenter.Commands.ServiceCenterCommands;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter {
    public class LicenseMessagesPresenter : ILicenseMessagesPresenter {
        // A feature limit that reads "not available" (compared in lower case).
        private const string NotAvailableAbbr = "n/a"; // chosen: the tree holds no value for this
        private readonly string id;
        private readonly IServerPagePresenter parentPresenter;
        private readonly ILicenseMessagesView view;
        private readonly ITopLevelPresenter parentTopLevelPresenter;

        private ServerCommunicationsProvider ServerCommunicationsProvider => parentTopLevelPresenter.ServerCommunicationsProvider;

        /// <summary>
        /// Set and cleared by RefreshList; checked under a lock so a second refresh that starts
        /// while one is running returns at once.
        /// </summary>
        private bool isRefreshing = false;
        /// <summary>
        /// Filled by Fetch and, once true, kept true on later fetches; passed on as
        /// useApplicationObjects and to the upgrade-now browser command.
        /// </summary>
        private bool isOnPremiseEnvironment;
        /// <summary>
        /// Updated by Fetch from the license's software-unit consumption; when that value is
        /// missing or not an integer, TryParse leaves 0 in it.
        /// </summary>
        private int consumedSoftwareUnits;

        string IBasePresenter.Id => id;

        public LicenseMessagesPresenter(string id, IServerPagePresenter parentPresenter, ILicenseMessagesView view) {
            this.id = id;
            this.parentPresenter = parentPresenter;
            this.view = view;
            parentTopLevelPresenter = parentPresenter.Concrete();

            // The handlers are attached before view.Load(), so any event the view raises while
            // loading already reaches this presenter.
            view.GetLicenseMessages += OnGetLicenseMessages;
            view.CallAction += OnCallAction;

            consumedSoftwareUnits = 0;

            view.Load();
        }

        /// <summary>
        /// Segment types other than the two handled here are ignored.
        /// </summary>
        private void OnCallAction(LicenseMessageSegmentType type) {
            switch (type) {
                case LicenseMessageSegmentType.OpenBridaniaNow:
                    HandleOpenBridaNiaNow();
                    break;
                case LicenseMessageSegmentType.OpenServiceCenter:
                    HandleOpenServiceCenter();
                    break;
            }
        }

        /// <summary>
        /// Runs the Service Center activation command against the parent page; the aggregator
        /// presenter it needs is created only for this call and disposed afterwards.
        /// </summary>
        private void HandleOpenServiceCenter() {
            using (var mockPresenter = new MockAggregatorPresenter()) {
                AutoRegistryType<OpenServiceCenterActivation>.Instance.Execute(parentPresenter, mockPresenter);
            }
        }

        private void HandleOpenBridaNiaNow() {
            HelpCommands.OpenUpgradeNowInBrowser(parentTopLevelPresenter, consumedSoftwareUnits, isOnPremiseEnvironment);
        }

        public bool AllowMultipleSelection => false;

        /// <summary>
        /// Returns false, with limit, consumed and state left at 0, 0 and Ok, when the limit is
        /// empty, reads as not available, or either value is not an integer; a false result means
        /// the feature is left out of the consumption message.
        /// </summary>
        private bool CreateErrorState(LicensingFeatureInfo feature, out int limit, out int consumed, out ErrorState errorState) {
            consumed = limit = 0;
            errorState = ErrorState.Ok;
            if (feature.Limit.IsNullOrEmpty() || feature.Limit.ToLowerInvariant() == NotAvailableAbbr) {
                return false;
            }
            if (!int.TryParse(feature.Limit, out limit) || !int.TryParse(feature.Consumed, out consumed)) {
                return false;
            }
            // Example: with a limit of 100, consumed 79 stays Ok, 80 to 99 give OutOfCapacity and
            // 100 or more give RunOutOfCapacity; a limit of 0 with 0 consumed also gives
            // RunOutOfCapacity.
            if (consumed < limit) {
                if (consumed >= limit * 0.8) {
                    errorState = ErrorState.OutOfCapacity;
                }
            } else {
                errorState = ErrorState.RunOutOfCapacity;
            }
            return true;
        }

        private ViewLicenseMessage[] OnGetLicenseMessages() {
            return Fetch();
        }

        /// <summary>
        /// The returned message always carries an error state, but its segments, including the
        /// edition, are attached only when a parseable term ends within 30 days.
        /// </summary>
        private ViewLicenseMessage CreateLicenseMessage(ActivationInfo activationInfo, int consumedSoftwareUnits, DateTime serverDateTime, bool useApplicationObjects, out bool useExpiringLicenseInfo) {
            useExpiringLicenseInfo = false;
            var expiryDays = GetExpiryDays(activationInfo, serverDateTime, out DateTime expiryDate);

            var message = new ViewLicenseMessage();
            var segments = new List<ViewLicenseMessageSegment>();

            // The edition text gets the edition suffix appended unless it already ends with it; a
            // null edition stays null.
            segments.Add(new ViewLicenseMessageSegment {
                type = LicenseMessageSegmentType.Normal,
                content = activationInfo.Edition != null && !activationInfo.Edition.EndsWith(Constants.StringEdition)
                    ? activationInfo.Edition + Constants.StringEdition
                    : activationInfo.Edition
            });
            message.errorState = ComputeUserMessageErrorState(activationInfo, expiryDays);
            // MinValue marks a term that could not be parsed, so no expiry text is added in that
            // case.
            if (expiryDate != DateTime.MinValue && expiryDays <= 30) {
                segments.Add(new ViewLicenseMessageSegment {
                    type = LicenseMessageSegmentType.Normal,
                    content = ComputeUserMessageContent(activationInfo, expiryDays, expiryDate)
                });
                segments.Add(new ViewLicenseMessageSegment { type = LicenseMessageSegmentType.OpenBridaniaNow });
                // Set only when the license expires today or has expired; Fetch then suppresses
                // the generic invalid-license message.
                useExpiringLicenseInfo = expiryDays == 0;
                message.messageSegments = segments.ToArray();
            }

            return message;
        }

        /// <summary>
        /// Produces the consumption message only when at least one feature has parseable numbers
        /// and either the activation state is Info or a feature has run out of capacity; otherwise
        /// it returns false and message stays at its default.
        /// </summary>
        private bool CreateUserMessage(ActivationInfo activationInfo, LicensingFeatureInfo softwareUnitsFeature, LicensingFeatureInfo namedUsersFeature, int consumedSoftwareUnits, bool useApplicationObjects, bool isSubscriptionChannelShutdown, out ViewLicenseMessage message) {
            message = default(ViewLicenseMessage);
            var softwareUnitsViewErrorState = CreateErrorState(softwareUnitsFeature, out var softwareUnitsLimit, out var softwareUnitsConsumed, out var softwareUnitsErrorState);
            // Written before the named-users check, so a missing or unparseable software-unit
            // limit leaves this flag false.
            ServerCommunicationsProvider.HasSoftwareUnitsLimit = softwareUnitsLimit > 0;
            var namedUsersViewErrorState = CreateErrorState(namedUsersFeature, out var namedUsersLimit, out var namedUsersConsumed, out var namedUsersErrorState);
            if ((softwareUnitsViewErrorState || namedUsersViewErrorState) && (activationInfo.StateMessage.Type == MessageType.Info || softwareUnitsErrorState == ErrorState.RunOutOfCapacity || namedUsersErrorState == ErrorState.RunOutOfCapacity)) {
                var segments = new List<ViewLicenseMessageSegment> {
                    new ViewLicenseMessageSegment {
                        content = Constants.Consumption,
                        type = LicenseMessageSegmentType.Title
                    }
                };
                if (softwareUnitsViewErrorState) {
                    // Percentages are rounded up to a multiple of this step: 5 normally, 1 when
                    // useApplicationObjects is set.
                    var limit = 5;
                    if (useApplicationObjects) {
                        limit = 1;
                    }
                    decimal percentageConsumed;
                    if (softwareUnitsLimit == 0) {
                        percentageConsumed = 100;
                    } else {
                        // Example: 37 consumed of 120 is about 30.83%; with step 5 this is
                        // ceil(6.17) * 5 = 35%, and with step 1 it is 31%.
                        percentageConsumed = Math.Ceiling(((decimal)softwareUnitsConsumed * 100 / (decimal)softwareUnitsLimit) / (decimal)limit) * (decimal)limit;
                    }
                    if (useApplicationObjects) {
                        segments.Add(
                            new ViewLicenseMessageSegment {
                                content = percentageConsumed.ToString("0.##") + Constants.PercentagePrefix + string.Format(Words.SU, softwareUnitsLimit) + Constants.SUSuffix,
                                type = LicenseMessageSegmentType.Title
                            });
                        segments.Add(new ViewLicenseMessageSegment {
                            content = Words.OpenPlans,
                            type = LicenseMessageSegmentType.Link
                        });
                    } else {
                        segments.Add(new ViewLicenseMessageSegment {
                            content = percentageConsumed.ToString("0.##") + Constants.PercentagePrefix + string.Format(Words.SU, softwareUnitsLimit) + Constants.SUSuffixNotOAN,
                            type = LicenseMessageSegmentType.Title
                        });
                        segments.Add(new ViewLicenseMessageSegment {
                            content = Words.OpenBridaniaNow,
                            type = LicenseMessageSegmentType.Link
                        });
                    }
                }
                if (namedUsersViewErrorState) {
                    // The named-users line starts with a line break only when a software-units
                    // line was added before it.
                    segments.Add(new ViewLicenseMessageSegment {
                        content = (softwareUnitsViewErrorState ? Constants.NewLine : "") + namedUsersConsumed.ToString() + Constants.NamedUsersMiddle1 + namedUsersLimit.ToString() + Constants.NamedUsersMiddle2,
                        type = LicenseMessageSegmentType.Title
                    });
                    segments.Add(new ViewLicenseMessageSegment {
                        content = Words.OpenPlans,
                        type = LicenseMessageSegmentType.Link
                    });
                }
                // The upgrade segment is left out when the subscription channel is shut down, and
                // for a standard trial it is added only when software units have run out.
                if (!isSubscriptionChannelShutdown && (!activationInfo.Type.IsOneOf(LicenseType.TrialStandard) || softwareUnitsErrorState == ErrorState.RunOutOfCapacity)) {
                    var blankMessage = new ViewLicenseMessageSegment {
                        type = LicenseMessageSegmentType.OpenBridaniaNow
                    };
                    segments.Add(blankMessage);
                }

                // Takes the higher numeric value of the two feature states and casts it to the
                // view's state type, so the result follows the order in which both enums are
                // declared.
                message.errorState = (ViewErrorState)Math.Max((int)softwareUnitsErrorState, (int)namedUsersErrorState);
                message.messageSegments = segments.ToArray();

                return true;
            }

            return false;
        }

        private ViewLicenseMessage CreateGeneralMessage(ActivationInfo activationInfo) {
            // Any state message type other than Warning, including Info, yields an Error state.
            var generalMessage = new ViewLicenseMessage() { errorState = activationInfo.StateMessage.Type != MessageType.Warning ? ViewErrorState.Error : ViewErrorState.Warning };
            var segments = new List<ViewLicenseMessageSegment>() {
                new ViewLicenseMessageSegment{ type = LicenseMessageSegmentType.Normal, content = Words.InvalidLicense },
                new ViewLicenseMessageSegment{ type = LicenseMessageSegmentType.OpenServiceCenter, content = Words.OpenServiceCenter }
            };
            generalMessage.messageSegments = segments.ToArray();
            return generalMessage;
        }

        /// <summary>
        /// Throws whatever MustBeLoggedIn throws when there is no login, before any licensing call
        /// is made.
        /// </summary>
        private ViewLicenseMessage[] Fetch() {
            ServerCommunicationsProvider.MustBeLoggedIn();

            var licenseMessagesList = new List<ViewLicenseMessage>();
            var success = false;
            LicenseInfo licenseInfo = null;
            try {
                licenseInfo = ServerCommunicationsProvider.LicensingService.GetLicenseInformation();
                // ActivationInfo.Type is read inside the try, so a CommunicationException raised
                // by this access is handled the same way as one raised by the service call.
                _ = licenseInfo.ActivationInfo.Type;
            } catch (BridaNia.Communication.Identity.Exceptions.CommunicationException) {
                success = true;
            }
            if (!success && licenseInfo.SoftwareUnits != null) {
                int.TryParse(licenseInfo.SoftwareUnits.Consumed, out consumedSoftwareUnits);
            }

            // After a CommunicationException, an empty array is returned and consumedSoftwareUnits
            // keeps its previous value.
            if (success) {
                return licenseMessagesList.ToArray();
            }

            var useExpiringLicenseInfo = false;
            var serverLicensingInfo = ServerCommunicationsProvider.ServerLicensingInfo;
            // When the licensing info is null, it is read a second time and the environment flag
            // is updated only if that second read returns a value.
            if (serverLicensingInfo == null) {
                OSTrace.Debug("-@@-> serverLicensingInfo == null");
                serverLicensingInfo = ServerCommunicationsProvider.ServerLicensingInfo;
                if (serverLicensingInfo != null) {
                    isOnPremiseEnvironment = serverLicensingInfo.Value.UseApplicationObjects;
                }
                else {
                    OSTrace.Debug("-@@-> serverLicensingInfo == null 3");
                }
            } else {
                isOnPremiseEnvironment = isOnPremiseEnvironment || serverLicensingInfo.Value.UseApplicationObjects;
            }

            // The edition and expiry message is skipped when the activation state answer equals
            // the empty-response constant.
            if (licenseInfo.ActivationInfo.StateAnswer != Constants.EmptyResponse) {
                var expirationDate = CreateLicenseMessage(licenseInfo.ActivationInfo, consumedSoftwareUnits, licenseInfo.ServerDate, isOnPremiseEnvironment, out useExpiringLicenseInfo);
                licenseMessagesList.Add(expirationDate);
            }

            if (CreateUserMessage(licenseInfo.ActivationInfo, licenseInfo.SoftwareUnits, licenseInfo.NamedUsers, consumedSoftwareUnits, isOnPremiseEnvironment, success, out var message)) {
                licenseMessagesList.Add(message);
            }
            else {
                // The generic message appears only when the state is not Info and no expired-today
                // notice was already produced.
                if (licenseInfo.ActivationInfo.StateMessage.Type != MessageType.Info && !useExpiringLicenseInfo) {
                    licenseMessagesList.Add(CreateGeneralMessage(licenseInfo.ActivationInfo));
                }
            }

            // Only Info and Warning state messages count as a valid license.
            ServerCommunicationsProvider.IsLicenseValid = licenseInfo.ActivationInfo.StateMessage.Type.IsOneOf(MessageType.Info, MessageType.Warning);
            return licenseMessagesList.ToArray();
        }

        /// <summary>
        /// The term is parsed with the invariant culture; on failure expiryDate becomes MinValue
        /// and the day count is null.
        /// </summary>
        private static int? GetExpiryDays(ActivationInfo activationInfo, DateTime lastServerDateTime,
            out DateTime expiryDate) {
            if (!DateTime.TryParseExact(activationInfo.Term, Constants.DateTimeFormatString,
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out expiryDate)) {
                expiryDate = DateTime.MinValue;
            }

            return CalculateExpiryDate(expiryDate, lastServerDateTime);
        }

        /// <summary>
        /// Returns the expiring-today text for 0 days; otherwise it parses the term again with
        /// another format and culture and shows the day before that date.
        /// </summary>
        private static string ComputeUserMessageContent(ActivationInfo activationInfo, int? expiryDays,
            DateTime expiryDate) {
            if (expiryDays == 0) {
                return Words.Expiring;
            }

            DateTime.TryParseExact(activationInfo.Term, Constants.DateTimeStringFormat, FormatInfoLogic.defaultHeCultureInfo,
                DateTimeStyles.None, out DateTime date);
            return Words.ExpiringInFuture.F(date.AddDays(-1).ToString(Constants.DateTimeFormatString,
                FormatInfoLogic.defaultHeCultureInfo));
        }

        /// <summary>
        /// Null days (no parseable term) and 15 or more days give Ok, 1 to 14 days give Warning and
        /// 0 days gives Error.
        /// </summary>
        private static ViewErrorState ComputeUserMessageErrorState(ActivationInfo activationInfo, int? expiryDays) {
            if(expiryDays != null) {
                return expiryDays == 0 ? ViewErrorState.Error :
                                       expiryDays < 15 ? ViewErrorState.Warning : ViewErrorState.Ok;
            }
            return ViewErrorState.Ok;
        }

        private static int? CalculateExpiryDate(DateTime expiryDate, DateTime serverDate) {
            if (expiryDate == DateTime.MinValue) {
                return null;
            }

            var expiryDays = (expiryDate - serverDate).TotalDays;
            // Convert.ToInt32 rounds the fractional day count to the nearest integer, with ties to
            // even, so 2.5 becomes 2 and 3.5 becomes 4; a term already past is clamped to 0.
            return Math.Max(Convert.ToInt32(expiryDays), 0);
        }

        /// <summary>
        /// Does nothing when not logged in; otherwise the view redraws, which calls back into Fetch
        /// through GetLicenseMessages.
        /// </summary>
        public void RefreshList() {
            if (!ServerCommunicationsProvider.IsLoggedIn) {
                return;
            }
            lock (this) {
                if (isRefreshing) {
                    return;
                }

                isRefreshing = true;
            }

            // The finally block clears the flag even if the view throws, so later refreshes are
            // not blocked.
            try {
                view.RefreshMessage();
            } finally {
                isRefreshing = false;
            }
        }

        [DebuggerNonUserCode]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Already checked in the if.")]
        private void Invoke(Action action) {
            if (!view.IsDisposed) {
                if (action != null) {
                    action();
                }
            }
        }

        /// <summary>
        /// Handlers are detached before the view is disposed, so the view can no longer call back
        /// into this presenter.
        /// </summary>
        public void Dispose() {
            view.GetLicenseMessages -= OnGetLicenseMessages;
            view.CallAction -= OnCallAction;
            view.Dispose();
        }
    }
}
