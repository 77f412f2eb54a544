/*
 * Defines how names are resolved inside a SimpleQuery and which child collections may hold a given
 * element type. InsideQueryScopeCache builds the scope seen from inside the query. It adds the
 * base entries, then each query parameter, then each record under its scope name. It reports no
 * parent, so lookups stop at the query boundary. ForeachParameters maps a requested element type
 * to the collection metadata entries that can contain it, and SimpleQueryScopeEntry is a scope
 * entry owned by a query.
 */
#region Auto generation usings
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Import;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using C5;


using System.Collections.Generic;

#endregion

namespace ServiceStudio.Model 
{	
	public static partial class Nodes
	{		
		public sealed partial class SimpleQuery : AbstractQuery, IInputParametersProvider
		{				
			#region Private scope entry classes
			/// <summary>
			/// A scope entry for this node.
			/// </summary>
			private class SimpleQueryScopeEntry : AbstractQueryScopeEntry
			{
				/// <summary>
				/// Hides the base Owner with a typed view by casting OwnerObject; if OwnerObject
				/// were not a SimpleQuery the cast would throw InvalidCastException.
				/// </summary>
				private new SimpleQuery Owner { get { return (SimpleQuery)OwnerObject; } }
				
				#region Constructors

				/// <summary>
				/// Adds no state of its own; parent, context and owner all go straight to
				/// AbstractQueryScopeEntry.
				/// </summary>
				public SimpleQueryScopeEntry(ScopeEntry parent, AbstractObject context, SimpleQuery owner)
					: base(parent, context, owner)
				{

				}
		
				#endregion 
			}
			#endregion
			
			#region Scopes
						
			private partial class InsideQueryScopeCache : ScopeCache
			{
				/// <summary>
				/// Kept with its concrete type so AddEntries and OwnerESpace can reach
				/// QueryParameters, Records and OwnerESpace without casting whatever the base
				/// constructor stores.
				/// </summary>
				private readonly SimpleQuery ownerNode;

				#region "Overrides"
				
				public InsideQueryScopeCache(SimpleQuery owner) : base(owner)
				{
					ownerNode = owner;
				}
				
				protected override ESpace OwnerESpace
				{
					get
					{
						// Delegates to the owning query, so the cache always reports the same
						// ESpace as its query.
						return ownerNode.OwnerESpace;
					}
				}
				
				/// <summary>
				/// Gets the scope cache that should be used instead of the current one to compute the parent scope.
				/// </summary>
				/// <param name="context">The context that should be used for the scope cache</param>
				/// <param name="property">The property associated with this scope cache</param>
				/// <returns>The scope cache of the parent scope entry or null if it is the top-level scope-cache</returns>
				public override ScopeCache GetParent(AbstractObject context, PropertyDescriptor property)
				{
					// Returning null makes this the top-level cache, so a name missing from the
					// query's own parameters and records is not searched for in any enclosing
					// scope.
					return null;  // Never look for variables outside the query.
				}

				protected override void AddEntries()
				{
					// Base entries go in first, so the query parameters and records are added
					// after whatever the base class contributes.
					base.AddEntries();					
					// Each query parameter is added as an object, using the Add overload that
					// takes the element itself rather than a name and factory.
					ownerNode.QueryParameters.Apply(obj => Add(obj));
					// Each record is registered under its NameForScope as a non-function lookup,
					// with a factory that builds a QueryRecordScopeEntry from the parent and
					// context it is given; the lambda captures that record. The final flag, read
					// from the owning ESpace, is passed only for records and governs how a
					// repeated record name is handled.
					ownerNode.Records.Apply((elem) => Add(elem.NameForScope, ScopeLookupKind.NotFunction, (parent, context) => new QueryRecordScopeEntry(parent, context, elem), ownerNode.OwnerESpace.IsIgnoringDuplicateScopeEntries));
				} 

				#endregion
			}
						
			#endregion


































					
			#region Constructors
						
			#endregion

			#region DB access methods
			#endregion

			#region Duplicate Methods

			#endregion

			#region Import Methods
			#endregion


						
			#region Tree node support. IXmlDbSerializable members
					
			#endregion

			#region Binding Operations

			#endregion

			#region ESpace code generation

			#endregion

			#region Methods

			#region ForeachParameters

			/// <summary>
			/// Provides the collections of this node that can hold elements of type <typeparamref name="Type"/>.
			/// </summary>
			/// <typeparam name="Type">The element type for which to provide the collections</typeparam>
			public IEnumerable<CollectionMetadata> ForeachParameters<Type>()
			{
				// Matching uses exact type equality, not assignability, so a type derived from a
				// listed one matches no branch unless it is listed itself; because every branch
				// ends with yield break, at most one branch yields anything.
				if (typeof(Type) == typeof(AbstractQueryRecord))
				{
					yield return Nodes.SimpleQuery.QueryRecordsCollectionMetadata;
					yield break;
				}

				// Variables map only to the parameters collection; records, arguments and
				// conditions are not offered for this type.
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(Argument))
				{
					yield return Nodes.SimpleQuery.ArgumentsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IInputOrOutputParameter))
				{
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IInputParameter))
				{
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					// IIntermediateObject is the widest case and yields seven collections,
					// including the inherited AbstractQuery metadata collection and the
					// AbstractNode links collection.
					yield return Nodes.AbstractQuery.MetadataCollectionMetadata;
					yield return Nodes.SimpleQuery.ArgumentsCollectionMetadata;
					yield return AbstractNode.LinksCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryRecordsCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryConditionsCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryOrderItemsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithCalculatedName))
				{
					yield return Nodes.SimpleQuery.QueryRecordsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithChangeTracking))
				{
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryRecordsCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryConditionsCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryOrderItemsCollectionMetadata;
					yield break;
				}
				
				// Unlike IIntermediateObject, this list leaves out the AbstractQuery metadata
				// collection while still including links and arguments.
				if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					yield return AbstractNode.LinksCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryRecordsCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryConditionsCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryOrderItemsCollectionMetadata;
					yield return Nodes.SimpleQuery.ArgumentsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryRecordsCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryOrderItemsCollectionMetadata;
					yield return Nodes.SimpleQuery.ArgumentsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithTypeConversions))
				{
					yield return Nodes.SimpleQuery.ArgumentsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithTypeProperty))
				{
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryRecordsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IParameter))
				{
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IReferedByName))
				{
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield return Nodes.SimpleQuery.QueryRecordsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IReferenceableElement))
				{
					yield return Nodes.SimpleQuery.ArgumentsCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
				{
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(IWatchable))
				{
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(SimpleQueryRecord))
				{
					yield return Nodes.SimpleQuery.QueryRecordsCollectionMetadata;
					yield break;
				}
				
				// Both query parameter classes resolve to the same parameters collection; for
				// example, ForeachParameters<Variables.SimpleQueryParameter>() yields exactly
				// QueryParametersCollectionMetadata.
				if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
				{
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield break;
				}
				
				if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
				{
					yield return Nodes.SimpleQuery.QueryParametersCollectionMetadata;
					yield break;
				}
				
				// Reached only when no branch matched, so the sequence yields nothing; because
				// this is an iterator, the check runs only once a caller starts enumerating, not
				// when ForeachParameters is called.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			#endregion
			
			#endregion

		} //SimpleQuery
	}
}
