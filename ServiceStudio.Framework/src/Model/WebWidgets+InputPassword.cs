/*
 * Adds a private accessor to the password input widget that returns its extended properties as a
 * plain enumerable.
 */
using ServiceStudio.Model.PropertyDescriptors;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Undo;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Verify;
using ServiceStudio.Telemetry;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.DragDrop;

namespace ServiceStudio.Model;

public static partial class WebWidgets
{
    public sealed partial class InputPassword
    {
        #region InputPasswordSignature

        private IEnumerable<ExtendedProperty> GetExtendedProperties()
        {
            // Returns the ExtendedProperties member as it is, with no filtering or wrapping, so
            // callers enumerate the same sequence the widget exposes.
            return this.ExtendedProperties;
        }
        #endregion InputPasswordSignature
    }
}
