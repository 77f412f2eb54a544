using System;
using System.Collections.Generic;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Hashes;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents a client as defined in the ESpace
    /// </summary>
    public partial class CustomClient : AbstractObject
    {
        #region Abstract object members


        #endregion

        #region ICustomClient

        #endregion

        #region ICustomObject Members

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        #endregion ICustomObject Members

        private string _description;
        private string _name;
        private byte[] _image;
        private Guid _customObjectImplKey;
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        private AbstractModelFolder _folder;
        private ISSSequence<CustomProperty> _customProperties = Collections.EmptySequence<CustomProperty>();
        private ISSCollection<CustomAction> _customActions;
        private ISSCollection<Flows.CustomCallbackFlow> _customCallbackFlows;
        private ISSCollection<CustomStructure> _customStructures;
        private ISSCollection<CustomEntity> _customEntities;
        private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        /// <summary>
        /// Each access maps the collection again rather than returning a stored list of keys.
        /// </summary>
        public IEnumerable<BridaNia.ObjectKeys.ObjectKey> CustomActionsObjectKeys { get { return CustomActions.Map(o => o.Key); } }
        public IEnumerable<BridaNia.ObjectKeys.ObjectKey> CustomCallbackFlowsObjectKeys { get { return CustomCallbackFlows.Map(o => o.Key); } }
        public IEnumerable<BridaNia.ObjectKeys.ObjectKey> CustomStructuresObjectKeys { get { return CustomStructures.Map(o => o.Key); } }
        public IEnumerable<BridaNia.ObjectKeys.ObjectKey> CustomEntitiesObjectKeys { get { return CustomEntities.Map(o => o.Key); } }

        #region Custom Properties
        // We need to override this method to invalidate the custom properties hashes. For example, if a client has a property
        // and a name change is requested in the new first level tree, that property will point to the new client object in order
        // to calculate its hash. Consequently the hash will not be recalculated, since there were no hash invalidations for the property.
        // The client name might be only one of the cases that might happen, we are providing the more robust solution

        public override void InvalidateSelfVerifyCache()
        {
            // The base cache is cleared first, and then the property caches, so properties
            // recompute against this client's fresh state.
            base.InvalidateSelfVerifyCache();

            InvalidatePropertiesHash();
        }

        /// <summary>
        /// Clears the cached checks of each custom property. Properties compute their hashes
        /// through the owning client, so those hashes must be dropped whenever the client's cache is.
        /// </summary>
        private void InvalidatePropertiesHash()
        {
            CustomProperties.Apply(child =>
                {
                    child.InvalidateSelfVerifyCache();
                }
            );
        }

        #endregion Custom Properties

        #region ExtendedProperties
        /// <summary>
        /// Each element is cast, so the collection must hold only IExtendedProperty
        /// implementations.
        /// </summary>
        public IEnumerable<BridaNia.Model.IExtendedProperty> ExtendedPropertiesEnumerable { get { return ExtendedProperties.Map(c => (BridaNia.Model.IExtendedProperty)c); } }
        #endregion ExtendedProperties

        #region Metadata
        public IEnumerable<BridaNia.Model.IMetadata> MetadataEnumerable { get { return Metadata.Map(c => (BridaNia.Model.IMetadata)c); } }
        #endregion Metadata

    } // class CustomClient
} // namespace ServiceStudio.Model
