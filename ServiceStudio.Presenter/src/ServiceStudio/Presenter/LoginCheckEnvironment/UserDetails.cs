/*
 * Describes a user with a prospect flag, a trial eligibility flag and a sign-up date. Unassigned
 * flags read false and the date reads DateTime.MinValue, so a default instance looks like a
 * non-prospect who is not trial eligible.
 */
namespace ServiceStudio.Presenter.LoginCheckEnvironment
{
    using System;

    public class UserDetails
    {
        private bool isProspect;
        private bool isTrialEligible;
        
        private DateTime signUpDate;
        
        public bool IsProspect
        {
            get
            {
                return isProspect;
            }
            set
            {
                isProspect = value;
            }
        }

        public bool IsTrialEligible
        {
            get
            {
                return isTrialEligible;
            }
            set
            {
                isTrialEligible = value;
            }
        }
        
        public DateTime SignUpDate
        {
            get
            {
                return signUpDate;
            }
            set
            {
                signUpDate = value;
            }
        }
    }
}
