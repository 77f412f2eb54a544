/*
 * Declares an abstract base for web block instance widgets. It derives directly from the top-level
 * widget rather than the parent-edit-record branch, so it has no ParentEditRecord, Visible or
 * Enabled of its own. It declares no metadata, fields or methods, and its only behavior is
 * starting property loading at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using C5;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model;
using ServiceStudio.Commands;
using static ServiceStudio.Model.WebWidgetEvents;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Runtime.CompilerServices;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractWebBlockInstance: AbstractTopLevelWidget, IServerWebBlockInstanceWidget, IWebBlockInstanceWidget, IAbstractWebBlockInstance
        {
            #region Metadata
            #region Structure Metadata
            #endregion
            #region Properties Metadata
            #endregion
            #region References Metadata
            #endregion
            #region Collections Metadata
            #endregion
            #region All AA_Metadata Metadata
            #endregion
            #endregion
            #region Constructors
            /// <summary>
            /// The key goes to the top-level widget constructor before InitializeProperties runs,
            /// so Key is already set for any override that reads from it. This class has no
            /// override, so the call dispatches to a subclass override if one exists, or to the
            /// inherited method otherwise.
            /// </summary>
            public AbstractWebBlockInstance(IObjectKey key):
                base(key)
            {
                // Called from the constructor, so the virtual override runs before any subclass
                // constructor body.
                InitializeProperties();
            }
            #endregion
            #region Methods
            #endregion
        }
    }
}
