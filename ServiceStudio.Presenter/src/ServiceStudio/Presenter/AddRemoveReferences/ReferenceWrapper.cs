/*
 * Wraps a ReferenceInfo record together with a ReferencesManager so the record can be shown as a
 * reference and used as a command target. Descriptive properties read straight from the record,
 * while load state, loading, decoration and match lookups are delegated to the manager by the
 * record's key. IsRefreshed is the only state kept here, and it is changed only through its
 * setter.
 */
using ServiceStudio.Commands;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.View;
using BridaNia.ObjectKeys;
using System.Resources;
using Enumerations = BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Presenter.AddRemoveReferences
{
    public sealed class ReferenceWrapper: IReferenceWrapper, ICommandTarget
    {
        #region Properties

        public string Name { get { return referenceInfo.Name; } }
        public string Description { get { return referenceInfo.Description; } }
        /// <summary>
        /// Asks the manager to load the reference with this record's key.
        /// </summary>
        public void EnsureIsLoaded() { manager.LoadReferenceByKey(referenceInfo.Key); }
        public bool TryGetDecorationCache(out Decoration decoration)
        {
            return manager.TryGetDecoration(referenceInfo, out decoration);
        }
        public Enumerations.ReferenceKind Kind { get { return referenceInfo.ReferenceKind; } }

        public bool IsLoaded
        {
            get
            {
                Model.Reference reference;

                // The reference counts as loaded if either manager lookup finds its key.
                return (manager.TryGetReference(referenceInfo.Key, out reference) || manager.HasReferenceWithKey(referenceInfo.Key));
            }
        }

        /// <summary>
        /// This wrapper never represents a link.
        /// </summary>
        public bool IsLink { get { return false; } }
        public ObjectKey ReferenceKey { get { return referenceInfo.Key; } }
        public ObjectKey ApplicationKey { get { return (ObjectKey)referenceInfo.AppKey; } }

        /// <summary>
        /// Starts false.
        /// </summary>
        private bool isRefreshed = false;
        public bool IsRefreshed { get { return isRefreshed; } set { isRefreshed = value; } }

        #endregion

        #region Constructor

        public ReferenceWrapper(ReferenceInfo refInfo, ReferencesManager refManager)
        {
            this.referenceInfo = refInfo;
            this.manager = refManager;
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            return Name;
        }

        ESpace ICommandTarget.OwnerESpace { get { return null; } }
        /// <summary>
        /// Uses the Match of the reference found by key; if none is found or its Match is null,
        /// falls back to the first reference with that key.
        /// </summary>
        public ServiceStudio.Merge.Match GetMatch()
        {
            Model.Reference loadedReference = manager.FindReferenceByKey(referenceInfo.Key);
            ServiceStudio.Merge.Match match = loadedReference?.Match;
            match ??= manager.FindFirstReferenceByKey(referenceInfo.Key).Match;

            return match;
        }

        public Enumerations.SegmentationKind ReferenceType
        {
            get
            {
                return referenceInfo.RuntimeKind;
            }
        }
        #endregion

        #region Fields

        /// <summary>
        /// Both fields are set only by the constructor.
        /// </summary>
        private ReferenceInfo referenceInfo;
        private ReferencesManager manager;

        #endregion
    }
}
