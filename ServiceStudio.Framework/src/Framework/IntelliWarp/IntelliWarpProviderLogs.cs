/*
 * Holds constant message texts that report steps, outcomes and refusals while screens, widgets,
 * links and wrapper flows are scaffolded from an entity. Many messages contain numbered
 * composite-format placeholders such as {0}, {1} and {2}, so callers must pass arguments in that
 * order to a String.Format-style call. The @ verbatim prefix does not change any of these texts,
 * since none contains a backslash or an escape sequence. The class has no members other than these
 * constants.
 */
namespace ServiceStudio.Framework.IntelliWarp
{
#pragma warning disable SA1649 // File name should match first type
    internal class IntelliWarpProviderLogs
#pragma warning restore SA1649 // File name should match first type
    {
        /// <summary>
        /// These four messages take no arguments and each names one kind of entity that scaffolding
        /// refuses.
        /// </summary>
        public const string UnableToScaffoldEntitiesWithoutId = "Scaffold for entities without identifiers is not supported";
        public const string UnableToScaffoldEntitiesFromExtensions = "Scaffold for entities from extensions is not supported";
        public const string UnableToScaffoldClientEntities = "Scaffold for client entities is not supported";
        public const string UnableToScaffoldStaticEntities = "Scaffold for static entities is not supported";
        /// <summary>
        /// Both drop messages take two arguments: the entity or object name first, then the flow.
        /// </summary>
        public const string EntityCanBeDropped = @"Entity '{0}' can be dropped to flow '{1}'";
        public const string ObjectCanNotBeDropped = @"Object '{0}' can not be dropped to flow '{1}'";
        public const string ScaffoldCommandFound = "Scaffold command found";
        /// <summary>
        /// The start and finish messages both take the entity as {0} and the flow as {1}.
        /// </summary>
        public const string StartingScaffold = @"Starting scaffold for entity '{0}' and flow '{1}'";
        /// <summary>
        /// {0} receives the number of templates found.
        /// </summary>
        public const string TemplatesFound = @"We found {0} screen templates";
        /// <summary>
        /// Takes two arguments: the screen name in quotes, then a second value shown in
        /// parentheses.
        /// </summary>
        public const string SetScreenAsDefaultScreen = @"Setting '{0}' ({1}) screen as default screen";
        /// <summary>
        /// This is the only message with three placeholders: the widget, the screen, then a value
        /// in parentheses.
        /// </summary>
        public const string ScaffoldSteps = @"Applying scaffold steps to widget '{0}' inside the screen '{1}' ({2})";
        public const string TryReplaceDataSource = @"Replace data source for widget {0} {1}";
        public const string ScreenIsNotNRWebScreen = @"Screen {0} is not a new runtime WebScreen";
        public const string FinishingScaffold = @"Scaffold finished for entity '{0}' and flow '{1}'";
        /// <summary>
        /// {0} is inserted inside the fixed sentence, between "UI" and "Templates".
        /// </summary>
        public const string NoTemplatesFound = @"Cannot create screens without compatible screen templates from BridaNia UI {0} Templates";
        public const string TemplatesAreLoading = "Cannot create screens while templates are loading";
        /// <summary>
        /// These two messages tell a lookup failure of the command apart from a failure while
        /// running it.
        /// </summary>
        public const string ScaffoldCommandNotFound = "There was an error getting the CreateScaffoldScreenFromTemplate command";
        public const string ScaffoldCommandFailed = "There was an error while executing the CreateScaffoldScreenFromTemplate command";
        public const string ClearingWidgets = "Clearing child widgets from the widget";
        public const string DroppingWidgets = "Dropping entity to the widget";
        /// <summary>
        /// This text names the three widget kinds where an entity can be dropped, which matches the
        /// form, table and list checks below.
        /// </summary>
        public const string CanNotDropEntity = "Cannot drop entity in widget. We can only drop entity in tables, forms and lists";
        public const string WidgetIsForm = "Widget is a form";
        public const string ChangingTitleCondition = "Changing If condition in title placeholder to {0}";
        public const string PointingClickEventInSaveButton = "Pointing the on click event of save button to the save action";
        public const string DroppingWrapperObject = "Dropping {0} on true link";
        public const string SettingSourcePropertyForEntityAction = "Setting source property for executable action";
        public const string NoExecutableActionFound = "No executable action found";
        public const string NoScreenDataSetOrIfNodeFound = "No screen data set and/or if node found";
        public const string NoSaveButtonAndSaveActionFound = "No save button and/or save action found";
        /// <summary>
        /// The placeholder leads the sentence, so the argument becomes its first word.
        /// </summary>
        public const string CreateBackButton = @"{0} to create a back button";
        public const string PointingClickEventInBackButton = "Pointing the on click event of back button to the back action";
        public const string NoButtonsContainerAndDestinationNodeFound = "No buttons container and/or destination node found";
        /// <summary>
        /// Each of these widget-kind messages takes the widget as its only argument.
        /// </summary>
        public const string WidgetIsNotForm = @"Widget {0} is not a form";
        public const string WidgetIsTable = @"Widget {0} is a Table";
        public const string SettingAddButtonArgument = @"Setting add button argument to {0}";
        public const string AddButtonHasNoArguments = "Add button has no arguments";
        public const string CreatingLinkToDetailScreen = @"Creting link to detail screen";
        public const string TableHasNoRowCells = @"Table does not seem to have row cells with an expression";
        public const string AddButtonHasNoArgumentsOrDestination = "Add button has no arguments or destination property";
        public const string AddButtonNotFound = "Add button not found in current screen";
        public const string WidgetIsNotTable = @"Widget {0} is not a Table";
        public const string WidgetIsList = @"Widget {0} is a List";
        public const string SettingAddLinkArgument = @"Setting add link argument to {0}";
        public const string AddLinkHasNoArguments = "Add link has no arguments";
        public const string ListHasNoListItems = @"List does not seem to have list items with an expression";
        public const string AddLinkHasNoArgumentsOrDestination = "Add link has no arguments or destination property";
        public const string AddLinkNotFound = "Add link not found in current screen";
        public const string WidgetIsNotList = @"Widget {0} is not a List";
        /// <summary>
        /// These two messages take no arguments and state a property of the entity.
        /// </summary>
        public const string EntityIsReadOnly = @"Entity is read only";
        public const string EntityIsClientEntity = @"Entity is client entity";
        public const string SettingSourcePropertyForWrapperAction = "Setting source property for executable wrapper action";
        public const string NoExecutableWrapperActionFound = "No executable wrapper action found";
        /// <summary>
        /// {0} receives the action found, shown in parentheses.
        /// </summary>
        public const string CreateOrUpdateActionFound = @"Create or update action found ({0})";
        public const string CreateOrUpdateRefActionFound = @"Create or update reference action found ({0})";
        public const string CreatingEntityFolder = @"Creating entity folder";
        public const string CreatingEntityWrapper = @"Creating entity wrapper";
        /// <summary>
        /// Takes two arguments: what is dropped, then the wrapper flow it goes to.
        /// </summary>
        public const string DroppingCreateOrUpdateAction = "Dropping {0} to {1} wrapper flow";
        public const string FinishingCreationOfEntityWrapper = "Finishing creation of entity wrapper";
        /// <summary>
        /// This pair marks the start and end of menu link creation and takes no arguments.
        /// </summary>
        public const string CreateMenuLink = @"Creating menu Link for screen";
        public const string FinishMenuLink = @"Finished the creation of menu Link for screen";
    }
}
