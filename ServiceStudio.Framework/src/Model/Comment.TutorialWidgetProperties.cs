/*
 * Holds the property state of a tutorial comment: text, reminder flag, design mode, author and
 * merge names, and modification and merge dates. Every public setter goes through a private Set
 * method that cleans the value where needed and returns early when nothing changed. Otherwise it
 * takes the write lock, registers the change through a getter/setter pair, stores the value and
 * raises a property update. The property list is the base list plus these eight descriptors, built
 * once and cached, and lookup by name checks the same eight before asking the base. Visitor calls
 * dispatch on Comment's concrete type, and the only child collections reported are text resources
 * and metadata.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;

    public static partial class TutorialWidgets
    {
        /// <summary>
        /// Comment widget of a tutorial.
        /// </summary>
        public sealed partial class Comment : AbstractTopLevelWidget
        {
            /// <summary>
            /// Cache for the Properties getter; null until the first read, then it holds the
            /// combined descriptor array.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Kind

            /// <summary>
            /// Returns the shared instance of AbstractTopLevelWidgetKind&lt;Kind&gt;, so every
            /// Comment reports the same kind object.
            /// </summary>
            public sealed override TutorialWidgets.AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind
            {
                get
                {
                    return TutorialWidgets.AbstractTopLevelWidgetKind<Kind>.Instance;
                }
            }

            #endregion Kind

            #region Text property

            /// <summary>
            /// Default text value.
            /// </summary>
            public string TextDefaultValue { get { return "Write your comment here"; } }

            /// <summary>
            /// Comment Text value.
            /// </summary>
            public string Text
            {
                get
                {
                    return this._text;
                }
                set
                {
                    this.SetText(value, SetReason.PropertyChanged);
                }
            }        

            /// <summary>
            /// The reason argument does not affect the path taken here; any change is handled the
            /// same way.
            /// </summary>
            private void SetText(string value, SetReason reason)
            {
                // Normalisation runs before the comparison, so two inputs that differ only in
                // line-break style count as no change. Line breaks are kept in Text, while the
                // name fields below strip them.
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

                // An equal value returns at once: no lock, no change record and no update
                // notification.
                if (this._text != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // Called while the old text is still in the field, so the change is
                        // registered with the getter and setter before the value is overwritten.
                        // The assignment must stay after this call.
                        Operations.CreateChangeField<TutorialWidgets.Comment, String>(
                            this,
                            _textGetter,
                            _textSetter,
                            TextPropertyDescriptor.PropertyCSharpType
                        );

                        this._text = value;
                        // Raised after the assignment, so anything reacting to the update reads
                        // the new text.
                        OnPropertyUpdate(TextPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion Text property

            #region IsReminder property
            /// <summary>
            /// State if the Reminder is set.
            /// </summary>
            public bool IsReminder
            {
                get
                {
                    return this._isReminder;
                }
                set
                {
                    this.SetIsReminder(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Bool flag with no cleaning step; setting the current value again does nothing.
            /// </summary>
            private void SetIsReminder(bool value, SetReason reason)
            {
                if (this._isReminder != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // Registered before the field is overwritten, as in SetText.
                        Operations.CreateChangeField<TutorialWidgets.Comment, Boolean>(
                            this,
                            _isReminderGetter,
                            _isReminderSetter,
                            IsReminderPropertyDescriptor.PropertyCSharpType
                        );

                        this._isReminder = value;
                        OnPropertyUpdate(IsReminderPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            #endregion IsReminder property

            #region Design mode property

            /// <summary>
            /// Design mode default value.
            /// </summary>
            public DesignMode DesignModeDefaultValue { get { return DesignMode.Show; } }

            /// <summary>
            /// Comment mode value.
            /// </summary>
            public DesignMode DesignMode
            {
                get
                {
                    return this._designMode;
                }
                set
                {
                    this.SetDesignMode(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Follows the SetText sequence without a cleaning step; the comparison is plain enum
            /// equality.
            /// </summary>
            private void SetDesignMode(DesignMode value, SetReason reason)
            {
                if (this._designMode != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<TutorialWidgets.Comment, DesignMode>(
                            this,
                            _designModeGetter,
                            _designModeSetter,
                            DesignModePropertyDescriptor.PropertyCSharpType
                        );

                        this._designMode = value;
                        OnPropertyUpdate(DesignModePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            #endregion Design Mode property

            #region Created By property
            /// <summary>
            /// Comment CreatedBy value.
            /// </summary>
            public string CreatedBy
            {
                get
                {
                    return this._createdBy;
                }
                set
                {
                    this.SetCreatedBy(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Same flow as SetText, but the value goes through FixEmptyStringAndRemoveNewLines, so
            /// a multi-line name is stored with its line breaks removed and then compared with the
            /// current value.
            /// </summary>
            private void SetCreatedBy(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (this._createdBy != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<TutorialWidgets.Comment, String>(
                            this,
                            _createdByGetter,
                            _createdBySetter,
                            CreatedByPropertyDescriptor.PropertyCSharpType
                        );

                        // Assigned only after the change has been registered, and inside the write
                        // lock.
                        this._createdBy = value;
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            #endregion Created By property

            #region Last Modified By property
            /// <summary>
            /// Comment LastModifiedBy value.
            /// </summary>
            public string LastModifiedBy
            {
                get
                {
                    return this._lastModifiedBy;
                }
                set
                {
                    this.SetLastModifiedBy(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Same cleaning and flow as SetCreatedBy, applied to the last-modified-by name.
            /// </summary>
            private void SetLastModifiedBy(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (this._lastModifiedBy != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<TutorialWidgets.Comment, String>(
                            this,
                            _lastModifiedByGetter,
                            _lastModifiedBySetter,
                            LastModifiedByPropertyDescriptor.PropertyCSharpType
                        );

                        this._lastModifiedBy = value;
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            #endregion Last Modified By property

            #region Last Modified Date property
            /// <summary>
            /// Comment LastModifiedDate value.
            /// </summary>
            public DateTime LastModifiedDate
            {
                get
                {
                    return this._lastModifiedDate;
                }
                set
                {
                    this.SetLastModifiedDate(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// DateTime equality compares ticks only, so a value that differs from the stored one
            /// only in DateTimeKind is treated as unchanged and is not stored.
            /// </summary>
            private void SetLastModifiedDate(DateTime value, SetReason reason)
            {
                if (this._lastModifiedDate != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // Registered before the field is overwritten, as in the other setters.
                        Operations.CreateChangeField<TutorialWidgets.Comment, DateTime>(
                            this,
                            _lastModifiedDateGetter,
                            _lastModifiedDateSetter,
                            LastModifiedDatePropertyDescriptor.PropertyCSharpType
                        );

                        this._lastModifiedDate = value;
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            #endregion Last Modified Date property

            #region Last Merged By property
            /// <summary>
            /// Comment LastMergedBy value.
            /// </summary>
            public string LastMergedBy
            {
                get
                {
                    return this._lastMergedBy;
                }
                set
                {
                    this.SetLastMergedBy(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Same cleaning and flow as SetCreatedBy, applied to the last-merged-by name.
            /// </summary>
            private void SetLastMergedBy(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (this._lastMergedBy != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<TutorialWidgets.Comment, String>(
                            this,
                            _lastMergedByGetter,
                            _lastMergedBySetter,
                            LastMergedByPropertyDescriptor.PropertyCSharpType
                        );

                        this._lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            #endregion Last Merged By property

            #region Last Merged Date property
            /// <summary>
            /// Comment LastMergedDate value.
            /// </summary>
            public DateTime LastMergedDate
            {
                get
                {
                    return this._lastMergedDate;
                }
                set
                {
                    this.SetLastMergedDate(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Same tick-only comparison as SetLastModifiedDate: a change of DateTimeKind alone is
            /// ignored.
            /// </summary>
            private void SetLastMergedDate(DateTime value, SetReason reason)
            {
                if (this._lastMergedDate != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<TutorialWidgets.Comment, DateTime>(
                            this,
                            _lastMergedDateGetter,
                            _lastMergedDateSetter,
                            LastMergedDatePropertyDescriptor.PropertyCSharpType
                        );

                        this._lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            #endregion Last Merged Date property

            #region Visitor pattern

            /// <summary>
            /// Calls visitor accept for the concrete type of the widget
            /// </summary>
            /// <param name="visitor">Visitor accepted</param>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch: the overload of Visit chosen at compile time is the one for
                // Comment.
                visitor.Visit(this);
            }

            /// <summary>
            /// Hands the visitor's enter decision straight back to the recursive walk that called
            /// it.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit counterpart of CallOnEnterOfVisitor, also resolved to the Comment overload.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion Visitor pattern

            #region Properties property

            /// <summary>
            /// Gets the Properties that define the widget.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built lazily on first read and then reused by this instance for every later
                    // read.
                    if (this.properties == null)
                    {
                        // Base descriptors come first, then the eight comment descriptors in the
                        // order of the sections above. ToArray stores a finished array, so later
                        // reads do not run the concatenation again.
                        this.properties = base.Properties.Concat(new PropertyDescriptor[] {
                            TextPropertyDescriptor,
                            IsReminderPropertyDescriptor,
                            DesignModePropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor
                        }).ToArray();
                    }

                    return this.properties;
                }
            }

            /// <summary>
            /// <para>Get a property descriptor by its name.</para>
            /// <para>Useful, for instance, to access the property descriptors of the IWidget Interface</para>
            /// </summary>
            /// <param name="name">The name of the property we want.</param>
            /// <returns>A valid <see cref="PropertyDescriptor"/> reference if the property exists, null otherwise.</returns>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // These eight names are checked before the base, so a base property with the same
                // name as one of them is never returned from here.
                if (name == TextPropertyDescriptor.Name)
                {
                    return TextPropertyDescriptor;
                }
                else if (name == IsReminderPropertyDescriptor.Name)
                {
                    return IsReminderPropertyDescriptor;
                }
                else if (name == DesignModePropertyDescriptor.Name)
                {
                    return DesignModePropertyDescriptor;
                }
                else if (name == CreatedByPropertyDescriptor.Name)
                {
                    return CreatedByPropertyDescriptor;
                }
                else if (name == LastModifiedByPropertyDescriptor.Name)
                {
                    return LastModifiedByPropertyDescriptor;
                }
                else if (name == LastModifiedDatePropertyDescriptor.Name)
                {
                    return LastModifiedDatePropertyDescriptor;
                }
                else if (name == LastMergedByPropertyDescriptor.Name)
                {
                    return LastMergedByPropertyDescriptor;
                }
                else if (name == LastMergedDatePropertyDescriptor.Name)
                {
                    return LastMergedDatePropertyDescriptor;
                }
                // Names outside these eight are passed to the base lookup, whose result is
                // returned unchanged.
                return base.GetPropertyByName(name);
            }

            #endregion Properties property

            #region Get Information methods

            /// <summary>
            /// Adds no checks of its own; validation messages come only from the base.
            /// </summary>
            protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
            }

            #endregion Get Information methods

            #region Child getter methods

            // Gets the collections that may have the passed childType
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Only IIntermediateObject maps to a collection, the metadata collection. Because
                // this is an iterator, nothing runs until the result is enumerated.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield break; }
                // For any other type the sequence ends empty after this check of the requested
                // type.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            // Gets the collections that may have the passed childType directly
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Same answer as the method above, but for direct children only.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield break; }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Text resources are reported first, then metadata; no other child collections are
            /// listed for a comment.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

            #endregion Child getter methods
        }
    }
}
