/*
 * Describes an upload widget to the designer host. This includes its bindable properties, its
 * runtime properties, its change event and its single content placeholder, plus how it reacts to
 * edits, validation and drag-and-drop. On initialization, and whenever Accept changes outside the
 * expression editor, the descriptor deletes the widget's children and rebuilds them. Image mode
 * gets an image with a "Change" overlay, and Video or Any mode gets an icon plus caption text.
 * OnPropertyUpdate and ValidateProperty dispatch by property name to private handlers. Dropping a
 * binary-data element binds it to FileContent and can seed the inner image's default picture.
 */
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.UI;

using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.PluginAPI.Model;

using ServiceStudio.Plugin.NRWidgets.Enumerations;

using BridaNia.Model.UI.Mobile;

using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;
using Type = System.Type;
using IPlaceholderWidget = ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget;

namespace ServiceStudio.Plugin.NRWidgets
{
    [CustomObject("{eec3cf75-55d2-6881-6413-3d1e344d0935}")]
    [CustomServiceStudioObject(DisplayName="Upload", Description = "Control allowing users to select a file.", Icon = "Upload.ico", IsShownInTools = true, NameIsOptional = false, DefaultName = "Upload")]
    internal sealed class UploadDescriptor : CustomWidgetDescriptor<UploadDescriptor>, IUploadWidgetDescriptor, IGenericInputWidgetDescriptor
    {
        /// <summary>
        /// Binds the uploaded bytes to a variable that must have the BinaryData type.
        /// OnFileContentPropertyUpdated copies the bound expression text into the inner image
        /// widget, so Image mode previews the selected file.
        /// </summary>
        public static readonly VariableProperty FileContentProperty = 
            new VariableProperty(
                "FileContent",
                "File Content",
                new [] { PropertyType.BinaryData },
                "Holds the file selected by the user.",
                true, "", true, false, null);
        /// <summary>
        /// Text variable for the file name. ValidateFileNameProperty requires it only outside Image
        /// mode, and OnFileNamePropertyUpdated wraps it into the caption expression.
        /// </summary>
        public static readonly VariableProperty FileNameProperty = 
            new VariableProperty(
                "FileName",
                "File Name",
                new [] { PropertyType.Text },
                "Holds the name of the file.",
                false, "", true, false, null);

        /// <summary>
        /// Chooses which child layout is built. The default is Image, and the validation lambda
        /// accepts every value. A change reaches OnAcceptPropertyUpdated, which deletes and
        /// rebuilds the children.
        /// </summary>
        public static readonly EnumProperty<Accept> AcceptProperty =
            new EnumProperty<Accept>("Accept", "",
                Accept.Image, "Specifies the type of UI placeholder. The placeholder hints the expected input type.",
                "", true, true,
                new EnumProperty<Accept>.Values
                {
                    { Accept.Image, "Image" },
                    { Accept.Video, "Video" },
                    { Accept.Any, "Any" }
                },
                (obj, value) => true, null);

        /// <summary>
        /// Neither OnPropertyUpdate nor ValidateProperty has a case for this property, so its value
        /// is stored without any descriptor-side reaction.
        /// </summary>
        public static readonly ExpressionProperty<Boolean> MandatoryProperty =
            new ExpressionProperty<Boolean>(
                "Mandatory",
                                                                                                     "Mandatory",
                PropertyType.Boolean,
                "Boolean literal or expression that defines if the widget is required.",
                false, true, "", true, true, null);

        /// <summary>
        /// Both ImageUpload and GenericUpload set Width to "(fill parent)" after building their
        /// children.
        /// </summary>
        public static readonly BuiltInProperty WidthProperty = new BuiltInProperty("Width", "", false, null);
        public static readonly BuiltInProperty MarginTopProperty = new BuiltInProperty("MarginTop", "", false, null);
        public static readonly BuiltInProperty MarginLeftProperty =
            new BuiltInProperty("MarginLeft", "", false, null);
        /// <summary>
        /// The default style literal is "upload". ImageUpload replaces it with "upload
        /// upload-image-withoverlay" through SetStyle.
        /// </summary>
        public static readonly StyleProperty StyleProperty = new StyleProperty(
            "Style",
            "Style Classes",
            "\"upload\"",
            "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.",
            "", true, true, null);

        /// <summary>
        /// The yield sequence lists every static Property declared above, in declaration order.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return FileContentProperty;
            yield return FileNameProperty;

