/*
 * Scaffolds web screens and auto-complete inputs when entities or blocks are dropped in the
 * editor. TryDragEntityToScreenFlow screens an entity drop onto a web flow and hands it to
 * CreateScreenBasedOnEntity, which picks a list or details screen and its theme layout, then
 * builds it through AddScreen. OnAutoCompleteBlockDropped finds a combo box under the drop target,
 * and TryCreateAutoComplete checks its form, entity and 'Save' action before building the input.
 * In every path, testOnly runs the checks without creating anything. Reasons for refusing a drop
 * go back to the caller through the ref intelliWarpErrorMessage.
 */
using System;
using System.Linq;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ComboBox = ServiceStudio.Model.WebWidgets.ComboBox;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Merge;

namespace ServiceStudio.Commands
{
    // patch-begin
    public static partial class CrudCommands
    // patch-end
    {
        /// <summary>
        /// Selects which screen CreateScreenBasedOnEntity builds; FirstAvailable is resolved there
        /// to List or Details, and any value other than List then builds the details screen.
        /// </summary>
        public enum ScaffoldType
        {
            FirstAvailable,
            List,
            Details,
            CreateClientEntityFromServerEntity
        }

        /// <summary>
        /// Runs a chain of guards: the first five fail silently because the combo box is simply not
        /// a candidate, while the later ones set intelliWarpErrorMessage to say why an otherwise
        /// suitable combo box was refused.
        /// </summary>
        private static bool TryCreateAutoComplete(AbstractTheme theme, AbstractWebInteractiveContentNode owner, bool testOnly, ComboBox comboBox, IInputParameter autoCompleteInputWidgetId, AbstractReferenceAction getIdentifier, IBaseAggregatorPresenter aggregator, WebBlockInstance webBlockInstance, out Input result, ref string intelliWarpErrorMessage)
        {
            if (comboBox.Variable == null)
            {
                result = null;
                return false;
            }

            // The data set comes from the enclosing record widget's data source; a null at any of
            // the three steps means the combo box is not inside a bound form.
            var form = comboBox.FindParentWidgetThatBehavesAs<IRecordCompositeWidget>(true);
            var formSource = form == null ? null : form.GetDataSource();
            var formSourceDataSet = formSource == null ? null : formSource.TryGetDataSet();
            if (formSourceDataSet == null)
            {
                result = null;
                return false;
            }

            var foreignIdAttr = comboBox.Variable.TryGetAttribute() as AbstractEntityAttribute;
            if (foreignIdAttr == null)
            {
                result = null;
                return false;
            }

            // Example: an attribute CustomerId in entity Order gives ".Order.CustomerId", so a
            // variable such as "Form1.Record.Order.CustomerId" passes and any other binding is
            // rejected.
            var suffix = "." + foreignIdAttr.GetParent().Name + "." + foreignIdAttr.Name;
            if (!comboBox.Variable.GetText().EndsWith(suffix))
            {
                result = null;
                return false;
            }

            var entity = comboBox.SourceAttributeRecord as AbstractEntity;
            if (entity == null)
            {
                result = null;
                return false;
            }
            if (comboBox.Name.IsEmpty())
            {
                result = null;
                intelliWarpErrorMessage = ComboBox.Kind.Instance.DisplayName + " does not have the name set";
                return false;
            }
            if (comboBox.SpecialVariable != null)
            {
                result = null;
                intelliWarpErrorMessage = comboBox.DisplayNameWithKind() + " has the special variable set";
                return false;
            }
            if (comboBox.SourceRecordList != null)
            {
                result = null;
                intelliWarpErrorMessage = comboBox.DisplayNameWithKind() + " is bound to a custom query";
                return false;
            }
            if (entity.GetIdentifier() == null)
            {
                result = null;
                intelliWarpErrorMessage = entity.DisplayNameWithKind() + " does not have an identifier";
                return false;
            }

            // The combo box's own source attribute wins; only when it is unset does the entity's
            // label, or its first small text attribute, supply the displayed text.
            var labelAttr = (AbstractEntityAttribute)comboBox.SourceAttribute ?? entity.GetLabelOrFirstSmallTextAttribute();

            if (labelAttr == null)
            {
                intelliWarpErrorMessage = entity.DisplayNameWithKind() + " does not have any text attribute";
                result = null;
                return false;
            }

            // SingleOrDefault throws if the owner has more than one screen action named "Save".
            var save = owner.ScreenActions.SingleOrDefault(action => action.Name == "Save");
            if (save == null)
            {
                intelliWarpErrorMessage = owner.DisplayNameWithKind() + " does not have a 'Save' Screen Action";
                result = null;
                return false;
            }

            // The Start node must have exactly one outgoing link, because that link's target
            // becomes the insertion point for the generated logic.
            var start = save.GetDirectChildrenOfType<Start>().FirstIfSingleOrDefault();
            if (start == null || !start.Links.IsSingle())
            {
                intelliWarpErrorMessage = save.DisplayNameWithKind() + " is not valid";
                result = null;
                return false;
            }

            // Filters the If of Valid that has to be above the query. If the user changed the variable, he'll also have to update this action.
            var isValidIfCondition = form.Name + ".Valid";
            // The condition is compared as exact text, so an equivalent expression written
            // differently is not recognized.
            var alreadyHasQuery = save.GetDirectChildrenOfType<ServiceStudio.Model.Nodes.If>().FirstIfSingleOrDefault(@if => @if.Condition.GetText() == isValidIfCondition) != null;

            if (!alreadyHasQuery)
            {
                intelliWarpErrorMessage = save.DisplayNameWithKind() + " does not have an If checking for '" + form.Name + ".Valid'";
                result = null;
                return false;
            }

            // Taken before the testOnly return so that test mode applies the same Start-link
            // checks as a real drop.
            var insertionPoint = start.Links.Single().TargetNode;

            // In test mode a successful check yields true with a null result, which lets the
            // caller show drop feedback without changing the model.
            if (testOnly)
            {
                result = null;
                return true;
            }

            // input is assigned inside the lambda and read after DoSlowOperation returns.
            Input input = null;
            var iwprovider = owner.GetIntelliWarpProvider();

            Runtime.Instance.DoSlowOperation(aggregator, () =>
            {
                input = CreateAutoCompleteInputWith(iwprovider, entity, labelAttr, theme, form, formSourceDataSet, owner, aggregator, foreignIdAttr,
                    comboBox, suffix, webBlockInstance, autoCompleteInputWidgetId, save, getIdentifier, insertionPoint);
            });

            result = input;
            return true;
        }

        // patch-begin 
        private static DropResult OnAutoCompleteBlockDropped(AbstractTheme theme, AbstractWebInteractiveContentNode owner, bool testOnly, DropResult dropResult, AbstractObject dropTarget, IInputParameter autoCompleteInputWidgetId, AbstractReferenceAction getIdentifier, IBaseAggregatorPresenter aggregator, ref string intelliWarpErrorMessage)
        // patch-end
        {
            // With no combo box under the drop target, the plain block drop goes ahead unchanged.
            var comboBox = dropTarget.GetDirectChildrenOfType<ComboBox>().FirstIfSingleOrDefault();
            if (comboBox == null)
            {
                return dropResult;
            }

            // In test mode no block instance exists yet; otherwise the drop result must hold
            // exactly one new object, which is cast to WebBlockInstance.
            var webBlockInstance = testOnly ? null : (WebBlockInstance)dropResult.NewOrUpdatedObjects.Single();
            Input input;
            // Any failure, silent or with a message, keeps the original drop result, so the block
            // is still placed without the auto-complete logic.
            if (!TryCreateAutoComplete(theme, owner, testOnly, comboBox, autoCompleteInputWidgetId, getIdentifier, aggregator, webBlockInstance, out input, ref intelliWarpErrorMessage))
            {
                return dropResult;
            }

            // Rebuilds the same result, but the single feedback element's icon gets the stars
            // overlay to signal the generated enhancement.
            return new DropResult(
                new DropFeedback( dropResult.Feedback.DropType,
                    dropResult.Feedback.Elements.Single().Icon.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico"),
                    dropResult.Feedback.Elements.Single().Text,
                    dropResult.Feedback.DropTargetOverride,
                    dropResult.Feedback.DropTargetRelativeLocationOverride
                ),
                dropResult.NewOrUpdatedObjectKinds, dropResult.NewOrUpdatedObjects, dropResult.AllowReorder, dropResult.TextSelection.AndCheckNull(), dropResult.PropertyToSelect.AndCheckNull()
                );
        }

        // patch-begin
        public static DropResult TryDragEntityToScreenFlow(AbstractFlow dropTarget, IPresenter dropTargetPresenter, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, IDropTarget originalDropTarget, ref string intelliWarpErrorMessage)
        {
            // Returning null declines the drop, which happens unless copy/create is allowed, the
            // target is a web flow outside a Service Center eSpace, and the entity is visible, not
            // a meta object and from the same eSpace.
            if (!AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes))
            {
                return null;
            }

            if (dropTarget.OwnerESpace.IsServiceCenter)
            {
                return null;
            }

            var webFlow = dropTarget as WebFlow;
            if (webFlow == null)
            {
                return null;
            }

            var entity = objectBeingDragged as AbstractEntity;
            if (entity == null || entity.IsMetaObject || !entity.IsUserVisible || entity.OwnerESpace != dropTarget.OwnerESpace)
            {
                return null;
            }

            // patch-begin
            string screenName;
            var createdScreen = CreateScreenBasedOnEntity(webFlow, dropTargetPresenter, entity, testOnly, originalDropTarget, ScaffoldType.FirstAvailable,  ref intelliWarpErrorMessage, out screenName);

            // A message set anywhere during scaffolding, or no chosen screen name, turns the drop
            // into a refusal.
            if (!intelliWarpErrorMessage.IsEmpty()) return null;
            if (screenName.IsEmpty()) return null;

            // In test mode createdScreen is null, but screenName still carries the name that would
            // be created, so the feedback text is correct.
            return new DropResult(
                new DropFeedback(
                    DropType.Create,
                    WebScreen.Kind.Instance.Icon.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico"),
                    screenName
                    ), WebScreen.Kind.Instance, createdScreen, false);
            // patch-end
        }

