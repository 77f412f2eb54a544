/*
 * Internal legacy styles editor contract made of Action-typed events, which carry plain strings,
 * arrays and an alignment value, and two factory methods.
 */
using ServiceStudio.CopyPaste;
using System;

namespace ServiceStudio.View
{
    internal interface IStylesEditorLegacyView
    {
        // Events
        event Action<string[], string[], string> StylesChanged;
        event Action<string> RawStylesChanged;
        event Action<string[]> StyleClassesChanged;
        event Action<string> OpenStyleSheet;
        event Action<string, int> OpenStyleSheetForRule;
        event Action<string> PromoteToClass;
        event Action<AlignmentLegacy> AlignmentChanged;
        event Action<string> SendTelemetry;
        event Action<string, bool> LayoutPropertyFocusChanged; // actual property name, is focused

        // Methods
        StylesEditorVO CreateStylesEditorVO();
        CSSPropertyVO CreateCSSPropertyVO();
    }
}
