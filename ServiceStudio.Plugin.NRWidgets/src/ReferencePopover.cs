/*
 * Provides the reference form of the popover widget, which Popover.Kind names as its reference
 * kind. It implements only the read-only IPopoverSignature. Width, style, the expansion flag, both
 * content placeholders and the extended properties are read through the same PopoverDescriptor
 * definitions and base sequence that Popover uses. Its kind creates instances from a loader or a
 * merge and reports the popover descriptor.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using static ServiceStudio.Model.NRWebWidgets;
using BridaNia.Model.UI.Mobile.Events;
using System.Collections.Generic;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Plugin.NRWidgets
{
	sealed class ReferencePopover : ReferenceCustomWidget, IPopoverSignature
    {
        /// <summary>
        /// This singleton kind supplies the tag name and descriptor for reference popovers.
        /// </summary>
        public class Kind : ReferenceCustomWidget.Kind
        {
			public static readonly ReferencePopover.Kind Instance = new ReferencePopover.Kind();

            /// <summary>
            /// Loading and merging both create the reference through the private key-only
            /// constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferencePopover(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferencePopover(key);
            }

            /// <summary>
            /// This tag name is distinct from Popover's, so the two classes are tagged apart.
            /// </summary>
            protected override string ConcreteClassTagName
            {
                get
                {
                    return "BridaNia.Plugin.NRWidgets.ReferencePopover";
                }
            }

            /// <summary>
            /// Shares the PopoverDescriptor singleton with Popover, so both classes read the same
            /// property definitions.
            /// </summary>
            public override CustomObjectDescriptor Descriptor
            {
                get
                {
                    return CustomObjectDescriptor<PopoverDescriptor>.Instance;
                }
            }
        }

		private ReferencePopover(ObjectKey key) : base(key, null) { }

        public ReferencePopover(IUndoDeserializer reader) : base(reader) { }

        #region IPopoverSignature

        /// <summary>
        /// Each getter reads the value held by the shared descriptor definition for this reference
        /// object.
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
            get { return PopoverDescriptor.ExpandedInWebEditorProperty.GetValue(this); }
        }

        /// <summary>
        /// The placeholders are cast to IContentSignature, and the cast throws if a placeholder
        /// does not implement it.
        /// </summary>
        IContentSignature IPopoverSignature.TopContent
        {
            get { return (IContentSignature)PopoverDescriptor.TopContentPlaceholder.Get(this); }
        }

        IContentSignature IPopoverSignature.BottomContent
        {
            get { return (IContentSignature)PopoverDescriptor.BottomContentPlaceholder.Get(this); }
        }

        IEnumerable<BridaNia.Model.IExtendedPropertySignature> IPopoverSignature.ExtendedProperties
        {
            get
            {
                return ExtendedPropertiesSequence;
            }
        }

        #endregion

        /// <summary>
        /// Every reference popover reports the same singleton kind.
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
