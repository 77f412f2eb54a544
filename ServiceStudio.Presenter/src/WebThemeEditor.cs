/*
 * A theme editor presenter that loads its view when built and routes prompts through a command
 * whose action calls back, then may rebuild the style sheet and record the theme's view
 * generation.
 */
using System;
using Action = System.Action;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.View;

internal class WebThemeEditor : ThemeEditorPresenter
{
    public WebThemeEditor(
        string name,
        IPresenter parentPresenter,
        ITheme theme,
        IThemeEditorView view)
        : base(name, parentPresenter, theme, view)
    {
        view.Load();
    }

    protected override void ShowConfirmationPrompt(string reason, Action caller, bool regenerateGraph = false, bool force = false)
    {
        // While the aggregator is closing, nothing runs: no flag reset, no error clearing, no
        // command.
        if (Aggregator != null && Aggregator.IsClosing)
        {
            return;
        }

        if (!force)
        {
            StylesReset2 = false;
        }

        ClearViewError();

        Command.Execute(GetPresenterContext(), StringResources.LookupString(87252) + reason, () =>
        {
            caller();

            // force skips both the StylesReset2 reset and this style sheet regeneration.
            if (!force)
            {
                RegenerateStyleSheet();
            }

            // When regenerateGraph is true, lastViewGeneration keeps its earlier value.
            if (!regenerateGraph)
            {
                lastViewGeneration = theme.AsAbstractObject.ViewGeneration;
            }

            return null;
        });
    }
}
