/*
 * Partial of the ReferencePlaceholderArgument metatype that exposes its tree icon. One static
 * field holds the icon, and the Icon override returns it.
 */
using System;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Import;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferencePlaceholderArgument
        {
            /// <summary>
            /// Type for the metatype of ReferencePlaceholderArgument
            /// </summary>
            public sealed partial class Kind
            {
                /// <summary>
                /// One icon is shared by every instance of this metatype. Because the field is
                /// static readonly, it can only be set in a static initializer or in Kind's static
                /// constructor, and the Icon property below returns it unchanged.
                /// </summary>
                private static readonly Icon _icon;
                
                /// <summary>
                /// Icon metadata information used to show the TreeView icon for the element.
                /// </summary>
                public override Icon Icon => _icon;
                #region Properties
            #region Public Properties
                #endregion
                #endregion

                #region Methods
                
                #endregion
            }
        }
   }
}
