/*
 * Implements the Upload widget's model object by forwarding each IUpload and IUploadSignature
 * member to the matching static property or event on UploadDescriptor, so values are kept in the
 * descriptor's property storage rather than in fields of this class. Both interfaces expose the
 * same getters, and only IUpload adds setters and Set methods. Child widgets are reached through
 * the widget's single content placeholder. The nested Kind singleton tells the model framework how
 * to create Upload instances when loading, merging or adding to a parent, and which descriptor,
 * interface and reference kind belong to them.
 */
#pragma warning disable S103
#pragma warning disable S104

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile;
using BridaNia.MetaModel.ModelFeatures;

using ServiceStudio.Model;
using ServiceStudio.Undo;

using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Descriptors.Builtin;

using ServiceStudio.Plugin.NRWidgets;
using static ServiceStudio.Model.NRWebWidgets;
namespace ServiceStudio.Plugin.NRWidgets {

    internal sealed class Upload:
        CustomWidget
        ,IUpload
        ,IUploadSignature
    {
        /// <summary>
        /// This key-only constructor has no parent and is what Kind uses for objects created from
        /// the loader or during a merge.
        /// </summary>
        private Upload(BridaNia.ObjectKeys.ObjectKey key) : base(key, null) { }

        /// <summary>
        /// Creates a new named widget with no key by going through the descriptor-aware constructor
        /// below.
        /// </summary>
        public Upload(AbstractObject parent, string name) : this(parent, null, name) { }

        /// <summary>
        /// This is the main creation path, and it attaches the UploadDescriptor singleton, the same
        /// instance that Kind.CreateInstanceInParent requires.
        /// </summary>
        [ModelAPIConstructor]
        internal Upload(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<UploadDescriptor>.Instance) { }

        /// <summary>
        /// Rebuilds the object from an undo reader.
        /// </summary>
        public Upload(IUndoDeserializer reader) : base(reader) { }
        /// <summary>
        /// The signature getter and the IUpload getter return the same descriptor expression, cast
        /// to the model IExpression type.
        /// </summary>
        BridaNia.Model.IExpression IUploadSignature.FileContent
        {
            get
            {
                 return (BridaNia.Model.IExpression)UploadDescriptor.FileContentProperty.GetExpression(this);
            }
        }

        BridaNia.Model.IExpression IUpload.FileContent
        {
            get
            {
                 return (BridaNia.Model.IExpression)UploadDescriptor.FileContentProperty.GetExpression(this);
            }
        }

        /// <summary>
        /// Stores the given string through the descriptor's FileContent property. FileName and
        /// Style follow the same pattern.
        /// </summary>
        void IUpload.SetFileContent(System.String value)
        {
            UploadDescriptor.FileContentProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IUploadSignature.FileName
        {
            get
            {
                 return (BridaNia.Model.IExpression)UploadDescriptor.FileNameProperty.GetExpression(this);
            }
        }

        BridaNia.Model.IExpression IUpload.FileName
        {
            get
            {
                 return (BridaNia.Model.IExpression)UploadDescriptor.FileNameProperty.GetExpression(this);
            }
        }

        void IUpload.SetFileName(System.String value)
        {
            UploadDescriptor.FileNameProperty.SetValue(this, value);
        }

        /// <summary>
        /// Accept is an enumeration value rather than an expression, so it is read and written
        /// directly, and only IUpload gets a setter.
        /// </summary>
        global::ServiceStudio.Plugin.NRWidgets.Enumerations.Accept IUploadSignature.Accept
        {
            get
            {
                 return UploadDescriptor.AcceptProperty.GetValue(this);
            }
        }

        global::ServiceStudio.Plugin.NRWidgets.Enumerations.Accept IUpload.Accept
        {
            get
            {
                 return UploadDescriptor.AcceptProperty.GetValue(this);
            }
            set
            {
                UploadDescriptor.AcceptProperty.SetValue(this, value);
            }
        }

        BridaNia.Model.IExpression IUploadSignature.Mandatory
        {
            get
            {
                 return (BridaNia.Model.IExpression)UploadDescriptor.MandatoryProperty.GetExpression(this);
            }
        }

        BridaNia.Model.IExpression IUpload.Mandatory
        {
            get
            {
                 return (BridaNia.Model.IExpression)UploadDescriptor.MandatoryProperty.GetExpression(this);
            }
        }

        /// <summary>
        /// There are two overloads, one taking a string and the other a Boolean, and both store
        /// through MandatoryProperty.
        /// </summary>
        void IUpload.SetMandatory(System.String value)
        {
            UploadDescriptor.MandatoryProperty.SetValue(this, value);
        }

        void IUpload.SetMandatory(Boolean value)
        {
            UploadDescriptor.MandatoryProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IUploadSignature.Style
        {
            get
            {
                 return (BridaNia.Model.IExpression)UploadDescriptor.StyleProperty.GetExpression(this);
            }
        }

        BridaNia.Model.IExpression IUpload.Style
        {
            get
            {
                 return (BridaNia.Model.IExpression)UploadDescriptor.StyleProperty.GetExpression(this);
            }
        }

        void IUpload.SetStyle(System.String value)
        {
            UploadDescriptor.StyleProperty.SetValue(this, value);
        }

        /// <summary>
        /// IUpload.Name reads and writes the IModelObjectWithName name, so both views always show
        /// the same value.
        /// </summary>
        string IUpload.Name
        {
            get
            {
                return ((IModelObjectWithName)this).Name;
            }
            set
            {
                ((IModelObjectWithName)this).Name = value;
            }
        }

        private BridaNia.Model.UI.Mobile.IContent GetContent()
        {
            // Enumerable.Single throws unless the widget has exactly one placeholder. That
            // placeholder is then cast to IContent, so Widgets and CreateWidget fail if it is of
            // another type.
            return (BridaNia.Model.UI.Mobile.IContent)global::System.Linq.Enumerable.Single(((ICustomWidget)this).Placeholders);
        }

        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature> IUploadSignature.Widgets
        {
            get
            {
                return (this.GetContent()).Widgets;
            }
        }

        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidget> IUpload.Widgets
        {
            get
            {
                return (this.GetContent()).Widgets;
            }
        }

        /// <summary>
        /// New child widgets are created inside that single content placeholder.
        /// </summary>
        TWidget IUpload.CreateWidget<TWidget>(System.String name, BridaNia.Model.IKey key)
        {
            return (this.GetContent()).CreateWidget<TWidget>(name, key);
        }

        BridaNia.Model.UI.Mobile.Events.IBuiltinEvent IUpload.OnChange
        {
            get
            {
                // Returns the descriptor's handler object for the OnChange event, cast to
                // IBuiltinEvent.
                return (BridaNia.Model.UI.Mobile.Events.IBuiltinEvent)UploadDescriptor.OnChangeEvent.GetEventHandler(this);
            }
        }

        IEnumerable<BridaNia.Model.IExtendedPropertySignature> IUploadSignature.ExtendedProperties
        {
            get
            {
                // Both interfaces return the same ExtendedPropertiesSequence instance.
                return ExtendedPropertiesSequence;
            }
        }

        BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> IUpload.ExtendedProperties
        {
            get
            {
                return ExtendedPropertiesSequence;
            }
        }

        BridaNia.Model.IExtendedProperty IUpload.CreateExtendedProperty()
        {
            // Constructs a new ExtendedProperty with this widget passed to its constructor.
            // CreateEvent below does the same for ExtendedEvent.
            return new ServiceStudio.Model.ExtendedProperty(this);
        }

        BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> IUpload.Events
        {
            get
            {
                return ExtendedEventsSequence;
            }
        }

        BridaNia.Model.UI.Mobile.Events.IEvent IUpload.CreateEvent()
        {
            return new ServiceStudio.Model.ExtendedEvent(this);
        }

        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind
        {
            get
            {
                // Returns the singleton Kind, which holds the creation rules for this class.
                return Upload.Kind.Instance;
            }
        }


        /// <summary>
        /// This singleton describes Upload to the model framework.
        /// </summary>
        public class Kind : CustomWidget.Kind
        {
                #region "Singleton"

                public static readonly Upload.Kind Instance = new Upload.Kind();

                #endregion


                #region Abstract Implementacion

                /// <summary>
                /// Both the loader and merge paths build the object from its key alone, with no
                /// parent or name.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Upload(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Upload(key);
                }

                public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
                {
                    // The descriptor is compared by reference against the UploadDescriptor
                    // singleton, and any other descriptor throws InvalidOperationException instead
                    // of creating an Upload.
                    if(customObjectDescriptor != CustomObjectDescriptor<UploadDescriptor>.Instance)
                    {
                        throw new InvalidOperationException("Object descriptor is not of the correct type");
                    }

                    return new Upload(parent, null, name);
                }

                protected override string ConcreteClassTagName
                {
                    get
                    {
                         return "BridaNia.Plugin.NRWidgets.Upload";
                    }
                }

                public override CustomObjectDescriptor Descriptor
                {
                    get
                    {
                         return CustomObjectDescriptor<UploadDescriptor>.Instance;
                    }
                }


                public override Type ConcreteInterfaceType
                {
                    get
                    {
                        return typeof(IUpload);
                    }
                }


                public override ServiceStudio.Model.AbstractObjectKind ReferenceObjectKind
                {
                    get
                    {
                        // Links this kind to the kind of ReferenceUpload.
                        return ReferenceUpload.Kind.Instance;
                    }
                }


                #endregion
        }


    }
}
