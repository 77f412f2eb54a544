/*
 * Gives the web service method kind its two factory hooks; as a nested class, the kind can call
 * the private key-only constructor, which outside code cannot.
 */
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public sealed partial class WebReferenceMethod
    {
        #region Kind

        public sealed partial class Kind
        {
            #region Instance creation

            /// <summary>
            /// Loader and merge both create a bare object from its key; fields and children are
            /// filled in afterwards.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                // Unlike the public constructors, this sets no name, takes no write lock and does
                // not run OnAfterInit.
                return new WebReferenceMethod(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                // Merge builds the same bare object as load, and MergeRegularProperties then
                // copies the property values with Merge as the reason.
                return new WebReferenceMethod(key);
            }
            #endregion Instance creation
        }
        #endregion
    }
}
