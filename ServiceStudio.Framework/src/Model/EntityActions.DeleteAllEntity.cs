/*
 * Declares the child collections of the delete-all entity action: input parameters, output
 * parameters and metadata, each taken from the shared action-signature collection descriptors.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class EntityActions
    {
        public sealed partial class DeleteAllEntity : AbstractEntityAction {

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    // The three descriptors are yielded lazily in a fixed order, and a new
                    // enumeration starts again from input parameters.
                    yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                    yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                }
            }

        }
    }
}
