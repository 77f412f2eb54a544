/*
 * Top pane view: joins its module contract with web-view, selection and drag-drop roles, holds the
 * top menus, and raises events that return menu items for an interaction type and the native top
 * menus.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Presenter;
using ServiceStudio.CopyPaste;

namespace ServiceStudio.View
{
    public interface ITopPaneView : ITopPaneViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
        IEnumerable<TopMenu> TopMenus { set; get; }

        event Func<InteractionType, IEnumerable<InteractionItem>> GetMenuItems;
        event Func<IEnumerable<TopMenu>> GetNativeTopMenus;

        void RefreshNativeTopMenus();
    }
}
