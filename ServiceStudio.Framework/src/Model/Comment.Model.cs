/*
 * Defines the model object for a comment widget. The widget holds text, a reminder flag, a design
 * mode, and who created, last modified and last merged it, with the matching dates. A static
 * constructor builds the metadata and descriptors for these properties once. Binary undo
 * serialization, XML attribute loading and saving, and merging all use that metadata, so they go
 * through the same eight fields in the same order. Constructors that take a parent fill in
 * defaults under a write lock. Merge, refresh and verify overrides call the base class first and
 * then handle the comment's own properties.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;
using System.Diagnostics;
using System.Collections.Generic;
using System;
using static ServiceStudio.Verify.VerifyMessageId;
using ServiceStudio.Verify;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using global::ServiceStudio.DragDrop;
using ServiceStudio;




namespace ServiceStudio.Model
{   
    public static partial class TutorialWidgets
    {
        
        public sealed partial class Comment: AbstractTopLevelWidget, ICommentWidget, IWidgetWithEditableText, IExpandableWidget
        {
            /// <summary>
            /// Delegates that read and write the backing fields directly, without going through the
            /// public properties. They are built once in the static constructor.
            /// </summary>
            private static readonly Func<Comment, string> _textGetter;
            private static readonly Func<Comment, bool> _isReminderGetter;
            private static readonly Func<Comment, DesignMode> _designModeGetter;
            private static readonly Func<Comment, string> _createdByGetter;
            private static readonly Func<Comment, string> _lastModifiedByGetter;
            private static readonly Func<Comment, DateTime> _lastModifiedDateGetter;
            private static readonly Func<Comment, string> _lastMergedByGetter;
            private static readonly Func<Comment, DateTime> _lastMergedDateGetter;
            private static readonly Action<Comment, string> _textSetter;
            private static readonly Action<Comment, bool> _isReminderSetter;
            private static readonly Action<Comment, DesignMode> _designModeSetter;
            private static readonly Action<Comment, string> _createdBySetter;
            private static readonly Action<Comment, string> _lastModifiedBySetter;
            private static readonly Action<Comment, DateTime> _lastModifiedDateSetter;
            private static readonly Action<Comment, string> _lastMergedBySetter;
            private static readonly Action<Comment, DateTime> _lastMergedDateSetter;
            /// <summary>
            /// Lazily built lists shared by every instance. The specific list holds this class's
            /// descriptors, and the combined list is the one returned by PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;

            /// <summary>
            /// Runs once per type, before any instance or static member is used. It first builds
            /// the field-level delegates, then the metadata, then the property-level delegates and
            /// descriptors. Each descriptor refers to its metadata through a lambda, so the
            /// metadata must exist before a descriptor is queried.
            /// </summary>
            static Comment() {
                _textGetter = obj => obj._text;
                _textSetter = (obj, val) => obj._text = val;
                _isReminderGetter = obj => obj._isReminder;
                _isReminderSetter = (obj, val) => obj._isReminder = val;
                _designModeGetter = obj => obj._designMode;
                _designModeSetter = (obj, val) => obj._designMode = val;
                _createdByGetter = obj => obj._createdBy;
                _createdBySetter = (obj, val) => obj._createdBy = val;
                _lastModifiedByGetter = obj => obj._lastModifiedBy;
                _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
                _lastModifiedDateGetter = obj => obj._lastModifiedDate;
                _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
                _lastMergedByGetter = obj => obj._lastMergedBy;
                _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
                _lastMergedDateGetter = obj => obj._lastMergedDate;
                _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

                // Each metadata object carries the persisted name and flags that serializers and
                // merge use to decide whether a property is written, saved or skipped. The text
                // metadata is the only one given a non-empty default literal.
                TextPropertyMetadata = new PropertyMetadata("Text", null, false, "\"Write your comment here\"", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
                IsReminderPropertyMetadata = new PropertyMetadata("IsReminder", null, false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
                DesignModePropertyMetadata = new PropertyMetadata("DesignMode", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
                CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

                // Unlike the field delegates above, these go through the public properties, so
                // reads and writes made through a descriptor get whatever logic the property
                // accessors run.
                Func<Comment, string> textGetter = obj => obj.Text;
                Action<Comment, string> textSetter = (obj, val) => obj.Text = val;
                Func<Comment, bool> isReminderGetter = obj => obj.IsReminder;
                Action<Comment, bool> isReminderSetter = (obj, val) => obj.IsReminder = val;
                Func<Comment, DesignMode> designModeGetter = obj => obj.DesignMode;
                Action<Comment, DesignMode> designModeSetter = (obj, val) => obj.DesignMode = val;
                Func<Comment, string> createdByGetter = obj => obj.CreatedBy;
                Action<Comment, string> createdBySetter = (obj, val) => obj.CreatedBy = val;
                Func<Comment, string> lastModifiedByGetter = obj => obj.LastModifiedBy;
                Action<Comment, string> lastModifiedBySetter = (obj, val) => obj.LastModifiedBy = val;
                Func<Comment, DateTime> lastModifiedDateGetter = obj => obj.LastModifiedDate;
                Action<Comment, DateTime> lastModifiedDateSetter = (obj, val) => obj.LastModifiedDate = val;
                Func<Comment, string> lastMergedByGetter = obj => obj.LastMergedBy;
                Action<Comment, string> lastMergedBySetter = (obj, val) => obj.LastMergedBy = val;
                Func<Comment, DateTime> lastMergedDateGetter = obj => obj.LastMergedDate;
                Action<Comment, DateTime> lastMergedDateSetter = (obj, val) => obj.LastMergedDate = val;

                // Descriptors pair a property with its metadata and accessors. Text and DesignMode
                // take their default from instance members, while the audit strings default to
                // null and the dates to default(DateTime).
                TextPropertyDescriptor = new StringPropertyDescriptor<Comment>(
                    new PropertyDescriptorInfo(PropertyType.Text, "Text", "Text", null, null, false, false, false, true, false, true, false, obj => ((Comment) obj).TextDefaultValue, null),
                    o => TextPropertyMetadata, textGetter, textSetter, false);
                IsReminderPropertyDescriptor = new BooleanPropertyDescriptor<Comment>(
                    new PropertyDescriptorInfo(PropertyType.IsReminder, "IsReminder", "Is Reminder", null, null, false, false, false, true, true, false, false, obj => false, null),
                    o => IsReminderPropertyMetadata, isReminderGetter, isReminderSetter);
                DesignModePropertyDescriptor = new EnumPropertyDescriptor<Comment, DesignMode>(
                    new PropertyDescriptorInfo(PropertyType.DesignMode, "DesignMode", "Design Mode", null, null, false, false, false, false, false, false, false, obj => ((Comment) obj).DesignModeDefaultValue, null),
                    o => DesignModePropertyMetadata, designModeGetter, designModeSetter);
                CreatedByPropertyDescriptor = new StringPropertyDescriptor<Comment>(
                    new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => CreatedByPropertyMetadata, createdByGetter, createdBySetter, false);
                LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<Comment>(
                    new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => LastModifiedByPropertyMetadata, lastModifiedByGetter, lastModifiedBySetter, false);
                LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<Comment>(
                    new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                    o => LastModifiedDatePropertyMetadata, lastModifiedDateGetter, lastModifiedDateSetter);
                LastMergedByPropertyDescriptor = new StringPropertyDescriptor<Comment>(
                    new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => LastMergedByPropertyMetadata, lastMergedByGetter, lastMergedBySetter, false);
                LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<Comment>(
                    new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                    o => LastMergedDatePropertyMetadata, lastMergedDateGetter, lastMergedDateSetter);
            }
            
            /// <summary>
            /// Fills only unset values, so a value already present is kept. DesignMode is treated
            /// as unset when its numeric value is 0, which is the default for any enum field that
            /// was never assigned.
            /// </summary>
            private void InitializeDefaultValues() {
                if (Text == null) {
                    Text = TextDefaultValue;
                }
                if (DesignMode == 0) {
                    DesignMode = DesignModeDefaultValue;
                }
            }
            

            /// <summary>
            /// Each typed-parent overload only casts its argument and delegates to the IParent
            /// constructor, so every new comment gets the same defaults and init hook whatever
            /// container it is placed in.
            /// </summary>
            public Comment(ScriptNodes.Task parent) : this((IParent<AbstractTopLevelWidget>) parent) {}

            public Comment(IfBranch parent) : this((IParent<AbstractTopLevelWidget>) parent) {}

            public Comment(SubTask parent) : this((IParent<AbstractTopLevelWidget>) parent) {}

            public Comment(ListItem parent) : this((IParent<AbstractTopLevelWidget>) parent) {}

            public Comment(AbstractContainer parent) : this((IParent<AbstractTopLevelWidget>) parent) {}

            /// <summary>
            /// Defaults are set and OnAfterInit runs while the write lock is held. The finally
            /// block releases the lock even if either step throws.
            /// </summary>
            public Comment(IParent<AbstractTopLevelWidget> parent) : base(parent) {
                EnterWriteLock(); 
                try {
                    InitializeDefaultValues();
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Passes only the key to the base class. Unlike the parent constructors, it neither
            /// applies defaults nor calls OnAfterInit.
            /// </summary>
            private Comment(ObjectKey key) : base(key) {
            }



            /// <summary>
            /// Used when the caller supplies both the parent and a specific ObjectKey. It
            /// initializes the same way as the public parent constructor.
            /// </summary>
            [ModelAPIConstructor]
            internal Comment(IParent<AbstractTopLevelWidget> parent, ObjectKey key) : base(parent, key) {
                EnterWriteLock(); 
                try {
                    InitializeDefaultValues();
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            

            /// <summary>
            /// Restores state from the undo stream in the fixed order Text, IsReminder, DesignMode,
            /// CreatedBy, LastModifiedBy, LastModifiedDate, LastMergedBy, LastMergedDate. This
            /// order matches the one Serialize writes in, and reordering either side would put
            /// values into the wrong fields. No defaults are applied here, so the stored values
            /// stand as read.
            /// </summary>
            public Comment(IUndoDeserializer reader): base(reader) {

                reader.Read(out this._text);

                reader.Read(out this._isReminder);

                reader.Read<DesignMode>(out this._designMode);

                reader.Read(out this._createdBy);

                reader.Read(out this._lastModifiedBy);

                reader.Read(out this._lastModifiedDate);

                reader.Read(out this._lastMergedBy);

                reader.Read(out this._lastMergedDate);

            }


            /// <summary>
            /// Writes the base state first, then each field in the same order the deserializing
            /// constructor reads them. The writer's ShouldSerialize decision for each property's
            /// metadata controls whether that field is written.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);

                if(writer.ShouldSerialize(TextPropertyMetadata)) {
                    writer.Write(this._text);
                }
                if(writer.ShouldSerialize(IsReminderPropertyMetadata)) {
                    writer.Write(this._isReminder);
                }
                if(writer.ShouldSerialize(DesignModePropertyMetadata)) {
                    writer.Write(this._designMode);
                }
                if(writer.ShouldSerialize(CreatedByPropertyMetadata)) {
                    writer.Write(this._createdBy);
                }
                if(writer.ShouldSerialize(LastModifiedByPropertyMetadata)) {
                    writer.Write(this._lastModifiedBy);
                }
                if(writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) {
                    writer.Write(this._lastModifiedDate);
                }
                if(writer.ShouldSerialize(LastMergedByPropertyMetadata)) {
                    writer.Write(this._lastMergedBy);
                }
                if(writer.ShouldSerialize(LastMergedDatePropertyMetadata)) {
                    writer.Write(this._lastMergedDate);
                }
            }
            
            /// <summary>
            /// Assigns the backing fields directly rather than the properties, so loading does not
            /// go through property setters. Every field is overwritten with whatever the loader
            /// returns for its metadata.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);

                _text = loader.GetString(TextPropertyMetadata);

                _isReminder = loader.GetBoolean(IsReminderPropertyMetadata);

                _designMode = loader.GetEnum<DesignMode>(DesignModePropertyMetadata);

                _createdBy = loader.GetString(CreatedByPropertyMetadata);

                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);

                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);

                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);

                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);

            }

            /// <summary>
            /// Adds an XML attribute for a field only when the saver's ShouldSave accepts this
            /// object and that metadata. The attribute is keyed by the same metadata that
            /// LoadPropertyAttributes reads from, so saving and loading stay symmetric.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, TextPropertyMetadata)) {
                    saver.AddAttribute(TextPropertyMetadata, _text);
                }

                if (saver.ShouldSave(this, IsReminderPropertyMetadata)) {
                    saver.AddAttribute(IsReminderPropertyMetadata, _isReminder);
                }

                if (saver.ShouldSave(this, DesignModePropertyMetadata)) {
                    saver.AddAttribute(DesignModePropertyMetadata, _designMode);
                }

                if (saver.ShouldSave(this, CreatedByPropertyMetadata)) {
                    saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
                }

                if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) {
                    saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
                }

                if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) {
                    saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
                }

                if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) {
                    saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
                }

                if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) {
                    saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
                }

            }

            
            /// <summary>
            /// Double dispatch: calling Visit with the concrete type makes the visitor pick its
            /// Comment overload. It is sealed so further subclasses cannot redirect it.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor) { 
                visitor.Visit(this); 
            }

            /// <summary>
            /// Hooks for recursive visitors. The result of OnEnter is returned to the base
            /// traversal, which decides how to continue.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) { 
                return visitor.OnEnter(this); 
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) { 
                visitor.OnExit(this); 
            }
            
            /// <summary>
            /// After a merge, raises a property-update notification for each property that the
            /// wasSet callback reports as changed. Base properties are handled first, then this
            /// class's eight in declaration order.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if(wasSet(TextPropertyMetadata)) {
                    OnPropertyUpdate(TextPropertyMetadata);
                }
                if(wasSet(IsReminderPropertyMetadata)) {
                    OnPropertyUpdate(IsReminderPropertyMetadata);
                }
                if(wasSet(DesignModePropertyMetadata)) {
                    OnPropertyUpdate(DesignModePropertyMetadata);
                }
                if(wasSet(CreatedByPropertyMetadata)) {
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                if(wasSet(LastModifiedByPropertyMetadata)) {
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                if(wasSet(LastModifiedDatePropertyMetadata)) {
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                if(wasSet(LastMergedByPropertyMetadata)) {
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                if(wasSet(LastMergedDatePropertyMetadata)) {
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
            }

            /// <summary>
            /// Copies each property from the matched foreign Comment unless Match says to skip it.
            /// Skipped metadata goes into the caller's set, while copied values go through the Set
            /// methods with SetReason.Merge. The cast expects the match's foreign object to be a
            /// Comment and throws InvalidCastException otherwise.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                var foreignObject = (Comment) Match.ForeignObject;

                if (Match.SkipProperty(TextPropertyMetadata)) {
                    skippedProperties.Add(TextPropertyMetadata);
                } else {
                    this.SetText(foreignObject.Text, SetReason.Merge);
                }
                if (Match.SkipProperty(IsReminderPropertyMetadata)) {
                    skippedProperties.Add(IsReminderPropertyMetadata);
                } else {
                    this.SetIsReminder(foreignObject.IsReminder, SetReason.Merge);
                }
                if (Match.SkipProperty(DesignModePropertyMetadata)) {
                    skippedProperties.Add(DesignModePropertyMetadata);
                } else {
                    this.SetDesignMode(foreignObject.DesignMode, SetReason.Merge);
                }
                if (Match.SkipProperty(CreatedByPropertyMetadata)) {
                    skippedProperties.Add(CreatedByPropertyMetadata);
                } else {
                    this.SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                } else {
                    this.SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                } else {
                    this.SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
                }
                if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                } else {
                    this.SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                } else {
                    this.SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
                }
            }

            /// <summary>
            /// Gives the comment its own scope entry and scope cache types, and the entry is built
            /// with the given parent and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new CommentScopeEntry(parent, context, this);
            }
            
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new CommentScopeCache(this);
            }

            /// <summary>
            /// Only a change to Text or DesignMode bumps the preview generation, for this object
            /// and for the objects that refer to it. Changes to IsReminder or the audit fields
            /// leave previews as they are.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(TextPropertyMetadata) || wasSet(DesignModePropertyMetadata)) {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            /// <summary>
            /// Built on first access and then reused by every instance. The order here is the base
            /// order that PropertyCollection passes to CustomizePropertiesOrder.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (specificProperties == null) {
                        specificProperties =  new List<IPropertyDescriptor> {
                            TextPropertyDescriptor, 
                            IsReminderPropertyDescriptor, 
                            DesignModePropertyDescriptor, 
                            CreatedByPropertyDescriptor, 
                            LastModifiedByPropertyDescriptor, 
                            LastModifiedDatePropertyDescriptor, 
                            LastMergedByPropertyDescriptor, 
                            LastMergedDatePropertyDescriptor
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Locking on the type object serializes construction of the shared lists across
            /// threads, and SpecificPropertyCollection is first reached from inside this lock. The
            /// inherited list starts empty, so the combined list holds only this class's
            /// descriptors, reordered once by CustomizePropertiesOrder and then returned unchanged
            /// on later calls.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection { 
                get {   
                    lock (typeof(Comment)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<IPropertyDescriptor>();
                            
                        }
                        if (propertyCollection == null) { 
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
            /// Adds a reminder message, with the text as its argument, only when the flag is set
            /// and the text is non-empty as judged by StringUtils.IsEmpty. For example, IsReminder
            /// true with Text "check totals" yields one message, while IsReminder true with empty
            /// text yields none.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage) {
                base.InnerVerify(addMessage);
                if(IsReminder && !StringUtils.IsEmpty(Text)) {
                    addMessage(new VerifyMessage(this, Reminder, this.Text));
                }
            }
        }
    }
}
