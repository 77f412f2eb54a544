/*
 * Exposes the exception through the model API's IException interface by explicit implementation.
 * Existing metadata is wrapped in a sequence over GetMetadata, and new metadata is created through
 * ModelFactory with this object as parent.
 */
using ServiceStudio.Model.API;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public partial class UserRaisableSystemException : BridaNia.Model.Logic.IException
    {
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.IException.Metadata {
            get {
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(GetMetadata, (AbstractMetadata c) => c);
            }
        }

        /// <summary>
        /// The second argument is null, and managedBy is passed as the only extra constructor
        /// argument.
        /// </summary>
        T BridaNia.Model.Logic.IException.CreateMetadata<T>(string name, string managedBy) {
            return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }

        private IEnumerable<AbstractMetadata> GetMetadata()
        {
            return Metadata;
        }
    }
}
