/*
 * Brings an eSpace model up to date with the 5.x format through one ordered chain of steps in
 * UpgradesFor_5x, each guarded by NeedsVersionUpgrade with a specific version. The steps run in
 * ascending version order, so a later step sees the model as earlier steps left it. Some steps
 * change the model tree directly: widgets, tables, entities, themes and resources. Others hand
 * work to helper upgrade methods of the enclosing classes, or only invalidate verification caches
 * and set flags on the oml so work is redone later. A local closure shared by two of the steps
 * clears cached parsed-expression verification at most once per call. The recoverMode flag forces
 * argument synchronization whatever the stored version.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Oml;
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.ProcessNodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        private static partial class Upgrader
        {
            private static partial class ESpaceUpgrader5x
            {
                /// <summary>
                /// The purpose of this method is to perform all the upgrades for a given eSpace that are impacting the 5.x version
                /// </summary>
                public static void UpgradesFor_5x( ESpace eSpace, bool recoverMode )
                {
                    // Captured by the closure below, so every call of recalculateExpressionsAction
                    // in this method sees the same flag.
                    bool parsedExpressionsInvalidated = false;
                    System.Action recalculateExpressionsAction = delegate()
                    {
                        if( !parsedExpressionsInvalidated )
                        {
                            eSpace.DoForSelfAndAllChildren(
                                child =>
                                {
                                    (child as ParsedExpression)?.InvalidateSelfVerifyCache();
                                });
                            parsedExpressionsInvalidated = true;
                        }
                    };

                    // Each block runs only when NeedsVersionUpgrade reports that the eSpace still
                    // needs the upgrade for that version. The blocks are ordered by version, so an
                    // old model passes through all of them in sequence.
                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 5 ) ) )
                    {
                        loaderTraceSwitch.StartOperation( "Reversing permissions logic" );
                        ReversePermissionsLogic( eSpace );
                        loaderTraceSwitch.EndOperation( "Reversing permissions logic" );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 8 ) ) )
                    {
                        // Finds combo boxes on web screens and blocks that have a SourceAttribute
                        // but no SourceRecord, and fills in SourceRecord from the record that owns
                        // that attribute.
                        eSpace.WebFlows.SelectMany( flow => flow.Nodes )
                            .OfType<AbstractWebContentNode>()
                            .SelectMany( scr => scr.GetAllChildrenOfType<AbstractWidget>() )
                            .OfType<ComboBox>()
                            .Where(
                                combo => combo.GetRawProperty( "SourceRecord" ).IsEmpty() &&
                                         !combo.GetRawProperty( "SourceAttribute" ).IsEmpty() )
                            .Apply(
                                cmb =>
                                {
                                    // Parses the raw SourceAttribute reference key and resolves it
                                    // relative to the combo. The cast yields null if nothing is
                                    // resolved.
                                    var att = (AbstractAttribute)
                                        CompoundKeyResolver.TryGetObject(
                                            OmlAttrParser.ParseReferenceKey( cmb.GetRawProperty( "SourceAttribute" ), out _ ), cmb );
                                    if( att != null )
                                    {
                                        // Creates the compound key for the owning record before
                                        // its reference key is written to SourceRecord, so the
                                        // stored key can later be resolved from the combo.
                                        CompoundKeyCreator.Create( att.GetParent(), cmb );
                                        cmb.SetRawProperty( "SourceRecord", att.GetParent().GetReferenceKey( (AbstractObject)cmb ) );
                                    }
                                    // Runs whether or not the attribute resolved. The
                                    // interpolation turns the constant into the string "1".
                                    cmb.SetRawProperty( "SourceRecordIndex", $"{1}" );
                                } );

                        loaderTraceSwitch.StartOperation( "Add and refresh process entities" );
                        // Only entities with ExposeProcessEvents set are refreshed, so their
                        // entity actions match what the current model expects.
                        eSpace.GetAllChildrenOfType<AbstractEntity>().Where( ent => ent.ExposeProcessEvents ).Apply(
                            ent =>
                            {
                                ent.RefreshEntityActions();
                            } );
                        loaderTraceSwitch.EndOperation( "Add and refresh process entities" );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 12 ) ) )
                    {
                        // Invalidates the self-verify cache of every web block instance so each
                        // one is verified again under the upgraded rules.
                        eSpace.GetAllChildrenOfType<AbstractWebBlockInstance>().Apply(
                            webBlockInstance =>
                            {
                                webBlockInstance.InvalidateSelfVerifyCache();
                            } );

                        // The service center eSpace does not reference itself, so its own
                        // reference is not touched.
                        if( !eSpace.IsServiceCenter )
                        {
                            Reference scReference = eSpace.ServiceCenterReference;
                            scReference.Description = "System Objects";
                            // Adds the Role reference entity only if no entity with the Role fixed
                            // key is present, so running this on a model that already has it adds
                            // no duplicate.
                            if( !scReference.ReferenceEntities.Any( ent => ent.OriginalKey == FixedKeys.Role ) )
                            {
                                // Created hidden, with the service center reference as its parent.
                                // The debug check below expects the new object not to be a zombie.
                                var roleRef = new ReferenceEntity( scReference, "Role", FixedKeys.Role, "Role", false ) { Hidden = true };
                                DebugExtensions.MustBeFalse( roleRef.IsZombie );
                            }
                        }
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 14 ) ) )
                    {
                        // Every object with a writable label drops its default label through
                        // CleanDefaultLabel.
                        eSpace.GetAllChildrenOfType<IObjectWithWritableLabel>().Apply(
                            c =>
                            {
                                c.CleanDefaultLabel();
                            } );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 17 ) ) )
                    {
                        // ToArray takes a snapshot of the OnClose callbacks first, because cloning
                        // and deleting them changes the collections this query reads from.
                        eSpace.Processes.SelectMany( proc => proc.Nodes ).OfType<ConditionalStart>().SelectMany( act => act.ActivityCallbacks ).OfType<OnClose>().ToArray()
                            .Apply(
                                onClose =>
                                {
                                    // Clones the callback into its own parent and then deletes the
                                    // original. The parent is the import target, so the copy lands
                                    // next to the callback it replaces.
                                    ObjectCloner.CloneObject( onClose, (IImportTarget)onClose.Parent );
                                    onClose.Delete();
                                } );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 18 ) ) )
                    {
                        // Activity element actions are synchronized before the attribute cleanup
                        // and the reference entity upgrades that follow.
                        SynchronizeActivityElementActions( eSpace );
                        eSpace.GetAllChildrenOfType<AbstractEntityAttribute>().Apply(
                            attr =>
                            {
                                attr.RemoveInvalidProperties();
                            } );
                        UpgradeUserReferenceEntityNameLengthAndUsernameIndex( eSpace );
                        UpgradeReferenceEntityEntity( eSpace );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 21 ) ) )
                    {
                        // After newlines are normalized, the oml is flagged so its signature is
                        // regenerated from the changed content.
                        NormalizeNewLines( eSpace );

                        eSpace.oml.SetNeedsSignatureRegeneration();
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 25 ) ) )
                    {
                        // Sets IsPersistent on each system role.
                        eSpace.SystemRoles.Apply(
                            role =>
                            {
                                role.IsPersistent = true;
                            } );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 32 ) ) )
                    {
                        // Tables with neither a header row nor a data row are collected here and
                        // removed only after the traversal, so the tree is not changed while it is
                        // being walked.
                        var invalidWidgetsToRemove = new List<AbstractWidget>();
                        eSpace.DoForSelfAndAllChildrenInOrder(
                            obj =>
                            {
                                // Handles every table kind. The data-row repair applies only to
                                // TableRecords, but the column balancing below applies to any
                                // AbstractTable.
                                if( obj is AbstractTable table )
                                {
                                    // If a TableRecord doesn't have a data row, we add a placeholder
                                    if( table is TableRecords tableRecords )
                                    {
                                        // A TableRecords with a header but no data row gets a new
                                        // data row with one data cell for each header cell, plus a
                                        // placeholder in the first cell.
                                        if( tableRecords.DataRow == null && tableRecords.HeaderRow != null )
                                        {
                                            var dataRow = new TableRecordsDataRow( tableRecords );
                                            tableRecords.HeaderRow.Cells.Apply( cell => { new TableRecordsDataCell( dataRow ); } );

                                            // Add a placeholder, otherwise the TableRecord will still throw a verification exception. Although
                                            // the columns will be empty and won't respect the TableLayout, they will display the needed text
                                            // resources to insert the desired columns
                                            BaseXmlDeserializer<ESpace>.AddCorruptWidgetPlaceholder( dataRow.Cells.First(),
                                                tableRecords.Name ?? tableRecords.DisplayName );
                                        }
                                        else if( tableRecords.DataRow == null && tableRecords.HeaderRow == null )
                                        {
                                            // With no header and no data row there is nothing to
                                            // repair. The return skips column balancing for a
                                            // table that is about to be removed.
                                            invalidWidgetsToRemove.Add( tableRecords );
                                            return;
                                        }
                                    }

                                    // We want to set the same number of columns in a Table row
                                    int maxColumnCount = 0;

                                    // Find the row with the maximum number of columns
                                    foreach( var row in table.AllRows )
                                    {
                                        // The width of a row is the sum of the ColumnSpanIntValue
                                        // of its cells, not the number of cells.
                                        var columnCount = 0;
                                        row.AllCells.Apply( cell => { columnCount += cell.ColumnSpanIntValue; } );

                                        if( maxColumnCount < columnCount )
                                        {
                                            maxColumnCount = columnCount;
                                        }
                                    }

                                    // Add ColumnSpan to cells with less columns than the maximum value found 
                                    foreach( var row in table.AllRows )
                                    {
                                        var columnCount = 0;
                                        row.AllCells.Apply( cell => { columnCount += cell.ColumnSpanIntValue; } );

                                        // Rows narrower than the widest row are widened on their
                                        // last cell. For example, with rows of width 3 and 2,
                                        // maxColumnCount is 3 and the last cell of the second row
                                        // goes from span 1 to 2. Rows with no cells are left
                                        // alone.
                                        if( maxColumnCount > columnCount && !row.AllCells.IsEmpty() )
                                        {
                                            var lastCell = row.AllCells.Last();

                                            // Only a last cell that supports a column span is
                                            // widened. Otherwise the row stays narrower.
                                            if( lastCell is AbstractCellWithColumnSpan )
                                            {
                                                lastCell.ColumnSpanIntValue += maxColumnCount - columnCount;
                                            }
                                        }
                                    }
                                }
                            } );
                        // Deletes each collected table and puts a corrupt-widget placeholder in
                        // its former parent.
                        invalidWidgetsToRemove.Apply(
                            widget =>
                            {
                                // The name and parent are read before Delete so the placeholder
                                // can be labelled and placed where the widget was.
                                string name = widget.Name ?? widget.DisplayName;
                                var parent = widget.GetParent();
                                widget.Delete();
                                BaseXmlDeserializer<ESpace>.AddCorruptWidgetPlaceholder( parent, name );
                            } );

                        // Clears the cached status of every Navigation so it is evaluated again
                        // after the table changes.
                        eSpace.GetAllChildrenOfType<Navigation>().Apply(
                            link =>
                            {
                                link.InvalidateStatus();
                            } );

                        UpgradeHiddenEntityIdentifiers( eSpace );

                        // A service center action execute node may have an action that doesn't exist anymore, so we are eliminating the reference to that object
                        eSpace.GetAllChildrenOfType<AbstractExecuteAction>().Apply(
                            executeAction =>
                            {
                                // A reference is cleared only when the execute node calls an
                                // action from the service center reference and the action property
                                // descriptor no longer accepts that action. Actions from other
                                // references are kept.
                                if( executeAction.Action is AbstractReferenceAction action &&
                                    action.ParentReference.IsServiceCenterReference &&
                                    !AbstractExecuteAction.ActionPropertyDescriptor.IsValid( executeAction, action ) )
                                {
                                    ((IReferer)executeAction).ReplaceReferences( action, null );
                                }
                            } );

                        SynchronizeRecordDefinitions( eSpace );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 33 ) ) )
                    {
                        // Creates a sample record for every entity that is not static.
                        eSpace.GetAllChildrenOfType<AbstractEntity>().Where( ent => !ent.IsStaticEntity ).Apply( ent => { ent.CreateSampleRecord(); } );

                        // Iterates over a snapshot because matching resources are deleted inside
                        // the loop.
                        foreach( var resource in eSpace.Resources.ToArray() )
                        {
                            // Only resources whose binary is a valid image are candidates to
                            // become action icons.
                            if( Runtime.Instance.GetImageMetadata( resource.Binary, true ).IsValidImage )
                            {
                                string resourceName = resource.Name;

                                // For this one eSpace and resource, the name is replaced with the
                                // spelling used in the comparison below, so that resource is
                                // matched under that name.
                                if( eSpace.Name == "RichWidgets" && resourceName == "Action_Input_Autocomplete_GetIdentifier.ico" )
                                {
                                    resourceName = "Action_Input_Autocomplete_GetIndentifier.ico";
                                }

                                // A resource matches an action when its name is "Action_" + action
                                // name + ".ico". For example, an action Save matches
                                // "Action_Save.ico". If several actions match, the first one found
                                // gets the image.
                                var relatedAction = eSpace.GetAllChildrenOfType<AbstractUserAction>()
                                    .FirstOrDefault( act => "Action_" + act.Name + ".ico" == resourceName );
                                if( relatedAction != null )
                                {
                                    // The image moves onto the action and the separate resource is
                                    // deleted, so it is not kept in both places.
                                    relatedAction.Image = resource.Binary;
                                    resource.Delete();
                                }
                            }
                        }
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 38 ) ) )
                    {
                        UpgradeEspaceReferenceEntityLockedDate( eSpace );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 39 ) ) )
                    {
                        SynchronizeRecordDefinitions( eSpace );
                        FixOversizedDecimals( eSpace );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 48 ) ) )
                    {
                        UpgradeEntityReferenceEntityEventTableName( eSpace );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 49 ) ) )
                    {
                        // Only sets a flag on the oml so global name clashes are checked later. No
                        // names change here.
                        eSpace.oml.SetNeedsGlobalNameClashing();
                    }

                    if( recoverMode || NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 50 ) ) )
                    {
                        loaderTraceSwitch.StartOperation( "Synchronizing all arguments" );
                        eSpace.SynchronizeAllArguments();
                        loaderTraceSwitch.EndOperation( "Synchronizing all arguments" );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 50 ) ) )
                    {
                        RemoveTextResourcesFromReferences( eSpace );
                        NormalizeScreenSizeProperties( eSpace );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 56 ) ) )
                    {
                        RecalculateSimpleQueryJoinTypes( eSpace );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 57 ) ) )
                    {
                        // Every referenceable entity that is not public is set to ExposeReadOnly.
                        // Public entities keep their current setting.
                        foreach( var entity in eSpace.GetAllChildrenOfType<AbstractReferenceableEntity>() )
                        {
                            if( !entity.Public )
                            {
                                entity.ExposeReadOnly = true;
                            }
                        }
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 60 ) ) )
                    {
                        // After fixing transitive reference image usage, advanced queries and
                        // inputs are invalidated so they are verified again.
                        FixTransitiveReferenceImageUsage( eSpace );

                        eSpace.GetAllChildrenOfType<AdvancedQuery>().Apply( w => w.InvalidateSelfVerifyCache() );
                        eSpace.GetAllChildrenOfType<Input>().Apply( w => w.InvalidateSelfVerifyCache() );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 64 ) ) )
                    {
                        // Parsed expressions are invalidated before the web reference structure
                        // properties are fixed, so expressions are verified again against the
                        // fixed structures.
                        recalculateExpressionsAction();
                        FixWebReferenceStructuresProperties( eSpace );

                        // The timer name is compared after ToLower, so "DoBootstrap" also matches.
                        // Only timers with an empty schedule get "WhenPublished". An existing
                        // schedule is kept.
                        eSpace.Timers
                            .Where( t => t.Name.ToLower() == "dobootstrap" && t.Schedule.IsEmpty() )
                            .Apply( t => { t.Schedule = "WhenPublished"; } );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 0, 66 ) ) )
                    {
                        RecalculateSimpleQueryJoinTypes( eSpace );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 1, 5 ) ) )
                    {
                        // Visits each text resource of the eSpace and removes those that IsEmpty
                        // reports empty for their owning object. Missing resources are skipped.
                        eSpace.ApplyToTextResources(
                            (obj, name, type, defaultLangValue) =>
                            {
                                TextResource textResource = obj.GetTextResource( name );
                                if( textResource != null && textResource.IsEmpty( obj ) )
                                {
                                    obj.RemoveTextResource( textResource );
                                }
                            } );
                        // Runs after the empty text resources are removed.
                        AssignTypesToReferenceAttributeDefaultValues( eSpace );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 1, 8 ) ) )
                    {
                        // Removes role exceptions that appear more than once.
                        RemoveDuplicateRoleExceptions( eSpace );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 2, 1 ) ) )
                    {
                        UpgradeEntityReferenceEntityBaseViewName( eSpace );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 2, 5 ) ) )
                    {
                        // Removes references that are empty.
                        RemoveEmptyReferences( eSpace );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 2, 12 ) ) )
                    {
                        // Synchronizes event filters.
                        SynchronizeEventFilters( eSpace );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 3, 4 ) ) )
                    {
                        // Prompt, Label and Title texts are rewritten as expressions on their
                        // property descriptors from the old GetText value. Objects whose property
                        // is null are skipped.
                        eSpace.GetAllChildrenOfType<Input>().Where( input => input.Prompt != null )
                            .Apply( input => AbstractExpression.SetExpression( input, Input.PromptPropertyDescriptor, input.Prompt.GetText() ) );
                        eSpace.GetAllChildrenOfType<Button>().Where( button => button.Label != null )
                            .Apply( button => AbstractExpression.SetExpression( button, Button.LabelPropertyDescriptor, button.Label.GetText() ) );
                        eSpace.GetAllChildrenOfType<Link>().Where( link => link.Title != null )
                            .Apply( link => AbstractExpression.SetExpression( link, Link.TitlePropertyDescriptor, link.Title.GetText() ) );
                        eSpace.GetAllChildrenOfType<WebScreen>().Where( screen => screen.Title != null )
                            .Apply( screen => AbstractExpression.SetExpression( screen, WebScreen.TitlePropertyDescriptor, screen.Title.GetText() ) );
                        // After the labels, references are upgraded for multiple catalogs.
                        UpgradeReferencesMultipleCatalog( eSpace );

                        foreach( SimpleQuery query in eSpace.GetAllChildrenOfType<SimpleQuery>() )
                        {
                            // Re-sorts each simple query's records with OldQueryRecordCompare and
                            // stores that order through SetOrderTo.
                            query.QueryRecords.SetOrderTo( query.QueryRecords.OrderBy( rec => rec, Comparer<SimpleQueryRecord>.Create(OldQueryRecordCompare) ) );
                        }
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 0, 3, 5 ) ) )
                    {
                        foreach( ReferenceImage refImage in eSpace.GetAllChildrenOfType<ReferenceImage>() )
                        {
                            // A reference image without an OriginalName gets its current Name. The
                            // debug check expects such images to be hidden.
                            if( refImage.OriginalName == null )
                            {
                                DebugExtensions.MustBeTrue( refImage.Hidden );
                                refImage.OriginalName = refImage.Name;
                            }
                        }
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 1, 0, 0 ) ) )
                    {
                        // The pattern match skips this step when the default theme is not a Theme.
                        // A null raw stylesheet value is treated as an empty string.
                        if( eSpace.DefaultTheme is Theme defaultTheme )
                        {
                            string styleSheetContent = defaultTheme.StyleSheet.GetRawProperty( "Value" ) ?? "";
                            // don't patch if already patched
                            if( !styleSheetContent.Contains( "Converted in the upgrade to 6.0" ) &&
                                !styleSheetContent.Contains( "input.Prompt {" ) )
                            {
                                // place right before input.Mandatory because universal selectors have lower specificity than types/ids/attributes/classnames (and so don't matter in this case).
                                // http://www.w3.org/TR/2011/REC-CSS2-20110607/selector.html#specificity
                                // add strongly to override FlexWidgets' style-sheet and default theme colors
                                int inputMandatoryIndex = styleSheetContent.IndexOf( "\ninput.Mandatory {" );
                                // IndexOf returns -1 when the anchor is missing, and then the CSS
                                // is appended at the end. An anchor found at index 0 also falls
                                // through to appending. For example, for "a{}\ninput.Mandatory {",
                                // with the anchor at index 3, extraCss5100 goes between "a{}" and
                                // the newline.
                                if( inputMandatoryIndex > 0 )
                                {
                                    styleSheetContent = styleSheetContent.Substring( 0, inputMandatoryIndex ) + extraCss5100 +
                                                        styleSheetContent.Substring( inputMandatoryIndex );
                                }
                                else
                                {
                                    // Appended at the end when no usable anchor is found, so the
                                    // CSS is still added once.
                                    styleSheetContent = styleSheetContent + extraCss5100;
                                }

                                // The patched text is written back as the raw Value of the
                                // stylesheet.
                                defaultTheme.StyleSheet.SetRawProperty( "Value", styleSheetContent );
                            }
                        }
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 1, 0, 1 ) ) )
                    {
                        // Only themes with no base theme are patched. Derived themes are left as
                        // they are.
                        foreach( Theme theme in eSpace.Themes.Where( t => t.BaseTheme == null ) )
                        {
                            string styleSheetContent = theme.StyleSheet.GetRawProperty( "Value" ) ?? "";
                            // don't patch if already patched
                            if( !styleSheetContent.Contains( "Converted in the upgrade to 6.0" ) &&
                                !styleSheetContent.Contains( "Inserted in the upgrade to 5.1.0.1" ) )
                            {
                                // place right before img because universal selectors have lower specificity than types/ids/attributes/classnames (and so don't matter in this case).
                                // http://www.w3.org/TR/2011/REC-CSS2-20110607/selector.html#specificity
                                // add strongly to override FlexWidgets' style-sheet and default theme colors
                                int inputMandatoryIndex = styleSheetContent.IndexOf( "\nimg {" );
                                if( inputMandatoryIndex > 0 )
                                {
                                    styleSheetContent = styleSheetContent.Substring( 0, inputMandatoryIndex ) + extraCss5101 +
                                                        styleSheetContent.Substring( inputMandatoryIndex );
                                }
                                else
                                {
                                    styleSheetContent = styleSheetContent + extraCss5101;
                                }

                                theme.StyleSheet.SetRawProperty( "Value", styleSheetContent );
                            }
                        }

                        // it didn't made sense for global resources to bene-time, because they will never be deleted, but changed.
                        foreach( Resource resource in eSpace.Resources )
                        {
                            // Sets the deploy action of every resource in the eSpace to Copy.
                            resource.DeployAction = DeployAction.Copy;
                        }
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 1, 0, 2 ) ) )
                    {
                        // don't patch if already patched
                        foreach( Theme theme in eSpace.Themes.Where( t => t.BaseTheme == null ) )
                        {
                            // Uses the same marker check and insert-or-append rule as above, with
                            // the "\ninput.Mandatory {" anchor and extraCss5102.
                            string styleSheetContent = theme.StyleSheet.GetRawProperty( "Value" ) ?? "";
                            // don't patch if already patched
                            if( !styleSheetContent.Contains( "Converted in the upgrade to 6.0" ) &&
                                !styleSheetContent.Contains( "Inserted in the upgrade to 5.1.0.2" ) )
                            {
                                // place right before input.Mandatory because universal selectors have lower specificity than types/ids/attributes/classnames (and so don't matter in this case).
                                // http://www.w3.org/TR/2011/REC-CSS2-20110607/selector.html#specificity
                                // add strongly to override FlexWidgets' style-sheet and default theme colors
                                int inputMandatoryIndex = styleSheetContent.IndexOf( "\ninput.Mandatory {" );
                                if( inputMandatoryIndex > 0 )
                                {
                                    styleSheetContent = styleSheetContent.Substring( 0, inputMandatoryIndex ) + extraCss5102 +
                                                        styleSheetContent.Substring( inputMandatoryIndex );
                                }
                                else
                                {
                                    styleSheetContent = styleSheetContent + extraCss5102;
                                }

                                theme.StyleSheet.SetRawProperty( "Value", styleSheetContent );
                            }
                        }

                        // it didn't made sense for global resources to be re-time, because they will never be deleted, but changed.
                        foreach( Resource resource in eSpace.Resources )
                        {
                            // Sets every resource to Copy again, so resources that still have
                            // another deploy action are also covered at this version.
                            resource.DeployAction = DeployAction.Copy;
                        }

                        // Mandatory could be null in old combos, so it gets its default value.
                        foreach( ComboBox comboBox in eSpace.GetAllChildrenOfType<ComboBox>() )
                        {
                            if( comboBox.Mandatory == null )
                            {
                                // Only a null Mandatory is replaced. An explicit value is kept.
                                comboBox.SetMandatory( comboBox.MandatoryDefaultValue );
                            }
                        }

                        foreach( Link link in eSpace.GetAllChildrenOfType<Link>() )
                        {
                            // Ajax link clicks are set to skip validation. Other methods keep
                            // their setting.
                            if( link.OnClick.Method == Method.Ajax )
                            {
                                link.OnClick.Validation = Validation.No;
                            }
                        }
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 1, 0, 7 ) ) )
                    {
                        // Matches the old .Menu_TopMenus rule with its 16px height. Whitespace
                        // between declarations may vary. The replacement rewrites the block with a
                        // 20px height and the platform newline.
                        var regex = new System.Text.RegularExpressions.Regex( @"\.Menu_TopMenus \{(\s|\n)*margin-left: 10px;(\s|\n)*\*height:16px;(\s|\n)*_border-left: 1px solid #cccccc;  \/\* IE6 \*\/(\s|\n)*\}",
                            System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.ExplicitCapture | System.Text.RegularExpressions.RegexOptions.Compiled );

                        // Web blocks and themes are treated together through
                        // IObjectWithWebStyleSheet.
                        foreach( var stylesObj in eSpace.GetAllChildrenOfType<WebBlock>().Cast<IObjectWithWebStyleSheet>()
                                     .Concat( eSpace.Themes.Cast<IObjectWithWebStyleSheet>() ) )
                        {
                            // Every theme is patched, but a web block only when its name starts
                            // with "Menu", ignoring case.
                            if( stylesObj is Theme || stylesObj.AsAbstractObject.Name.StartsWith( "Menu",
                                    StringComparison.InvariantCultureIgnoreCase ) )
                            {
                                // Unlike the theme steps above, this reads and writes
                                // EffectiveValue rather than the raw Value. Empty stylesheets are
                                // skipped.
                                string styles = stylesObj.StyleSheet.EffectiveValue;
                                if( !styles.IsEmpty() )
                                {
                                    stylesObj.StyleSheet.EffectiveValue = regex.Replace( styles,
                                        ".Menu_TopMenus {" + Environment.NewLine +
                                        "    margin-left: 10px;" + Environment.NewLine +
                                        "    *height: 20px;" + Environment.NewLine +
                                        "    _border-left: 1px solid #cccccc;  /* IE6 */" + Environment.NewLine +
                                        "}" );
                                }
                            }
                        }

                        if( eSpace.DefaultTheme is Theme defaultTheme )
                        {
                            string styleSheetContent = defaultTheme.StyleSheet.GetRawProperty( "Value" ) ?? "";

                            // Matches an @import url statement whose quoted path starts with
                            // /RichWidgets/web.css, ending at the closing parenthesis and
                            // semicolon.
                            var regex2 = new System.Text.RegularExpressions.Regex( "@import\\s+url\\s*\\(\\s*(\\\"|'){1}/RichWidgets/web\\.css.*(\\\"|'){1}\\s*\\)\\s*;",
                                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled );

                            var commentsMatches = new List<System.Text.RegularExpressions.Match>();
                            // Block comment positions are collected first, so the replacer can
                            // tell whether an import already sits inside a comment.
                            styleSheetContent.ForEachBlockComment( match => commentsMatches.Add( match ) );

                            defaultTheme.StyleSheet.SetRawProperty( "Value",
                                regex2.Replace( styleSheetContent,
                                    match =>
                                    {
                                        foreach( var blockCommentMatch in commentsMatches )
                                        {
                                            // An import that starts strictly inside an existing
                                            // block comment is returned unchanged, which avoids
                                            // nesting comments.
                                            if( blockCommentMatch.Index < match.Index &&
                                                match.Index < blockCommentMatch.Index + blockCommentMatch.Length )
                                            {
                                                return match.Value;
                                            }
                                        }

                                        return "/*" + match.Value + " -- Removed in the upgrade to 5.1.0.7*/";
                                    } ) );
                        }
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 1, 0, 8 ) ) )
                    {
                        // Every input parameter found under any web service becomes mandatory.
                        // Then output names are corrected on each web reference.
                        eSpace.WebServices.SelectMany( ws => ws.GetAllChildrenOfType<AbstractInputParameter>() ).Apply(
                            input => { input.IsMandatory = true; } );
                        eSpace.WebReferences.Apply( wr => CorrectOutputNames( wr ) );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 1, 0, 10 ) ) )
                    {
                        foreach( WebBlockInstance wbi in eSpace.GetAllChildrenOfType<WebBlockInstance>() )
                        {
                            // Block instances without an OnNotify get a new one built with the
                            // instance as its parent. Instances that have one are left alone.
                            if( wbi.OnNotify == null )
                            {
                                new OnNotify( wbi );
                            }
                        }
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 1, 0, 11 ) ) &&
                        !NeedsVersionUpgrade( eSpace, new Version( 5, 1, 0, 8 ) ) )
                    {
                        eSpace.WebReferences.Apply( wr => CorrectOutputNames( wr ) );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 1, 0, 12 ) ) )
                    {
                        // Invalidates the self-verify cache of every SMS content node so each is
                        // verified again.
                        eSpace.GetAllChildrenOfType<AbstractSMSContentNode>().Apply( smsContentNode => { smsContentNode.InvalidateSelfVerifyCache(); } );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 1, 0, 14 ) ) )
                    {
                        recalculateExpressionsAction();
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 1, 0, 24 ) ) )
                    {
                        // Clears the default value of any entity attribute whose type cannot have
                        // one for its entity's kind. Attributes without a default are not touched.
                        eSpace.GetAllChildrenOfType<AbstractEntity>()
                            .SelectMany( ent => ent.EntityAttributes )
                            .Where( attr => !attr.AttributeType.CanHaveDefaultValue( attr.GetParent().AbstractEntityKind ) &&
                                            attr.DefaultValue != null )
                            .Apply( attr =>
                            {
                                attr.SetDefaultValue( null );
                            } );
                    }

                    if( NeedsVersionUpgrade( eSpace, new Version( 5, 1, 1, 12 ) ) )
                    {
                        // Structure names are shortened on every web reference before choice usage
                        // is checked on any of them, because each is a separate full pass.
                        eSpace.WebReferences.Apply( wr => ShortenStructureNames( wr ) );
                        eSpace.WebReferences.Apply( wr => CheckChoiceUsage( wr ) );
                    }
                }
            }
        }
    }
}
