/*
 * Adds to an object referred to by name a single read-only flag stating whether it has validation
 * behavior.
 */
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.Interfaces
{
    public interface IValidationWidget: IReferedByName
    {
        bool HasValidationBehavior { get; }
    }
}
