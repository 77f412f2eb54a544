/*
 * Builds a combo-box widget and moves its state to and from the binary undo stream and XML. The
 * typed-parent constructors all delegate to one constructor that, under the write lock, sets the
 * name, fills in defaults and runs the post-init chain. The key-based constructor does the same
 * with a given key. Undo data is written field by field and read back by position, so the two
 * lists must stay in step. In XML, plain values and references go into attributes, while four
 * legacy values are written as either attributes or child elements, decided per property by the
 * loader or saver.
 */
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.DragDrop;
using NotNull = JetBrains.Annotations.NotNullAttribute;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ComboBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation,
            BridaNia.Model.UI.IWidget,
            BridaNia.Model.IObject,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.UI.IWidgetSignature,
            BridaNia.Model.UI.Web.Widgets.IWebWidget,
            BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
            BridaNia.Model.UI.Web.Widgets.IComboBoxWidget,
            ServiceStudio.Model.Interfaces.ISubmittableWidget,
            ServiceStudio.Model.Interfaces.IHtmlElementWidget,
            ServiceStudio.Model.Interfaces.IWidget,
            ServiceStudio.Model.Interfaces.IContentObject,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.HtmlModel.IHtmlElement,
            ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
            ServiceStudio.Model.Interfaces.IWidgetWithVariables,
            ServiceStudio.Model.Interfaces.IGridChildWidget,
            ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
            ServiceStudio.Model.Interfaces.IWidgetWithMandatory,
            ServiceStudio.Model.Interfaces.IWidgetWithDataSource,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IComboBox,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation,
            ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecordAndValidation,
            ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord,
            ServiceStudio.Model.Interfaces.IWidgetWithVisibility,
            ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
            ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
            ServiceStudio.Model.Interfaces.IServerWidget,
            ServiceStudio.Model.Interfaces.IAbstractWebWidget,
            ServiceStudio.Model.Interfaces.IObjectWithWritableName,
            ServiceStudio.Model.Interfaces.IReferer,
            ServiceStudio.PluginAPI.Model.UI.Legacy.IComboBox,
            ServiceStudio.PluginAPI.Model.UI.Legacy.IGenericInput,
            ServiceStudio.PluginAPI.Model.IReferenceableObject,
            ServiceStudio.PluginAPI.Model.IModelObjectWithName,
            ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor
        {
            // Fills in default values for a newly built widget. Width is set only while it is
            // null, and the two effective-layout enums only while they are Unknown, so a value
            // that is already present is kept. Mandatory has no such check and is always reset to
            // its default.
            private void InitializeDefaultValues()
            {
                // SetMandatory is used here instead of writing the field, so the default goes
                // through the same setter that the XML legacy path uses.
                SetMandatory(MandatoryDefaultValue);
                // Null is the only "unset" marker checked for Width; an empty string counts as a
                // value and is kept.
                if (Width == null)
                {
                    Width = WidthDefaultValue;
                }
                // Unknown marks an enum that was never assigned; any other value, including one a
                // base step may have set, is left alone.
                if (EffectiveWidth == EffectiveWidthType.Unknown)
                {
                    EffectiveWidth = EffectiveWidthDefaultValue;
                }
                if (EffectiveMarginLeft == EffectiveMarginLeftType.Unknown)
                {
                    EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
                }
            }

            // Each typed-parent overload only limits which parent types callers may pass, then
            // casts and hands off to the IParent constructor below. None of them does any work of
            // its own, so a change to construction belongs in that one constructor.
            public ComboBox(Nodes.AbstractWebContentNode parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            public ComboBox(CustomPlaceholderWidget parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            public ComboBox(AbstractCell parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            public ComboBox(AbstractContainer parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            public ComboBox(IfBranch parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            public ComboBox(ListRecords parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            public ComboBox(Link parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            public ComboBox(EmailLink parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            public ComboBox(Placeholder parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            public ComboBox(PlaceholderArgument parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            // Main construction path. The base constructor attaches the parent first, then the
            // name, defaults and post-init steps run while the write lock is held. Other code
            // taking the lock therefore never sees a named widget without its defaults or layout
            // setup.
            public ComboBox(IParent<AbstractTopLevelWidget> parent, string name) : base(parent)
            {
                // The lock is taken before the try so that the finally block only releases a lock
                // that was actually acquired.
                EnterWriteLock();
                try
                {
                    SetName(name);

                    // Defaults must be in place before OnAfterInit, because that call clears
                    // cached layout values and notifies the grid layout, which then works with the
                    // default width and margins.
                    InitializeDefaultValues();

                    OnAfterInit();
                }
                finally
                {
                    // Releasing in finally keeps the lock from staying held if SetName, the
                    // defaults or the post-init chain throws.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Extra calls after OnAfterInit for ComboBox only
            /// </summary>
            private void ExtraOnAfterInit()
            {
                // Runs as the last step of OnAfterInit, so this style name is assigned after base
                // initialization and after the grid layout has been notified.
                Style = "select";
            }

            // Order matters: base initialization first, then cached layout values are cleared,
            // then the grid layout is notified, and the ComboBox-only style assignment comes last.
            public override void OnAfterInit()
            {
                base.OnAfterInit();

                // Cached layout values are cleared before the grid layout is notified, so the
                // notification does not work from stale cached values.
                InvalidateLayoutCacheProperties();

                // Post-Init - this needs to be called, for layout to work properly
                GridLayout.OnAfterWidgetInit();

                ExtraOnAfterInit();
            }

            // Only passes the key to the base. Unlike the other constructors it sets no name,
            // fills no defaults, runs no OnAfterInit and takes no lock.
            private ComboBox(ObjectKey key) : base(key) { }

            // Model API path: the same locked sequence as the IParent constructor (name, defaults,
            // post-init), but with a key supplied by the caller that is handed to the base
            // constructor.
            [ModelAPIConstructor]
            internal ComboBox(IParent<AbstractTopLevelWidget> parent, ObjectKey key, string name) : base(parent, key)
            {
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

            #region Undo Serialization

            /// <summary>
            /// Serialization constructor
            /// </summary>
            public ComboBox(IUndoDeserializer reader)
                : base(reader)
            {
                // Fields are read by position, in exactly the order Serialize writes them, after
                // base(reader) has read the base class's part. Adding, removing or reordering a
                // field in one of the two lists without the other shifts every later read onto the
                // wrong value.
                reader.Read(out _name);
                reader.Read(out _variable);
                reader.Read(out _mandatory);
                reader.Read(out _sourceRecordList);
                reader.Read(out _sourceAttributeParent);
                // Each of the five previous-value fields sits directly after the reference it
                // belongs to. SavePropertyAttributes writes it only while that reference is null.
                reader.Read(out _previousSourceAttributeParentValue);
                reader.Read(out _sourceAttribute);
                reader.Read(out _previousSourceAttributeValue);
                reader.Read(out _sourceAttributeRecord);
                reader.Read(out _previousSourceAttributeRecordValue);
                reader.Read(out _sourceIdentifierAttributeRecord);
                reader.Read(out _previousSourceIdentifierAttributeRecordValue);
                reader.Read(out _sourceIdentifierAttributeParent);
                reader.Read(out _sourceIdentifierAttribute);
                reader.Read(out _previousSourceIdentifierAttributeValue);
                reader.Read(out _specialVariable);
                reader.Read(out _width);
                reader.Read(out _marginLeft);
                reader.Read(out _marginTop);
                reader.Read(out _effectiveWidth);
                reader.Read(out _effectiveMarginLeft);
                reader.Read(out _specialList);
                // A null list read from the stream is replaced with an empty sequence.
                // SaveChildren reads SpecialList.Count, and other code that walks the list then
                // sees zero entries instead of null.
                _specialList = _specialList ?? Collections.EmptySequence<SpecialListEntry>();
            }

            // Writes the base class's data first and then this class's fields, in the order the
            // IUndoDeserializer constructor reads them. Each write is made only when
            // ShouldSerialize accepts that property's metadata.
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata)) { writer.Write(_name); }
                if (writer.ShouldSerialize(VariablePropertyMetadata)) { writer.Write(_variable); }
                if (writer.ShouldSerialize(MandatoryPropertyMetadata)) { writer.Write(_mandatory); }
                if (writer.ShouldSerialize(SourceRecordListPropertyMetadata)) { writer.Write(_sourceRecordList); }
                if (writer.ShouldSerialize(SourceAttributeParentPropertyMetadata)) { writer.Write(_sourceAttributeParent); }
                if (writer.ShouldSerialize(PreviousSourceAttributeParentValuePropertyMetadata)) { writer.Write(_previousSourceAttributeParentValue); }
                if (writer.ShouldSerialize(SourceAttributePropertyMetadata)) { writer.Write(_sourceAttribute); }
                if (writer.ShouldSerialize(PreviousSourceAttributeValuePropertyMetadata)) { writer.Write(_previousSourceAttributeValue); }
                if (writer.ShouldSerialize(SourceAttributeRecordPropertyMetadata)) { writer.Write(_sourceAttributeRecord); }
                if (writer.ShouldSerialize(PreviousSourceAttributeRecordValuePropertyMetadata)) { writer.Write(_previousSourceAttributeRecordValue); }
                if (writer.ShouldSerialize(SourceIdentifierAttributeRecordPropertyMetadata)) { writer.Write(_sourceIdentifierAttributeRecord); }
                if (writer.ShouldSerialize(PreviousSourceIdentifierAttributeRecordValuePropertyMetadata)) { writer.Write(_previousSourceIdentifierAttributeRecordValue); }
                if (writer.ShouldSerialize(SourceIdentifierAttributeParentPropertyMetadata)) { writer.Write(_sourceIdentifierAttributeParent); }
                if (writer.ShouldSerialize(SourceIdentifierAttributePropertyMetadata)) { writer.Write(_sourceIdentifierAttribute); }
                if (writer.ShouldSerialize(PreviousSourceIdentifierAttributeValuePropertyMetadata)) { writer.Write(_previousSourceIdentifierAttributeValue); }
                if (writer.ShouldSerialize(SpecialVariablePropertyMetadata)) { writer.Write(_specialVariable); }
                if (writer.ShouldSerialize(WidthPropertyMetadata)) { writer.Write(_width); }
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata)) { writer.Write(_marginLeft); }
                if (writer.ShouldSerialize(MarginTopPropertyMetadata)) { writer.Write(_marginTop); }
                if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata)) { writer.Write(_effectiveWidth); }
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata)) { writer.Write(_effectiveMarginLeft); }
                // The list is written through the SpecialList property, unlike the other values,
                // which are written from their fields.
                if (writer.ShouldSerialize(SpecialListCollectionMetadata)) { writer.Write(SpecialList); }
            }
            #endregion

            #region Xml Serialization

            // Reads XML attributes. Names, strings and enums go straight into fields. Each
            // reference is resolved through LoadReference with this widget as the owner, and each
            // previous value comes from GetPreviousValue. The four legacy values are handled last
            // and may instead come from child elements.
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                #region Model attributes
                _name = loader.GetString(NamePropertyMetadata);
                // A reference and its previous value are loaded as a pair, in the same order that
                // SavePropertyAttributes writes them.
                _sourceAttributeParent = loader.LoadReference<AbstractAttribute>(this, SourceAttributeParentPropertyMetadata);
                _previousSourceAttributeParentValue = loader.GetPreviousValue(PreviousSourceAttributeParentValuePropertyMetadata);
                _sourceAttribute = loader.LoadReference<AbstractAttribute>(this, SourceAttributePropertyMetadata);
                _previousSourceAttributeValue = loader.GetPreviousValue(PreviousSourceAttributeValuePropertyMetadata);
                _sourceAttributeRecord = loader.LoadReference<AbstractNamedRecord>(this, SourceAttributeRecordPropertyMetadata);
                _previousSourceAttributeRecordValue = loader.GetPreviousValue(PreviousSourceAttributeRecordValuePropertyMetadata);
                _sourceIdentifierAttributeRecord = loader.LoadReference<AbstractNamedRecord>(this, SourceIdentifierAttributeRecordPropertyMetadata);
                _previousSourceIdentifierAttributeRecordValue = loader.GetPreviousValue(PreviousSourceIdentifierAttributeRecordValuePropertyMetadata);
                _sourceIdentifierAttributeParent = loader.LoadReference<AbstractAttribute>(this, SourceIdentifierAttributeParentPropertyMetadata);
                _sourceIdentifierAttribute = loader.LoadReference<AbstractAttribute>(this, SourceIdentifierAttributePropertyMetadata);
                _previousSourceIdentifierAttributeValue = loader.GetPreviousValue(PreviousSourceIdentifierAttributeValuePropertyMetadata);

                // Width and margins are stored as strings, while the two effective-layout values
                // are parsed into their enum types by GetEnum.
                _width = loader.GetString(WidthPropertyMetadata);
                _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                _marginTop = loader.GetString(MarginTopPropertyMetadata);
                _effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                _effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
                #endregion

                #region Legacy attributes
                // When the loader says a legacy value is stored as a child element, nothing is
                // read from the attributes here, because InnerLoadChildren loads it. Otherwise the
                // attribute string is passed to the setter through ExecuteDuringLoadOrImport,
                // instead of being written to the field like the model attributes above.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(VariablePropertyMetadata))
                {
                    // The lambda keeps a reference to the loader, so the attribute is read
                    // whenever ExecuteDuringLoadOrImport runs the action.
                    ExecuteDuringLoadOrImport(() => SetVariable(loader.GetString(VariablePropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => SetMandatory(loader.GetString(MandatoryPropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => SetSourceRecordList(loader.GetString(SourceRecordListPropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(SpecialVariablePropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => SetSpecialVariable(loader.GetString(SpecialVariablePropertyMetadata)));
                }
                #endregion
            }

            // Writes XML attributes, following the same order as LoadPropertyAttributes. Each
            // value is guarded by ShouldSave. Reference values go through SaveReference, which
            // also receives the metadata of their previous value, and a previous value is written
            // as a separate attribute only when it is needed.
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                #region Model attributes
                // The name is written only when ShouldSave accepts it. On load, GetString then
                // reads whatever is present.
                if (saver.ShouldSave(this, NamePropertyMetadata)) { saver.AddAttribute(NamePropertyMetadata, _name); }
                if (saver.ShouldSave(this, SourceAttributeParentPropertyMetadata))
                {
                    // SaveReference receives both the reference's metadata and its previous
                    // value's metadata, so that one call covers the case where the reference is
                    // set.
                    saver.SaveReference(this, SourceAttributeParentPropertyMetadata, PreviousSourceAttributeParentValuePropertyMetadata, _sourceAttributeParent == null ? null : _sourceAttributeParent);
                }
                // Written only when the reference is null and a previous value exists. Example:
                // with _sourceAttributeParent null and a stored previous value, that value becomes
                // an attribute; once the reference is set, this branch is skipped and only
                // SaveReference writes.
                if (saver.ShouldSave(this, PreviousSourceAttributeParentValuePropertyMetadata) && _previousSourceAttributeParentValue != null && _sourceAttributeParent == null)
                {
                    saver.AddAttribute(PreviousSourceAttributeParentValuePropertyMetadata, _previousSourceAttributeParentValue);
                }
                if (saver.ShouldSave(this, SourceAttributePropertyMetadata))
                {
                    saver.SaveReference(this, SourceAttributePropertyMetadata, PreviousSourceAttributeValuePropertyMetadata, _sourceAttribute == null ? null : _sourceAttribute);
                }
                if (saver.ShouldSave(this, PreviousSourceAttributeValuePropertyMetadata) && _previousSourceAttributeValue != null && _sourceAttribute == null)
                {
                    saver.AddAttribute(PreviousSourceAttributeValuePropertyMetadata, _previousSourceAttributeValue);
                }
                if (saver.ShouldSave(this, SourceAttributeRecordPropertyMetadata))
                {
                    saver.SaveReference(this, SourceAttributeRecordPropertyMetadata, PreviousSourceAttributeRecordValuePropertyMetadata, _sourceAttributeRecord == null ? null : _sourceAttributeRecord);
                }
                if (saver.ShouldSave(this, PreviousSourceAttributeRecordValuePropertyMetadata) && _previousSourceAttributeRecordValue != null && _sourceAttributeRecord == null)
                {
                    saver.AddAttribute(PreviousSourceAttributeRecordValuePropertyMetadata, _previousSourceAttributeRecordValue);
                }
                if (saver.ShouldSave(this, SourceIdentifierAttributeRecordPropertyMetadata))
                {
                    saver.SaveReference(this, SourceIdentifierAttributeRecordPropertyMetadata, PreviousSourceIdentifierAttributeRecordValuePropertyMetadata, _sourceIdentifierAttributeRecord == null ? null : _sourceIdentifierAttributeRecord);
                }
                if (saver.ShouldSave(this, PreviousSourceIdentifierAttributeRecordValuePropertyMetadata) && _previousSourceIdentifierAttributeRecordValue != null && _sourceIdentifierAttributeRecord == null)
                {
                    saver.AddAttribute(PreviousSourceIdentifierAttributeRecordValuePropertyMetadata, _previousSourceIdentifierAttributeRecordValue);
                }
                if (saver.ShouldSave(this, SourceIdentifierAttributeParentPropertyMetadata))
                {
                    // This reference has no previous-value field, so null is passed where the
                    // other references pass their previous-value metadata, and no fallback
                    // attribute follows it.
                    saver.SaveReference(this, SourceIdentifierAttributeParentPropertyMetadata, null, _sourceIdentifierAttributeParent == null ? null : _sourceIdentifierAttributeParent);
                }
                if (saver.ShouldSave(this, SourceIdentifierAttributePropertyMetadata))
                {
                    saver.SaveReference(this, SourceIdentifierAttributePropertyMetadata, PreviousSourceIdentifierAttributeValuePropertyMetadata, _sourceIdentifierAttribute == null ? null : _sourceIdentifierAttribute);
                }
                if (saver.ShouldSave(this, PreviousSourceIdentifierAttributeValuePropertyMetadata) && _previousSourceIdentifierAttributeValue != null && _sourceIdentifierAttribute == null)
                {
                    saver.AddAttribute(PreviousSourceIdentifierAttributeValuePropertyMetadata, _previousSourceIdentifierAttributeValue);
                }

                // Width, margins and the two effective-layout enums are written as plain
                // attributes, each only if ShouldSave accepts it.
                if (saver.ShouldSave(this, WidthPropertyMetadata)) { saver.AddAttribute(WidthPropertyMetadata, _width); }
                if (saver.ShouldSave(this, MarginLeftPropertyMetadata)) { saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft); }
                if (saver.ShouldSave(this, MarginTopPropertyMetadata)) { saver.AddAttribute(MarginTopPropertyMetadata, _marginTop); }
                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata)) { saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth); }
                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata)) { saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft); }
                #endregion

                #region Legacy attributes
                // Each legacy value is written as an attribute only when the saver does not choose
                // element form and ShouldSave agrees. The element case is handled by SaveChildren,
                // so each value ends up in only one of the two places.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(VariablePropertyMetadata) && saver.ShouldSave(this, VariablePropertyMetadata)) { saver.AddAttribute(VariablePropertyMetadata, _variable); }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata) && saver.ShouldSave(this, MandatoryPropertyMetadata)) { saver.AddAttribute(MandatoryPropertyMetadata, _mandatory); }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata) && saver.ShouldSave(this, SourceRecordListPropertyMetadata)) { saver.AddAttribute(SourceRecordListPropertyMetadata, _sourceRecordList); }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(SpecialVariablePropertyMetadata) && saver.ShouldSave(this, SpecialVariablePropertyMetadata)) { saver.AddAttribute(SpecialVariablePropertyMetadata, _specialVariable); }
                #endregion
            }

            // Loads the element forms of the four legacy values, using the opposite branch of the
            // check used in LoadPropertyAttributes, and then loads the SpecialList entries as
            // children.
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                // True here means the value was saved as a child element, so its children are
                // loaded into the collection index that belongs to the property's descriptor.
                if (loader.LoadExpressionOrSQLExpressionAsElement(VariablePropertyMetadata))
                {
                    loader.LoadChildren(this, VariablePropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata))
                {
                    loader.LoadChildren(this, MandatoryPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata))
                {
                    loader.LoadChildren(this, SourceRecordListPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(SpecialVariablePropertyMetadata))
                {
                    loader.LoadChildren(this, SpecialVariablePropertyDescriptor.CollectionIndex);
                }
                // SpecialList is only ever stored as children, never as an attribute, so its only
                // check is ShouldLoad.
                if (loader.ShouldLoad(SpecialListCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.SpecialList);
                }
            }

            // Mirrors InnerLoadChildren. Each legacy value is written as a child element only when
            // the saver picks element form and ShouldSave agrees. Values are read through their
            // properties, not their fields.
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(VariablePropertyMetadata) && saver.ShouldSave(this, VariablePropertyMetadata))
                {
                    saver.SaveChild(VariablePropertyMetadata, VariablePropertyDescriptor.CollectionIndex, Variable);
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata) && saver.ShouldSave(this, MandatoryPropertyMetadata))
                {
                    saver.SaveChild(MandatoryPropertyMetadata, MandatoryPropertyDescriptor.CollectionIndex, Mandatory);
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata) && saver.ShouldSave(this, SourceRecordListPropertyMetadata))
                {
                    saver.SaveChild(SourceRecordListPropertyMetadata, SourceRecordListPropertyDescriptor.CollectionIndex, SourceRecordList);
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(SpecialVariablePropertyMetadata) && saver.ShouldSave(this, SpecialVariablePropertyMetadata))
                {
                    saver.SaveChild(SpecialVariablePropertyMetadata, SpecialVariablePropertyDescriptor.CollectionIndex, SpecialVariable);
                }
                if (saver.ShouldSave(this, SpecialListCollectionMetadata))
                {
                    // The list and its count are passed together. Because of the empty-sequence
                    // default in the undo constructor, a widget restored with no entries passes a
                    // count of zero.
                    saver.SaveChildren(this, SpecialListCollectionMetadata, SpecialList, SpecialList.Count);
                }
            }
            #endregion

            // Called when a referenced model object is swapped for another. Each of the six
            // reference fields is compared with previousObject by identity. If they match, the
            // field is set to newObject through its setter with SetReason.ReferenceReplaced. Each
            // field is checked on its own, so if several fields point to the same object, all of
            // them are redirected.
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                // The null check prevents a false match. ReferenceEquals(null, null) is true, so
                // without it an unset field would be "replaced" whenever previousObject is null.
                if (_sourceAttributeParent != null && ReferenceEquals(previousObject, _sourceAttributeParent))
                {
                    // The as cast gives null when newObject is not an AbstractAttribute, so the
                    // reference is cleared instead of throwing. Example: replacing the attribute
                    // with an object of another type leaves _sourceAttributeParent null.
                    var valueList = newObject as AbstractAttribute;
                    SetSourceAttributeParent(valueList, SetReason.ReferenceReplaced);
                }
                if (_sourceAttribute != null && ReferenceEquals(previousObject, _sourceAttribute))
                {
                    var valueList = newObject as AbstractAttribute;
                    SetSourceAttribute(valueList, SetReason.ReferenceReplaced);
                }
                // Record references are cast to AbstractNamedRecord. A replacement of any other
                // type clears the field in the same way.
                if (_sourceAttributeRecord != null && ReferenceEquals(previousObject, _sourceAttributeRecord))
                {
                    var valueList = newObject as AbstractNamedRecord;
                    SetSourceAttributeRecord(valueList, SetReason.ReferenceReplaced);
                }
                if (_sourceIdentifierAttributeRecord != null && ReferenceEquals(previousObject, _sourceIdentifierAttributeRecord))
                {
                    var valueList = newObject as AbstractNamedRecord;
                    SetSourceIdentifierAttributeRecord(valueList, SetReason.ReferenceReplaced);
                }
                if (_sourceIdentifierAttributeParent != null && ReferenceEquals(previousObject, _sourceIdentifierAttributeParent))
                {
                    var valueList = newObject as AbstractAttribute;
                    SetSourceIdentifierAttributeParent(valueList, SetReason.ReferenceReplaced);
                }
                // This is the last of the six checks. Their order does not matter, because each
                // one compares with previousObject, not with a field changed by an earlier check.
                if (_sourceIdentifierAttribute != null && ReferenceEquals(previousObject, _sourceIdentifierAttribute))
                {
                    var valueList = newObject as AbstractAttribute;
                    SetSourceIdentifierAttribute(valueList, SetReason.ReferenceReplaced);
                }
            }
        }
    }
}
