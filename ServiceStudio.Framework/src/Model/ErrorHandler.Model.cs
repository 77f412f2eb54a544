/*
 * Describes the Exception Handler node kind: its name, icon, factories, placement rules, editable
 * properties, the one runtime value it exposes and its child collections. Placement is checked by
 * parent kind in IsAllowedInKind and by parent object in IsAllowedIn, and the two rules differ for
 * web flows. The kind is marked advanced, opens when dropped, defines a scope for its parent,
 * counts as a software unit and uses the Exception property both as its default and for
 * navigation.
 */
#nullable enable
using System;
using System.Collections.Generic;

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
		
		public sealed partial class ErrorHandler : AbstractNode, IExceptionHandlerNode
		{
			public sealed partial class Kind : AbstractNodeKind<Kind>
			{
				private static readonly Icon _icon;
				static Kind()
				{
					_icon = "ServiceStudio.Framework/Images/ExceptionHandler.ico" . ToIcon();
				}

				public override string TagName { get { return "Nodes.ErrorHandler"; } }
				public override string DisplayName{ get { return "Exception Handler"; } }
				public override Icon Icon { get { return _icon; } }

				public override bool IsAdvanced { get { return true; } }

				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					return new ErrorHandler(key);
				}
				
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new ErrorHandler(key);
				}

				public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
				{
		            return new ErrorHandler(parent, null);
				}

				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					// Accepted under action flow and screen flow kinds that pass the base check,
					// except the WebFlow screen flow kind instance; for example, an action flow
					// kind that passes the base check gives true, while that WebFlow instance
					// gives false.
					return (BaseIsAllowedInKind(parentKind) && ( parentKind is Flows.AbstractActionFlowKind || parentKind is Flows.AbstractScreenFlowKind) 
					&& parentKind != Flows . AbstractScreenFlowKind<NRFlows.WebFlow.Kind> . Instance	); 
				}

				public override bool DefinesParentScope { get { return true; } }

				/// <summary>
				/// Zero means the handler allows no incoming links other than comment links.
				/// </summary>
				public override int AllowedNonCommentInLinks { get { return 0; } }

				public override bool AutoOpenOnCreateByDrop { get { return true; } }

				public override int HelpId { get { return 12002; } }

				public override bool IsSoftwareUnit { get { return true; } }

				public override string DocName { get { return "ErrorHandler"; } }

				/// <summary>
				/// The default property and the navigation property both point at Exception.
				/// </summary>
				public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind
				{
					get { return ErrorHandler.ExceptionPropertyDescriptor; }
				}
				public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor NavigationProperty
				{
					get { return ErrorHandler.ExceptionPropertyDescriptor; }
				}

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return  BridaNia.Model.Implementation.SoftwareUnitClass . ActionExceptionHandler ; } }

				public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						// Properties are yielded in this order; after position and disabled state
						// the handler adds its name, exception, transaction, logging and
						// custom-name settings.
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ExceptionPropertyDescriptor, ExceptionPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbortTransactionPropertyDescriptor, AbortTransactionPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)LogErrorPropertyDescriptor, LogErrorPropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
						yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata);
					}
				}
				
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						// Exposes a single runtime value, ExceptionMessage, with the flag set to
						// true and the type Text.
						yield return Triplet.Create( "ExceptionMessage" , true, "Text");

					}
				}
				
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return LinksCollectionMetadata	;
						yield return ErrorHandler.MetadataCollectionMetadata	;
					}
				}

				/// <summary>
				/// Returning true tells drag handling that dropping this kind needs a standard End
				/// node.
				/// </summary>
				public override bool DraggedKindRequiresStandardEndNode()
				{
					return true	;
				} 
				public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false)
				{	            
					// Client-side handlers get a separate icon, loaded on each call; all others
					// use the base lookup.
					if(sourceObject.IsInsideClientSide) return "ServiceStudio.Framework/Images/ExceptionHandlerClient.ico" . ToIcon();
				    return base.GetIconForObject(sourceObject);
		        }
		 
		        public override bool IsAllowedIn(AbstractObject parent)
		        {
					// Accepted wherever the base allows it, but under a WebFlow parent only while
					// the owning eSpace is upgrading; for example, a WebFlow parent whose eSpace
					// is not upgrading gives false.
					return base.IsAllowedIn(parent) &&
						(!(parent is Flows.WebFlow) || parent.OwnerESpace.IsUpgrading);
		        }
			}
		}
	}
}
