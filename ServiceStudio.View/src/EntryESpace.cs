using ServiceStudio.Commands;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;

namespace ServiceStudio.View
{
    /// <summary>
    /// Module choice in a selector; Empty is the shared placeholder with a null key and the
    /// "Select..." caption.
    /// </summary>
    public sealed class EntryESpace : ICommandTarget, IRecordable
    {
        public readonly ObjectKey Key;
        public readonly string Name;

        private const string DefaultEmptyEntryESpace = "Select...";
        public static readonly EntryESpace Empty = new EntryESpace(null, DefaultEmptyEntryESpace);

        public EntryESpace(ObjectKey key, string name)
        {
            Key = key;
            Name = name;
        }

        #region ICommandTarget

        /// <see cref="ICommandTarget" />
        ESpace ICommandTarget.OwnerESpace
        {
            // Entries are not owned by a module, so commands get no owning module.
            get { return null; }
        }

        #endregion //ICommandTarget

        /// <summary>
        /// A recording refers to an entry only to name the module chosen; an entry is not a model object and cannot be
        /// deleted.
        /// </summary>
        void IRecordable.Delete()
        {
            throw new System.NotSupportedException("Module entry '" + Name + "' cannot be deleted.");
        }

    }
}
