/*
 * Lists, for each element type, which child collections of an OnMobileOriginatedMessage action may
 * hold objects of that type, and in what order to search them. ChildCollectionsByType builds the
 * table once, on first use. GetCollectionsThatMayHaveChildrenOfType looks up its generic argument
 * there and yields the matching collections in the stored order. For an unlisted type it yields
 * nothing and hands the type to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. The
 * lookup matches the exact type only, so a subtype that has no entry of its own does not fall back
 * to its base type's entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ServiceStudio.Model
{
	public static partial class SystemActions
	{
		public sealed partial class OnMobileOriginatedMessage : Flows.AbstractSystemServerAction
		{
			/// <summary>
			/// The Lazy&lt;T&gt;(Func&lt;T&gt;) constructor uses ExecutionAndPublication mode, so
			/// the factory runs at most once even under concurrent first access. Nothing here
			/// changes the dictionary after it is built, so readers share one fixed table.
			/// </summary>
			private static readonly Lazy<Dictionary<System.Type, CollectionMetadata[]>> ChildCollectionsByType =
				new Lazy<Dictionary<System.Type, CollectionMetadata[]>>(CreateChildCollectionsByType);

			/// <summary>
			/// The order of each array is the order in which the method below yields the
			/// collections, so putting a collection earlier makes callers search it first.
			/// </summary>
			private static Dictionary<System.Type, CollectionMetadata[]> CreateChildCollectionsByType()
			{
				// These are the static collection descriptors declared on the base flow and action
				// classes, gathered here so the arrays below can combine them.
				var structures = Flows.AbstractSystemAction.StructuresCollectionMetadata;
				var inputs = Flows.AbstractSystemAction.InputParametersCollectionMetadata;
				var outputs = Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
				var locals = Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
				var shown = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
				var notShown = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
				var metadata = AbstractFlow.MetadataCollectionMetadata;

				// These arrays are shared by many keys, so changing one of them changes the result
				// for every type that uses it. Callers never get the arrays themselves, because
				// the method yields their elements one by one.
				var onlyStructures = new[] { structures };
				var onlyShown = new[] { shown };
				var shownThenNotShown = new[] { shown, notShown };
				var notShownThenShown = new[] { notShown, shown };
				// Node collections come first, then local variables, inputs, outputs and
				// structures, for the interfaces that both nodes and variables can implement.
				var nodesThenAllVariables = new[] { shown, notShown, locals, inputs, outputs, structures };

				// The collection initializer calls Add for each entry, so a duplicate key would
				// throw on the first read of Value. Lazy then caches that exception and throws it
				// again on every later access.
				return new Dictionary<System.Type, CollectionMetadata[]>
				{
					{ typeof(AbstractAttribute), onlyStructures },
					{ typeof(AbstractNamedRecord), onlyStructures },
					{ typeof(AbstractNode), shownThenNotShown },
					{ typeof(AbstractQueryRecord), notShownThenShown },
					{ typeof(AbstractRecord), onlyStructures },
					{ typeof(AbstractSerializableType), onlyStructures },
					{ typeof(AbstractStructure), onlyStructures },
					{ typeof(AbstractStructureAttribute), onlyStructures },
					{ typeof(AbstractType), onlyStructures },
					{ typeof(AbstractURLSerializableType), onlyStructures },
					{ typeof(AbstractVariable), new[] { locals, inputs, outputs, shown, notShown } },
					{ typeof(AbstractWidget), onlyShown },
					{ typeof(Argument), shownThenNotShown },
					{ typeof(Assignment), notShownThenShown },
					{ typeof(AttributeReference), notShownThenShown },
					{ typeof(AttributeSort), notShownThenShown },
					{ typeof(DataSetOperations.AddSource), notShownThenShown },
					{ typeof(DataSource), notShownThenShown },
					{ typeof(Filter), notShownThenShown },
					{ typeof(Flows.AbstractPreparationFlow), onlyShown },
					{ typeof(Interfaces.IAction), onlyShown },
					{ typeof(Interfaces.ICompositeWidget), onlyShown },
					{ typeof(Interfaces.IDataSource), onlyStructures },
					{ typeof(Interfaces.IDestination), notShownThenShown },
					{ typeof(Interfaces.IDownloadAndOpenTarget), shownThenNotShown },
					{ typeof(Interfaces.IHtmlElementWidget), onlyShown },
					{ typeof(Interfaces.IIfWidget), onlyShown },
					{ typeof(Interfaces.IInlineExpressionWidget), onlyShown },
					{ typeof(Interfaces.IInputOrOutputParameter), new[] { inputs, outputs, shown, notShown } },
					{ typeof(Interfaces.IInputParameter), new[] { inputs, shown, notShown } },
					{ typeof(Interfaces.IInputParametersConsumer), shownThenNotShown },
					{ typeof(Interfaces.IInputParametersProvider), shownThenNotShown },
					{ typeof(Interfaces.IIntermediateObject), new[] { metadata, locals, inputs, outputs, structures, shown, notShown } },
					{ typeof(Interfaces.INodeWithFlowInNameUsedInReference), onlyShown },
					{ typeof(Interfaces.IObjectWithCalculatedName), notShownThenShown },
					{ typeof(Interfaces.IObjectWithChangeTracking), nodesThenAllVariables },
					{ typeof(Interfaces.IObjectWithDefaultValue), new[] { locals, inputs, outputs, structures, shown } },
					{ typeof(Interfaces.IObjectWithDestinationProperty), notShownThenShown },
					{ typeof(Interfaces.IObjectWithLicensedCache), shownThenNotShown },
					{ typeof(Interfaces.IObjectWithMetadata), nodesThenAllVariables },
					{ typeof(Interfaces.IObjectWithPropertiesReferedByName), nodesThenAllVariables },
					{ typeof(Interfaces.IObjectWithTypeConversions), shownThenNotShown },
					{ typeof(Interfaces.IObjectWithTypeProperty), new[] { notShown, locals, inputs, outputs, structures, shown } },
					{ typeof(Interfaces.IObjectWithWritableLabel), notShownThenShown },
					{ typeof(Interfaces.IObjectWithWritableName), nodesThenAllVariables },
					{ typeof(Interfaces.IParameter), new[] { inputs, outputs, shown, notShown } },
					{ typeof(Interfaces.IRecordCompositeWidget), onlyShown },
					{ typeof(Interfaces.IRecordListCompositeWidget), onlyShown },
					{ typeof(Interfaces.IRecordType), onlyStructures },
					{ typeof(Interfaces.IReferedByName), nodesThenAllVariables },
					{ typeof(Interfaces.IReferenceableElement), new[] { inputs, outputs, shown, notShown } },
					{ typeof(Interfaces.IRefreshQueryTarget), shownThenNotShown },
					{ typeof(Interfaces.ITableOperation), notShownThenShown },
					{ typeof(Interfaces.ITestableObject), shownThenNotShown },
					{ typeof(Interfaces.ITreeElementWithTypeHierarchyRoot), new[] { shown, notShown, locals, inputs, outputs } },
					{ typeof(Interfaces.ITypeSuggestionsProvider), shownThenNotShown },
					{ typeof(Interfaces.IWatchable), new[] { shown, notShown, locals, inputs, outputs } },
					{ typeof(Interfaces.IWidget), onlyShown },
					{ typeof(JoinCondition), notShownThenShown },
					{ typeof(Links.Condition), notShownThenShown },
					{ typeof(Nodes.AbstractContentNode), onlyShown },
					{ typeof(Nodes.AbstractDataSet), shownThenNotShown },
					{ typeof(Nodes.AbstractExecuteAction), notShownThenShown },
					{ typeof(Nodes.AbstractGoToDestinationNode), notShownThenShown },
					{ typeof(Nodes.AbstractQuery), shownThenNotShown },
					{ typeof(Nodes.AbstractSMSContentNode), onlyShown },
					{ typeof(Nodes.AbstractWebContentNode), onlyShown },
					{ typeof(Nodes.AbstractWebInteractiveContentNode), onlyShown },
					{ typeof(Nodes.AdvancedQuery), notShownThenShown },
					{ typeof(Nodes.Assign), notShownThenShown },
					{ typeof(Nodes.Comment), notShownThenShown },
					{ typeof(Nodes.DataSet), notShownThenShown },
					{ typeof(Nodes.End), notShownThenShown },
					{ typeof(Nodes.ErrorHandler), notShownThenShown },
					{ typeof(Nodes.ExcelToRecordList), notShownThenShown },
					{ typeof(Nodes.ForEach), notShownThenShown },
					{ typeof(Nodes.If), notShownThenShown },
					{ typeof(Nodes.JSONDeserialize), notShownThenShown },
					{ typeof(Nodes.JSONSerialize), notShownThenShown },
					{ typeof(Nodes.QueueBulkSMS), onlyShown },
					{ typeof(Nodes.QueueInteractiveSMS), notShownThenShown },
					{ typeof(Nodes.RaiseError), notShownThenShown },
					{ typeof(Nodes.RecordListToExcel), notShownThenShown },
					{ typeof(Nodes.SimpleQuery), notShownThenShown },
					{ typeof(Nodes.Start), notShownThenShown },
					{ typeof(Nodes.Switch), notShownThenShown },
					{ typeof(SimpleQueryRecord), notShownThenShown },
					{ typeof(Variables.AbstractInputParameter), new[] { inputs, shown } },
					{ typeof(Variables.AbstractOutputParameter), new[] { outputs } },
					{ typeof(Variables.AbstractQueryParameter), notShownThenShown },
					{ typeof(Variables.AdvancedQueryParameter), notShownThenShown },
					{ typeof(Variables.SimpleQueryParameter), notShownThenShown },
				};
			}

			/// <summary>
			/// Tells the debugger to step over this method.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// This is an iterator, so none of the body runs until the caller enumerates the
				// result. That includes building the lazy table and the fallback check.
				CollectionMetadata[] collections;
				// For example, Type = Nodes.If finds notShownThenShown, so the loop yields the
				// not-shown node collection and then the shown one. Type =
				// Variables.AbstractOutputParameter yields only the output parameters collection.
				if (ChildCollectionsByType.Value.TryGetValue(typeof(Type), out collections))
				{
					foreach (var collection in collections)
					{
						yield return collection;
					}
					// Stops here so that listed types never reach the fallback check.
					yield break;
				}
				// Reached only for types with no entry. Once this call returns, the sequence ends
				// empty, so the caller searches no collection for that type.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
	}
}
