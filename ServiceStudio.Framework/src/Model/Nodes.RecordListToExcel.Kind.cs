/*
 * Describes the RecordListToExcel node kind to the model: its tag, display name, icon, help ids
 * and the properties it shows. It also creates node instances for loading, merging and insertion
 * into a parent. It decides which parent kinds may hold the node, limiting it to action flows
 * outside four excluded NRFlows kinds.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Properties;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Scope;
using ServiceStudio.Model;
using BridaNia.Model.Logic.Nodes;
namespace ServiceStudio.Model
	{
		public static partial class Nodes
			{
				public sealed partial class RecordListToExcel
					{
						public sealed partial class Kind:AbstractNodeKind<RecordListToExcel.Kind>
							{
								/// <summary>
								/// Loaded once in the static constructor, so every Icon read
								/// returns the same instance.
								/// </summary>
								private static readonly Icon _icon;
								static Kind()
									{
										_icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/RecordListToExcel.ico");
									}

								public override string TagName
									{
										get
											{
												return "Nodes.RecordListToExcel";
											}
									}

								public override string DisplayName
									{
										get
											{
												return "Record List To Excel";
											}
									}

								public override Icon Icon
									{
										get
											{
												return _icon;
											}
									}

								public override bool IsAdvanced
									{
										get
											{
												return true;
											}
									}

								/// <summary>
								/// Loading and merging build the node the same way, from its
								/// ObjectKey alone.
								/// </summary>
								protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
									{
										return new RecordListToExcel(key);
									}

								protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
									{
										return new RecordListToExcel(key);
									}

								/// <summary>
								/// Insertion into a parent passes null as the second constructor
								/// argument, unlike the key-based paths above.
								/// </summary>
								public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
									{
										return new RecordListToExcel(parent, null);
									}

								/// <summary>
								/// All five tests must pass, checked left to right with
								/// short-circuit: the base rule first, then the parent must be an
								/// AbstractActionFlowKind. For example, a parent kind that is an
								/// action flow kind but also an
								/// NRFlows.AbstractClientActionFlowKind is rejected. The other
								/// excluded kinds are the client screen action, client exception
								/// handling and system client action kinds.
								/// </summary>
								public override bool IsAllowedInKind(AbstractObjectKind parentKind)
									{
										return this.BaseIsAllowedInKind(parentKind) && parentKind is Flows.AbstractActionFlowKind && !(parentKind is NRFlows.AbstractClientScreenActionFlowKind) && !(parentKind is NRFlows.AbstractClientActionFlowKind) && !(parentKind is NRFlows.AbstractClientExceptionHandlingFlowKind) && !(parentKind is NRFlows.AbstractSystemClientActionKind);
									}

								public override int PropertyHelpId
									{
										get
											{
												return 10002;
											}
									}

								public override int HelpId
									{
										get
											{
												return 17109;
											}
									}

								public override bool IsSoftwareUnit
									{
										get
											{
												return true;
											}
									}

								public override string DocName
									{
										get
											{
												return "RecordListToExcel";
											}
									}

								public override bool IsTopLevelScopeEntry
									{
										get
											{
												return true;
											}
									}

								/// <summary>
								/// RecordList is the property picked by default for this kind, and
								/// it is also the last entry of Properties below.
								/// </summary>
								public sealed override PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind
									{
										get
											{
												return RecordListPropertyDescriptor;
											}
									}

								public override SoftwareUnitClass SoftwareUnitClass
									{
										get
											{
												return SoftwareUnitClass.Nodes_RecordListToExcel;
											}
									}

								/// <summary>
								/// Yields six pairs in a fixed order: the position and disabled
								/// state shared from AbstractNode, then this node's Name,
								/// Description and RecordList. Reordering these lines changes the
								/// order in which consumers receive them.
								/// </summary>
								public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
									{
										get
											{
												yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
												yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
												yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
												yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)RecordListToExcel.NamePropertyDescriptor, RecordListToExcel.NamePropertyMetadata);
												yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)RecordListToExcel.DescriptionPropertyDescriptor, RecordListToExcel.DescriptionPropertyMetadata);
												yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)RecordListToExcel.RecordListPropertyDescriptor, RecordListToExcel.RecordListPropertyMetadata);
											}
									}

								/// <summary>
								/// The kind exposes no runtime properties; an empty sequence is
								/// returned rather than null.
								/// </summary>
								public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
									{
										get
											{
												return Enumerable.Empty<Triplet<string, bool, string>>();
											}
									}
							}
					}
			}
	}
