/*
 * Model object for a row cell custom widget governed by RowCellDescriptor. It implements
 * IRowCellSignature for reading and IRowCell for editing, and each matching pair of members
 * resolves to the same state. Style goes through the descriptor's StyleProperty, child widgets go
 * through the single content placeholder, and extended properties and events go through the base
 * sequences. The nested Kind singleton creates instances when loading, merging or adding under a
 * parent. It refuses any other descriptor and names ReferenceRowCell's kind as its reference
 * counterpart.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class RowCell : CustomWidget, IRowCell
    {
        /// <summary>
        /// Full constructor used by CreateInstanceFromLoader
        /// </summary>
        /// <param name="key">Key given to this instance by the save/deserializer mechanism</param>
        private RowCell(BridaNia.ObjectKeys.ObjectKey key)
            : base(key, null)
        {
        }

        /// <summary>
        /// Public form for callers without a key; it forwards a null key, as CreateInstanceInParent
        /// also does.
        /// </summary>
        public RowCell(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }

        /// <summary>
        /// Both parent-based construction paths end here, which binds the RowCellDescriptor
        /// instance to the new cell.
        /// </summary>
        [ModelAPIConstructor]
        internal RowCell(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<RowCellDescriptor>.Instance)
        {
        }

        public RowCell(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
        {
        }

        #region State

        BridaNia.Model.IExpression IRowCellSignature.Style
        {
            get { return (BridaNia.Model.IExpression)RowCellDescriptor.StyleProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression IRowCell.Style
        {
            get { return (BridaNia.Model.IExpression)RowCellDescriptor.StyleProperty.GetExpression(this); }
        }

        /// <summary>
        /// Writes the raw string into StyleProperty; both Style getters read it back as an
        /// expression.
        /// </summary>
        void IRowCell.SetStyle(string value)
        {
            RowCellDescriptor.StyleProperty.SetValue(this, value);
        }

        #endregion

        #region Content

        /// <summary>
        /// Forwards to the model object's own name, so reading or writing through IRowCell affects
        /// that same value.
        /// </summary>
        string IRowCell.Name
        {
            get { return ((IModelObjectWithName)this).Name; }
            set { ((IModelObjectWithName)this).Name = value; }
        }

        /// <summary>
        /// Single() throws unless the cell has exactly one placeholder, so every content member
        /// below depends on that.
        /// </summary>
        private BridaNia.Model.UI.Mobile.IContent GetContent()
        {
            return (BridaNia.Model.UI.Mobile.IContent)((ServiceStudio.PluginAPI.Model.UI.ICustomWidget)this).Placeholders.Single();
        }

        IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature> IRowCellSignature.Widgets
        {
            get { return GetContent().Widgets; }
        }

        IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidget> IRowCell.Widgets
        {
            get { return GetContent().Widgets; }
        }

        /// <summary>
        /// New widgets are created inside the content placeholder, so they appear in both Widgets
        /// views.
        /// </summary>
        T IRowCell.CreateWidget<T>(string name, BridaNia.Model.IKey key)
        {
            return GetContent().CreateWidget<T>(name, key);
        }

        IEnumerable<BridaNia.Model.IExtendedPropertySignature> IRowCellSignature.ExtendedProperties
        {
            get { return ExtendedPropertiesSequence; }
        }

        BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> IRowCell.ExtendedProperties
        {
            get { return ExtendedPropertiesSequence; }
        }

        /// <summary>
        /// Each call creates a new extended property bound to this cell.
        /// </summary>
        BridaNia.Model.IExtendedProperty IRowCell.CreateExtendedProperty()
        {
            return new Model.ExtendedProperty(this);
        }

        BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> IRowCell.Events
        {
            get { return ExtendedEventsSequence; }
        }

        BridaNia.Model.UI.Mobile.Events.IEvent IRowCell.CreateEvent()
        {
            return new Model.ExtendedEvent(this);
        }
        #endregion

        protected override AbstractObjectKind ConcreteKind
        {
            get { return RowCell.Kind.Instance; }
        }

        public new class Kind : CustomWidget.Kind
        {
            public static readonly RowCell.Kind Instance = new RowCell.Kind();

            public Kind() {}

            public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature
            {
                get { return ModelFeatures.MobileTableRecords; }
            }

            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new RowCell(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new RowCell(key);
            }

            /// <summary>
            /// Throws InvalidOperationException for any descriptor other than the RowCellDescriptor
            /// instance; otherwise it creates a keyless cell under the given parent.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<RowCellDescriptor>.Instance)
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");

                return new RowCell(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.NRWidgets.RowCell"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<RowCellDescriptor>.Instance; }
            }

            public override System.Type ConcreteInterfaceType
            {
                get { return typeof(IRowCell); }
            }

            /// <summary>
            /// Links this kind to ReferenceRowCell's kind singleton.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind
            {
                get { return ReferenceRowCell.Kind.Instance; }
            }
        }
    }
}
