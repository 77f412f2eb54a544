/*
 * Keeps a table widget's layout settings (cell height, cell spacing, width, left and top margins),
 * two computed values (effective width and effective left margin) and an extended-properties
 * collection, and moves them between the object, the undo stream and XML. Metadata, field
 * accessors and property descriptors are built once per type; the metadata identifies each value
 * to the serializers and to property-update events. Constructors that take a parent fill unset
 * values with defaults under the write lock, while the undo constructor reads fields back in the
 * order Serialize writes them. GridLayout recomputes the effective values after init and is told
 * when the table moves or leaves its parent.
 */
namespace ServiceStudio.Model {
	using System;
    using System.Text;

	using BridaNia.RuntimeCommon;
	using BridaNia.MetaModel.Enumerations;
	using BridaNia.Model.Implementation;
	using BridaNia.Model.Implementation.Enumerations;
	using BridaNia.ObjectKeys;

	using ServiceStudio.Serialization;
	using ServiceStudio.Undo;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Model.Concurrency;

	public static partial class WebWidgets {
		public abstract partial class AbstractTable : AbstractTopLevelWidget {
        /// <summary>
        /// Each concrete table decides how a blank row is built and returned.
        /// </summary>
        public abstract global::ServiceStudio.Model.WebWidgets.AbstractRow AddEmptyRow();
        /// <summary>
        /// Each concrete table supplies its own row sequence.
        /// </summary>
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.WebWidgets.AbstractRow> AllRows { get; }
            /// <summary>
            /// Static accessors that read and write the backing fields directly, not through the
            /// public properties. They are assigned once in the static constructor.
            /// </summary>
            private static readonly Func<AbstractTable, string> _cellHeightGetter;
            private static readonly Func<AbstractTable, int?> _cellSpacingGetter;
            private static readonly Func<AbstractTable, string> _widthGetter;
            private static readonly Func<AbstractTable, string> _marginLeftGetter;
            private static readonly Func<AbstractTable, string> _marginTopGetter;
            private static readonly Func<AbstractTable, EffectiveWidthType> _effectiveWidthGetter;
            private static readonly Func<AbstractTable, EffectiveMarginLeftType> _effectiveMarginLeftGetter;
            private static readonly Func<AbstractTable, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter;
            private static readonly Action<AbstractTable, string> _cellHeightSetter;
            private static readonly Action<AbstractTable, int?> _cellSpacingSetter;
            private static readonly Action<AbstractTable, string> _widthSetter;
            private static readonly Action<AbstractTable, string> _marginLeftSetter;
            private static readonly Action<AbstractTable, string> _marginTopSetter;
            private static readonly Action<AbstractTable, EffectiveWidthType> _effectiveWidthSetter;
            private static readonly Action<AbstractTable, EffectiveMarginLeftType> _effectiveMarginLeftSetter;
            private static readonly Action<AbstractTable, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter;
            /// <summary>
            /// Metadata objects that identify each value to ShouldSerialize, ShouldSave, the
            /// attribute loader and CallEventsForMergedProperties. Serialization and update events
            /// for a property depend on passing the matching instance.
            /// </summary>
            public static readonly PropertyMetadata CellHeightPropertyMetadata;
            public static readonly PropertyMetadata CellSpacingPropertyMetadata;
            public static readonly PropertyMetadata WidthPropertyMetadata;
            public static readonly PropertyMetadata MarginLeftPropertyMetadata;
            public static readonly PropertyMetadata MarginTopPropertyMetadata;
            public static readonly PropertyMetadata EffectiveWidthPropertyMetadata;
            public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata;
            /// <summary>
            /// Its Index selects the child collection that InnerLoadChildren asks the loader to
            /// fill.
            /// </summary>
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;

            #region PropertyDescriptors

