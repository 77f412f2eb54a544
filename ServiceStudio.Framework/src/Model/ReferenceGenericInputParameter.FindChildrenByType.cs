using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        /// <summary>
        /// This class holds the information about Input Parameters with generic type that
        /// are created on screen actions to be used in data actions.
        /// </summary>
        public sealed partial class ReferenceGenericInputParameter : AbstractGenericInputParameter
        {

            #region Children

            /// <summary>
            /// Collects metadata bound to specific child type
            /// </summary>
            /// <typeparam name="Type">Type of elements contained in the collection.</typeparam>
            /// <returns>Metadata providing a way to access the children of the specified kind.</returns>
            public override IEnumerable<CollectionMetadata> FindChildrenByType<Type>()
            {
                // Both the intermediate-object and metadata-carrying requests resolve to the same
                // test attribute values collection, so callers asking either way find the same
                // children.
                if (typeof(Type) == typeof(IIntermediateObject))
                { 
                    yield return TestAttributeValuesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    // Kept as its own branch so that metadata-carrying lookups never fall through
                    // to the element selector check below.
                    yield return TestAttributeValuesCollectionMetadata;
                }
                else
                {	
                    // Any other type yields nothing; the helper is called only for its check of
                    // whether the type is one the element selector deals with.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            #endregion
        }
    }
}
