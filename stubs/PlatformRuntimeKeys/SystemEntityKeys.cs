// Stand-ins for the key holders of the platform runtime's system modules (session, exception
// catching, UI pattern input), whose library is not part of this tree. FrameworkConstants lists
// these keys as the protected reference entities.
using System;
using BridaNia.ObjectKeys;

namespace BridaNia.IJE.Session
{
    public static class SessionCommon
    {
        // chosen: the tree holds no value for this
        public static readonly ObjectKey SessionEntityAttributeHashKey = ObjectKey.NewKey(new Guid("da681a79-7ceb-479d-a91f-377023956705"));
    }
}

namespace BridaNia.IJE.ExceptionCatching
{
    public static class ExceptionCatchingCommon
    {
        // chosen: the tree holds no value for these
        public static readonly ObjectKey ExceptionInternalCallStackEntityAttributeKey = ObjectKey.NewKey(new Guid("73859ac8-6c7d-4aac-9b32-ba22942c1c9b"));
        public static readonly ObjectKey ExceptionInternalCallStackEntityHashKey = ObjectKey.NewKey(new Guid("25ba73d9-d1e2-44c1-b4f0-b4409f1970b3"));
    }
}

namespace GhostUiPattern
{
    public static class Common
    {
        // chosen: the tree holds no value for these
        public static readonly ObjectKey UiInputInputCurrUrlEntityKey = ObjectKey.NewKey(new Guid("d5c4eb11-36be-4442-8ba2-8e7664f1ffdd"));
        public static readonly ObjectKey UiOtherInputCurrUrlEntityKey = ObjectKey.NewKey(new Guid("3547b9c5-271b-4335-b494-f9c1c8a78116"));
    }
}
