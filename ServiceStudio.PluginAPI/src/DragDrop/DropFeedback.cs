using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;
using System;

namespace ServiceStudio.PluginAPI.DragDrop
{
    /// <summary>
    /// Provides styling and content to a drop feedback.
    /// </summary>
    public class DropFeedback
    {
        /// <summary>
        /// Constructor for DropFeedback.
        /// </summary>
        /// <param name="icon">The icon to show next to the drop feedback.</param>
        /// <param name="text">The text to show in the drop feedback popup.</param>
        public DropFeedback(string icon, string text) : this(icon, text, null) {}

        /// <summary>
        /// Constructor for DropFeedback.
        /// </summary>
        /// <param name="icon">The icon to show next to the drop feedback.</param>
        /// <param name="text">The text to show in the drop feedback popup.</param>
        /// <param name="objectToSelect">(Optional) The <see cref="IModelObject"/> to select after a <see cref="ICustomWidget"/> drop.</param>
        /// <param name="newElementsAlreadyInOrder">(Optional) Indicates if the new elements are already in an ordered sequence (could be a list, or an ordered set of free elements).</param>
        /// <param name="textSelectionStart">(Optional) When specified, selects the widget text editor, and selects the text with "TextSelectionStart" length.</param>
        /// <param name="textSelectionLength">(Optional) When specified, selects the widget text editor, and selects the text starting on the position  "TextSelectionStart".</param>
        public DropFeedback(string icon, string text, IModelObject objectToSelect, bool newElementsAlreadyInOrder = false, int? textSelectionStart = null, int? textSelectionLength = null) : this(icon,
            text, objectToSelect, objectToSelect, newElementsAlreadyInOrder, textSelectionStart, textSelectionLength, null) { }


        /// <summary>
        /// Constructor for DropFeedback where the drop target will be overrided with the widget provided.
        /// </summary>
        /// <param name="icon">The icon to show next to the drop feedback.</param>
        /// <param name="text">The text to show in the drop feedback popup.</param>
        /// <param name="dropTargetOverride"><see cref="IWidget" /> that will be override as the drop target.</param>
        public DropFeedback(DropType dropType, string icon, string text, IModelObject dropTargetOverride, IModelObject objectToSelect = null, bool newElementsAlreadyInOrder = false, int? textSelectionStart = null, int? textSelectionLength = null) : this(
            icon, text, objectToSelect, objectToSelect, newElementsAlreadyInOrder, textSelectionStart, textSelectionLength, dropTargetOverride, dropType)
        {}

        /// <summary>
        /// Constructor for DropFeedback where the drop target and relative location will be overridden with the widget and relative location provided.
        /// </summary>
        /// <param name="icon">The icon to show next to the drop feedback.</param>
        /// <param name="text">The text to show in the drop feedback popup.</param>
        /// <param name="dropTargetOverride"><see cref="IWidget" /> that will be override as the drop target.</param>
        /// <param name="dropTargetRelativeLocation"><see cref="BeforeOrAfterChildDropTargetRelativeLocation" /> that will be override as the location where the drop will occur.</param>
        public DropFeedback(DropType dropType, string icon, string text, IModelObject dropTargetOverride, BeforeOrAfterChildDropTargetRelativeLocation dropTargetRelativeLocation) : this(icon,
            text)
        {
            // The target-overriding constructors first chain to the two-argument form, leaving
            // newObject, objectToSelect, the text selection and the ordering flag at their
            // defaults, then set only the override fields afterwards.
            DropType = dropType;
            DropTargetOverride = dropTargetOverride;
            DropTargetRelativeLocation = dropTargetRelativeLocation;
        }

        /// <summary>
        /// Constructor for DropFeedback where the drop target and relative location will be overridden with the widget and relative location provided.
        /// </summary>
        /// <param name="icon">The icon to show next to the drop feedback.</param>
        /// <param name="text">The text to show in the drop feedback popup.</param>
        /// <param name="dropTargetOverride"><see cref="IWidget" /> that will be override as the drop target.</param>
        /// <param name="dropTargetRelativeLocation"><see cref="BeforeOrAfterChildDropTargetRelativeLocation" /> that will be override as the location where the drop will occur.</param>
        public DropFeedback(string icon, string text, IModelObject dropTargetOverride, BeforeOrAfterChildDropTargetRelativeLocation dropTargetRelativeLocation) : this(icon,
            text)
        {
            // This overload leaves DropType null, so no drop type override is applied, unlike the
            // overload that takes a DropType.
            DropTargetOverride = dropTargetOverride;
            DropTargetRelativeLocation = dropTargetRelativeLocation;
        }

