/*
 * Defines the advanced query node, which owns one SQL expression together with query parameters,
 * arguments and an output structure whose records describe the result. The SQL is attached through
 * the IParent<AbstractSQLExpression> members, so adding or removing it goes through SetSQL and
 * raises property-update events; SetSQL(string) and Reparse send text through
 * SQLPropertyDescriptor to build a new expression. RefreshState recomputes whether the SQL text is
 * a select statement and, when that flag flips, invalidates the ParsedExpression objects that
 * refer to the query. Verification reports an empty output structure, and a separate warning pass
 * scans the SQL elements for keywords named by an enum, for one database provider only. Property
 * descriptor lists are built once and shared by all instances.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.SQLExpressions;
using ServiceStudio.SQLExpressions.SQLElements;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ModelFactory=ServiceStudio.Model.API.ModelFactory;
using ServiceStudio.Verify;
using ServiceStudio.Merge;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class AdvancedQuery : AbstractQuery, Interfaces.IParent<AbstractSQLExpression>
		{
			/// <summary>
			/// Static, so shared by every AdvancedQuery; each list is assigned only while null, so
			/// it is built at most once.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// Holds inheritedProperties followed by specificProperties, then reordered by
			/// CustomizePropertiesOrder.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;
			#region Overrides

			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.InnerOnAfterCollectionUpdate(collection, reason);

				//  When the QueryParameters are moved, we need to rebind the expressions that 
				//  were binded to the parameters
				if(reason == UpdateReason.ChildMoved && collection == QueryParametersCollectionMetadata)
				{
					// Only ParsedExpression referers are rebound; other kinds of referer keep
					// their bindings.
					ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
				}
			}

			protected override void CallEventsForMergedProperties(
				Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				// The base raises events for the common properties; this adds the update event for
				// SQL when the merge reported it as set.
				if(wasSet(SQLPropertyMetadata))
				{
					OnPropertyUpdate(SQLPropertyMetadata);
				}
			}

			/// <summary>
			/// Runs after the base merge; when the match says to skip SQL, the property is recorded
			/// in skippedProperties for the caller instead of being copied.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);

				// The foreign object is the one being merged in; the cast assumes it is also an
				// AdvancedQuery.
				AdvancedQuery from = (AdvancedQuery) Match.ForeignObject;
				if(Match.SkipProperty(SQLPropertyMetadata))
				{
					skippedProperties.Add(SQLPropertyMetadata);
				}
				else
				{
					// Copies the foreign SQL, mapping each object it references to its local
					// counterpart through MatchTree.ForeignToLocal, so the new expression points
					// at local entities and parameters.
					AbstractSQLExpression.SetSQLExpression(this, SQLPropertyDescriptor, from.SQL, obj=>MatchTree.ForeignToLocal(obj));
					if(from.SQL != null)
					{
						// The new local expression takes the foreign expression's Match, and
						// LocalObject is repointed to it so the match pairs the foreign SQL with
						// the new local one.
						SQL.Match = from.SQL.Match;
						SQL.Match.LocalObject = SQL;
					}
				}
			}

			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				// Advanced queries stay in scope whatever the context or the property being
				// edited.
				return false;
			}

			public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
			{
				return new AdvancedQueryScopeEntry(parent, context, this);
			}

			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new AdvancedQueryScopeCache(this);
			}

            protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
				get {
				    // Built without a lock of its own; PropertyCollection reads it while holding
				    // the type lock.
				    if(specificProperties == null) {
						specificProperties = new List<PropertyDescriptors.IPropertyDescriptor> {
                            SQLPropertyDescriptor,
                            new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"),
							new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.QueryParameters, "QueryParameters"),
							new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.OutputStructure, "OutputStructure")
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
                get {
				    // Locking on the type object makes concurrent first calls build the two shared
				    // lists only once.
				    lock(typeof(AdvancedQuery)) {
                        if(inheritedProperties == null) {
                            inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor> {
                                NamePropertyDescriptor,
                                DescriptionPropertyDescriptor,
                                TimeoutPropertyDescriptor,
                                CachePropertyDescriptor,
                                MaxRecordsPropertyDescriptor,
                                TestMaxRecordsPropertyDescriptor
                            };
                        }
                        if(propertyCollection == null) {
                            propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // Reorders the combined list in place, after the inherited entries
                            // were placed first.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
				    }
				}
			}

			protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
			{
				base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

				if(metadata == SQLPropertyMetadata)
				{
					// When the SQL changes, each direct AdvancedQueryParameter child drops its
					// cached self-verification result.
					this.GetDirectChildrenOfType<Variables.AdvancedQueryParameter>().Apply(o => o.InvalidateSelfVerifyCache());
				}
			}

			protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
			{
				base.InnerVerifyNode(addMessage);
				
				// The message carries the query's Name as its argument.
				if(OutputStructure.IsEmpty())
				{
					addMessage(new VerifyMessage(this, VerifyMessageId.InvalidSQL_NoOutputStructure, Name));
				}
			}

			#endregion

			#region IAdvancedQuery

			/// <summary>
			/// Returns the total number of attributes on all the records.
			/// </summary>
			public int AttributeCount
			{
				get
				{
					// Example: two records with 3 and 4 attributes give 7; a record whose Record
					// is null adds nothing.
					int qtyAttributes = 0;
					if(Records != null)
					{
						foreach(var record in Records)
						{
							if(record.Record != null) qtyAttributes += record.Record.GetAttributes().Count();
						}
					}
					return qtyAttributes;
				}
			}

			/// <summary>
			/// Returns an enumeration with all the records returned by this query, as <see cref="AbstractQueryRecord"/>.
			/// </summary>
			public sealed override IEnumerable<AbstractQueryRecord> Records 
			{
				// Each OutputStructure element is cast to AbstractQueryRecord, so an element of
				// another type throws while enumerating.
				get { return from x in OutputStructure where true select (AbstractQueryRecord) x; }
			}

	        /// <summary>
            /// Returns an enumeration with all the query parameters of this query.
            /// </summary>
            /// <returns>The query parameters of this query.</returns>
            public sealed override IEnumerable<Interfaces.IQueryParameter> GetQueryParameters()
            {
                return from x in QueryParameters where true select (Interfaces.IQueryParameter)x;
            }

            public sealed override ISSCollection<Argument> GetArguments()
            {
                return Arguments;
            }

            /// <summary>
            /// Returns a <see cref="Variables.AdvancedQueryParameter"/> from a specified name.
            /// </summary>
            /// <param name="name">The name of the Parameter to return</param>
            /// <returns>An AdvancedQueryParameter, or null if it the query does't contains a Parameter with the specified name.</returns>
            public Variables.AdvancedQueryParameter GetParameter(string name)
            {
                // Zombie parameters are skipped and names compare ignoring case, so "Id" finds a
                // parameter named "ID"; if names repeat, the first match wins.
                return QueryParameters.FirstOrDefault(parameter => !parameter.IsZombie && (parameter.Name.EqualsIgnoreCase(name)));
            }

			private IEnumerable<AbstractEntity> GetAllEntities()
			{
				// Searches every entity in the owning eSpace, dropping zombies, entities not
				// visible to the user and meta objects.
				return OwnerESpace.GetAllChildrenOfType<AbstractEntity>()
					.Where(entity => !entity.IsZombie && entity.IsUserVisible && !entity.IsMetaObject);
			}

			public IEnumerable<AbstractEntity> GetPossibleEntities()
			{
				// Narrows GetAllEntities further by excluding client entities.
				return GetAllEntities()
					.Where(entity => !entity.IsClientEntity);
			}

			public AbstractEntity GetEntity(string name, bool lookupOnlyInPossibleEntities = true)
			{
				// With the flag false, client entities are searched too; the first
				// case-insensitive name match is returned, or null if none matches.
				IEnumerable<AbstractEntity> entities = lookupOnlyInPossibleEntities ? GetPossibleEntities() : GetAllEntities();
				return entities
					.FirstOrDefault(entity => entity.Name.EqualsIgnoreCase(name));
			}

			public AbstractEntityAttribute GetEntityAttribute(AbstractEntity entity, string name)
			{
				// Case-insensitive; returns null when no attribute matches, and a null entity
				// throws on EntityAttributes.
				return entity.EntityAttributes.FirstOrDefault(attribute => attribute.Name.EqualsIgnoreCase(name));
			}

			#endregion

			#region IParent<AbstractSQLExpression> Members

			void Interfaces.IParent<AbstractSQLExpression>.AddChild(AbstractSQLExpression child, bool isLazyLoading)
			{
				// SQL holds at most one child, so an add requires that none is set yet.
				SQL.MustNotBeSet();

				SetSQL(child, SetReason.PropertyChanged);

				// Called after SetSQL, so the new child is already attached when the notification
				// runs.
				OnAfterChildAdded(child);
			}

			void Interfaces.IParent<AbstractSQLExpression>.RemoveChild(AbstractSQLExpression child)
			{
				// Removal requires an SQL to be present and clears the property rather than
				// removing from a collection.
				SQL.MustBeSet();

				SetSQL(null, SetReason.PropertyChanged);
			}

			void Interfaces.IParent<AbstractSQLExpression>.OnChildUpdate(AbstractSQLExpression child, Metadata originalMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				SQL.MustBeSet();
				// Updates must come from the SQL child itself; its metadata is reported as a
				// property update of this query.
				originalChangeMetadataOwner.MustBe(child);

				OnPropertyUpdate((PropertyMetadata) originalMetadata);
			}	
		
			CollectionMetadata Interfaces.IParent<AbstractSQLExpression>.GetChildCollectionMetadata(AbstractSQLExpression child)
			{
				// Every SQL child maps to the same collection metadata, since the query holds only
				// one.
				return SQLCollectionMetadata;
			}

			ISSCollection<AbstractSQLExpression> Interfaces.IParent<AbstractSQLExpression>.GetChildCollection(
				AbstractSQLExpression child)
			{
				// No ISSCollection backs the SQL child, so this member always throws.
				throw new InvalidOperationException();
			}

			#endregion

			public void SetSQL(string value)
			{
				AbstractSQLExpression.SetSQLExpression(this, SQLPropertyDescriptor, value);
			}

			/// <summary>
			/// Simulates the SQL being written again. This allows to refresh Expressions, mainly active SQLElements.
			/// </summary>
			public void Reparse()
			{
				if(SQL != null)
				{
					// Writing the current text back through the descriptor rebuilds the expression
					// from that text.
					SQLPropertyDescriptor.SetValue(this, SQL.GetText());
				}
			}

			/// <summary>
			/// Enumeration with all the entities referenced in the SQL of this query.
			/// </summary>
			public override IEnumerable<AbstractEntity> EntitiesUsedInQuery
			{
				get
				{
					// Returns the entities among the objects the SQL refers to; with no SQL the
					// sequence is empty.
					return SQL == null ? Enumerable.Empty<AbstractEntity>() : 
						SQL.ReferedObjects.OfType<AbstractEntity>();
				}
			}

			/// <summary>
			/// Set only in RefreshState, so it stays false until the first refresh that reports SQL
			/// as set.
			/// </summary>
			private bool isValidQueryForCount = false;

			public bool IsValidQueryForCount {
				get { return this.isValidQueryForCount; }
			}

			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.RefreshState(reason, wasSet, additionalDataGetter);
				// wasSet tells whether SQL was set in this refresh; otherwise the cached flag is
				// left as it is.
				if(wasSet(SQLPropertyMetadata))
				{
					bool oldIsValidQueryForCount = isValidQueryForCount;
					// A null SQL is tested as an empty string rather than skipped.
					isValidQueryForCount = (SQL == null ? string.Empty : SQL.GetText()).IsSelectStatement();

					// if there was a change in the start of SQL
					// we need to recompile count expressions
					if(oldIsValidQueryForCount != isValidQueryForCount)
					{
						// Referers are invalidated only when the flag flips, so SQL edits that
						// keep the same select form cause no re-verification.
						this.Referers.OfType<ParsedExpression>().Apply(o => o.InvalidateSelfVerifyCache());
					}
				}
			}

			internal override IEnumerable<VerifyMessage> GetNondeterministicOperationWarnings(IBaseAggregatorPresenter aggregator)
			{
				// Without an aggregator to read the provider from, or without SQL to scan, there
				// is nothing to check.
				if(aggregator == null || SQL == null)
				{
					yield break;
				}

				// Apply only to PostgreSQL
				var databaseProviderKey = aggregator.TopLevelPresenter?.ServerCommunicationsProvider?.DatabaseProviderKey;
				// The ?. chain yields null when the presenter or communications provider is
				// missing, which ends the check; otherwise the key is compared by its string form.
				if(databaseProviderKey == null || databaseProviderKey.ToString() != "PostgreSQL")
				{
					yield break;
				}

				// Each name in the keyword enum is a keyword to search for.
				string[] allKeywords = Enum.GetNames(typeof(nondeterministicKeywords));
				var foundKeywords = new List<string>(allKeywords.Length);
				foreach(var keyword in allKeywords)
				{
					// Keywords are matched, ignoring case, against the whole text of each SQL
					// element; the element's own text is kept, so the message shows the casing
					// used in the query.
					var foundKeyword = SQL.SQLElements.FirstOrDefault(se => se.Text.EqualsIgnoreCase(keyword));
					if(foundKeyword != null)
					{
						foundKeywords.Add(foundKeyword.Text);
					}
				}

				if(foundKeywords.Count > 0)
				{
					// All found keywords go into a single message, joined with commas in the order
					// Enum.GetNames returned them.
					yield return new VerifyMessage(this, VerifyMessageId.AdvancedQuery_AuroraLikeWarning, string.Join(",", foundKeywords.ToArray()));
				}
			}
		}
	}
}
