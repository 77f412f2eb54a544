using System.Collections.Immutable;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using ServiceStudio.Properties;

using AttributeResource = ServiceStudio.Properties.Resources;

namespace ServiceStudio.Model.NewRuntime 
{
    /// <summary>
    /// Sealed concrete element for a web block referenced from another module; all behaviour comes
    /// from AbstractReferenceWebBlock.
    /// </summary>
    public sealed partial class ReferenceWebBlock : AbstractReferenceWebBlock
    {
        /// <summary>
        /// Kind passes itself as the generic argument, so each element type gets its own kind
        /// descriptor.
        /// </summary>
        public sealed partial class Kind : AbstractReferenceWebBlockKind<Kind> { }
    }
}
