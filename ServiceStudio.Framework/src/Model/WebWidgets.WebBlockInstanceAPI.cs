/*
 * Adapts the model's web block instance to the BridaNia widget interfaces by mapping explicit
 * interface members onto its own properties, collections, translations and enum types. It also
 * keeps a ParentEditRecord reference together with a PreviousParentEditRecordValue record. When a
 * replaced reference clears the parent, the old target is kept as a previous value so that
 * validation can report it by its former name. Each setter takes the write lock, records an
 * undoable field change through Operations, updates referer or named-reference bookkeeping and
 * then raises a property update. Display name, visitor dispatch, property descriptor listing and
 * validation complete the model object contract.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using IServerWebBlock = ServiceStudio.Model.Interfaces.IServerWebBlock;
using IValidationWidget = ServiceStudio.Model.Interfaces.IValidationWidget;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class WebBlockInstance : AbstractWebBlockInstance, IWebBlockInstanceWidget
        {
            public sealed override AbstractWebBlockInstanceKind AbstractWebBlockInstanceKind
            {
                // Returns the shared Instance of the kind object for this class instead of
                // building a new one on each read.
                get { return AbstractWebBlockInstanceKind<Kind>.Instance; }
            }

            #region IWidget

            ISequence<BridaNia.Model.IMetadata> global::BridaNia.Model.UI.IWidget.Metadata
            {
                get
                {
                    // Reads Metadata lazily through the delegate each time the sequence is used;
                    // the identity lambda exposes each AbstractMetadata item as IMetadata.
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        () => Metadata,
                        c => c);
                }
            }

            T global::BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // Creates the metadata with this widget as owner, passing null as the second
                // factory argument.
                return (T) ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion

            #region IWidgetSignature

            IEnumerable<BridaNia.Model.ITextResource> IWidgetSignature.TextResources
            {
                get
                {
                    // Returns an empty sequence, not null, when either TextResources or its
                    // Resources is null.
                    return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // Converts the API Culture to a CultureInfo before delegating to the model's own
                // translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

        #region IWebBlockInstanceWidget
        DesignMode IWebBlockInstanceWidget.DesignMode
        {
            // Converts between the two DesignMode enum types by cast, so members map by underlying
            // number, not by name.
            get { return (BridaNia.Model.Enumerations.DesignMode)DesignMode; }
            set { DesignMode = (BridaNia.Model.Implementation.Enumerations.DesignMode)value; }
        }

        string IWebBlockInstanceWidget.Name
        {
            get { return Name; }
            // Renames through SetName rather than assigning the Name property directly.
            set { SetName(value); }
        }

        IWebBlockSignature IWebBlockInstanceWidget.SourceBlock
        {
            get { return (IWebBlockSignature)SourceWebBlock; }
            // TryCast takes the property name, and the assigned block must be an IServerWebBlock
            // to be stored.
            set { SourceWebBlock = this.TryCast<IServerWebBlock>(value, "SourceBlock"); }
        }

        BridaNia.Model.IObject IWebBlockInstanceWidget.ValidationParent
        {
            get { return (BridaNia.Model.IObject)ParentEditRecord; }
            // The validation parent must be an IValidationWidget; the string names the property
            // for TryCast.
            set { ParentEditRecord = this.TryCast<IValidationWidget>(value, "ValidationParent"); }
        }

        #endregion

        #region IWebBlockInstanceWidget

        IEnumerable<IArgument> IWebBlockInstanceWidget.Arguments
        {
            // OfType drops any argument that does not implement IArgument, including nulls.
            get { return Arguments.OfType<IArgument>(); }
        }

        IEnumerable<IEventHandler> IWebBlockInstanceWidget.EventHandlers
        {
            get { return CustomEventHandlers.OfType<IEventHandler>(); }
        }

        IOnNotify IWebBlockInstanceWidget.OnNotify
        {
            get { return OnNotify; }
        }

        ISequence<IPlaceholderContentWidget> IWebBlockInstanceWidget.PlaceholdersContent
        {
            get
            {
                // Wraps PlaceholderArguments lazily, in the same way as the metadata sequence
                // above.
                return new SequenceOfModelObjects<IPlaceholderContentWidget, PlaceholderArgument>(
                    () => PlaceholderArguments,
                    c => c);
            }
        }

        #endregion

        #region IWebBlockInstanceWidgetSignature

        DesignMode IWebBlockInstanceWidgetSignature.DesignMode
        {
            get { return (BridaNia.Model.Enumerations.DesignMode)DesignMode; }
        }

        IWebBlockSignature IWebBlockInstanceWidgetSignature.SourceBlock
        {
            get { return (IWebBlockSignature)SourceWebBlock; }
        }

        IEnumerable<IArgumentSignature> IWebBlockInstanceWidgetSignature.Arguments
        {
            get { return Arguments.OfType<IArgumentSignature>(); }
        }

        IEnumerable<IPlaceholderContentWidgetSignature> IWebBlockInstanceWidgetSignature.PlaceholdersContent
        {
            get { return PlaceholderArguments.OfType<IPlaceholderContentWidgetSignature>(); }
        }

        #endregion

        #region ParentEditRecordProperty

        /// Private setter for the property.
        private void SetParentEditRecord(IValidationWidget value, SetReason reason)
        {
            // Assigning the same reference skips the lock, the undo record, the referer updates
            // and the notification.
            if (!ReferenceEquals(_parentEditRecord, value))
            {
                EnterWriteLock();
                try
                {
                    var oldValue = _parentEditRecord;
                    // Runs while the field still holds the old value, before the assignment below.
                    Operations.CreateChangeField(this, _parentEditRecordGetter, _parentEditRecordSetter, ParentEditRecordPropertyDescriptor.PropertyCSharpType);
                    _parentEditRecord = value;
                    // Registers this object as a referer of the new parent before dropping it from
                    // the old one; the guard above ensures the two differ.
                    if (_parentEditRecord != null) ((Interfaces.IObject)_parentEditRecord).AsAbstractObject.AddReferer(this);
                    if (oldValue != null) ((Interfaces.IObject)oldValue).AsAbstractObject.RemoveReferer(this);
                    if (value == null)
                    {
                        // Only a clear caused by ReferenceReplaced on a live (non-zombie) object
                        // remembers the old target. A plain clear through the public setter leaves
                        // any earlier previous value as it was.
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            var replacedValue = oldValue;
                            PreviousParentEditRecordValue = new PreviousValue(this, replacedValue);
                        }
                    }
                    else
                    {
                        // Any non-null parent discards the remembered previous value, so a
                        // previous value only exists while the parent is null.
                        PreviousParentEditRecordValue = null;
                    }
                    // Raised once both the reference and the previous-value fields are consistent.
                    OnPropertyUpdate(ParentEditRecordPropertyMetadata);
                }
                finally
                {
                    // Releases the lock even when the undo record or the referer updates throw.
                    ExitWriteLock();
                }
            }
        }

        public IValidationWidget ParentEditRecord
        {
            get
            {
                return _parentEditRecord;
            }
            set
            {
                SetParentEditRecord(value, SetReason.PropertyChanged);
            }
        }

        #endregion

        #region PreviousParentEditRecordValueProperty

        /// Private setter for the property.
        private void SetPreviousParentEditRecordValue(PreviousValue value, SetReason reason)
        {
            if (!ReferenceEquals(_previousParentEditRecordValue, value))
            {
                EnterWriteLock();
                try
                {
                    // Unregisters the old value before the new one is registered below, so
                    // OwnerESpace holds a named reference only for the current value.
                    if (_previousParentEditRecordValue != null) OwnerESpace.UnregisterNamedReference(this, _previousParentEditRecordValue);
                    Operations.CreateChangeField(this, _previousParentEditRecordValueGetter, _previousParentEditRecordValueSetter, PreviousParentEditRecordValuePropertyDescriptor.PropertyCSharpType);
                    _previousParentEditRecordValue = value;
                    if (_previousParentEditRecordValue != null) OwnerESpace.RegisterNamedReference(this, _previousParentEditRecordValue);
                    OnPropertyUpdate(PreviousParentEditRecordValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public  PreviousValue PreviousParentEditRecordValue
        {
            get
            {
                return _previousParentEditRecordValue;
            }
            // Private, so outside code cannot set this value; within this file it changes only
            // through SetParentEditRecord.
            private set
            {
                SetPreviousParentEditRecordValue(value, SetReason.PropertyChanged);
            }
        }

        #endregion

        public sealed override string DisplayName
        {
            get
            {
                // Chooses the label in priority order: the instance's own name without line
                // breaks, then the source block's name as used by this reference, then the name
                // remembered from a replaced source block, then the base display name.
                if (!StringUtils.IsEmpty(Name))
                {
                    return !StringUtils.IsEmpty(Name) ? StringUtils.RemoveNewLines(Name) : null;
                }
                else if (SourceWebBlock != null)
                {
                    // Asks the source block for the name it shows in references from this
                    // instance.
                    return ((Interfaces.IObject)SourceWebBlock).AsAbstractObject.GetDisplayNameUsedInReference(this);
                }
                else if (PreviousSourceWebBlockValue != null)
                {
                    return PreviousSourceWebBlockValue.PreviousNameUsedInReference;
                }
                return base.DisplayName;
            }
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: the call selects the visitor overload for this concrete type.
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // Lets a recursive visitor decide, through its result, how to proceed on entering this
            // node.
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // Counterpart of the enter call, invoked when the recursive visitor leaves this node.
            visitor.OnExit(this);
        }

        #region Properties
        /// <summary>
        /// Only SourceWebBlock is listed here, although DisplayName also reads Name and the
        /// previous source value.
        /// </summary>
        public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName { get { yield return SourceWebBlockPropertyDescriptor; } }

        private PropertyDescriptor[] properties;
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built on first read and cached per instance, so base.Properties is read only
                // once.
                if (properties == null)
                {
                    // Appends the two properties declared in this file after the base properties.
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                        {
                            ParentEditRecordPropertyDescriptor,
                            PreviousParentEditRecordValuePropertyDescriptor,
                        }).ToArray();
                }

                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Matches the two local property names before falling back to the base lookup.
            if (name == ParentEditRecordPropertyDescriptor.Name) return ParentEditRecordPropertyDescriptor;
            if (name == PreviousParentEditRecordValuePropertyDescriptor.Name) return PreviousParentEditRecordValuePropertyDescriptor;
            return base.GetPropertyByName(name);
        }
        #endregion

        #region Validation
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Reports a dangling parent only when a previous target is remembered and the property
            // is visible to the user; the message names the former target.
            if (PreviousParentEditRecordValue != null && PropertyIsUserVisible(ParentEditRecordPropertyDescriptor))
            {
                // Holds by the setter rule: any non-null parent assignment clears the previous
                // value.
                DebugExtensions.MustNotBeSet(ParentEditRecord);
                addMessage(new VerifyMessage(this, ParentEditRecordPropertyDescriptor,
                    VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
                    ParentEditRecordPropertyDescriptor.GetDisplayName(this), PreviousParentEditRecordValue.PreviousNameUsedInReference));
            }
            // Value validation of the parent reference runs in every case, whether or not the
            // dangling-reference message was added.
            ParentEditRecordPropertyDescriptor.ValidateValue(this, addMessage);
        }
        #endregion
    }
}
}
