/*
 * Creates entities from the worksheets of an Excel file, or refreshes the load logic of an
 * existing entity, and builds a When Published timer whose action loads the file's rows into the
 * entity. The four command classes only pick the module and an optional bootstrap entity.
 * ImportEntitiesFromExcelCommand then asks for a file and hands it to TryCreateDataModelFromExcel,
 * which reads the bytes, filters the worksheets and loops over them through the Spreadsheet
 * cursor. For each worksheet, CreateAttributesAndCheckExistingEntityForOneMatch walks the header
 * columns and EstimateColumnMetadata scans the rows below to infer type, length and mandatory
 * flag. ShowAttributesDialogAndCreateBuildAction turns that result into a resource, a structure, a
 * cloned template action and a timer. TryGetEntityExcelBootstrapAction recognises the shape that
 * last step produces, so a later bootstrap of the same entity reuses or recreates those objects
 * instead of adding more.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Spreadsheet;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// Groups the menu commands and their shared static helpers; every command ends in
    /// ImportEntitiesFromExcelCommand and differs only in the module and optional bootstrap entity
    /// it passes.
    /// </summary>
    public static class BootstrapFromExcelCommands
    {
        /// <summary>
        /// A cell holding only a time parses to a value carrying one of these two base dates;
        /// EstimateColumnMetadata treats a date part equal to either one as having no real date.
        /// </summary>
        private static readonly DateTime ExcelNullDateForTime = new DateTime(1899, 12, 30);
        /// <summary>
        /// Second base date checked alongside ExcelNullDateForTime; a match on either one sets the
        /// impreciseDateFromPlatform flag.
        /// </summary>
        private static readonly DateTime PlatformNullDateForTime = new DateTime(1900, 1, 1);
        /// <summary>
        /// Used as the file dialog and error title when no entity is being bootstrapped; the
        /// bootstrap path uses GetBootstrapOperationDisplayName instead.
        /// </summary>
        private const string OperationTitle = "Import New Entities from Excel";

        //
        // Context Menu coming from the Entities folder of any ESpace
        //
        [Command(InteractionType.ContextMenu, "Import New Entities from _Excel...", "ServiceStudio.Common/Images/Excel.ico")]
        public sealed class ImportEntitiesFromExcelFromEntitiesFolderContextMenu : AutoRegistryCommand<ImportEntitiesFromExcelFromEntitiesFolderContextMenu, IFolder>
        {
            /// <summary>
            /// Offered only in modules where entities are allowed, and only on folders named
            /// Database or Entities, matched by their name.
            /// </summary>
            protected override bool InnerAppliesTo(IFolder target)
            {
                return Entity.Kind.Instance.IsAllowedInRuntimeKind(target.OwnerESpace) &&
                    target.Name.IsOneOf("Database", "Entities");
            }
            protected override CommandResult InnerExecute(IFolder target, IPresenter targetPresenter)
            {
                // The cast to ESpace throws if the folder's parent is not a module; the null
                // bootstrap entity selects the create-new-entities path.
                return ImportEntitiesFromExcelCommand((ESpace)target.Parent, bootstrapEntity: null, targetPresenter.Aggregator);
            }
        }

        /// <summary>
        /// Variant for ModelFolder nodes; unlike the IFolder version, it also moves the new entity
        /// into the clicked folder.
        /// </summary>
        [Command(InteractionType.ContextMenu, "Import New Entities from _Excel...", "ServiceStudio.Common/Images/Excel.ico")]
        public sealed class ImportEntitiesFromExcelFromEntitiesFolderContextMenuFromModelFolder : AutoRegistryCommand<ImportEntitiesFromExcelFromEntitiesFolderContextMenuFromModelFolder, ModelFolder>
        {
            /// <summary>
            /// Same test as the IFolder variant, but the folder is recognised by its
            /// ESpaceTreeFolder value instead of its name.
            /// </summary>
            protected override bool InnerAppliesTo(ModelFolder target)
            {
                return Entity.Kind.Instance.IsAllowedInRuntimeKind(target.OwnerESpace) &&
                    target.ESpaceTreeFolder == BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.Entities;
            }
            protected override CommandResult InnerExecute(ModelFolder target, IPresenter targetPresenter)
            {
                // A null result (dialog cancelled or import returned false) skips the refiling
                // below.
                CommandResult result = ImportEntitiesFromExcelCommand(target.Parent, bootstrapEntity: null, targetPresenter.Aggregator);
                var entity = result?.Objects.OfType<Entity>().FirstOrDefault();
                // Only the first created entity is moved, so with several worksheets the other
                // entities stay where they were created.
                if (entity != null) entity.Folder = target;
                return result;
            }
        }

        //
        // Menu Insert -> Entities -> From Excel
        //
        [Command(InteractionType.AllAbstractObjectTreesContextMenus, "New Entities from _Excel...", "ServiceStudio.Common/Images/Excel.ico", ParentDisplayName = "_Import")]
        public sealed class ImportEntitiesFromExcelFromInsertMenu : AutoRegistryCommand<ImportEntitiesFromExcelFromInsertMenu, IBaseAggregatorPresenter>
        {
            /// <summary>
            /// Needs an owner module that allows entities; InnerCanExecute separately requires an
            /// active module, which is the one imported into.
            /// </summary>
            protected override bool InnerAppliesTo(IBaseAggregatorPresenter target)
            {
                return target.OwnerESpace != null &&
                    Entity.Kind.Instance.IsAllowedInRuntimeKind(target.OwnerESpace);
            }
            protected override bool InnerCanExecute(IBaseAggregatorPresenter target)
            {
                return target.ActiveESpace != null;
            }
            protected override CommandResult InnerExecute(IBaseAggregatorPresenter target, IPresenter targetPresenter)
            {
                string displayName = GetDisplayName(target, targetPresenter);
                // Sets the current command's description to "Import " plus this command's display
                // name before the import runs.
                Command.ChangeCurrentCommandDescription(target, "Import " + displayName);
                // Passes the presenter itself as the aggregator, whereas the context-menu commands
                // pass targetPresenter.Aggregator.
                return ImportEntitiesFromExcelCommand(target.ActiveESpace, null, target);
            }
        }

        //
        // Menu on the Database Entities folder Entity -> Bootstrap Entity
        //
        [Command(InteractionType.ContextMenu, Icon = "ServiceStudio.Common/Images/Excel.ico", ParentDisplayName = "Advanced")]
        public sealed class BootstrapEntityFromExcelContextMenu : AutoRegistryCommand<BootstrapEntityFromExcelContextMenu, Entity>
        {
            protected override bool InnerAppliesTo(Entity target)
            {
                // Client entities, and modules that disallow entities, never get the bootstrap
                // entry.
                if (Entity.Kind.Instance.IsAllowedInRuntimeKind(target.OwnerESpace) &&
                    !target.IsClientEntity)
                {
                    // The entity must expose create and change actions and must have at least one
                    // attribute that is not auto-number, because Excel columns are only matched
                    // against such attributes.
                    return target.ExposeCreateAndChangeActions && !target.Attributes.Where(attr => !attr.GetIsAutoNumber()).IsEmpty();
                }
                else
                    return false;
            }
            protected override string GetDisplayName(Entity target, IPresenter targetPresenter)
            {
                // The menu text switches between Create and Update depending on whether a matching
                // bootstrap action already exists; the ellipsis signals that a file dialog
                // follows.
                return GetBootstrapOperationDisplayName(target, targetPresenter) + "...";
            }
            protected override CommandResult InnerExecute(Entity target, IPresenter targetPresenter)
            {
                // Bootstraps into the entity's own module and passes the entity, so columns are
                // matched to its existing attributes instead of creating new ones.
                return ImportEntitiesFromExcelCommand(target.OwnerESpace, target, targetPresenter.Aggregator);
            }
        }


        /// <summary>
        /// TryGetEntityExcelBootstrapAction.
        /// 
        /// Search for a single Bootstrap associated with an Entity.
        /// 
        /// The only accepted structure for this now is as follows:
        /// 
        /// One <see cref="Timer" /> with the schedule When Published that has:
        ///  - One action <see cref="AbstractUserAction" />: This is the actual action where the records are imported
        ///    - One <see cref="LocalVariable" />: The type is the singleton anonymous structure of the selected entity and is where the records are imported to 
        ///    - One <see cref="ExcelToRecordList" /> node: Defines the Excel file itself and what it is imported to.
        ///      - One element that implements <see cref="Variable"/>: the file where the records are imported from
        ///      - One element that implements <see cref="AbstractType"/>: defines the list of records the Excel is imported to
        ///    - Zero or One <see cref="Structure" />: exists when this Bootstrap object was already created
        /// </summary>
        private static AbstractUserAction TryGetEntityExcelBootstrapAction(ESpace eSpace, Entity entity, out Structure? structure, out Resource? resource, out Timer? timer)
        {
            // All outputs start as null, so callers get nulls whenever no bootstrap is found.
            resource = null;
            structure = null;
            timer = null;

            // Only When Published timers are inspected; the first one whose action fits the entity
            // shape is returned.
            foreach (var t in eSpace.Timers.Where(t => t.Schedule == "WhenPublished"))
            {
                var action = t.Action as AbstractUserAction;
                // A When Published timer whose action is not a user action ends the whole search
                // with null, even if a later timer would match.
                if (action == null)
                {
                    return null;
                }

                var lv = action.LocalVariables.FirstOrDefault();
                // A null entity never matches, so the create-new-entities path always gets null
                // here. The test is that the first local variable is typed as the entity's
                // singleton anonymous structure, which is the type
                // ShowAttributesDialogAndCreateBuildAction assigns.
                if (lv != null && entity != null && lv.Type == ((AbstractNamedRecord)entity).SingletonAnonymousStructure)
                {
                    // Gotcha! we have a Bootstrap of an entity!
                    var excelToRecordList = action.GetDirectChildrenOfType<ExcelToRecordList>().FirstIfSingleOrDefault();
                    // If no ExcelToRecordList node is obtained from the action, this timer is
                    // skipped and the scan moves on to the next one.
                    if (excelToRecordList != null)
                    {
                        if (excelToRecordList.Type?.ElementType != null)
                        {
                            // Recovers the structure from the list's element type, which reverses
                            // how the builder sets ExcelToRecordList.Type to the structure's list
                            // type; it is kept only when the lookup yields a Structure.
                            structure = excelToRecordList.Type.ElementType.GetNamedRecordsInUse().FirstIfSingleOrDefault() as Structure;
                        }
                        else
                        {
                            // this is odd, but not a true problem in the bootstrap
                            structure = null;
                        }

                        // The resource comes from the node's File expression, so a later run can
                        // overwrite that same file resource instead of adding another one.
                        resource = excelToRecordList.File.TryGetResourceUsage();

                        timer = t; // quickly set here to avoid extra scan in 2 routines

                        return action;
                    }
                }
            }

            // No timer matched, so every out parameter stays null.
            return null;
        }

        /// <summary>
        /// This checks if this entity already is the base to create another entity from it (in which case we show we will update the action in the TitleBar message)
        /// </summary>
        private static string GetBootstrapOperationDisplayName(Entity target, IPresenter targetPresenter)
        {
            var displayVariant = "Create";
            // Only whether a matching action exists matters here; the structure, resource and
            // timer outputs are discarded.
            AbstractUserAction actionUpdate = TryGetEntityExcelBootstrapAction(target.OwnerESpace, target,
                out Structure? _, out Resource? _, out Timer? _);

            if (actionUpdate != null)
            {
                displayVariant = "Update";
            }

            // Yields either "Create Action to Bootstrap Data from Excel" or "Update Action to
            // Bootstrap Data from Excel"; the text is reused as dialog titles and as message
            // arguments.
            return displayVariant + " Action to Bootstrap Data from Excel";
        }

        /// <summary>
        /// Reads the file at path, validates its worksheets and, unless testOnly is set, creates or
        /// bootstraps one entity per worksheet. entityNames is filled in both modes, while entities
        /// and the returned flag only describe the real run. In test mode, no read-error dialogs
        /// are shown, and the method returns true once the worksheets pass filtering.
        /// </summary>
        public static bool TryCreateDataModelFromExcel(ESpace eSpace, Entity bootstrapEntity, string path, IBaseAggregatorPresenter aggregator, bool testOnly,
            out IEnumerable<string> entityNames, out IEnumerable<Entity> entities, out string errorMessages, out bool wrongExtension)
        {
            // The outputs are set first so that every early return leaves them empty rather than
            // unassigned.
            errorMessages = string.Empty;
            entityNames = Enumerable.Empty<string>();
            entities = Enumerable.Empty<Entity>();

            // wrongExtension is reported to the caller but does not stop the read. Only a failed
            // read returns false here, with errorMessages still empty because the read error was
            // already shown, or suppressed in test mode.
            if (!CheckFileExtensionAndIntegrity(path, aggregator, bootstrapEntity, testOnly, out wrongExtension, out var binary))
            {
                return false;
            }

            IExcelReader excelReader;
            try
            {
                // Any exception while building the reader is reported with this same message.
                excelReader = new ExcelService().CreateReader(binary);
            }
            catch
            {
                errorMessages = "The file is not an Excel file";
                return false;
            }

            // The reader is disposed when this block ends, so the spreadsheet built on it must not
            // be used afterwards.
            using (excelReader)
            {
                // A false result ends the import, carrying whatever text the filter appended to
                // errorMessages.
                if (!excelReader.FilterValidEntityWorksheets(ref errorMessages))
                {
                    return false;
                }
                var spreadsheet = new Spreadsheet(excelReader) { ESpace = eSpace, BootstrapEntity = bootstrapEntity };

                // The names are collected before any entity is created, so test mode can report
                // them without changing the model.
                entityNames = spreadsheet.WorksheetNamesInSingular;

                var atLeastOneMatch = false;

                if (!testOnly)
                {
                    // All creation work runs inside this slow operation; returning from the lambda
                    // skips the remaining worksheets and the final animations.
                    Runtime.Instance.DoSlowOperation(aggregator, () =>
                    {
                        // Tells the reader which entity is being bootstrapped before iteration
                        // starts; the create path passes an empty name.
                        spreadsheet.SetEntitiesToBootstrap();

                        // Only the create path asks the user to confirm the entity list; the
                        // bootstrap path shows its own per-worksheet dialog later.
                        if (bootstrapEntity == null &&
                            !ShowEntitiesDialog(eSpace, spreadsheet.WorksheetNamesInSingular, path, aggregator))
                        {
                            return;
                        }

                        // NextEntity advances the reader and registers a Worksheet holding either
                        // a new entity or the bootstrap entity, so CurrentEntity is valid inside
                        // the loop.
                        while (spreadsheet.NextEntity())
                        {
                            var excelColumnMatches = new List<Triplet<string, Pair<string, bool>, string>>();
                            // atLeastOneMatch is overwritten for each worksheet, so after the loop
                            // it reflects the last worksheet processed.
                            atLeastOneMatch = CreateAttributesAndCheckExistingEntityForOneMatch(eSpace, spreadsheet, bootstrapEntity, excelColumnMatches);

                            // The label is fixed after the attributes exist, because it is chosen
                            // from them.
                            spreadsheet.FixEntityLabel();

                            // A false result (cancel, No or Help) stops processing of all
                            // remaining worksheets.
                            if (!ShowAttributesDialogAndCreateBuildAction(eSpace, spreadsheet, path, aggregator, binary, bootstrapEntity, atLeastOneMatch, excelColumnMatches))
                            {
                                return;
                            }
                        }

                        // Each new entity gets the stars animation and a Create operation
                        // registration; bootstrap runs skip this step because they create no
                        // entity.
                        if (bootstrapEntity == null)
                        {
                            foreach (var e in spreadsheet.CreatedEntities)
                            {
                                aggregator.StartStarsAnimation(e);
                                aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, Entity.Kind.Instance);
                            }
                        }
                    });
                    // In bootstrap mode, CreatedEntities holds the bootstrap entity itself, so
                    // that entity is what the caller selects.
                    entities = spreadsheet.CreatedEntities;
                    if (bootstrapEntity != null)
                    {
                        // Bootstrap runs clear the filter messages so the caller shows no error
                        // box; column problems were already listed in the bootstrap dialog.
                        errorMessages = string.Empty;
                    }
                    // False also when the entities dialog was declined, because no worksheet ran
                    // and the flag kept its initial value.
                    return atLeastOneMatch;
                }

                // Test mode: the file was readable and had valid worksheets.
                return true;
            }
        }

        //
        // HELPERS
        //
        private static DateTime? TryGetDateTimeFromExcel(object value)
        {
            // Converts a cell that GetTypeFromExcel classified as DateTime, using the same branch
            // order: a space after the first character means date and time, a valid time string
            // means time, and anything else is parsed as a date. Values that are neither DateTime
            // nor string give null.
            if (value is DateTime dateTimeValue)
            {
                return dateTimeValue;
            }
            if (value is string stringValue)
            {
                DateTime result;
                // IndexOf(" ") > 0 ignores a leading space, so " 10:00" skips the date-and-time
                // parser and falls through to the time or date checks.
                if (stringValue.IndexOf(" ") > 0)
                {
                    result = ScriptableBuiltInFunction.TextToDateTime(stringValue);
                }
                else if (ScriptableBuiltInFunction.TextToTimeValidate(stringValue))
                {
                    result = ScriptableBuiltInFunction.TextToTime(stringValue);
                }
                else
                {
                    result = ScriptableBuiltInFunction.TextToDate(stringValue);
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Maps a cell value to the CLR type used for inference. Strings are tried in a fixed
        /// order: integer, then long, then decimal, then date-time if a space follows the first
        /// character, otherwise time and then date. A string that passes none of these stays
        /// string. For example, "42" gives int, a number too large for int but valid as long gives
        /// long, and "4.5" gives double. Values of other types are returned as their own type.
        /// </summary>
        private static Type GetTypeFromExcel(object value)
        {
            Type type = value.GetType();
            if (type == typeof(string))
            {
                string stringValue = (string)value;
                if (ScriptableBuiltInFunction.TextToIntegerValidate(stringValue))
                {
                    return typeof(int);
                }
                if (ScriptableBuiltInFunction.TextToLongIntegerValidate(stringValue))
                {
                    return typeof(long);
                }
                if (ScriptableBuiltInFunction.TextToDecimalValidate(stringValue))
                {
                    return typeof(double);
                }
                if (stringValue.IndexOf(" ") > 0)
                {
                    if (ScriptableBuiltInFunction.TextToDateTimeValidate(stringValue))
                    {
                        return typeof(DateTime);
                    }
                }
                else
                {
                    if (ScriptableBuiltInFunction.TextToTimeValidate(stringValue))
                    {
                        return typeof(DateTime);
                    }
                    if (ScriptableBuiltInFunction.TextToDateValidate(stringValue))
                    {
                        return typeof(DateTime);
                    }
                }
            }
            if (type == typeof(double))
            {
                double doubleValue = (double)value;
                // The cast truncates, so 3.0 compares equal and is reported as int, while 3.5 does
                // not and stays double.
                if ((int)doubleValue == doubleValue)
                {
                    return typeof(int);
                }
            }
            return type;
        }

        private static CommandResult? ImportEntitiesFromExcelCommand(ESpace eSpace, Entity? bootstrapEntity, IBaseAggregatorPresenter aggregator)
        {
            // The title depends on the mode: the fixed OperationTitle, or the Create or Update
            // bootstrap name.
            string? operationName = bootstrapEntity == null ? OperationTitle : GetBootstrapOperationDisplayName(bootstrapEntity, aggregator);
            string path = Runtime.Instance.ShowOpenFileDialog(aggregator, operationName, Runtime.LastUsedFolder.ImportExcel, null,
                Runtime.FileDialogFilter.Excel);
            // An empty path means the user closed the dialog without picking a file.
            if (StringUtils.IsEmpty(path))
            {
                return null;
            }

            var ret = TryCreateDataModelFromExcel(eSpace, bootstrapEntity, path, aggregator, false,
                                                  out IEnumerable<string> entityNames, out IEnumerable<Entity> entities, out string errorMessages, out bool wrongExtension);
            // Error text is shown even when ret is true; choosing Help in that box opens the
            // related help topic.
            if (!StringUtils.IsEmpty(errorMessages))
            {
                var message = MessageDefinition.GetMessage(CommandMessageId.Excel_Error, operationName, errorMessages);
                if (Runtime.Instance.ShowMessage(aggregator, message) == ShowMessageResult.Help)
                {
                    Runtime.Instance.ShowHelpTopic(aggregator, message.HelpRef, "Import Entities from Excel Message Box Help Button");
                }
            }
            if (!ret)
            {
                return null;
            }
            // Selects the resulting entities and allows the module tree tab to change to show
            // them.
            return CommandResult.Select(entities.Cast<AbstractObject>()) // change selection
                                .AllowingToChangeESpaceTreeTab();
        }

        // Returns whether the file could be read.
        private static bool CheckFileExtensionAndIntegrity(string path, IBaseAggregatorPresenter aggregator, Entity bootstrapEntity, bool testOnly,
                    out bool wrongExtension, [NotNullWhen(true)] out byte[]? binary)
        {
            // The extension check ignores case and accepts only .xls and .xlsx, so "data.XLSX"
            // passes; the result is only reported and never used to skip the read.
            string extension = Path.GetExtension(path);
            wrongExtension = !extension.EqualsIgnoreCase(".xls") && !extension.EqualsIgnoreCase(".xlsx");

            // This title is reused in the access-denied and generic read-error messages.
            string operationName = bootstrapEntity == null ? OperationTitle : GetBootstrapOperationDisplayName(bootstrapEntity, aggregator);

            // Starting at Retry makes the loop run at least once; it repeats only while the read
            // fails and the user keeps choosing Retry.
            ShowMessageResult messageResult = ShowMessageResult.Retry;
            binary = null;

            while (binary == null && messageResult == ShowMessageResult.Retry)
            {
                try
                {
                    binary = File.ReadAllBytes(path);
                }
                catch (Exception e)
                {
                    // In test mode, errors are neither logged nor shown, and setting Cancel ends
                    // the loop at once.
                    if (!testOnly)
                    {
                        aggregator.GetGeneralLogger().LogException(e);
                        MessageDefinition message;

                        // Permission failures get an access-denied message, a locked file gets a
                        // retry message showing the file's name and folder, and any other error
                        // shows the exception text.
                        if (e is UnauthorizedAccessException || e is System.Security.SecurityException)
                        {
                            message = MessageDefinition.GetMessage(ModelMessageId.FileAccessDeniedError, operationName, path);
                            messageResult = Runtime.Instance.ShowMessage(aggregator, message);
                        }
                        else if (e.IsFileLockedException())
                        {
                            message = MessageDefinition.GetMessage(ModelMessageId.FileLockedErrorRetry, "import the Excel file");
                            var fileName = Path.GetFileName(path);
                            var directory = Path.GetDirectoryName(path);
                            messageResult = Runtime.Instance.ShowMessage(aggregator, message,
                                new FileDetailsMessageRichContent
                                {
                                    FileIcon = "ServiceStudio.Common/Images/Excel.ico",
                                    FileName = fileName,
                                    FileDirectory = directory,
                                    Placeholder = "placeholder1"
                                });
                        }
                        else
                        {
                            message = MessageDefinition.GetMessage(ModelMessageId.FileGenericReadError, operationName, path, e.Message);
                            messageResult = Runtime.Instance.ShowMessage(aggregator, message);
                        }
                    }
                    else
                    {
                        messageResult = ShowMessageResult.Cancel;
                    }
                }
            }

            // True means binary holds the whole file, which matches the NotNullWhen(true)
            // annotation.
            return binary != null;
        }

        // Returns true if user wants to create or bootstrap entities from Excel worksheets.
        private static bool ShowEntitiesDialog(ESpace eSpace, IEnumerable<string> worksheetNames, string path, IBaseAggregatorPresenter aggregator)
        {
            // Builds a bullet list of worksheet names and flags those whose name matches an
            // existing entity's pretty name, ignoring case. It then asks the user to confirm and
            // records the answer in telemetry.
            StringBuilder entitiesNames = new StringBuilder();
            StringBuilder entitiesToCreate = new StringBuilder();
            int numberOfEntitiesToBeCreated = 0;
            int numberOfEntitiesToBeRenamed = 0;
            foreach (string worksheetName in worksheetNames)
            {
                string sDisplayNameChange = "";
                // A name clash does not block the import; it is only counted and flagged in the
                // list.
                if (eSpace.Entities.FirstOrDefault(ent => ent.GetPrettyName().EqualsIgnoreCase(worksheetName)) != null)
                {
                    sDisplayNameChange = " (a new renamed Entity will be created)";
                    numberOfEntitiesToBeRenamed++;
                }
                // Every worksheet counts as created, and clashing ones also count as renamed, so a
                // single clashing worksheet gives 1 + 1 = 2 and the plural word "Entities".
                numberOfEntitiesToBeCreated++;
                entitiesToCreate.Append("\n    • " + worksheetName + sDisplayNameChange);
                // Semicolon-separated names for telemetry, with no leading separator.
                entitiesNames.Append((entitiesNames.IsEmpty() ? "" : ";") + worksheetName);
            }

            ShowMessageResult entitiesDialogResult = Runtime.Instance.ShowMessage(aggregator, CommandMessageId.ImportNewEntitieFromExcel,
                                                                          (numberOfEntitiesToBeCreated + numberOfEntitiesToBeRenamed) > 1 ? "Entities" : "Entity",
                                                                          Path.GetFileName(path), numberOfEntitiesToBeRenamed > 0 ? "\nThe name of some Entities already exist in this module." : "", entitiesToCreate.ToString());

            var telemetryParameters = new TelemetryParameters { { "eSpaceId", eSpace.InstanceId.ToString() }, { "eSpaceName", eSpace.Name }, { "entitiesToBeCreated", numberOfEntitiesToBeCreated }, { "entitiesToBeRenamed", numberOfEntitiesToBeRenamed }, { "entitiesNames", entitiesNames.ToString() } };

            // Both Cancel and No count as declining the import.
            if (entitiesDialogResult == ShowMessageResult.Cancel || entitiesDialogResult == ShowMessageResult.No)
            {
                SSTelemetry.SystemEvent.Change("UserDidNotImportEntitiesFromExcel", null, null, null, telemetryParameters);

                return false; // User does not want to create or bootstrap entities.
            }

            SSTelemetry.SystemEvent.Change("UserImportedEntitiesFromExcel", null, null, null, telemetryParameters);

            return true; // User wants to create or bootstrap entities.
        }

        /// <summary>
        /// Walks the header row of the current worksheet. For new entities, each column becomes a
        /// new attribute. For a bootstrap, each column is matched by name, ignoring case, to a
        /// non-auto-number attribute, and each outcome is appended to excelColumnMatches for the
        /// bootstrap dialog. Returns true if any column was mapped.
        /// </summary>
        private static bool CreateAttributesAndCheckExistingEntityForOneMatch(ESpace eSpace, Spreadsheet spreadsheet, Entity? bootstrapEntity, List<Triplet<string, Pair<string, bool>, string>> excelColumnMatches)
        {
            bool atLeastOneMatch = false;
            var currentEntity = spreadsheet.CurrentEntity;

            // Rewinds the column cursor so the first MoveCursorNextColumn reads column 0; the loop
            // stops at the first empty header cell.
            spreadsheet.ResetWorksheet();
            while (spreadsheet.MoveCursorNextColumn())
            {
                EntityAttribute attribute;
                EntityAttribute? bootstrapAttribute = null;
                if (bootstrapEntity == null)
                {
                    attribute = new EntityAttribute(currentEntity, spreadsheet.CurrentColumnName);
                }
                else
                {
                    // SingleOrDefault throws if more than one attribute matches the column. Here
                    // attribute and bootstrapAttribute are the same object, so
                    // EstimateColumnMetadata edits the entity's own attribute in place.
                    attribute = bootstrapAttribute = bootstrapEntity.Attributes.SingleOrDefault(attr => attr.Name.EqualsIgnoreCase(spreadsheet.CurrentColumnName) && !attr.GetIsAutoNumber());
                    if (attribute == null)
                    {
                        // An unmatched column is listed as not included, with true in the pair,
                        // and is left out of the worksheet mapping.
                        excelColumnMatches.Add(
                            new Triplet<string, Pair<string, bool>, string>(
                                spreadsheet.CurrentColumnName,
                                new Pair<string, bool>("Not included in the bootstrap action", true),
                                "No attribute named '" + spreadsheet.CurrentColumnName + "'"));
                        continue;
                    }
                }

                // The type is saved before estimation because EstimateColumnMetadata may overwrite
                // the type of this same attribute object.
                var bootstrapAttributeType = bootstrapAttribute?.Type;
                EstimateColumnMetadata(eSpace, spreadsheet, bootstrapAttribute, ref attribute, out string sampleValueStr);

                if (bootstrapAttribute != null)
                {
                    // If inference changed the type and the target is Text, the Text type is
                    // restored and a length below 50 is raised to 50; for example, a numeric
                    // column bootstrapping a Text attribute of length 30 ends as Text with length
                    // 50. Any other type is also restored, but the column is reported as a
                    // mismatch and skipped.
                    if (!attribute.Type.Equals(bootstrapAttributeType))
                    {
                        if (Equals(bootstrapAttributeType, eSpace.GetTextType()))
                        {
                            attribute.Type = bootstrapAttributeType;
                            if (bootstrapAttribute.Length.AsIntegerLiteral().Value < 50)
                            {
                                attribute.SetLength("50");
                            }
                        }
                        else
                        {
                            excelColumnMatches.Add(
                                new Triplet<string, Pair<string, bool>, string>(
                                    spreadsheet.CurrentColumnName,
                                    new Pair<string, bool>("Not included in the bootstrap action", true),
                                    "Excel Column '" + spreadsheet.CurrentColumnName + "' does not match the type of Entity Attribute '" + bootstrapAttribute.Name + "'" +
                                    "\n• Excel column type: '" + attribute.Type.DisplayName + "'" +
                                    "\n• Entity attribute type: '" + bootstrapAttributeType.DisplayName + "'" // warning
                                ));
                            attribute.Type = bootstrapAttributeType;
                            continue;
                        }
                    }
                    // A matched column is listed with the attribute name and false, then falls
                    // through to the mapping below.
                    excelColumnMatches.Add(
                        new Triplet<string, Pair<string, bool>, string>(
                            spreadsheet.CurrentColumnName,
                            new Pair<string, bool>(bootstrapAttribute.Name, false),
                            string.Empty)
                        ); ;
                }
                // Registers the attribute under its own name in the current worksheet; this
                // mapping later drives the structure attributes and the assignments.
                spreadsheet[spreadsheet.CurrentEntityName()][attribute.Name] = attribute;
                // Stores the sample text on the entity's sample record; Single requires exactly
                // one value for this attribute there.
                currentEntity.SampleRecord!.AttributeValues.Single(av => Equals(av.Attribute, attribute)).Value = sampleValueStr;
                atLeastOneMatch = true;
                spreadsheet.ResetRow();
            }
            return atLeastOneMatch;
        }

        /// <summary>
        /// getting nullable property from bootstrapAttribute, sets to true if bootstrapAttribute==null
        /// (if we're creating a new entity)
        /// </summary>
        /// <param name="bootstrapAttribute">If reusing an action, that's the attribute that we're bootstrapping; otherwise, null</param>
        private static void EstimateColumnMetadata(ESpace eSpace, Spreadsheet spreadsheet, EntityAttribute? bootstrapAttribute,
            ref EntityAttribute attribute,
            out string sampleValueStr)
        {
            // Scans every data row of the current column to choose a type, length and mandatory
            // flag, writes them onto attribute, and returns a sample text. isNullable starts from
            // the bootstrap attribute's IsMandatory, or true, and turns false on any empty cell.
            // It is applied only to new attributes, which become mandatory when no row was empty,
            // including a column with no data rows.
            bool isNullable = bootstrapAttribute?.IsMandatory ?? true;
            bool atLeastOneNonEmptyCell = false;
            Type? currentBestInferredType = null;
            int maxStringLength = 0;
            bool dateTime = false;
            bool dateOnly = false;
            bool impreciseDateFromPlatform = false;
            sampleValueStr = string.Empty;

            // Row 0 is the header, so the first MoveCursorNextRow lands on row 1; the loop ends
            // when the reader reports that no such row exists.
            spreadsheet.ResetRow();
            while (spreadsheet.MoveCursorNextRow())
            {
                var value = spreadsheet.CurrentCellValue;
                // Null and empty strings count as empty; any other value, including a
                // whitespace-only string, counts as data.
                bool nonEmpty = !(value == null || (value as string) == string.Empty);
                atLeastOneNonEmptyCell |= nonEmpty;

                if (!nonEmpty)
                {
                    isNullable = false;
                    continue;
                }
                else
                {
                    Type inferredType = GetTypeFromExcel(value);
                    // The first non-empty cell fixes the starting type; later cells can only widen
                    // it.
                    if (currentBestInferredType == null)
                    {
                        currentBestInferredType = inferredType;
                    }

                    // The date flags record which kinds of date values were seen; they only matter
                    // if the column ends up as DateTime.
                    if (inferredType == typeof(DateTime))
                    {
                        DateTime dateTimeValue = TryGetDateTimeFromExcel(value)!.Value;
                        // A date part equal to either base date means the cell held only a time; a
                        // real date at midnight means a date only; anything else is a full date
                        // and time.
                        if (dateTimeValue.Date == ExcelNullDateForTime ||
                            dateTimeValue.Date == PlatformNullDateForTime)
                        {
                            impreciseDateFromPlatform = true;
                        }
                        else if (dateTimeValue.TimeOfDay.TotalMilliseconds == 0)
                        {
                            dateOnly = true;
                        }
                        else
                        {
                            dateTime = true;
                        }
                    }

                    // Int and double in either order widen to double; any other disagreement gives
                    // string. For example, cells 1, 2.5, 3 go int, double, double. Once a column
                    // is string, every later mismatch resets it to string, so it stays string.
                    if (inferredType != currentBestInferredType)
                    {
                        // Better match may be int->decimal or decimal->int
                        if ((currentBestInferredType == typeof(int) && inferredType == typeof(double)) ||
                            (currentBestInferredType == typeof(double) && inferredType == typeof(int)))
                        {
                            currentBestInferredType = typeof(double);
                        }
                        else
                        {
                            currentBestInferredType = typeof(string);
                        }
                    }
                    // The length uses ToString of the raw value, so numbers count their
                    // characters; the last non-empty cell becomes the sample.
                    maxStringLength = Math.Max(maxStringLength, value.ToString()!.Length);
                    sampleValueStr = value.ToString()!;
                }
            }

            // if entity is rebootstrapping, then we need to keep attribute.Type or make sure a bigger value will fit

            if (atLeastOneNonEmptyCell)
            {
                // Time-only cells mixed with date-only cells need both parts, so the column is
                // promoted to date and time.
                if (impreciseDateFromPlatform && dateOnly)
                {
                    dateTime = true;
                }

                // E-Mail and PhoneNumber values are stored as text
                bool isPhoneNumber = Equals(attribute.Type, eSpace.GetPhoneNumberType());
                // An attribute already typed as phone number stays text-like even when every cell
                // is all digits.
                if (isPhoneNumber && currentBestInferredType == typeof(int))
                {
                    currentBestInferredType = typeof(string);
                }
                bool isEmail = Equals(attribute.Type, eSpace.GetEmailType());

                if (currentBestInferredType == typeof(bool))
                {
                    attribute.Type = eSpace.GetBooleanType();
                }
                else if (currentBestInferredType == typeof(int))
                {
                    attribute.Type = eSpace.GetIntegerType();
                }
                else if (currentBestInferredType == typeof(double))
                {
                    // A Currency attribute keeps its type; any other attribute gets Decimal.
                    if (!Equals(attribute.Type, eSpace.GetCurrencyType()))
                    {
                        attribute.Type = eSpace.GetDecimalType();
                    }
                }
                else if (currentBestInferredType == typeof(DateTime))
                {
                    // The sample is parsed again and reformatted to match the chosen date type.
                    DateTime dateTimeSample = ScriptableBuiltInFunction.TextToDateTime(sampleValueStr);
                    if (dateTime)
                    {
                        attribute.Type = eSpace.GetDateTimeType();
                        sampleValueStr = ScriptableBuiltInFunction.DateTimeToText(dateTimeSample);
                    }
                    else if (dateOnly)
                    {
                        attribute.Type = eSpace.GetDateType();
                        sampleValueStr = ScriptableBuiltInFunction.DateToText(dateTimeSample);
                    }
                    else
                    {
                        // Reached only when every date seen held only a time, which the assertion
                        // checks before the Time type is set.
                        BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(impreciseDateFromPlatform);
                        attribute.Type = eSpace.GetTimeType();
                        sampleValueStr = ScriptableBuiltInFunction.TimeToText(dateTimeSample);
                    }
                }
                else if (currentBestInferredType == typeof(string))
                {
                    if (!isPhoneNumber && !isEmail)
                    {
                        attribute.Type = eSpace.GetTextType();
                    }

                    // The length never shrinks: it takes the largest of the observed length, the
                    // attribute's current length and, when bootstrapping, the original length.
                    maxStringLength = Math.Max(attribute.Length.AsIntegerLiteral()!.Value, maxStringLength);
                    if (bootstrapAttribute != null)
                    {
                        maxStringLength = Math.Max(maxStringLength, bootstrapAttribute.Length.AsIntegerLiteral()!.Value);
                    }
                    // Phone and email types keep their own length limit; data longer than that
                    // limit turns them into Text.
                    if (isPhoneNumber || isEmail)
                    {
                        // text type has fewer character limits
                        if (maxStringLength > attribute.Length.AsIntegerLiteral()!.Value)
                        {
                            attribute.Type = eSpace.GetTextType();
                            isPhoneNumber = false;
                            isEmail = false;
                        }
                    }
                    if (!isPhoneNumber && !isEmail)
                    {
                        // Rounds up to a fixed step: above 1000 gives 2000, above 500 gives 1000,
                        // above 250 gives 500, above 100 gives 250, above 50 gives 100, and
                        // anything else gives 50. For example, a longest value of 120 characters
                        // gives a length of 250.
                        if (maxStringLength > 1000)
                        {
                            attribute.SetLength("2000");
                        }
                        else if (maxStringLength > 500)
                        {
                            attribute.SetLength("1000");
                        }
                        else if (maxStringLength > 250)
                        {
                            attribute.SetLength("500");
                        }
                        else if (maxStringLength > 100)
                        {
                            attribute.SetLength("250");
                        }
                        else if (maxStringLength > 50)
                        {
                            attribute.SetLength("100");
                        }
                        else
                        {
                            attribute.SetLength("50");
                        }
                    }
                }
            }
            else
            {
                // A column with no data becomes Text, and no length is set for it here.
                attribute.Type = eSpace.GetTextType();
            }

            // Only new attributes receive this flag; a bootstrapped attribute keeps its own
            // IsMandatory whatever the data holds.
            if (bootstrapAttribute == null & isNullable)
            {
                attribute.IsMandatory = true;
            }
        }

        /// <summary>
        /// Builds the load logic for the current worksheet. In bootstrap mode it first shows the
        /// column-match dialog. It then creates or updates the file resource, clones the Bootstrap
        /// template into a new action, fills the template's placeholders and rebuilds the structure
        /// from the mapped columns. Next it wires the assignments, data set, create call and list
        /// type, and finally replaces the When Published timer. Returns false only on Cancel, No or
        /// Help.
        /// </summary>
        private static bool ShowAttributesDialogAndCreateBuildAction(ESpace eSpace, Spreadsheet spreadsheet, string path, IBaseAggregatorPresenter aggregator, byte[] binary,
                                                                        Entity? bootstrapEntity, bool atLeastOneMatch, List<Triplet<string, Pair<string, bool>, string>> excelColumnMatches)
        {
            string sheetName = spreadsheet.CurrentEntityName();

            Entity entity = spreadsheet.CurrentEntity;

            // The template is expected to hold one Assign, one local variable, one data set, one
            // execute action with no target and one ExcelToRecordList; each is checked below.
            Model.Flows.AbstractUserAction template = eSpace.GetIntelliWarpProvider().GetTemplateAction("Bootstrap");

            string entityPrettyName = entity.GetPrettyName();
            string entityPrettyNamePlural = entity.GetPrettyNamePlural();
            string entityPrettyNamePluralLowerCaseAllowingInvalidChars = entity.GetPrettyNamePluralAllowingInvalidChars().ToLower();

            // See if there's a Bootstrap action that can be updated
            AbstractUserAction? action = TryGetEntityExcelBootstrapAction(eSpace, bootstrapEntity,
                out Structure? existingBootstrapStructure, out Resource? existingFileResource, out Timer? existingBootstrapTimer);

            if (bootstrapEntity != null)
            {
                MessageDefinition message;
                // With no matched column, the error variant of the dialog is shown, but choosing
                // to continue still builds the action.
                if (atLeastOneMatch)
                {
                    message = MessageDefinition.GetMessage(CommandMessageId.Excel_Bootstrap,
                        GetBootstrapOperationDisplayName(bootstrapEntity, aggregator), "Bootstrap" + entityPrettyNamePlural, action == null ? "created" : "updated", sheetName, string.Empty);
                }
                else
                {
                    message = MessageDefinition.GetMessage(CommandMessageId.Excel_BootstrapError,
                        GetBootstrapOperationDisplayName(bootstrapEntity, aggregator), sheetName, bootstrapEntity.Name);
                }

                var result = Runtime.Instance.ShowBootstrapFromExcelMessage(aggregator, message, bootstrapEntity.Name, excelColumnMatches);
                if (result == ShowMessageResult.Cancel || result == ShowMessageResult.No)
                {
                    return false;
                }
                // Help opens the topic and abandons the import instead of returning to the dialog.
                if (result == ShowMessageResult.Help)
                {
                    Runtime.Instance.ShowHelpTopic(aggregator, message.HelpRef, "Bootstrap Entity from Excel Message Box Help Button");
                    return false;
                }
            }

            // Create/update resource
            // A single Excel file may have multiple entities that will be bootstrapped
            // They share the same resource
            if (existingFileResource == null)
            {
                // The resource is named after the file, for example Products.xlsx; an existing
                // resource is renamed and its content replaced with the new bytes.
                existingFileResource = new Resource(eSpace, Path.GetFileName(path), binary);
            }
            else
            {
                existingFileResource.SetName(Path.GetFileName(path));
                existingFileResource.ChangeResource(binary);
            }

            // The label is chosen again here from the entity's attributes.
            entity.Label = (EntityAttribute)entity.GetLabelOrFirstSmallTextAttribute();

            // The previous action is deleted and recreated from the template rather than edited,
            // so any changes made to it are not carried over.
            if (action != null)
            {
                action.Delete();
                aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, Model.Flows.UserAction.Kind.Instance);
            }
            else
            {
                aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, Model.Flows.UserAction.Kind.Instance);
            }

            // The clone is named Bootstrap plus the plural pretty name, for example
            // BootstrapProducts; the timer below gets the same name.
            action = aggregator.CloneFromTemplate<AbstractUserAction>(template, eSpace);
            action.SetName("Bootstrap" + entityPrettyNamePlural);

            aggregator.StartStarsAnimation(action);

            // Need to replace the actual resource name and assign action later
            Assign? assign = action.GetDirectChildrenOfType<Assign>().FirstIfSingleOrDefault();
            if (assign == null)
            {
                LegacyIntelliWarpModelExtensions.InvalidTemplate("Bootstrap", "The action must have one assign node");
            }

            // if a structure already exists, let's update it in place (maybe the sheet has a new field or a field was removed)
            string structureName = "Excel_" + Path.GetFileNameWithoutExtension(path);
            // The structure is named Excel_ plus the file name without its extension, so
            // Products.xlsx gives Excel_Products. An existing structure is renamed and emptied
            // rather than replaced.
            if (existingBootstrapStructure == null)
            {
                existingBootstrapStructure = new Structure(eSpace, structureName);

                aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, Structure.Kind.Instance);
            }
            else
            {
                aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, Structure.Kind.Instance);

                existingBootstrapStructure.SetName(structureName);

                // just clear the attributes, and re-add them. This is the safest way to keep the order the same as the excel
                while (!existingBootstrapStructure.Attributes.IsEmpty())
                {
                    // Deletes from the end until none remain, so no enumeration runs over the
                    // collection while it is being changed.
                    existingBootstrapStructure.Attributes.Last().Delete();
                }
            }

            aggregator.StartStarsAnimation(existingBootstrapStructure);

            // Template placeholders of the form R_Name_R are replaced throughout the action; the
            // resource placeholder becomes the resource's scoped name plus .Content.
            aggregator.ReplaceText(action, "R_ResourceName_R", existingFileResource.NameForScope + ".Content");
            aggregator.ReplaceText(action, "R_EntityPrettyName_R", entityPrettyName);
            aggregator.ReplaceText(action, "R_EntityPrettyNamePlural_R", entityPrettyNamePlural);
            aggregator.ReplaceText(action, "R_EntityPrettyNamePluralLowerCaseAllowingInvalidChars_R", entityPrettyNamePluralLowerCaseAllowingInvalidChars);

            aggregator.ReplaceText(action, "R_SheetName_R", sheetName);

            // Need to set the type of bootstrap variable
            LocalVariable? variable = action.LocalVariables.FirstOrDefault();
            if (variable == null)
            {
                LegacyIntelliWarpModelExtensions.InvalidTemplate("Bootstrap", "The action must have one local variable");
            }
            // This type is what TryGetEntityExcelBootstrapAction matches on to find the action
            // next time.
            variable.Type = ((AbstractNamedRecord)entity).SingletonAnonymousStructure;

            // Create the new structure for Excel, fill it with attributes like the excel and assign it to the bootstrap action
            foreach (EntityAttribute attribute in spreadsheet[sheetName].EntityAttributes)
            {
                // Create the structure attributes to map the columns of the excel
                StructureAttribute structureAttribute = new StructureAttribute(existingBootstrapStructure, attribute.Name)
                {
                    IsMandatory = attribute.IsMandatory,
                    Type = attribute.Type,
                };
                // Each structure attribute copies the mandatory flag and type of its mapped entity
                // attribute; length and decimals are copied only when they resolve to integer
                // literals. Columns that were unmatched or mismatched never reached the mapping
                // and get no attribute.
                if (attribute.Length.AsIntegerLiteral().HasValue)
                {
                    structureAttribute.SetLength(attribute.Length.AsIntegerLiteral()!.Value.ToString());
                }
                if (attribute.Decimals.AsIntegerLiteral().HasValue)
                {
                    structureAttribute.SetDecimals(attribute.Decimals.AsIntegerLiteral()!.Value.ToString());
                }

                // Create the assign of such structure attributes with the conversion already
                Assignment assignment = new Assignment(assign!);
                // The assignment target is the path built from the pretty name plus "Record", the
                // entity name and the attribute name.
                assignment.SetVariable(entityPrettyName + "Record." + entity.Name + "." + attribute.Name);

                // Reads from the current row of ConvertFromExcel through the structure's name, for
                // example ConvertFromExcel.Current.Excel_Products.Name.
                string assignExpression = "ConvertFromExcel.Current." + existingBootstrapStructure.Name + "." + structureAttribute.Name;
                // Identifier attributes are wrapped in IntegerToIdentifier or TextToIdentifier
                // according to the structure attribute's type kind; any other kind is assigned
                // unwrapped.
                if (attribute.IsIdentifierAttribute)
                {
                    string structureAttributeTypeKind = structureAttribute.Type.KindDisplayName();

                    string internalExpressionFormat = "{0}({1})";

                    if (structureAttributeTypeKind.Equals(TypeKind.Integer!.ToString()))
                    {
                        assignExpression = string.Format(internalExpressionFormat, "IntegerToIdentifier", assignExpression);
                    }
                    else if (structureAttributeTypeKind.Equals(TypeKind.Text!.ToString()))
                    {
                        assignExpression = string.Format(internalExpressionFormat, "TextToIdentifier", assignExpression);
                    }
                }

                assignment.SetValue(assignExpression);

            }

            // Link the data set to the entity and make all attributes visible
            AbstractDataSet? dataSet = action.GetDirectChildrenOfType<AbstractDataSet>().FirstIfSingleOrDefault();
            if (dataSet == null)
            {
                LegacyIntelliWarpModelExtensions.InvalidTemplate("Bootstrap", "The action must have one data set");
            }
            // The data set gets the entity as its source and makes the attributes in use visible.
            DataTable dataTable = new DataTable(dataSet);
            dataTable.AddSource(entity);
            dataTable.MakeAttributesInUseVisible();

            // Add entity import action
            AbstractExecuteAction? exec = action.GetDirectChildrenOfType<AbstractExecuteAction>().FirstIfSingleOrDefault(act => act.Action == null);
            if (exec == null)
            {
                LegacyIntelliWarpModelExtensions.InvalidTemplate("Bootstrap", "The action must have a single execute action with no action set");
            }
            // Single requires exactly one CreateEntity action on the entity.
            exec.Action = entity.EntityActions.OfType<CreateEntity>().Single();

            ExcelToRecordList? excelToRecordList = action.GetDirectChildrenOfType<ExcelToRecordList>().FirstIfSingleOrDefault();
            if (excelToRecordList == null)
            {
                LegacyIntelliWarpModelExtensions.InvalidTemplate("Bootstrap", "The action must have a single ExcelToRecordList element");
            }
            // Setting the list type to the structure's list lets TryGetEntityExcelBootstrapAction
            // recover the structure from it later.
            excelToRecordList!.Type = existingBootstrapStructure!.SingletonAnonymousStructure.ListType;

            // Creation of the timer for the bootstrap
            if (existingBootstrapTimer != null)
            {
                // The old timer is deleted and a new one is created instead of being edited.
                existingBootstrapTimer.Delete();

                aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, Timer.Kind.Instance);
            }
            else
            {
                aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, Timer.Kind.Instance);
            }
            // A When Published timer running this action is the exact shape
            // TryGetEntityExcelBootstrapAction searches for.
            existingBootstrapTimer = new Timer(eSpace, "Bootstrap" + entityPrettyNamePlural)
            {
                Description = action.Description,
                Schedule = "WhenPublished",
                Action = action
            };

            aggregator.StartStarsAnimation(existingBootstrapTimer);

            return true;
        }

        /// <summary>
        /// Holds the state of one worksheet: the target entity and a mapping from names to the
        /// attributes that receive its columns. CreateAttributesAndCheckExistingEntityForOneMatch
        /// fills the mapping, and the structure builder reads it.
        /// </summary>
        internal class Worksheet
        {
            private readonly Dictionary<string, EntityAttribute> originalColumnsToEntityAttributesMapping;

            internal Entity Entity; // Self on bootstrap, new entity otherwise

            internal Worksheet(Entity entity)
            {
                this.originalColumnsToEntityAttributesMapping = new Dictionary<string, EntityAttribute>();
                this.Entity = entity;
            }

            internal EntityAttribute this[string originalColumnName]
            {
                get => originalColumnsToEntityAttributesMapping[originalColumnName];
                set => originalColumnsToEntityAttributesMapping[originalColumnName] = value;
            }

            /// <summary>
            /// Builds a new list copy on each call.
            /// </summary>
            internal List<EntityAttribute> EntityAttributes => originalColumnsToEntityAttributesMapping.Values.ToList();
        }

        /// <summary>
        /// Wraps the Excel reader with a row and column cursor and a dictionary of Worksheet
        /// entries keyed by the reader's current entity name. Calls must follow the reader's state:
        /// NextEntity selects a worksheet, ResetWorksheet rewinds, MoveCursorNextColumn moves to
        /// the next header, MoveCursorNextRow steps through the data, and CurrentCellValue reads
        /// the cell under the cursor.
        /// </summary>
        internal class Spreadsheet
        {
            private readonly Dictionary<string, Worksheet> worksheets; // key is the entity name
            private readonly IExcelReader excelReader;
            private int currentRow;
            private int currentColumn;

            internal ESpace ESpace;
            internal Entity? BootstrapEntity;
            internal string CurrentColumnName { get; private set; }

            internal Spreadsheet(IExcelReader excelReader)
            {
                worksheets = new Dictionary<string, Worksheet>();
                this.excelReader = excelReader;
            }

            internal Worksheet this[string entityName]
            {
                get => worksheets[entityName];
                set => worksheets[entityName] = value;
            }

            /// <summary>
            /// Lists the entity of every registered worksheet; in bootstrap mode, that is the
            /// bootstrap entity.
            /// </summary>
            internal List<Entity> CreatedEntities => worksheets.Values.Select(worksheet => worksheet.Entity).ToList();

            internal List<string> WorksheetNamesInSingular => excelReader.GetWorksheetNames().Select(worksheetName => worksheetName.ToSingular()).ToList();

            internal string CurrentEntityName()
            {
                return excelReader.GetEntityName();
            }

            internal void SetEntitiesToBootstrap()
            {
                excelReader.SetEntitiesToBootstrap(BootstrapEntity == null ? "" : BootstrapEntity.Name);
            }

            internal bool NextEntity()
            {
                // SetEntityForCurrentWorksheet always returns true, so this is false only when the
                // reader has no further entity.
                return excelReader.NextEntity() && SetEntityForCurrentWorksheet();
            }

            internal bool SetEntityForCurrentWorksheet()
            {
                // Bootstrap mode reuses the given entity; otherwise a new entity named after the
                // worksheet is created with optimized update behavior.
                Entity entity = BootstrapEntity ?? new Entity(ESpace, CurrentEntityName())
                {
                    UpdateBehavior = BridaNia.Model.Implementation.Enumerations.UpdateEntityBehaviorType.Optimized
                };
                if (BootstrapEntity == null)
                {
                    // A new entity is renamed to its pretty name and given a long-integer
                    // auto-number attribute named Id as its identifier.
                    entity.SetName(entity.GetPrettyName());
                    EntityAttribute identifierAttribute = new EntityAttribute(entity, "Id")
                    {
                        Type = ESpace.GetLongIntegerType()
                    };
                    identifierAttribute.TrySetIsAutoNumber(true);

                    entity.Identifier = identifierAttribute;
                }

                // CurrentEntity and the indexer later look entries up under the reader's entity
                // name; a repeated name replaces the earlier entry.
                worksheets[CurrentEntityName()] = new Worksheet(entity);

                return true;
            }

            internal void FixEntityLabel()
            {
                CurrentEntity.Label = (EntityAttribute)CurrentEntity.GetLabelOrFirstSmallTextAttribute()!;
            }

            internal void ResetRow()
            {
                // Row 0 is the header row.
                excelReader.SetRow(currentRow = 0);
            }

            internal bool MoveCursorNextRow()
            {
                // Pre-increments, so the first call after ResetRow moves to row 1; the reader's
                // return value reports whether that row exists.
                return excelReader.SetRow(++currentRow);
            }

            internal void ResetColumn()
            {
                // Set to -1 so the next MoveCursorNextColumn's pre-increment reads column 0.
                currentColumn = -1;
            }

            internal bool MoveCursorNextColumn()
            {
                // Each column step rewinds to the header row and reads that row's text as the
                // column name; an empty header ends the walk, so columns after a blank header are
                // ignored.
                ResetRow();
                CurrentColumnName = excelReader.GetString(++currentColumn);
                return !StringUtils.IsEmpty(CurrentColumnName);
            }

            internal void ResetWorksheet()
            {
                ResetRow();
                ResetColumn();
            }

            /// <summary>
            /// Reads the current column at whatever row the last SetRow selected.
            /// </summary>
            internal object CurrentCellValue => excelReader.GetValueAsObject(currentColumn);

            /// <summary>
            /// Throws KeyNotFoundException if no worksheet is registered under the reader's current
            /// entity name.
            /// </summary>
            public Entity CurrentEntity => this[CurrentEntityName()].Entity;
        }
    }
}
