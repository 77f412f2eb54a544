namespace ServiceStudio.Plugin.NRWidgets
{
    using System;
    using System.Collections.Generic;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.NRWebWidgets;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Descriptors;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Descriptors.Builtin;
    using ServiceStudio.PluginAPI.Descriptors.Properties;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Undo;
    using BridaNia.Model;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Mobile;
    using BridaNia.Model.UI.Mobile.Events;
    using BridaNia.Model.UI.Mobile.Widgets;
    using IExpression = BridaNia.Model.IExpression;
    using IExtendedProperty = BridaNia.Model.IExtendedProperty;
    
    /// <summary>
    /// Table in the UI tree uses the Table class to represent itself and it's properties.
    /// </summary>
    sealed class TableRecords : CustomWidget, ITableRecords,  IWidgetWithReplaceableDataDescriptor
    {
        private TableRecords(ObjectKey key)
            : base(key, null)
        {
        }

        public TableRecords(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }

        /// <summary>
        /// The public name-only constructor funnels here with a null key.
        /// </summary>
        [ModelAPIConstructor]
        internal TableRecords(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<TableRecordsDescriptor>.Instance)
        {
        }
        
        public TableRecords(IUndoDeserializer reader)
            : base(reader)
        {
        }
        

        BridaNia.Model.IExpression ITableRecordsSignature.Source
        {
            get
            {
                return (BridaNia.Model.IExpression)TableRecordsDescriptor.SourceProperty.GetValue(this);
            }
        }
        
        /// <summary>
        /// Every member is implemented twice, once for the read-only signature and once for the
        /// editable interface; both must read the same descriptor property to stay consistent.
        /// </summary>
        BridaNia.Model.IExpression ITableRecords.Source
        {
            get
            {
                return (BridaNia.Model.IExpression)TableRecordsDescriptor.SourceProperty.GetValue(this);
            }
        }

        /// <summary>
        /// The source is set from expression text; the new value then reaches OnPropertyChanged,
        /// which refreshes header cell sources.
        /// </summary>
        void ITableRecords.SetSource(string value)
        {
            TableRecordsDescriptor.SourceProperty.SetValue(this, value);
        }
        
        bool ITableRecordsSignature.ShowHeader
        {
            get
            {
                return TableRecordsDescriptor.ShowHeaderProperty.GetValue(this);
            }
        }
        
        bool ITableRecords.ShowHeader
        {
            get
            {
                return TableRecordsDescriptor.ShowHeaderProperty.GetValue(this);
            }
            
            set
            {
                TableRecordsDescriptor.ShowHeaderProperty.SetValue(this, value);
            }
        }
        
        bool ITableRecordsSignature.ExpandedInWebEditor
        {
            get
            {
                return TableRecordsDescriptor.ExpandedInWebEditorProperty.GetValue(this);
            }
        }
        
        bool ITableRecords.ExpandedInWebEditor
        {
            get
            {
                return TableRecordsDescriptor.ExpandedInWebEditorProperty.GetValue(this);
            }
            
            set
            {
                TableRecordsDescriptor.ExpandedInWebEditorProperty.SetValue(this, value);
            }
        }
        
        BridaNia.Model.IExpression ITableRecordsSignature.Style
        {
            get
            {
                return (BridaNia.Model.IExpression)TableRecordsDescriptor.StyleProperty.GetExpression(this);
            }
        }
        
        BridaNia.Model.IExpression ITableRecords.Style
        {
            get
            {
                return (BridaNia.Model.IExpression)TableRecordsDescriptor.StyleProperty.GetExpression(this);
            }
        }

        void ITableRecords.SetStyle(string value)
        {
            TableRecordsDescriptor.StyleProperty.SetValue(this, value);
        }
        
        BridaNia.Model.IExpression ITableRecordsSignature.StyleHeader
        {
            get
            {
                return (BridaNia.Model.IExpression)TableRecordsDescriptor.StyleHeaderProperty.GetExpression(this);
            }
        }
        
        BridaNia.Model.IExpression ITableRecords.StyleHeader
        {
            get
            {
                return (BridaNia.Model.IExpression)TableRecordsDescriptor.StyleHeaderProperty.GetExpression(this);
            }
        }

        void ITableRecords.SetStyleHeader(string value)
        {
            TableRecordsDescriptor.StyleHeaderProperty.SetValue(this, value);
        }
        
        BridaNia.Model.IExpression ITableRecordsSignature.StyleRow
        {
            get
            {
                return (BridaNia.Model.IExpression)TableRecordsDescriptor.StyleRowProperty.GetExpression(this);
            }
        }
        
        BridaNia.Model.IExpression ITableRecords.StyleRow
        {
            get
            {
                return (BridaNia.Model.IExpression)TableRecordsDescriptor.StyleRowProperty.GetExpression(this);
            }
        }

        void ITableRecords.SetStyleRow(string value)
        {
            TableRecordsDescriptor.StyleRowProperty.SetValue(this, value);
        }

        string ITableRecords.Name
        {
            get
            {
                // Name goes through IModelObjectWithName so the model's own naming rules apply.
                return ((IModelObjectWithName)this).Name;
            }

            set
            {
                ((IModelObjectWithName)this).Name = value;
            }
        }
        
        IContentSignature ITableRecordsSignature.HeaderRow
        {
            get
            {
                return (IContentSignature)TableRecordsDescriptor.HeaderRowPlaceholder.Get(this);
            }
        }

        /// <summary>
        /// These casts to IContent assume the placeholder content is editable content and not just
        /// a signature.
        /// </summary>
        IContent ITableRecords.HeaderRow
        {
            get
            {
                return (IContent)TableRecordsDescriptor.HeaderRowPlaceholder.Get(this);
            }
        }

        IContentSignature ITableRecordsSignature.Row
        {
            get
            {
                return (IContentSignature)TableRecordsDescriptor.RowPlaceholder.Get(this);
            }
        }

        IContent ITableRecords.Row
        {
            get
            {
                return (IContent)TableRecordsDescriptor.RowPlaceholder.Get(this);
            }
        }

        IBuiltinEvent ITableRecords.OnSort
        {
            get
            {
                return (IBuiltinEvent)TableRecordsDescriptor.OnSortEvent.GetEventHandler(this);
            }
        }
        
        IEnumerable<IExtendedPropertySignature> ITableRecordsSignature.ExtendedProperties
        {
            get
            {
                return ExtendedPropertiesSequence;
            }
        }
        
        ISequence<IExtendedProperty> ITableRecords.ExtendedProperties
        {
            get
            {
                return ExtendedPropertiesSequence;
            }
        }
        
        /// <summary>
        /// The new extended property is created with this table as owner; the code here does not
        /// add it to the sequence.
        /// </summary>
        IExtendedProperty ITableRecords.CreateExtendedProperty()
        {
            return new ExtendedProperty(this);
        }
        
        ISequence<IEvent> ITableRecords.Events
        {
            get
            {
                return ExtendedEventsSequence;
            }
        }
        
        IEvent ITableRecords.CreateEvent()
        {
            return new ExtendedEvent(this);
        }
        
        protected override AbstractObjectKind ConcreteKind
        {
            get
            {
                return TableRecords.Kind.Instance;
            }
        }

        /// <summary>
        /// Service Studio provides a poll-based mechanism to maintain UI tree consistency in the screen.
        /// Here we decide which kind of widgets we want to process when data changes.
        /// 
        /// In the Table custom widget, we want to process *all* widgets in the tree, because
        /// the user may drag-and-drop a Text widget into the Table header widget.
        /// </summary>
        public AfterReplaceWidgets WidgetTypesToProcess
        {
            get
            {
                return AfterReplaceWidgets.All;
            }
        }

        /// <summary>
        /// Sets the UI tree context for replaced data calculations, which can be itself (when a Table)
        /// or its structure in the ExtendedProperties definition.
        /// </summary>
        public ServiceStudio.PluginAPI.Model.UI.IWidget ContextForAfterReplaceData
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// We use the DataSource to perform some setup procedures before calculating replaced data.
        /// </summary>
        public IWidgetDataSource DataSource
        {
            get
            {
                // The data source is looked up again on each read and can be null when the source
                // expression gives none.
                return PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryGetDataSource(TableRecordsDescriptor.SourceProperty.GetValue(this));
            }
        }

        /// <summary>
        /// Invoked after one of the Table's properties changes. When the Source changes,
        /// the source of the header cells is updated.
        /// </summary>
        /// <param name="changedProperty">A hook to the updated property.</param>
        public override void OnPropertyChanged(IProperty changedProperty)
        {
            // The base handler runs first so the source is already stored when header cells are
            // updated from it.
            base.OnPropertyChanged(changedProperty);

            // Only a Source change updates header cells; the other properties need nothing more
            // here.
            if (changedProperty == TableRecordsDescriptor.SourceProperty)
            {
                TableRecordsDescriptor.Instance.SetHeaderCellsSource(this);
            }
        }

        protected override void AddModelFeaturesUsages(
            Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, Property> addUsage)
        {
            // Inside a reactive email the table also counts as a ReactiveEmailV2 usage, added
            // before the base usages.
            if (PluginAPI.Model.UI.ModelExtensions.IsInsideReactiveEmail(this))
            {
                addUsage(ModelFeatures.ReactiveEmailV2, null);
            }
            
            base.AddModelFeaturesUsages(addUsage);
        }

        /// <summary>
        /// Stores the static information of the Table class.
        /// </summary>
        public new class Kind : CustomWidget.Kind
        {
            /// <summary>
            /// Stores the only instance of this kind.
            /// </summary>
            public readonly static TableRecords.Kind Instance = new TableRecords.Kind();

            /// <summary>
            /// Exposes the model feature that indicates the use of the Table Records widget.
            /// </summary>
            public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature
            {
                get
                {
                    return ModelFeatures.MobileTableRecords;
                }
            }

            /// <summary>
            /// Loads a TableRecords from the service studio ObjectTree, using Table.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new TableRecords(key);
            }

            /// <summary>
            /// Loads a TableRecords from an undo operation, using Table.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new TableRecords(key);
            }

            /// <summary>
            /// Instantiates a Table within the parent object, using the name that we specify.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name,
                CustomObjectDescriptor customObjectDescriptor)
            {
                // Creation is refused for any other descriptor, so a table is never tied to the
                // wrong property definitions.
                if (customObjectDescriptor != CustomObjectDescriptor<TableRecordsDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }

                // A null key lets the base assign a new one.
                return new TableRecords(parent, null, name);
            }

            /// <summary>
            /// Links the UI element to the Table within the mobile tree.
            /// </summary>
            protected override string ConcreteClassTagName
            {
                get
                {
                    // The tag name is stored in saved models; renaming it would stop existing
                    // tables from loading.
                    return "BridaNia.Plugin.NRWidgets.TableRecords";
                }
            }

            public override PluginAPI.Descriptors.CustomObjectDescriptor Descriptor
            {
                get
                {
                    return CustomObjectDescriptor<TableRecordsDescriptor>.Instance;
                }
            }

            /// <summary>
            /// Links the UI element (class) to the Table within the UI tree.
            /// </summary>
            public override System.Type ConcreteInterfaceType
            {
                get
                {
                    return typeof(ITableRecords);
                }
            }

            /// <summary>
            /// Table has a ReferenceTable refer it.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind
            {
                get
                {
                    // This is how references to the table are created as ReferenceTableRecords
                    // instead of full tables.
                    return ReferenceTableRecords.Kind.Instance;
                }
            }

            /// <summary>
            /// Search keywords for the Table Records widget.
            /// </summary>
            public override string Keywords
            {
                get
                {
                    // Keywords are comma-separated; both the spaced and joined spellings are
                    // listed so either search finds the widget.
                    return "table records, tablerecords";
                }
            }
        }
    }
}
