using System.Collections.Immutable;
using ServiceStudio.CacheInvalidation.Syntax;
using ServiceStudio.Language.Expressions;
using ServiceStudio.Language.RuntimeEngine.ParameterPassing;
using ServiceStudio.Model.Attributes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.WidgetAttributes;
using ServiceStudio.Refactoring;
using ServiceStudio.Serialization;
using ServiceStudio.Services;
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
    public sealed class ReferenceWebBlock : AbstractReferenceWebBlock
    {
        /// <summary>
        /// Kind passes itself as the generic argument, so each element type gets its own kind
        /// descriptor.
        /// </summary>
        public sealed class Kind : AbstractReferenceWebBlockKind<Kind> { }
    }
}
