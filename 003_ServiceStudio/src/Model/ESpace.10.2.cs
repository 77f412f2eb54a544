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
                internal SoftwareUnitsManager manager;

                public override VisitorResult OnEnter(ServiceStudio.Expressions.ExpressionElements.CompoundIdentifier element)
                {
                    // Any identifier that resolves to an AbstractResource counts toward the
                    // WebServices class.
                    if (element.ReferedObject is AbstractResource)
                        manager.Add(SoftwareUnitClass.WebServices); //WSDL
                    return base.OnEnter(element);
                }
            }

            public void ComputeSoftwareUnits(Dictionary<SoftwareUnitClass, int> DevelopmentUnits, Dictionary<SoftwareUnitClass, int> ProductionUnits)
            {
                List<AbstractObject> AllReferencingElements = new List<AbstractObject>();

                ExpressionSUVisitor exprVisitor = new ExpressionSUVisitor(this);
                // The visitor adds to this manager as a side effect while walking each action's
                // expression tree.
                OwnerEspace.Actions.Apply(obj =>
                    {
                        if (obj.IsSoftwareUnit)
                            AllReferencingElements.Add(obj);
                        // Only actions that are themselves parsed expressions are visited; a null
                        // root is skipped through the null-conditional call, so an empty
                        // expression adds nothing.
                        ServiceStudio.Expressions.ParsedExpression expr = obj as ServiceStudio.Expressions.ParsedExpression;
                        if (expr != null)
                            expr.RootExpressionElement?.Accept(exprVisitor);
                    });
            }

            public void ComputeSoftwareUnits()
            {
                // Runs the computation against this manager's own DevelopmentUnits and
                // ProductionUnits dictionaries.
                ComputeSoftwareUnits(DevelopmentUnits, ProductionUnits);
            }
        }
    }

    public partial class ESpace
    {
        public partial class ToolbarCache<DesiredType> where DesiredType : class, ServiceStudio.Model.Interfaces.IObject
        {
            public DesiredType SetWidgetToolbarObject(DesiredType obj)
            {
                // In DeltaMode the existing toolbar flags are cleared first, so after this call
                // the given object is the only one marked.
                if (DeltaMode)
                    ClearAllToolbarObjects();
                // The flag is set on the object itself and the same instance is returned, so
                // callers can chain the call.
                obj.AsAbstractObject.IsToolbarObject = true;

                return obj;
            }
        }
    }
}
