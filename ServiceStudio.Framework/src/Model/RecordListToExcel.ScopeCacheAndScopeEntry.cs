/*
 * Gives a RecordListToExcel node its scope cache and scope entry, through which the node appears
 * in scope. The cache adds nothing beyond the base node entries. The entry places the node under
 * the Locals folder and types it as binary data of the node's eSpace.
 */
using System;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using BridaNia.ObjectKeys;
using C5;
using BridaNia.Internal.Db;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.Model.Logic;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Expressions;
namespace ServiceStudio.Model
	{
		public static partial class Nodes
			{
				public sealed partial class RecordListToExcel:AbstractNode, IFlowNode, IFlowNodeSignature, IObjectSignature, BridaNia.Model.IObject, IActionNode, IRecordListToExcelNode, IReferedInScope, IReferedByName
					{
						class RecordListToExcelScopeCache:AbstractNodeScopeCache
							{
								/// <summary>
								/// Casts the base class's owner field back to the concrete node;
								/// the constructor accepts only a RecordListToExcel owner, so the
								/// cast holds for caches built here.
								/// </summary>
								private RecordListToExcel Owner
									{
										get
											{
												return (RecordListToExcel)owner;
											}
									}

								public RecordListToExcelScopeCache(RecordListToExcel owner)
									:base(owner)
									{
									
									}

								protected override void AddEntries()
									{
										base.AddEntries();
									}
							}

						class RecordListToExcelScopeEntry:AbstractNodeScopeEntry
							{
								private RecordListToExcel Owner
									{
										get
											{
												return (RecordListToExcel)this.OwnerObject;
											}
									}

								public RecordListToExcelScopeEntry(ScopeEntry parent, AbstractObject context, RecordListToExcel owner)
									:base(parent, context, owner)
									{
									
									}

								public override string ScopeTreeFolder
									{
										get
											{
												return "Locals";
											}
									}

								/// <summary>
								/// Read from the owner's OwnerESpace on each access, so the binary
								/// data type follows the eSpace the node currently belongs to.
								/// </summary>
								public override AbstractType Type
									{
										get
											{
												return BasicTypes.GetBinaryDataType(Owner.OwnerESpace);
											}
									}
							}
					}
			}
	}
