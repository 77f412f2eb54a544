/*
 * Answers, for a requested child type, which of this callback flow's child collections may hold
 * such children directly, and lists every child collection in a fixed order. Five flow GUIDs are
 * parsed once in the static constructor. The two public-model constructors take the write lock,
 * check the custom object's kind against its descriptor, and then call OnAfterInit. The key-only
 * and undo-deserializer constructors hand everything to the base class. Scope entries and the
 * scope cache are built per call, and private helpers expose the metadata, parameter, variable and
 * extended-property collections as plain sequences.
 */
using System;
using System.Diagnostics;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Exceptions;
using BridaNia.Model.Logic.Integrations;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public partial class CustomCallbackFlow : AbstractCustomActionFlow, IPluginCallback
		{
			/// <summary>
			/// Gets the collections metadata for the direct children of this object that are of the specified <typeparamref name="Type"/> type
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				// Each test compares the type argument with typeof for exact equality, not
				// assignability, so at most one branch matches and the order of the tests does not
				// change the result. Every branch ends in yield break. For example,
				// GetCollectionsThatMayHaveChildrenOfTypeDirectly<Nodes.Assign>() yields only
				// NodesNotShownInESpaceTreeCollectionMetadata. Because this is an iterator, none
				// of these tests run until the caller starts enumerating.
				if (typeof(Type) == typeof(AbstractNode))
				{
					// A general node may sit in either node collection, so both are yielded, with
					// the shown-in-tree one first.
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractVariable))
				{
					// Variables may be local variables or input or output parameters, so all three
					// collections are candidates.
					yield return LocalVariablesCollectionMetadata;
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(CustomProperty))
				{
					yield return AbstractCustomActionFlow.CustomPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ExtendedProperty))
				{
					yield return AbstractCustomActionFlow.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				// Custom objects are looked for only among the input and output parameters, not
				// among nodes or variables.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
				{
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// Only this branch yields MetadataCollectionMetadata, together with the custom
					// and extended property collections.
					yield return MetadataCollectionMetadata;
					yield return AbstractCustomActionFlow.CustomPropertiesCollectionMetadata;
					yield return AbstractCustomActionFlow.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
				{
					yield return AbstractCustomActionFlow.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					// Seven collections are yielded here, the most of any branch; only text
					// resources and metadata are left out.
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return AbstractCustomActionFlow.CustomPropertiesCollectionMetadata;
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return AbstractCustomActionFlow.CustomPropertiesCollectionMetadata;
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield break;
				}
				// NodesShownInESpaceTreeCollectionMetadata is not yielded here, unlike in the
				// IObjectWithWritableName branch below, which yields both node collections.
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					yield return AbstractCustomActionFlow.CustomPropertiesCollectionMetadata;
					yield return AbstractCustomActionFlow.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield break;
				}
				// Content-node types map only to the shown-in-tree node collection, while the
				// plain logic nodes further down (Assign, If, ForEach and so on) map only to the
				// not-shown collection.
				if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractDataSet))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractQuery))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.AdvancedQuery))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Assign))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.DataSet))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.End))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ErrorHandler))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.If))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.JSONDeserialize))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.JSONSerialize))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// QueueBulkSMS is looked for in the shown-in-tree collection, while
				// QueueInteractiveSMS in the next branch is looked for in the not-shown
				// collection.
				if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
				{
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.RaiseError))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.RecordListToExcel))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.SimpleQuery))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Start))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Nodes.Switch))
				{
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield break;
				}
				// The concrete parameter base types each map to exactly one parameter collection,
				// unlike IParameter, which maps to both.
				if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
				{
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield break;
				}
				// This line is reached only when no listed type matched, so the sequence yields
				// nothing before the type is passed to
				// CheckIfTypeIsInTypesForESpaceElementSelector. It runs only when the caller
				// enumerates to the end.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			
			/// <summary>
			/// Gets the child collections of this object
			/// </summary>
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
			{
				// Yields all nine child collection metadata objects in this fixed order on each
				// enumeration. TextResourcesCollectionMetadata appears here but is returned by no
				// branch of GetCollectionsThatMayHaveChildrenOfTypeDirectly.
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return AbstractCustomActionFlow.CustomPropertiesCollectionMetadata;
					yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
					yield return AbstractCustomActionFlow.ExtendedPropertiesCollectionMetadata;
					yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
					yield return NodesShownInESpaceTreeCollectionMetadata;
					yield return NodesNotShownInESpaceTreeCollectionMetadata;
					yield return AbstractFlow.MetadataCollectionMetadata;
				}
			}
			
			/// <summary>
			/// These five GUIDs are assigned once in the static constructor and cannot be
			/// reassigned afterwards, because they are static readonly.
			/// </summary>
			public static readonly Guid RestCallbackActionFlow;
			public static readonly Guid SAPCallbackActionFlow;
			public static readonly Guid RestServiceAuthenticationActionFlow;
			public static readonly Guid RestServiceCallbackActionFlow;
			public static readonly Guid SOAPCallbackActionFlow;

			/// <summary>
			/// Runs once, before the first use of the class. If any string failed Guid.Parse, the
			/// FormatException would surface as a TypeInitializationException, and the type would
			/// be unusable for the rest of the process.
			/// </summary>
			static CustomCallbackFlow()
			{
				RestCallbackActionFlow = Guid.Parse("35085534-D0F6-4E8A-9193-7030E9A8BA66");
				SAPCallbackActionFlow = Guid.Parse("73F6F413-69F2-4EC6-B9FE-AD771CD78323");
				RestServiceAuthenticationActionFlow = Guid.Parse("68EB1368-288C-4C5D-B9E8-72F293AEEA72");
				RestServiceCallbackActionFlow = Guid.Parse("F4F38F0F-53B5-492D-B399-81F2344E6DDF");
				SOAPCallbackActionFlow = Guid.Parse("A7BCAF67-E6E2-461F-A26C-5C6CECBF0A22");
			}
			
			/// <summary>
			/// The base constructor runs first with the parent's AbstractObject view, the name and
			/// the implementation key. After that, the kind checks and OnAfterInit run while the
			/// write lock is held.
			/// </summary>
			protected CustomCallbackFlow(ServiceStudio.Model.Interfaces.IParent<CustomCallbackFlow> parent, string name, Guid customObjectImplKey):
					base(parent.AsAbstractObject, name, customObjectImplKey)
			{
				EnterWriteLock();
				// The finally block releases the write lock even when a kind check or OnAfterInit
				// throws, so a failed construction does not leave the lock held.
				try
				{				
					var customObjectDescriptor = GetCustomObjectDescriptor();
					// With no descriptor, both kind checks are skipped and construction goes
					// straight on to OnAfterInit.
					if (customObjectDescriptor != null)
					{
						var objectKind = customObjectDescriptor.ToObjectKind();
						// We can have CustomObjects with different kinds but that are supported by the same Model class.
						// These CustomObjects should have a descendant Model class, so here we assert that we are accepting kinds other than 
						// the Model class Instance kind.
						if (!System.Object.ReferenceEquals(objectKind, AbstractCustomActionFlowKind<Kind>.Instance))
						{
							// A kind other than the shared Instance is allowed only when the
							// object being built is a subclass. Constructing exactly
							// CustomCallbackFlow for such a kind fails this check.
							GetType().MustNotBe(typeof(CustomCallbackFlow), $"A concrete custom object of kind {objectKind} must be created instead of Flows.CustomCallbackFlow");
						}
						// Whatever the runtime type, the descriptor's kind must still be a Kind.
						// This check runs even when the Instance comparison above was equal.
						objectKind.MustBe<Kind>($"Kind {objectKind} is not a Flows.CustomCallbackFlow kind");
					}
					
					// Called only after both kind checks have passed, and still inside the write
					// lock.
					OnAfterInit();				
				}
				finally 
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// This constructor takes no lock, runs no kind checks and does not call OnAfterInit
			/// here. The optional descriptor, null by default, is passed straight to the base
			/// constructor.
			/// </summary>
			protected CustomCallbackFlow(ObjectKey key, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = null):
					base(key, customObjectDescriptor)
			{
			}
			
			/// <summary>
			/// Same steps as the name-only constructor above, but the caller supplies the object
			/// key instead of leaving it to the base constructor's other overload.
			/// </summary>
			[ModelAPIConstructor]
			internal CustomCallbackFlow(ServiceStudio.Model.Interfaces.IParent<CustomCallbackFlow> parent, ObjectKey key, string name, Guid customObjectImplKey):
					base(parent.AsAbstractObject, key, name, customObjectImplKey)
			{
				EnterWriteLock();
				try
				{				
					var customObjectDescriptor = GetCustomObjectDescriptor();
					if (customObjectDescriptor != null)
					{
						var objectKind = customObjectDescriptor.ToObjectKind();
						// We can have CustomObjects with different kinds but that are supported by the same Model class.
						// These CustomObjects should have a descendant Model class, so here we assert that we are accepting kinds other than 
						// the Model class Instance kind.
						if (!System.Object.ReferenceEquals(objectKind, AbstractCustomActionFlowKind<Kind>.Instance))
						{
							GetType().MustNotBe(typeof(CustomCallbackFlow), $"A concrete custom object of kind {objectKind} must be created instead of Flows.CustomCallbackFlow");
						}
						objectKind.MustBe<Kind>($"Kind {objectKind} is not a Flows.CustomCallbackFlow kind");
					}
					
					OnAfterInit();				
				}
				finally 
				{
					ExitWriteLock();
				}
			}
			
			/// <summary>
			/// Rebuilding from an undo stream is left entirely to the base constructor. No lock,
			/// kind check or OnAfterInit call happens in this class.
			/// </summary>
			public CustomCallbackFlow(IUndoDeserializer reader): base(reader)
			{
			}
			
			/// <summary>
			/// A new CustomCallbackFlowScopeEntry is built on every call, wrapping the given parent
			/// entry, the context and this flow.
			/// </summary>
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
			{
				return new CustomCallbackFlowScopeEntry(parent, context, this);
			}

			/// <summary>
			/// Overrides the base factory so that the top-level scope cache for this flow is a
			/// CustomCallbackFlowScopeCache bound to it.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new CustomCallbackFlowScopeCache(this);
			}
			
			/// <summary>
			/// These private helpers return the matching properties as they are, typed as
			/// IEnumerable, without filtering or wrapping.
			/// </summary>
			System.Collections.Generic.IEnumerable<AbstractMetadata> EnumerateMetadata()
			{
				return this.Metadata;
			}
			
			System.Collections.Generic.IEnumerable<Variables.CustomActionInput> EnumerateInputParameters()
			{
				return InputParameters;
			}
			
			System.Collections.Generic.IEnumerable<Variables.LocalVariable> EnumerateLocalVariables()
			{
				return LocalVariables;
			}
			
			System.Collections.Generic.IEnumerable<Variables.CustomActionOutput> EnumerateOutputParameters()
			{
				return OutputParameters;
			}
			
			System.Collections.Generic.IEnumerable<ExtendedProperty> EnumerateExtendedProperties()
			{
				return this.ExtendedProperties;
			}
		}
	}
}
