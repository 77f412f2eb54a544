/*
 * Exposes a table records widget that is reached through a reference, as a read-only
 * ITableRecordsSignature view. Each getter reads its value from the static property and
 * placeholder definitions on TableRecordsDescriptor and casts the result to the signature type.
 * The nested Kind singleton creates instances from a key, supplies the class tag and points at the
 * same TableRecordsDescriptor singleton that TableRecords.Kind uses. TableRecords.Kind names this
 * kind as its ReferenceObjectKind.
 */
namespace ServiceStudio.Plugin.NRWidgets
{
    using System.Collections.Generic;
    using BridaNia.Model;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Mobile;
    using BridaNia.Model.UI.Mobile.Widgets;
    using BridaNia.ObjectKeys;
    using ServiceStudio.PluginAPI.Descriptors;
    using ServiceStudio.Undo;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.NRWebWidgets;
    
    /// <summary>
    /// The user-defined Table in the UI tree uses the ReferenceTable class, although it has no behavior besides the name,
    /// it is used internally whenever a widget refers to the Table using another name.
    /// </summary>
    sealed class ReferenceTableRecords : ReferenceCustomWidget, ITableRecordsSignature
    {
        /// <summary>
        /// Private, so instances built from a bare key only come from Kind.CreateInstanceFromLoader
        /// and Kind.CreateInstanceOnMerge. Null is passed as the base's second argument.
        /// </summary>
        private ReferenceTableRecords(ObjectKey key)
            : base(key, null)
        {
        }

        /// <summary>
        /// Rebuilds the object from an undo stream.
        /// </summary>
        public ReferenceTableRecords(IUndoDeserializer reader)
            : base(reader)
        {
        }
        
        /// <summary>
        /// Source uses GetValue and a cast, while the style getters below use GetExpression. An
        /// explicit cast like this throws InvalidCastException for a non-expression value.
        /// </summary>
        BridaNia.Model.IExpression ITableRecordsSignature.Source
        {
            get
            {
                return (BridaNia.Model.IExpression)TableRecordsDescriptor.SourceProperty.GetValue(this);
            }
        }
        
        /// <summary>
        /// The descriptor property is typed, so the bool comes back without a cast, unlike the
        /// expression getters.
        /// </summary>
        bool ITableRecordsSignature.ShowHeader
        {
            get
            {
                return TableRecordsDescriptor.ShowHeaderProperty.GetValue(this);
            }
        }
        
        bool ITableRecordsSignature.ExpandedInWebEditor
        {
            get
            {
                return TableRecordsDescriptor.ExpandedInWebEditorProperty.GetValue(this);
            }
        }
        
        BridaNia.Model.IExpression ITableRecordsSignature.Style
        {
            get
            {
                return (BridaNia.Model.IExpression)TableRecordsDescriptor.StyleProperty.GetExpression(this);
            }
        }
        
        BridaNia.Model.IExpression ITableRecordsSignature.StyleHeader
        {
            get
            {
                return (BridaNia.Model.IExpression)TableRecordsDescriptor.StyleHeaderProperty.GetExpression(this);
            }
        }
        
        BridaNia.Model.IExpression ITableRecordsSignature.StyleRow
        {
            get
            {
                return (BridaNia.Model.IExpression)TableRecordsDescriptor.StyleRowProperty.GetExpression(this);
            }
        }
        
        /// <summary>
        /// Returns the header row content held by the descriptor's placeholder.
        /// </summary>
        IContentSignature ITableRecordsSignature.HeaderRow
        {
            get
            {
                return (IContentSignature)TableRecordsDescriptor.HeaderRowPlaceholder.Get(this);
            }
        }

        IContentSignature ITableRecordsSignature.Row
        {
            get
            {
                return (IContentSignature)TableRecordsDescriptor.RowPlaceholder.Get(this);
            }
        }
        
        
        /// <summary>
        /// Returns the base class's extended properties sequence directly rather than a copy made
        /// here.
        /// </summary>
        IEnumerable<IExtendedPropertySignature> ITableRecordsSignature.ExtendedProperties
        {
            get
            {
                return ExtendedPropertiesSequence;
            }
        }
        
        
        /// <summary>
        /// Every instance reports the one shared Kind.Instance.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind
        {
            get
            {
                return ReferenceTableRecords.Kind.Instance;
            }
        }

        /// <summary>
        /// Stores the static information of the ReferenceTable class.
        /// </summary>
        public new class Kind : ReferenceCustomWidget.Kind
        {
            /// <summary>
            /// Stores the only instance of this kind.
            /// </summary>
            public readonly static new Kind Instance = new Kind();

            /// <summary>
            /// Exposes the model feature that indicates the use of the Table Records widget.
            /// </summary>
            public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature
            {
                // Reports the same model feature as TableRecords.Kind, so a reference counts as a
                // use of the same feature.
                get
                {
                    return ModelFeatures.MobileTableRecords;
                }
            }

            /// <summary>
            /// Builds the object with only its key, through the private constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceTableRecords(key);
            }

            /// <summary>
            /// Merging uses the same key-only construction as loading.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceTableRecords(key);
            }

            protected override string ConcreteClassTagName
            {
                get
                {
                    // Differs from TableRecords.Kind's tag only in the final class name.
                    return "BridaNia.Plugin.NRWidgets.ReferenceTableRecords";
                }
            }

            public override PluginAPI.Descriptors.CustomObjectDescriptor Descriptor
            {
                get
                {
                    // Returns the same TableRecordsDescriptor singleton that the getters above
                    // read from.
                    return CustomObjectDescriptor<TableRecordsDescriptor>.Instance;
                }
            }
        }
    }
}
