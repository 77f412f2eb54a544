/*
 * Declares an object with a settable design mode, the set of modes it allows, and a tooltip lookup
 * that takes a nullable mode.
 */
using System.Collections.Generic;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Undo;

namespace ServiceStudio.Model.Interfaces
{
    public interface IWidgetWithDesignMode : IObject, ITrackableObject
    {
        DesignMode DesignMode { get; set; }
        IEnumerable<DesignMode> ModesAllowed { get; }
        string TooltipForMode(DesignMode? mode);
    }
}
