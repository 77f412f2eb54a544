/*
 * Provides the DataAssert test node's property metadata, binary and XML persistence, merging and
 * reference handling, along with the ExecuteQuery node's property setters. A DataAssert compares
 * an Obtained expression against a list of expected records. The attribute values of each expected
 * record are kept in step with the attributes of its record definition: GetRelevantAttributes
 * yields the (attribute, index) pairs, and RefreshAttributeValues adds or deletes values to match
 * them. The ExecuteQuery setters share one pattern. Each compares the old and new values, then
 * under the write lock records the field change through Operations.CreateChangeField, assigns the
 * field, updates referer links and raises a property update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using C5;
using BridaNia.Model;
using BridaNia.Model.Types;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.Model.Concurrency;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
	public static partial class TestNodes
	{
		public sealed partial class DataAssert : AbstractAssert
		{
			/// <summary>
			/// Field-level accessors for the backing fields, built once in the static constructor
			/// and shared by every instance.
			/// </summary>
			private static readonly Func<DataAssert, AbstractRecord> _recordDefinitionGetter;
			private static readonly Func<DataAssert, bool> _ignoreExtraRecordsGetter;
			private static readonly Func<DataAssert, ISSSequence<ExpectedRecord>> _expectedRecordsGetter;
			private static readonly Func<DataAssert, AbstractExpression> _obtainedGetter;
			private static readonly Action<DataAssert, AbstractRecord> _recordDefinitionSetter;
			private static readonly Action<DataAssert, bool> _ignoreExtraRecordsSetter;
			private static readonly Action<DataAssert, ISSSequence<ExpectedRecord>> _expectedRecordsSetter;
			private static readonly Action<DataAssert, AbstractExpression> _obtainedSetter;
			/// <summary>
			/// The metadata objects are the keys that serialization, merging and change
			/// notification use to identify each property of this node.
			/// </summary>
			public static readonly PropertyMetadata ObtainedPropertyMetadata;
			public static readonly PropertyMetadata RecordDefinitionPropertyMetadata;
			public static readonly PropertyMetadata IgnoreExtraRecordsPropertyMetadata;
			public static readonly CollectionMetadata ExpectedRecordsCollectionMetadata;
			public static readonly CollectionMetadata ObtainedCollectionMetadata;
			public static readonly ExpressionPropertyDescriptor<DataAssert> ObtainedPropertyDescriptor;
			public static readonly ModelObjectPropertyDescriptor<DataAssert, AbstractRecord> RecordDefinitionPropertyDescriptor;
			public static readonly BooleanPropertyDescriptor<DataAssert> IgnoreExtraRecordsPropertyDescriptor;
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			static DataAssert()
			{
				_recordDefinitionGetter = obj => obj._recordDefinition;
				_recordDefinitionSetter = (obj, val) => { obj._recordDefinition = val; };
				_ignoreExtraRecordsGetter = obj => obj._ignoreExtraRecords;
				_ignoreExtraRecordsSetter = (obj, val) => { obj._ignoreExtraRecords = val; };
				// The positional flags are passed as given. Obtained is the property whose
				// persistence later switches between attribute and element form.
				ObtainedPropertyMetadata = new PropertyMetadata("Obtained", "Obtained", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				RecordDefinitionPropertyMetadata = new PropertyMetadata("RecordDefinition", "", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
				IgnoreExtraRecordsPropertyMetadata = new PropertyMetadata("IgnoreExtraRecords", "IgnoreExtraRecords", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				_expectedRecordsGetter = obj => obj._expectedRecords;
				_expectedRecordsSetter = (obj, val) => { obj._expectedRecords = val; };
				// ExpectedRecords is a child collection whose members are ExpectedRecord kinds,
				// stored under CollectionIndex.ExpectedRecords.
				ExpectedRecordsCollectionMetadata = new CollectionMetadata(CollectionIndex.ExpectedRecords, null, false, false, true, false, false, false, false, null, "All", false, typeof(ExpectedRecord.Kind), false, false, false, false, false, false, false, false, false, false);
				_obtainedGetter = obj => obj._obtained;
				_obtainedSetter = (obj, val) => { obj._obtained = val; };
				ObtainedCollectionMetadata = new CollectionMetadata(CollectionIndex.Obtained, "Obtained", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

				// These delegates go through the public properties rather than the fields, so
				// reads and writes made by the descriptors pass through the property logic.
				Func<DataAssert, AbstractExpression> obtainedGetter = obj => obj.Obtained;
				Func<DataAssert, AbstractRecord> recordDefinitionGetter = obj => obj.RecordDefinition;
				Action<DataAssert, AbstractRecord> recordDefinitionSetter = (obj, val) => { obj.RecordDefinition = val; };
				Func<DataAssert, bool> ignoreExtraRecordsGetter = obj => obj.IgnoreExtraRecords;
				Action<DataAssert, bool> ignoreExtraRecordsSetter = (obj, val) => { obj.IgnoreExtraRecords = val; };

				// The Obtained descriptor gets no setter and is bound to CollectionIndex.Obtained.
				// InnerLoadChildren and SaveChildren use that index when the expression is stored
				// as a child element.
				ObtainedPropertyDescriptor = new ExpressionPropertyDescriptor<DataAssert>(
					new PropertyDescriptorInfo(PropertyType.Expression, "Obtained", "Obtained Records", "ServiceStudio.Framework/Images/Expression.ico", null, false, false, false, true, true, false, false, obj => null, null),
					o => ObtainedPropertyMetadata, obtainedGetter, null, null, CollectionIndex.Obtained, ObtainedPropertyMetadata, false);
				// RecordDefinition is exposed as an object reference whose getter and setter go
				// through the RecordDefinition property.
				RecordDefinitionPropertyDescriptor = new ModelObjectPropertyDescriptor<DataAssert, AbstractRecord>(
					new PropertyDescriptorInfo(PropertyType.ObjectReference, "RecordDefinition", "RecordDefinition", null, null, false, false, true, false, false, true, false, obj => null, null),
					o => RecordDefinitionPropertyMetadata, recordDefinitionGetter, recordDefinitionSetter);
				// The default-value delegate returns false, so an unset IgnoreExtraRecords reads
				// as not ignoring extra records.
				IgnoreExtraRecordsPropertyDescriptor = new BooleanPropertyDescriptor<DataAssert>(
					new PropertyDescriptorInfo(PropertyType.Boolean, "IgnoreExtraRecords", "Ignore Extra Records", null, null, false, false, false, true, false, false, false, obj => false, null),
					o => IgnoreExtraRecordsPropertyMetadata, ignoreExtraRecordsGetter, ignoreExtraRecordsSetter);
			}

			/// <summary>
			/// Each typed-parent constructor casts its parent to IParent&lt;AbstractNode&gt; and
			/// hands over to the shared constructor, which does the initialization.
			/// </summary>
			public DataAssert(AbstractEntity parent)
				: this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
			{
			}

			public DataAssert(AbstractFlow parent)
				: this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
			{
			}

			public DataAssert(NRNodes.AbstractWebInteractiveContentNode parent)
				: this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
			{
			}

			public DataAssert(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
				: base(parent)
			{
				// The collection starts as an empty sequence before OnAfterInit runs, so
				// initialization code never sees a null ExpectedRecords.
				_expectedRecords = Collections.EmptySequence<ExpectedRecord>();
				// OnAfterInit runs inside the write lock, and the finally block releases the lock
				// even if initialization throws.
				EnterWriteLock();
				try
				{
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// This key-only constructor does not run OnAfterInit. It only guarantees a non-null
			/// expected-records sequence.
			/// </summary>
			private DataAssert(BridaNia.ObjectKeys.ObjectKey key)
				: base(key)
			{
				_expectedRecords = Collections.EmptySequence<ExpectedRecord>();
			}

      /// <summary>
      /// Builds the node with both a parent and an explicit key, and initializes it the same way as
      /// the parent-only constructor.
      /// </summary>
      [ModelAPIConstructor]
      internal DataAssert(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key)
        : base(parent, key)
      {
        _expectedRecords = Collections.EmptySequence<ExpectedRecord>();
        EnterWriteLock();
        try
        {
          OnAfterInit();
        }
        finally
        {
          ExitWriteLock();
        }
      }

      /// <summary>
      /// Restores the node from an undo stream. The reads must stay in the same order Serialize
      /// writes: Obtained, RecordDefinition, IgnoreExtraRecords, then ExpectedRecords.
      /// </summary>
      public DataAssert(ServiceStudio.Undo.IUndoDeserializer reader)
				: base(reader)
			{
				_expectedRecords = Collections.EmptySequence<ExpectedRecord>();
				reader.Read(out _obtained);
				reader.Read(out _recordDefinition);
				reader.Read(out _ignoreExtraRecords);
				reader.Read(out _expectedRecords);
				// A null sequence read from the stream is replaced by an empty one, so later Count
				// and enumeration calls are always valid.
				if (_expectedRecords == null)
				{ _expectedRecords = Collections.EmptySequence<ExpectedRecord>(); }

 			}

			/// <summary>
			/// The base state is written first, then each property only if the writer asks for it,
			/// in the order the undo constructor reads them back.
			/// </summary>
			public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(ObtainedPropertyMetadata))
				{ writer.Write(_obtained); }
				if (writer.ShouldSerialize(RecordDefinitionPropertyMetadata))
				{ writer.Write(_recordDefinition); }
				if (writer.ShouldSerialize(IgnoreExtraRecordsPropertyMetadata))
				{ writer.Write(_ignoreExtraRecords); }
				if (writer.ShouldSerialize(ExpectedRecordsCollectionMetadata))
				{ writer.Write(ExpectedRecords); }

			}
			/// <summary>
			/// Reads the reference and the flag from XML attributes. Obtained is read here only
			/// when it is not stored as a child element.
			/// </summary>
			public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				_recordDefinition = loader.LoadReference<AbstractRecord>(this, RecordDefinitionPropertyMetadata);
				_ignoreExtraRecords = loader.GetBoolean(IgnoreExtraRecordsPropertyMetadata);
				if (!loader.LoadExpressionOrSQLExpressionAsElement(ObtainedPropertyMetadata))
				{
					// In attribute form, the Obtained text is set through
					// ExecuteDuringLoadOrImport instead of being assigned to the field directly.
					ExecuteDuringLoadOrImport(() =>
					{
						SetObtained(loader.GetString(ObtainedPropertyMetadata));
					});
				}
			}

			public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, RecordDefinitionPropertyMetadata))
				{
					// The reference is saved only when ShouldSave allows it. A null
					// RecordDefinition is passed on as null.
					saver.SaveReference(this, RecordDefinitionPropertyMetadata, null, _recordDefinition == null ? null : _recordDefinition);
				}
				if (saver.ShouldSave(this, IgnoreExtraRecordsPropertyMetadata))
				{
					saver.AddAttribute(IgnoreExtraRecordsPropertyMetadata, _ignoreExtraRecords);
				}
				// The unbraced second if is the body of the first, so the attribute form of
				// Obtained is written only when it is not saved as an element and ShouldSave
				// allows it.
				if (!saver.SaveExpressionOrSQLExpressionAsElement(ObtainedPropertyMetadata))
				if (saver.ShouldSave(this, ObtainedPropertyMetadata))
				{
					saver.AddAttribute(ObtainedPropertyMetadata, _obtained);

				}

			}
			/// <summary>
			/// Mirrors LoadPropertyAttributes: Obtained is loaded as a child here only in element
			/// form. The expected records are always children.
			/// </summary>
			protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.LoadExpressionOrSQLExpressionAsElement(ObtainedPropertyMetadata))
				{
					loader.LoadChildren(this, ObtainedPropertyDescriptor.CollectionIndex);

				}


				if (loader.ShouldLoad(ExpectedRecordsCollectionMetadata))
				{ loader.LoadChildren(this, CollectionIndex.ExpectedRecords); }
			}

			public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				// Mirrors SavePropertyAttributes: the child element for Obtained is written only
				// in element form, so each form of Obtained is saved in exactly one place.
				if (saver.SaveExpressionOrSQLExpressionAsElement(ObtainedPropertyMetadata))
				if (saver.ShouldSave(this, ObtainedPropertyMetadata))
				{
					saver.SaveChild(ObtainedPropertyMetadata, ObtainedPropertyDescriptor.CollectionIndex, Obtained);

				}


				if (saver.ShouldSave(this, ExpectedRecordsCollectionMetadata))
				{
					// The current count is passed along with the sequence, so an empty
					// ExpectedRecords is saved with a count of zero.
					saver.SaveChildren(this, ExpectedRecordsCollectionMetadata, ExpectedRecords, ExpectedRecords.Count);
				}
			}
			/// <summary>
			/// Only RecordDefinition is redirected, and only when it is the replaced object itself.
			/// A replacement that is not an AbstractRecord becomes null through the as cast.
			/// </summary>
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
			{
				base.ReplaceReferences(previousObject, newObject);
				if (_recordDefinition != null && object.ReferenceEquals(previousObject, _recordDefinition))
				{
					var newRecord = newObject as AbstractRecord;
					SetRecordDefinition(newRecord, SetReason.ReferenceReplaced);
				}
			}

			public override void CleanupReferences(AbstractObject previousObject)
			{
				base.CleanupReferences(previousObject);
				// The field is cleared directly, with no recorded change and no property update,
				// and the assertion requires change tracking to be off on the owning eSpace.
				BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
				if (_recordDefinition != null && object.ReferenceEquals(previousObject, _recordDefinition))
				{
					_recordDefinition = null;
				}
			}


			/// <summary>
			/// Yields the base class's references first, then the record definition when one is
			/// set, so an unset definition adds nothing.
			/// </summary>
			public override IEnumerable<AbstractObject> ReferedObjects
			{
				get
				{
					foreach (var obj in base.ReferedObjects)
					{
						yield return obj;
					}
					if (_recordDefinition != null)
					{
						yield return _recordDefinition;
					}
				}
			}
			/// <summary>
			/// After a merge, raises a property update for each of the three properties that wasSet
			/// reports were written.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(ObtainedPropertyMetadata))
				{ OnPropertyUpdate(ObtainedPropertyMetadata); }
				if (wasSet(RecordDefinitionPropertyMetadata))
				{ OnPropertyUpdate(RecordDefinitionPropertyMetadata); }
				if (wasSet(IgnoreExtraRecordsPropertyMetadata))
				{ OnPropertyUpdate(IgnoreExtraRecordsPropertyMetadata); }
			}
			/// <summary>
			/// Each property the match says to skip is added to skippedProperties. Otherwise its
			/// value is copied from the foreign object.
			/// </summary>
			internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				DataAssert myForeignObject = (DataAssert)Match.ForeignObject;
				if (Match.SkipProperty(RecordDefinitionPropertyMetadata))
				{
					skippedProperties.Add(RecordDefinitionPropertyMetadata);
				}
				else
				{
					AbstractRecord foreignValue = (AbstractRecord)myForeignObject.RecordDefinition;
					// The foreign record is mapped to its local counterpart. A local counterpart
					// that is a zombie is treated as no counterpart, so the reference is cleared
					// rather than left pointing at it.
					AbstractRecord answer = foreignValue == null ? null : (AbstractRecord)MatchTree.ForeignToLocal(foreignValue);
					if (answer != null && answer.IsZombie)
					{
						answer = null;
					}
					SetRecordDefinition(answer, SetReason.Merge);
				}
				if (Match.SkipProperty(IgnoreExtraRecordsPropertyMetadata))
				{
					skippedProperties.Add(IgnoreExtraRecordsPropertyMetadata);
				}
				else
				{
					SetIgnoreExtraRecords(myForeignObject.IgnoreExtraRecords, SetReason.Merge);
				}

			}

			internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				DataAssert myForeignObject = (DataAssert)Match.ForeignObject;

				// A skipped Obtained is reported in skippedProperties, the same way as the regular
				// properties.
				if (Match.SkipProperty(ObtainedPropertyMetadata, myForeignObject?.Obtained))
				{
					skippedProperties.Add(ObtainedPropertyMetadata);
				}
				else
				{
					// Copies the foreign expression, mapping every object it refers to into the
					// local model through MatchTree.ForeignToLocal.
					ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ObtainedPropertyDescriptor, myForeignObject.Obtained, 
					(AbstractObject obj) => 
					{ return MatchTree.ForeignToLocal(obj); });
					AbstractExpression newValue = myForeignObject.Obtained;
					if (newValue != null)
					{
						// The newly set local Obtained takes over the foreign expression's Match,
						// and that match is pointed back at the local expression.
						Obtained.Match = newValue.Match;
						Obtained.Match.LocalObject = Obtained;
					}
				}
			}

			/// <summary>
			/// Passes the action into Obtained only when it exists and HasTranslationResources
			/// reports resources for it.
			/// </summary>
			internal override void ApplyToTextResources(VisitTextResource action)
			{				
					base.ApplyToTextResources(action);
					if (Obtained != null
						&& AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Obtained", Obtained)
					)
					{
						Obtained.ApplyToTextResources(action);
					}
				
			}
			/// <summary>
			/// Scope resolution for this node goes through a DataAssertScopeEntry and a
			/// DataAssertScopeCache that wrap this assert.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new DataAssertScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new DataAssertScopeCache(this); 
			}
			/// <summary>
			/// After an import or a merge, the RecordDefinition value is coerced while keeping the
			/// previous one, since the referenced record may not have come across intact.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					RecordDefinitionPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			/// <summary>
			/// Built once and cached in a static field, so every DataAssert shares one list. When
			/// reached through PropertyCollection, it is built under that property's lock.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>() 
						{ 
							ObtainedPropertyDescriptor,
							RecordDefinitionPropertyDescriptor,
							IgnoreExtraRecordsPropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExpectedRecords, "ExpectedRecords")};
					}
					return specificProperties;
				}
			}

			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// The lock on the type object lets only one thread build the shared lists. The
					// inherited Label descriptor comes before the specific ones, and
					// CustomizePropertiesOrder runs once, on the first build.
					lock (typeof(DataAssert))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>()
							{
							TestNodes.AbstractAssert.LabelPropertyDescriptor };
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);

						}
						return propertyCollection;
					}
				}

			}

			/// <summary>
			/// A newly created expected record starts with no attribute values. Refreshing fills in
			/// one value for each relevant (attribute, index) pair.
			/// </summary>
			protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.OnAfterCollectionUpdate(collection, reason);
				if ((object)collection == ExpectedRecordsCollectionMetadata && reason == UpdateReason.ChildCreated)
				{
					RefreshAttributeValues();
				}
			}

			/// <summary>
			/// Brings each expected record's attribute values in line with the attributes the
			/// assert currently checks. A value whose (attribute, index) pair is no longer relevant
			/// is deleted, and a fresh value is created for every relevant pair the record lacks.
			/// For example, with relevant pairs {A0, B0} and a record holding {A0, C0}, C0 is
			/// deleted and B0 is created.
			/// </summary>
			/// <summary>
			/// The (attribute, index) pairs the assert checks: each attribute of every named record of the record
			/// definition, the index counting from 1 the uses of the same record, so a record used twice gives its
			/// attributes at 1 and at 2 (named Rec and Rec_2, see SimpleRecordRefererUtils). No record definition
			/// gives none.
			/// </summary>
			public IEnumerable<Pair<AbstractAttribute, int>> GetRelevantAttributes()
			{
				// Iterates lazily, so callers that need a stable snapshot, like
				// RefreshAttributeValues, should materialize the result.
				if (RecordDefinition == null)
				{
					yield break;
				}
				// Counts how many times each named record has appeared so far. TryGetValue leaves
				// count at 0 on the first sighting. For NamedRecordsInUse [Customer, Order,
				// Customer], this yields Customer's attributes at 1, Order's at 1, then Customer's
				// at 2.
				var uses = new Dictionary<AbstractNamedRecord, int>();
				foreach (var record in RecordDefinition.NamedRecordsInUse)
				{
					uses.TryGetValue(record, out int count);
					uses[record] = count + 1;
					foreach (var attribute in record.GetAttributes())
					{
						yield return Pair.Create(attribute, count + 1);
					}
				}
			}

			/// <summary>
			/// Computes the relevant pairs once. Both the records and their values are snapshotted
			/// with ToArray, because Delete and the new-value constructor change the collections
			/// being walked.
			/// </summary>
			internal void RefreshAttributeValues()
			{
				var possibleAttributes = GetRelevantAttributes().ToArray();
				ExpectedRecords.ToArray().Apply(expectedRecord =>
				{
					// Each record gets its own copy of the pair set, so removals made for one
					// record do not affect the next.
					var attributesSet = possibleAttributes.LegacyToHashSet();
					foreach (var expectedValue in expectedRecord.AttributeValues.ToArray())
					{
						// Remove fails for a pair that is no longer relevant, and also for a
						// second value with the same pair, since the first one already removed it.
						// Both are deleted.
						if (!attributesSet.Remove(Pair.Create(expectedValue.Attribute, expectedValue.Index)))
						{
							expectedValue.Delete();
						}
					}
					// New values are added only to records that are not zombies. Whatever pairs
					// remain in the set are the ones the record lacked.
					if (!expectedRecord.IsZombie)
					{
						foreach (var attribute in attributesSet)
						{
							new ExpectedRecordAttributeValue(expectedRecord, attribute.First, attribute.Second);
						}
					}
				});
			}

			/// <summary>
			/// Besides the base checks, an assert with no expected records raises an
			/// EmptyDataAssert message that carries the node's display name.
			/// </summary>
			protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
			{
				base.InnerVerifyNode(addMessage);
				if (ExpectedRecords.IsEmpty())
				{
					addMessage(new VerifyMessage(this, VerifyMessageId.EmptyDataAssert, this.DisplayNameWithKind()));
				}
			}
		}

			public sealed partial class ExecuteQuery : AbstractNode, IReferedInScope, IReferedByName, IBreakpointable, IWatchable, IObjectWithTypeDependentOnRecordDefinition, IObjectWithWritableName, IObjectWithCalculatedName
			{
				public sealed override AbstractNodeKind AbstractNodeKind { get { return AbstractNodeKind<ExecuteQuery.Kind>.Instance; } }
				#region Property setters

				/// <summary>
				/// The name is normalized first. Only a user-driven change goes through NameClash
				/// to pick a non-clashing name. Merge and other reasons keep the value as given.
				/// </summary>
				private void SetName(string value, SetReason reason)
				{
					value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
					if (reason == SetReason.PropertyChanged)
					{
						value = NameClash(this, value);
					}
					if (_name != value)
					{
						EnterWriteLock();
						try
						{
							// The before-change callback sees both the old and new names, unless
							// the owning eSpace suppresses it.
							if (!OwnerESpace.SkipOnBeforeNameChange)
							{
								CallOnBeforeNameChange(this.Name, value, reason);
							}
							// The change is recorded before the field is assigned, so at that
							// moment the getter still returns the old name.
							Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
							_name = value;
							RefreshNameCacheProperties();
							OnPropertyUpdate(NamePropertyMetadata);
						}
						finally
						{
							ExitWriteLock();
						}
					}
					else
					{
						// Even when the name is unchanged, the name caches are refreshed.
						RefreshNameCacheProperties();
					}
				}

				private void SetQuery(Nodes.AbstractQuery value, SetReason reason)
				{
					// Reference equality is used, so setting the same query object twice does
					// nothing.
					if (object.ReferenceEquals(_query, value) == false)
					{
						EnterWriteLock();
						try
						{
							Nodes.AbstractQuery oldValue = _query;
							Operations.CreateChangeField(this, _queryGetter, _querySetter, QueryPropertyDescriptor.PropertyCSharpType);
							_query = value;
							if (_query != null)
							{
								// The new query registers this node as a referer before the
								// previous query, captured in oldValue, drops it.
								_query.AddReferer(this);
							}
							if (oldValue != null)
							{
								oldValue.RemoveReferer(this);
							}
							OnPropertyUpdate(QueryPropertyMetadata);
						}
						finally
						{
							ExitWriteLock();
						}
					}
				}

				private void SetMaxRecords(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
				{
					if (object.ReferenceEquals(_maxRecords, value) == false)
					{
						EnterWriteLock();
						try
						{
							Operations.CreateChangeField(this, _maxRecordsGetter, _maxRecordsSetter, MaxRecordsPropertyDescriptor.PropertyCSharpType);
							_maxRecords = value;
							// The field changes and the change is recorded, but SkipPropertyUpdate
							// can suppress the property update notification for this value.
							if (!SkipPropertyUpdate(value))
							{
								OnPropertyUpdate(MaxRecordsPropertyMetadata);
							}
						}
						finally
						{
							ExitWriteLock();
						}
					}
				}

				private void SetType(AbstractType value, SetReason reason)
				{
					if (object.ReferenceEquals(_type, value) == false)
					{
						EnterWriteLock();
						try
						{
							// HandleTypeChange is called while the field still holds the old type.
							// The follow-up actions it returns are run only after the assignment
							// and the property update.
							IEnumerable<Action> updateReferencesOnTypes = AbstractType.HandleTypeChange(this, _type, value);
							AbstractType oldValue = _type;
							Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
							_type = value;
							if (_type != null)
							{
								_type.AddReferer(this);
							}
							if (oldValue != null)
							{
								oldValue.RemoveReferer(this);
							}
							OnPropertyUpdate(TypePropertyMetadata);
							if (updateReferencesOnTypes != null)
							{
								updateReferencesOnTypes.Apply(a => a());
							}
						}
						finally
						{
							ExitWriteLock();
						}
					}
				}

				/// <summary>
				/// Uses the same normalization as SetName but without the clash check, and it
				/// notifies only when the normalized value differs.
				/// </summary>
				private void SetCustomName(string value, SetReason reason)
				{
					value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
					if (_customName != value)
					{
						EnterWriteLock();
						try
						{
							Operations.CreateChangeField(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);
							_customName = value;
							OnPropertyUpdate(CustomNamePropertyMetadata);
						}
						finally
						{
							ExitWriteLock();
						}
					}
				}

				private void SetCustomNameIsSuffix(bool value, SetReason reason)
				{
					if (_customNameIsSuffix != value)
					{
						EnterWriteLock();
						try
						{
							Operations.CreateChangeField(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);
							_customNameIsSuffix = value;
							OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
						}
						finally
						{
							ExitWriteLock();
						}
					}
				}
				#endregion
				#region Properties

				/// <summary>
				/// A null name is first calculated while loading, if possible. Otherwise
				/// RefreshName sets it, so the getter fills in the name lazily.
				/// </summary>
				public sealed override string Name
				{
					get
					{
						if (_name == null && !TryCalculateNameWhileLoading())
						{
							RefreshName();
						}
						return _name;
					}
				}

				public void SetName(string value) { SetName(value, SetReason.PropertyChanged); }
				public ServiceStudio.Model.Nodes.AbstractQuery Query
				{
					get { return _query; }
					set { SetQuery(value, SetReason.PropertyChanged); }
				}
				public ServiceStudio.Model.AbstractType Type
				{
					get { return _type; }
					private set { SetType(value, SetReason.PropertyChanged); }
				}
				public string CustomName
				{
					get { return _customName; }
					set { SetCustomName(value, SetReason.PropertyChanged); }
				}
				public bool CustomNameIsSuffix
				{
					get { return _customNameIsSuffix; }
					set { SetCustomNameIsSuffix(value, SetReason.PropertyChanged); }
				}
				#endregion
			
				/// <summary>
				/// When a query is set, the display name comes from how that query names itself
				/// when referenced from this node. Otherwise the base display name is used.
				/// </summary>
				public sealed override string DisplayName
				{
					get
					{
						if (Query != null) 
						{ 
							return Query.GetDisplayNameUsedInReference(this);  
						}
						return base.DisplayName;
					}
				}

				/// <summary>
				/// Visitor double dispatch: the overload that takes ExecuteQuery is chosen at
				/// compile time from this type.
				/// </summary>
				[System.Diagnostics.DebuggerNonUserCode()]
				public sealed override void Accept(Visitor visitor)
				{
					visitor.Visit(this);
				}

				[System.Diagnostics.DebuggerNonUserCode()]
				protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
				{
					return visitor.OnEnter(this);
				}
			}
	}
}
