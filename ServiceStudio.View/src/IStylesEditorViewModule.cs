/*
 * Contract for the styles editor module. It exposes its view, ten events the implementer raises
 * for style edits, focus and stylesheet navigation, and one method, RefreshStylesInfo. Eight of
 * the events share their names with events of IStylesEditorLegacyView, but here they use dedicated
 * handler types instead of Action.
 */
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface IStylesEditorViewModule
    {
        IStylesEditorView View { get; }

        // Events
        event StylesEditorViewFocusChangedEventHandler FocusChanged;
        event StylesEditorViewGetStylesInfoEventHandler GetStylesInfo;
        event StylesEditorViewPromoteToClassEventHandler PromoteToClass;
        event StylesEditorViewRawStylesChangedEventHandler RawStylesChanged;
        event StylesEditorViewOpenStyleSheetEventHandler OpenStyleSheet;
        event StylesEditorViewAlignmentChangedEventHandler AlignmentChanged;
        event StylesEditorViewStyleClassesChangedEventHandler StyleClassesChanged;
        event StylesEditorViewOpenStyleSheetForRuleEventHandler OpenStyleSheetForRule;
        event StylesEditorViewLayoutPropertyFocusChangedEventHandler LayoutPropertyFocusChanged;
        event StylesEditorViewStylesChangedEventHandler StylesChanged;

        // Methods
        void RefreshStylesInfo();
    }
}
