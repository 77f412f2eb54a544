/*
 * Supplies the getters for the server communications provider and the object in edition, which are
 * called on demand rather than stored as values.
 */
using System;
using ServiceStudio.ServerCommunications;

namespace ServiceStudio.Model
{
    partial class ESpace
    {
        public partial class ESpaceRuntimeProperties
        {
            #region Constructors

            public ESpaceRuntimeProperties(Func<IServerCommunicationsProvider> communicationsProviderGetter, Func<AbstractObject> objectInEditionGetter)
            {
                CommunicationsProviderGetter = communicationsProviderGetter;
                ObjectInEditionGetter = objectInEditionGetter;
            }

            #endregion
        }
    }
}
