/*
 * Provides the model object for the popover widget and its kind, which builds instances from a
 * loader, a merge or a parent. Stored values live in the definitions held by PopoverDescriptor:
 * width, style, the editor expansion flag, and the top and bottom content placeholders. The class
 * implements IPopoverSignature read-only and IPopover read-write, both explicitly. Every member of
 * both routes to the same descriptor definitions or base sequences, so the two views always agree.
 * The kind names ReferencePopover's kind as its reference kind.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Mobile.Events;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;

namespace ServiceStudio.Plugin.NRWidgets
{
    sealed class Popover : CustomWidget, IPopover
    {
        /// <summary>
        /// This singleton kind ties the popover model class to its tag name, its descriptor, the
        /// IPopover interface and the reference kind.
        /// </summary>
        public class Kind : CustomWidget.Kind
        {
            public static readonly Popover.Kind Instance = new Popover.Kind();

            /// <summary>
            /// Loading and merging both create the popover through the private key-only
            /// constructor, with no parent.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new Popover(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new Popover(key);
            }

            /// <summary>
            /// Only the PopoverDescriptor singleton is accepted and anything else throws. The
            /// popover is then created under the parent with a null key.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<PopoverDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");

                return new Popover(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                get
                {
                    return "BridaNia.Plugin.NRWidgets.Popover";
                }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get
                {
                    return CustomObjectDescriptor<PopoverDescriptor>.Instance;
                }
            }

            public override Type ConcreteInterfaceType
            {
                get
                {
                    return typeof(IPopover);
                }
            }

            /// <summary>
            /// Pairs this kind with ReferencePopover's kind, the read-only signature
            /// implementation.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind
            {
                get
                {
                    return ReferencePopover.Kind.Instance;
                }
            }
        }

        private Popover(ObjectKey key) : base(key, null) { }

        /// <summary>
        /// Passes a null key to the ModelAPIConstructor overload below.
        /// </summary>
        public Popover(AbstractObject parent, string name)
            : this(parent, null, name)
        { }

        /// <summary>
        /// Every parented construction ends here, binding the popover to the PopoverDescriptor
        /// singleton.
        /// </summary>
        [ModelAPIConstructor]
        internal Popover(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<PopoverDescriptor>.Instance)
        {
        }

        /// <summary>
        /// Rebuilds a popover from undo data through the base deserializing constructor.
        /// </summary>
        public Popover(IUndoDeserializer reader) : base(reader) { }

        #region IPopoverSignature

        /// <summary>
        /// The signature members are getters only. They read the same descriptor definitions that
        /// the IPopover members read and write.
        /// </summary>
        int? IPopoverSignature.PopoverWidth
        {
            get
            {
                return PopoverDescriptor.PopoverWidthProperty.GetValue(this);
            }
        }

        BridaNia.Model.IExpression IPopoverSignature.Style
        {
            get
            {
                return (BridaNia.Model.IExpression)PopoverDescriptor.StyleProperty.GetExpression(this);
            }
        }

        bool IPopoverSignature.ExpandedInWebEditor
        {
            get
            {
                return PopoverDescriptor.ExpandedInWebEditorProperty.GetValue(this);
            }
        }

        /// <summary>
        /// The setter goes through the IModelObjectWithName implementation rather than assigning
        /// Name directly, so the base's naming path handles the change.
        /// </summary>
        string IPopover.Name
        {
            get
            {
                return Name;
            }
            set
            {
                ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)this).Name = value;
            }
        }

        /// <summary>
        /// The placeholder object is cast to IContentSignature, and the cast throws if it does not
        /// implement that interface.
        /// </summary>
        IContentSignature IPopoverSignature.TopContent
        {
            get
            {
                return (IContentSignature)PopoverDescriptor.TopContentPlaceholder.Get(this);
            }
        }

        IContentSignature IPopoverSignature.BottomContent
        {
            get
            {
                return (IContentSignature)PopoverDescriptor.BottomContentPlaceholder.Get(this);
            }
        }

        /// <summary>
        /// Both extended-property views return the same base sequence.
        /// </summary>
        IEnumerable<BridaNia.Model.IExtendedPropertySignature> IPopoverSignature.ExtendedProperties
        {
            get
            {
                return ExtendedPropertiesSequence;
            }
        }

        BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> IPopover.ExtendedProperties
        {
            get
            {
                return ExtendedPropertiesSequence;
            }
        }

        /// <summary>
        /// The new ExtendedProperty gets this popover as its constructor argument. CreateEvent
        /// below follows the same pattern for events.
        /// </summary>
        BridaNia.Model.IExtendedProperty IPopover.CreateExtendedProperty()
        {
            return new ExtendedProperty(this);
        }

        BridaNia.Model.ISequence<IEvent> IPopover.Events
        {
            get
            {
                return ExtendedEventsSequence;
            }
        }

        IEvent IPopover.CreateEvent()
        {
            return new ExtendedEvent(this);
        }

        /// <summary>
        /// The setter writes through the descriptor property, so
        /// IPopoverSignature.ExpandedInWebEditor sees the new value.
        /// </summary>
        bool IPopover.ExpandedInWebEditor
        {
            get
            {
                return PopoverDescriptor.ExpandedInWebEditorProperty.GetValue(this);
            }
            set
            {
                PopoverDescriptor.ExpandedInWebEditorProperty.SetValue(this, value);
            }
        }

        int? IPopover.PopoverWidth
        {
            get
            {
                return PopoverDescriptor.PopoverWidthProperty.GetValue(this);
            }
            set
            {
                PopoverDescriptor.PopoverWidthProperty.SetValue(this, value);
            }
        }

        /// <summary>
        /// The getter returns the stored expression, while SetStyle takes a plain string value.
        /// </summary>
        BridaNia.Model.IExpression IPopover.Style
        {
            get
            {
                return (BridaNia.Model.IExpression)PopoverDescriptor.StyleProperty.GetExpression(this);
            }
        }

        void IPopover.SetStyle(string value)
        {
            PopoverDescriptor.StyleProperty.SetValue(this, value);
        }

        IContent IPopover.TopContent
        {
            get
            {
                return (IContent)PopoverDescriptor.TopContentPlaceholder.Get(this);
            }
        }

        IContent IPopover.BottomContent
        {
            get
            {
                return (IContent)PopoverDescriptor.BottomContentPlaceholder.Get(this);
            }
        }

        #endregion

        /// <summary>
        /// Every popover reports the same singleton kind.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind
        {
            get
            {
                return Kind.Instance;
            }
        }
    }
}