            yield return AcceptProperty;
            yield return MandatoryProperty;

            yield return WidthProperty;
            yield return MarginTopProperty;
            yield return MarginLeftProperty;
            yield return StyleProperty;
        }
        
        /// <summary>
        /// Updates that arrive before the widget is initialized are dropped; OnInitialize builds
        /// the first layout itself. The value is cast per property: IExpression for FileContent and
        /// FileName, Accept for Accept. Any other property name falls through with no action.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if (!obj.IsInitialized)
                return;
            var widget = (IUpload)obj;
            switch (property.Name)
            {
                case "FileContent":
                    OnFileContentPropertyUpdated(widget, (ServiceStudio.PluginAPI.Model.IExpression)value, reason);
                    break;
                case "FileName":
                    OnFileNamePropertyUpdated(widget, (ServiceStudio.PluginAPI.Model.IExpression)value, reason);
                    break;
                case "Accept":
                    OnAcceptPropertyUpdated(widget, (Accept)value, reason);
                    break;
            }
        }

        /// <summary>
        /// Only FileContent and FileName have checks. Every other property passes without a
        /// message.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            var widget = (IUpload)obj;
            switch (property.Name)
            {
                case "FileContent":
                    ValidateFileContentProperty(widget, (ServiceStudio.PluginAPI.Model.IExpression)value, validationMessageCreator);
                    break;
                case "FileName":
                    ValidateFileNameProperty(widget, (ServiceStudio.PluginAPI.Model.IExpression)value, validationMessageCreator);
                    break;
            }
        }

        private void OnFileContentPropertyUpdated(IUpload obj, ServiceStudio.PluginAPI.Model.IExpression value, UpdateReason reason)
        {
            // Edits made inside the expression editor do not touch the child widgets. A cleared
            // (null) binding leaves the image's current content unchanged.
            if (reason == UpdateReason.ExpressionEditor)
                return;

            if (value == null)
                return;

            string expressionText = value.Text;
            TrySetImageContent(obj, expressionText);
        }

        private void ValidateFileContentProperty(IUpload obj, ServiceStudio.PluginAPI.Model.IExpression value, IValidationMessageCreator validationMessageCreator)
        {
            // Nothing is reported for a null value or an expression whose type is not yet
            // resolved. For example, binding a Text variable produces an invalid-types message
            // that names BinaryData as the expected kind.
            if ((value != null) && (value.Type != null) && (value.Type.TypeKind != TypeKind.BinaryData))
            {
                validationMessageCreator.CreateInvalidTypesMessage(TypeKind.BinaryData, value.Type);
            }
        }

        /// <summary>
        /// Turns the static caption into a dynamic one that shows the chosen file's name. It runs
        /// only in Video or Any mode, with children present and FileName bound to a resolvable
        /// object.
        /// </summary>
        private void OnFileNamePropertyUpdated(IUpload obj, ServiceStudio.PluginAPI.Model.IExpression value, UpdateReason reason)
        {
            if (reason == UpdateReason.ExpressionEditor)
                return;

            var accept = obj.Accept;
            if (accept == Accept.Image)
                return;
            if (!obj.Widgets.Any())
                return;

            var expression = obj.FileName;
            if (expression == null)
                return;
            if (expression.GetReferencedObject() == null)
                return;

            // The first IText child is the one replaced. Its index is captured before deletion so
            // the new expression widget occupies the same slot.
            var widget = (IWidget)obj.Widgets.Where(item => item is IText).FirstOrDefault();
            if (null != widget)
            {
                int index = widget.GetIndexInParent();
                var newLabel = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IExpressionWidgetDescriptor>(obj, null);
                newLabel.MoveToIndex(index);
                // For FileName bound to Name with Accept set to Any, the expression becomes
                // if(Name = "", "Select file", Name). The placeholder text is shown until a file
                // is picked.
                var defaultExpressionText = accept == Accept.Any ? "Select file" : "Select video";
                ((IExpressionWidgetDescriptor)newLabel.CustomWidgetDescriptor).SetValue(newLabel,
                    $"if({expression.Text} = \"\", \"{defaultExpressionText}\", {expression.Text})"
                );
                // The old text widget is removed only after the replacement has been created and
                // positioned.
                widget.Delete();
            }
        }
        
        /// <summary>
        /// Reads the widget's current Accept and FileName rather than the value argument. In Video
        /// or Any mode, an unbound FileName is an error, and Image mode never reports one.
        /// </summary>
        private void ValidateFileNameProperty(IUpload obj, ServiceStudio.PluginAPI.Model.IExpression value, IValidationMessageCreator validationMessageCreator)
        {
            if (obj.Accept != Accept.Image && obj.FileName == null)
            {
                var helpUrl = GetHelpUrl(obj);
                string title = "Required Property Value";
                string description = "File Name must be set.";
                validationMessageCreator.CreateErrorMessage(title, description, helpUrl);
            }
        }

        /// <summary>
        /// The rebuild is skipped for expression-editor edits, but the FileName revalidation below
        /// still runs. This matters because whether FileName is required depends on Accept.
        /// </summary>
        private void OnAcceptPropertyUpdated(IUpload obj, Accept value, UpdateReason reason)
        {
            if (reason != UpdateReason.ExpressionEditor)
            {
                // ToArray snapshots the children first, so each Delete does not alter the sequence
                // being enumerated.
                foreach(var item in obj.Widgets.ToArray())
                {
                    item.Delete();
                }

                // The icon and caption chosen here match the ones OnInitialize uses for reactive
                // modules in Any mode.
                switch (value)
                {
                    case Accept.Image:
                        ImageUpload(obj);
                        break;
                    case Accept.Video:
                        GenericUpload(obj, "Select video", videoIconName);
                        break;
                    case Accept.Any:
                        GenericUpload(obj, "Select file", fileIconName);
                        break;
                }
            }
            
            // When FileName is unbound there is no expression to revalidate, so the method returns
            // here.
            ServiceStudio.PluginAPI.Model.IExpression expression = (ServiceStudio.PluginAPI.Model.IExpression)obj.FileName;
            if (expression == null)
                return;
            
            // Re-runs validation of the FileName expression so its messages reflect the new Accept
            // mode.
            expression.ForceValidate();
        }

        /// <summary>
        /// Exposes Valid and ValidationMessage at runtime, in line with HasValidationProperties
        /// returning true.
        /// </summary>
        public override IEnumerable<RuntimeProperty> RuntimeProperties
        {
            get
            {
                yield return ValidRuntimeProperty;
                yield return ValidationMessageRuntimeProperty;
            }
        }

        /// <summary>
        /// OnChange is the only event offered, and a fresh array is returned on each access.
        /// </summary>
        public sealed override IEnumerable<Event> Events => new[]
        {
            OnChangeEvent
        };

        internal static readonly RuntimeProperty ValidRuntimeProperty =
            new RuntimeProperty("Valid", "", false, TypeKind.Boolean);

        internal static readonly RuntimeProperty ValidationMessageRuntimeProperty =
            new RuntimeProperty("ValidationMessage", "", false, TypeKind.Text);

        internal static readonly Event OnChangeEvent = new Event("OnChange", "On Change", false, "Screen action to be executed or a screen to navigate to when the value of the element changes.", false, null);

        public override bool HasValidationProperties => true;
        public override bool IsValidationAggregator => false;

        /// <summary>
        /// The single "content" placeholder holds the generated children. TrySetImageDefaultContent
        /// looks up the image inside it through ContentPlaceholder.Get.
        /// </summary>
        internal static readonly Placeholder ContentPlaceholder = new Placeholder("content", "", "", true);
        public override IEnumerable<Placeholder> Placeholders => new[]
        {
            ContentPlaceholder
        };

        /// <summary>
        /// The rendering definition adds nothing to its base beyond fixing the signature type to
        /// IUploadSignature.
        /// </summary>
        protected sealed override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }

        private class RenderingDefinition : AbstractRenderingDefinition<IUploadSignature>
        {

            public RenderingDefinition(UploadDescriptor owner) : base(owner)
            {
            }

        }

        #region Helpers

        /// <summary>
        /// Both helpers cast to ICustomObject to reach the public overrides below, which return
        /// fixed values regardless of the widget.
        /// </summary>
        private string GetHelpUrl(IUpload obj)
            => GetHelpUrl((ICustomObject)obj);

        private string GetHelpUrlForProperties(IUpload obj, string propertyName)
            => GetHelpUrlForProperties((ICustomObject)obj, propertyName);

        /// <summary>
        /// The descriptor pairs the IUpload interface with the Upload class that backs it.
        /// </summary>
        public override Type ConcreteInterfaceType => typeof (IUpload);

        public override Type ConcreteClassType => typeof (Upload);

        /// <summary>
        /// Initialize the descriptor and register it with the UIProviders
        /// </summary>
        public UploadDescriptor()
        {
            //Register this widget as a concrete implementation of the UploadWidgetDescriptor
            ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation<IUploadWidgetDescriptor>(this);
        }

        /// <summary>
        /// The tree tab is taken from the Upload kind's singleton.
        /// </summary>
        public override string GetESpaceTab() => Upload.Kind.Instance.ESpaceTreeTab;

        /// <summary>
        /// Sets Accept through the property object rather than on the widget directly.
        /// </summary>
        public void SetAcceptAny(ICustomWidget obj)
        {
            AcceptProperty.SetValue(obj, Accept.Any);
        }

        #endregion

        #region IChildWidgetDescriptor implementation method
        /// <summary>
        /// Any child the base class accepts is still rejected if its descriptor is interactive.
        /// </summary>
        public override bool AllowsChild(ICustomWidgetDescriptor customWidgetDescriptor, IWidget originalTarget)
        {
            return base.AllowsChild(customWidgetDescriptor, originalTarget)
                   && !(customWidgetDescriptor is IInteractiveWidgetDescriptor);
        }
        #endregion

        /// <summary>
        /// Icon names are passed to SetIcon: camera for the image overlay, paperclip for Any, and
        /// video-camera for Video.
        /// </summary>
        const string cameraIconName = "camera";
        const string fileIconName = "paperclip";
        const string videoIconName = "video-camera";
        
        /// <summary>
        /// Reactive modules start in Any mode with a paperclip icon and "Select file" caption.
        /// Other modules get the image layout, which matches Accept's declared default of Image.
        /// </summary>
        protected override void OnInitialize(ICustomWidget widget)
        {
            base.OnInitialize(widget);

            if (widget.GetOwnerEspace().IsReactiveEspace)
            {
                SetAcceptAny(widget);
                GenericUpload((IUpload)widget, "Select file", fileIconName);
            }
            else
            {
                ImageUpload((IUpload)widget);
            }
        }

        /// <summary>
        /// Builds the Image-mode layout. A binary-typed image filled from FileContent when bound,
        /// followed by a container styled "change-image" that holds a camera icon and the text
        /// "Change".
        /// </summary>
        private void ImageUpload(IUpload widget)
        {
            widget.SetStyle(ServiceStudio.PluginAPI.Model.UI.UIProviders.ExpressionsBuilder.Literal("upload upload-image-withoverlay"));

            var newImage = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IImageWidgetDescriptor>(widget, null);
            var newImageWidget = (IImageWidgetDescriptor)newImage.CustomWidgetDescriptor;
            newImageWidget.SetTypeAsBinary(newImage);
            if (null != widget.FileContent)
            {
                newImageWidget.SetImageContentProperty(newImage, widget.FileContent.Text);
            }
            newImageWidget.SetWidth(newImage, "(fill parent)");

            var newContainer = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IContainerWidgetDescriptor>(widget, null);
            // Single requires the new container to expose exactly one placeholder; it throws
            // otherwise.
            var placeholder = newContainer.Placeholders.Single();
            ContainerDescriptor.StyleProperty.SetValue(newContainer, ServiceStudio.PluginAPI.Model.UI.UIProviders.ExpressionsBuilder.Literal("change-image"));

            CreateIcon(cameraIconName, placeholder);

            var iconText = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateBuiltinWidget<IText>(placeholder);
            iconText.Value = "Change";

            WidthProperty.SetValue(widget, "(fill parent)");
        }

        /// <summary>
        /// Builds the Video or Any layout. The icon is created before the caption, so it comes
        /// first among the children.
        /// </summary>
        private void GenericUpload(IUpload widget, string text, string iconName)
        {
            widget.SetStyle(ServiceStudio.PluginAPI.Model.UI.UIProviders.ExpressionsBuilder.Literal("upload"));

            CreateIcon(iconName, widget);

            widget.CreateWidget<ITextWidget>(
                null,
                null
            ).Text = text;

            WidthProperty.SetValue(widget, "(fill parent)");
        }

        /// <summary>
        /// The two overloads differ only in the parent the icon is created under: a container
        /// placeholder or the upload itself. Both pass the same size argument, 1.
        /// </summary>
        private static void CreateIcon(string iconName, IPlaceholderWidget placeholder)
        {
            var icon = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IIconWidgetDescriptor>(placeholder, null);
            ((IIconWidgetDescriptor)icon.CustomWidgetDescriptor).SetIcon(icon, iconName, 1);
        }
        private static void CreateIcon(string iconName, IUpload widget)
        {
            var icon = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IIconWidgetDescriptor>(widget, null);
            ((IIconWidgetDescriptor)icon.CustomWidgetDescriptor).SetIcon(icon, iconName, 1);
        }

        #region DD Support
        /// <summary>
        /// Multi-element drops are refused outright. For a single element, only BinaryData data is
        /// accepted, and the feedback is labelled with the element's name.
        /// </summary>
        public override DropFeedback CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            if (dropParameters.ObjectsToDrop.Count() > 1)
                return null;

            var element = dropParameters.ObjectsToDrop.First();
            if ((element != null) && (element.Type != null)
                && element.Type.TypeKind == TypeKind.BinaryData)
            {
                return new DropFeedback(GetIcon(), element.Name);
            }

            return null;
        }

        /// <summary>
        /// Repeats the BinaryData check on the first dropped element. It then binds FileContent to
        /// that element's expression text, resolved relative to the receiving widget, before trying
        /// to set a default image.
        /// </summary>
        public override DropFeedback HandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            var element = dropParameters.ObjectsToDrop.FirstOrDefault();
            var newWidget = dropParameters.WidgetHandlingDrop;

            if ((element != null) && (element.Type != null)
                && element.Type.TypeKind == TypeKind.BinaryData)
            {
                var expressionText = element.GetExpressionText(newWidget, true);
                FileContentProperty.SetValue(newWidget, expressionText);
                TrySetImageDefaultContent(newWidget, expressionText, element);

                return new DropFeedback(GetIcon(), "Created an image",
                        newWidget, false);
            }

            return null;
        }

        /// <summary>
        /// Only the first child whose descriptor is an image is updated. In Video or Any mode there
        /// is normally no such child, so nothing changes.
        /// </summary>
        private void TrySetImageContent(IUpload obj, string expressionText)
        {
            if (obj.Widgets.Any())
            {
                var imageWidget = obj.Widgets.OfType<ICustomWidget>().Where(c => c.CustomWidgetDescriptor is IImageWidgetDescriptor).FirstOrDefault();
                if (imageWidget != null)
                {
                    var imageDescriptor = (IImageWidgetDescriptor)imageWidget.CustomWidgetDescriptor;
                    imageDescriptor.SetImageTypeAsBinary(imageWidget);
                    imageDescriptor.SetImageContentProperty(imageWidget, expressionText);
                }
            }
        }

        /// <summary>
        /// Applies only when the dropped element is a field of a structure-typed parent. The field
        /// is found by name, and the picture-attribute default image is copied onto the inner image
        /// widget.
        /// </summary>
        private void TrySetImageDefaultContent(ICustomWidget obj, string expressionText, IScreenDataElement element)
        {
            var placeholderWidget = ContentPlaceholder.Get(obj);
            if (placeholderWidget != null && placeholderWidget.Widgets.Any())
            {
                var imageWidget = (ICustomWidget)placeholderWidget.Widgets.Where(item => item is ICustomWidget && (item as ICustomWidget).CustomWidgetDescriptor is IImageWidgetDescriptor).FirstOrDefault();
                if (imageWidget != null && element != null && element.Parent != null)
                {
                    var structureTypeParent = element.Parent.Type as IStructureType;
                    if (structureTypeParent != null)
                    {
                        // SingleOrDefault gives null when no field matches and throws if two
                        // fields share the name.
                        var structureField = structureTypeParent.Fields.SingleOrDefault(child => child.Name == element.Name);
                        if (structureField != null)
                        {
                            BridaNia.Model.UI.IImageSignature defaultImage = ServiceStudio.PluginAPI.Model.UI.UIProviders.PictureCommands.GetDefaultImageForPictureAttribute(structureField);
                            if (defaultImage != null)
                            {
                                ImageDescriptor.DefaultImageProperty.SetValue(imageWidget, defaultImage);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Both help lookups return fixed codes that do not depend on the object or property name.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30023";
        }

        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "30045";
        }
    }

}
