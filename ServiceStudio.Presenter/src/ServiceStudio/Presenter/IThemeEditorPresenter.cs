/*
 * Declares a theme editor presenter that can reset its styles. It reports whether it can through
 * CanResetStyles, announces changes to that through CanResetStylesChanged, and exposes a help id
 * and a close handler.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using System;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IThemeEditorPresenter : IEditorPresenter 
    {
        event Action CanResetStylesChanged;

        bool CanResetStyles { get; }

        int HelpId { get; }

        void ResetStyles();

        void HandleClose();
    }
}
