/*
 * Extends the styles editor with a style refresh call and an event that carries a string and a
 * bool.
 */
using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
	public interface IWidgetStylesEditorPresenter : IStylesEditorPresenter
	{
        event Action<string, bool> LayoutPropertyFocusChanged;

        void RefreshStyles();
    }
}