        // patch-begin
        public static WebScreen CreateScreenBasedOnEntity(WebFlow webFlow, IPresenter dropTargetPresenter, AbstractEntity entity, bool testOnly, IDropTarget originalDropTarget, ScaffoldType scaffoldType, ref string intelliWarpErrorMessage, out string screenName)
        {
            // Callers must pass an entity; the visibility checks below mirror the ones in
            // TryDragEntityToScreenFlow for direct callers.
            DebugExtensions.MustBeSet(entity);
            if (entity.IsMetaObject || !entity.IsUserVisible)
            {
                screenName = string.Empty;
                return null;
            }

            WebScreen createdScreen = null;
            screenName = string.Empty;

            var theme = webFlow.GetThemeBeingUsed();
            if (theme == null)
            {
                intelliWarpErrorMessage = webFlow.DisplayNameWithKind() + " does not have the " + WebFlow.ThemePropertyDescriptor.GetDisplayName(webFlow) + " set and the eSpace does not have the " + ESpace.DefaultThemePropertyDescriptor.GetDisplayName(webFlow.OwnerESpace) + " set";
                screenName = string.Empty;
                return null;
            }

            AbstractEntityAttribute[] relevantTextAttributes;
            AbstractEntityAttribute[] relevantAttributesForList;

            // Both branches collect the same text attributes; only the non-mobile branch moves the
            // label to the front of relevantTextAttributes. Example: [Code, Name, Notes] with
            // label Name gives [Name, Code, Notes] for text use, while the list keeps [Code, Name,
            // Notes].
            if (theme.Mobile)
            {
                var textAttributes = LegacyWidgetDropHandler.GetAttributes(theme, entity, false, true, WebScreen.Kind.Instance, new Func<AbstractAttribute, bool>(attr => attr.AttributeType is ServiceStudio.Model.BasicTypes.Text)).Cast<AbstractEntityAttribute>();

                relevantAttributesForList = relevantTextAttributes =textAttributes.ToArray();

            }
            else
            {

                var textAttributes = LegacyWidgetDropHandler.GetAttributes(theme, entity, false, true, WebScreen.Kind.Instance, new Func<AbstractAttribute, bool>(attr => attr.AttributeType is ServiceStudio.Model.BasicTypes.Text)).Cast<AbstractEntityAttribute>();

                relevantAttributesForList = textAttributes.ToArray();
                relevantTextAttributes = relevantAttributesForList.Where(attr => attr == entity.GetLabel()).Concat(relevantAttributesForList.Where(attr => attr != entity.GetLabel())).ToArray();
            }

            if (relevantTextAttributes.IsEmpty())
            {
                intelliWarpErrorMessage = entity.DisplayNameWithKind() + " does not have any text attribute";
                return null;
            }

            Func<WebScreen> createScreen = null;
            AbstractObject layout = null;
            screenName = null;
            createdScreen = null;

            var objectName = entity.GetPrettyName();
            var objectNamePlural = entity.GetPrettyNamePlural();
            // The menu entry and the list screen share the entity's plural pretty name, which is
            // how TryGetExistingListScreen can find a list screen made earlier.
            var menuName = objectNamePlural;
            var listScreenName = objectNamePlural;
            var editScreenName = GetEditScreenName(objectName);

            var menu = Menu.TryGetMenuOrProxyWhenThereIsNoMenu(theme);
            var existingListScreen = TryGetExistingListScreen(webFlow, menu, menuName, listScreenName);
            
            // patch-begin
            var editScreen = existingListScreen != null ? TryGetExistingEditScreen(menu, existingListScreen, entity, objectNamePlural, editScreenName, out _) : null;
            // patch-end
            var entityPrettyNamePluralAllowingInvalidChars = entity.GetPrettyNamePluralAllowingInvalidChars();
            var legacyTheme = theme.ToLegacyTheme();

            // The closures capture layout, which is still null here; it is assigned below before
            // createScreen runs, so each builder receives the layout chosen for its kind.
            Func<WebScreen> createListScreen = () => {
                var listScreen = CreateListScreen(legacyTheme, dropTargetPresenter, webFlow, listScreenName, menuName, entity, relevantAttributesForList, relevantTextAttributes, menu, (IWebBlock)layout);
                FillActiveMenuEntry(menuName, entityPrettyNamePluralAllowingInvalidChars, menu, dropTargetPresenter.Aggregator, listScreen, listScreen);
                return listScreen;
            };
            // The details screen gets the entity's form attributes, as the Link to New screen command
            // gives them.
            Func<WebScreen> createEditScreen = () => CreateDetailsScreen(legacyTheme, dropTargetPresenter, webFlow, editScreenName, entity, existingListScreen, false,
                LegacyWidgetDropHandler.GetAttributes(theme, entity, true, false, WebScreen.Kind.Instance, _ => true, null).Cast<AbstractEntityAttribute>().ToArray(),
                (IWebBlock)layout);

            // True when the drop lands on the existing list or edit screen, in which case
            // AddScreen merges the rebuilt screen into that screen instead of replacing it.
            bool mantainScreenKey = false;
            var existingScreen = originalDropTarget as WebScreen;
            if (existingScreen != null)
            {
                // Dropping onto the existing list or edit screen regenerates that screen; any
                // other screen that already has composite widgets declines the drop with no
                // message, and an empty screen falls through to be replaced.
                if (existingListScreen != null &&
                    originalDropTarget == existingListScreen)
                {
                    createScreen = createListScreen;
                    layout = (AbstractObject)theme.GetLayout(ref intelliWarpErrorMessage);
                    screenName = listScreenName;
                    mantainScreenKey = true;
                }
                else if (editScreen != null &&
                    originalDropTarget == editScreen)
                {
                    if (entity.GetIdentifier() == null)
                    {
                        intelliWarpErrorMessage = entity.DisplayNameWithKind() + " does not have an identifier";
                        return null;
                    }
                    createScreen = createEditScreen;
                    layout = (AbstractObject)theme.GetEditScreenLayout(true, false, ref intelliWarpErrorMessage);
                    screenName = editScreenName;
                    mantainScreenKey = true;
                }
                else if (existingScreen.AllWidgets.OfType<ICompositeWidget>().Any())
                {
                    return null;
                }
            }

            if (createScreen == null)
            {
                // FirstAvailable builds the list first, then the details screen; once both exist,
                // the numeric name suffixes decide which kind comes next.
                if(scaffoldType == ScaffoldType.FirstAvailable)
                {
                    if (existingListScreen == null)
                    {
                        scaffoldType = ScaffoldType.List;
                    }
                    else if (editScreen == null)
                    {
                        scaffoldType = ScaffoldType.Details;
                    }
                    else
                    {
                        // int.TryParse always overwrites these values and yields 0 when the rest
                        // is not a number. Example: list "Customers2" gives 2, an edit name with
                        // no suffix gives 0, and 0 >= 2 is false, so Details is built; equal
                        // suffixes build the List.
                        var listSuffix = 1;
                        var editSuffix = 1;
                        int.TryParse(existingListScreen.Name.Replace(entity.PrettyNamePlural, ""), out listSuffix);
                        int.TryParse(editScreen.Name.Replace(GetEditScreenName(entity.PrettyName), ""), out editSuffix);

                        scaffoldType = editSuffix >= listSuffix ? ScaffoldType.List : ScaffoldType.Details;
                    }
                }

                // A details screen needs an identifier, whether it was requested directly or
                // chosen from FirstAvailable.
                if (scaffoldType == ScaffoldType.Details && entity.GetIdentifier() == null)
                {
                    intelliWarpErrorMessage = entity.DisplayNameWithKind() + " does not have an identifier";
                    return null;
                }

                if (scaffoldType == ScaffoldType.List)
                {
                    createScreen = createListScreen;
                    layout = (AbstractObject)theme.GetLayout(ref intelliWarpErrorMessage);
                    screenName = listScreenName;
                }
                else
                {
                    createScreen = createEditScreen;
                    layout = (AbstractObject)theme.GetEditScreenLayout(true, false, ref intelliWarpErrorMessage);
                    screenName = editScreenName;
                }
            }

            // A null layout means the theme could not supply one; any reason was already written
            // to intelliWarpErrorMessage by the layout getter.
            if (layout == null)
            {
                return null;
            }

            if (!testOnly)
            {
                // A lambda cannot capture an out parameter, so the name is copied into a local
                // first.
                var screenName2 = screenName;
                Runtime.Instance.DoSlowOperation(dropTargetPresenter.Aggregator, () => createdScreen = AddScreen(webFlow, originalDropTarget, screenName2, createScreen, mantainScreenKey ? existingScreen : null));
            }

            if (!testOnly)
            {
               // Telemetry records only real creations, never test-mode checks.
               SSTelemetry.SystemEvent.Create("Scaffolding", null, new TelemetryParameters
                    {
                        { "entityName", entity.Name },
                        { "screenCreated", screenName },
                        { "scaffoldType", scaffoldType.ToString() },
                    });
            }
            // In test mode nothing is created, so callers get null; the chosen name comes back
            // through screenName.
            return createdScreen;
        }
        // patch end

