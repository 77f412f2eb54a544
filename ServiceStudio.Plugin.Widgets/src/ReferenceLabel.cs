/*
 * Label variant of ReferenceCustomWidget that exposes ILabelSignature as read-only. Each member
 * reads its value through the static properties of LabelDescriptor, so the values always reflect
 * the descriptor's property storage. The nested Kind is a singleton: it creates instances when
 * objects are loaded or merged, supplies the class tag name, and links the kind back to the
 * LabelDescriptor singleton.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Plugin.Widgets;
using ServiceStudio.PluginAPI.Descriptors;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;

namespace ServiceStudio.Plugin.Widgets
{
    sealed class ReferenceLabel : ReferenceCustomWidget, ILabelSignature
    {
        /// <summary>
        /// Used only by Kind when it creates instances from the loader or during a merge.
        /// </summary>
        private ReferenceLabel(ObjectKey key)
            : base(key)
        { }


        #region Constructors

        /// <summary>
        /// Rebuilds the label from an undo stream.
        /// </summary>
        public ReferenceLabel(IUndoDeserializer reader)
            : base(reader)
        { }
        #endregion


        #region ILabelSignature

        BridaNia.Model.IExpression ILabelSignature.Value
        {
            // The PluginAPI expression is cast to the BridaNia IExpression type; the cast throws
            // if the returned object does not implement it.
            get { return (BridaNia.Model.IExpression)LabelDescriptor.ValueProperty.GetExpression(this); }
        }

        string ILabelSignature.Text
        {
            get { return LabelDescriptor.TextProperty.GetValue(this); }
        }

        BridaNia.Model.UI.IWidgetSignature ILabelSignature.TargetWidget
        {
            get { return LabelDescriptor.TargetWidgetProperty.GetValue(this); }
        }

        #endregion


        #region - ExtendedProperties

        System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> ILabelSignature.ExtendedProperties
        {
            get
            {
                // Returns the base class's extended property sequence as the signature's
                // enumerable.
                return ExtendedPropertiesSequence;
            }
        }

        #endregion


        #region Overriden methods
        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }
        #endregion


        /// <summary>
        /// Singleton kind that creates ReferenceLabel objects and supplies their tag name and
        /// descriptor.
        /// </summary>
        public class Kind : ReferenceCustomWidget.Kind
        {
            public static readonly ReferenceLabel.Kind Instance = new ReferenceLabel.Kind();

            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceLabel(key);
            }

            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceLabel(key);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.Widgets.ReferenceLabel"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                // Links this kind to the LabelDescriptor singleton, which defines the properties
                // that the signature members read.
                get { return CustomObjectDescriptor<LabelDescriptor>.Instance; }
            }
        }
    }
}
