/*
 * Declares a styles editor presenter with a focus event and flag, a help id, its view and a
 * read-write text selection. IWidgetStylesEditorPresenter extends it.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using System;
using ServiceStudio.Common;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IStylesEditorPresenter : IPresenter
    {
        event Action Focused;

        int HelpId { get; }
        
        bool HasFocus { get; }

        IView View { get; }
        
        TextSelection TextSelection { get; set; }
    }
}
