/*
 * Defines how the list box widget is built, copied and persisted, and how it tracks the model
 * objects it points to. The constructors set the name and fill unset defaults under the write
 * lock, then run OnAfterInit, which refreshes the cached grid values and sets the select style.
 * Undo snapshots go through Serialize and the IUndoDeserializer constructor, which must handle
 * fields in the same order. XML goes through the property-attribute and child methods;
 * SourceRecordList is stored either as an attribute or as a child element, and each pair of
 * methods handles one of the two cases. Reference handling swaps, clears, lists and rebinds the
 * four attribute references, using the previous-value records to match by name.
 */
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.ObjectKeys;
using WebWidgets = ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// Represents a listbox widget.
        /// </summary>
        public sealed partial class ListBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, IListBox,
                                      global::ServiceStudio.Model.Interfaces.IWidgetWithDataSource, ILegacyWidgetWithFormatting,
                                      IGridChildWidgetWithHeight, IObjectWithSizeProperties,
                                      IGenericInput, IWidgetWithReplaceableDataDescriptor
        {
            /// <summary>
            /// Replaces only values still at their unset marker (Unknown for the enums, null for
            /// Width), so values already assigned are kept; an empty Width string is not null and
            /// is therefore left as it is.
            /// </summary>
            void InitializeDefaultValues()
            {
                if (SelectionMode == ListBoxSelectionMode.Unknown) {
                    SelectionMode = SelectionModeDefaultValue;
                }
                if (Width == null) {
                    Width = WidthDefaultValue;
                }
                if (EffectiveWidth == EffectiveWidthType.Unknown) {
                    EffectiveWidth = EffectiveWidthDefaultValue;
                }
                if (EffectiveMarginLeft == EffectiveMarginLeftType.Unknown) {
                    EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
                }
            }


            #region Constructors

            /// <summary>
            /// Each typed-parent constructor delegates to the general constructor, and the explicit
            /// cast selects that overload; the listed types are the containers that may hold a list
            /// box.
            /// </summary>
            public ListBox(Nodes.AbstractWebContentNode parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            public ListBox(WebWidgets.CustomPlaceholderWidget parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            public ListBox(WebWidgets.AbstractCell parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            public ListBox(WebWidgets.AbstractContainer parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            public ListBox(WebWidgets.IfBranch parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            public ListBox(WebWidgets.ListRecords parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            public ListBox(WebWidgets.Link parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            public ListBox(WebWidgets.EmailLink parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            public ListBox(WebWidgets.Placeholder parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name) { }
            public ListBox(WebWidgets.PlaceholderArgument parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            /// <summary>
            /// The write lock is held while the name, defaults and post-init steps run, and the
            /// finally block releases it even if one of them throws.
            /// </summary>
            public ListBox(IParent<AbstractTopLevelWidget> parent, string name) : base(parent) {
                EnterWriteLock();
                try {
                    SetName(name);
                    // Defaults are filled before OnAfterInit, so the grid computations that run
                    // inside it see a SelectionMode, Width and effective values that are no longer
                    // Unknown.
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Runs last in OnAfterInit, so it overwrites any Style set earlier during
            /// initialization with "select", the same tag that HtmlTag returns.
            /// </summary>
            void ExtraOnAfterInit() {
                Style = "select";
            }

            /// <summary>
            /// The base init runs first; then the effective width and margin cache is recomputed,
            /// the grid layout is notified, and the style is set.
            /// </summary>
            public override void OnAfterInit() {
                base.OnAfterInit();
                InvalidateLayoutCacheProperties();

                GridLayout.OnAfterWidgetInit();
                ExtraOnAfterInit();
            }

            /// <summary>
            /// Sets no name and no defaults and does not call OnAfterInit, so the fields stay at
            /// their type defaults until other code assigns them.
            /// </summary>
            ListBox(ObjectKey key) : base(key) { }

            [ModelAPIConstructor]
            internal ListBox(IParent<AbstractTopLevelWidget> parent, ObjectKey key, string name) : base(parent, key) {
                EnterWriteLock();
                try {
                    SetName(name);
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            #endregion Constructors

            #region IUndoReader



            /// <summary>
            /// The base reader consumes the base fields first, just as Serialize writes the base
            /// fields first. The fifteen reads below follow the write order in Serialize exactly,
            /// so adding, removing or reordering a field here requires the same change there.
            /// </summary>
            public ListBox(IUndoDeserializer reader)
                : base(reader) {
                reader.Read(out _name);
                reader.Read(out _sourceRecordList);
                reader.Read(out _sourceAttributeParent);
                reader.Read(out _sourceAttribute);
                reader.Read(out _previousSourceAttributeValue);
                // Enum fields are read through the generic overload with their enum type, here and
                // for the two effective layout fields.
                reader.Read<ListBoxSelectionMode>(out _selectionMode);
                reader.Read(out _selectionAttributeParent);
                reader.Read(out _selectionAttribute);
                reader.Read(out _previousSelectionAttributeValue);
                reader.Read(out _width);
                reader.Read(out _marginLeft);
                reader.Read(out _marginTop);
                reader.Read<EffectiveWidthType>(out _effectiveWidth);
                reader.Read<EffectiveMarginLeftType>(out _effectiveMarginLeft);
                reader.Read(out _height);
            }

            #endregion IUndoReader

            #region IUndoWriter

            /// <summary>
            /// Each field is written only when the writer's ShouldSerialize accepts its metadata.
            /// The order matches the reading constructor: name, source list and attributes,
            /// selection settings, then layout and height.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);

                if(writer.ShouldSerialize(NamePropertyMetadata))
                { writer.Write(_name); }

                if(writer.ShouldSerialize(SourceRecordListPropertyMetadata))
                { writer.Write(_sourceRecordList); }

                if(writer.ShouldSerialize(SourceAttributeParentPropertyMetadata))
                { writer.Write(_sourceAttributeParent); }

                if(writer.ShouldSerialize(SourceAttributePropertyMetadata))
                { writer.Write(_sourceAttribute); }

                if(writer.ShouldSerialize(PreviousSourceAttributeValuePropertyMetadata))
                { writer.Write(_previousSourceAttributeValue); }

                if(writer.ShouldSerialize(SelectionModePropertyMetadata))
                { writer.Write(_selectionMode); }

                if(writer.ShouldSerialize(SelectionAttributeParentPropertyMetadata))
                { writer.Write(_selectionAttributeParent); }

                if(writer.ShouldSerialize(SelectionAttributePropertyMetadata))
                { writer.Write(_selectionAttribute); }

                if(writer.ShouldSerialize(PreviousSelectionAttributeValuePropertyMetadata))
                { writer.Write(_previousSelectionAttributeValue); }

                if(writer.ShouldSerialize(WidthPropertyMetadata))
                { writer.Write(_width); }

                if(writer.ShouldSerialize(MarginLeftPropertyMetadata))
                { writer.Write(_marginLeft); }

                if(writer.ShouldSerialize(MarginTopPropertyMetadata))
                { writer.Write(_marginTop); }

                if(writer.ShouldSerialize(EffectiveWidthPropertyMetadata))
                { writer.Write(_effectiveWidth); }

                if(writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata))
                { writer.Write(_effectiveMarginLeft); }

                if(writer.ShouldSerialize(HeightPropertyMetadata))
                { writer.Write(_height); }

            }

            #endregion IUndoWriter


            /// <summary>
            /// Plain values are read straight into the fields, and the four attribute references
            /// are resolved through LoadReference with this widget as owner. SourceRecordList is
            /// handled last and differently from the rest.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);

                _name = loader.GetString(NamePropertyMetadata);

                _sourceAttributeParent = loader.LoadReference<AbstractAttribute>(this, SourceAttributeParentPropertyMetadata);

                _sourceAttribute = loader.LoadReference<AbstractAttribute>(this, SourceAttributePropertyMetadata);

                // The previous-value record keeps the saved name of a reference, so Rebind can
                // reconnect it when an object with that name appears.
                _previousSourceAttributeValue = loader.GetPreviousValue(PreviousSourceAttributeValuePropertyMetadata);

                _selectionMode = loader.GetEnum<ListBoxSelectionMode>(SelectionModePropertyMetadata);

                _selectionAttributeParent = loader.LoadReference<AbstractAttribute>(this, SelectionAttributeParentPropertyMetadata);

                _selectionAttribute = loader.LoadReference<AbstractAttribute>(this, SelectionAttributePropertyMetadata);

                _previousSelectionAttributeValue = loader.GetPreviousValue(PreviousSelectionAttributeValuePropertyMetadata);

                _width = loader.GetString(WidthPropertyMetadata);

                _marginLeft = loader.GetString(MarginLeftPropertyMetadata);

                _marginTop = loader.GetString(MarginTopPropertyMetadata);

                _effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);

                _effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);

                _height = loader.GetString(HeightPropertyMetadata);

                // When SourceRecordList is stored as a child element, InnerLoadChildren reads it
                // instead. Otherwise the attribute string goes through SetSourceRecordList inside
                // ExecuteDuringLoadOrImport rather than being assigned to the field directly.
                if (loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata) == false) {
                    ExecuteDuringLoadOrImport(() => SetSourceRecordList(loader.GetString(SourceRecordListPropertyMetadata)));
                }
            }

            /// <summary>
            /// Mirrors LoadPropertyAttributes. Every attribute is gated by ShouldSave, and
            /// references are written through SaveReference rather than as plain strings.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if(saver.ShouldSave(this, NamePropertyMetadata))
                { saver.AddAttribute(NamePropertyMetadata, _name); }

                if(saver.ShouldSave(this, SourceAttributeParentPropertyMetadata))
                { saver.SaveReference(this, SourceAttributeParentPropertyMetadata, null, _sourceAttributeParent == null ? null : _sourceAttributeParent); }

                // The previous-value metadata is passed along with the reference, so the saver has
                // a place to record the referenced object's name.
                if(saver.ShouldSave(this, SourceAttributePropertyMetadata))
                { saver.SaveReference(this, SourceAttributePropertyMetadata, PreviousSourceAttributeValuePropertyMetadata, _sourceAttribute == null ? null : _sourceAttribute); }

                if (saver.ShouldSave(this, PreviousSourceAttributeValuePropertyMetadata) && _previousSourceAttributeValue != null && _sourceAttribute == null) {
                    saver.AddAttribute(PreviousSourceAttributeValuePropertyMetadata, _previousSourceAttributeValue);
                }

                if(saver.ShouldSave(this, SelectionModePropertyMetadata))
                { saver.AddAttribute(SelectionModePropertyMetadata, _selectionMode); }

                if(saver.ShouldSave(this, SelectionAttributeParentPropertyMetadata))
                { saver.SaveReference(this, SelectionAttributeParentPropertyMetadata, null, _selectionAttributeParent == null ? null : _selectionAttributeParent); }

                if(saver.ShouldSave(this, SelectionAttributePropertyMetadata))
                { saver.SaveReference(this, SelectionAttributePropertyMetadata, PreviousSelectionAttributeValuePropertyMetadata, _selectionAttribute == null ? null : _selectionAttribute); }

                if (saver.ShouldSave(this, PreviousSelectionAttributeValuePropertyMetadata) && _previousSelectionAttributeValue != null && _selectionAttribute == null) {
                    saver.AddAttribute(PreviousSelectionAttributeValuePropertyMetadata, _previousSelectionAttributeValue);
                }

                if(saver.ShouldSave(this, WidthPropertyMetadata))
                { saver.AddAttribute(WidthPropertyMetadata, _width); }

                if(saver.ShouldSave(this, MarginLeftPropertyMetadata))
                { saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft); }

                if(saver.ShouldSave(this, MarginTopPropertyMetadata))
                { saver.AddAttribute(MarginTopPropertyMetadata, _marginTop); }

                if(saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
                { saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth); }

                if(saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
                { saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft); }

                if(saver.ShouldSave(this, HeightPropertyMetadata))
                { saver.AddAttribute(HeightPropertyMetadata, _height); }
                // The attribute form is written only when the expression is not saved as an
                // element; SaveChildren covers the opposite case, so exactly one of the two runs
                // for a given saver state.
                if (saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata) == false && saver.ShouldSave(this, SourceRecordListPropertyMetadata)) {
                    saver.AddAttribute(SourceRecordListPropertyMetadata, _sourceRecordList);
                }
            }

            /// <summary>
            /// The child element is loaded at the collection index of the SourceRecordList
            /// descriptor, and only when the loader reports element form, which complements the
            /// attribute branch in LoadPropertyAttributes.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata)) {
                    loader.LoadChildren(this, SourceRecordListPropertyDescriptor.CollectionIndex);
                }
            }

            /// <summary>
            /// Uses the property SourceRecordList rather than the field, under the same ShouldSave
            /// gate as the attribute form.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordListPropertyMetadata) && saver.ShouldSave(this, SourceRecordListPropertyMetadata)) {
                    saver.SaveChild(SourceRecordListPropertyMetadata, SourceRecordListPropertyDescriptor.CollectionIndex, SourceRecordList);
                }
            }
            #region IObjectReferences

            /// <summary>
            /// Each of the four references that is non-null and equal to previousObject is replaced
            /// through its setter, with ReferenceReplaced as the reason. If newObject is not an
            /// AbstractAttribute, the as-cast yields null and that reference is cleared. One object
            /// can match several fields, and each match is handled.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
                base.ReplaceReferences(previousObject, newObject);

                // The null check stops a null previousObject from matching an empty field and
                // triggering a setter call.
                if (_sourceAttributeParent != null && previousObject == _sourceAttributeParent) {
                    AbstractAttribute attribute = newObject as AbstractAttribute;
                    SetSourceAttributeParent(attribute, SetReason.ReferenceReplaced);
                }

                if (_sourceAttribute != null && previousObject == _sourceAttribute) {
                    AbstractAttribute attribute = newObject as AbstractAttribute;
                    SetSourceAttribute(attribute, SetReason.ReferenceReplaced);
                }

                if (_selectionAttributeParent != null && previousObject == _selectionAttributeParent) {
                    AbstractAttribute attribute = newObject as AbstractAttribute;
                    SetSelectionAttributeParent(attribute, SetReason.ReferenceReplaced);
                }

                if (_selectionAttribute != null && previousObject == _selectionAttribute) {
                    AbstractAttribute attribute = newObject as AbstractAttribute;
                    SetSelectionAttribute(attribute, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Unlike ReplaceReferences, this writes the fields directly to null instead of going
            /// through the Set methods, so a matching reference is simply dropped.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject) {
                base.CleanupReferences(previousObject);
                if (_sourceAttributeParent != null && previousObject == _sourceAttributeParent) {
                    _sourceAttributeParent = null;
                }

                if (_sourceAttribute != null && previousObject == _sourceAttribute) {
                    _sourceAttribute = null;
                }
                if (_selectionAttributeParent != null && previousObject == _selectionAttributeParent) {
                    _selectionAttributeParent = null;
                }

                if (_selectionAttribute != null && previousObject == _selectionAttribute) {
                    _selectionAttribute = null;
                }
            }

            /// <summary>
            /// Yields lazily: first whatever the base refers to, then the non-null references in a
            /// fixed order of source parent, source, selection parent and selection. A reference
            /// may appear twice if the base also reports it.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects {
                get {
                    foreach (AbstractObject obj in base.ReferedObjects) {
                        yield return obj;
                    }
                    if (_sourceAttributeParent != null)
                    { yield return _sourceAttributeParent; }

                    if (_sourceAttribute != null)
                    { yield return _sourceAttribute; }

                    if (_selectionAttributeParent != null)
                    { yield return _selectionAttributeParent; }

                    if (_selectionAttribute != null)
                    { yield return _selectionAttribute; }
                }
            }

            /// <summary>
            /// Starts from the base result and can only lower it to false, never raise it. For each
            /// previous-value record whose saved name matches the renamed object's name (ignoring
            /// case), the object must be an attribute, must match the saved reference name and must
            /// pass both validity checks. In that case the reference is assigned and the record is
            /// cleared. For example, a record holding "Id" and an attribute renamed to "ID" with a
            /// matching reference name becomes SourceAttribute, and PreviousSourceAttributeValue
            /// becomes null.
            /// </summary>
            protected override bool Rebind(IReferedByName renamedObj) {
                bool resolved = base.Rebind(renamedObj);

                // Two names are compared: the object's plain Name selects the record, and the name
                // used in references from this widget must match the record's reference name.
                string renamedObjRefName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string renamedObjName = renamedObj.AsAbstractObject.Name;

                if (PreviousSourceAttributeValue != null &&
                    renamedObjName.EqualsIgnoreCase(PreviousSourceAttributeValue.PreviousName)) {

                    AbstractAttribute renamedObjAsAttribute = renamedObj as AbstractAttribute;
                    // A name match on something that is not an attribute cannot fill this
                    // property, so the rebind counts as unresolved.
                    if (renamedObjAsAttribute == null) {
                        resolved = false;
                    }
                    else if (renamedObjRefName.EqualsIgnoreCase(PreviousSourceAttributeValue.PreviousNameUsedInReference) &&
                        SourceAttributePropertyDescriptor.IsValid(this, renamedObj) &&
                        IsValidValueForPropertyRebind(SourceAttributePropertyDescriptor, renamedObj)) {

                        SourceAttribute = renamedObjAsAttribute;
                        PreviousSourceAttributeValue = null;
                    }
                    else {
                        resolved = false;
                    }
                }

                // The selection check runs independently of the source check, so one renamed
                // object can rebind both properties in a single call.
                if (PreviousSelectionAttributeValue != null &&
                    renamedObjName.EqualsIgnoreCase(PreviousSelectionAttributeValue.PreviousName)) {

                    AbstractAttribute renamedObjAsAttribute = renamedObj as AbstractAttribute;
                    if (renamedObjAsAttribute == null) {
                        resolved = false;
                    }
                    else if (renamedObjRefName.EqualsIgnoreCase(PreviousSelectionAttributeValue.PreviousNameUsedInReference) &&
                        SelectionAttributePropertyDescriptor.IsValid(this, renamedObj) &&
                        IsValidValueForPropertyRebind(SelectionAttributePropertyDescriptor, renamedObj)) {

                        SelectionAttribute = renamedObjAsAttribute;
                        PreviousSelectionAttributeValue = null;
                    }
                    else {
                        resolved = false;
                    }
                }

                return resolved;
            }

            /// <summary>
            /// Appends this widget's pending names to the base list; the concatenation is evaluated
            /// lazily whenever the sequence is enumerated.
            /// </summary>
            protected override IEnumerable<string> UnboundReferencesNames {
                get {
                    return base.UnboundReferencesNames.Concat(InnerUnboundReferencesNames);
                }
            }

            /// <summary>
            /// Yields the saved name of each previous-value record that is still set, up to two.
            /// The same name appears twice if both records hold it.
            /// </summary>
            IEnumerable<string> InnerUnboundReferencesNames {
                get {
                    if (PreviousSourceAttributeValue != null) {
                        yield return PreviousSourceAttributeValue.PreviousName;
                    }

                    if (PreviousSelectionAttributeValue != null) {
                        yield return PreviousSelectionAttributeValue.PreviousName;
                    }
                }
            }

            #endregion IObjectReferences

            #region IWidget

            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// Returns whatever the visitor's ListBox OnEnter overload decides, which the base
            /// traversal uses to steer the recursion; OnExit below is its closing counterpart.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
                visitor.OnExit(this);
            }
            #endregion IWidget

            #region GetCssProperties

            [DebuggerNonUserCode]
            public override String HtmlTag
            {
                [DebuggerNonUserCode]
                get
                {
                    return "select";
                }
            }

            /// <summary>
            /// Properties are added in order: the base widget first, then the grid layout, then the
            /// height converted to a CSS value and parsed into the same dictionary.
            /// </summary>
            public override void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                base.GetCssPropertiesFromWidgetProperties(dictionary);

                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);

                CssParser.ParseHeight(Height.ToCssProperty(),dictionary);
            }


            /// <summary>
            /// Some properties for a widget are calculated (or cached) according to
            /// the widget's characteristics and the cascading rules. Thus, upon a
            /// change in some of those characteristics we need to update the cache
            /// manually.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                // Width is computed before margin, and both are assigned through their properties,
                // so the layout methods decide the cached values from the widget's current
                // position and settings.
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            #endregion
            #region ParentRelations

            /// <summary>
            /// The base handling runs first, then the grid layout receives both indices; a move
            /// from index 2 to index 0 passes 2 and 0 unchanged.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent) {
            	base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// Only the old index is passed, since a removed widget has no new position in this
            /// parent.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent) {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }

            #endregion ParentRelations

            /// When adding a properties to Stu, be sure to update this method.
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                // The base properties are handled first. After that, each of the fifteen
                // properties this widget serializes is checked through wasSet, and
                // OnPropertyUpdate is raised only for those reported as set, in the same order as
                // Serialize.
                base.CallEventsForMergedProperties(wasSet);

                #region Name

                if (wasSet(NamePropertyMetadata))
                { OnPropertyUpdate(NamePropertyMetadata); }

                #endregion
                #region SourceRecordList

                if (wasSet(SourceRecordListPropertyMetadata))
                { OnPropertyUpdate(SourceRecordListPropertyMetadata); }

                #endregion
                #region SourceAttributeParent

                if (wasSet(SourceAttributeParentPropertyMetadata))
                { OnPropertyUpdate(SourceAttributeParentPropertyMetadata); }

                #endregion
                #region SourceAttribute

                if (wasSet(SourceAttributePropertyMetadata))
                { OnPropertyUpdate(SourceAttributePropertyMetadata); }

                #endregion
                #region PreviousSourceAttributeValue

                // The previous-value records are reported as well, since Rebind and saving depend
                // on them alongside the references they back.
                if (wasSet(PreviousSourceAttributeValuePropertyMetadata))
                { OnPropertyUpdate(PreviousSourceAttributeValuePropertyMetadata); }

                #endregion
                #region SelectionMode

                if (wasSet(SelectionModePropertyMetadata))
                { OnPropertyUpdate(SelectionModePropertyMetadata); }

                #endregion
                #region SelectionAttributeParent

                if (wasSet(SelectionAttributeParentPropertyMetadata))
                { OnPropertyUpdate(SelectionAttributeParentPropertyMetadata); }

                #endregion
                #region SelectionAttribute

                if (wasSet(SelectionAttributePropertyMetadata))
                { OnPropertyUpdate(SelectionAttributePropertyMetadata); }

                #endregion
                #region PreviousSelectionAttributeValue

                if (wasSet(PreviousSelectionAttributeValuePropertyMetadata))
                { OnPropertyUpdate(PreviousSelectionAttributeValuePropertyMetadata); }

                #endregion
                #region Width

                if (wasSet(WidthPropertyMetadata))
                { OnPropertyUpdate(WidthPropertyMetadata); }

                #endregion
                #region MarginLeft

                if (wasSet(MarginLeftPropertyMetadata))
                { OnPropertyUpdate(MarginLeftPropertyMetadata); }

                #endregion
                #region MarginTop

                if (wasSet(MarginTopPropertyMetadata))
                { OnPropertyUpdate(MarginTopPropertyMetadata); }

                #endregion
                #region EffectiveWidth

                // The cached layout values also raise updates when merged, not only the Width and
                // MarginLeft values they are computed from.
                if (wasSet(EffectiveWidthPropertyMetadata))
                { OnPropertyUpdate(EffectiveWidthPropertyMetadata); }

                #endregion
                #region EffectiveMarginLeft

                if (wasSet(EffectiveMarginLeftPropertyMetadata))
                { OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata); }

                #endregion
                #region Height

                // Height is last, matching its position as the final field in both undo
                // serialization and XML saving.
                if (wasSet(HeightPropertyMetadata))
                { OnPropertyUpdate(HeightPropertyMetadata); }

                #endregion
            }
        }
    }
}
