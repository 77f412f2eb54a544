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

            /// <summary>
            /// This element has no properties referred to by name, so the sequence is always empty.
            /// </summary>
            public override IEnumerable<string> GetNamesOfPropertiesReferedByName()
            {
                yield break;
            }
        }
    }
}