            /// <summary>
            /// Static field initializers run before this body, so the descriptors declared below
            /// are built while the metadata fields are still null. They stay correct only because
            /// they reach metadata through lambdas that read the field when called, not when
            /// constructed.
            /// </summary>
            static AbstractTable() {
                _cellHeightGetter                               = delegate(AbstractTable obj) { return obj._cellHeight; };
                _cellHeightSetter                               = delegate(AbstractTable obj, string val) { obj._cellHeight = val; };
                _cellSpacingGetter                              = delegate(AbstractTable obj) { return obj._cellSpacing; };
                _cellSpacingSetter                              = delegate(AbstractTable obj, int? val) { obj._cellSpacing = val; };
                _widthGetter                                    = delegate(AbstractTable obj) { return obj._width; };
                _widthSetter                                    = delegate(AbstractTable obj, string val) { obj._width = val; };
                _marginLeftGetter                               = delegate(AbstractTable obj) { return obj._marginLeft; };
                _marginLeftSetter                               = delegate(AbstractTable obj, string val) { obj._marginLeft = val; };
                _marginTopGetter                                = delegate(AbstractTable obj) { return obj._marginTop; };
                _marginTopSetter                                = delegate(AbstractTable obj, string val) { obj._marginTop = val; };

                _effectiveWidthGetter                           = delegate(AbstractTable obj) { return obj._effectiveWidth; };
                _effectiveWidthSetter                           = delegate(AbstractTable obj, EffectiveWidthType val) { obj._effectiveWidth = val; };
                _effectiveMarginLeftGetter                      = delegate(AbstractTable obj) { return obj._effectiveMarginLeft; };
                _effectiveMarginLeftSetter                      = delegate(AbstractTable obj, EffectiveMarginLeftType val) { obj._effectiveMarginLeft = val; };

                // The five user-facing style values share identical metadata arguments apart from
                // their names.
                CellHeightPropertyMetadata                      = new PropertyMetadata("CellHeight", "CellHeight", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                CellSpacingPropertyMetadata                     = new PropertyMetadata("CellSpacing", "CellSpacing", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                WidthPropertyMetadata                           = new PropertyMetadata("Width", "Width", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginLeftPropertyMetadata                      = new PropertyMetadata("MarginLeft", "MarginLeft", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginTopPropertyMetadata                       = new PropertyMetadata("MarginTop", "MarginTop", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                // The two computed values pass null as the second name and true as the last flag,
                // unlike the five style values above.
                EffectiveWidthPropertyMetadata                  = new PropertyMetadata("EffectiveWidth", null, false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                EffectiveMarginLeftPropertyMetadata             = new PropertyMetadata("EffectiveMarginLeft", null, false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

                _extendedPropertiesGetter                       = delegate(AbstractTable obj) { return obj._extendedProperties; };
                _extendedPropertiesSetter                       = delegate(AbstractTable obj, ISSSequence<ExtendedProperty> val) { obj._extendedProperties = val; };
                // The collection is tagged with typeof(ExtendedProperty.Kind) and the "All"
                // argument; these are its only non-null, non-boolean settings besides the index
                // and name.
                ExtendedPropertiesCollectionMetadata            = new CollectionMetadata(CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof (ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);
            }

            /// <summary>
            /// Unlike the field accessors above, these descriptors get and set through the public
            /// properties, so any logic in those properties runs. Their default-value lambda
            /// returns null, so they report no computed default.
            /// </summary>
            public static NonGridSizePropertyDescriptor<AbstractTable> CellHeightPropertyDescriptor                             = new NonGridSizePropertyDescriptor<AbstractTable>(new PropertyDescriptorInfo(PropertyType.CellHeight, "CellHeight", "Cell Height", null, null, false, false, false, true, true, true, false, (IObject obj) => null, null), (AbstractTable o) => CellHeightPropertyMetadata, delegate(AbstractTable obj) { return obj.CellHeight; }, delegate(AbstractTable obj, string val) { obj.CellHeight = val; });
            public static NullableIntegerPropertyDescriptor<AbstractTable> CellSpacingPropertyDescriptor                   = new NullableIntegerPropertyDescriptor<AbstractTable>(new PropertyDescriptorInfo(PropertyType.CellSpacing, "CellSpacing", "Cell Spacing", null, null, false, false, false, true, true, true, false, (IObject obj) => null, null), (AbstractTable o) => CellSpacingPropertyMetadata, delegate(AbstractTable obj) { return obj.CellSpacing; }, delegate(AbstractTable obj, int? val) { obj.CellSpacing = val; });
            public static WidthPropertyDescriptor<AbstractTable> WidthPropertyDescriptor                                   = new WidthPropertyDescriptor<AbstractTable>(new PropertyDescriptorInfo(PropertyType.Width, "Width", "Width", null, null, false, false, false, true, false, true, false, (IObject obj) => null, null), (AbstractTable o) => WidthPropertyMetadata, delegate(AbstractTable obj) { return obj.Width; }, delegate(AbstractTable obj, string val) { obj.Width = val; });
            public static HorizontalMarginPropertyDescriptor<AbstractTable> MarginLeftPropertyDescriptor                   = new HorizontalMarginPropertyDescriptor<AbstractTable>(new PropertyDescriptorInfo(PropertyType.MarginLeft, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false, (IObject obj) => null, null), (AbstractTable o) => MarginLeftPropertyMetadata, delegate(AbstractTable obj) { return obj.MarginLeft; }, delegate(AbstractTable obj, string val) { obj.MarginLeft = val; });
            public static VerticalMarginPropertyDescriptor<AbstractTable> MarginTopPropertyDescriptor                     = new VerticalMarginPropertyDescriptor<AbstractTable>(new PropertyDescriptorInfo(PropertyType.MarginTop, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false, (IObject obj) => null, null), (AbstractTable o) => MarginTopPropertyMetadata, delegate(AbstractTable obj) { return obj.MarginTop; }, delegate(AbstractTable obj, string val) { obj.MarginTop = val; });

            /// <summary>
            /// The default comes from the instance's EffectiveWidthDefaultValue. The IObject is
            /// cast to AbstractTable, so passing any other object type throws InvalidCastException.
            /// </summary>
            public static EnumPropertyDescriptor<AbstractTable, EffectiveWidthType> EffectiveWidthPropertyDescriptor 
                = new EnumPropertyDescriptor<AbstractTable, EffectiveWidthType>(new PropertyDescriptorInfo(PropertyType.EffectiveWidth, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false, (IObject obj) => ((AbstractTable)obj).EffectiveWidthDefaultValue, null), (AbstractTable o) => EffectiveWidthPropertyMetadata, delegate(AbstractTable obj) { return obj.EffectiveWidth; }, delegate(AbstractTable obj, EffectiveWidthType val) { obj.EffectiveWidth = val; });
            /// <summary>
            /// Same pattern as EffectiveWidth, with the default taken from
            /// EffectiveMarginLeftDefaultValue.
            /// </summary>
            public static EnumPropertyDescriptor<AbstractTable, EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor
                = new EnumPropertyDescriptor<AbstractTable, EffectiveMarginLeftType>(new PropertyDescriptorInfo(PropertyType.EffectiveWidth, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false, (IObject obj) => ((AbstractTable)obj).EffectiveMarginLeftDefaultValue, null), (AbstractTable o) => EffectiveMarginLeftPropertyMetadata, delegate(AbstractTable obj) { return obj.EffectiveMarginLeft; }, delegate(AbstractTable obj, EffectiveMarginLeftType val) { obj.EffectiveMarginLeft = val; });

            #endregion

            /// <summary>
            /// Fills in only what is still unset: a null Width, or an enum still equal to None. A
            /// value already assigned is kept. For example, a non-null Width stays as it is while
            /// an EffectiveWidth of None becomes EffectiveWidthDefaultValue. Both callers hold the
            /// write lock around this call.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (Width == null) {
                    Width = WidthDefaultValue;
                }
                if (EffectiveWidth == EffectiveWidthType.None) {
                    EffectiveWidth = EffectiveWidthDefaultValue;
                }
                if (EffectiveMarginLeft == EffectiveMarginLeftType.None) {
                    EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
                }
            }

			/// <summary>
			/// Each typed-parent overload casts to IParent so that all of them funnel into one
			/// constructor. A null parent passes through the cast unchanged.
			/// </summary>
			protected AbstractTable(Nodes.AbstractWebContentNode parent) : this((IParent<AbstractTopLevelWidget>)parent) { // parent may be null
			}

			protected AbstractTable(WebWidgets.CustomPlaceholderWidget parent) : this((IParent<AbstractTopLevelWidget>)parent) { // parent may be null
			}

			protected AbstractTable(WebWidgets.AbstractCell parent) : this((IParent<AbstractTopLevelWidget>)parent) { // parent may be null
			}

			protected AbstractTable(WebWidgets.AbstractContainer parent) : this((IParent<AbstractTopLevelWidget>)parent) { // parent may be null
			}

			protected AbstractTable(WebWidgets.IfBranch parent) : this((IParent<AbstractTopLevelWidget>)parent) { // parent may be null
			}

			protected AbstractTable(WebWidgets.ListRecords parent) : this((IParent<AbstractTopLevelWidget>)parent) { // parent may be null
			}

			protected AbstractTable(WebWidgets.Link parent) : this((IParent<AbstractTopLevelWidget>)parent) { // parent may be null
			}

			protected AbstractTable(WebWidgets.EmailLink parent) : this((IParent<AbstractTopLevelWidget>)parent) { // parent may be null
			}

			protected AbstractTable(WebWidgets.Placeholder parent) : this((IParent<AbstractTopLevelWidget>)parent) { // parent may be null
			}

			protected AbstractTable(WebWidgets.PlaceholderArgument parent) : this((IParent<AbstractTopLevelWidget>)parent) { // parent may be null
			}

			/// <summary>
			/// The collection is set to an empty sequence before anything else, so
			/// ExtendedProperties is never null for a new table.
			/// </summary>
			protected AbstractTable(IParent<AbstractTopLevelWidget> parent) : base(parent) { // parent may be null
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
				
				// Defaults are assigned through the property setters inside the write lock. The
				// finally block releases the lock even if assigning a default throws.
				EnterWriteLock();
				try {
					InitializeDefaultValues();
				} finally {
					ExitWriteLock(); 
				}
			}

            /// <summary>
            /// The base init runs first, then the effective values are recomputed from the grid,
            /// and only after that is GridLayout notified.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                InvalidateLayoutCacheProperties();
                GridLayout.OnAfterWidgetInit();
            }

			/// <summary>
			/// Unlike the parent constructors, this one neither applies defaults nor takes the
			/// lock. Fields keep their type defaults unless assigned later, for example by
			/// LoadPropertyAttributes.
			/// </summary>
			protected AbstractTable(ObjectKey key) : base(key) {
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
			}

			/// <summary>
			/// Same steps as the parent-only constructor, with an explicit key passed to the base.
			/// </summary>
			protected internal AbstractTable(IParent<AbstractTopLevelWidget> parent,ObjectKey key) : base(parent,key) { // parent may be null
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
				
				EnterWriteLock();
				try {
					InitializeDefaultValues();
				} finally {
					ExitWriteLock(); 
				}
			}

			/// <summary>
			/// The read order must match the write order in Serialize: cell height, cell spacing,
			/// width, margin left, margin top, effective width, effective margin left, then
			/// extended properties. Any mismatch shifts every later value.
			/// </summary>
			protected AbstractTable(IUndoDeserializer reader) : base(reader) {
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();

				reader.Read(out _cellHeight);
				reader.Read(out _cellSpacing);
				reader.Read(out _width);
				reader.Read(out _marginLeft);
				reader.Read(out _marginTop);

				reader.Read(out _effectiveWidth);
				reader.Read(out _effectiveMarginLeft);
                // This read replaces the empty sequence assigned above.
                reader.Read(out _extendedProperties);

                // Restores the non-null invariant if the stream held no sequence, so later Count
                // and enumeration calls do not fail.
                if (_extendedProperties == null) _extendedProperties = Collections.EmptySequence<ExtendedProperty>();

			}

			/// <summary>
			/// The base writes first, then each value goes out only if the writer asks for its
			/// metadata. The order here must stay aligned with the IUndoDeserializer constructor.
			/// </summary>
			public override void Serialize(IBinarySerializer writer) {
				base.Serialize(writer);

				if (writer.ShouldSerialize(CellHeightPropertyMetadata)) {
					writer.Write(_cellHeight);
				}
				if (writer.ShouldSerialize(CellSpacingPropertyMetadata)) {
					writer.Write(_cellSpacing);
				}
                if (writer.ShouldSerialize(WidthPropertyMetadata))
                {
					writer.Write(_width);
				}
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata))
                {
					writer.Write(_marginLeft);
				}
                if (writer.ShouldSerialize(MarginTopPropertyMetadata))
                {
					writer.Write(_marginTop);
				}
				if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata)) {
					writer.Write(_effectiveWidth);
				}
				if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata)) {
					writer.Write(_effectiveMarginLeft);
				}
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
                {
                    // The collection is written through the property, not the field.
                    writer.Write(ExtendedProperties);
                }
			}

