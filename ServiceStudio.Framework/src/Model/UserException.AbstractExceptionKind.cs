/*
 * Completes the UserException partial class by tying it to a kind descriptor that is chosen by its
 * nested Kind type.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Internal.Db;
    using BridaNia.Model;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Presenter;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Keys;

    public sealed partial class UserException
    {
        /// <summary>
        /// Reads the static Instance of AbstractExceptionKind closed over the nested Kind type, so
        /// the kind comes from the type and not from any state of the instance.
        /// </summary>
        public sealed override AbstractExceptionKind AbstractExceptionKind { get { return AbstractExceptionKind<Kind>.Instance; } }
    }
}
