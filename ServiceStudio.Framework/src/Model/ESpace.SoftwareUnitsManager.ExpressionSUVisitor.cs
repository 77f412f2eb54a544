/*
 * Walks expression elements and, whenever a compound identifier refers to an AbstractResource,
 * records the WebServices software unit class on the owning SoftwareUnitsManager. The visitor
 * holds no state of its own beyond that manager reference. Each such identifier triggers one Add
 * call, and how the walk proceeds is left to the base ExpressionElementVisitor.
 */
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography.Insecure;
using System.Collections.Generic;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Keys;
using C5;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Telemetry;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using BridaNia.Model.Implementation.Oml.Signatures;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IModule
    {
        private sealed partial class SoftwareUnitsManager
        {
            // Class used to visit every expression looking for specific ExpressionElementTypes that correspond to a specific SoftwareUnitClass.
            private sealed partial class ExpressionSUVisitor : ServiceStudio.Expressions.Visitors.ExpressionElementVisitor
            {
                /// <summary>
                /// Must be assigned before the visit starts; if it is null, a
                /// NullReferenceException is thrown at the first identifier that refers to an
                /// AbstractResource.
                /// </summary>
                internal SoftwareUnitsManager manager;

                public override VisitorResult OnEnter(ServiceStudio.Expressions.ExpressionElements.CompoundIdentifier element)
                {
                    // Identifiers bound to any other kind of object contribute nothing here.
                    if (element.ReferedObject is AbstractResource)
                        manager.Add(SoftwareUnitClass.WebServices); //WSDL
                    // Returning the base result keeps the base visitor's choice of how the walk
                    // continues.
                    return base.OnEnter(element);
                }
            }

        }
    }

    public partial class ESpace
    {
        public partial class ToolbarCache<DesiredType> where DesiredType : class, ServiceStudio.Model.Interfaces.IObject
        {
        }
    }
}