        /// <summary>
        /// Creates the screen and, when it was dropped onto an existing screen, puts it in that
        /// screen's place: merged into the kept screen (same key), or swapped for the empty
        /// screen that was the drop target.
        /// </summary>
        private static WebScreen AddScreen(WebFlow webFlow, IDropTarget originalDropTarget, string screenName, Func<WebScreen> createScreen, WebScreen screenToKeep)
        {
            // createScreen must make the screen before anything below reads it.
            var createdScreen = createScreen();
            // With no screen to keep, the drop target is used only if it is a screen; a drop on
            // the flow, or on the created screen itself, returns the new screen as it is.
            var existingScreen = screenToKeep ?? originalDropTarget as WebScreen;
            if (existingScreen == null || existingScreen == createdScreen)
            {
                return createdScreen;
            }
            if (screenToKeep != null)
            {
                // The merge runs programmatically with every difference checked, so the kept
                // screen takes all of the regenerated content while keeping its own key and
                // identity.
                using (var matchTree = new MatchTree(existingScreen, createdScreen, null, true, null, false))
                {
                    matchTree.IsProgrammaticMerge = true;
                    matchTree.TreatMergeAsModification = true;
                    createdScreen.Match.SetIsChecked(true, true, true);
                    matchTree.Merge();
                }
                // The temporary screen is deleted with the kept screen as its replacement, and the
                // kept screen is what gets returned.
                createdScreen.DeleteAndSetReplacement(existingScreen);
                createdScreen = existingScreen;
            }
            else
            {
                // The incoming link sources are read first so that, once the old screen is
                // deleted, each one that can link to the new screen is linked again.
                var sources = existingScreen.InLinks.Select(link => link.SourceNode).ToArray();
                existingScreen.ReplaceAllReferences(createdScreen);
                existingScreen.Delete();
                foreach (var source in sources)
                {
                    if (source.CanBeLinkedTo(createdScreen))
                    {
                        source.LinkTo(createdScreen);
                    }
                }
            }
            // Applied last so the returned screen, whether kept or new, ends up with the name
            // chosen by the caller.
            createdScreen.SetName(screenName);
            return createdScreen;
        }

