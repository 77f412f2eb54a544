using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Fixed shortcut keys of built-in commands, given in their Command attributes.
    /// </summary>
    internal static class ShortcutKeyBuiltInBehaviors
    {
        // chosen: the tree holds no value for this (F2 edits text in place, as rename does)
        public const ShortcutKey ChangeComment = ShortcutKey.F2;
        // chosen: the tree holds no value for this
        public const ShortcutKey ChangeCommentAlternativeShortcutKey = ShortcutKey.Enter;
    }
}