        /// <summary>
        /// Constructor for DropFeedback with all its settings.
        /// </summary>
        /// <param name="icon">The icon to show next to the drop feedback.</param>
        /// <param name="text">The text to show in the drop feedback popup.</param>
        /// <param name="newObject">The new object resulting from the drop.</param>
        /// <param name="objectToSelect">The <see cref="IModelObject"/> to select after the drop.</param>
        /// <param name="newElementsAlreadyInOrder">(Optional) Indicates if the new elements are already in an ordered sequence.</param>
        /// <param name="textSelectionStart">(Optional) Start of the text to select after the drop.</param>
        /// <param name="textSelectionLength">(Optional) Length of the text to select after the drop.</param>
        /// <param name="dropTargetOverride">(Optional) The element that will be used as the drop target.</param>
        /// <param name="dropType">(Optional) The type of drop to use.</param>
        public DropFeedback(string icon, string text, IModelObject newObject, IModelObject objectToSelect, bool newElementsAlreadyInOrder = false, int? textSelectionStart = null, int? textSelectionLength = null,
            IModelObject dropTargetOverride = null, DropType? dropType = null)
        {
            // These checks read the properties, which are still at their default null because they
            // are assigned further down, so at this point neither check can throw for any
            // argument.
            if (TextSelectionStart.HasValue && TextSelectionStart.Value < 0) {
                throw new ArgumentException("Text selection start must be a non-negative number.");
            }
            // Once the properties have been assigned, a start of 0 would be allowed while a length
            // of 0 would be rejected.
            if (TextSelectionLength.HasValue && TextSelectionLength.Value <= 0) {
                throw new ArgumentException("Text selection length must be a positive number.");
            }
            // DropTargetRelativeLocation is never set by this constructor; only the two
            // relative-location overloads assign it.
            Icon = icon;
            Text = text;
            // The convenience overloads pass objectToSelect for both newObject and objectToSelect,
            // so the two properties start out referring to the same object.
            NewObject = newObject;
            ObjectToSelect = objectToSelect;
            NewElementsAlreadyInOrder = newElementsAlreadyInOrder;
            // No cross-check exists between start and length, so a range running past the end of
            // the text is not rejected here.
            TextSelectionStart = textSelectionStart;
            TextSelectionLength = textSelectionLength;
            DropTargetOverride = dropTargetOverride;
            // A null DropType means the drop type is not overridden, which is distinct from
            // supplying any particular enum value.
            DropType = dropType;
        }

        /// <summary>
        /// The icon to use next to the drop feedback text.
        /// </summary>
        public string Icon { get; private set; }

        /// <summary>
        /// The text to show in the drop feedback popup.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Defines which <see cref="IModelObject"/> should be selected after a <see cref="UI.ICustomWidget"/> drop.
        /// </summary>
        public IModelObject ObjectToSelect { get; private set; }

        /// <summary>
        /// When specified, the new object resulting from the drop.
        /// </summary>
        public IModelObject NewObject { get; private set; }

        /// <summary>
        /// When specified, indicates when the new objects are already in an ordered sequence (could be a list, or an ordered set of free elements), or that the drop method will take full responsability for reordering correctly after the drop operation.
        /// </summary>
        public bool NewElementsAlreadyInOrder { get; private set; }

        /// <summary>
        /// When specified, selects the widget after drop, starting on this value.
        /// </summary>
        public int? TextSelectionStart { get; private set; }

        /// <summary>
        /// When specified, selects the widget after drop, finishing on this value.
        /// </summary>
        public int? TextSelectionLength { get; private set; }

        /// <summary>
        /// When specified, allows to drop content relative to an element child.
        /// </summary>
        public BeforeOrAfterChildDropTargetRelativeLocation DropTargetRelativeLocation { get; private set; }

        /// <summary>
        /// When specified, allows to drop content over a different element.
        /// </summary>
        public IModelObject DropTargetOverride { get; private set; }

        /// <summary>
        /// When specified, overrides the type of drop to use.
        /// </summary>
        public DropType? DropType { get; private set; }
    }
}
