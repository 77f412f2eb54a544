/*
 * Builds the full set of command shortcuts for one target platform and exposes each command's key
 * as a read-only property. The constructor stores the platform first. It then resolves every
 * command with MapShortcutToPlatform, which derives the macOS key by replacing Ctrl with Meta, or
 * with ShortcutWithCustomMapping, which takes an explicit Windows/macOS pair. Both end in the
 * ShortcutKey overload of PlatformBasedDecision, which picks a side and turns some Alt-based macOS
 * keys into None. A few commands get a fixed key that skips this logic. ShortcutModifiersMap and
 * ElementaryKeyMap hold per-platform display labels, and MapModifierToPlatform turns a modifier
 * set into those labels; Current is built once for the running OS, while ForPlatform builds an
 * instance for any platform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BridaNia.RuntimeCommon;

namespace BridaNia.ServiceStudio.ShortcutKeys
{
    public class ShortcutKeysMappings : IShortcutKeysMappings
    {
        /// <summary>
        /// Read by both PlatformBasedDecision overloads; only OSX selects the macOS side, and any
        /// other value, including Linux passed to ForPlatform, gets the Windows values.
        /// </summary>
        private readonly OSPlatform platform;

        private const string UpArrowhead = "⌃";
        private const string UpwardsWhiteArrow = "⇧";
        private const string OptionKey = "⌥";
        private const string SquaredPlus = "⊞";
        private const string CommandKey = "⌘";
        private const string BackspaceKey = "⌫";

        /// <summary>
        /// Private, so instances come only from Current or ForPlatform. platform is assigned first
        /// because every mapping call below reads it; assigned later, each call would see
        /// default(OSPlatform) and take the Windows side.
        /// </summary>
        private ShortcutKeysMappings(OSPlatform platform)
        {
            this.platform = platform;

            // Automatic mapping: on macOS the Ctrl bit of CtrlC is replaced by Meta, on any other
            // platform CtrlC is returned as is.
            CopyShortcutKey = this.MapShortcutToPlatform(ShortcutKey.CtrlC);
            // Explicit pairs skip the Ctrl-to-Meta swap; passing None as the macOS side leaves the
            // command without a key there, and the macOS side is still subject to the Alt rule in
            // PlatformBasedDecision.
            CopyAlternativeShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlInsert, ShortcutKey.None);

            PasteShortcutKey = this.MapShortcutToPlatform(ShortcutKey.CtrlV);
            PasteAlternativeShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.ShiftInsert, ShortcutKey.None);

            CutShortcutKey = this.MapShortcutToPlatform(ShortcutKey.CtrlX);
            CutAlternativeShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.ShiftDelete, ShortcutKey.None);

            UndoShortcutKey = this.MapShortcutToPlatform(ShortcutKey.CtrlZ);
            RedoShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlY, ShortcutKey.ShiftMetaZ);

            CreateNewElementShortcutKey = this.MapShortcutToPlatform(ShortcutKey.CtrlN);
            SelectAllElementsShortcutKey = this.MapShortcutToPlatform(ShortcutKey.CtrlA);

            OpenDocumentationShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.F1, ShortcutKey.None);
            // Mirror of the line above: on Windows F1 lands in OpenDocumentationShortcutKey and
            // this property is None, on macOS the reverse.
            OpenDocumentationAlternativeShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.None, ShortcutKey.F1);
            RenameSelectedElementShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.F2, ShortcutKey.None);

            CompareAndMergeShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlM, ShortcutKey.ShiftMetaM);
            ManageDependenciesShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlQ, ShortcutKey.MetaD);
            // chosen: the tree holds no value for this (the command has no shortcut)
            RemoveUnusedElementsKey = ShortcutKey.None;
            // chosen: the tree holds no value for this (the command has no shortcut)
            PublishWithCommitMessageShortcutKey = ShortcutKey.None;

            DeleteAssignmentOrPropertyOrElementShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlD, ShortcutKey.MetaBackspace);

            CloseModuleShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlF4, ShortcutKey.MetaW);

            StylesEditorShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlJ, ShortcutKey.MetaJ);

            // Both properties get the same pair, so on either platform they resolve to the
            // identical key.
            TrueChangeTabShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlH, ShortcutKey.ShiftMetaH);
            ReplaceAllOccurrencesShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlH, ShortcutKey.ShiftMetaH);
            RefreshPreviewDataShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlL, ShortcutKey.MetaR);

            GoBackShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.AltLeft, ShortcutKey.None);
            GoForwardShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.AltRight, ShortcutKey.None);

            DevelopmentTabsShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlG, ShortcutKey.ShiftMetaD);
            WidgetTreeShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlW, ShortcutKey.MetaT);
            // If AltMetaF's modifiers are Alt and Meta, they are neither Alt alone nor Alt with
            // Shift, so the macOS side survives the Alt rule.
            FindAndReplaceShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlR, ShortcutKey.AltMetaF);
            FindUsagesShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.F12, ShortcutKey.MetaE);
            FindUsagesAllModulesShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlF12, ShortcutKey.AltMetaE);
            SearchInTheToolboxShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlE, ShortcutKey.ShiftMetaE);
            // Worked case of the Alt rule: if AltP carries only Alt, GetModifiers returns
            // Modifiers.Alt and on macOS this property becomes None, while Windows gets CtrlP.
            PreviewScreenShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlP, ShortcutKey.AltP);

            // The swap keeps the other modifiers: Ctrl|Shift becomes Shift|Meta on macOS.
            SelectFollowingElementsShortcutKey = this.MapShortcutToPlatform(ShortcutKey.CtrlShiftClick);

            RunAndDebugPersonalAreaShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.F6, ShortcutKey.MetaF6);
            DebugPublicAreaShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.F7, ShortcutKey.MetaF7);
            StopDebugShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.ShiftF6, ShortcutKey.ShiftMetaF6);
            StopDebugAlternativeShortcutKey = this.ShortcutWithCustomMapping(
                ShortcutKey.ShiftF7, ShortcutKey.ShiftMetaF7);
            AddRemoveBreakpointShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.F8, ShortcutKey.MetaF8);
            DisableEnableBreakpointShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlF8,
                ShortcutKey.ShiftMetaF8);
            StepIntoShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.F11, ShortcutKey.MetaF11);
            StepOutShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.ShiftF11, ShortcutKey.ShiftMetaF11);
            StepOverShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.F10, ShortcutKey.MetaF10);
            ContinueRequestShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.F9, ShortcutKey.MetaF9);

            LinkToAnotherDestinationShortcutKey = this.MapShortcutToPlatform(ShortcutKey.CtrlK);
            MoveUpShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlUp, ShortcutKey.AltMetaUp);
            MoveDownShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlDown, ShortcutKey.AltMetaDown);
            SearchInSearchBarShortcutKey = this.MapShortcutToPlatform(ShortcutKey.CtrlF);

            // Delete carries no Ctrl, so the automatic mapping returns it unchanged on both
            // platforms; the alternative below differs only on macOS, where it is Backspace.
            DeleteShortcutKey = this.MapShortcutToPlatform(ShortcutKey.Delete);
            DeleteAlternativeShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.Delete, ShortcutKey.Backspace);

            ZoomInShortcutKey = this.MapShortcutToPlatform(ShortcutKey.CtrlPlus);
            ZoomOutShortcutKey = this.MapShortcutToPlatform(ShortcutKey.CtrlMinus);
            ZoomResetShortcutKey = this.MapShortcutToPlatform(ShortcutKey.Ctrl0);

            PrimaryActionShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlEnter, ShortcutKey.MetaEnter);
            // chosen: the tree holds no value for this (the CSS editor turns the primary action into Enter too)
            CodeShortcutKey = ShortcutKey.Enter;

            OpenDeveloperToolsShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.CtrlAltI, ShortcutKey.AltMetaI);

            TestQueryShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.AltT, ShortcutKey.None);

            // Assigned directly, so the same CtrlSpace key applies on every platform with no
            // Ctrl-to-Meta swap.
            AutoCompleteShortcutKey = ShortcutKey.CtrlSpace;

            SelectNextTab = this.ShortcutWithCustomMapping(ShortcutKey.CtrlTab, ShortcutKey.None);
            SelectPreviousTab = this.ShortcutWithCustomMapping(ShortcutKey.CtrlShiftTab, ShortcutKey.None);

            SynchronizeTree = this.ShortcutWithCustomMapping(ShortcutKey.CtrlPeriod, ShortcutKey.MetaPeriod);

            // None on Windows: the command has a key only on macOS.
            OpenPreferencesShortcutKey = this.ShortcutWithCustomMapping(ShortcutKey.None, ShortcutKey.MetaComma);

            // Display labels for single modifier flags, read by MapModifierToPlatform. There is no
            // entry for None, and any new Modifiers flag needs one here or the lookup there throws
            // KeyNotFoundException.
            ShortcutModifiersMap = new Dictionary<Modifiers, string>
            {
                [Modifiers.Ctrl] = PlatformBasedDecision("Ctrl", UpArrowhead),
                [Modifiers.Shift] = PlatformBasedDecision("Shift", UpwardsWhiteArrow),
                [Modifiers.Alt] = PlatformBasedDecision("Alt", OptionKey),
                [Modifiers.Meta] = PlatformBasedDecision(SquaredPlus, CommandKey)
            };

            // On Windows the Backspace entry holds null, so readers must handle a null label
            // there; on macOS it holds the backspace symbol.
            ElementaryKeyMap = new Dictionary<string, string>
            {
                ["Backspace"] = this.PlatformBasedDecision<string>(null, BackspaceKey)
            };
        }

        /// <summary>
        /// Declared before Current because static initializers run in textual order, so this is set
        /// before Current's constructor reads it. Any OS other than Windows, Linux included, is
        /// treated as OSX here.
        /// </summary>
        private static readonly OSPlatform CurrentPlatform = RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
            ? OSPlatform.Windows
            : OSPlatform.OSX;

        /// <summary>
        /// Built once, at type initialization, for the running OS.
        /// </summary>
        public static readonly ShortcutKeysMappings Current = new ShortcutKeysMappings(CurrentPlatform);

        /// <summary>
        /// Builds a new instance on each call, resolving another platform's keys without touching
        /// Current.
        /// </summary>
        public static ShortcutKeysMappings ForPlatform(OSPlatform platform) => new ShortcutKeysMappings(platform);

        /// <summary>
        /// Keyed by single flags only; combined values such as Ctrl|Shift are split by
        /// MapModifierToPlatform before lookup.
        /// </summary>
        private Dictionary<Modifiers, string> ShortcutModifiersMap { get; }

        public Dictionary<string, string> ElementaryKeyMap { get; }

        public ShortcutKey CopyShortcutKey { get; }

        public ShortcutKey CopyAlternativeShortcutKey { get; }

        public ShortcutKey PasteShortcutKey { get; }

        public ShortcutKey PasteAlternativeShortcutKey { get; }

        public ShortcutKey CutShortcutKey { get; }

        public ShortcutKey CutAlternativeShortcutKey { get; }

        public ShortcutKey UndoShortcutKey { get; }

        public ShortcutKey RedoShortcutKey { get; }

        public ShortcutKey CreateNewElementShortcutKey { get; }

        public ShortcutKey SelectAllElementsShortcutKey { get; }

        public ShortcutKey OpenDocumentationShortcutKey { get; }

        public ShortcutKey OpenDocumentationAlternativeShortcutKey { get; }

        public ShortcutKey RenameSelectedElementShortcutKey { get; }

        public ShortcutKey CompareAndMergeShortcutKey { get; }

        public ShortcutKey ManageDependenciesShortcutKey { get; }

        public ShortcutKey RemoveUnusedElementsKey { get; }

        public ShortcutKey PublishWithCommitMessageShortcutKey { get; }

        public ShortcutKey DeleteAssignmentOrPropertyOrElementShortcutKey { get; }

        public ShortcutKey CloseModuleShortcutKey { get; }

        public ShortcutKey StylesEditorShortcutKey { get; }

        public ShortcutKey TrueChangeTabShortcutKey { get; }

        public ShortcutKey ReplaceAllOccurrencesShortcutKey { get; }

        public ShortcutKey RefreshPreviewDataShortcutKey { get; }

        public ShortcutKey GoBackShortcutKey { get; }

        public ShortcutKey GoForwardShortcutKey { get; }

        public ShortcutKey DevelopmentTabsShortcutKey { get; }

        public ShortcutKey WidgetTreeShortcutKey { get; }

        public ShortcutKey FindAndReplaceShortcutKey { get; }

        public ShortcutKey FindUsagesShortcutKey { get; }

        public ShortcutKey FindUsagesAllModulesShortcutKey { get; }

        public ShortcutKey SearchInTheToolboxShortcutKey { get; }

        public ShortcutKey PreviewScreenShortcutKey { get; }

        public ShortcutKey SelectFollowingElementsShortcutKey { get; }

        public ShortcutKey RunAndDebugPersonalAreaShortcutKey { get; }

        public ShortcutKey DebugPublicAreaShortcutKey { get; }

        public ShortcutKey StopDebugShortcutKey { get; }

        public ShortcutKey StopDebugAlternativeShortcutKey { get; }

        public ShortcutKey AddRemoveBreakpointShortcutKey { get; }

        public ShortcutKey DisableEnableBreakpointShortcutKey { get; }

        public ShortcutKey StepIntoShortcutKey { get; }

        public ShortcutKey StepOutShortcutKey { get; }

        public ShortcutKey StepOverShortcutKey { get; }

        public ShortcutKey ContinueRequestShortcutKey { get; }

        public ShortcutKey LinkToAnotherDestinationShortcutKey { get; }

        public ShortcutKey MoveUpShortcutKey { get; }

        public ShortcutKey MoveDownShortcutKey { get; }

        public ShortcutKey SearchInSearchBarShortcutKey { get; }

        public ShortcutKey DeleteShortcutKey { get; }

        public ShortcutKey DeleteAlternativeShortcutKey { get; }

        public ShortcutKey ZoomInShortcutKey { get; }

        public ShortcutKey ZoomOutShortcutKey { get; }

        public ShortcutKey ZoomResetShortcutKey { get; }

        public ShortcutKey PrimaryActionShortcutKey { get; }

        public ShortcutKey CodeShortcutKey { get; }

        public ShortcutKey OpenDeveloperToolsShortcutKey { get; }

        public ShortcutKey TestQueryShortcutKey { get; }

        public ShortcutKey AutoCompleteShortcutKey { get; }

        public ShortcutKey OpenPreferencesShortcutKey { get; }

        public ShortcutKey SelectNextTab { get; }

        public ShortcutKey SelectPreviousTab { get; }

        public ShortcutKey SynchronizeTree { get; }

        /// <summary>
        /// Plain selection with no filtering, used for labels; any platform other than OSX gets
        /// windowsValue.
        /// </summary>
        private T PlatformBasedDecision<T>(T windowsValue, T macOSValue) =>
            platform == OSPlatform.OSX ? macOSValue : windowsValue;

        /// <summary>
        /// Key selection with one extra rule on macOS: a key whose modifiers are exactly Alt, or
        /// include both Alt and Shift, is replaced by None. For example, Alt alone gives None,
        /// Alt|Shift|Meta gives None, and Alt|Meta is kept. Windows values are returned unfiltered.
        /// </summary>
        private ShortcutKey PlatformBasedDecision(ShortcutKey windowsValue, ShortcutKey macOSValue)
        {
            if (platform == OSPlatform.OSX)
            {
                var modifiers = macOSValue.GetModifiers();

                // && binds tighter than ||, so this reads as Alt-only OR (Alt and Shift).
                return modifiers == Modifiers.Alt ||
                        modifiers.HasFlag(Modifiers.Alt) && modifiers.HasFlag(Modifiers.Shift)
                    ? ShortcutKey.None
                    : macOSValue;
            }

            return windowsValue;
        }

        /// <summary>
        /// Derives the macOS form of a key by swapping Ctrl for Meta. Keys without Ctrl, or already
        /// holding Meta, come back unchanged, e.g. F1 or Delete.
        /// </summary>
        private static ShortcutKey GetAlternativeShortcutKey(ShortcutKey key)
        {
            var modifiers = key.GetModifiers();

            if (modifiers.HasFlag(Modifiers.Ctrl) && !modifiers.HasFlag(Modifiers.Meta))
            {
                // & binds tighter than |, so Ctrl is cleared first and Meta set after: Ctrl|Shift
                // (0x03) becomes Shift|Meta (0x0A).
                modifiers = modifiers & ~Modifiers.Ctrl | Modifiers.Meta;
                // Rebuilds the key by removing the old modifier value from its integer and adding
                // the new one, which assumes ShortcutKey values encode modifiers additively in the
                // Modifiers bits. With the example above the value rises by 0x0A - 0x03 = 7.
                return (ShortcutKey)((int)key - (int)key.GetModifiers() + (int)modifiers);
            }

            return key;
        }

        /// <summary>
        /// The swapped key is computed even when the Windows side is chosen. On macOS it then
        /// passes the Alt rule, so a Ctrl|Alt key becomes Alt|Meta and survives, whereas
        /// Ctrl|Alt|Shift becomes Alt|Shift|Meta and turns into None.
        /// </summary>
        public ShortcutKey MapShortcutToPlatform(ShortcutKey shortcutKey) =>
            this.PlatformBasedDecision(shortcutKey, GetAlternativeShortcutKey(shortcutKey));

        /// <summary>
        /// Walks every Modifiers value in ascending order, skipping zero (both None and NoModifier)
        /// because HasFlag(0) is always true and the map has no entry for it. Each set flag
        /// contributes its platform label, and the labels are handed to StrCat with "+". Ctrl|Meta
        /// on macOS selects the Ctrl symbol then the Command symbol, and None selects nothing.
        /// </summary>
        public string MapModifierToPlatform(Modifiers modifier) =>
            (from Modifiers v in Enum.GetValues(typeof(Modifiers))
             where v != default(Modifiers) && modifier.HasFlag(v)
             select ShortcutModifiersMap[v]).StrCat("+");

        /// <summary>
        /// Explicit interface members forward to the public methods, so both call paths give the
        /// same result.
        /// </summary>
        ShortcutKey IShortcutKeysMappings.MapShortcutToPlatform(ShortcutKey shortcutKey) =>
            MapShortcutToPlatform(shortcutKey);

        /// <summary>
        /// Thin wrapper over the ShortcutKey overload of PlatformBasedDecision, so the Alt rule
        /// applies to the macOS side here too.
        /// </summary>
        public ShortcutKey ShortcutWithCustomMapping(ShortcutKey windowsShortcutKey, ShortcutKey macOSShortcutKey)
            => PlatformBasedDecision(windowsShortcutKey, macOSShortcutKey);

        ShortcutKey IShortcutKeysMappings.ShortcutWithCustomMapping(ShortcutKey windowsShortcutKey,
            ShortcutKey macOSShortcutKey) => ShortcutWithCustomMapping(windowsShortcutKey, macOSShortcutKey);
    }
}
