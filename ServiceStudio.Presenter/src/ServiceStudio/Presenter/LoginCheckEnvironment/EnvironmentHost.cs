/*
 * Extends the hostname response with an environment's creation date, its last state update date
 * and its remaining trial days. Unset values stay at DateTime.MinValue and zero, so a zero trial
 * count alone does not show whether a value was supplied.
 */
namespace ServiceStudio.Presenter.LoginCheckEnvironment
{
    using System;

    public class EnvironmentHost : EnvironmentHostnameResponse
    {
        private DateTime envCreationDate;
        private DateTime stateUpdatedDate;
        private int trialDaysRemaining;
        
        public DateTime EnvCreationDate
        {
            get
            {
                return envCreationDate;
            }
            set
            {
                envCreationDate = value;
            }
        }

        public DateTime StateUpdatedDate
        {
            get
            {
                return stateUpdatedDate;
            }
            set
            {
                stateUpdatedDate = value;
            }
        }

        public int TrialDaysRemaining
        {
            get
            {
                return trialDaysRemaining;
            }
            set
            {
                trialDaysRemaining = value;
            }
        }
    }
}
