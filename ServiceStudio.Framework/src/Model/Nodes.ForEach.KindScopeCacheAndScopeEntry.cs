using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.CopyPaste;
using Resources = ServiceStudio.Properties.Resources;
using ServiceStudio;
using ServiceStudio.Expressions;
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using System.Collections.Generic;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    using System.Collections;
    using C5;
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using BridaNia.Model.Data;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Logic;
    using BridaNia.Model.Extensions;
    using ServiceStudio.Import;
    using ServiceStudio.Properties;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
#if !FEATURE_56721_REMOVEMETHODTAG
#pragma warning disable 618
#endif
    using OSKeys = BridaNia.Model.Implementation.Keys;
    
    public static partial class Nodes
    {
        public sealed partial class ForEach : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IForEachNode, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithWritableLabel, ServiceStudio.Model.Interfaces.IObjectWithProfilerMetrics
        {
			public sealed partial class Kind : AbstractNodeKind<Nodes.ForEach.Kind>
			{
				private static readonly Icon _icon;
				//--------------------------PROPERTIES-------------------------
				#region TagName
				public override string TagName
				{
					get { return "Nodes.ForEach"; }
				}
				#endregion
				#region DisplayName
				public override string DisplayName
				{
					get { return "For Each"; }
				}
				#endregion
				#region Icon
				public override Icon Icon
				{
					get { return _icon; }
				}
				#endregion
				#region AllowedOutLinks
				public override int AllowedOutLinks
				{
					get { return 2; } // A Loop OutLink and an End OutLink
				}
				#endregion
				#region DefinesParentScope
				public override bool DefinesParentScope
				{
					get { return true; }
				}
				#endregion
				#region DefinesParentScopeLinkKind
				public override AbstractLinkKind DefinesParentScopeLinkKind
				{
					get { return global::ServiceStudio.Model.Links.Cycle.Kind.Instance; }
				}
				#endregion
				////////////////////// Naming occurrence
				#region PropertyHelpId
				public override int PropertyHelpId
				{
					get { return 7004; }
				}
				#endregion
				////////////////////// Factory (creation / destruction / Loading)
				#region CreateInstanceFromLoader
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new Nodes.ForEach(key);
				}
				#endregion
				#region CreateInstanceOnMerge
				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new Nodes.ForEach(key);
				}
				#endregion
				#region CreateInstance
				public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
				{
					return new  Nodes.ForEach(parent);
				}
				#endregion
				//--------------------------CHILDREN-CONTAINER-INFO------
				#region IsAllowedInKind
				/// <summary>
				/// indicates the <see cref="AbstractActionFlowKind"/> we can be put in.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					return (BaseIsAllowedInKind(parentKind) 
						&& (parentKind is Flows.AbstractActionFlowKind || parentKind is ScriptFlows.AbstractScriptActionFlowKind) 
						&& !(parentKind is ScriptFlows.AbstractTaskFlowKind));
				} // IsAllowedInKind
				#endregion
				#region IsSoftwareUnit
				public override bool IsSoftwareUnit 
				{
					get { return true; }
				} // IsSoftwareUnit
				#endregion
				#region DefaultProperty
				public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind
				{
					get { return Nodes.ForEach.RecordListPropertyDescriptor; }
				}
				#endregion
				////////////////////// SOFTWARE UNIT CLASS
				#region SoftwareUnitClass
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass 
				{
					get { return BridaNia.Model.Implementation.SoftwareUnitClass.ServerAction; }
				}
				#endregion
				#region Properties
				public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get 
					{
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.ForEach.LabelPropertyDescriptor, Nodes.ForEach.LabelPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.ForEach.RecordListPropertyDescriptor, Nodes.ForEach.RecordListPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.ForEach.StartIndexPropertyDescriptor, Nodes.ForEach.StartIndexPropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Nodes.ForEach.MaximumPropertyDescriptor, Nodes.ForEach.MaximumPropertyMetadata);
					}
				}
				#endregion
				#region RuntimePropertyDescriptorListProperties
				public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}
				#endregion
				////////////////////// DESCENDENTS
				#region Children
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return AbstractNode.LinksCollectionMetadata;
						yield return Nodes.ForEach.MetadataCollectionMetadata;
					}
				}
				#endregion
				#region HelpId
				public override int HelpId
				{
					get { return 30116; }
				}
				#endregion
				#region GetXmlDocName
				public override string DocName
				{
					get { return "ForEach"; }
				}
				#endregion
				#region GetIconForObject
				public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false)
				{
					if(sourceObject.IsInsideClientSide)
					{
						return ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ForEachClient.ico");
					}
					return base.GetIconForObject(sourceObject, false);
				}
				#endregion

				public Kind()
				{
				}

				static Kind()
				{
				    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ForEach.ico");
				} // Static Constructor
			} // ForEach.Kind

			#region Local validations
			private class ForEachScopeCache : AbstractNodeScopeCache
			{
				private ForEach Owner { get { return (ServiceStudio.Model.Nodes.ForEach)owner; } }
				
				public ForEachScopeCache(ForEach owner) : base(owner) {}

                protected override void AddEntries()
				{
					base.AddEntries();
				}
			} // ForEachScopeCache

			private class ForEachScopeEntry : AbstractNodeScopeEntry
			{
				private ForEach Owner { get { return (ServiceStudio.Model.Nodes.ForEach)OwnerObject; } }
				
				public ForEachScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ForEach owner) : base(parent, context, owner) {}
			} // ForEachScopeEntry

			#endregion Local validations
		} // ForEach
    } // Nodes
}
