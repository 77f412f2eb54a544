/*
 * Supplies the placeholder argument widget's scope: its child widgets first, then the placeholder
 * it belongs to when one is set. It also reports no properties referred to by name.
 */
using System;
using System.Collections.Generic;

using static ServiceStudio.Commands.Menu;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.PluginAPI.Model;
using ICustomObject = global::ServiceStudio.Model.Interfaces.ICustomObject;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class PlaceholderArgument : AbstractNRWebWidget, IClientPlaceholderArgumentWidget
        {

            public override IEnumerable<string> GetNamesOfPropertiesReferedByName()
            {
                // Returns an empty sequence, so callers that collect names from this widget get
                // nothing.
                yield break;
            }

            #region IPlaceholderArgument

            /// <exclude/>
            [ScopeElement("WidgetFrmArgT", "Widget")]
            public override IEnumerable<AbstractObject> Scope()
            {
                // Children are yielded first, in ChildWidgets order, so the placeholder always
                // comes after them.
                foreach (var widget in ChildWidgets)
                {
                    yield return widget.AsAbstractObject();
                }

                //Scoping the parent to allow to reference the parent placeholder and its arguments
                if (this._placeholder != null)
                {
                    // The cast to IObject reaches AsAbstractObject. With no placeholder, the
                    // sequence ends after the children, so a childless widget without a
                    // placeholder yields nothing.
                    yield return ((IObject)_placeholder).AsAbstractObject;
                }
            }
            #endregion
        }
    }
}