			/// <summary>
			/// Assigns fields directly, so no setter logic or OnPropertyUpdate runs. Every field is
			/// overwritten with whatever the loader returns for its metadata. Extended properties
			/// are not read here but in InnerLoadChildren.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);
				_cellHeight = loader.GetString(CellHeightPropertyMetadata);
				_cellSpacing = loader.GetNullableInteger(CellSpacingPropertyMetadata);
				_width = loader.GetString(WidthPropertyMetadata);
				_marginLeft = loader.GetString(MarginLeftPropertyMetadata);
				_marginTop = loader.GetString(MarginTopPropertyMetadata);
				_effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);
				_effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
			}

			/// <summary>
			/// Each value becomes an attribute only when the saver accepts its metadata. The same
			/// metadata instances are used by LoadPropertyAttributes, which reads them back.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, CellHeightPropertyMetadata)) {
                    saver.AddAttribute(CellHeightPropertyMetadata, _cellHeight);
				}
				if (saver.ShouldSave(this, CellSpacingPropertyMetadata)) {
                    saver.AddAttribute(CellSpacingPropertyMetadata, _cellSpacing);
				}
                if (saver.ShouldSave(this, WidthPropertyMetadata))
                {
                    saver.AddAttribute(WidthPropertyMetadata, _width);
                }
                if (saver.ShouldSave(this, MarginLeftPropertyMetadata))
                {
                    saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
                }
                if (saver.ShouldSave(this, MarginTopPropertyMetadata))
                {
                    saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
                }
                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata)) {
					saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
				}
				if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata)) {
					saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
				}
			}

			/// <summary>
			/// Extended properties are stored as child elements rather than attributes. They are
			/// loaded here by collection index, after the base children.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, ExtendedPropertiesCollectionMetadata.Index);
                }
            }

            /// <summary>
            /// The mirror of InnerLoadChildren. The current count is passed along with the
            /// sequence.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
				base.SaveChildren(saver);

                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
                {
                    saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
                }
            }

            /// <summary>
            /// Tables always render with the same element name.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public string HtmlTag {
            [System.Diagnostics.DebuggerNonUserCode]
            get {
					return "table";
				}
			}

            /// <summary>
            /// GridLayout adds its properties first. Cell spacing is then converted to a pixel
            /// value and parsed as border spacing into the same dictionary.
            /// </summary>
            public virtual void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
                CssParser.ParseBorderSpacing(CellSpacing.ToCssProperty("px"), dictionary);                
            }

            /// <summary>
            /// Both effective values are recomputed from the current grid and stored through their
            /// setters. Call this after anything that changes the layout; OnAfterInit does so.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            /// <summary>
            /// The base handling runs first, then GridLayout is given the old and new positions so
            /// it can adjust.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// After base removal, GridLayout is given the index the table held before removal.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }

            /// <summary>
            /// Tables contribute no inherited CSS unless a subclass overrides this.
            /// </summary>
            public virtual void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) { }

            /// <summary>
            /// Any collection update, whatever the collection or reason, clears the verify cache of
            /// every direct ExtendedProperty child.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                this.GetDirectChildrenOfType<ExtendedProperty>().Apply(extProp => extProp.InvalidateSelfVerifyCache());
            }

            /// <summary>
            /// Raises OnPropertyUpdate for each of the seven values that wasSet reports as merged.
            /// The extended-properties collection is not covered here.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(CellHeightPropertyMetadata)) { OnPropertyUpdate(CellHeightPropertyMetadata); }
                if (wasSet(CellSpacingPropertyMetadata)) { OnPropertyUpdate(CellSpacingPropertyMetadata); }
                if (wasSet(WidthPropertyMetadata)) { OnPropertyUpdate(WidthPropertyMetadata); }
                if (wasSet(MarginLeftPropertyMetadata)) { OnPropertyUpdate(MarginLeftPropertyMetadata); }
                if (wasSet(MarginTopPropertyMetadata)) { OnPropertyUpdate(MarginTopPropertyMetadata); }
                if (wasSet(EffectiveWidthPropertyMetadata)) { OnPropertyUpdate(EffectiveWidthPropertyMetadata); }
                if (wasSet(EffectiveMarginLeftPropertyMetadata)) { OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata); }
            }

		}
	}
}
