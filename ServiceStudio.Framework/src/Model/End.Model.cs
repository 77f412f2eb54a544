/*
 * Describes the End node kind to the model: its name, icon, how nodes are built, which action
 * flows may hold one, and which properties and child collections it carries. The loader, merge and
 * in-parent factories all return a plain End, and IsAllowedInKind together with the base check
 * decides placement. The shared icon is loaded once by the static constructor and is swapped for a
 * client-side icon per object.
 */
#nullable enable
using System.Collections.Generic;
using System.Linq;

using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Metadata;

using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Logic;
using ServiceStudio.Model;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		
		public sealed partial class End : AbstractTerminalNode, IEndNode
		{
			public sealed partial class Kind : AbstractTerminalNodeKind<Kind>
			{
				private static readonly Icon _icon;
				/// <summary>
				/// Runs once before the kind is first used, so every read of Icon returns the same
				/// loaded instance.
				/// </summary>
				static Kind()
				{
					_icon = "ServiceStudio.Framework/Images/End.ico" . ToIcon();
				}

				public override string TagName { get { return "Nodes.End"; } }
				public override string DisplayName{ get { return "End"; } }
				public override Icon Icon { get { return _icon; } }

				/// <summary>
				/// The loader and merge paths both build the node from an ObjectKey, while
				/// CreateInstanceInParent builds it from the parent it will sit in.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					return new End(key);
				}
				
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new End(key);
				}

				public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
				{
		            return new End(parent);
				}

				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					// A parent kind must pass the base check, be an action flow or script action
					// flow kind, and be none of the four listed kind instances; for example,
					// passing the Decision activity node action kind instance gives false whatever
					// the first two tests return.
					return (BaseIsAllowedInKind(parentKind) && ( parentKind is Flows.AbstractActionFlowKind || parentKind is ScriptFlows.AbstractScriptActionFlowKind) 
						&& parentKind != Flows . AbstractScreenActionFlowKind<Flows.WebScreenAction.Kind> . Instance
						&& parentKind != Flows . AbstractActivityNodeActionKind<Flows.Decision.Kind> . Instance
						&& parentKind != Flows . AbstractScreenActionFlowKind<Flows.SMSScreenAction.Kind> . Instance
						&& parentKind != Flows . AbstractServerExceptionHandlingFlowKind<Flows.ServerFlowExceptionHandlingFlow.Kind> . Instance
						); 
				}

				public override string DocName { get { return "End"; } }
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return  BridaNia.Model.Implementation.SoftwareUnitClass . ActionEndNode ; } }

				public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						// Only position and disabled state are listed; End has no name property
						// here.
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
					}
				}
				
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						// End has no runtime properties, so callers get an empty sequence rather
						// than null.
						return Enumerable.Empty<Triplet<string, bool, string>>();
					}
				}
				
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return LinksCollectionMetadata	;
						yield return End.MetadataCollectionMetadata	;
					}
				}

				public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false)
				{	            
					// Nodes inside client-side logic get the client icon, loaded anew on each
					// call; all other nodes use the base icon lookup.
					if(sourceObject.IsInsideClientSide) return "ServiceStudio.Framework/Images/EndClient.ico" . ToIcon();
				    return base.GetIconForObject(sourceObject);
		        }
			}
		}
	}
}