        /// <summary>
        /// Drops the attribute onto the target through the normal drop pipeline, as a copy/create
        /// drop over the target, so it gets the same widgets a manual drop would.
        /// </summary>
        private static void DropEntityAttribute(IPresenter dropTargetPresenter, AbstractEntityAttribute attribute, IDropTarget dropTarget)
        {
            DropHandler.HandleDrop(dropTargetPresenter.GetPresenterContext(), dropTarget, OverDropTargetRelativeLocation.Instance,
            new DropParameters(attribute, dropTargetPresenter, AllowedDropTypes.CopyOrCreate, false, null));
        }

        /// <summary>
        /// Adds the link to the screen's actions placeholder when there is one; otherwise it goes
        /// into a "Title_Links" container inside a block's "Title" placeholder argument, which is
        /// created if missing. Returns null when neither place exists.
        /// </summary>
        private static AbstractSubmitWidgetOnClickEvent AddPageMainAction(AbstractWebInteractiveContentNode screen, string title, string style, IWebDestination destination)
        {
            var actionsPlaceHolder = screen.GetActionsPlaceholder();
            if (actionsPlaceHolder != null)
            {
                return AddNewLink(actionsPlaceHolder, title, style, destination);
            }

            var title2 = screen.GetAllChildrenOfType<AbstractWebBlockInstance>().SelectMany(blockInstance => blockInstance.PlaceholderArguments).FirstIfSingleOrDefault(arg => arg.Placeholder != null && arg.Placeholder.AsAbstractObject.Name == "Title");

            if (title2 == null)
            {
                return null;
            }

            // SingleOrDefault throws if the title holds more than one container with the
            // "Title_Links" style.
            var titleContainer = title2.GetAllChildrenOfType<Container>().SingleOrDefault(cnt => cnt.Style == "Title_Links");
            if (titleContainer == null)
            {
                titleContainer = new Container(title2, null) { Style = "Title_Links", Width = "(fill parent)" };
            }

            return AddNewLink(titleContainer, title, style, destination);
        }
        
        /// <summary>
        /// Returns null, adding nothing, when the parent cannot hold top-level widgets or already
        /// has a click event with the same destination, so repeated scaffolding does not duplicate
        /// links.
        /// </summary>
        private static AbstractSubmitWidgetOnClickEvent AddNewLink(AbstractWidget parent, string title, string style, IWebDestination destination)
        {
            var p = parent as IParent<AbstractTopLevelWidget>;
            if (p == null || parent.GetAllChildrenOfType<AbstractSubmitWidgetOnClickEvent>().Any(onClick => onClick.Destination == destination))
            {
                return null;
            }

            var newLink = new Link(p);

            // The destination is set through its property descriptor on the new link's OnClick
            // event, which is what the method returns.
            AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor.SetValue(newLink.OnClick, destination);

            var text = new Text(newLink, null) { Value = title };

            newLink.Style = style;

            return newLink.OnClick;
        }
    }
}
