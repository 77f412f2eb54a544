/*
 * Selects, from the type argument of a generic iterator, which collection metadata a RaiseError
 * node reports. Only two interface types produce a value; any other type is passed to a check and
 * yields nothing.
 */
using System;
using System.Collections.Generic;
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
using BridaNia.Model.Logic.Nodes;
namespace ServiceStudio.Model
	{
		public static partial class Nodes
			{
				public sealed partial class RaiseError:AbstractTerminalNode, IFlowNode, IFlowNodeSignature, IObjectSignature, BridaNia.Model.IObject, IActionNode, IRaiseExceptionNode
					{
						static IEnumerable<CollectionMetadata> Use_ServiceStudio_Model_Nodes_RaiseErrorMetadataCollectionMetadata_InDependentClasses<Type>()
							{
								// Type is the generic parameter here, not System.Type, so
								// typeof(Type) is the caller's type argument. Because this is an
								// iterator, these tests run only when the result is enumerated.
								if (typeof(Type) == typeof(IIntermediateObject))
									{
										yield return AbstractTerminalNode.MetadataCollectionMetadata;
									}
								else
								if (typeof(Type) == typeof(IObjectWithMetadata))
									{
										yield return AbstractNode.LinksCollectionMetadata;
									}
								else
									{
										AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
									}
							}
					}
			}
	}
