/*
 * Combines the widget and content-object contracts and adds two read-only style names.
 * Implementers supply them, and callers can read them but never assign them.
 */
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.Interfaces
{
    public interface ISingleRecordTable: IWidget, IContentObject
    {
        /// <summary>
        /// The caption and value styles are separate strings, so each can differ.
        /// </summary>
        string DefaultCaptionStyle { get; }
        string DefaultValueStyle { get; }
    }
}
