/*
 * Parses a fixed set of keys once, when the class is first used, into read-only ObjectKey fields
 * that other code can compare against.
 */
using BridaNia.ObjectKeys;

namespace ServiceStudio.Common
{
    public static class ServiceStudioConstants
    {
        public static readonly ObjectKey Users_UserGetUnifiedLoginURLActionKey = ObjectKey.Parse("IYosrvygPEG4SIMkjXZ5rQ");
        public static readonly ObjectKey Users_UserGetUnifiedLoginURL_ToolNameInputKey = ObjectKey.Parse("im2n58MUgUuTC5pTEwGzmw");
        public static readonly ObjectKey UserLoginMobileActionKey = ObjectKey.Parse("PIOXl094Lk20ZZFdxheZJA");
        public static readonly ObjectKey UserLogoutMobileActionKey = ObjectKey.Parse("fXtukZ5HF0WcEeZEbglKqQ");                
    }
}
