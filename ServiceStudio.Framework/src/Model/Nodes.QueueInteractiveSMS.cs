/*
 * Describes the node kind for queueing an interactive SMS: where it may be placed, the names it is
 * shown and stored under, how instances are created, and which runtime it targets. The nested Kind
 * builds the node from an object key both when loading and when merging, and also creates a fresh
 * node under a given parent. Placement is limited to action flows, leaving out the email
 * preparation flow and any test flow.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using System.Collections;
using BridaNia.Model.Implementation;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.PropertyDescriptors;
namespace ServiceStudio.Model {
    public static partial class Nodes {   
        #region Node Class: Queue Interactive SMS
        
        public sealed partial class QueueInteractiveSMS : AbstractNode, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer {

            #region Kind: QueueInteractiveSMSKind
            
            new public sealed partial class Kind : AbstractNodeKind<Nodes.QueueInteractiveSMS.Kind> {
                /// <summary>
                /// Shared by every instance of the kind and returned unchanged by the Icon
                /// property.
                /// </summary>
                private static readonly Icon _icon;
                #region Custom Code
#region Custom Code
/// <summary>
/// Passes only when the base check passes, the parent is an action flow kind other than the single
/// email preparation kind instance, and the parent is not a test flow kind. So an email preparation
/// parent gives false even though it passes the action flow type test.
/// </summary>
public override bool IsAllowedInKind(AbstractObjectKind parentKind){
                return BaseIsAllowedInKind(parentKind) && 
                    ( parentKind is Flows.AbstractActionFlowKind && parentKind!=Flows.EmailPreparation.Kind.Instance) && 
                    !(parentKind is TestFlows.AbstractTestFlowKind);
            }
#endregion
                #endregion
                    
                public override string TagName {
                    get { return "Nodes.QueueInteractiveSMS"; }
                }
                
                public override string DisplayName {
                    get { return "Start iSMS"; }
                }

                public override string DocName {
                    get { return "StartInteractiveSMS"; }
                }

                public override Icon Icon { get { return _icon; } }
                
                /// <summary>
                /// Loading and merging both build the node from its key alone, while
                /// CreateInstanceInParent attaches the new node to the parent and passes null as
                /// the second argument.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new Nodes.QueueInteractiveSMS(key);
                }
                                
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new Nodes.QueueInteractiveSMS(key);
                }

                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) {
                    return new Nodes.QueueInteractiveSMS(parent, null);
                }
                #region Custom Code
#region Custom Code
/// <summary>
/// Pins the kind to the .NET runtime, which agrees with DotNetOnly returning true.
/// </summary>
public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind {
                    get { return BridaNia.MetaModel.Enumerations.RuntimeKind.DotNet; }
                }

                public override bool DotNetOnly {
                    get { return true; }
                }

                /// <summary>
                /// Both the default property and the navigation property resolve to the interactive
                /// SMS descriptor, so selecting the node and navigating from it land on the same
                /// property.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind {
                    get {
                        return InteractiveSMSPropertyDescriptor;
                    }
                }

                public sealed override PropertyDescriptor NavigationProperty {
                    get {
                        return InteractiveSMSPropertyDescriptor;
                    }
                }

                public override int HelpId {
                    get {
                        return 7009;
                    }
                }

                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ContainerForAllGettingInformationalMessagesAspNetClientNative; } }
#endregion
                #endregion
                /// <summary>
                /// Leaves this kind out of scripting metadata generation.
                /// </summary>
                public override bool GenerateScriptingMetadata { get { return false; } }
            }
            #endregion
        }
        #endregion
    }
}
