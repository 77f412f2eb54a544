/*
 * Exposes an upload widget reference through the IUploadSignature contract by reading each upload
 * setting back from UploadDescriptor properties stored on the instance. Child widgets come from
 * the widget's one placeholder content. The nested Kind singleton builds instances for loading and
 * merging and binds the type to UploadDescriptor.
 */
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Plugin.NRWidgets.Enumerations;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class ReferenceUpload : ReferenceCustomWidget, IUploadSignature
    {
        /// <summary>
        /// Reached only through the Kind factories below. It passes null as the base constructor's
        /// second argument.
        /// </summary>
        private ReferenceUpload(ObjectKey key)
            : base(key, null)
        {
        }

        /// <summary>
        /// Restores an instance from undo data.
        /// </summary>
        public ReferenceUpload(IUndoDeserializer reader)
            : base(reader)
        {
        }

        BridaNia.Model.IExpression IUploadSignature.FileContent
        {
            // The getters read the expression stored on this instance through the matching
            // UploadDescriptor property. They do not keep their own state.
            get { return (BridaNia.Model.IExpression)UploadDescriptor.FileContentProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression IUploadSignature.FileName
        {
            get { return (BridaNia.Model.IExpression)UploadDescriptor.FileNameProperty.GetExpression(this); }
        }

        Accept IUploadSignature.Accept
        {
            // Accept is read as a typed value rather than an expression, so the property is cast
            // to Property<Accept>.
            get { return ((Property<Accept>)UploadDescriptor.AcceptProperty).GetValue(this); }
        }

        BridaNia.Model.IExpression IUploadSignature.Mandatory
        {
            get { return (BridaNia.Model.IExpression)UploadDescriptor.MandatoryProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression IUploadSignature.Style
        {
            get { return (BridaNia.Model.IExpression)((ExpressionProperty<String>)UploadDescriptor.StyleProperty).GetExpression(this); }
        }

        private IContentSignature GetContent()
        {
            // Single() throws if the widget has zero placeholders or more than one, so Widgets
            // depends on there being exactly one.
            return (IContent)((ICustomWidget)this).Placeholders.Single();
        }

        IEnumerable<IMobileWidgetSignature> IUploadSignature.Widgets
        {
            get { return this.GetContent().Widgets; }
        }

        IEnumerable<IExtendedPropertySignature> IUploadSignature.ExtendedProperties
        {
            get { return ExtendedPropertiesSequence; }
        }

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        public class Kind : ReferenceCustomWidget.Kind
        {
            /// <summary>
            /// Shared instance that ConcreteKind returns for every ReferenceUpload.
            /// </summary>
            public static readonly ReferenceUpload.Kind Instance = new ReferenceUpload.Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceUpload(key);
            }

            /// <summary>
            /// Merging builds the same object as loading.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceUpload(key);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.NRWidgets.ReferenceUpload"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                // Uses UploadDescriptor, the same descriptor whose properties the signature
                // getters read.
                get { return CustomObjectDescriptor<UploadDescriptor>.Instance; }
            }
        }
    }
}
