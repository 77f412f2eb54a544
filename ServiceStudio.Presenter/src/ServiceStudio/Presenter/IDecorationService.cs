/*
 * Builds language decorations for a text and finds the error or warning tooltip at a hover
 * position among them.
 */
using System;

using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IDecorationService
    {
        LanguageDecoration[] CreateDecorations(string text);
        String GetErrorOrWarningTooltip(int hoverPosition, LanguageDecoration[] decorations);
    }
}
