/*
 * Turns widgets in a reactive web node whose "ostagname" extended property holds a text literal
 * into AdvancedHtml widgets that use that literal as their tag. Containers are replaced outright
 * and their children moved across, while placeholders, expressions and text widgets are wrapped in
 * a new AdvancedHtml at their old position. Both paths snapshot the matching widgets and handle
 * them deepest first, because they move and delete parts of the tree they walk. The rest of the
 * file completes image and input widgets copied from a traditional node: each finds its source
 * widget through "OriginalObjectKey" metadata, copies the settings that matter, then drops that
 * metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Clone;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using static ServiceStudio.Model.BasicTypes;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using PluginWidgets = ServiceStudio.Plugin.NRWidgets;
using PluginEnums = ServiceStudio.Plugin.NRWidgets.Enumerations;
using Enumerations = BridaNia.Model.Implementation.Enumerations;
using Text = ServiceStudio.Model.NRWebWidgets.Text;
using Container = ServiceStudio.Plugin.NRWidgets.Container;
using Placeholder = ServiceStudio.Model.NRWebWidgets.Placeholder;
using WebWidgets = ServiceStudio.Model.WebWidgets;
using ICustomWidget = ServiceStudio.PluginAPI.Model.UI.ICustomWidget;
using ReferenceImage = ServiceStudio.Model.ReferenceImage;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    static partial class ReactiveEspaceWebNodeMethodsProcessor
    {
        internal static void ReplaceOsTagNameContainersWithAdvancedHTMLWidgets(
            AbstractWebInteractiveContentNode newWebNode)
        {

            // ToArray takes a snapshot because the loop deletes and moves widgets. Sorting by
            // descending depth handles a nested container (depth 3, say) before its ancestor
            // (depth 2), so the inner one is already converted when the outer one's children are
            // moved.
            var containersWithOsTagName = newWebNode.GetAllChildrenOfType<Container>()
                .Where(HasOsTagNameTextLiteral)
                .OrderByDescending(GetWidgetDepth)
                .ToArray();

            foreach (var container in containersWithOsTagName)
            {
                // HasOsTagNameTextLiteral has already filtered this set, so the tag is non-null
                // here.
                var tag = GetOsTagNameLiteralValue(container);
                ReplaceContainerWithAdvancedHtml(container, tag);
            }
        }

        /// <summary>
        /// Replaces one container with an AdvancedHtml in the same parent and slot, carrying over
        /// visibility, extended properties, a literal style and all children, then deletes the
        /// container.
        /// </summary>
        private static void ReplaceContainerWithAdvancedHtml(Container container, string tag)
        {
            string savedName = container.Name;
            // The index is read before the new widget joins the parent, so it is the container's
            // own slot.
            int index = ((ServiceStudio.PluginAPI.Model.UI.IWidget)container).GetIndexInParent();

            var advancedHtmlWidget = new AdvancedHtml(container.GetParent(), string.Empty);
            ((IAdvancedHtml)advancedHtmlWidget).Tag = tag;

            var visibleProperty = container.Visible as AbstractExpression;
            string visibleExpressionText = visibleProperty?.GetText();
            // Falls back to "True" when Visible is not an AbstractExpression, so the new widget is
            // visible by default.
            advancedHtmlWidget.SetVisible(visibleExpressionText ?? "True");

            // Must run while the container still exists, since it reads the container's properties
            // before Delete.
            TransportExtendedProperties(container, advancedHtmlWidget);

            // Only a style whose root is a text literal is carried over, as a "class" attribute; a
            // computed style expression is dropped.
            ExposeContainerStyleAsClass(container, advancedHtmlWidget);

            MoveChildren(container, advancedHtmlWidget);

            // After the move the container sits one slot further on and is then deleted, so the
            // new widget ends up exactly where the container was.
            if (((ServiceStudio.PluginAPI.Model.UI.IWidget)advancedHtmlWidget).CanMoveToIndex(index))
            {
                ((ServiceStudio.PluginAPI.Model.UI.IWidget)advancedHtmlWidget).MoveToIndex(index);
            }

            // The saved name is applied only after Delete, so the two widgets never hold the same
            // name at the same time.
            container.Delete();

            ((IAdvancedHtml)advancedHtmlWidget).Name = savedName;
        }

        /// <summary>
        /// Copies every extended property except "ostagname", matched case-insensitively, since its
        /// value now lives in Tag. A property with no value is passed on as null text.
        /// </summary>
        private static void TransportExtendedProperties(Container container, ICustomWidget advancedHtmlWidget)
        {
            foreach (var prop in container.ExtendedProperties.ToArray())
            {
                if (!string.Equals(prop.AttributeName, "ostagname", StringComparison.OrdinalIgnoreCase))
                {
                    advancedHtmlWidget.AddExtendedProperty(prop.AttributeName, prop.Value?.GetText());
                }
            }
        }

        private static void ExposeContainerStyleAsClass(Container container, ICustomWidget advancedHtmlWidget)
        {
            var styleProp = container.Style as AbstractExpression;
            if (styleProp?.RootExpressionElement is TextLiteral styleLiteral)
            {
                WidgetHtmlStyleConverter.UpsertExtendedProperty(
                    advancedHtmlWidget, "class", styleLiteral.Value, true);
            }
        }

        /// <summary>
        /// Moves the children of every container placeholder, placeholder by placeholder in order,
        /// into the single content placeholder of the AdvancedHtml. With no children, no content
        /// placeholder is created.
        /// </summary>
        private static void MoveChildren(Container container, AdvancedHtml advancedHtml)
        {
            var childrenToMove = container.ChildPlaceholders
                .SelectMany(p => p.ChildWidgets)
                .ToArray();

            if (childrenToMove.Length == 0)
            {
                return;
            }

            // CreateContent is called only when the content placeholder is missing, so repeated
            // calls never add a second one.
            if (!advancedHtml.ChildPlaceholders.Any(p => p.TemplateName == AdvancedHtmlContentPlaceholder))
            {
                ((IAdvancedHtml)advancedHtml).CreateContent();
            }

            var destPlaceholder = advancedHtml.ChildPlaceholders
                .First(p => p.TemplateName == AdvancedHtmlContentPlaceholder);

            foreach (var child in childrenToMove)
            {
                // The array was built before the moves start, so moving children out of the
                // container does not disturb the loop.
                ObjectCloner.MoveObject(child, destPlaceholder);
            }
        }

        /// <summary>
        /// Counts ancestors up to the root: a widget with no parent has depth 0, and one directly
        /// under it has depth 1. Used only as the deepest-first sort key.
        /// </summary>
        private static int GetWidgetDepth(AbstractObject widget)
        {

            int depth = 0;

            var parent = widget.GetParent();
            while (parent != null)
            {
                depth++;
                parent = parent.GetParent();
            }

            return depth;

        }

        internal static void WrapOsTagNamePlaceholdersWithAdvancedHTMLWidgets(
            AbstractWebInteractiveContentNode newWebNode)
        {
            // Placeholders are wrapped rather than replaced, so they stay in the tree inside the
            // new AdvancedHtml.
            WrapOsTagNameWidgets<Placeholder>(newWebNode);
        }

        private static void RemoveOsTagNameExtendedProperty(IObjectWithExtendedProperties widget)
        {
            // The matches are copied to an array before deleting, so the collection is not changed
            // while it is being enumerated. Every match is removed, whatever its case.
            foreach (var ep in widget.ExtendedProperties
                .Where(p => string.Equals(p.AttributeName, "ostagname", StringComparison.OrdinalIgnoreCase))
                .ToArray())
            {
                ep.Delete();
            }
        }

        internal static void WrapOsTagNameInlineWidgetsWithAdvancedHTMLWidgets(
            AbstractWebInteractiveContentNode newWebNode)
        {
            var node = newWebNode;
            // Each call builds and sorts its own set, so expressions are all wrapped before any
            // text widget is.
            WrapOsTagNameWidgets<PluginWidgets.Expression>(node);
            WrapOsTagNameWidgets<Text>(node);
        }

        /// <summary>
        /// Returns the tag only when the first "ostagname" property (case-insensitive) has a value
        /// whose root element is a text literal. Otherwise it returns null. The cast throws if the
        /// widget lacks extended properties.
        /// </summary>
        private static string GetOsTagNameLiteralValue(AbstractObject widget)
        {
            var widgetWithExtendedProperties = (IObjectWithExtendedProperties)widget;
            var osTagEP = widgetWithExtendedProperties.ExtendedProperties
                .FirstOrDefault(p => string.Equals(p.AttributeName, "ostagname", StringComparison.OrdinalIgnoreCase));
            // A literal "section" gives "section". A value bound to a variable or other expression
            // gives null, so that widget is left alone.
            return (osTagEP?.Value?.RootExpressionElement as TextLiteral)?.Value;
        }

        private static bool HasOsTagNameTextLiteral(AbstractObject widget)
        {
            return GetOsTagNameLiteralValue(widget) != null;
        }

        /// <summary>
        /// Generic wrapping pass shared by placeholders, expressions and text. It uses the same
        /// deepest-first snapshot as the container pass, so an inner match is wrapped before an
        /// outer one is moved.
        /// </summary>
        private static void WrapOsTagNameWidgets<TWidget>(IWidgetOwner owner) where TWidget : AbstractObject
        {
            var widgets = owner.AsAbstractObject.GetAllChildrenOfType<TWidget>()
                .Where(HasOsTagNameTextLiteral)
                .OrderByDescending(GetWidgetDepth)
                .ToArray();

            foreach (var widget in widgets)
            {
                var tag = GetOsTagNameLiteralValue(widget);
                WrapWidgetInAdvancedHtml(widget, tag);
            }
        }

        private static void WrapWidgetInAdvancedHtml(AbstractObject widget, string tag)
        {
            // The position is read before the AdvancedHtml is added to the same parent.
            int indexInParent = widget.GetIndexInParentSequence();

            var parent = widget.GetParent();
            var advancedHtml = new AdvancedHtml(parent, string.Empty);
            ((IAdvancedHtml)advancedHtml).Tag = tag;

            // The wrapped widget loses its "ostagname", so only the wrapper carries the tag.
            RemoveOsTagNameExtendedProperty(widget as IObjectWithExtendedProperties);

            // The wrapper first takes the widget's old slot, and the widget is then moved inside
            // it.
            if (((ServiceStudio.PluginAPI.Model.UI.IWidget)advancedHtml).CanMoveToIndex(indexInParent))
            {
                ((ServiceStudio.PluginAPI.Model.UI.IWidget)advancedHtml).MoveToIndex(indexInParent);
            }

            if (!advancedHtml.ChildPlaceholders.Any(p => p.TemplateName == AdvancedHtmlContentPlaceholder))
            {
                ((IAdvancedHtml)advancedHtml).CreateContent();
            }

            var advancedHtmlPlaceholder = advancedHtml.ChildPlaceholders.First(p => p.TemplateName == AdvancedHtmlContentPlaceholder);

            ObjectCloner.MoveObject(widget, advancedHtmlPlaceholder);
        }

        /// <summary>
        /// For each image that still has "OriginalObjectKey" metadata, finds its source image in
        /// the traditional node and copies type, image and style. An image bound to a non-Current
        /// entity identifier is then fed from a fetch added to the Preparation client action. That
        /// action is created when missing.
        /// </summary>
        internal static void ProcessImageWidgets(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode originalWebNode, AbstractWebInteractiveContentNode newWebNode, TraditionalEspacePreparer preProcess)
        {
            var imageWidgets = newWebNode.GetAllChildrenOfType<PluginWidgets.Image>().ToArray();

            foreach (var imageWidget in imageWidgets)
            {
                // Do not touch widgets generated by processors
                var metadata = imageWidget.Metadata
                    .FirstOrDefault(metadata => metadata.Name == "OriginalObjectKey") as TextMetadata;
                string originalKeyStr = metadata?.MetadataValue;
                if (originalKeyStr == null)
                {
                    continue;
                }
                ObjectKey originalKey = ObjectKey.Parse(originalKeyStr);
                // SingleOrDefault throws if two source images share the key. A null
                // originalWebNode yields null here, and the metadata is then removed.
                var originalImage = originalWebNode?.GetAllChildrenOfType<WebWidgets.Image>()?
                    .Where(x => x.Key == originalKey)?.SingleOrDefault();
                if (originalImage == null)
                {
                    RemoveOriginalKeyMetadata(imageWidget);
                    continue;
                }

                ProcessImageWidget(originalImage, imageWidget, preProcess);

                string eidText = originalImage.EntityIdentifier?.GetText();
                // Identifiers containing ".Current." are treated as already row-bound. This
                // continue, like the one for missing metadata, leaves any metadata in place.
                if (string.IsNullOrEmpty(eidText) || eidText.Contains(".Current.", StringComparison.Ordinal))
                    continue;

                // The entity is found by the name of the attribute's parent. It is looked up
                // locally first, then through GetEntityAsReferenceIfAvailable.
                string entityName = originalImage.Attribute?.GetParent().Name;
                AbstractEntity entity = newWebNode.OwnerESpace.Entities.Where(x => x.Name == entityName).FirstIfSingleOrDefault()
                    ?? newWebNode.GetEntityAsReferenceIfAvailable(originalWebNode, entityName);
                if (entity == null)
                {
                    RemoveOriginalKeyMetadata(imageWidget);
                    continue;
                }

                var preparationAction = newWebNode.ClientActions
                    .Where(x => x.Name == "Preparation").FirstOrDefault();
                if (preparationAction == null)
                    preparationAction = CreatePreparationForReactiveScreen(newWebNode);

                // The content set here overwrites any content ProcessImageWidget set. With data
                // set "GetProducts", record "Product" and attribute "Photo", it becomes
                // "GetProducts.List.Current.Product.Photo".
                var dataSet = AddFetchEntityAndRefreshNodeAtTheEnd(newWebNode, entity, preparationAction);

                ((IImage)imageWidget).SetImageContent($"{dataSet.Name}.List.Current.{originalImage.Attribute.ParentRecord.Name}.{originalImage.Attribute.Name}");

                RemoveOriginalKeyMetadata(imageWidget);
            }
        }

        /// <summary>
        /// Maps the traditional image type onto the reactive widget. For Static and Database
        /// images, a reference image is used ahead of a local one. Any other type leaves the
        /// widget's type unchanged. A non-empty style is copied last as a quoted literal.
        /// </summary>
        private static void ProcessImageWidget(WebWidgets.Image originalObject, PluginWidgets.Image imageWidget, TraditionalEspacePreparer preProcess)
        {
            GetImageFromLocalOrReference(originalObject, imageWidget, preProcess, out Model.Image localImage, out ReferenceImage referenceImage);
            switch (originalObject.Type)
            {
                case Enumerations.ImageType.Static:
                    ((IImage)imageWidget).Type = PluginEnums.Type.Static;
                    if (referenceImage is not null)
                    {
                        ((IImage)imageWidget).Image = referenceImage;
                    }
                    else
                    {
                        ((IImage)imageWidget).Image = localImage;
                    }

                    break;
                case Enumerations.ImageType.External:
                    ((IImage)imageWidget).Type = PluginEnums.Type.External;
                    if (originalObject.URL is not null)
                    {
                        ((IImage)imageWidget).SetUrl(originalObject.URL.GetText());
                    }
                    break;
                case Enumerations.ImageType.Database:
                    ((IImage)imageWidget).Type = PluginEnums.Type.Binary;
                    if (referenceImage is not null)
                    {
                        ((IImage)imageWidget).DefaultImage = referenceImage;
                    }
                    else
                    {
                        ((IImage)imageWidget).DefaultImage = localImage;
                    }

                    var parentEntityName = originalObject.Attribute?.ParentRecord?.Name ?? string.Empty;
                    var attributeWidgetName = originalObject.Attribute?.Name ?? string.Empty;
                    // Two cuts drop the last two segments of the entity identifier.
                    // "Table.List.Current.Product.Id" becomes "Table.List.Current", and the
                    // content becomes "Table.List.Current.Product.Photo".
                    var entityExpressions = SubStringFromLastCharOccurence(originalObject.EntityIdentifier?.GetText(), ".");
                    entityExpressions = SubStringFromLastCharOccurence(entityExpressions, ".");

                    ((IImage)imageWidget).SetImageContent(entityExpressions + "." + parentEntityName + "." + attributeWidgetName);
                    // Binary images get a width of 100px, either as the whole custom style or
                    // merged into an existing one.
                    imageWidget.CustomStyle = imageWidget.CustomStyle == null ? "width: 100px" : EspaceUtils.UpdateCustomStyle(imageWidget.CustomStyle, "width", 100);
                    break;
            }

            if (!originalObject.Style.IsNullOrEmpty())
            {
                imageWidget.SetStyle(originalObject.Style.SurroundedInQuotes());
            }
        }

        /// <summary>
        /// Returns the text before the last occurrence of character: "A.B.C" gives "A.B". Null or
        /// empty input gives an empty string, and text without the character is returned unchanged.
        /// </summary>
        private static string SubStringFromLastCharOccurence(string str, string character)
        {
            if (str.IsNullOrEmpty())
                return string.Empty;

            if (character == null)
                return str;

            int lastIndex = str.LastIndexOf(character);
            if (lastIndex == -1)
                return str;

            return str.Substring(0, lastIndex);
        }

        /// <summary>
        /// Resolves the image a traditional image points to in the reactive eSpace. At most one of
        /// the two outputs is set, and both stay null when there is no actual image or no match.
        /// </summary>
        internal static void GetImageFromLocalOrReference(WebWidgets.Image originalObject, PluginWidgets.Image imageWidget, TraditionalEspacePreparer preProcess, out Model.Image localImage, out ReferenceImage refImage)
        {
            localImage = null;
            refImage = null;

            if (originalObject.ActualImage != null)
            {
                var actualImage = originalObject.ActualImage;
                if (actualImage is ReferenceImage originalRefImage)
                {
                    // The parent of a reference image is cast to Reference to get the key of the
                    // reference it came from.
                    var traditionalRefKey = ((Reference)originalRefImage.GetParent()).ReferenceKey;
                    // When both the reference key and the (reference, image) pair appear in the
                    // migration maps, the lookup uses the migrated keys and returns even if
                    // nothing is found. Otherwise it retries with the original keys.
                    if (preProcess.MigratedReferenceKeyMap.TryGetValue(traditionalRefKey, out var reactiveRefKey)
                        && preProcess.MigratedElementsMap.TryGetValue((traditionalRefKey, originalRefImage.OriginalKey), out var reactiveImageKey))
                    {
                        refImage = imageWidget.OwnerESpace.References
                            .SingleOrDefault(r => r.ReferenceKey == reactiveRefKey)?
                            .ReferenceImages
                            .SingleOrDefault(ri => ri.OriginalKey == reactiveImageKey);

                        return;
                    }

                    // If the image is in a reference, try to get the reference with the specified key
                    refImage = imageWidget.OwnerESpace.References
                        .SingleOrDefault(r => r.ReferenceKey == traditionalRefKey)?
                        .ReferenceImages
                        .SingleOrDefault(ri => ri.OriginalKey == originalRefImage.OriginalKey);
                }
                else
                {
                    // Local images are matched by name, taking the first match.
                    localImage = imageWidget.OwnerESpace.Images.FirstOrDefault(i => i.Name == originalObject.ActualImage.Name);
                }
            }
        }

        /// <summary>
        /// Completes non-button inputs that still have source metadata: it processes the source
        /// OnChange handler, maps the input type, then removes the metadata.
        /// </summary>
        internal static void ProcessInputWidgets(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode originalWebNode, AbstractWebInteractiveContentNode newWebNode, TraditionalEspacePreparer preProcess)
        {
            var inputWidgets = newWebNode.GetAllChildrenOfType<PluginWidgets.Input>().ToArray();

            foreach (var inputWidget in inputWidgets)
            {
                // Buttons are skipped before the metadata check, so their metadata is never read
                // or removed here.
                if (((IInput)inputWidget).InputType == PluginEnums.InputType.Button)
                {
                    continue;
                }

                // Do not touch widgets generated by processors
                var metadata = inputWidget.Metadata
                    .FirstOrDefault(metadata => metadata.Name == "OriginalObjectKey") as TextMetadata;
                string originalKeyStr = metadata?.MetadataValue;
                if (originalKeyStr == null)
                {
                    continue;
                }
                ObjectKey originalKey = ObjectKey.Parse(originalKeyStr);
                var originalInput = originalWebNode?.GetAllChildrenOfType<WebWidgets.Input>()?
                    .Where(x => x.Key == originalKey)?.SingleOrDefault();
                if (originalInput == null)
                {
                    RemoveOriginalKeyMetadata(inputWidget);
                    continue;
                }

                // Runs before the type mapping below, so it sees the input's type as it was
                // copied.
                ProcessInputOnChangeHandler(inputWidget, originalInput.OnChange, preProcess);

                // Okay, there are only a few important input types
                ((IInput)inputWidget).InputType = originalInput.Type switch
                {
                    Enumerations.InputType.Text => originalInput.Variable?.Type?.Type switch
                    {
                        ServiceStudio.Model.BasicTypes.DateTime _ => PluginEnums.InputType.Datetime,
                        ServiceStudio.Model.BasicTypes.Date _ => PluginEnums.InputType.Date,
                        ServiceStudio.Model.BasicTypes.Time _ => PluginEnums.InputType.Time,
                        ServiceStudio.Model.BasicTypes.PhoneNumber _ => PluginEnums.InputType.Phone,
                        _ => PluginEnums.InputType.Text
                    },
                    Enumerations.InputType.CheckBox => PluginEnums.InputType.CheckBox,
                    Enumerations.InputType.Hidden => PluginEnums.InputType.Hidden,
                    Enumerations.InputType.Password => PluginEnums.InputType.Password,
                    _ => throw new NotSupportedException()
                };

                RemoveOriginalKeyMetadata(inputWidget);
            }
        }
    }
}
