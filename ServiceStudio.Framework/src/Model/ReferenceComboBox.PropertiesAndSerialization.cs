/*
 * Defines the property metadata, accessors and editor descriptors of the combo box widget, and the
 * instance code that builds, stores and reloads it. The static constructor fills every shared
 * metadata and descriptor field once, before any instance exists. Constructors that take a parent
 * set default effective layout values under the write lock, while the key-only constructor does
 * not. Binary storage writes and reads fields in one fixed order, and XML storage keeps Mandatory
 * either as an attribute or as a child element. Move, remove and layout calls pass through to
 * GridLayout so that grid positions follow the widget.
 */
#pragma warning disable CS1591, CS1573, CS0419, CS1570
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using System;
using System.Diagnostics;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common;
using SkiaSharp;
using BridaNia.Model.Implementation;
using BridaNia.Model.Concurrency;
using BridaNia.Model;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Expressions.Visitors;
namespace ServiceStudio.Model {
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceComboBox : WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IComboBox
        {
            /// <summary>
            /// Metadata objects identify each property to the serializers, the merge code and the
            /// property descriptors; all are set once in the static constructor.
            /// </summary>
            public static readonly PropertyMetadata MandatoryPropertyMetadata;
            public static readonly PropertyMetadata WidthPropertyMetadata;
            public static readonly PropertyMetadata MarginLeftPropertyMetadata;
            public static readonly PropertyMetadata MarginTopPropertyMetadata;
            /// <summary>
            /// The two Effective* entries hold layout values taken from the grid, not values typed
            /// in by the user.
            /// </summary>
            public static readonly PropertyMetadata EffectiveWidthPropertyMetadata;
            public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata;
            /// <summary>
            /// Runs once per type, before any instance is made, so every static reader and
            /// descriptor below is ready when constructors or serializers use it.
            /// </summary>
            static ReferenceComboBox()
            {
                // These accessor delegates read and write the backing fields directly, skipping
                // the public property setters.
                _widthGetter = obj => obj._width;
                _widthSetter = (obj, val) => obj._width = val;
                _marginLeftGetter = obj => obj._marginLeft;
                _marginLeftSetter = (obj, val) => obj._marginLeft = val;
                _marginTopGetter = obj => obj._marginTop;
                _marginTopSetter = (obj, val) => obj._marginTop = val;
                _effectiveWidthGetter = obj => obj._effectiveWidth;
                _effectiveWidthSetter = (obj, val) => obj._effectiveWidth = val;
                _effectiveMarginLeftGetter = obj => obj._effectiveMarginLeft;
                _effectiveMarginLeftSetter = (obj, val) => obj._effectiveMarginLeft = val;
                #pragma warning disable CS0436
                // Mandatory metadata must be assigned before MandatoryPropertyDescriptor below,
                // which takes it as a direct argument rather than through a lambda.
                MandatoryPropertyMetadata = new PropertyMetadata("Mandatory", "Mandatory", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false,  null);
                WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false,  null);
                MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false,  null);
                MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false,  null);
                // Unlike the four entries above, the Effective* metadata pass null as the second
                // argument and true as the last flag.
                EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true,  null);
                EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true,  null);                
                #pragma warning restore CS0436
                _specialListGetter = obj => obj._specialList;
                _specialListSetter = (obj, val) => obj._specialList = val;
                // The SpecialList collection is typed by ReferenceSpecialListEntry.Kind; Serialize
                // and the XML methods check this metadata before writing or reading the list.
                SpecialListCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.SpecialList, null, false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceSpecialListEntry.Kind), false, false, false, false, false, false, false, false, false, false);
                _mandatoryGetter = obj => obj._mandatory;
                _mandatorySetter = (obj, val) => obj._mandatory = val;
                // Mandatory is stored as an expression collection, so it can be saved as a child
                // element as well as an attribute.
                MandatoryCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Mandatory, "Mandatory", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

                // The setter argument is null, so this descriptor reads Mandatory but gives no
                // direct way to assign it; assignment goes through SetMandatory or child loading.
                MandatoryPropertyDescriptor = new ExpressionPropertyDescriptor<WebWidgets.ReferenceComboBox>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Mandatory", "Mandatory", null, null, false, false, false, true, false, false, false, obj => null, null), o => MandatoryPropertyMetadata, obj => obj.Mandatory, null, null, BridaNia.Model.Implementation.CollectionIndex.Mandatory, MandatoryPropertyMetadata, false);

                // The Width and the two margin descriptors below route edits through the public
                // properties, not through the private accessor delegates.
                WidthPropertyDescriptor = new WidthPropertyDescriptor<WebWidgets.ReferenceComboBox>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Width, "Width", "Width", null, null, false, false, false, true, false, true, false, obj => null, null), o => WidthPropertyMetadata, obj => obj.Width, (obj, val) => obj.Width = val);

                MarginLeftPropertyDescriptor = new HorizontalMarginPropertyDescriptor<WebWidgets.ReferenceComboBox>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.MarginLeft, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false, obj => null, null), o => MarginLeftPropertyMetadata, obj => obj.MarginLeft, (obj, val) => obj.MarginLeft = val);

                MarginTopPropertyDescriptor = new VerticalMarginPropertyDescriptor<WebWidgets.ReferenceComboBox>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.MarginTop, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false, obj => null, null), o => MarginTopPropertyMetadata, obj => obj.MarginTop, (obj, val) => obj.MarginTop = val);

                // The default-value lambda casts its argument to this type, so the descriptor can
                // only be used with combo box instances.
                EffectiveWidthPropertyDescriptor = new EnumPropertyDescriptor<WebWidgets.ReferenceComboBox, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EffectiveWidth, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false, obj => ((WebWidgets.ReferenceComboBox) obj).EffectiveWidthDefaultValue, null), o => EffectiveWidthPropertyMetadata, obj => obj.EffectiveWidth, (obj, val) => obj.EffectiveWidth = val);

                EffectiveMarginLeftPropertyDescriptor = new EnumPropertyDescriptor<WebWidgets.ReferenceComboBox, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EffectiveWidth, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false, obj => ((WebWidgets.ReferenceComboBox) obj).EffectiveMarginLeftDefaultValue, null), o => EffectiveMarginLeftPropertyMetadata, obj => obj.EffectiveMarginLeft, (obj, val) => obj.EffectiveMarginLeft = val);
            }

            /// <summary>
            /// Only a None value is replaced, so a value already read in is kept; called from the
            /// parent constructors while the write lock is held.
            /// </summary>
            private void InitializeDefaultValues()
            {
                // Example: a fresh widget starts at EffectiveWidthType.None and gets
                // EffectiveWidthDefaultValue; any other value stays as it is.
                if (EffectiveWidth == BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.None)
                    this.EffectiveWidth = EffectiveWidthDefaultValue;
                
                if (EffectiveMarginLeft == BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.None)
                    this.EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
            }



        #region Constructors
        /// <summary>
        /// Each typed-parent overload casts its parent to the common IParent interface and hands
        /// off to the main constructor, so all of them follow the same path.
        /// </summary>
        public ReferenceComboBox(global::ServiceStudio.Model.ReferenceWebBlock parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent) {}
        public ReferenceComboBox(WebWidgets.ReferenceCustomPlaceholderWidget parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent) {}
        public ReferenceComboBox(WebWidgets.AbstractReferenceCell parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent) {}
        public ReferenceComboBox(WebWidgets.AbstractReferenceContainer parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent) {}
        public ReferenceComboBox(WebWidgets.ReferenceIfBranch parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent) {}
        public ReferenceComboBox(WebWidgets.ReferenceListRecords parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent) {}
        public ReferenceComboBox(WebWidgets.ReferenceLink parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent) {}
        public ReferenceComboBox(WebWidgets.ReferenceEmailLink parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent) {}
        public ReferenceComboBox(WebWidgets.ReferencePlaceholder parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent) {}
        public ReferenceComboBox(WebWidgets.ReferencePlaceholderArgument parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent) {}
        /// <summary>
        /// Main constructor: sets SpecialList to empty, then fills layout defaults and runs
        /// OnAfterInit while the write lock is held.
        /// </summary>
        public ReferenceComboBox(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>  parent) : base(parent)
        {
            // SpecialList must never be null; each constructor sets an empty sequence before
            // anything else runs.
            _specialList = Collections.EmptySequence<ReferenceSpecialListEntry>();

            // The try/finally releases the lock even if default setup or OnAfterInit throws.
            EnterWriteLock();
            
            try
            {
                // Defaults are set before OnAfterInit, so that step already sees valid effective
                // layout values.
                InitializeDefaultValues();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only constructor: sets SpecialList to empty but skips InitializeDefaultValues,
        /// OnAfterInit and the lock, so the Effective* fields keep their zero values.
        /// </summary>
        private ReferenceComboBox(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
            _specialList = Collections.EmptySequence<ReferenceSpecialListEntry>();
        }

        /// <summary>
        /// Same steps as the main constructor, but passes a given object key to the base class.
        /// </summary>
        [ModelAPIConstructor()]
        internal ReferenceComboBox(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>  parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
        {
            _specialList = Collections.EmptySequence<ReferenceSpecialListEntry>();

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

        /// <summary>Constructor used to read binaries</summary>
        public ReferenceComboBox(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
        {
            // Set first so the field is never null, even if a read below throws.
            _specialList = Collections.EmptySequence<ReferenceSpecialListEntry>();

			// The reads must keep the exact order in which Serialize writes these fields:
			// Mandatory, Width, MarginLeft, MarginTop, EffectiveWidth, EffectiveMarginLeft,
			// SpecialList.
			reader.Read(out _mandatory);
			reader.Read(out _width);
			reader.Read(out _marginLeft);
			reader.Read(out _marginTop);
			reader.Read(out _effectiveWidth);
			reader.Read(out _effectiveMarginLeft);
			// The reader can return null for the list; the next line turns that into an empty
			// sequence.
			reader.Read(out _specialList);
            // Keeps the rule that SpecialList is never null, so callers such as SaveChildren can
            // use SpecialList.Count without a check.
            if (_specialList == null) _specialList = Collections.EmptySequence<ReferenceSpecialListEntry>();
        }
        #endregion

        #region ISSSerializable Members
       	
        /// <summary>
        /// Base fields are written first, then each field of this class in the same order the
        /// reading constructor expects.
        /// </summary>
        public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Each field is written only when the writer asks for that property's metadata.
            if (writer.ShouldSerialize(MandatoryPropertyMetadata))
            	writer.Write(_mandatory);
            if (writer.ShouldSerialize(WidthPropertyMetadata))
            	writer.Write(_width);
            if (writer.ShouldSerialize(MarginLeftPropertyMetadata))
            	writer.Write(_marginLeft);
            if (writer.ShouldSerialize(MarginTopPropertyMetadata))
            	writer.Write(_marginTop);
            if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata))
            	writer.Write(_effectiveWidth);
            if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata))
            	writer.Write(_effectiveMarginLeft);
            // The list is written through the public SpecialList property, unlike the fields
            // above, which are written directly.
            if (writer.ShouldSerialize(SpecialListCollectionMetadata))
                writer.Write<ReferenceSpecialListEntry>(SpecialList);
        }
        #endregion
        
        #region IXmlSerializable Members

        /// <summary>
        /// Width, the margins and the effective values are read as plain attributes; Mandatory is
        /// handled here only when it is not stored as a child element.
        /// </summary>
        public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _width = loader.GetString(WidthPropertyMetadata);
            _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
            _marginTop = loader.GetString(MarginTopPropertyMetadata);
            _effectiveWidth = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(EffectiveWidthPropertyMetadata);
            _effectiveMarginLeft = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
            // When Mandatory is an element, InnerLoadChildren loads it, so nothing is read from
            // the attributes here.
            if (!loader.LoadExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata))
            {
                // SetMandatory is wrapped in ExecuteDuringLoadOrImport, so the expression is set
                // from the attribute text through that call rather than assigned straight into the
                // field.
                ExecuteDuringLoadOrImport(() => {
                      SetMandatory(loader.GetString(MandatoryPropertyMetadata));
                    });
            }
        }

        /// <summary>
        /// Mirrors LoadPropertyAttributes: each attribute is added only if the saver asks for it,
        /// and Mandatory is written as an attribute only when it is not saved as an element.
        /// </summary>
        public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, WidthPropertyMetadata))
                saver.AddAttribute(WidthPropertyMetadata, _width);
            if (saver.ShouldSave(this, MarginLeftPropertyMetadata))
                saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
            if (saver.ShouldSave(this, MarginTopPropertyMetadata))
                saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
            if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
                saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
            if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
                saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
            // SaveChildren uses the same test, so Mandatory ends up in exactly one place, either
            // as attribute or as element.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata))
            {
                if (saver.ShouldSave(this, MandatoryPropertyMetadata))
                    saver.AddAttribute(MandatoryPropertyMetadata, _mandatory);
            }
        }

        /// <summary>
        /// Loads children after the base class; the Mandatory check must match the one in
        /// LoadPropertyAttributes, or the expression would be read twice or not at all.
        /// </summary>
        protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
        {
            base.InnerLoadChildren (loader);
            // Mandatory is read into its collection slot, the one named by
            // MandatoryPropertyDescriptor.CollectionIndex.
            if (loader.LoadExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata))
            	loader.LoadChildren(this, MandatoryPropertyDescriptor.CollectionIndex);
            if (loader.ShouldLoad(SpecialListCollectionMetadata))
            	loader.LoadChildren(this, SpecialListCollectionMetadata.CollectionIndex);
        }

        /// <summary>
        /// The element-side counterpart of SavePropertyAttributes: Mandatory is written here only
        /// in element mode, then SpecialList is written with its count.
        /// </summary>
        public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // Uses the same test as SavePropertyAttributes, so exactly one of the two methods
            // writes Mandatory.
            if (saver.SaveExpressionOrSQLExpressionAsElement(MandatoryPropertyMetadata))
            {
                if (saver.ShouldSave(this,MandatoryPropertyMetadata))
                    saver.SaveChild(MandatoryPropertyMetadata, MandatoryPropertyDescriptor.CollectionIndex, Mandatory);
            }
            
            // Relies on SpecialList never being null, which every constructor guarantees.
            if (saver.ShouldSave(this, SpecialListCollectionMetadata))
                saver.SaveChildren<ReferenceSpecialListEntry>(this, SpecialListCollectionMetadata, SpecialList, SpecialList.Count);
        }
        #endregion
        #region Visitor support
        /// <summary>
        /// Double dispatch: the visitor gets this exact type, so it can pick its ReferenceComboBox
        /// overload.
        /// </summary>
        [DebuggerNonUserCode()]
        public override sealed void Accept(WidgetVisitor visitor)
        {
            visitor.Visit(this);
        }
        
        /// <summary>
        /// Recursive visitors call OnEnter and OnExit through these two methods; the value OnEnter
        /// returns is passed back to the caller.
        /// </summary>
        protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
        {
            return visitor.OnEnter(this);
        }
        
        protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion


        /// <summary>
        /// The widget is shown as an HTML select element.
        /// </summary>
        [DebuggerNonUserCode()]
        public override string HtmlTag { [DebuggerNonUserCode()] get { return "select"; } }

        /// <summary>
        /// Base CSS properties are collected first, then GridLayout adds its own entries to the
        /// same dictionary.
        /// </summary>
        public override void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
        {
            base.GetCssPropertiesFromWidgetProperties(dictionary);
            this.GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
        }

        /// <summary>
        /// Works out the effective width and left margin from the grid layout and stores them on
        /// the widget.
        /// </summary>
        public void InvalidateLayoutCacheProperties()
        {
            // Throws unless the owning module is upgrading or a merge is in progress; at any other
            // time the call fails.
            if (!OwnerESpace.IsUpgrading && OwnerESpace.MergeStep == global::ServiceStudio.Merge.MergeStep.NotMerging)
                throw new InvalidOperationException();
        
            // Each result is assigned through the public property, not the backing field.
            this.EffectiveWidth = GridLayout.ComputeEffectiveWidth();
            this.EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
        }



        /// <summary>
        /// After the base move handling, GridLayout is told the old and new index so its layout
        /// follows the widget's new place among its siblings.
        /// </summary>
        protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
        {
            base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
            this.GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
        }
        
        /// <summary>
        /// After removal, GridLayout gets the old index so it can update the layout around the
        /// empty slot.
        /// </summary>
        protected override void OnAfterRemovedFromParent(int oldIndexInParent)
        {
            base.OnAfterRemovedFromParent(oldIndexInParent);
            this.GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
        }

        /// <summary>
        /// After a merge, raises OnPropertyUpdate for each listed property that wasSet reports as
        /// changed, starting with the base class properties.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(WebWidgets.ReferenceComboBox.MandatoryPropertyMetadata))
                OnPropertyUpdate(WebWidgets.ReferenceComboBox.MandatoryPropertyMetadata);

            if (wasSet(WebWidgets.ReferenceComboBox.WidthPropertyMetadata))
                OnPropertyUpdate(WebWidgets.ReferenceComboBox.WidthPropertyMetadata);

            if (wasSet(WebWidgets.ReferenceComboBox.MarginLeftPropertyMetadata))
                OnPropertyUpdate(WebWidgets.ReferenceComboBox.MarginLeftPropertyMetadata);

            if (wasSet(WebWidgets.ReferenceComboBox.MarginTopPropertyMetadata))
                OnPropertyUpdate(WebWidgets.ReferenceComboBox.MarginTopPropertyMetadata);

            if (wasSet(WebWidgets.ReferenceComboBox.EffectiveWidthPropertyMetadata))
                OnPropertyUpdate(WebWidgets.ReferenceComboBox.EffectiveWidthPropertyMetadata);

            if (wasSet(WebWidgets.ReferenceComboBox.EffectiveMarginLeftPropertyMetadata))
                OnPropertyUpdate(WebWidgets.ReferenceComboBox.EffectiveMarginLeftPropertyMetadata);
        }

        #region PropertyDescriptors

        /// <summary>
        /// Accessors for the Mandatory expression, filled in the static constructor.
        /// </summary>
        private static readonly System.Func<ReferenceComboBox, AbstractExpression> _mandatoryGetter;
        private static readonly System.Action<ReferenceComboBox, AbstractExpression> _mandatorySetter;

        /// <summary>
        /// Collection metadata for Mandatory; its index is the slot where Mandatory is loaded and
        /// saved as a child element.
        /// </summary>
        public static readonly CollectionMetadata MandatoryCollectionMetadata;
        #endregion

        // 
        // ReferenceComboBox's own properties
        //

        #region PropertyDescriptors
        private static readonly System.Func<ReferenceComboBox, ISSSequence<ReferenceSpecialListEntry>> _specialListGetter;
        /// <summary>
        /// Accessor pair for the SpecialList sequence, filled in the static constructor.
        /// </summary>
        private static readonly System.Action<ReferenceComboBox, ISSSequence<ReferenceSpecialListEntry>> _specialListSetter;

        /// <summary>
        /// Checked by Serialize, InnerLoadChildren and SaveChildren before they write or read
        /// SpecialList.
        /// </summary>
        public static readonly CollectionMetadata SpecialListCollectionMetadata;

        #endregion

        #region PropertyDescriptors
        /// <summary>
        /// String-valued layout properties, each with its own reader and writer delegate.
        /// </summary>
        private static readonly System.Func<ReferenceComboBox, string> _widthGetter;
        private static readonly System.Action<ReferenceComboBox, string> _widthSetter;

        private static readonly System.Func<ReferenceComboBox, string> _marginLeftGetter;
        private static readonly System.Action<ReferenceComboBox, string> _marginLeftSetter;

        private static readonly System.Func<ReferenceComboBox, string> _marginTopGetter;
        private static readonly System.Action<ReferenceComboBox, string> _marginTopSetter;

        /// <summary>
        /// Accessors for the two effective layout values that InvalidateLayoutCacheProperties
        /// computes from the grid.
        /// </summary>
        private static readonly System.Func<ReferenceComboBox, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter;
        private static readonly System.Action<ReferenceComboBox, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter;

        private static readonly System.Func<ReferenceComboBox, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter;
        private static readonly System.Action<ReferenceComboBox, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter;

        /// <summary>
        /// Editor descriptor for Mandatory; it has a getter but no setter.
        /// </summary>
        public static readonly ExpressionPropertyDescriptor<WebWidgets.ReferenceComboBox> MandatoryPropertyDescriptor;

        public static readonly WidthPropertyDescriptor<WebWidgets.ReferenceComboBox> WidthPropertyDescriptor;

        public static readonly HorizontalMarginPropertyDescriptor<WebWidgets.ReferenceComboBox> MarginLeftPropertyDescriptor;

        public static readonly VerticalMarginPropertyDescriptor<WebWidgets.ReferenceComboBox> MarginTopPropertyDescriptor;

        /// <summary>
        /// Enum descriptors whose default-value lambdas return EffectiveWidthDefaultValue and
        /// EffectiveMarginLeftDefaultValue.
        /// </summary>
        public static readonly EnumPropertyDescriptor<WebWidgets.ReferenceComboBox, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthPropertyDescriptor;

        public static readonly EnumPropertyDescriptor<WebWidgets.ReferenceComboBox, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor;

        #endregion
        }
    }
}
#pragma warning restore CS1591, CS1573, CS0419, CS1570
