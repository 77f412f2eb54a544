using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Base.Expression;
using ServiceStudio.Model.Format;
using ServiceStudio.Model.Expression;
using ServiceStudio.Validation;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// A widget, referred to by name, that may take part in input validation.
    /// </summary>
    public interface IValidationWidget: IReferedByName
    {
        bool HasValidationBehavior { get; }
    }
}
