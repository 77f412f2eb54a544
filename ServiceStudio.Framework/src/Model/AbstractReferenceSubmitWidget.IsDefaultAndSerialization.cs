/*
 * Gives submit-type reference widgets a boolean IsDefault property and connects it to the
 * property, undo, serialization and merge machinery. The static constructor builds the metadata
 * and a descriptor whose accessors go through the public IsDefault property, so edits made through
 * the descriptor get undo recording and change events. Writes through SetIsDefault record the old
 * value with Operations.CreateChangeField, assign the field and raise OnPropertyUpdate. Every
 * serialization, merge and refresh override calls its base first and then handles IsDefault, so
 * the field's position in each stream comes after the base data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using TranslationBehavior = global::BridaNia.Model.Enumerations.TranslationBehavior;

namespace ServiceStudio.Model {
  public static partial class WebWidgets {
    public abstract partial class AbstractReferenceSubmitWidget
      : AbstractReferenceTopLevelWidgetWithParentEditRecord, IWidgetSignature,
      IAbstractSubmitWidget, ILegacyWidgetWithFormatting {
      /// <summary>
      /// Backing field, false until set. Only the undo-reading constructor and
      /// LoadPropertyAttributes assign it directly, without recording a change or raising an event.
      /// </summary>
      private bool _isDefault;
      /// <summary>
      /// Raw accessors handed to CreateChangeField. They read and write the field directly and
      /// bypass SetIsDefault, so the change record can capture and restore the value.
      /// </summary>
      private static readonly Func<AbstractReferenceSubmitWidget, bool> _isDefaultGetter;
      private static readonly Action<AbstractReferenceSubmitWidget, bool> _isDefaultSetter;
      public static readonly PropertyMetadata IsDefaultPropertyMetadata;
      public static readonly BooleanPropertyDescriptor<AbstractReferenceSubmitWidget> IsDefaultPropertyDescriptor;
      /// <summary>
      /// Per-instance cache of the descriptor list, filled on the first read of Properties.
      /// </summary>
      private IEnumerable<PropertyDescriptor> properties;

      /// <summary>
      /// The descriptor's metadata lambda reads IsDefaultPropertyMetadata only when invoked, so
      /// building the descriptor never sees the metadata field unassigned.
      /// </summary>
      static AbstractReferenceSubmitWidget() {
        _isDefaultGetter = obj => obj._isDefault;
        _isDefaultSetter = (obj, val) => obj._isDefault = val;
        IsDefaultPropertyMetadata = new PropertyMetadata(
          "IsDefault", "IsDefault", false, string.Empty, true,
          false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        IsDefaultPropertyDescriptor = new BooleanPropertyDescriptor<AbstractReferenceSubmitWidget>(
          new PropertyDescriptorInfo(
            PropertyType.Boolean, "IsDefault", "Is Default", null, null,
            false, false, false, true, false, false, false,
            obj => false,
            null),
          o => IsDefaultPropertyMetadata,
          obj => obj.IsDefault,
          (obj, val) => obj.IsDefault = val);
      }

      #region Constructors

      /// <summary>
      /// Each typed-parent overload casts to the IParent form and funnels into the one constructor
      /// that calls base(parent).
      /// </summary>
      protected AbstractReferenceSubmitWidget(ReferenceWebBlock parent)
        : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

      protected AbstractReferenceSubmitWidget(ReferenceCustomPlaceholderWidget parent)
        : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

      protected AbstractReferenceSubmitWidget(AbstractReferenceCell parent)
        : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

      protected AbstractReferenceSubmitWidget(AbstractReferenceContainer parent)
        : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

      protected AbstractReferenceSubmitWidget(ReferenceIfBranch parent)
        : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

      protected AbstractReferenceSubmitWidget(ReferenceListRecords parent)
        : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

      protected AbstractReferenceSubmitWidget(ReferenceLink parent)
        : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

      protected AbstractReferenceSubmitWidget(ReferenceEmailLink parent)
        : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

      protected AbstractReferenceSubmitWidget(ReferencePlaceholder parent)
        : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

      protected AbstractReferenceSubmitWidget(ReferencePlaceholderArgument parent)
        : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

      protected AbstractReferenceSubmitWidget(IParent<AbstractReferenceTopLevelWidget> parent) : base(parent) {
        EnterWriteLock();
        try {
        } finally {
          ExitWriteLock();
        }
      }

      protected AbstractReferenceSubmitWidget(ObjectKey key) : base(key) { }

      protected internal AbstractReferenceSubmitWidget(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key)
        : base(parent, key) {
        EnterWriteLock();
        try {
        } finally {
          ExitWriteLock();
        }
      }

      /// <summary>
      /// Reads IsDefault immediately after the base reader has consumed its own data. The read
      /// order is therefore tied to the order in which the undo data was written.
      /// </summary>
      protected AbstractReferenceSubmitWidget(IUndoDeserializer reader) : base(reader) {
        reader.Read(out _isDefault);
      }
      #endregion

      #region Properties

      #region IsDefault

      /// <summary>
      /// Does nothing when the value is unchanged, so no undo entry or event is produced. Example:
      /// with IsDefault false, setting true records a change that holds false, stores true and
      /// raises one update; setting true again is a no-op.
      /// </summary>
      private void SetIsDefault(bool value, SetReason reason) {
        if (_isDefault != value) {
          EnterWriteLock();
          try {
            // Runs before the assignment, while the getter still returns the old value, so the
            // recorded change can restore it.
            Operations.CreateChangeField<AbstractReferenceSubmitWidget, bool>(
              this,
              _isDefaultGetter,
              _isDefaultSetter,
              IsDefaultPropertyDescriptor.PropertyCSharpType);
            _isDefault = value;
            OnPropertyUpdate(IsDefaultPropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        }
      }

      public bool IsDefault {
        get { return _isDefault; }
        set { SetIsDefault(value, SetReason.PropertyChanged); }
      }
      #endregion

      public abstract AbstractReferenceSubmitWidgetKind AbstractReferenceSubmitWidgetKind { get; }

      /// <summary>
      /// Sealed so subclasses report their kind only through AbstractReferenceSubmitWidgetKind,
      /// which is reused here as the base-level kind.
      /// </summary>
      public sealed override AbstractReferenceTopLevelWidgetWithParentEditRecordKind
        AbstractReferenceTopLevelWidgetWithParentEditRecordKind { get { return AbstractReferenceSubmitWidgetKind; } }

      #endregion

      #region PropertyDescriptors

      /// <summary>
      /// Built once per instance by appending IsDefault to the base list. Later reads return the
      /// cached array.
      /// </summary>
      public override IEnumerable<PropertyDescriptor> Properties {
        get {
          return properties
            ?? (properties = base.Properties.Concat(
                  new PropertyDescriptor[] { IsDefaultPropertyDescriptor }).ToArray());
        }
      }

      /// <summary>
      /// Checks the local descriptor first, then defers to base for every other name.
      /// </summary>
      public override PropertyDescriptor GetPropertyByName(string name) {
        if (name == IsDefaultPropertyDescriptor.Name) return IsDefaultPropertyDescriptor;
        return base.GetPropertyByName(name);
      }
      #endregion

      #region Translations
      /// <summary>
      /// Adapts the interface's Culture argument to the CultureInfo overload used by the widget.
      /// </summary>
      void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) {
        CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
      }

      void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) {
        CreateOrUpdateTranslationBehavior(id, behavior);
      }
      #endregion

      #region Serialization

      /// <summary>
      /// Writes IsDefault only when the writer asks for it. Any reader of this stream must apply
      /// the same condition to stay aligned.
      /// </summary>
      public override void Serialize(IBinarySerializer writer) {
        base.Serialize(writer);
        if (writer.ShouldSerialize(IsDefaultPropertyMetadata)) {
          writer.Write(_isDefault);
        }
      }

      /// <summary>
      /// Assigns the field directly, so loading records no undo change and raises no event.
      /// </summary>
      public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
        base.LoadPropertyAttributes(loader);
        _isDefault = loader.GetBoolean(IsDefaultPropertyMetadata);
      }

      public override void SavePropertyAttributes(IXmlSerializer saver) {
        base.SavePropertyAttributes(saver);
        if (saver.ShouldSave(this, IsDefaultPropertyMetadata)) {
          saver.AddAttribute(IsDefaultPropertyMetadata, _isDefault);
        }
      }
      #endregion

      #region Merge

      /// <summary>
      /// Raises the IsDefault update only when the merge actually set that property.
      /// </summary>
      protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
        base.CallEventsForMergedProperties(wasSet);
        if (wasSet(IsDefaultPropertyMetadata)) {
          OnPropertyUpdate(IsDefaultPropertyMetadata);
        }
      }

      /// <summary>
      /// Copies the matched foreign widget's value unless the match skips the property, in which
      /// case the metadata is added to skippedProperties for the caller. The copy goes through
      /// SetIsDefault, so it is undoable and notifies only on a real change.
      /// </summary>
      internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
        base.MergeRegularProperties(skippedProperties);
        AbstractReferenceSubmitWidget foreign = (AbstractReferenceSubmitWidget)Match.ForeignObject;
        if (Match.SkipProperty(IsDefaultPropertyMetadata)) {
          skippedProperties.Add(IsDefaultPropertyMetadata);
        } else {
          SetIsDefault(foreign.IsDefault, SetReason.Merge);
        }
      }
      #endregion

      /// <summary>
      /// A changed IsDefault invalidates this widget's preview and the previews of its referrers by
      /// bumping their generation counters.
      /// </summary>
      protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
        base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        if (wasSet(IsDefaultPropertyMetadata)) {
          IncreasePreviewGeneration(ContentObjectChangeType.Self);
          IncreaseReferersPreviewGeneration();
        }
      }

      #region Consistency

      protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
        base.ValidateProperties(addMessage);
      }
      #endregion
    }
  }
}
