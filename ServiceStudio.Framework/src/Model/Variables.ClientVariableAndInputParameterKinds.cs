/*
 * Declares the nested Kind classes for client variables, constant database input parameters and
 * custom action inputs inside the static Variables container, fixing each one's base kind class
 * and the interfaces it implements. Each Kind passes its own type as the generic argument to its
 * base kind class. The only member with a body is the custom action input kind's conversion
 * listing, which produces no conversions.
 */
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
        public sealed partial class ClientVariable : Variables.AbstractGlobalClientVariable, BridaNia.Model.Data.IClientVariable, ServiceStudio.PluginAPI.IClientVariable, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.IClientVariable>
        {
            public sealed partial class Kind : Variables.AbstractGlobalClientVariableKind<Variables.ClientVariable.Kind>
            {
            }
        }

        public sealed partial class ConstantDBInputParameter : Variables.AbstractConstantDBInputParameter, IObjectWithChangeTracking
        {
            public sealed partial class Kind : Variables.AbstractConstantDBInputParameterKind<Variables.ConstantDBInputParameter.Kind>, IHasSiblingCreationCommandKind
            {
            }
        }

        public partial class CustomActionInput : Variables.AbstractSerializableInputParameter, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.PluginAPI.Model.ICustomObject, IModelObjectWithName, IObjectWithChangeTracking, ICustomActionInput, ICustomObjectWithType, IModelObjectWithType, IModelObjectWithDescription
        {
            public partial class Kind : Variables.AbstractSerializableInputParameterKind<Variables.CustomActionInput.Kind>, ICustomObjectKind, IDiscoverable
            {

                /// <summary>
                /// Lists the kind conversions for custom action inputs; any caller that enumerates
                /// the result finds zero items.
                /// </summary>
                public IEnumerable<IKindConversion> GetKindConversions()
                {
                    // Because of yield break the method is an iterator, so it returns an empty,
                    // non-null sequence instead of null, and callers can loop over it without a
                    // null check.
                    yield break;
                }

            }
        }
    }
}
