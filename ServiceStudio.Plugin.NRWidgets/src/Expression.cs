/*
 * Models an expression widget whose data lives in properties defined on ExpressionDescriptor: each
 * interface member reads or writes one of those properties on this instance rather than holding
 * its own fields. The same data is reachable through the read-only IExpressionSignature and the
 * editable IExpression, and both call the same descriptor property, so they agree. The nested Kind
 * singleton creates instances for the loader, for merges and for placement under a parent, and
 * links this widget to ReferenceExpression through ReferenceObjectKind.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.Model.UI.Mobile;
using System;
using System.Collections.Generic;
using ServiceStudio.Undo;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using Plugins = BridaNia.Model.Plugins;
using MetaModel = BridaNia.MetaModel;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Events;
using IExtendedProperty = BridaNia.Model.IExtendedProperty;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class Expression: CustomWidget, IExpression
    {
        /// <summary>
        /// Private and reached only through Kind's loader and merge factories; unlike the
        /// parent-based constructors it passes a null descriptor rather than the
        /// ExpressionDescriptor singleton.
        /// </summary>
        private Expression(ObjectKey key): base(key, (CustomObjectDescriptor) null)
        {
        }

        /// <summary>
        /// Delegates to the attributed constructor with a null key, so callers that know only the
        /// parent and name never supply a key.
        /// </summary>
        public Expression(ServiceStudio.Model.AbstractObject parent, string name): this(parent, (BridaNia.ObjectKeys.ObjectKey) null, name)
        {
        }

        [ServiceStudio.Model.ModelAPIConstructorAttribute]
        internal Expression(ServiceStudio.Model.AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name): base(parent, key, name, (CustomObjectDescriptor) CustomObjectDescriptor<ExpressionDescriptor>.Instance)
        {
        }

        public Expression(IUndoDeserializer reader): base(reader)
        {
        }

        /// <summary>
        /// BridaNia.Model.IExpression is written out in full to tell the model's expression type
        /// apart from the widget interface IExpression this class implements; the descriptor's
        /// expression object is cast to that type.
        /// </summary>
        BridaNia.Model.IExpression IExpressionSignature.Value
            => (BridaNia.Model.IExpression) ExpressionDescriptor.ValueProperty.GetExpression(this);

        BridaNia.Model.IExpression IExpression.Value => (BridaNia.Model.IExpression) ExpressionDescriptor.ValueProperty.GetExpression(this);

        /// <summary>
        /// Takes the value as text and stores it through the same descriptor property that both
        /// Value getters read.
        /// </summary>
        void IExpression.SetValue(string value) {
            ExpressionDescriptor.ValueProperty.SetValue(this, value);
        }

        string IExpressionSignature.Example {
            get => ExpressionDescriptor.ExampleProperty.GetValue(this);
        }

        string IExpression.Example
        {
            get => ExpressionDescriptor.ExampleProperty.GetValue(this);
            set => ExpressionDescriptor.ExampleProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IExpressionSignature.Style
            => (BridaNia.Model.IExpression) ExpressionDescriptor.StyleProperty.GetExpression(this);

        BridaNia.Model.IExpression IExpression.Style {
            get => (BridaNia.Model.IExpression) ExpressionDescriptor.StyleProperty.GetExpression(this);
        }

        void IExpression.SetStyle(string value) {
            ExpressionDescriptor.StyleProperty.SetValue(this, value);
        }

        /// <summary>
        /// Forwards to the name held through IModelObjectWithName, so a rename through either
        /// interface changes one stored name.
        /// </summary>
        string IExpression.Name {
            get => ((IModelObjectWithName) this).Name;
            set => ((IModelObjectWithName) this).Name = value;
        }

        IEnumerable<IExtendedPropertySignature> IExpressionSignature.ExtendedProperties => ExtendedPropertiesSequence;

        ISequence<IExtendedProperty> IExpression.ExtendedProperties => ExtendedPropertiesSequence;

        IExtendedProperty IExpression.CreateExtendedProperty() {
            return new ExtendedProperty(this);
        }

        ISequence<IEvent> IExpression.Events => ExtendedEventsSequence;

        IEvent IExpression.CreateEvent() {
            return new ExtendedEvent(this);
        }

        protected override AbstractObjectKind ConcreteKind { get; } = Kind.Instance;

        /// <summary>
        /// Width forwards to the base widget's member, with no storage of its own.
        /// </summary>
        string IExpression.Width {
            get => Width;
            set => Width = value;
        }

        public new class Kind: CustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Expression(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Expression(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Only the ExpressionDescriptor singleton itself is accepted; any other descriptor
                // throws InvalidOperationException before an object is built, and a match builds
                // the widget with a null key.
                if (customObjectDescriptor != CustomObjectDescriptor<ExpressionDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }

                return new Expression(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.Expression";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<ExpressionDescriptor>.Instance;

            public override Type ConcreteInterfaceType => typeof (IExpression);

            /// <summary>
            /// Points to the kind of ReferenceExpression, the read-only counterpart that reports
            /// the same ExpressionDescriptor.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind => ReferenceExpression.Kind.Instance;
        }
    }
}
