namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.PropertyDescriptors;

    public partial class ESpace
    {
        /// <summary>
        /// Kind of the Module. This class represent the metadata that a Module knows about itself.
        /// </summary>
        public sealed new partial class Kind : AbstractObjectKind<Kind>
        {
            /// <summary>
            /// Allows to iterate on all the PropertyDescriptors and PropertyMetadata of this ObjectKind.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyDescriptorsAndMetadata
            {
                // Pairs every descriptor with its metadata by position, so each descriptor's
                // IntegerId must be a valid index into ms_metadatas; an id outside its range
                // throws when that pair is reached.
                get
                {
                    foreach (PropertyDescriptor prop in AllDescriptors)
                    {
                        PropertyMetadata metadata = ms_metadatas[prop.IntegerId];

                        // The sequence is lazy, so metadata is read at enumeration time, not when
                        // the property is fetched.
                        yield return new Pair<PropertyDescriptor, PropertyMetadata>(prop, metadata);
                    }
                }
            }
        }
    }
}
