/*
 * The ShowRecord widget keeps three style strings, references to a record type and a master
 * entity, a source record expression and a Rows collection of ShowRecordRow children. Its data
 * moves through several paths: binary undo serialization (Serialize and the IUndoDeserializer
 * constructor), XML attribute and child load/save, reference replacement and cleanup, merge from a
 * matched foreign widget, and static property descriptors built once in the static constructor.
 * Both the undo constructor and Serialize handle the fields in the same order: source record, the
 * three styles, type, master entity, rows. Constructors that create a new widget fill in default
 * styles under the write lock.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using ServiceStudio.Merge;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Expressions;
using MetaModel = BridaNia.MetaModel;
using ObjectKeys = BridaNia.ObjectKeys;

namespace ServiceStudio
{
	namespace Model
	{
		public static partial class WebWidgets
		{
			public sealed partial class ShowRecord : AbstractSingleRecordTable, ISingleRecordTable, IAbstractSingleRecordTable, IAbstractServerWebWidget, IShowRecord, IRecordCompositeWidget, IReferer, IObjectWithTypeDependentOnRecordDefinition, IWidgetWithDataSource
			{
				/// <summary>
				/// Delegates that read and write the backing fields directly, skipping the public
				/// property setters; the static constructor assigns them.
				/// </summary>
				private static readonly Func<ShowRecord, string> _styleGetter;
				private static readonly Func<ShowRecord, string> _defaultCaptionStyleGetter;
				private static readonly Func<ShowRecord, string> _defaultValueStyleGetter;
				private static readonly Func<ShowRecord, AbstractRecord> _typeGetter;
				private static readonly Func<ShowRecord, AbstractEntity> _masterEntityGetter;
				private static readonly Func<ShowRecord, ISSSequence<ShowRecordRow>> _rowsGetter;
				private static readonly Func<ShowRecord, AbstractExpression> _sourceRecordGetter;
				private static readonly Action<ShowRecord, string> _styleSetter;
				private static readonly Action<ShowRecord, string> _defaultCaptionStyleSetter;
				private static readonly Action<ShowRecord, string> _defaultValueStyleSetter;
				private static readonly Action<ShowRecord, AbstractRecord> _typeSetter;
				private static readonly Action<ShowRecord, AbstractEntity> _masterEntitySetter;
				private static readonly Action<ShowRecord, ISSSequence<ShowRecordRow>> _rowsSetter;
				private static readonly Action<ShowRecord, AbstractExpression> _sourceRecordSetter;
				/// <summary>
				/// Serializers key on these metadata objects through ShouldSerialize and
				/// ShouldSave, and merge keys on them through SkipProperty, so each property is
				/// handled or skipped by its metadata.
				/// </summary>
				public static readonly PropertyMetadata SourceRecordPropertyMetadata;
				public static readonly PropertyMetadata StylePropertyMetadata;
				public static readonly PropertyMetadata DefaultCaptionStylePropertyMetadata;
				public static readonly PropertyMetadata DefaultValueStylePropertyMetadata;
				public static readonly PropertyMetadata TypePropertyMetadata;
				public static readonly PropertyMetadata MasterEntityPropertyMetadata;
				/// <summary>
				/// InnerOnAfterCollectionUpdate compares against this instance to tell a Rows
				/// change from other collection changes.
				/// </summary>
				public static readonly CollectionMetadata RowsCollectionMetadata;
				public static readonly CollectionMetadata SourceRecordCollectionMetadata;
				/// <summary>
				/// These descriptors are built over the public property accessors, not the raw
				/// fields, so edits made through them go through the normal setters.
				/// </summary>
				public static readonly WidgetSourceRecordPropertyDescriptor<ShowRecord> SourceRecordPropertyDescriptor;
				public static readonly StylePropertyDescriptor<ShowRecord> StylePropertyDescriptor;
				public static readonly StylePropertyDescriptor<ShowRecord> DefaultCaptionStylePropertyDescriptor;
				public static readonly StylePropertyDescriptor<ShowRecord> DefaultValueStylePropertyDescriptor;
				public static readonly ModelObjectPropertyDescriptor<ShowRecord, AbstractRecord> TypePropertyDescriptor;
				public static readonly ModelObjectPropertyDescriptor<ShowRecord, AbstractEntity> MasterEntityPropertyDescriptor;
				/// <summary>
				/// Only null values are replaced, so a style that is already set keeps its value.
				/// The creating constructors call this inside the write lock; the key-only and undo
				/// constructors do not.
				/// </summary>
				void InitializeDefaultValues()
				{
					if (Style == null)
						Style = StyleDefaultValue;
					if (DefaultCaptionStyle == null)
						DefaultCaptionStyle = DefaultCaptionStyleDefaultValue;
					if (DefaultValueStyle == null)
						DefaultValueStyle = DefaultValueStyleDefaultValue;
				}

				/// <summary>
				/// Each parent-specific overload casts its parent to
				/// IParent&lt;AbstractTopLevelWidget&gt; and forwards to the main constructor, so
				/// all of them run the same initialization.
				/// </summary>
				public ShowRecord(Nodes.AbstractWebContentNode parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
				public ShowRecord(CustomPlaceholderWidget parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
				public ShowRecord(AbstractCell parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
				public ShowRecord(AbstractContainer parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
				public ShowRecord(IfBranch parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
				public ShowRecord(ListRecords parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
				public ShowRecord(Link parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
                public ShowRecord(EmailLink parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
                public ShowRecord(Placeholder parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
                public ShowRecord(PlaceholderArgument parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
				public ShowRecord(IParent<AbstractTopLevelWidget> parent, string name) : base(parent, name)
				{
					// Rows starts as an empty sequence before anything else runs, so code reached
					// from OnAfterInit never sees a null collection.
					_rows = Collections.EmptySequence<ShowRecordRow>();

					// Default initialization and OnAfterInit run under the write lock, and the
					// finally block releases the lock even if either of them throws.
					EnterWriteLock();
					try
					{
						InitializeDefaultValues();
						OnAfterInit();
					}
					finally
					{
						ExitWriteLock();
					}
				}

				/// <summary>
				/// The key-only constructor does not fill default styles and does not call
				/// OnAfterInit; it only gives Rows an empty sequence.
				/// </summary>
				private ShowRecord(ObjectKeys.ObjectKey key) : base(key)
				{
					_rows = Collections.EmptySequence<ShowRecordRow>();
				}

				/// <summary>
				/// Same as the public parent constructor, but with an explicit object key passed to
				/// the base class.
				/// </summary>
				[ModelAPIConstructor]
				internal ShowRecord(IParent<AbstractTopLevelWidget> parent, ObjectKeys.ObjectKey key, string name) : base(parent, key, name)
				{
					_rows = Collections.EmptySequence<ShowRecordRow>();

					EnterWriteLock();
					try
					{
						InitializeDefaultValues();
						OnAfterInit();
					}
					finally
					{
						ExitWriteLock();
					}
				}

				/// <summary>
				/// Restores the state for undo by reading the fields in exactly the order Serialize
				/// writes them; changing either order breaks the other.
				/// </summary>
				public ShowRecord(IUndoDeserializer reader)
					: base(reader)
				{
					_rows = Collections.EmptySequence<ShowRecordRow>();
					reader.Read(out _sourceRecord);
					reader.Read(out _style);
					reader.Read(out _defaultCaptionStyle);
					reader.Read(out _defaultValueStyle);
					reader.Read(out _type);
					reader.Read(out _masterEntity);
					reader.Read(out _rows);
					// A stored null Rows is replaced with an empty sequence, keeping the rule that
					// Rows is never null.
					if (_rows == null)
					{
						_rows = Collections.EmptySequence<ShowRecordRow>();
					}

				}

				/// <summary>
				/// Each field is written only when the writer accepts its metadata. Rows is written
				/// through its property rather than the field.
				/// </summary>
				public override void Serialize(IBinarySerializer writer)
				{
					base.Serialize(writer);
					if (writer.ShouldSerialize(SourceRecordPropertyMetadata))
						writer.Write(_sourceRecord);
					if (writer.ShouldSerialize(StylePropertyMetadata))
						writer.Write(_style);
					if (writer.ShouldSerialize(DefaultCaptionStylePropertyMetadata))
						writer.Write(_defaultCaptionStyle);
					if (writer.ShouldSerialize(DefaultValueStylePropertyMetadata))
						writer.Write(_defaultValueStyle);
					if (writer.ShouldSerialize(TypePropertyMetadata))
						writer.Write(_type);
					if (writer.ShouldSerialize(MasterEntityPropertyMetadata))
						writer.Write(_masterEntity);
					if (writer.ShouldSerialize(RowsCollectionMetadata))
						writer.Write(Rows);

				}

				/// <summary>
				/// The style strings go straight into the fields without the setters, and Type and
				/// MasterEntity are resolved as references. SourceRecord is read here only when it
				/// is stored as an attribute; the element form is handled in InnerLoadChildren.
				/// </summary>
				public override void LoadPropertyAttributes(IObjectAttributeReader loader)
				{
					base.LoadPropertyAttributes(loader);

					_style = loader.GetString(StylePropertyMetadata);
					_defaultCaptionStyle = loader.GetString(DefaultCaptionStylePropertyMetadata);
					_defaultValueStyle = loader.GetString(DefaultValueStylePropertyMetadata);

					_type = loader.LoadReference<AbstractRecord>(this, TypePropertyMetadata);
					_masterEntity = loader.LoadReference<AbstractEntity>(this, MasterEntityPropertyMetadata);

					if (!loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordPropertyMetadata))
					{
						// Parsing the attribute text into an expression is deferred through
						// ExecuteDuringLoadOrImport instead of being done inside the attribute
						// pass.
						ExecuteDuringLoadOrImport(() => SetSourceRecord(loader.GetString(SourceRecordPropertyMetadata)));
					}
				}

				/// <summary>
				/// Mirrors LoadPropertyAttributes: styles as attributes, Type and MasterEntity as
				/// references, and SourceRecord as an attribute only when it is not saved as an
				/// element.
				/// </summary>
				public override void SavePropertyAttributes(IXmlSerializer saver)
				{
					base.SavePropertyAttributes(saver);

					if (saver.ShouldSave(this, StylePropertyMetadata))
						saver.AddAttribute(StylePropertyMetadata, _style);
					if (saver.ShouldSave(this, DefaultCaptionStylePropertyMetadata))
						saver.AddAttribute(DefaultCaptionStylePropertyMetadata, _defaultCaptionStyle);
					if (saver.ShouldSave(this, DefaultValueStylePropertyMetadata))
						saver.AddAttribute(DefaultValueStylePropertyMetadata, _defaultValueStyle);

					if (saver.ShouldSave(this, TypePropertyMetadata))
						saver.SaveReference(this, TypePropertyMetadata, null, _type == null ? null : _type);
					if (saver.ShouldSave(this, MasterEntityPropertyMetadata))
						saver.SaveReference(this, MasterEntityPropertyMetadata, null, _masterEntity == null ? null : _masterEntity);
					if (!saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordPropertyMetadata) && saver.ShouldSave(this, SourceRecordPropertyMetadata))
						saver.AddAttribute(SourceRecordPropertyMetadata, _sourceRecord);

				}

				/// <summary>
				/// Loads the SourceRecord child only in element mode, into the collection index
				/// held by its descriptor, and then loads Rows if the loader accepts that
				/// collection.
				/// </summary>
				protected override void InnerLoadChildren(IXmlDeserializer loader)
				{
					base.InnerLoadChildren(loader);
					if (loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordPropertyMetadata))
						loader.LoadChildren(this, SourceRecordPropertyDescriptor.CollectionIndex);
					if (loader.ShouldLoad(RowsCollectionMetadata))
						loader.LoadChildren(this, CollectionIndex.Rows);

				}

				/// <summary>
				/// Mirrors InnerLoadChildren. SourceRecord is written as a child only in element
				/// mode and only if the saver accepts it, then Rows is written with its count.
				/// </summary>
				public override void SaveChildren(IXmlSerializer saver)
				{
					base.SaveChildren(saver);
					if (saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordPropertyMetadata) && saver.ShouldSave(this, SourceRecordPropertyMetadata))
						saver.SaveChild(SourceRecordPropertyMetadata, SourceRecordPropertyDescriptor.CollectionIndex, SourceRecord);
					if (saver.ShouldSave(this, RowsCollectionMetadata))
						saver.SaveChildren(this, RowsCollectionMetadata, Rows, Rows.Count);

				}

				/// <summary>
				/// When the replaced object is the current Type or MasterEntity, the new object is
				/// stored through the setter with ReferenceReplaced. The `as` cast means a
				/// replacement of the wrong kind stores null.
				/// </summary>
				public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
				{
					base.ReplaceReferences(previousObject, newObject);
					// The null check keeps a null previousObject from matching an unset field.
					if (_type != null && previousObject == _type)
					{
						var newType = newObject as AbstractRecord;
						SetType(newType, SetReason.ReferenceReplaced);
					}
					if (_masterEntity != null && previousObject == _masterEntity)
					{
						var newMasterEntity = newObject as AbstractEntity;
						SetMasterEntity(newMasterEntity, SetReason.ReferenceReplaced);
					}
				}

				/// <summary>
				/// Calls MustBeFalse on the owner's TrackChanges before clearing any field, then
				/// drops a matching Type or MasterEntity by writing the field directly, with no
				/// setter and no change event.
				/// </summary>
				public override void CleanupReferences(AbstractObject previousObject)
				{
					base.CleanupReferences(previousObject);
					OwnerESpace.TrackChanges.MustBeFalse();
					if (_type != null && previousObject == _type)
						_type = null;
					if (_masterEntity != null && previousObject == _masterEntity)
						_masterEntity = null;
				}

				/// <summary>
				/// Lazily yields the base references first, then Type and then MasterEntity,
				/// skipping whichever is null.
				/// </summary>
				public override IEnumerable<AbstractObject> ReferedObjects
				{
					get
					{
						foreach (var ret in base.ReferedObjects)
							yield return ret;
						if (_type != null)
							yield return _type;
						if (_masterEntity != null)
							yield return _masterEntity;
					}
				}

                        
        [DebuggerNonUserCode] // for debugging with less steps
        public sealed override void Accept(WidgetVisitor visitor) => visitor.Visit(this);
        
        /// <summary>
        /// Double dispatch: the visitor's OnEnter and OnExit overloads for ShowRecord are chosen
        /// here at compile time.
        /// </summary>
        protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) => visitor.OnEnter(this);
        protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) => visitor.OnExit(this);
        
        [DebuggerNonUserCode] // for debugging with less steps
        public sealed override string[] CssClasses { [DebuggerNonUserCode] /* for debugging with less steps */get => Style.SafeSplit(' '); }

   /// <summary>
   /// Raises the widget collection notification only for Rows; other collection changes stop at the
   /// base handling.
   /// </summary>
   protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (collection == RowsCollectionMetadata)
                    this.OnWidgetCollectionUpdated(reason);
            }


                // In this section are stored calls to to all PropertyUpdate events due to having a merged batch

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // After a merged batch, raises one property update for each listed property that the
            // batch reported as set, in a fixed order.
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(SourceRecordPropertyMetadata))
                OnPropertyUpdate(SourceRecordPropertyMetadata);
            if (wasSet(StylePropertyMetadata))
                OnPropertyUpdate(StylePropertyMetadata);
            if (wasSet(DefaultCaptionStylePropertyMetadata))
                OnPropertyUpdate(DefaultCaptionStylePropertyMetadata);
            if (wasSet(DefaultValueStylePropertyMetadata))
                OnPropertyUpdate(DefaultValueStylePropertyMetadata);
            if (wasSet(TypePropertyMetadata))
                OnPropertyUpdate(TypePropertyMetadata);
            if (wasSet(MasterEntityPropertyMetadata))
                OnPropertyUpdate(MasterEntityPropertyMetadata);
        }

        /// <summary>
        /// For each property, the merge either records it in skippedProperties or copies the
        /// foreign widget's value through a setter with SetReason.Merge. Reference properties are
        /// first mapped from the foreign tree to the local tree.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // Match.ForeignObject must be a ShowRecord; any other type makes this cast throw.
            var foreignShowRecord = (ShowRecord)Match.ForeignObject;
            if (MergeExtensions.SkipProperty(Match, StylePropertyMetadata))
                skippedProperties.Add(StylePropertyMetadata);
            else
                SetStyle(foreignShowRecord.Style, SetReason.Merge);
            if (MergeExtensions.SkipProperty(Match, DefaultCaptionStylePropertyMetadata))
                skippedProperties.Add(DefaultCaptionStylePropertyMetadata);
            else
                SetDefaultCaptionStyle(foreignShowRecord.DefaultCaptionStyle, SetReason.Merge);
            if (MergeExtensions.SkipProperty(Match, DefaultValueStylePropertyMetadata))
                skippedProperties.Add(DefaultValueStylePropertyMetadata);
            else
                SetDefaultValueStyle(foreignShowRecord.DefaultValueStyle, SetReason.Merge);
            if (MergeExtensions.SkipProperty(Match, TypePropertyMetadata))
                skippedProperties.Add(TypePropertyMetadata);
            else
            {
                var foreignType = foreignShowRecord.Type;
                // A foreign type maps to its local match. For example, if foreign record R maps to
                // local R' and R' is a zombie, Type becomes null instead of pointing at the
                // zombie.
                var localType = foreignType == null ? null : (AbstractRecord)MatchTree.ForeignToLocal(foreignType);
                if (localType != null && localType.IsZombie)
                    localType = null;
                SetType(localType, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, MasterEntityPropertyMetadata))
                skippedProperties.Add(MasterEntityPropertyMetadata);
            else
            {
                // Same mapping and zombie rule as Type, applied to the master entity.
                var foreignMasterEntity = foreignShowRecord.MasterEntity;
                var localMasterEntity = foreignMasterEntity == null ? null : (AbstractEntity)MatchTree.ForeignToLocal(foreignMasterEntity);
                if (localMasterEntity != null && localMasterEntity.IsZombie)
                    localMasterEntity = null;
                SetMasterEntity(localMasterEntity, SetReason.Merge);
            }
        }


                // In this section are stored the needed static fields,getters and setters used in Property and Collection Descriptors
                static ShowRecord()
                {
                    // Field-level accessors are created first, before the metadata and descriptors
                    // further down.
                    _styleGetter = (ShowRecord obj) => obj._style;
                    _styleSetter = (ShowRecord obj, string val) => {obj._style = val;};
                    _defaultCaptionStyleGetter = (ShowRecord obj) => obj._defaultCaptionStyle;
                    _defaultCaptionStyleSetter = (ShowRecord obj, string val) => {obj._defaultCaptionStyle = val;};
                    _defaultValueStyleGetter = (ShowRecord obj) => obj._defaultValueStyle;
                    _defaultValueStyleSetter = (ShowRecord obj, string val) => {obj._defaultValueStyle = val;};
                    _typeGetter = (ShowRecord obj) => obj._type;
                    _typeSetter = (ShowRecord obj, AbstractRecord val) => {obj._type = val;};
                    _masterEntityGetter = (ShowRecord obj) => obj._masterEntity;
                    _masterEntitySetter = (ShowRecord obj, AbstractEntity val) => {obj._masterEntity = val;};

                    // The second argument differs from the property name for the caption and value
                    // styles and is empty for Type and MasterEntity. The fourth argument holds
                    // quoted text for the three styles and is empty for the other properties.
                    SourceRecordPropertyMetadata = new PropertyMetadata("SourceRecord", "SourceRecord", false, string.Empty, true, false, false, false, false, true, true, false, false, false, false, false, false, false, null);
                    StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, "\"ShowRecord\"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                    DefaultCaptionStylePropertyMetadata = new PropertyMetadata("DefaultCaptionStyle", "CaptionStyle", false, "\"ShowRecord_Caption\"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                    DefaultValueStylePropertyMetadata = new PropertyMetadata("DefaultValueStyle", "ValueStyle", false, "\"ShowRecord_Value\"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                    TypePropertyMetadata = new PropertyMetadata("Type", "", false, string.Empty, true, true, true, true, true, false, true, false, false, false, false, false, true, false, null);
                    MasterEntityPropertyMetadata = new PropertyMetadata("MasterEntity", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, true, false, null);


                    _rowsGetter = (ShowRecord obj) => obj._rows;
                    _rowsSetter = (ShowRecord obj, ISSSequence<ShowRecordRow> val) => {obj._rows = val;};
                    // Rows metadata uses CollectionIndex.Rows and ShowRecordRow.Kind as the item
                    // kind; InnerLoadChildren and SaveChildren rely on this index and name.
                    RowsCollectionMetadata = new CollectionMetadata(
                        CollectionIndex.Rows,
                        "Rows",
                        false,
                        // Due to possibly multiple implementations, we let collection be serialized and deserialized to ensure correct implementations.
                        false,
                        true,
                        false,
                        false,
                        false,
                        false,
                        null,
                        "All",
                        false,
                        typeof(ShowRecordRow.Kind),
                        false,
                        false,
                        false,
                        false,
                        false,
                        false,
                        false,
                        false);

                    // Backing-field accessors for SourceRecord, which is handled as a single-child
                    // collection rather than a plain attribute.
                    _sourceRecordGetter = (ShowRecord obj) => obj._sourceRecord;
                    _sourceRecordSetter = (ShowRecord obj, AbstractExpression val) => {obj._sourceRecord = val;};
                    // The SourceRecord collection is registered under
                    // CollectionIndex.SourceRecord, the same index the descriptor passes to
                    // InnerLoadChildren.
                    SourceRecordCollectionMetadata = new CollectionMetadata(
                        CollectionIndex.SourceRecord,
                        "SourceRecord",
                        false,
                        // Due to possibly multiple implementations, we let collection be serialized and deserialized to ensure correct implementations.
                        false,
                        false,
                        true,
                        false,
                        false,
                        false,
                        null,
                        null,
                        false,
                        typeof(AbstractExpressionKind),
                        false,
                        false,
                        true,
                        true,
                        false,
                        false,
                        false,
                        false);

                    // Unlike the field delegates above, these locals go through the public
                    // properties, so descriptor writes run the normal setter logic. SourceRecord
                    // gets only a getter here.
                    Func<ShowRecord,AbstractExpression> SourceRecordGetter = (ShowRecord obj) => obj.SourceRecord;
                    Func<ShowRecord,string> StyleGetter = (ShowRecord obj) => obj.Style;
                    Action<ShowRecord,string> StyleSetter = (ShowRecord obj, string val) => {obj.Style = val;};
                    Func<ShowRecord,string> DefaultCaptionStyleGetter = (ShowRecord obj) => obj.DefaultCaptionStyle;
                    Action<ShowRecord,string> DefaultCaptionStyleSetter = (ShowRecord obj, string val) => {obj.DefaultCaptionStyle = val;};
                    Func<ShowRecord,string> DefaultValueStyleGetter = (ShowRecord obj) => obj.DefaultValueStyle;
                    Action<ShowRecord,string> DefaultValueStyleSetter = (ShowRecord obj, string val) => {obj.DefaultValueStyle = val;};
                    Func<ShowRecord,AbstractRecord> TypeGetter = (ShowRecord obj) => obj.Type;
                    Action<ShowRecord,AbstractRecord> TypeSetter = (ShowRecord obj, AbstractRecord val) => {obj.Type = val;};
                    Func<ShowRecord,AbstractEntity> MasterEntityGetter = (ShowRecord obj) => obj.MasterEntity;
                    Action<ShowRecord,AbstractEntity> MasterEntitySetter = (ShowRecord obj, AbstractEntity val) => {obj.MasterEntity = val;};

                    // The SourceRecord descriptor has a getter but null in the setter slot, and
                    // its default callback returns null.
                    SourceRecordPropertyDescriptor = new WidgetSourceRecordPropertyDescriptor<ShowRecord>(
                        new PropertyDescriptorInfo(MetaModel.Enumerations.PropertyType.Expression, "SourceRecord", "Source Record", null, null, false, false, false, true, true, false, false, obj => null, null),
                        metadataGetter: (ShowRecord o) => SourceRecordPropertyMetadata,
                        SourceRecordGetter,
                        null,
                        null,
                        CollectionIndex.SourceRecord,
                        SourceRecordPropertyMetadata
                );
                    // The default callback returns each instance's StyleDefaultValue, so the
                    // default is computed from the widget rather than fixed in the descriptor.
                    StylePropertyDescriptor = new StylePropertyDescriptor<ShowRecord>(
                        new PropertyDescriptorInfo(MetaModel.Enumerations.PropertyType.ClassExpression, "Style", "Style Classes", null, null, false, false, false, true, true, true, false, obj => ((ShowRecord)obj).StyleDefaultValue, null),
                        metadataGetter: (ShowRecord o) => StylePropertyMetadata,
                        StyleGetter,
                        StyleSetter);
                    DefaultCaptionStylePropertyDescriptor = new StylePropertyDescriptor<ShowRecord>(
                        new PropertyDescriptorInfo(MetaModel.Enumerations.PropertyType.ClassExpression, "DefaultCaptionStyle", "Label Style", null, null, false, false, false, true, true, true, false, obj => ((ShowRecord)obj).DefaultCaptionStyleDefaultValue, null),
                        metadataGetter: (ShowRecord o) => DefaultCaptionStylePropertyMetadata,
                        DefaultCaptionStyleGetter,
                        DefaultCaptionStyleSetter);
                    DefaultValueStylePropertyDescriptor = new StylePropertyDescriptor<ShowRecord>(
                        new PropertyDescriptorInfo(MetaModel.Enumerations.PropertyType.ClassExpression, "DefaultValueStyle", "Value Style", null, null, false, false, false, true, true, true, false, obj => ((ShowRecord)obj).DefaultValueStyleDefaultValue, null),
                        metadataGetter: (ShowRecord o) => DefaultValueStylePropertyMetadata,
                        DefaultValueStyleGetter,
                        DefaultValueStyleSetter);
                    // Type and MasterEntity descriptors both use
                    // PropertyType.AbstractRecordReference and have a null default.
                    TypePropertyDescriptor = new ModelObjectPropertyDescriptor<ShowRecord,AbstractRecord>(
                        new PropertyDescriptorInfo(MetaModel.Enumerations.PropertyType.AbstractRecordReference, "Type", "Type", null, null, false, false, true, false, false, true, false, obj => null, null),
                        metadataGetter: (ShowRecord o) => TypePropertyMetadata,
                        TypeGetter,
                        TypeSetter);
                    MasterEntityPropertyDescriptor = new ModelObjectPropertyDescriptor<ShowRecord,AbstractEntity>(
                        new PropertyDescriptorInfo(MetaModel.Enumerations.PropertyType.AbstractRecordReference, "MasterEntity", "MasterEntity", null, null, false, false, true, false, false, true, false, obj => null, null),
                        metadataGetter: (ShowRecord o) => MasterEntityPropertyMetadata,
                        MasterEntityGetter,
                        MasterEntitySetter);
                }
			}
        }
    }
}
