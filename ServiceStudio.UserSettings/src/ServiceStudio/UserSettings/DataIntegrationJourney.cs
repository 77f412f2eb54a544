/*
 * Holds one data-integration journey's host, user and provider settings, and works out expiry from
 * its creation time and tutorial link.
 */
using System;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.UserSettings
{
    public class DataIntegrationJourney : AbstractJourney
    {
        private static readonly TimeSpan EXPIRATION_TIME = TimeSpan.FromHours(value: 48);

        public string HostName { get; set; }
        public string UserName { get; set; }
        public string ESpaceKey { get; set; }
        public string ProviderName { get; set; }
        public DateTime Created { get; set; }
        public bool IsNew { get; set; }
        public string TutorialJourneyId { get; set; }

        /// <summary>
        /// Created is subtracted from UtcNow, so it must hold UTC. For example, Created 49 hours
        /// ago with an empty TutorialJourneyId is expired, while 47 hours ago is not.
        /// </summary>
        public override bool IsExpired => TutorialJourneyId.IsNullOrEmpty() && (DateTime.UtcNow - Created > EXPIRATION_TIME);
    }
}
