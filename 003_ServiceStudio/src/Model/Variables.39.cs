using Newtonsoft.Json.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Contains all variable types
    /// </summary>
    public static partial class Variables
    {
        public sealed partial class AdvancedQueryParameter : Variables.AbstractQueryParameter, ISQLInputParameter
        {
            /// <summary>
            /// This kind lists no collection descriptors of its own; only its properties are
            /// overridden here.
            /// </summary>
            public sealed partial class Kind : Variables.AbstractQueryParameterKind<Variables.AdvancedQueryParameter.Kind>
            {
                /// <summary>
                /// The properties are yielded lazily and in a fixed order: name first, then the
                /// query-specific settings, and the default and test values last. Each call builds
                /// a fresh sequence. Reordering these lines changes the order consumers see.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetProperties()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                    // Public uses the query parameter's own metadata together with the descriptor
                    // from AbstractVariable, not a default metadata for that descriptor.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)AbstractVariable.PublicPropertyDescriptor, Variables.AbstractQueryParameter.PublicPropertyMetadata);
                    // Record is defined on this class, while its neighbours come from the shared
                    // query or input parameter bases. It must stay in this position, between
                    // Public and FilterType.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AdvancedQueryParameter.RecordPropertyDescriptor, Variables.AdvancedQueryParameter.RecordPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractQueryParameter.FilterTypePropertyDescriptor, Variables.AbstractQueryParameter.FilterTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractParameterWithSource.SourcePropertyDescriptor, Variables.AbstractParameterWithSource.SourcePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractQueryParameter.CalculatedValuePropertyDescriptor, Variables.AbstractQueryParameter.CalculatedValuePropertyMetadata);
                    // Lambda parameter type is shared with ConstantDBInputParameter through
                    // AbstractInputParameter, so both kinds describe it with the same metadata.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractInputParameter.LambdaParameterTypePropertyDescriptor, Variables.AbstractInputParameter.LambdaParameterTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractQueryParameter.DescriptionPropertyDescriptor, Variables.AbstractQueryParameter.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractQueryParameter.MandatoryPropertyDescriptor, Variables.AbstractQueryParameter.MandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractQueryParameter.TypePropertyDescriptor, Variables.AbstractQueryParameter.TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractQueryParameter.DefaultValuePropertyDescriptor, Variables.AbstractQueryParameter.DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)Variables.AbstractQueryParameter.TestValuePropertyDescriptor, Variables.AbstractQueryParameter.TestValuePropertyMetadata);
                }
            }
        }

        public sealed partial class ClientVariable : Variables.AbstractGlobalClientVariable, BridaNia.Model.Data.IClientVariable, ServiceStudio.PluginAPI.IClientVariable, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.IClientVariable>
        {
            /// <summary>
            /// The client variable kind inherits from the global client variable kind, and its
            /// lists reuse that base's descriptors where possible.
            /// </summary>
            public sealed partial class Kind : Variables.AbstractGlobalClientVariableKind<Variables.ClientVariable.Kind>
            {
            }
        }

        public sealed partial class ConstantDBInputParameter : Variables.AbstractConstantDBInputParameter, IObjectWithChangeTracking
        {
            /// <summary>
            /// This kind also implements IHasSiblingCreationCommandKind. It overrides only the
            /// property and collection lists.
            /// </summary>
            public sealed partial class Kind : Variables.AbstractConstantDBInputParameterKind<Variables.ConstantDBInputParameter.Kind>, IHasSiblingCreationCommandKind
            {
            }
        }

        public partial class CustomActionInput : Variables.AbstractSerializableInputParameter, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.PluginAPI.Model.ICustomObject, IModelObjectWithName, IObjectWithChangeTracking, ICustomActionInput, ICustomObjectWithType, IModelObjectWithType, IModelObjectWithDescription
        {
            /// <summary>
            /// This kind overrides only the collection list, so its property list is whatever the
            /// base kind returns. It exposes no kind conversions and no plugin part actions.
            /// </summary>
            public partial class Kind : Variables.AbstractSerializableInputParameterKind<Variables.CustomActionInput.Kind>, ICustomObjectKind, IDiscoverable
            {

                public IEnumerable<IKindConversion> GetKindConversions()
                {
                    // This yields an empty sequence rather than null, so callers can enumerate the
                    // result without a null check.
                    yield break;
                }

                public IEnumerable<IPluginPartAction> GetPluginPartActions()
                {
                    // This returns an empty, non-null sequence, just like the iterator above, even
                    // though it is written as a plain return.
                    return Enumerable.Empty<IPluginPartAction>();
                }
            }
        }
    }
}
