/*
 * Completes the metatype of ReferenceWebBlockInstance, shown as Block. Kind derives from the
 * generic top-level reference widget kind with itself as the type argument, and it builds its tree
 * icon once in a static constructor. That icon goes into the _icon field declared in the other
 * part of Kind and is returned by its Icon override. Like Text, Block exposes only the
 * custom-style property and no runtime properties, but its children are the arguments and
 * placeholder-arguments collections rather than extended properties.
 */
using System;
using System.Collections.Generic;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferenceWebBlockInstance
        {
            #region Metadata

        /// <summary>
        /// The metatype
        /// </summary>
        public sealed new partial class Kind : AbstractReferenceTopLevelWidgetKind<ReferenceWebBlockInstance.Kind>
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
            // Runs once per type initialization, so all Block kind instances share this single
            // Icon loaded from the WebBlock image path.
            _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/WebBlock.ico");
            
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
                // The iterator yields exactly one pair on each enumeration, linking the
                // custom-style descriptor from AbstractWidget to its metadata; no other properties
                // are declared for Block here.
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
                // An empty sequence instead of null lets callers enumerate runtime properties
                // directly; Block defines none.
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
                // Arguments are yielded before placeholder arguments, and anything enumerating
                // Children sees them in that order; these two are the only child collections Block
                // declares.
                yield return ArgumentsCollectionMetadata;
                yield return PlaceholderArgumentsCollectionMetadata;
            }
        }
        #endregion
        #endregion
    }
        }
    }
}
