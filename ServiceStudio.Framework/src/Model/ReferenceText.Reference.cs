/*
 * Completes the ReferenceText metatype. Kind is sealed and derives from the generic top-level
 * reference widget kind, with itself as the type argument. The static constructor builds the
 * shared icon once and stores it in the _icon field declared in the other part of Kind, which that
 * part's Icon override returns. The metadata members describe Text as having only the custom-style
 * property, no runtime properties, and a single child collection for extended properties.
 */
using System;
using System.Collections.Generic;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferenceText
        {
            #region Metadata

        /// <summary>
        /// The metatype
        /// </summary>
        public sealed new partial class Kind : AbstractReferenceTopLevelWidgetKind<ReferenceText.Kind>
        {
            #region Constructors
        /// <summary>
        /// The constructor.
        /// </summary>
        public Kind() : base()
        {
        }

        /// <summary>
        /// The static constructor.
        /// </summary>
        static Kind()
        {
            // Runs once, before Kind is first used, so every Kind instance and the Icon override
            // share the same Icon built from this resource path.
            _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Text.ico");
            
        }
        #endregion
        #region PropertyMetadata  
        
        /// <summary>
        /// Gets all the properties of the element PropertyMetadata.
        /// </summary>
        public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
        {
            get
            {
                // Because the getter is an iterator, each enumeration rebuilds the sequence. It
                // yields exactly one pair, tying the custom-style descriptor inherited from
                // AbstractWidget to its metadata, so this is the only property Text declares here.
                yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
            }
        }

        #endregion
        /// <summary>
        /// Gets all the runtime properties.
        /// </summary>
        public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
        {
            get
            {
                // Returns an empty sequence rather than null, so callers can enumerate it without
                // a null check; Text declares no runtime properties.
                return System.Linq.Enumerable.Empty<Triplet<String, bool, string>>();
            }
        }

        #region CollectionMetadata
        /// <summary>
        /// Gets the children property meta data.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Children
        {
            get
            {
                // Only the extended-properties collection is declared as a child of Text, unlike
                // the Block kind, which lists argument collections instead.
                yield return ExtendedPropertiesCollectionMetadata;
            }
        }
        #endregion
        #endregion
    }
        }
    }
}
