/*
 * Implements the Image widget model object, whose settings are stored in properties defined by
 * ImageDescriptor. Its nested Kind is the singleton factory used when an image is loaded, merged
 * or added under a parent, and it refuses any descriptor other than ImageDescriptor's. Each
 * interface member reads or writes through the matching descriptor property, so IImageSignature
 * gives read access and IImage adds setters. UpdatePropertiesBasedOnType clears the image sources
 * that don't match the selected Type. AddModelFeaturesUsages reports the reactive email feature
 * for binary images placed inside a reactive email.
 */
using System;
using System.Collections.Generic;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.Undo;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Events;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using BridaNia.Model.UI.Mobile.Widgets;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class Image : Model.NRWebWidgets.CustomWidget, IImage
    {
        /// <summary>
        /// Factory and metadata for Image objects. ConcreteKind returns its Instance.
        /// </summary>
        public class Kind : Model.NRWebWidgets.CustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();

            /// <summary>
            /// The loader and merge paths build images from a key alone, through the private
            /// constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new Image(key);
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new Image(key);
            /// <summary>
            /// Compares by reference against the ImageDescriptor singleton and throws for any other
            /// descriptor. The new image is created with a null key.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<ImageDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new Image(parent, null, name);
            }
            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.Image";
            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<ImageDescriptor>.Instance;
            public override System.Type ConcreteInterfaceType => typeof(IImage);
            /// <summary>
            /// References to an image use ReferenceImage's kind.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind => ReferenceImage.Kind.Instance;
        }

        #region Construction

        private Image(ObjectKey key) : base(key, null) { }

        public Image(AbstractObject parent, string name) : this(parent, null, name) { }

        /// <summary>
        /// Attaches the ImageDescriptor singleton to every image built through this constructor.
        /// </summary>
        [ModelAPIConstructor]
        internal Image(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<ImageDescriptor>.Instance) { }

        public Image(IUndoDeserializer reader) : base(reader) { }

        #endregion

        #region Settings

        /// <summary>
        /// Type selects which image source applies, and UpdatePropertiesBasedOnType switches on it.
        /// </summary>
        Enumerations.Type IImageSignature.Type => ImageDescriptor.TypeProperty.GetValue(this);

        Enumerations.Type IImage.Type
        {
            get => ImageDescriptor.TypeProperty.GetValue(this);
            set => ImageDescriptor.TypeProperty.SetValue(this, value);
        }

        BridaNia.Model.UI.IImageSignature IImageSignature.Image => ImageDescriptor.ImageProperty.GetValue(this);
        BridaNia.Model.UI.IImageSignature IImage.Image
        {
            get => ImageDescriptor.ImageProperty.GetValue(this);
            set => ImageDescriptor.ImageProperty.SetValue(this, value);
        }

        /// <summary>
        /// Url is read as an expression from UrlProperty, while SetUrl writes a plain string into
        /// the same property.
        /// </summary>
        BridaNia.Model.IExpression IImageSignature.Url => (BridaNia.Model.IExpression)ImageDescriptor.UrlProperty.GetExpression(this);
        BridaNia.Model.IExpression IImage.Url => (BridaNia.Model.IExpression)ImageDescriptor.UrlProperty.GetExpression(this);

        void IImage.SetUrl(string value) => ImageDescriptor.UrlProperty.SetValue(this, value);

        BridaNia.Model.IExpression IImageSignature.ImageContent => (BridaNia.Model.IExpression)ImageDescriptor.ImageContentProperty.GetExpression(this);

        BridaNia.Model.IExpression IImage.ImageContent => (BridaNia.Model.IExpression)ImageDescriptor.ImageContentProperty.GetExpression(this);

        void IImage.SetImageContent(string value) => ImageDescriptor.ImageContentProperty.SetValue(this, value);
        /// <summary>
        /// The byte[] overload lets callers store raw image bytes in the same property that the
        /// string overload writes.
        /// </summary>
        void IImage.SetImageContent(byte[] value) => ImageDescriptor.ImageContentProperty.SetValue(this, value);

        BridaNia.Model.UI.IImageSignature IImageSignature.DefaultImage => ImageDescriptor.DefaultImageProperty.GetValue(this);
        BridaNia.Model.UI.IImageSignature IImage.DefaultImage
        {
            get => ImageDescriptor.DefaultImageProperty.GetValue(this);
            set => ImageDescriptor.DefaultImageProperty.SetValue(this, value);
        }


        BridaNia.Model.IExpression IImageSignature.Style => (BridaNia.Model.IExpression)ImageDescriptor.StyleProperty.GetExpression(this);
        BridaNia.Model.IExpression IImage.Style => (BridaNia.Model.IExpression)ImageDescriptor.StyleProperty.GetExpression(this);
        void IImage.SetStyle(string value) => ImageDescriptor.StyleProperty.SetValue(this, value);
        
        /// <summary>
        /// Name goes through IModelObjectWithName, so both views share one name.
        /// </summary>
        string IImage.Name
        {
            get => ((IModelObjectWithName)this).Name;
            set => ((IModelObjectWithName)this).Name = value;
        }
        
        /// <summary>
        /// Both interface views share the same ExtendedPropertiesSequence.
        /// </summary>
        IEnumerable<BridaNia.Model.IExtendedPropertySignature> IImageSignature.ExtendedProperties => ExtendedPropertiesSequence;
        BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> IImage.ExtendedProperties => ExtendedPropertiesSequence;
        /// <summary>
        /// Builds an ExtendedProperty with this image as its argument.
        /// </summary>
        BridaNia.Model.IExtendedProperty IImage.CreateExtendedProperty() => new ExtendedProperty(this);
        
        /// <summary>
        /// Events come from ExtendedEventsSequence, and CreateEvent builds an ExtendedEvent with
        /// this image as its argument.
        /// </summary>
        BridaNia.Model.ISequence<IEvent> IImage.Events => ExtendedEventsSequence;
        IEvent IImage.CreateEvent() => new ExtendedEvent(this);

        #endregion //Settings

        #region Behaviours

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        /// <summary>
        /// Keeps only the source that matches Type: Binary keeps ImageContent, External keeps Url
        /// and Static keeps Image. Any other Type value changes nothing.
        /// </summary>
        internal void UpdatePropertiesBasedOnType()
        {
            var image = this as IImage;
            switch (image.Type)
            {
                case Enumerations.Type.Binary:
                    // Custom widgets need to be updated in the model for the changes to take effect in the modules inside eSpace
                    image.SetUrl(String.Empty);
                    image.Image = null;
                    break;
                case Enumerations.Type.External:
                    image.Image = null;
                    // The cast to byte[] chooses between the two SetImageContent overloads, which
                    // a bare null could not do.
                    image.SetImageContent((byte[])null);
                    break;
                case Enumerations.Type.Static:
                    // Custom widgets need to be updated in the model for the changes to take effect in the modules inside eSpace 
                    image.SetUrl(String.Empty);
                    image.SetImageContent((byte[])null);
                    break;
            }
        }

        protected override void AddModelFeaturesUsages(Action<ModelFeature, Property> addUsage)
        {
            // Reports ReactiveEmailV2 only for a Binary image inside a reactive email. The base
            // usages are added in every case.
            if (this.IsInsideReactiveEmail() && (this as IImage).Type == Enumerations.Type.Binary)
            {
                addUsage(ModelFeatures.ReactiveEmailV2, null);
            }
            base.AddModelFeaturesUsages(addUsage);
        }
        #endregion // Behaviours
    }
}
