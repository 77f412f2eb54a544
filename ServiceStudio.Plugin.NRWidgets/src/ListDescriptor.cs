/*
 * Describes the List widget to the visual editor: which properties, event and content placeholder
 * it has, how it validates them, how it renders at design time, and how dropped data turns into a
 * bound list. Mode and Tag are linked: switching Mode to Default resets Tag to div, and Tag is
 * read-only while Mode is Default. Drops of screen data elements go through SelectDataBinding. It
 * sets Source when it is missing or invalid, makes a list item or container if needed, and adds
 * one display widget per field. Drops of structure types and reference actions first replace or
 * create the widget's data source, and SelectDataReplace clears the old binding and items before
 * binding again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DataSourceReplace;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.Model;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;
using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;
using TypeKind = BridaNia.Model.Plugins.TypeKind;

namespace ServiceStudio.Plugin.NRWidgets
{
    [CustomObject("{b43fe58b-968b-14c7-1db8-e0a34388a019}")]
    [CustomServiceStudioObject(DisplayName = "List", Description = "Presents a list of records.",
        Icon = "List.ico", IsShownInTools = true, NameIsOptional = true)]
    sealed class ListDescriptor : CustomWidgetDescriptor<ListDescriptor>, IListWidgetDescriptor, IUIDropHandler<IStructureType>, IUIDropHandler<IStructureField>,
        IUIDropHandler<IScreenDataElement>, IWidgetWithPermanentHighlight, ISelectDataToReplaceHandler<IStructureType>,
        ISelectDataToReplaceHandler<IScreenDataElement>
    {
        /// <summary>
        /// Record list that the list iterates; ContentPlaceholder is tied to this property and
        /// repeats its content once per record.
        /// </summary>
        public static readonly RecordListProperty SourceProperty = new RecordListProperty("Source",
            "",
            "Specifies a list with records to populate the widget.",
            true, "",
            true, false);

        public static readonly BooleanProperty AnimateItemsProperty = new BooleanProperty(
            "AnimateItems",
            "Animate Items",
            "Set to Yes to Animate Items on append, insert or remove.",
            false, "",
            true, true, true);

        /// <summary>
        /// Default keeps the wrapper tag fixed to div; Custom lets the Tag property be edited. The
        /// validator lambda accepts every value, so any Mode value is allowed.
        /// </summary>
        public static readonly EnumProperty<Mode> ModeProperty =
            new EnumProperty<Mode>(
                "Mode",
                "",
                Mode.Default,
                "Set to Custom to define a custom HTML tag to be used by the widget in runtime. Default mode sets tag as div.",
                "",
                true,
                true,
                new EnumProperty<Mode>.Values
                {
                    { Mode.Default, "Default" },
                    { Mode.Custom, "Custom" }
                },
                (obj, value) => true);

        /// <summary>
        /// Starts as DivTag; it is edited only in Custom mode (see PropertyIsReadOnly) and checked
        /// by ValidateTagProperty.
        /// </summary>
        public static readonly StringProperty TagProperty = new StringProperty("Tag", "Tag",
            null, "Wrapper HTML tag to be used by this widget in runtime.",
            true, "", DivTag,
            true, false, true);

        /// <summary>
        /// Built-in layout properties, listed with the other properties so the editor offers them
        /// for this widget.
        /// </summary>
        public static readonly BuiltInProperty WidthProperty = new BuiltInProperty("Width", "");

        public static readonly BuiltInProperty MarginTopProperty = new BuiltInProperty("MarginTop", "");

        public static readonly BuiltInProperty MarginLeftProperty = new BuiltInProperty("MarginLeft", "");

        public static readonly StyleProperty StyleProperty = new StyleProperty("Style", "Style Classes", "\"list list-group\"",
                        "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.", "");

        /// <summary>
        /// Returned by DesignModeProperty, so this flag controls the design-time expanded view
        /// rather than any runtime value.
        /// </summary>
        public static readonly BooleanProperty ExpandedInWebEditorProperty = new BooleanProperty(
            "ExpandedInWebEditor",
            "ExpandedInWebEditor",
            "Determines whether the list blank elements are displayed or not.",
            true, "",
            true, false, true);

        internal static readonly Event OnScrollEndingEvent = new Event(
            "OnScrollEnding",
            "On Scroll Ending",
            false,
            "Screen action to be executed or a screen to navigate to when the user scrolling is nearing the end of the loaded list.");

        /// <summary>
        /// Extended attribute name, offered as a suggestion in the editor and always set to "true"
        /// by the design-time rendering.
        /// </summary>
        private const string DisableVirtualizationExtendedAttributeName = "disable-virtualization";

        /// <summary>
        /// The single placeholder holding the item template; Validate, CreateListItemIfNeeded and
        /// DeleteListItems all work on this content area.
        /// </summary>
        internal static readonly IteratorPlaceholder ContentPlaceholder = new IteratorPlaceholder("content", "", "",
            true,
            SourceProperty);

        private const string DivTag = "div";

        /// <summary>
        /// Yields the nine property definitions in the order the editor presents them.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return SourceProperty;
            yield return AnimateItemsProperty;
            yield return ModeProperty;
            yield return TagProperty;
            yield return WidthProperty;
            yield return MarginTopProperty;
            yield return MarginLeftProperty;
            yield return StyleProperty;
            yield return ExpandedInWebEditorProperty;
        }

        /// <summary>
        /// Only a change to Mode has an effect here; Width, Style, Source and any other property
        /// fall through without action.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Changes that arrive before the object is initialized, such as values set while it is
            // created or loaded, are ignored, so Tag is not overwritten at that stage.
            if (!obj.IsInitialized)
            {
                return;
            }

            IList list = (IList)obj;

            switch (property.Name)
            {
                case "Width":
                case "Style":
                case "Source":
                    break;
                case "Mode":
                    OnModePropertyUpdated(list, (Mode)value, reason);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only Tag has a check here; the named cases and any other property produce no message.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value,
            IValidationMessageCreator validationMessageCreator)
        {
            IList list = (IList)obj;

            switch (property.Name)
            {
                case "Width":
                case "Style":
                case "Source":
                case "Mode":
                case "AnimateItems" :
                    break;
                case "Tag":
                    ValidateTagProperty(list, (string)value, validationMessageCreator);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Binding updates are skipped, so only direct edits reset the tag. Choosing Default forces
        /// Tag back to "div"; choosing Custom keeps whatever Tag already holds.
        /// </summary>
        private void OnModePropertyUpdated(IList obj, Mode value, UpdateReason reason)
        {
            if (reason == UpdateReason.BindingUpdate)
            {
                return;
            }

            if (value == Mode.Default)
            {
                obj.Tag = DivTag;
            }
        }
        
        /// <summary>
        /// Reports one error at most. A tag that is known but cannot contain children, such as a
        /// void element, is rejected because the list must wrap its items. An unknown non-empty tag
        /// is rejected as invalid. A null or empty value that fails the tag check gives no message.
        /// </summary>
        private void ValidateTagProperty(IList obj, string value, IValidationMessageCreator validationMessageCreator)
        {
            string helpUrl = GetHelpUrlForProperties(obj, TagProperty.Name);

            if (HtmlValidator.IsValidTag(value))
            {
                if (!HtmlValidator.AcceptsChildren(value))
                {
                    validationMessageCreator.CreateErrorMessage("Invalid Html Element", "'" + value + "' HTML tag cannot have children.", helpUrl);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(value))
                {
                    validationMessageCreator.CreateErrorMessage("Invalid Html Element",
                        "'" + value + "' is not a valid HTML tag.", helpUrl);
                }
            }
        }

        /// <summary>
        /// Email screens hide the animation, mode and tag settings; FixOnImport also forces Mode to
        /// Default there, so these screens always use the div wrapper.
        /// </summary>
        protected override bool InnerPropertyIsVisible(ICustomObject obj, Property property)
        {
            if (((IModelObject) obj).IsOrIsInside<IEmailScreen>())
            {
                if (property == AnimateItemsProperty || property == ModeProperty || property == TagProperty)
                {
                    return false;
                }
            }

            return base.InnerPropertyIsVisible(obj, property);
        }

        /// <summary>
        /// Adds no runtime properties of its own and returns the base set unchanged.
        /// </summary>
        public override IEnumerable<RuntimeProperty> RuntimeProperties => base.RuntimeProperties;

        /// <summary>
        /// The only event the list exposes, raised as scrolling nears the end of the loaded
        /// records.
        /// </summary>
        public override IEnumerable<Event> Events
        {
            get { yield return OnScrollEndingEvent; }
        }

        public override bool HasValidationProperties => false;

        public override bool IsValidationAggregator => false;

        public override IEnumerable<Placeholder> Placeholders
        {
            get
            {
                yield return ContentPlaceholder;
            }
        }

        /// <summary>
        /// Source is the default property, the one the editor focuses on first.
        /// </summary>
        public override string GetDefaultPropertyName(ICustomObject obj)
        {
            return ListDescriptor.SourceProperty.Name;
        }

        public override bool IsAllowedInEmails
        {
            get { return true; }
        }

        /// <summary>
        /// Design-time rendering goes through the nested RenderingDefinition.
        /// </summary>
        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }

        /// <summary>
        /// Typed wrappers that cast the list to ICustomObject and call the public help overrides
        /// further down.
        /// </summary>
        private string GetHelpUrl(IList obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(IList obj, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }
        public override System.Type ConcreteInterfaceType
        {
            get { return typeof(IList); }
        }

        public override System.Type ConcreteClassType
        {
            get { return typeof(List); }
        }

        public override string GetESpaceTab()
        {
            return List.Kind.Instance.ESpaceTreeTab;
        }

        /// <summary>
        /// Each instance registers itself as the IListWidgetDescriptor implementation, which other
        /// widget code can then get through WidgetFactory.
        /// </summary>
        public ListDescriptor()
        {
            WidgetFactory.RegisterImplementation<IListWidgetDescriptor>(this);
        }

        public bool CanUseExtendedSelectData
        {
            get { return true; }
        }

        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            // Tag can be edited only in Custom mode; in Default mode it stays read-only at the div
            // value set by OnModePropertyUpdated.
            if (property == TagProperty)
            {
                return ModeProperty.GetValue(obj) == Mode.Default;
            }

            return base.PropertyIsReadOnly(obj, property);
        }

        /// <summary>
        /// Adds a warning on top of the base checks when the content placeholder has two or more
        /// direct children, or exactly one child that is an If widget.
        /// </summary>
        protected override void Validate(ICustomWidget obj, IValidationMessageCreator validationMessageCreator)
        {
            base.Validate(obj, validationMessageCreator);

            // Warn if there are more than one direct child
            IEnumerable<IWidget> widgets = ContentPlaceholder.Get(obj).Widgets;
            if (widgets.Count() > 1 || (widgets.Count() == 1 && widgets.Single() is IIf))
            {
                string helpUrl = GetHelpUrl(obj);
                var warningHeader = "Scalability Suggestion";
                // The message starts with the widget's name and a space when it has a name. For a
                // list named "Orders" it reads "Orders " followed by the display name; with no
                // name it starts with the display name alone.
                var warningDescription = string.Format("{0} should have a single direct child. Enclose the child widgets inside a single widget to improve performance, e.g. use a container.",
                    (!((IModelObjectWithName)obj).Name.IsEmpty() ? ((IModelObjectWithName)obj).Name + " " : string.Empty) + GetDisplayName());
                validationMessageCreator.CreateWarningMessage(warningHeader, warningDescription, helpUrl);
            }
        }

        /// <summary>
        /// Offers to replace or add the data source when a reference action is dragged onto a
        /// widget with replaceable data and the action says data should be selected on drop. Email
        /// screens refuse the offer, and any other case returns null.
        /// </summary>
        public override DropFeedback CanHandleDrop(UIDropParameters<IReferenceAction> dropParameters)
        {
            ICustomWidget targetWidget = dropParameters.WidgetHandlingDrop;
            IReferenceAction objectToDrop = dropParameters.ObjectsToDrop.FirstOrDefault();

            if (targetWidget is IWidgetWithReplaceableDataDescriptor widgetWithReplaceableDataDescriptor && objectToDrop != null &&
                this.ShouldSelectDataOnDrop(widgetWithReplaceableDataDescriptor.DataSource, objectToDrop))
            {
                if (((IWidget)targetWidget).Owner is IEmailScreen)
                {
                    return null;
                }

                // The wording depends on the current data source: "Replace data with X" when one
                // exists, "Add data with X" when the widget has none yet.
                string replaceOrAdd = widgetWithReplaceableDataDescriptor.DataSource != null ? "Replace" : "Add";
                return new DropFeedback(DropType.Replace, GetIcon(),
                    replaceOrAdd + " data with " + ((IModelObjectWithName)objectToDrop).Name, targetWidget, targetWidget);
            }
            return null;
        }

        /// <summary>
        /// Single() needs exactly one dropped element and throws otherwise. Whether the drop is
        /// accepted is decided by DragDropHelper from the element and the list's current Source.
        /// </summary>
        public override DropFeedback CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            IScreenDataElement elementToDrop = dropParameters.ObjectsToDrop.Single();
            
            ServiceStudio.PluginAPI.Model.IExpression sourceValue = ListDescriptor.SourceProperty.GetValue(dropParameters.WidgetHandlingDrop);
            
            DropFeedback dropFeedback = new DropFeedback(GetIcon(), elementToDrop.Name);
            return DragDropHelper.CanHandleDropForList(elementToDrop, sourceValue, dropFeedback);
        }

        /// <summary>
        /// Binds the list to the dropped element and builds the item template. fieldKeys limits
        /// which fields get widgets; null or empty means every field fit for display.
        /// </summary>
        private DropFeedback SelectDataBinding(UIDropParameters<IScreenDataElement> dropParameters, IEnumerable<IKey> fieldKeys = null)
        {
            IScreenDataElement elementToDrop = dropParameters.ObjectsToDrop.Single();
            IScreenDataElement iteratedVar = DragDropHelper.GetParentList(elementToDrop);
            ICustomWidget list = dropParameters.WidgetHandlingDrop;

            // Widgets go into the real drop target when one is found, otherwise into the parent of
            // the widget the user dropped on.
            IWidgetWithChildren placeholder = (IWidgetWithChildren)(DragDropHelper.GetRealDropTarget(dropParameters) ??
                dropParameters.OriginalDropTargetWidget.GetParent());

            ServiceStudio.PluginAPI.Model.IExpression listSourcePropertyValue = ListDescriptor.SourceProperty.GetValue(list);

            // A valid existing Source is kept. Only a missing or invalid Source is set to the
            // iterated variable's expression.
            if (listSourcePropertyValue == null || !listSourcePropertyValue.IsValid)
            {
                ListDescriptor.SourceProperty.SetValue(list, iteratedVar.GetExpressionText(list, false));
            }

            IWidgetWithChildren itemPlaceholder = CreateListItemIfNeeded(placeholder, list);

            var fieldsToDrop = elementToDrop.GetAllFieldsInOrder()
                .Where(f => f.IsAppropriateToBeDisplayed() && (fieldKeys.IsNullOrEmpty() || fieldKeys.Contains(f.ObjectKey)));

            // When no field is fit for display, the list keeps its Source and any list item just
            // created, but no field widgets are added and null is returned.
            if (!fieldsToDrop.Any())
            {
                return null;
            }

            Dictionary<IScreenDataElement, bool> drawnFields = new Dictionary<IScreenDataElement, bool>();

            // Must run before the loop: when the first field is an image it builds the image
            // layout and may return a new placeholder for the remaining fields.
            itemPlaceholder = TryToHandleFirstBinaryField(fieldsToDrop, itemPlaceholder, dropParameters.Context);

            ICustomWidget dummyWidget = null;
            // When a new list item or container gave a fresh placeholder, widgets start at index
            // 0; otherwise they go at the position the user dropped on.
            int dropIndex = (itemPlaceholder == placeholder) ? DragDropHelper.GetDropIndexInParent(dropParameters) : 0;
            
            // Every image-typed field is left out here, so the only image that gets a widget is a
            // leading one placed by TryToHandleFirstBinaryField.
            var fieldsToDrawn = fieldsToDrop.Where(f => f.Type.TypeKind != TypeKind.Image);
            // Each widget is moved to the same dropIndex, so adding the fields in reverse keeps
            // their order. For fields A, B, C at index 0: C goes to 0, then B goes before it, then
            // A, giving A, B, C.
            fieldsToDrawn = fieldsToDrawn.Reverse();

            foreach (IScreenDataElement field in fieldsToDrawn)
            {
                IScreenDataElement effectiveField = field.GetEffectiveFieldToDrop();
                bool processed;

                // Several fields can share one effective field; the dictionary makes sure that
                // field is drawn only once. Fields with no effective field are skipped.
                if (effectiveField != null && !drawnFields.TryGetValue(effectiveField, out processed))
                {
                    drawnFields.Add(effectiveField, true);
                    dummyWidget = CreateRowShowElement(effectiveField, itemPlaceholder, dropIndex, dropParameters.Context);
                }
            }

            // With exactly one field, the feedback points at the widget made for it (null if that
            // field was an image). With more fields it points at the list.
            return new DropFeedback(GetIcon(), "Dropped variable",
                fieldsToDrop != null && fieldsToDrop.Count() == 1 ? dummyWidget : (IModelObject)list);
        }

        /// <summary>
        /// Returns the same feedback as the matching CanHandleDrop and changes nothing here; data
        /// source changes for structure types happen in the methods further down.
        /// </summary>
        public override DropFeedback HandleDrop(UIDropParameters<IReferenceAction> dropParameters)
        {
            ICustomWidget targetWidget = dropParameters.WidgetHandlingDrop;
            IReferenceAction objectToDrop = dropParameters.ObjectsToDrop.FirstOrDefault();

            if (targetWidget is IWidgetWithReplaceableDataDescriptor widgetWithReplaceableDataDescriptor && objectToDrop != null &&
                this.ShouldSelectDataOnDrop(widgetWithReplaceableDataDescriptor.DataSource, objectToDrop))
            {
                if (((IWidget)targetWidget).Owner is IEmailScreen)
                {
                    return null;
                }
                
                string replaceOrAdd = widgetWithReplaceableDataDescriptor.DataSource != null ? "Replace" : "Add";
                return new DropFeedback(DropType.Replace, GetIcon(),
                    replaceOrAdd + " data with " + ((IModelObjectWithName)objectToDrop).Name, targetWidget, targetWidget);
            }
            return null;
        }
       
        public override DropFeedback HandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            return SelectDataBinding(dropParameters);
        }

        /// <summary>
        /// When the list already has a Source, it is cleared and every item in the content
        /// placeholder is deleted. SelectDataBinding then finds Source empty and sets it from the
        /// dropped element.
        /// </summary>
        public DropFeedback SelectDataReplace(UIDropParameters<IScreenDataElement> dropParameters, IEnumerable<IKey> fieldKeys = null)
        {
            ICustomWidget targetWidget = dropParameters.WidgetHandlingDrop;
            ServiceStudio.PluginAPI.Model.IExpression sourcePropertyValue = SourceProperty.GetValue(targetWidget);

            if (sourcePropertyValue != null)
            {
                SourceProperty.SetValue(targetWidget, (string)null);
                DeleteListItems(targetWidget);
            }

            return SelectDataBinding(dropParameters, fieldKeys);
        }

        /// <summary>
        /// A list item, or a container, is created only when the target is the list's own content
        /// placeholder and it is still empty; otherwise the placeholder given is returned as it is.
        /// </summary>
        private IWidgetWithChildren CreateListItemIfNeeded(IWidgetWithChildren placeholder, ICustomWidget listWidget)
        {
            if (!placeholder.Widgets.Any() && placeholder == ContentPlaceholder.Get(listWidget))
            {
                // A container replaces the list item in email screens and when the list is already
                // inside a list item.
                if (((IWidget)listWidget).Owner is IEmailScreen || ((IModelObject)listWidget).IsInsideObjectWithDescriptor<IListItemWidgetDescriptor>())
                {
                    //If the list is being dropped in an Email Screen or already inside a list item we should use a container widget instead of a List Item:
                    IContainerWidgetDescriptor containerWidgetDescriptor = WidgetFactory.GetWidgetDescriptor<IContainerWidgetDescriptor>();
                    ICustomWidget containerWidget = WidgetFactory.CreateWidget(placeholder, containerWidgetDescriptor);
                    placeholder = containerWidget.Placeholders.First();
                }
                else
                {
                    //Create a List Item
                    IListItemWidgetDescriptor listItemWidgetDescriptor = WidgetFactory.GetWidgetDescriptor<IListItemWidgetDescriptor>();
                    ICustomWidget listItemWidget = WidgetFactory.CreateWidget(placeholder, listItemWidgetDescriptor);

                    // The new list item's placeholders are removed through its descriptor before
                    // its content placeholder is taken as the target for the field widgets.
                    listItemWidgetDescriptor.DeletePlaceholders(listItemWidget);
                    placeholder = listItemWidgetDescriptor.GetContentPlaceholder(listItemWidget);
                }
            }

            return placeholder;
        }

        /// <summary>
        /// Requires a non-empty sequence, since First() throws on an empty one; SelectDataBinding
        /// calls this only after checking Any().
        /// </summary>
        private IWidgetWithChildren TryToHandleFirstBinaryField(IEnumerable<IScreenDataElement> fieldsToDrop, IWidgetWithChildren placeholder, IContext context)
        {
            IScreenDataElement firstField = fieldsToDrop.First();

            if (firstField != null && firstField.Type.TypeKind == TypeKind.Image)
            {
                // This filtered sequence is local and only decides, further down, whether a second
                // container is needed for fields other than the image.
                fieldsToDrop = fieldsToDrop.Where(f => f != firstField);

                IContainerWidgetDescriptor containerWidgetDescriptor = WidgetFactory.GetWidgetDescriptor<IContainerWidgetDescriptor>();
                ICustomWidget containerWidget = WidgetFactory.CreateWidget(placeholder, containerWidgetDescriptor);

                // The image container is 2 columns wide on phone grids and 4 on desktop grids;
                // other grid types keep the default width.
                if (containerWidget.Owner.GridType == GridType.Phone)
                {
                    containerWidgetDescriptor.SetWidth(containerWidget, GridHelper.FormatSize(2, "col"));
                }
                else if(containerWidget.Owner.GridType == GridType.Desktop)
                {
                    containerWidgetDescriptor.SetWidth(containerWidget, GridHelper.FormatSize(4, "col"));
                }
                containerWidgetDescriptor.SetStyle(containerWidget, ExpressionsBuilder.Literal("image-container"));
                
                IImageWidgetDescriptor imageWidgetDescriptor;
                ICustomWidget imageSourceWidget = WidgetFactory.CreateWidget<IImageWidgetDescriptor>(
                    containerWidget.Placeholders.Single(), out imageWidgetDescriptor);
                imageWidgetDescriptor.SetStyle(imageSourceWidget, ExpressionsBuilder.Literal("img-circle"));

                // Drops the image field onto the new image widget so that its own descriptor binds
                // the image source.
                UIDropParameters<IScreenDataElement> dropParametersForImage = new UIDropParameters<IScreenDataElement>(
                    placeholder.Owner,
                    imageSourceWidget,
                    new IScreenDataElement[] { firstField },
                    imageSourceWidget,
                    DropRelativePosition.Inside,context);

                imageWidgetDescriptor.HandleDrop(dropParametersForImage);

                // Other fields go into a container beside the image, 4 columns wide on phone and 8
                // on desktop (2+4 and 4+8 in total). Its placeholder becomes the target. With only
                // the image field, the original placeholder is returned.
                if (fieldsToDrop.Any())
                {
                    ICustomWidget rightContainerWidget = WidgetFactory.CreateWidget(placeholder, containerWidgetDescriptor);

                    if (placeholder.Owner.GridType == GridType.Phone)
                    {
                        containerWidgetDescriptor.SetWidth(rightContainerWidget, GridHelper.FormatSize(4, "col"));
                    }
                    else if (rightContainerWidget.Owner.GridType == GridType.Desktop)
                    {
                        containerWidgetDescriptor.SetWidth(rightContainerWidget, GridHelper.FormatSize(8, "col"));
                    }
                    
                    placeholder = rightContainerWidget.Placeholders.Single();
                }
            }
            
            return placeholder;
        }

        /// <summary>
        /// The data source being dropped decides whether this widget's current data source should
        /// be selected or replaced.
        /// </summary>
        public bool ShouldSelectDataOnDrop(IWidgetDataSource widgetDataSource, ICustomizableDataSource customizableDataSource)
        {
            return customizableDataSource.ShouldSelectDataOnDrop(widgetDataSource);
        }

        /// <summary>
        /// Only a single structure type can be dropped; the check runs in test mode, so nothing is
        /// changed.
        /// </summary>
        public override DropFeedback CanHandleDrop(UIDropParameters<IStructureType> dropParameters)
        {
            if(dropParameters.ObjectsToDrop.Count() != 1)
            {
                return null;
            }
            return this.TryDragDropIStructureType(dropParameters, true);
        }

        /// <summary>
        /// Shows the list item icon while a screen data element is being dragged, and the list's
        /// own icon when there is none.
        /// </summary>
        protected override string GetIcon(IScreenDataElement screenDataElement, IUIDropParameters dropParameters)
        {
            return screenDataElement == null ? base.GetIcon() : WidgetFactory.GetWidgetDescriptor<IListItemWidgetDescriptor>().GetIcon();
        }

        /// <summary>
        /// Ends with null unless exactly one structure type is dropped on a widget with replaceable
        /// data and a new data element was made. In that case binding goes on with that element as
        /// the dropped object.
        /// </summary>
        public DropFeedback SelectDataReplace(UIDropParameters<IStructureType> dropParameters, IEnumerable<IKey> fieldKeys = null)
        {
            ICustomWidget targetWidget = dropParameters.WidgetHandlingDrop;
            ServiceStudio.PluginAPI.Model.IExpression sourcePropertyValue = SourceProperty.GetValue(targetWidget);
            IStructureType structureType = dropParameters.ObjectsToDrop.FirstIfSingleOrDefault();

            if (structureType != null)
            {
                if (targetWidget is IWidgetWithReplaceableDataDescriptor widgetWithReplaceableDataDescriptor)
                {
                    IWidgetDataSource widgetDataSource = widgetWithReplaceableDataDescriptor.DataSource;

                    IScreenDataElement tableAddedDataElement;
                    bool newDataElementWasMade;

                    newDataElementWasMade = DataSourceOperations.TryCreateOrUpdateDataSource(
                        widgetWithReplaceableDataDescriptor,
                        dropParameters.ContentNode,
                        widgetDataSource,
                        structureType,
                        false,
                        out tableAddedDataElement);
                    
                    // The old Source and items are cleared only after the data source was created
                    // or updated, and only when both a Source and a data source already existed.
                    if (sourcePropertyValue != null && widgetDataSource != null)
                    {
                        SourceProperty.SetValue(targetWidget, (string)null);
                        DeleteListItems(targetWidget);
                    }

                    if (newDataElementWasMade)
                    {
                        var processingParameters = dropParameters.CloneWithOverridingObjectsToDrop(new[] { tableAddedDataElement });
                        return SelectDataBinding(processingParameters, fieldKeys);
                    }
                }
            }
            return null;
        }
        
        public override DropFeedback HandleDrop(UIDropParameters<IStructureType> dropParameters)
        {
            return TryDragDropIStructureType(dropParameters, testOnly: false);
        }

        /// <summary>
        /// Before the default handling, a real drop (not a test, not onto a flow) on a widget with
        /// replaceable data may swap its data source. Feedback is returned right away when no data
        /// source exists, when the existing one can be replaced, or when a new multi-row data
        /// source is created. Otherwise the base handling and then DragDropIStructureType are tried
        /// in turn.
        /// </summary>
        protected override DropFeedback TryDragDropIStructureType(UIDropParameters<IStructureType> dropParameters, bool testOnly)
        {
            IStructureType structureType = dropParameters.ObjectsToDrop.First();
            
            if (!testOnly && dropParameters.InitialDropTargetFlow == null && dropParameters.WidgetHandlingDrop is IWidgetWithReplaceableDataDescriptor widgetWithReplaceableDataDescriptor)
            {
                if (ShouldSelectDataOnDrop(widgetWithReplaceableDataDescriptor.DataSource, structureType))
                {
                    IWidgetDataSource existingDataSource = widgetWithReplaceableDataDescriptor.DataSource;
                    var dropFeedback = new DropFeedback(DropType.Replace, structureType.Icon, "Replace data with " + ((IModelObjectWithName)structureType).Name, dropParameters.WidgetHandlingDrop, dropParameters.WidgetHandlingDrop);
                    // With no existing data source, the Replace feedback is returned without
                    // changing anything here.
                    if (existingDataSource == null)
                    {
                        return dropFeedback;
                    }

                    bool forceOutputParametersReplace = true;
                    if (DataSourceOperations.TryReplaceOnDataSource(
                        widgetWithReplaceableDataDescriptor,
                        dropParameters.ContentNode,
                        existingDataSource,
                        structureType,
                        forceOutputParametersReplace, true))
                    {
                        return dropFeedback;
                    }
                    
                    bool newDataSourceCreated = false;
                    // Used only when direct replacement fails: feedback is returned only if the
                    // lookup gives null and also reports that a new data source was created.
                    if (null == DataSourceOperations.GetDataSourceForType(
                        dropParameters.ContentNode,
                        existingDataSource.ToEnumerable(),
                        structureType,
                        DataSourceMultiplicity.MultipleRows,
                        out _,
                        out newDataSourceCreated) && newDataSourceCreated)
                    {
                        return dropFeedback;
                    }
                }
            }

            var returnDropFeedback = base.TryDragDropIStructureType(dropParameters, testOnly);
            if (returnDropFeedback != null)
            {
                return returnDropFeedback;
            }
            return DragDropIStructureType(dropParameters, testOnly);
        }

        public override DropFeedback HandleDrop(UIDropParameters<IStructureField> dropParameters)
        {
            return this.TryDragDropIStructureField(dropParameters, false);
        }

        /// <summary>
        /// Accepts a single field that is fit for display in the current content node; the check
        /// runs in test mode only.
        /// </summary>
        public override DropFeedback CanHandleDrop(UIDropParameters<IStructureField> dropParameters)
        {
            if (dropParameters.ObjectsToDrop.Count() != 1)
            {
                return null;
            }
            if (!dropParameters.ObjectsToDrop.Single().IsAppropriateToBeDisplayed(dropParameters.ContentNode))
            {
                return null;
            }
            return this.TryDragDropIStructureField(dropParameters, true);
        }

        /// <summary>
        /// Yields at most one data source, the widget's replaceable one, and only when the widget
        /// is a List that has one.
        /// </summary>
        protected override IEnumerable<IWidgetDataSource> GetDataSources(ICustomWidget widget)
        {
            if (widget is List list && widget is IWidgetWithReplaceableDataDescriptor widgetWithReplaceableDataDescriptor &&
                widgetWithReplaceableDataDescriptor.DataSource is IWidgetDataSource widgetDataSource)
            {
                yield return widgetDataSource;
            }
            yield break;
        }


        /// <summary>
        /// Makes one display widget for a field and binds it. The widget may be wrapped in a
        /// container so its width can be set. The field is widened to fill its parent, made bold
        /// when it is the record's label, and moved to widgetIndex. Returns the outermost widget
        /// made.
        /// </summary>
        private ICustomWidget CreateRowShowElement(IScreenDataElement effectiveField, IWidgetWithChildren placeholder, int widgetIndex, IContext context)
        {
            // A record with no child fields is shown as an expression; every other field uses the
            // default widget for its type kind in this screen. When no descriptor exists, no
            // widget is made.
            ICustomWidgetDescriptor itemWidgetDesc = effectiveField.Type != null && effectiveField.Type.TypeKind == TypeKind.Record && effectiveField.Children.Count() == 0 ?
                WidgetFactory.GetWidgetDescriptor<IExpressionWidgetDescriptor>() :
                WidgetFactory.GetWidgetDescriptorForType(effectiveField.Type.TypeKind, placeholder.Owner, false);

            if (itemWidgetDesc == null)
            {
                return null;
            }

            IWidgetWithWidthDescriptor widgetWithWidthDescriptor = itemWidgetDesc as IWidgetWithWidthDescriptor;
            ICustomWidget customWidgetWithWidth = null;

            // When the widget type cannot take a width, a container is created first and the
            // widget goes inside it, so the width is set on the container instead.
            if (widgetWithWidthDescriptor == null)
            {
                customWidgetWithWidth = WidgetFactory.CreateWidget<IContainerWidgetDescriptor>(placeholder);

                widgetWithWidthDescriptor = (IWidgetWithWidthDescriptor)customWidgetWithWidth.CustomWidgetDescriptor;
                placeholder = customWidgetWithWidth.Placeholders.Single();
            }

            ICustomWidget newWidget = WidgetFactory.CreateWidget(placeholder, itemWidgetDesc);

            UIDropParameters<IScreenDataElement> dropParameters = new UIDropParameters<IScreenDataElement>(
                placeholder.Owner,
                newWidget,
                new IScreenDataElement[] { effectiveField },
                placeholder as IWidget,
                DropRelativePosition.Inside,
                context);

            itemWidgetDesc.HandleDrop(dropParameters);

            ICustomWidget widgetWidthSetter = customWidgetWithWidth ?? newWidget;
            widgetWithWidthDescriptor.SetWidth(widgetWidthSetter, "(fill parent)");

            if (ShouldHighlightField(effectiveField))
            {
                if (itemWidgetDesc is IWidgetWithStyleDescriptor widgetWithStyleDescriptor)
                {
                    widgetWithStyleDescriptor.SetStyle(newWidget, ExpressionsBuilder.Literal("bold"));
                }
            }

            // The wrapper, if any, is moved rather than the inner widget, because the wrapper is
            // the element that sits in the item placeholder.
            widgetWidthSetter.MoveToIndex(widgetIndex);

            return widgetWidthSetter;
        }

        /// <summary>
        /// True only for the label (or first attribute) of the parent's structure type, whether the
        /// parent is a record or a list of records. A field without a parent is never highlighted.
        /// </summary>
        private static bool ShouldHighlightField(IScreenDataElement field)
        {
            if (field.Parent != null)
            {
                if (field.Parent.Type as IStructureType is IStructureType structureType)
                {
                    return field.Equals(structureType.LabelOrFirstAttribute);
                }

                structureType = field.Parent.Type.ListElementType as IStructureType;
                if (structureType != null)
                {
                    return field.Equals(structureType.LabelOrFirstAttribute);
                }
            }
            return false;
        }

        /// <summary>
        /// Besides the base rules, a list may not be placed inside button groups or interactive
        /// widgets.
        /// </summary>
        public override bool IsAllowedIn(ICustomWidgetDescriptor descriptor)
        {
            return base.IsAllowedIn(descriptor) &&
                !(descriptor is IButtonGroupWidgetDescriptor) && !(descriptor is IInteractiveWidgetDescriptor);
        }

        public bool ShowHighlight()
        {
            return true;
        }

        public override BooleanProperty DesignModeProperty
        {
            get { return ExpandedInWebEditorProperty; }
        }

        /// <summary>
        /// Initialized from the const, so it holds the attribute name whatever the field
        /// declaration order.
        /// </summary>
        private static readonly string[] ExtendedPropertiesSuggestions =
        {
            DisableVirtualizationExtendedAttributeName,
        };

        /// <summary>
        /// The list's own attribute name is suggested ahead of the base suggestions.
        /// </summary>
        public override IEnumerable<string> GetExtendedPropertyNameSuggestions()
        {
            return ExtendedPropertiesSuggestions.Concat(base.GetExtendedPropertyNameSuggestions());
        }

        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30008";
        }

        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "30030";
        }

        /// <summary>
        /// In email screens an imported list is set back to Default mode, matching the properties
        /// hidden there by InnerPropertyIsVisible.
        /// </summary>
        public override void FixOnImport(ICustomWidget widget)
        {
            base.FixOnImport(widget);
            
            if (((IWidget) widget).Owner is IEmailScreen)
            {
                ModeProperty.SetValue(widget, Mode.Default);
            }
        }

        /// <summary>
        /// The drop auto-opens only while no records widget has been dropped before.
        /// </summary>
        public override bool ShouldAutoOpenOnDrop => !Extensions.HasDroppedRecordsWidgetBefore();

        /// <summary>
        /// Removes every child of the content placeholder. ToList takes a copy first, so deleting
        /// children does not change the collection being looped over.
        /// </summary>
        private static void DeleteListItems(ICustomWidget listWidget)
        {
            foreach (IObjectSignature child in ((IObjectSignature)listWidget.Placeholders.First()).Children.ToList())
            {
                child.Delete();
            }
        }

        /// <summary>
        /// Renders the list in the editor using the plugin's script bundle plus the design-time
        /// script and the "DesignTimeList" component.
        /// </summary>
        class RenderingDefinition : AbstractRenderingDefinition<IListSignature>
        {
            public RenderingDefinition(ListDescriptor owner)
                : base(owner)
            {
            }

            public override string[] JavascriptFileNames
            {
                get { return new[] { PluginDescriptor.JavascriptBundleName, PluginDescriptor.JavascriptDesignTime }; }
            }

            public override string ComponentName
            {
                get { return "DesignTimeList"; }
            }

            protected override IDictionary<string, string> CustomizeExtendedProperties(IListSignature widget)
            {
                // Sets the disable-virtualization attribute to "true" on top of the base
                // attributes, so design-time rendering never uses virtualization whatever the user
                // set.
                IDictionary<string, string> extendedProperties = base.CustomizeExtendedProperties(widget);
                extendedProperties[DisableVirtualizationExtendedAttributeName] = "true";
                return extendedProperties;
            }
        }
    }
}
