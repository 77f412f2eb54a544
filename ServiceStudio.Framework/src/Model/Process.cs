/*
 * Holds the editable state of a process flow in the model: name, description, label, inbox detail
 * expression, event trigger, event provider entity, icon image, authorship and merge metadata,
 * public flag and model folder. Each property here is written through a private Set method that
 * first normalizes the value and returns early if it is unchanged. Otherwise, under the object's
 * write lock, it records a change entry with Operations.CreateChangeField, assigns the field and
 * raises OnPropertyUpdate with that property's metadata. The SetReason argument separates user
 * edits (PropertyChanged), which alone run name-clash resolution and folder validation, from other
 * paths such as reference replacement. References to the event provider and folder are mirrored on
 * the target with AddReferer/RemoveReferer, and a lost event provider leaves a PreviousValue
 * registered with the owning ESpace so validation can name it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model {
    public static partial class Flows {
        public sealed partial class Process : AbstractFlowWithScope, ServiceStudio.Model.API.V1.ITriggerOwner, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Processes.IProcess, BridaNia.Model.Processes.IProcessSignature, BridaNia.Model.IShareable<BridaNia.Model.Processes.IProcess, BridaNia.Model.Processes.IProcessSignature>, BridaNia.Model.IShareable, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IProcess, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IEventConsumer, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithExtendedActions, ServiceStudio.Model.Interfaces.IObjectWithEntities, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObjectWithModelFolder {
            // Cache for the Properties getter; stays null until the first read, then holds the
            // combined base and local descriptor array for the life of the object.
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            #region Name

            // Read-only here; writes go through SetName so that normalization, clash handling and
            // change tracking all apply.
            public sealed override string Name {
                get { return _name; }
            }

            private void SetName(string value, SetReason reason) {
                // Empty input is passed through FixEmptyStringAndRemoveNewLines and newlines are
                // stripped, so the name stays a single line.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (reason == SetReason.PropertyChanged) {
                    // Only a direct user edit is run through NameClash, which may return a
                    // different name than the one requested. Other reasons keep the given value as
                    // is.
                    value = NameClash(this, value);
                }
                // The comparison uses the normalized, clash-resolved value, so setting a name that
                // resolves to the current one does nothing at all, with no lock, change entry or
                // notification.
                if (_name != value) {
                    EnterWriteLock();
                    try {
                        // Listeners get the old Name and the new value before the field changes,
                        // unless the owning ESpace has SkipOnBeforeNameChange set.
                        if (!OwnerESpace.SkipOnBeforeNameChange) {
                            CallOnBeforeNameChange(Name, value, reason);
                        }
                        // The change entry is created before the assignment, using the getter and
                        // setter pair for this field.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        OnPropertyUpdate(NamePropertyMetadata);
                    } finally {
                        // The lock is released in finally, so an exception from the name-change
                        // callback or the notification does not leave the object locked.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            ///     Sets the value of the <see cref="BridaNia.Model.Object.Name" /> property.
            /// </summary>
            /// <param name="value">The new value of the property.</param>
            public void SetName(String value) {
                // Public entry point; always uses SetReason.PropertyChanged, so names set this way
                // go through NameClash.
                SetName(value, SetReason.PropertyChanged);
            }

            #endregion

            #region Description

            // Unlike Name and Label, the description keeps line breaks: the setter normalizes them
            // instead of removing them.
            public String Description {
                get { return _description; }
                set { SetDescription(value, SetReason.PropertyChanged); }
            }

            private void SetDescription(string value, SetReason reason) {
                // FixEmptyStringAndNormalizeNewLines allows multi-line text with consistent line
                // endings. ValidateProperties later limits the result to 2000 characters.
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
                if (_description != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Label

            // Single-line text, limited to 100 characters by ValidateProperties.
            public String Label {
                get { return _label; }
                set { SetLabel(value, SetReason.PropertyChanged); }
            }

            private void SetLabel(string value, SetReason reason) {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_label != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _labelGetter, _labelSetter, (LabelPropertyDescriptor).PropertyCSharpType);
                        _label = value;
                        OnPropertyUpdate(LabelPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Inbox detail

            // No public property wraps this setter in this code. The expression is compared by
            // reference, so passing the same expression object again does nothing.
            private void SetInboxDetail(Expressions.AbstractExpression value, SetReason reason) {
                if (_inboxDetail != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _inboxDetailGetter, _inboxDetailSetter, (InboxDetailPropertyDescriptor).PropertyCSharpType);
                        _inboxDetail = value;
                        // Unlike the other setters, the update notification can be suppressed:
                        // SkipPropertyUpdate decides from the new expression whether
                        // OnPropertyUpdate runs. The field and change entry are still written
                        // either way.
                        if (!SkipPropertyUpdate(value)) {
                            OnPropertyUpdate(InboxDetailPropertyMetadata);
                        }
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Event trigger

            public Trigger EventTrigger {
                get { return _eventTrigger; }
                set { SetEventTrigger(value, SetReason.PropertyChanged); }
            }

            // Compared by reference; assigning null is allowed and is handled like any other
            // value.
            private void SetEventTrigger(Trigger value, SetReason reason) {
                if (_eventTrigger != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _eventTriggerGetter, _eventTriggerSetter, (EventTriggerPropertyDescriptor).PropertyCSharpType);
                        _eventTrigger = value;
                        OnPropertyUpdate(EventTriggerPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Event provider

            public AbstractEntity EventProvider {
                get { return _eventProvider; }
                set { SetEventProvider(value, SetReason.PropertyChanged); }
            }

            // Keeps the entity's referer list in step with this field and manages the
            // PreviousEventProviderValue bookkeeping in the same locked step.
            private void SetEventProvider(AbstractEntity value, SetReason reason) {
                if (_eventProvider != value) {
                    EnterWriteLock();
                    try {
                        // The old entity is captured before assignment because it is needed both
                        // to drop this referer and to build a PreviousValue.
                        AbstractEntity oldEntity = _eventProvider;
                        Operations.CreateChangeField(this, _eventProviderGetter, _eventProviderSetter, (EventProviderPropertyDescriptor).PropertyCSharpType);
                        _eventProvider = value;
                        if (_eventProvider != null) {
                            // The new entity is registered as referred to by this process before
                            // the old one releases it.
                            _eventProvider.AddReferer(this);
                        }
                        if (oldEntity != null) {
                            oldEntity.RemoveReferer(this);
                        }
                        // Three cases follow. A non-null value clears any previous value. A null
                        // value with ReferenceReplaced on a non-zombie process stores the old
                        // entity as a PreviousValue. Any other null assignment leaves the previous
                        // value as it was.
                        if (value == null) {
                            // The referenced entity is being removed
                            if (reason == SetReason.ReferenceReplaced && !IsZombie) {
                                // When the entity is replaced by a zombie the referer will get all its properties checked. If the property is not optional an error will be created.
                                // If the property is optional the value was cleared.
                                // If we are setting the value to null we need a previous value, otherwise this property will become an error, without the user being able to autofix it.
                                IReferedByName referedObject = oldEntity;
                                // The PreviousValue is built from the old entity seen as
                                // IReferedByName, and assigned through the private property so it
                                // gets registered with the ESpace and recorded as its own change.
                                PreviousEventProviderValue = new PreviousValue((IReferer)this, referedObject);
                            }
                        } else {
                            // When an entity gets set there's no longer a need for the previous value information
                            PreviousEventProviderValue = null;
                        }
                        // Notification happens only after the PreviousEventProviderValue update,
                        // so listeners see both fields already consistent.
                        OnPropertyUpdate(EventProviderPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Previous Event Provider

            // Written only from within this class, by SetEventProvider. While non-null it is
            // registered with OwnerESpace as a named reference.
            public PreviousValue PreviousEventProviderValue {
                get { return _previousEventProviderValue; }
                private set { SetPreviousEventProviderValue(value, SetReason.PropertyChanged); }
            }

            private void SetPreviousEventProviderValue(PreviousValue value, SetReason reason) {
                if (_previousEventProviderValue != value) {
                    EnterWriteLock();
                    try {
                        if (_previousEventProviderValue != null) {
                            // The outgoing value is unregistered before the field is replaced, so
                            // the ESpace never holds a named reference this process no longer
                            // owns.
                            OwnerESpace.UnregisterNamedReference(this, _previousEventProviderValue);
                        }
                        Operations.CreateChangeField(this, _previousEventProviderValueGetter, _previousEventProviderValueSetter, (PreviousEventProviderValuePropertyDescriptor).PropertyCSharpType);
                        _previousEventProviderValue = value;
                        if (_previousEventProviderValue != null) {
                            // Registration happens after assignment, so the ESpace registration
                            // and the field always refer to the same PreviousValue.
                            OwnerESpace.RegisterNamedReference(this, _previousEventProviderValue);
                        }
                        OnPropertyUpdate(PreviousEventProviderValuePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Expose Entity

            public Boolean ExposeEntity {
                get { return _exposeEntity; }
                set { SetExposeEntity(value, SetReason.PropertyChanged); }
            }

            // Boolean values are compared directly, so setting the current value again produces no
            // change entry.
            private void SetExposeEntity(bool value, SetReason reason) {
                if (_exposeEntity != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _exposeEntityGetter, _exposeEntitySetter, (ExposeEntityPropertyDescriptor).PropertyCSharpType);
                        _exposeEntity = value;
                        OnPropertyUpdate(ExposeEntityPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Customizable icon

            public Byte[] Image {
                get { return _image; }
                set { SetImage(value, SetReason.PropertyChanged); }
            }

            // byte[] uses reference comparison: a new array with identical bytes still counts as a
            // change, while editing the current array in place never passes through here.
            private void SetImage(byte[] value, SetReason reason) {
                if (_image != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _imageGetter, _imageSetter, (ImagePropertyDescriptor).PropertyCSharpType);
                        _image = value;
                        OnPropertyUpdate(ImagePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region CreatedBy

            public String CreatedBy {
                get { return _createdBy; }
                set { SetCreatedBy(value, SetReason.PropertyChanged); }
            }

            private void SetCreatedBy(string value, SetReason reason) {
                // Same single-line normalization as Name, without clash handling.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_createdBy != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, (CreatedByPropertyDescriptor).PropertyCSharpType);
                        _createdBy = value;
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region LastModifiedBy

            public String LastModifiedBy {
                get { return _lastModifiedBy; }
                set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
            }

            private void SetLastModifiedBy(string value, SetReason reason) {
                // Same single-line normalization as CreatedBy.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_lastModifiedBy != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, (LastModifiedByPropertyDescriptor).PropertyCSharpType);
                        _lastModifiedBy = value;
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region LastModifiedDate

            public DateTime LastModifiedDate {
                get { return _lastModifiedDate; }
                set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
            }

            private void SetLastModifiedDate(DateTime value, SetReason reason) {
                // DateTime equality compares ticks, so only a different instant counts as a
                // change.
                if (_lastModifiedDate != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, (LastModifiedDatePropertyDescriptor).PropertyCSharpType);
                        _lastModifiedDate = value;
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region LastMergedBy

            public String LastMergedBy {
                get { return _lastMergedBy; }
                set { SetLastMergedBy(value, SetReason.PropertyChanged); }
            }

            private void SetLastMergedBy(string value, SetReason reason) {
                // Same single-line normalization as the other author fields.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_lastMergedBy != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, (LastMergedByPropertyDescriptor).PropertyCSharpType);
                        _lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region LastMergedDate

            public DateTime LastMergedDate {
                get { return _lastMergedDate; }
                set { SetLastMergedDate(value, SetReason.PropertyChanged); }
            }

            private void SetLastMergedDate(DateTime value, SetReason reason) {
                // Same tick-based equality rule as LastModifiedDate.
                if (_lastMergedDate != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, (LastMergedDatePropertyDescriptor).PropertyCSharpType);
                        _lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Public

            public Boolean Public {
                get { return _public; }
                set { SetPublic(value, SetReason.PropertyChanged); }
            }

            private void SetPublic(Boolean value, SetReason reason) {
                // Toggling to the current value is a no-op.
                if (_public != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _publicGetter, _publicSetter, (PublicPropertyDescriptor).PropertyCSharpType);
                        _public = value;
                        OnPropertyUpdate(PublicPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Folder

            public AbstractModelFolder Folder {
                get { return _folder; }
                set { SetFolder(value, SetReason.PropertyChanged); }
            }

            // Like EventProvider, keeps the folder's referer list in step with this field.
            private void SetFolder(AbstractModelFolder value, SetReason reason) {
                if (_folder != value) {
                    EnterWriteLock();
                    try {
                        if (reason == SetReason.PropertyChanged) {
                            // Only user edits are validated. ValidateFolderChange takes the value
                            // by ref and can replace it after the equality check above, so the
                            // assigned folder may differ from the one passed in.
                            ValidateFolderChange(ref value);
                        }
                        // Captured before assignment so the old folder can drop this referer after
                        // the new one has added it.
                        AbstractModelFolder oldFolder = _folder;
                        Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                        _folder = value;
                        if (_folder != null) {
                            _folder.AddReferer(this);
                        }
                        if (oldFolder != null) {
                            oldFolder.RemoveReferer(this);
                        }
                        OnPropertyUpdate(FolderPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Requires 1CP

            // Fixed at true for every process, whatever its state.
            public override bool Requires1CP {
                get { return true; }
            }

            #endregion

            #region Parent

            // Hides the base Parent with a typed view; the cast assumes the parent returned by
            // GetParent is an ESpace.
            public new ESpace Parent => (ESpace)base.GetParent();

            #endregion

            // Hands the action both the owning ESpace and this process, so the action can work on
            // the process in its parent's context.
            public sealed override void Execute(ParentDependentAction action) {
                action.Execute(Parent, this);
            }

            // Double dispatch: the visitor's overload for Process is chosen at compile time here,
            // so each subclass of the flow hierarchy reaches its own Visit.
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            // Gives a recursive visitor its entry hook for this type; the returned VisitorResult
            // is passed back to the base traversal.
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            // Matching exit hook, called by the base traversal after the children have been
            // visited.
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            // Built once: base descriptors come first, followed by the 16 local ones in
            // declaration order. The ToArray result is cached in the properties field.
            public override IEnumerable<PropertyDescriptor> Properties {
                get {
                    if (properties == null) {
                        // ToArray evaluates the concatenation immediately, so later reads do not
                        // re-enumerate base.Properties.
                        properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties,
                            new PropertyDescriptor[] {
                                NamePropertyDescriptor,
                                DescriptionPropertyDescriptor,
                                LabelPropertyDescriptor,
                                InboxDetailPropertyDescriptor,
                                EventTriggerPropertyDescriptor,
                                EventProviderPropertyDescriptor,
                                PreviousEventProviderValuePropertyDescriptor,
                                ExposeEntityPropertyDescriptor,
                                ImagePropertyDescriptor,
                                CreatedByPropertyDescriptor,
                                LastModifiedByPropertyDescriptor,
                                LastModifiedDatePropertyDescriptor,
                                LastMergedByPropertyDescriptor,
                                LastMergedDatePropertyDescriptor,
                                PublicPropertyDescriptor,
                                FolderPropertyDescriptor
                            }).ToArray();
                    }
                    return properties;
                }
            }

            // Linear, case-sensitive match over the local descriptors. A local name is checked
            // before the base lookup, so it takes precedence over a base descriptor with the same
            // name. An unknown name is passed to base.GetPropertyByName.
            public override PropertyDescriptor GetPropertyByName(string name) {
                if (name == NamePropertyDescriptor.Name) {
                    return NamePropertyDescriptor;
                }
                if (name == DescriptionPropertyDescriptor.Name) {
                    return DescriptionPropertyDescriptor;
                }
                if (name == LabelPropertyDescriptor.Name) {
                    return LabelPropertyDescriptor;
                }
                if (name == InboxDetailPropertyDescriptor.Name) {
                    return InboxDetailPropertyDescriptor;
                }
                if (name == EventTriggerPropertyDescriptor.Name) {
                    return EventTriggerPropertyDescriptor;
                }
                if (name == EventProviderPropertyDescriptor.Name) {
                    return EventProviderPropertyDescriptor;
                }
                if (name == PreviousEventProviderValuePropertyDescriptor.Name) {
                    return PreviousEventProviderValuePropertyDescriptor;
                }
                if (name == ExposeEntityPropertyDescriptor.Name) {
                    return ExposeEntityPropertyDescriptor;
                }
                if (name == ImagePropertyDescriptor.Name) {
                    return ImagePropertyDescriptor;
                }
                if (name == CreatedByPropertyDescriptor.Name) {
                    return CreatedByPropertyDescriptor;
                }
                if (name == LastModifiedByPropertyDescriptor.Name) {
                    return LastModifiedByPropertyDescriptor;
                }
                if (name == LastModifiedDatePropertyDescriptor.Name) {
                    return LastModifiedDatePropertyDescriptor;
                }
                if (name == LastMergedByPropertyDescriptor.Name) {
                    return LastMergedByPropertyDescriptor;
                }
                if (name == LastMergedDatePropertyDescriptor.Name) {
                    return LastMergedDatePropertyDescriptor;
                }
                if (name == PublicPropertyDescriptor.Name) {
                    return PublicPropertyDescriptor;
                }
                if (name == FolderPropertyDescriptor.Name) {
                    return FolderPropertyDescriptor;
                }
                // Falls back to the inherited descriptors for any name not declared on Process.
                return base.GetPropertyByName(name);
            }

            // Base checks run first, then this type's own: text length limits, the inbox detail
            // expression, and the lost event provider reference.
            protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                // Example: a 2001-character description makes ValidateMaxLength report through
                // addMessage, while 2000 characters pass.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                // Labels are capped at 100 characters by the same mechanism.
                LabelPropertyDescriptor.ValidateMaxLength(this, 100, addMessage);
                InboxDetailPropertyDescriptor.Validate(this, addMessage);
                // A previous value exists only after the event provider was cleared by reference
                // replacement. The message is added only if the property is shown to the user;
                // otherwise that error could not be fixed from the editor.
                if (PreviousEventProviderValue != null && PropertyIsUserVisible(EventProviderPropertyDescriptor)) {
                    EventProvider.MustNotBeSet();
                    // The message carries the property's display name and the name last used to
                    // refer to the removed entity, so the user can see what the reference pointed
                    // to.
                    addMessage(new ServiceStudio.Verify.VerifyMessage(this, EventProviderPropertyDescriptor, ServiceStudio.Verify.VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, new string[] {
                            EventProviderPropertyDescriptor.GetDisplayName(this),
                            PreviousEventProviderValue.PreviousNameUsedInReference
                    }));
                }
            }

            // Explicit implementation for IObjectWithCustomizableIcon, so code working through
            // that interface can find the image descriptor without knowing the Process type.
            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor { get { return (ImagePropertyDescriptor); } }
        }
    }
}
