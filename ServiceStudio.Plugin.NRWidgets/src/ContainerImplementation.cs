/*
 * Adapts the container custom widget to the mobile model's IContainer and IContainerSignature
 * interfaces. Most members read or write a ContainerDescriptor property on this instance, so the
 * state lives in the base widget's descriptor-backed properties rather than in fields. Content,
 * child widgets and widget creation go through the single placeholder, while visibility, extended
 * properties and events come from the base class. The nested Kind supplies the object kind that
 * creates containers when loading, merging or adding one to a parent.
 */
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using MetaCustomWidget = ServiceStudio.Model.NRWebWidgets.CustomWidget;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using IContentSignature = BridaNia.Model.UI.Mobile.IContentSignature;
using ServiceStudio.Model;
using Type = System.Type;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed partial class Container : IContainerSignature
    {
        /// <summary>
        /// Public entry point for creating a container under a parent with no predetermined key.
        /// </summary>
        public Container(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }

        #region ISetWidget implementation
        Align IContainerSignature.Align =>
            ContainerDescriptor.AlignProperty.GetValue(this);

        /// <summary>
        /// Both the signature getter and the IContainer accessors map to the same AlignProperty, so
        /// the read-only view and the editable view return the same value.
        /// </summary>
        Align IContainer.Align
        {
            get => ContainerDescriptor.AlignProperty.GetValue(this);
            set => ContainerDescriptor.AlignProperty.SetValue(this, value);
        }

        #endregion

        #region IContainer implementation

        #region IVisibleWidget implementation

        bool IContainerSignature.VisibleWasExpression =>
            ContainerDescriptor.VisibleWasExpressionProperty.GetValue(this);

        bool IContainer.VisibleWasExpression
        {
            get => ContainerDescriptor.VisibleWasExpressionProperty.GetValue(this);
            set => ContainerDescriptor.VisibleWasExpressionProperty.SetValue(this, value);
        }

        #endregion

        #region IAnimateWidget implementation

        bool IContainerSignature.Animate =>
            ContainerDescriptor.AnimateProperty.GetValue(this);

        bool IContainer.Animate
        {
            get => ContainerDescriptor.AnimateProperty.GetValue(this);
            set => ContainerDescriptor.AnimateProperty.SetValue(this, value);
        }

        #endregion

        #region IStyleableWidget implementation

        /// <summary>
        /// The direct cast throws InvalidCastException if the stored expression does not implement
        /// the BridaNia IExpression interface.
        /// </summary>
        BridaNia.Model.IExpression IContainerSignature.Style =>
            (BridaNia.Model.IExpression)ContainerDescriptor.StyleProperty.GetExpression(this);

        BridaNia.Model.IExpression IContainer.Style =>
            (BridaNia.Model.IExpression)ContainerDescriptor.StyleProperty.GetExpression(this);

        #endregion

        #region INameableWidget implementation

        string IContainer.Name
        {
            get { return Name; }
            // The setter goes through the IModelObjectWithName implementation rather than
            // assigning Name directly.
            set { ((IModelObjectWithName)this).Name = value; }
        }

        #endregion

        #region IAbstractWidgetWithContent implementation

        /// <summary>
        /// Single throws unless the widget has exactly one placeholder, which is then cast to
        /// IContent. Every Widgets and CreateWidget call depends on this.
        /// </summary>
        private IContent GetContent()
        {
            var placeholders = ((ICustomWidget)this).Placeholders;
            return (IContent)placeholders.Single();
        }

        IEnumerable<IMobileWidgetSignature> IContainerSignature.Widgets => GetContent().Widgets;
        IEnumerable<IMobileWidget> IContainer.Widgets => GetContent().Widgets;

        /// <summary>
        /// Delegates creation to the content placeholder, passing the same name and key.
        /// </summary>
        T IContainer.CreateWidget<T>(string name, BridaNia.Model.IKey key)
        {
            return GetContent().CreateWidget<T>(name, key);
        }

        #endregion
        #endregion

        BridaNia.Model.IExpression IContainer.Visible => base.Visible;

        IEnumerable<BridaNia.Model.IExtendedPropertySignature> IContainerSignature.ExtendedProperties => base.ExtendedPropertiesSequence;
        BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> IContainer.ExtendedProperties => base.ExtendedPropertiesSequence;

        /// <summary>
        /// Each call returns a new extended property owned by this container; it is not added to
        /// ExtendedProperties here.
        /// </summary>
        BridaNia.Model.IExtendedProperty IContainer.CreateExtendedProperty()
        {
            return new ExtendedProperty(this);
        }

        BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> IContainer.Events => base.ExtendedEventsSequence;

        BridaNia.Model.UI.Mobile.Events.IEvent IContainer.CreateEvent()
        {
            return new ExtendedEvent(this);
        }

        protected override AbstractObjectKind ConcreteKind => Container.Kind.Instance;

        public class Kind : MetaCustomWidget.Kind
        {
            /// <summary>
            /// Shared singleton returned by ConcreteKind, so every Container reports this same
            /// kind.
            /// </summary>
            public static readonly Container.Kind Instance = new Container.Kind();

            /// <summary>
            /// The loader and merge paths pass only a key, so the descriptor is null at
            /// construction.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Container(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Container(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Compared by reference against the container descriptor singleton; any other
                // descriptor throws InvalidOperationException before anything is created.
                if (customObjectDescriptor != CustomObjectDescriptor<ContainerDescriptor>.Instance)
                {
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                }

                return new Container(parent, null, name);
            }

            #region implementation
            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.NRWidgets.Container"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<ContainerDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType
            {
                get { return typeof(IContainer); }
            }

            public override AbstractObjectKind ReferenceObjectKind
            {
                get { return ReferenceContainer.Kind.Instance; }
            }
            #endregion
        }

        #region Constructors
        private Container(ObjectKey key)
            : base(key, (CustomObjectDescriptor)null) { }

        [ServiceStudio.Model.ModelAPIConstructorAttribute]
        internal Container(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<ContainerDescriptor>.Instance)
        {
        }

        /// <summary>
        /// Rebuilds a container from undo data through the base class.
        /// </summary>
        public Container(IUndoDeserializer reader)
            : base(reader)
        {
        }
        #endregion

        void IContainer.SetVisible(string text)
        {
            base.SetVisible(text);
        }

        /// <summary>
        /// Stores the raw text through StyleProperty, while the Style getters read it back as an
        /// expression.
        /// </summary>
        void IContainer.SetStyle(string value)
        {
            ContainerDescriptor.StyleProperty.SetValue(this, value);
        }
    }
}
