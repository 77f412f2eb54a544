/*
 * Holds the model node with a name, a description, a record expression, a default-values flag, a
 * date format and a collection of metadata children, and connects each of these to the model's
 * shared machinery. The static constructor runs once per type and builds accessor delegates,
 * property metadata and property descriptors, which all instances then share. Instance
 * constructors initialize the node under a write lock. A binary undo path writes and reads the
 * fields in one fixed order, and an XML path stores the record either as an attribute or as a
 * child element, as the serializer chooses. Merging copies the scalar properties first, then the
 * record expression with its match rebound, and then raises update events. A second partial class,
 * Outcome, implements V1 API interface members by forwarding them to its own members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Enumerations;
using ServiceStudio.Merge;
using ServiceStudio.Model.API.V1;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class JSONSerialize : AbstractNode, BridaNia.Model.Logic.Nodes.IJSONSerializeNode, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IWatchable
        {
            /// <summary>
            /// Static accessor delegates that read and write the backing fields directly rather
            /// than through the public properties. They are assigned once in the static constructor
            /// and shared by every instance.
            /// </summary>
            private static readonly Func<JSONSerialize, string> _nameGetter;
            private static readonly Func<JSONSerialize, string> _descriptionGetter;
            private static readonly Func<JSONSerialize, bool> _sendDefaultValueGetter;
            private static readonly Func<JSONSerialize, BridaNia.Model.Implementation.Enumerations.JSONDateFormat> _dateFormatGetter;
            private static readonly Func<JSONSerialize, ISSSequence<AbstractMetadata>> _metadataGetter;
            private static readonly Func<JSONSerialize, Expressions.AbstractExpression?> _recordGetter;
            private static readonly Action<JSONSerialize, string> _nameSetter;
            private static readonly Action<JSONSerialize, string> _descriptionSetter;
            private static readonly Action<JSONSerialize, bool> _sendDefaultValueSetter;
            private static readonly Action<JSONSerialize, BridaNia.Model.Implementation.Enumerations.JSONDateFormat> _dateFormatSetter;
            private static readonly Action<JSONSerialize, ISSSequence<AbstractMetadata>> _metadataSetter;
            private static readonly Action<JSONSerialize, Expressions.AbstractExpression?> _recordSetter;
            /// <summary>
            /// Per-type metadata objects that act as keys everywhere. The serializers test them
            /// with ShouldSerialize and ShouldSave, merge code tests them with SkipProperty and
            /// wasSet, and change notification passes them to OnPropertyUpdate.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata DescriptionPropertyMetadata;
            public static readonly PropertyMetadata RecordPropertyMetadata;
            public static readonly PropertyMetadata SendDefaultValuePropertyMetadata;
            public static readonly PropertyMetadata DateFormatPropertyMetadata;
            /// <summary>
            /// Collection descriptions for the two child collections: the metadata children and the
            /// Record expression. Each is tied to its own CollectionIndex value.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata;
            public static readonly CollectionMetadata RecordCollectionMetadata;
            /// <summary>
            /// Descriptors that expose each property through a typed getter and setter, plus flags
            /// such as serializable, mergeable and localized. They are collected into
            /// SpecificPropertyCollection.
            /// </summary>
            public static readonly PropertyDescriptors.NamePropertyDescriptor<JSONSerialize> NamePropertyDescriptor;
            public static readonly PropertyDescriptors.DescriptionPropertyDescriptor<JSONSerialize> DescriptionPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<JSONSerialize> RecordPropertyDescriptor;
            public static readonly PropertyDescriptors.BooleanPropertyDescriptor<JSONSerialize> SendDefaultValuePropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<JSONSerialize, BridaNia.Model.Implementation.Enumerations.JSONDateFormat> DateFormatPropertyDescriptor;
            /// <summary>
            /// Static caches that stay null until the first read of SpecificPropertyCollection or
            /// PropertyCollection. They are then reused by all instances.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// The descriptors below read NamePropertyMetadata and the others through lambdas, so
            /// those reads happen lazily. RecordPropertyDescriptor, however, receives
            /// RecordPropertyMetadata as a plain argument, so the metadata assignments must stay
            /// above it.
            /// </summary>
            static JSONSerialize()
            {
                _nameGetter = obj => obj._name;
                _nameSetter = (obj, val) => { obj._name = val; };
                _descriptionGetter = obj => obj._description;
                _descriptionSetter = (obj, val) => { obj._description = val; };
                _sendDefaultValueGetter = obj => obj._sendDefaultValue;
                _sendDefaultValueSetter = (obj, val) => { obj._sendDefaultValue = val; };
                _dateFormatGetter = obj => obj._dateFormat;
                _dateFormatSetter = (obj, val) => { obj._dateFormat = val; };
                
				// The first string is the property name and the second its stored name. The two
				// differ only for Record, which is stored as "Data".
				NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
				DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
				RecordPropertyMetadata = new PropertyMetadata("Record", "Data", false, string.Empty, true, true, false, false, false, true, false, false, false, false, false, false, false, false, null);
				SendDefaultValuePropertyMetadata = new PropertyMetadata("SendDefaultValue", "SendDefaultValue", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				DateFormatPropertyMetadata = new PropertyMetadata("DateFormat", "DateFormat", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                
				_metadataGetter = obj => obj._metadata;
				_metadataSetter = (obj, val) => { obj._metadata = val; };
				// The metadata collection takes AbstractMetadataKind as its child kind and the
				// "All" string. The Record collection takes AbstractExpressionKind and the same
				// "Data" name used by RecordPropertyMetadata.
				MetadataCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);				
				_recordGetter = obj => obj._record;
				_recordSetter = (obj, val) => { obj._record = val; };
				RecordCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Record, "Data", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, true, false, false, false, false, false, false);
                // The setter goes through SetName, so an edit made through this descriptor takes
                // the same path as naming in the constructors.
                NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<JSONSerialize>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        /* MemberKind */ BridaNia.MetaModel.Enumerations.PropertyType.Name,
                        /* Name */ "Name",
                        /* Localization Name */ "Name",
                        /* Category */ null,
                        /* Description from Localization */ null,  // Don't set anything, the corresponding element already contains the correct description
                        /* IsReadOnly */ false,
                        /* IsVisible */ false,
                        /* IsVisibleInUi */ false,
                        /* IsSerializable */ true,
                        /* IsMergeable */ true,
                        /* IsLocalized */ false,
                        /* HasDefinedName */ false,
                        /* HasDefaultValue */ obj => null,  // By default the value is undefined
                        /* ModelFeature */ null),
                    /* PropertyMetadata Getter*/ o => NamePropertyMetadata,
                    /* Getter */ obj => obj.Name, 
                    /* Setter */ (obj, val) => obj.SetName(val));

                // Description is the only one of the five descriptors marked IsLocalized.
                DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<JSONSerialize>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        /* MemberKind */ BridaNia.MetaModel.Enumerations.PropertyType.Description,
                        /* Name */ "Description",
                        /* Localization Name */ "Description",
                        /* Category */ null,
                        /* Description from Localization */ null,  // Don't set anything, the corresponding kind already contains the correct description
                        /* IsReadOnly */ false,
                        /* IsVisible */ false,
                        /* IsVisibleInUi */ false,
                        /* IsSerializable */ true,
                        /* IsMergeable */ true,
                        /* IsLocalized */ true,
                        /* HasDefinedName */ false,
                        /* HasDefaultValue */ obj => null,  // By default the value is undefined
                        /* ModelFeature */ null),
                    /* PropertyMetadata Getter*/ o => DescriptionPropertyMetadata,
                    /* Getter */ obj => obj.Description, 
                    /* Setter */ (obj, val) => obj.Description = val);
                
				// The getter is set, but the setter and CanBeSetByInstanceBuilder are null. In the
				// code shown, the record is changed through SetRecord during load and through
				// AbstractExpression.SetExpression during merge.
				RecordPropertyDescriptor = new ExpressionPropertyDescriptor<JSONSerialize>(
				    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        /* MemberKind */ BridaNia.MetaModel.Enumerations.PropertyType.AbstractExpression,
                        /* Name */ "Record",
                        /* Localization Name */ "Data",
                        /* Category */ null,
                        /* Description from Localization */ null,  // Don't set anything, the corresponding element already contains the correct description
                        /* IsReadOnly */ false,
                        /* IsVisible */ false,
                        /* IsVisibleInUi */ false,
                        /* IsSerializable */ true,
                        /* IsMergeable */ true,
                        /* IsLocalized */ false,
                        /* HasDefinedName */ false,
                        /* HasDefaultValue */ obj => null,  // By default the value is undefined
                        /* ModelFeature */ null),
                    /* PropertyMetadata Getter*/ o => RecordPropertyMetadata,
					/* Getter */ obj => obj.Record,
				    /* CanBeSetByInstanceBuilder */ null,
				    /* Setter */ null,
                    /* CollecionIndex */ BridaNia.Model.Implementation.CollectionIndex.Record,
                    /* CollectionMetadata */ RecordPropertyMetadata,
                    /* Mandatory */ false);
                
				// The default value is the constant false, unlike Name, Description and Record,
				// whose default lambdas return null.
				SendDefaultValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<JSONSerialize>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        /* MemberKind */ BridaNia.MetaModel.Enumerations.PropertyType.Bool,
                        /* Name */ "SendDefaultValue",
                        /* Localization Name */ "Serialize Default Values",
                        /* Category */ null,
                        /* Description from Localization */ null,  // Don't set anything, the corresponding element already contains the correct description
                        /* IsReadOnly */ false,
                        /* IsVisible */ false,
                        /* IsVisibleInUi */ false,
                        /* IsSerializable */ true,
                        /* IsMergeable */ true,
                        /* IsLocalized */ false,
                        /* HasDefinedName */ false,
                        /* HasDefaultValue */ obj => false,
                        /* ModelFeature */ null),
                    /* PropertyMetadata Getter*/ o => SendDefaultValuePropertyMetadata,
                    /* Getter */ obj => obj.SendDefaultValue, 
                    /* Setter */ (obj, val) => obj.SendDefaultValue = val);

                // The default comes from each instance's DateFormatDefaultValue rather than a
                // constant, so the lambda casts its argument back to JSONSerialize to reach it.
                DateFormatPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<JSONSerialize, BridaNia.Model.Implementation.Enumerations.JSONDateFormat>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        /* MemberKind */ BridaNia.MetaModel.Enumerations.PropertyType.EnumLiteral,
                        /* Name */ "DateFormat",
                        /* Localization Name */ "Date Format",
                        /* Category */ null,
                        /* Description from Localization */ null,  // Don't set anything, the corresponding element already contains the correct description
                        /* IsReadOnly */ false,
                        /* IsVisible */ false,
                        /* IsVisibleInUi */ false,
                        /* IsSerializable */ true,
                        /* IsMergeable */ true,
                        /* IsLocalized */ false,
                        /* HasDefinedName */ false,
                        /* HasDefaultValue */ obj => ((JSONSerialize) obj).DateFormatDefaultValue,
                        /* ModelFeature */ null),
                    /* PropertyMetadata Getter*/ o => DateFormatPropertyMetadata,
                    /* Getter */ obj => obj.DateFormat, 
                    /* Setter */ (obj, val) => obj.DateFormat = val);
            }
            	
			/// <summary>
			/// Replaces only the Undefined format, so a format that is already set is kept. Only
			/// the two naming constructors call this; the key-only and undo constructors leave
			/// _dateFormat as it is.
			/// </summary>
			private void InitializeDefaultValues()
			{
				if (DateFormat == BridaNia.Model.Implementation.Enumerations.JSONDateFormat.Undefined)
				{
					DateFormat = DateFormatDefaultValue;
				}
			}
			

			/// <summary>
			/// These typed overloads only cast the parent and delegate to the IParent constructor,
			/// so every named creation runs the same initialization.
			/// </summary>
			public JSONSerialize(AbstractEntity parent, string name) :
			    this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode>)parent, name)
			{
			}
			public JSONSerialize(AbstractFlow parent, string name) :
			    this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode>)parent, name)
			{
			}
			public JSONSerialize(NRNodes.AbstractWebInteractiveContentNode parent, string name) :
			    this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode>)parent, name)
			{
			}
			public JSONSerialize(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode> parent, string name) :
                base(parent)
			{
				// Metadata is made non-null before the lock is taken, so the collection exists
				// even if SetName throws.
				_metadata = Collections.EmptySequence<ServiceStudio.Model.AbstractMetadata>();
				// The lock wraps naming, defaults and OnAfterInit so they happen as one step.
				// OnAfterInit comes last, so it sees the name and the date format already set.
				EnterWriteLock();
				try
				{
					SetName(name);				
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					// Runs even when a step above throws, so a failed construction never leaves
					// the lock held.
					ExitWriteLock();
				}
			}
            
			/// <summary>
			/// Creates a node from a key alone: it sets no name, applies no defaults and takes no
			/// lock; only the metadata collection is made non-null.
			/// </summary>
			private JSONSerialize(BridaNia.ObjectKeys.ObjectKey key) :
                base(key)
			{
				_metadata = Collections.EmptySequence<ServiceStudio.Model.AbstractMetadata>();
			}

			/// <summary>
			/// Same steps as the public IParent constructor, but the caller supplies the object key
			/// instead of the base class assigning one.
			/// </summary>
			[global::ServiceStudio.Model.ModelAPIConstructor]
			internal JSONSerialize(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name) :
                base(parent, key)
			{
				_metadata = Collections.EmptySequence<ServiceStudio.Model.AbstractMetadata>();
				EnterWriteLock();
				try
				{
					SetName(name);					
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}
			
			/// <summary>
			/// Rebuilds a node from undo data. The reads come in a fixed order (name, description,
			/// record, flag, date format, metadata), the same order Serialize writes them, so
			/// reordering either method alone would misalign every later field.
			/// </summary>
			public JSONSerialize(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
			{
				_metadata = Collections.EmptySequence<ServiceStudio.Model.AbstractMetadata>();

				reader.Read(out _name);
				reader.Read(out _description);
                reader.Read<ServiceStudio.Expressions.AbstractExpression>(out _record);
				reader.Read(out _sendDefaultValue);
				reader.Read<BridaNia.Model.Implementation.Enumerations.JSONDateFormat>(out _dateFormat);				
				// A null metadata sequence from the reader is replaced with an empty one, keeping
				// the non-null rule that the other constructors set up.
				reader.Read<ISSSequence<ServiceStudio.Model.AbstractMetadata>>(out _metadata); if (_metadata == null) { _metadata = Collections.EmptySequence<ServiceStudio.Model.AbstractMetadata>(); }
			}

			/// <summary>
			/// The base fields are written first, then each own field only when the writer's
			/// ShouldSerialize allows it for that metadata.
			/// </summary>
			public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(NamePropertyMetadata))
				{
					writer.Write(_name);
				}
				if (writer.ShouldSerialize(DescriptionPropertyMetadata))
				{
					writer.Write(_description);
				}
				if (writer.ShouldSerialize(RecordPropertyMetadata))
				{
					writer.Write(_record);
				}
				if (writer.ShouldSerialize(SendDefaultValuePropertyMetadata))
				{
					writer.Write(_sendDefaultValue);
				}
				if (writer.ShouldSerialize(DateFormatPropertyMetadata))
				{
					writer.Write(_dateFormat);
				}
				if (writer.ShouldSerialize(MetadataCollectionMetadata))
				{
					// Writes the collection through the Metadata property rather than the
					// _metadata field.
					writer.Write(this.Metadata);
				}
			}

			/// <summary>
			/// Copies the scalar attributes straight into the backing fields, so no setter logic or
			/// update event runs. Metadata children are not read here; InnerLoadChildren reads
			/// them.
			/// </summary>
			public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				_name = loader.GetString(NamePropertyMetadata);
				_description = loader.GetString(DescriptionPropertyMetadata);
				_sendDefaultValue = loader.GetBoolean(SendDefaultValuePropertyMetadata);
				_dateFormat = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.JSONDateFormat>(DateFormatPropertyMetadata);
				
                // When the loader treats expressions as elements, the record is read later by
                // InnerLoadChildren. Otherwise it is text in an attribute, parsed through
                // SetRecord, and that parse is deferred with ExecuteDuringLoadOrImport instead of
                // running at once.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(RecordPropertyMetadata))
				{
					ExecuteDuringLoadOrImport(() => SetRecord(loader.GetString(RecordPropertyMetadata)));
				}
			}
			
			/// <summary>
			/// Mirrors LoadPropertyAttributes: each scalar is written as an attribute only when the
			/// saver's ShouldSave allows it for this object.
			/// </summary>
			public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, NamePropertyMetadata))
				{
					saver.AddAttribute(NamePropertyMetadata, _name);
				}
				if (saver.ShouldSave(this, DescriptionPropertyMetadata))
				{
					saver.AddAttribute(DescriptionPropertyMetadata, _description);
				}
				if (saver.ShouldSave(this, SendDefaultValuePropertyMetadata))
				{
					saver.AddAttribute(SendDefaultValuePropertyMetadata, _sendDefaultValue);
				}
				if (saver.ShouldSave(this, DateFormatPropertyMetadata))
				{
					saver.AddAttribute(DateFormatPropertyMetadata, _dateFormat);
				}
				
                // The record becomes an attribute only when expressions are not saved as elements.
                // SaveChildren uses the opposite test, so the record is written at most once, in
                // one form or the other.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(RecordPropertyMetadata) && saver.ShouldSave(this, RecordPropertyMetadata))
				{
					saver.AddAttribute(RecordPropertyMetadata, _record);
				}
			}
			
			/// <summary>
			/// The base children load first; the record element and then the metadata children
			/// follow.
			/// </summary>
			protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				
			    if (loader.LoadExpressionOrSQLExpressionAsElement(RecordPropertyMetadata))
				{
					// Loads into the record's collection index, which is the element form matching
					// the check in LoadPropertyAttributes.
					loader.LoadChildren(this, RecordPropertyDescriptor.CollectionIndex);
				}
				
				if (loader.ShouldLoad(MetadataCollectionMetadata))
				{
					loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
				}
			}

			/// <summary>
			/// The child-element side of saving. The record is written here only in element mode,
			/// and the metadata children are written whenever ShouldSave allows.
			/// </summary>
			public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				
				if (saver.SaveExpressionOrSQLExpressionAsElement(RecordPropertyMetadata) && saver.ShouldSave(this, RecordPropertyMetadata))
				{
					saver.SaveChild(RecordPropertyMetadata, RecordPropertyDescriptor.CollectionIndex, Record);
				}
				
				if (saver.ShouldSave(this, MetadataCollectionMetadata))
				{
					// The count is passed along with the enumerable, so the saver does not have to
					// enumerate the sequence to learn its size.
					saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata.AsEnumerable(), this.Metadata.Count);
				}
			}

			/// <summary>
			/// Raises OnPropertyUpdate after a merge for each of the five properties that wasSet
			/// reports, in declaration order. The metadata collection raises no event here.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(NamePropertyMetadata))
				{
					OnPropertyUpdate(NamePropertyMetadata);
				}
				if (wasSet(DescriptionPropertyMetadata))
				{
					OnPropertyUpdate(DescriptionPropertyMetadata);
				}
				if (wasSet(RecordPropertyMetadata))
				{
					OnPropertyUpdate(RecordPropertyMetadata);
				}
				if (wasSet(SendDefaultValuePropertyMetadata))
				{
					OnPropertyUpdate(SendDefaultValuePropertyMetadata);
				}
				if (wasSet(DateFormatPropertyMetadata))
				{
					OnPropertyUpdate(DateFormatPropertyMetadata);
				}
			}
					
			/// <summary>
			/// Handles only the four scalar properties; Record is handled in
			/// MergeExpressionsAndSQLExpressions. For each property, the merge either adds its
			/// metadata to skippedProperties so the caller knows it was left alone, or copies the
			/// matched foreign node's value with SetReason.Merge.
			/// </summary>
			internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
                var foreign = (Nodes.JSONSerialize)this.Match.ForeignObject;

				if (this.Match.SkipProperty(NamePropertyMetadata))
				{
					skippedProperties.Add(NamePropertyMetadata);
				}
				else
				{
		        	SetName(foreign.Name, global::ServiceStudio.Model.SetReason.Merge);
				}
				if (this.Match.SkipProperty(DescriptionPropertyMetadata))
				{
					skippedProperties.Add(DescriptionPropertyMetadata);
				}
				else
				{
		        	SetDescription(foreign.Description, global::ServiceStudio.Model.SetReason.Merge);
				}
				if (this.Match.SkipProperty(SendDefaultValuePropertyMetadata))
				{
					skippedProperties.Add(SendDefaultValuePropertyMetadata);
				}
				else
				{
		        	SetSendDefaultValue(foreign.SendDefaultValue, global::ServiceStudio.Model.SetReason.Merge);
				}
				if (this.Match.SkipProperty(DateFormatPropertyMetadata))
				{
					skippedProperties.Add(DateFormatPropertyMetadata);
				}
				else
				{
		        	SetDateFormat(foreign.DateFormat, global::ServiceStudio.Model.SetReason.Merge);
				}
			}
			
			/// <summary>
			/// Merges the record expression separately from the scalars, because the foreign
			/// expression tree must be mapped to local objects rather than copied as a value.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var foreign = (Nodes.JSONSerialize)this.Match.ForeignObject;

				// SkipProperty also receives the foreign record, so whether to skip can depend on
				// the expression itself and not only on the metadata.
				if (this.Match.SkipProperty(RecordPropertyMetadata, foreign?.Record))
				{
					skippedProperties.Add(RecordPropertyMetadata);
				}
				else
				{
					// References inside the foreign expression are turned into their local
					// counterparts through MatchTree.ForeignToLocal while the new expression is
					// set.
					ServiceStudio.Expressions.AbstractExpression.SetExpression(this, RecordPropertyDescriptor, foreign.Record, obj => this.MatchTree.ForeignToLocal(obj));
					if (foreign.Record != null)
					{
						// Points the local record at the foreign record's match object, then sets
						// that match's LocalObject to the local copy, so both sides of the match
						// refer to the merged expression.
						this.Record.Match = foreign.Record.Match;
						this.Record.Match.LocalObject = this.Record;
					}
				}


			}
			
			
			/// <summary>
			/// Base resources are visited first. The record is visited only when it exists and this
			/// node's kind reports translation resources for the "Record" property with that
			/// expression.
			/// </summary>
			internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
			{
				base.ApplyToTextResources(action);
				
				
				if (Record != null)
				{
					if (this.AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Record", Record))
					{
						Record.ApplyToTextResources(action);
					}
				}

				
			}
			
			/// <summary>
			/// Returns false for every context and every property being edited, so this node is
			/// never excluded from scope.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition) { return false; }

			/// <summary>
			/// Each call builds a new JSONSerializeScopeEntry under the given parent and context.
			/// </summary>
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
			{
				return new ServiceStudio.Model.Nodes.JSONSerialize.JSONSerializeScopeEntry(parent, context, this);
			}

			/// <summary>
			/// Builds the cache of top-level scope entries as a JSONSerializeScopeCache bound to
			/// this node.
			/// </summary>
			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new JSONSerializeScopeCache(this);
			}
			
            /// <summary>
            /// Returns false, so the name is required.
            /// </summary>
            bool ServiceStudio.Model.Interfaces.IObjectWithWritableName.NameIsOptional
            {
                get {
                    return false;
                }
            }
            
            /// <summary>
            /// Returns the shared static descriptor, so every instance reports the same descriptor
            /// object.
            /// </summary>
            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor
            {
                get {
                    return NamePropertyDescriptor;
                }
            }
            
            PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithDescription.DescriptionPropertyMetadata
            {
                get {
                    return DescriptionPropertyMetadata;
                }
            }
            
            /// <summary>
            /// The complete description is just Description, with nothing added.
            /// </summary>
            string ServiceStudio.Model.Interfaces.IObjectWithDescription.CompleteDescription
            {
                get {
                    return this.Description;
                }
            }
            /// <summary>
            /// Builds the list on the first read and then returns the same static list to every
            /// instance. The six entries are the five property descriptors plus a children wrapper
            /// for the metadata collection.
            /// </summary>
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
				    if (specificProperties == null)
				    {
                        specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            RecordPropertyDescriptor,
                            SendDefaultValuePropertyDescriptor,
                            DateFormatPropertyDescriptor,
                            new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor((BridaNia.Model.Implementation.CollectionIndex.Metadata), "Metadata")
                        };
				    }
				    return specificProperties;
				}
			}

			// cache inheritedProperties
			// cache concatenation of inheritedProperties + SpecificPropertyCollection
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get 
				{ 
					// The lock on the type object guards both caches. All instances share one
					// list, so it must be built only once.
					lock (typeof(ServiceStudio.Model.Nodes.JSONSerialize))
					{
					    // As set here, inheritedProperties starts empty, so the combined list
					    // holds just the specific descriptors after reordering.
					    if (inheritedProperties == null)
					    {
					        inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
					    }

					    if (propertyCollection == null)
					    {
                            propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // Because the result is cached, this reordering runs only once per
                            // type. Later reads return the already reordered list.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
					}
				}
			}
			
			/// <summary>
			/// Reports the ElementsMetadata feature at most once, through a single addUsage call.
			/// </summary>
			protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage)
			{
				base.InnerAddModelFeaturesUsages(addUsage);
				
				
				// The usage is reported when any metadata item's kind has no feature or a feature
				// other than ElementsMetadata. For example, an empty Metadata makes Any return
				// false, so nothing is reported.
				if(this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
				{
					addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
				}
			}			
			public bool IsIndeedWatchable
			{
				get
				{
					// For the properties of the node to be evaluated
		           	return true;
				}
			}
		}
		
		public sealed partial class Outcome : ServiceStudio.Model.Nodes.AbstractTerminalNode, BridaNia.Model.Logic.Nodes.IDecisionOutcomeNode
        {
            /* IFlowNode */
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata,ServiceStudio.Model.AbstractMetadata>(() => this.Metadata, c => c); } }
            
			/// <summary>
			/// When TextResources is null, an empty enumerable is returned instead of null.
			/// </summary>
			IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources { get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); } }
			
			/// <summary>
			/// Creation is handed to ModelFactory.Create with this node as parent and null as the
			/// second argument.
			/// </summary>
			T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }
            
            /// <summary>
            /// Converts the V1 culture enum to a CultureInfo before forwarding to the node's own
            /// CreateOrUpdateTranslation.
            /// </summary>
            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
            	this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); 
            }
            
            /// <summary>
            /// Forwards directly to CreateOrUpdateTranslationBehavior, with no conversion of id or
            /// behavior.
            /// </summary>
            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
            	this.CreateOrUpdateTranslationBehavior(id, behavior);
            }
			
			/* IActionNode */
			IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.Connectors { get { return this.Links.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); } }
			/// <summary>
			/// Incoming links are filtered to those that expose the V1 IActionConnector type; other
			/// links are left out.
			/// </summary>
			IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.IncomingConnectors { get { return this.InLinks.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); } }
			
			/* IDecisionOutcome */
			BridaNia.Model.IConnector BridaNia.Model.Logic.Nodes.IDecisionOutcomeNode.Connector { get { return this.LinkOutcome; } set { this.LinkOutcome = this.TryCast<ServiceStudio.Model.Links.Named>(value, "Connector"); } }
		}	
	}
}
