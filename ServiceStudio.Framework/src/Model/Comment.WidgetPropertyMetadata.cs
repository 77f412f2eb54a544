/*
 * Describes the Comment widget's eight properties (the text, the reminder flag, the design mode,
 * and the author and date fields for creation, modification and merging) and wires each one into
 * every persistence and change path the widget takes part in. Constructors that take a parent fill
 * in missing defaults while holding the write lock. The undo deserializer constructor reads the
 * fields back in the same order that Serialize writes them, and LoadPropertyAttributes and
 * SavePropertyAttributes do the same job for attribute-based loading and saving. During a merge,
 * each property is either copied from the matched foreign Comment or recorded as skipped, and
 * CallEventsForMergedProperties raises an update for every property the merge set. Visitor and
 * scope hooks route each Comment to its comment-specific overloads and scope types.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
    public sealed partial class Comment : AbstractTopLevelWidget, ICommentWidget, IComment
    {
        /// <summary>
        /// Holds one list of property descriptors that every Comment instance shares. It stays null
        /// until SpecificPropertyCollection is first read, which builds it; every later read
        /// returns that same list.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Casts this to IComment so the compiler picks the visitor's comment overload of OnEnter.
        /// The VisitorResult it returns goes straight back to the recursive traversal that called
        /// this method.
        /// </summary>
        protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
        {
            return visitor.OnEnter((IComment)this);
        }

        /// <summary>
        /// Mirrors CallOnEnterOfVisitor, using the same IComment cast so the visitor's
        /// comment-specific OnExit runs when the traversal leaves this widget.
        /// </summary>
        protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
        {
            visitor.OnExit((IComment)this);
        }

        #region Properties

        #region Text

        /// <summary>
        /// Metadata information for the Text property
        /// </summary>
        public static readonly PropertyMetadata TextPropertyMetadata = new PropertyMetadata("Text", "Text", false, "\"Write your comment here\"", true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Descriptor for the Text property
        /// </summary>
        public static readonly StringPropertyDescriptor<Comment> TextPropertyDescriptor = new StringPropertyDescriptor<Comment>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Text", "Text", null, null, false, false, false, true, false, true, false, obj => ((Comment)obj).TextDefaultValue, null), o => TextPropertyMetadata, obj => obj.Text, (obj, val) => obj.Text = val, false);

        /// <summary>
        /// Metadata information for the IsReminder property
        /// </summary>
        public static readonly PropertyMetadata IsReminderPropertyMetadata = new PropertyMetadata("IsReminder", "IsReminder", false, "", true, false, false, false, true, false, true, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Descriptor for the IsReminder property
        /// </summary>
        public static readonly BooleanPropertyDescriptor<Comment> IsReminderPropertyDescriptor = new BooleanPropertyDescriptor<Comment>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IsReminder", "Is Reminder", null, null, false, false, false, true, true, false, false, obj => false, null), o => IsReminderPropertyMetadata, obj => obj.IsReminder, (obj, val) => obj.IsReminder = val);

        /// <summary>
        /// Metadata information for the DesignMode property
        /// </summary>
        public static readonly PropertyMetadata DesignModePropertyMetadata = new PropertyMetadata("DesignMode", "", false, "", false, false, false, false, true, false, false, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Descriptor for the DesignMode property
        /// </summary>
        public static readonly EnumPropertyDescriptor<Comment, BridaNia.Model.Implementation.Enumerations.DesignMode> DesignModePropertyDescriptor = new EnumPropertyDescriptor<Comment, BridaNia.Model.Implementation.Enumerations.DesignMode>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumerated, "DesignMode", "Design Mode", null, null, false, false, false, false, false, false, false, obj => ((Comment)obj).DesignModeDefaultValue, null), o => DesignModePropertyMetadata, obj => obj.DesignMode, (obj, val) => obj.DesignMode = val);

        /// <summary>
        /// Metadata information for the CreatedBy property
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// Descriptor for the CreatedBy property
        /// </summary>
        public static readonly StringPropertyDescriptor<Comment> CreatedByPropertyDescriptor = new StringPropertyDescriptor<Comment>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null), o => CreatedByPropertyMetadata, obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);

        /// <summary>
        /// Metadata information for the LastModifiedBy property
        /// </summary>
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// Descriptor for the LastModifiedBy property
        /// </summary>
        public static readonly StringPropertyDescriptor<Comment> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<Comment>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);

        /// <summary>
        /// Metadata information for the LastModifiedDate property
        /// </summary>
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// Descriptor for the LastModifiedDate property
        /// </summary>
        public static readonly DateTimePropertyDescriptor<Comment> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<Comment>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null), o => LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);

        /// <summary>
        /// Metadata information for the LastMergedBy property
        /// </summary>
        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// Descriptor for the LastMergedBy property
        /// </summary>
        public static readonly StringPropertyDescriptor<Comment> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<Comment>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastMergedByPropertyMetadata, obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);

        /// <summary>
        /// Metadata information for the LastMergedDate property
        /// </summary>
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// Descriptor for the LastMergedDate property
        /// </summary>
        public static readonly DateTimePropertyDescriptor<Comment> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<Comment>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null), o => LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);

        /// <summary>
        /// Fills in only the values that are still unset, so a value a caller or base constructor
        /// already assigned is left as it is. The constructors that take a parent call this method
        /// while they hold the write lock.
        /// </summary>
        private void InitializeDefaultValues()
        {   if (this.Text == null)
        { 
            // A null Text counts as unset, so only null is replaced here. An empty string is kept
            // as it is.
            this.Text = TextDefaultValue;
        }

            // The enum's Unknown member is treated as "not yet chosen", and only that value is
            // replaced with DesignModeDefaultValue. Any other DesignMode value is kept.
            if (DesignMode == BridaNia.Model.Implementation.Enumerations.DesignMode.Unknown)
            {
                DesignMode = DesignModeDefaultValue;
            }
        }

        #endregion // Properties

        #endregion // Comment


        #region Constructor/deserializer/serializer
                /// <summary>
        /// Constructor for Comment to be used normally
        /// </summary>
        public Comment(Nodes.AbstractWebContentNode parent) : this((IParent<WebWidgets.AbstractTopLevelWidget>) parent)
        {}

        /// <summary>
        /// Constructor for Comment to be used normally
        /// </summary>
        public Comment(CustomPlaceholderWidget parent) : this((IParent<WebWidgets.AbstractTopLevelWidget>) parent)
        {}

        /// <summary>
        /// Constructor for Comment to be used normally
        /// </summary>
        public Comment(WebWidgets.AbstractCell parent) : this((IParent<WebWidgets.AbstractTopLevelWidget>) parent)
        {}

        /// <summary>
        /// Like the other typed-parent constructors, this one only casts its parent to
        /// IParent&lt;AbstractTopLevelWidget&gt;. That way every parent type goes through the
        /// single constructor that sets defaults under the lock.
        /// </summary>
        public Comment(WebWidgets.AbstractContainer parent) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent)
        {}

        /// <summary>
        /// Constructor for Comment to be used normally
        /// </summary>
        public Comment(WebWidgets.IfBranch parent) : this((IParent<WebWidgets.AbstractTopLevelWidget>) parent)
        {}

        /// <summary>
        /// Constructor for Comment to be used normally
        /// </summary>
        public Comment(WebWidgets.ListRecords parent) : this((IParent<WebWidgets.AbstractTopLevelWidget>) parent)
        {}

        /// <summary>
        /// Constructor for Comment to be used normally
        /// </summary>
        public Comment(WebWidgets.Link parent) : this((IParent<WebWidgets.AbstractTopLevelWidget>) parent)
        {}

        /// <summary>
        /// Casts an EmailLink parent the same way, so a comment placed inside an email link is
        /// initialized exactly like one placed anywhere else.
        /// </summary>
        public Comment(WebWidgets.EmailLink parent) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent)
        {}

        /// <summary>
        /// Constructor for Comment to be used normally
        /// </summary>
        public Comment(WebWidgets.Placeholder parent) : this((IParent<WebWidgets.AbstractTopLevelWidget>) parent)
        {}

        /// <summary>
        /// Constructor for Comment to be used normally
        /// </summary>
        public Comment(WebWidgets.PlaceholderArgument parent) : this((IParent<WebWidgets.AbstractTopLevelWidget>) parent)
        {}

        /// <summary>
        /// Constructor for Comment to be used normally
        /// </summary>
        public Comment(IParent<WebWidgets.AbstractTopLevelWidget> parent) : base(parent)
                {   EnterWriteLock();
        // The write lock is taken before the try block, and the finally block releases it. The
        // lock is therefore freed even if InitializeDefaultValues or OnAfterInit throws.
        try
        {
                    // The order matters: defaults are filled first, so OnAfterInit already sees a
                    // non-null Text and a DesignMode other than Unknown.
                    InitializeDefaultValues();OnAfterInit();
        }
        finally
        {
            // This runs on both normal and exceptional exit, so a failed construction never leaves
            // the lock held.
            ExitWriteLock();
        }
                }

        /// <summary>
        /// Constructor for Comment to be used by the key-generator
        /// </summary>
        private Comment(ObjectKey key) : base(key)
        {
            // Keep empty, as you need to call another constructor
        }

        /// <summary>
        /// Model API constructor
        /// </summary>
        [ModelAPIConstructor]
        internal Comment(IParent<WebWidgets.AbstractTopLevelWidget> parent, ObjectKey key) : base(parent, key)
        {   EnterWriteLock();
        // Follows the same locked initialization as the public parent constructor. The only
        // difference is that the base constructor receives an explicit ObjectKey instead of
        // creating one.
        try
        {
                    // Defaults are set before OnAfterInit here too, so a comment built through the
                    // model API starts in the same state as one built by the editor.
                    InitializeDefaultValues();OnAfterInit();
        }
        finally
        {
            // Releases the write lock whether or not initialization succeeded.
            ExitWriteLock();
        }
                }

        /// <summary>
        /// Deserializer constructor
        /// </summary>
        public Comment(IUndoDeserializer reader) : base(reader)
        {
                    // Reads the fields straight into the underscore members, in exactly the order
                    // Serialize writes them: text, reminder, design mode, creator, modifier,
                    // modified date, merger, merged date. A new field must go at the same position
                    // in both methods. No defaults are applied on this path.
                    reader.Read(out _text);
        reader.Read(out _isReminder);
        reader.Read(out _designMode);
        reader.Read(out _createdBy);
        reader.Read(out _lastModifiedBy);
        reader.Read(out _lastModifiedDate);
        reader.Read(out _lastMergedBy);
        reader.Read(out _lastMergedDate);
                }

        /// <summary>
        /// Serializer
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            // The base class writes its own data first, so Comment's fields come after it in the
            // stream. This matches the base(reader) call that runs before the reads in the
            // deserializer constructor.
            base.Serialize(writer);
            
            // Each field is written only when the writer's ShouldSerialize accepts that property's
            // metadata. The eight checks run in a fixed order that matches the reads in the
            // deserializer constructor.
            if (writer.ShouldSerialize(TextPropertyMetadata))
            {
                writer.Write(_text);
            }
            if (writer.ShouldSerialize(IsReminderPropertyMetadata))
            {
                writer.Write(_isReminder);
            }
            if (writer.ShouldSerialize(DesignModePropertyMetadata))
            {
                writer.Write(_designMode);
            }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
            {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
            {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
            {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
            {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
            {
                writer.Write(_lastMergedDate);
            }
        }

        #endregion

        #region deserializer

                /// <summary>
        /// Loads the properties from the reader's element
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            // Loads the base widget's attributes first, then assigns each of the eight underscore
            // members directly from the loader. These assignments do not go through the SetX
            // methods used when merging, so they do not run that setter path.
            base.LoadPropertyAttributes(loader);
            
            // Each value is looked up by its PropertyMetadata, which ties the attribute to the
            // same metadata object used by saving, merging and refresh.
            _text = loader.GetString(TextPropertyMetadata);
            _isReminder = loader.GetBoolean(IsReminderPropertyMetadata);
            _designMode = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.DesignMode>(DesignModePropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
                }
        #endregion

        #region serializer

                /// <summary>
        /// Saves the properties to the writer's element
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            // The base attributes are saved first, then each Comment attribute in the same order
            // used by LoadPropertyAttributes. Passing this to ShouldSave lets the saver decide per
            // instance, not only per property.
            base.SavePropertyAttributes(saver);
            
            // When ShouldSave returns false, no attribute is written for that property, and
            // loading then relies on whatever the loader returns for an attribute that is absent.
            if (saver.ShouldSave(this, TextPropertyMetadata))
            {
                saver.AddAttribute(TextPropertyMetadata, _text);
            }
            if (saver.ShouldSave(this, IsReminderPropertyMetadata))
            {
                saver.AddAttribute(IsReminderPropertyMetadata, _isReminder);
            }
            if (saver.ShouldSave(this, DesignModePropertyMetadata))
            {
                saver.AddAttribute(DesignModePropertyMetadata, _designMode);
            }
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
        }

        #endregion

        #region refresher

        /// <summary>
        /// Refreshes the dependencies based on the changed properties
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // After the base refresh, only a change to Text or DesignMode triggers new previews.
            // The other six properties can change without raising any preview generation here.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            
            // wasSet reports whether a given property was assigned during the operation being
            // refreshed. Checking both properties with one OR means a change to both still bumps
            // each generation only once.
            if (wasSet(TextPropertyMetadata) || wasSet(DesignModePropertyMetadata))
            {
                // Raises this widget's own preview generation, using the Self change type.
                IncreasePreviewGeneration(ContentObjectChangeType.Self);
                // Also raises the generation of objects that refer to this comment, so previews
                // built from it get regenerated as well.
                IncreaseReferersPreviewGeneration();
            }
        }
        #endregion

        #region event calls

                /// <summary>
        /// Calls events of merged properties
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // Runs the base class's events first, then raises OnPropertyUpdate once for each of
            // the eight properties that the merge set. The order is the same as the declaration
            // order.
            base.CallEventsForMergedProperties(wasSet);
            
            // A property that was skipped during MergeRegularProperties would normally not be
            // reported by wasSet, so it raises no update event.
            if (wasSet(TextPropertyMetadata))
            {
                OnPropertyUpdate(TextPropertyMetadata);
            }
            if (wasSet(IsReminderPropertyMetadata))
            {
                OnPropertyUpdate(IsReminderPropertyMetadata);
            }
            if (wasSet(DesignModePropertyMetadata))
            {
                OnPropertyUpdate(DesignModePropertyMetadata);
            }
            if (wasSet(CreatedByPropertyMetadata))
            {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata))
            {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
        }
        #endregion

        #region properties list

                
        /// <summary>
        /// Returns the descriptors for the properties this class adds on top of its base, in
        /// declaration order: Text, IsReminder, DesignMode, then the five author and date fields.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
                        get
            {
                // The list is created on the first read and then cached in the static field, so
                // later reads on any instance return the same list.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        TextPropertyDescriptor
                        ,IsReminderPropertyDescriptor
                        ,DesignModePropertyDescriptor
                        ,CreatedByPropertyDescriptor
                        ,LastModifiedByPropertyDescriptor
                        ,LastModifiedDatePropertyDescriptor
                        ,LastMergedByPropertyDescriptor
                        ,LastMergedDatePropertyDescriptor
                    };
                }

                return specificProperties;
            }
        }

        #endregion

        #region expected property metadata methods

                
        #region MergeProperties method

        /// <summary>
        /// Lets the base merge its properties first, then handles Comment's eight. For each
        /// property, if Match.SkipProperty says to keep the local value, its metadata is added to
        /// skippedProperties. Otherwise the foreign value is applied through the matching SetX
        /// method with SetReason.Merge.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            
            // The matched foreign object is cast directly to Comment, so the match must pair this
            // comment with another Comment, or an InvalidCastException is thrown before any
            // property is merged.
            Comment foreignComment = ((Comment) Match.ForeignObject);
            // For example, if SkipProperty returns true for Text, the local text stays and
            // TextPropertyMetadata joins the skipped set. If it returns false, SetText copies the
            // foreign comment's text.
            if (Match.SkipProperty(TextPropertyMetadata))
                skippedProperties.Add(TextPropertyMetadata);
            else SetText(foreignComment.Text, SetReason.Merge);

            if (Match.SkipProperty(IsReminderPropertyMetadata))
                skippedProperties.Add(IsReminderPropertyMetadata);
            else SetIsReminder(foreignComment.IsReminder, SetReason.Merge);

            if (Match.SkipProperty(DesignModePropertyMetadata))
                skippedProperties.Add(DesignModePropertyMetadata);
            else SetDesignMode(foreignComment.DesignMode, SetReason.Merge);

            // The authorship and timestamp properties follow the same skip-or-copy rule as the
            // text. A merge can therefore also overwrite who created or last changed the comment.
            if (Match.SkipProperty(CreatedByPropertyMetadata))
                skippedProperties.Add(CreatedByPropertyMetadata);
            else SetCreatedBy(foreignComment.CreatedBy, SetReason.Merge);

            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            else SetLastModifiedBy(foreignComment.LastModifiedBy, SetReason.Merge);

            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            else SetLastModifiedDate(foreignComment.LastModifiedDate, SetReason.Merge);

            if (Match.SkipProperty(LastMergedByPropertyMetadata))
                skippedProperties.Add(LastMergedByPropertyMetadata);
            else SetLastMergedBy(foreignComment.LastMergedBy, SetReason.Merge);

            // The last property handled. After this call, skippedProperties holds the metadata of
            // every Comment property the merge left untouched, on top of whatever the base merge
            // added.
            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            else SetLastMergedDate(foreignComment.LastMergedDate, SetReason.Merge);

        }
        #endregion // MergeProperties method

        #region IObjectWithScopeReadonly interface

        /// <summary>
        /// Builds a new CommentScopeEntry on every call, wrapping this comment together with the
        /// parent entry and the context object supplied by the caller.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new CommentScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Supplies a CommentScopeCache bound to this comment as the cache for its top-level scope
        /// entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new CommentScopeCache(this);
        }
        #endregion // IObjectWithScopeReadonly interface

        #endregion // expected property metadata methods

        #region Visit Widgets

        /// <summary>
        /// DebuggerNonUserCode makes the debugger step over this method by default. Accept casts to
        /// IComment so the visitor's comment overload of Visit is chosen.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(WidgetVisitor visitor)
        {
            visitor.Visit((IComment)this);
        }

        #endregion Visit Widgets
    }
    }
}
