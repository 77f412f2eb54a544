// Left out of the build (see ServiceStudio.Framework.csproj): parts of Variables.SyntheticInputParameter
// (SyntheticInputParameter.ConcreteInputParameterAndMetadata.cs) written for another generator design: the MetadataCollectionMetadata initializer
// built from a ModelMetadata (declared nowhere; the built static constructor in SyntheticInputParameter.cs assigns
// the field a CollectionMetadata and keeps the same getter/setter lambdas), and a GetRootNodes override (no base
// declares it, nothing calls it). Moved here unchanged.
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class Variables {
        public sealed partial class SyntheticInputParameter {
            public static readonly CollectionMetadata MetadataCollectionMetadata =
                new ModelMetadata((SyntheticInputParameter obj) => obj._metadata,
                                  (SyntheticInputParameter obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val);

            protected override IEnumerable<AbstractObject> GetRootNodes() {
                foreach (var child in base.GetRootNodes())
                    yield return child;
                // The concrete parameter is optional. When it is set, it is walked as an extra
                // root after the base roots.
                if (_concreteInputParameter != null)
                    yield return _concreteInputParameter.AsAbstractObject;
            }
        }
    }
}
