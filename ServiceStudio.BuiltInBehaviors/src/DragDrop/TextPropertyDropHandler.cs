/*
 * Handles a drop onto a text property by turning the dragged object into text and inserting it at
 * the caret. Five helpers are tried in order: advanced query SQL, expression, stylesheet image
 * URL, dragged text and JavaScript source. The first non-null triplet wins, giving the text to
 * insert, plus an icon and a name for the feedback. Each helper also sets the drop type. Outside a
 * test-only drop, the property value is rewritten with the text spliced in, and the result places
 * a collapsed caret after the inserted text.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;

namespace ServiceStudio.DragDrop {
    public sealed class TextPropertyDropHandler : InTextPositionAbstractDropHandler<TextPropertyDropHandler, TextPropertyDropTarget> {

        #region Private methods

        protected override DropResult Handle(TextPropertyDropTarget dropTarget, int textPosition, DropParameters dropParameters) {
            // A negative caret position is treated as the start of the text.
            textPosition = (textPosition < 0) ? 0 : textPosition;

            DropType dropType;
            // The chain stops at the first helper that returns a triplet, so dropType comes from
            // that helper. When all helpers fail, it comes from the last one.
            Triplet<string, Icon, string> dropResultExpression =
                TryDropToAdvancedQuery(dropParameters.AllowedDropTypes, dropParameters.ObjectBeingDragged, dropTarget, out dropType)
                ?? TryDropToExpression(dropParameters.AllowedDropTypes, dropParameters.ObjectBeingDragged, dropTarget, out dropType, dropParameters.DropTargetPresenter, dropParameters.TestOnly)
                ?? TryDropToStyleSheet(dropParameters.AllowedDropTypes, dropParameters.ObjectBeingDragged, dropTarget, out dropType)
                ?? TryDropDraggedText(dropParameters.AllowedDropTypes, dropParameters.ObjectBeingDragged, out dropType, dropParameters.TestOnly)
                ?? TryDropToJavascript(dropParameters.AllowedDropTypes, dropParameters.ObjectBeingDragged, dropTarget, out dropType);

            if (dropResultExpression == null) {
                return null;
            }

            if (!dropParameters.TestOnly) {
                // The splice works on the descriptor's string representation of the current value.
                string originalValue = dropTarget.Property.GetStringRepresentationWithoutExtraInfo(dropTarget.Owner, dropTarget.Property.GetValue(dropTarget.Owner));

                string value;
                if (StringUtils.IsEmpty(originalValue)) {
                    // With no existing text, the dropped text becomes the whole value.
                    value = dropResultExpression.First;
                } else {
                    // The text is inserted at the caret. For example, original "ab", position 1
                    // and drop "X" give "aXb". A position past the end of originalValue is
                    // clamped to its length.
                    textPosition = (textPosition > originalValue.Length) ? originalValue.Length : textPosition;
                    value = originalValue.Substring(0, textPosition) + dropResultExpression.First + originalValue.Substring(textPosition);
                }

                dropTarget.Property.SetValue(dropTarget.Owner, value);
            }

            // The result reports no object kinds, the owner as the updated object and the property
            // to select. The caret goes after the inserted text, so position 1 plus a 3-character
            // drop gives 4. Test-only drops carry no selection.
            return new DropResult(
                new DropFeedback(
                    dropType,
                    dropResultExpression.Second,
                    dropResultExpression.Third
                ),
                null,
                dropTarget.Owner,
                false,
                dropParameters.TestOnly ? null : new TextSelection(textPosition + dropResultExpression.First.Length, 0),
                dropTarget.Property
            );
        }

        private Triplet<string, Icon, string> TryDropToAdvancedQuery(AllowedDropTypes allowedDropTypes, IDraggableObject objectBeingDragged, TextPropertyDropTarget dropTarget, out DropType dropType) {

            dropType = DropType.LinkUpdate;

            // We only drop to this kind of property
            if (!AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes)) {
                return null;
            }

            // This must be an AdvancedQuery.SQL prop descriptor
            if (dropTarget.Property != AdvancedQuery.SQLPropertyDescriptor) {
                return null;
            }

            AdvancedQueryRecord record = objectBeingDragged as AdvancedQueryRecord;
            if (record != null) {
                AbstractEntity entity = record.Record as AbstractEntity;
                if (entity != null) {
                    return Triplet.Create($"{{{entity.DisplayName}}}.*", entity.Icon, entity.DisplayName);
                }
            }

            AbstractEntity advancedQueryEntity = objectBeingDragged as AbstractEntity;
            if (advancedQueryEntity != null) {
                return Triplet.Create($"{{{advancedQueryEntity.DisplayName}}}.*", advancedQueryEntity.Icon, advancedQueryEntity.DisplayName);
            }

            // This must be an entity attribute
            AbstractEntityAttribute attribute = objectBeingDragged as AbstractEntityAttribute;
            if (attribute != null) {
                return Triplet.Create($"{{{attribute.GetParent().DisplayName}}}.[{attribute.DisplayName}]", attribute.Icon, attribute.DisplayName);
            }

            AdvancedQueryParameter advancedQueryParameter = objectBeingDragged as AdvancedQueryParameter;
            if (advancedQueryParameter != null) {
                return Triplet.Create($"@{advancedQueryParameter.DisplayName}", advancedQueryParameter.Icon, advancedQueryParameter.DisplayName);
            }

            return null;
        }

        /// <summary>
        /// Builds expression text from a scope entry. The entry is either the dragged object itself
        /// or one found by looking up the name the dragged model object uses when referenced from
        /// the owner. Functions insert their signature, and other entries insert their full name.
        /// </summary>
        private Triplet<string, Icon, string> TryDropToExpression(AllowedDropTypes allowedDropTypes, IDraggableObject objectBeingDragged, TextPropertyDropTarget dropTarget, out DropType dropType, IPresenter targetPresenter, bool testOnly) {

            dropType = DropType.LinkUpdate;

            //We only drop to expressions
            if (!AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes)) {
                return null;
            }

            if (!dropTarget.Property.IsExpressionDescriptor) {
                return null;
            }

            ScopeEntry entry = objectBeingDragged as ScopeEntry;
            if (entry == null) {
                AbstractObject obj = objectBeingDragged as AbstractObject;
                if (obj != null) {
                    string refName = obj.GetNameUsedInReference(dropTarget.Owner);
                    if (!StringUtils.IsEmpty(refName)) {
                        // The lookup is tried with false first, and with true only when the first
                        // finds nothing.
                        entry = dropTarget.Owner.Scope.Lookup(refName, false) ?? dropTarget.Owner.Scope.Lookup(refName, true);
                    }
                }
            }

            if (entry != null) {
                // On a real drop, the entry must create any dependencies it lacks for the target
                // presenter, or the drop is refused. Test-only drops skip this step.
                if (!testOnly && !entry.CreateMissingSuggestionDependencies(targetPresenter)) {
                    return null;
                }

                return Triplet.Create(entry.IsFunction ? entry.GetSignature() : entry.FullName, entry.Icon, entry.FullName);
            }

            return null;
        }

        /// <summary>
        /// Builds a CSS url(...) reference for properties whose syntax type is Image. A dragged
        /// image qualifies directly. Other resources qualify only when the owner's eSpace has its
        /// CSS object cache available.
        /// </summary>
        private Triplet<string, Icon, string> TryDropToStyleSheet(AllowedDropTypes allowedDropTypes, IDraggableObject objectBeingDragged, TextPropertyDropTarget dropTarget, out DropType dropType) {

            dropType = DropType.LinkUpdate;

            //We only drop to editabletext prop descriptors
            if (!AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes)) {
                return null;
            }

            //The CSS is the one with the URL property
            if (dropTarget.Property.PropertyTypeForSyntax != BridaNia.MetaModel.Enumerations.PropertyType.Image) {
                return null;
            }

            AbstractImage image = objectBeingDragged as AbstractImage;
            if (image != null) {
                return Triplet.Create($"url({image.GetReferenceableUrl()})", image.Icon, image.DisplayName);
            }

            if (dropTarget.Owner.OwnerESpace.IsCssObjectCacheAvailable) {
                AbstractResource resource = objectBeingDragged as AbstractResource;
                if (resource != null) {
                    return Triplet.Create($"url({resource.GetReferenceableUrl()})", resource.Icon, resource.DisplayName);
                }
            }

            return null;
        }

        /// <summary>
        /// Inserts the raw content of dragged text. When move-or-open is allowed, the drop is a
        /// move. Otherwise copy-or-create must be allowed, and the drop is a link update.
        /// </summary>
        private Triplet<string, Icon, string> TryDropDraggedText(AllowedDropTypes allowedDropTypes, IDraggableObject objectBeingDragged, out DropType dropType, bool testOnly) {
            bool isRewriteAllowed = AllowedDropTypes.MoveOrOpen.IsSetIn(allowedDropTypes);
            dropType = isRewriteAllowed ? DropType.Move : DropType.LinkUpdate;

            //We only drop to editabletext prop descriptors
            if (!isRewriteAllowed && !AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes)) {
                return null;
            }

            DraggedText draggedText = objectBeingDragged as DraggedText;
            if (draggedText != null) {
                // On a real move, the source text is removed before the caller splices the content
                // into the target.
                if (isRewriteAllowed && !testOnly) {
                    draggedText.CallRemoveFromSourceActionBeforeDrop();
                }
                return Triplet.Create(draggedText.Content, Icon.Empty, draggedText.Content);
            }

            return null;
        }

        /// <summary>
        /// Builds JavaScript source for a JavaScript node's source property. Input parameters,
        /// output parameters and client-side actions become code text through the node's dump
        /// helpers. An action is used only if the node allows it inside itself.
        /// </summary>
        private Triplet<string, Icon, string> TryDropToJavascript(AllowedDropTypes allowedDropTypes, IDraggableObject objectBeingDragged, TextPropertyDropTarget dropTarget, out DropType dropType) {

            dropType = DropType.LinkUpdate;

            if (!AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes)) {
                return null;
            }

            if (dropTarget.Property != JavascriptNode.JavascriptSourcePropertyDescriptor) {
                return null;
            }

            JavascriptNode javascriptNode = dropTarget.Owner as JavascriptNode;

            if (javascriptNode == null) {
                return null;
            }

            JSInputParameter inputParameter = objectBeingDragged as JSInputParameter;
            if (inputParameter != null) {
                return Triplet.Create(JavascriptNode.InputDump(inputParameter), inputParameter.Icon, inputParameter.DisplayName);
            }

            JSOutputParameter outputParameter = objectBeingDragged as JSOutputParameter;
            if (outputParameter != null) {
                return Triplet.Create(JavascriptNode.OutputDump(outputParameter), outputParameter.Icon, outputParameter.DisplayName);
            }

            IExecuteActionClientSideTarget action = objectBeingDragged as IExecuteActionClientSideTarget;
            if (action != null && javascriptNode.ActionIsAllowedInsideJavascriptNode(action)) {
                return Triplet.Create(JavascriptNode.ActionDump(action), action.AsAbstractObject.Icon, action.AsAbstractObject.DisplayName);
            }

            return null;
        }
        #endregion Private methods
    }
}
