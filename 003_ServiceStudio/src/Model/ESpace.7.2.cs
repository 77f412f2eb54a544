#region using

using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Framework.Model.CommonVersionServices;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
#endregion using

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, IDisposable,
        BridaNia.Model.IObject, BridaNia.Model.IObjectSignature,
        ServiceStudio.PluginAPI.Model.IEspace,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty,
        ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
        ServiceStudio.Model.Interfaces.IReferer,
        ServiceStudio.Model.Interfaces.IObject,
        ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget,
        ServiceStudio.Import.IImportTarget,
        ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget,
        ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ICompoundDataTypeProvider,
        ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent,
        ServiceStudio.Model.Interfaces.IObjectWithDescription,
        ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet,
        ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
        ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController,
        ServiceStudio.Model.Interfaces.IObjectWithJsController,
        ServiceStudio.Model.Interfaces.IObjectWithJsModule,
        ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel,
        ServiceStudio.Model.Interfaces.IObjectWithJsModel,
        ServiceStudio.Model.Interfaces.IObjectWithServerSideController,
        ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies,
        ServiceStudio.Model.Interfaces.IObjectWithClientEntities,
        ServiceStudio.Model.Interfaces.IObjectWithClientVariables,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        ServiceStudio.Model.Interfaces.IObjectWithEntities
    {
        #region Nested Classes

        // Reverts the older NotifyWidget upgrade. Calls to the deprecated NotifyWidget action are
        // redirected to Notify, and calls to the generated "JSNotify" wrapper action are pointed
        // back at NotifyWidget. Service Center itself is skipped.
        private static partial class Upgrader
        {            
            private static void UndoOldNotifyWidgetUpgrade(ESpace eSpace)
            {
                if (eSpace.IsServiceCenter) { return; }

                ReferenceAction deprecatedNotifyWidget = GetOrImportDeprecatedNotifyWidgetAction(eSpace);
                if (deprecatedNotifyWidget.Referers.Any())
                {
                    ReferenceAction notify = ImportNewNotifyAction(eSpace);
                    // ToArray takes a snapshot first, because assigning a new Action removes the
                    // caller from Referers while the loop runs.
                    foreach (Nodes.AbstractExecuteAction expActAction in deprecatedNotifyWidget.ReferersOfType<Nodes.AbstractExecuteAction>().ToArray())
                    {
                        // The message text is read before the Action is swapped. After the swap,
                        // the arguments belong to the new action's parameters, so the old message
                        // argument can no longer be reached by this key.
                        Argument messageArg = (Argument)ArgumentUtils.GetArgumentByParameterKey<IInputParameter>(expActAction, FixedKeys.Deprecated_NotifyWidget_Message);
                        // A missing value stays null, so an empty Notify argument is left unset
                        // instead of being set to an empty string.
                        string argValue = messageArg.Value == null ? null : messageArg.Value.GetText();
                        expActAction.Action = notify;
                        if (argValue != null)
                        {
                            ((Argument)ArgumentUtils.GetArgumentByParameterKey<IInputParameter>(expActAction, FixedKeys.Deprecated_Notify_Message)).SetValue(argValue);
                        }
                    }
                }

                Flows.AbstractUserAction notifyWidgetWrapperAction = FindNotifyWidgetWrapperAction(eSpace);
                if (notifyWidgetWrapperAction == null) { return; }

                // The same snapshot is needed here, since each call stops referring to the wrapper
                // once it is redirected.
                foreach (Nodes.AbstractExecuteAction expActAction in notifyWidgetWrapperAction.ReferersOfType<Nodes.AbstractExecuteAction>().ToArray())
                {
                    // Single throws if a call has no argument named "Message", or more than one.
                    Argument messageArg = expActAction.Arguments.Single(arg => arg.ParameterName == "Message");
                    string argValue = messageArg.Value == null ? null : messageArg.Value.GetText();
                    expActAction.Action = deprecatedNotifyWidget;
                    if (argValue != null)
                    {
                        expActAction.Arguments.Single(arg => arg.ParameterName == "Message").SetValue(argValue);
                    }
                    // NotifyWidget has no WidgetId parameter, so the leftover argument carried
                    // over from the wrapper is deleted.
                    expActAction.Arguments.Single(arg => arg.ParameterName == "WidgetId").Delete();
                }
                // The wrapper is deleted only after every caller has been moved off it.
                notifyWidgetWrapperAction.Delete();
            }

            private static Flows.AbstractUserAction FindNotifyWidgetWrapperAction(ESpace eSpace)
            {
                // The wrapper's key is derived from the eSpace key, so it is only found in the
                // eSpace that generated it.
                string deprecatedWrapperName = $"{eSpace.Key} JSNotify";
                ObjectKey deprecatedWrapperKey = KeyUpgrader.GetNewKeyFromString(deprecatedWrapperName);
                return eSpace.GetAllChildrenOfType<Flows.AbstractUserAction>().FirstOrDefault(act => act.Key == deprecatedWrapperKey);
            }

            /// <summary>
            /// Returns the NotifyWidget reference action, creating the Service Center reference and
            /// the action if they are missing. Anything newly created is then filled in from the
            /// templates eSpace.
            /// </summary>
            private static ReferenceAction GetOrImportDeprecatedNotifyWidgetAction(ESpace eSpace)
            {
                bool createdReference = false, createdAction = false;

                // SingleOrDefault throws if more than one Service Center reference exists.
                var eSpaceServiceCenterReference = eSpace.References.SingleOrDefault(r => r.IsServiceCenterReference);
                if (eSpaceServiceCenterReference == null)
                {
                    eSpaceServiceCenterReference = new Model.Reference(eSpace, null) { ReferenceKey = Constants.ServiceCenterESpaceKey };
                    createdReference = true;
                }

                ReferenceAction deprecatedNotifyWidget = eSpaceServiceCenterReference.ReferenceActions.SingleOrDefault(ra => ra.OriginalKey == FixedKeys.Deprecated_NotifyWidget);
                if (deprecatedNotifyWidget == null)
                {
                    string deprecatedNotifyWidgetName = "NotifyWidget";
                    deprecatedNotifyWidget = new Model.ReferenceAction(eSpaceServiceCenterReference, deprecatedNotifyWidgetName, FixedKeys.Deprecated_NotifyWidget) { OriginalName = deprecatedNotifyWidgetName };
                    createdAction = true;
                }

                // The templates eSpace is only fetched when something was newly created, so an
                // eSpace that already has both does not touch it.
                if (createdReference || createdAction)
                {
                    Model.ESpace templatesESpace = Runtime.Instance.GetTemplatesESpace();

                    if (createdReference)
                    {
                        eSpaceServiceCenterReference.RefreshReferenceParent(templatesESpace.ServiceCenterReference);
                    }
                    if (createdAction)
                    {
                        // Single throws if the templates have no NotifyWidget action.
                        Model.ReferenceAction notifyWidgetReferenceAction = templatesESpace.ServiceCenterReference.ReferenceActions.Single(ra => ra.OriginalKey == FixedKeys.Deprecated_NotifyWidget);
                        deprecatedNotifyWidget.RefreshReference(notifyWidgetReferenceAction, false, false);
                    }
                }
                return deprecatedNotifyWidget;
            }

            /// <summary>
            /// Reuses an existing Notify reference action, so running this twice does not add a
            /// duplicate.
            /// </summary>
            private static ReferenceAction ImportNewNotifyAction(ESpace eSpace)
            {
                var existingNotify = eSpace.ServiceCenterReference.ReferenceActions.FirstOrDefault(ra => ra.OriginalKey == FixedKeys.Deprecated_Notify);
                if (existingNotify != null) { return existingNotify; }

                string notifyName = "Notify";
                var notify = new ReferenceAction(eSpace.ServiceCenterReference, notifyName, FixedKeys.Deprecated_Notify) { OriginalName = notifyName };
                // Use Single to trigger an exception if there is no matching action. A template update should be needed.
                var templateNotifyRefAction = Runtime.Instance.GetTemplatesESpace().ServiceCenterReference.ReferenceActions.Single(ra => ra.OriginalKey == FixedKeys.Deprecated_Notify);                
                notify.RefreshReference(templateNotifyRefAction, false, false);
                                
                return notify;
            }

            #region UpgradeCss

            /// <summary>
            /// These CSS blocks are marker-delimited snippets that belong to specific upgrade
            /// steps. Their text, including the marker comments, is kept exactly as written.
            /// </summary>
            private static string extraCss5100 = @"
/* /--Inserted in the upgrade to 5.1.0.0--\ */

.ListRecords {
}

img.RecordPicture {
    display: block;
    float: left;
    width: 120px;
}

div.RecordPicture_Wrapper {
    float: left;
}

div.RecordPicture_Wrapper img.RecordPicture {
    float: none;
}

.TableRecords img.RecordPicture {
    width: auto;
    height: 40px;
    float: none;
}

input.Prompt, textarea.Prompt {
    color: #BBBBBB;
}

/* \--Inserted in the upgrade to 5.1.0.0--/ */
";

            private static string extraCss5101 = @"
/* /--Inserted in the upgrade to 5.1.0.1--\ */

img {
    border-width: 0;
}

/* \--Inserted in the upgrade to 5.1.0.1--/ */
";

            private static string extraCss5102 = @"
/* /--Inserted in the upgrade to 5.1.0.2--\ */

select.Mandatory {
}

textarea.Mandatory {
}

/* \--Inserted in the upgrade to 5.1.0.2--/ */
";

            private static string oldExtraCss79011 = @"/* /--Inserted in the upgrade to 8.0.0.0--\ */
/* keep the same look for List_Counter and List_Pagination widgets*/

div.ListNavigation_Wrapper {
    float: right;
    font-size: 11px;
}

div.Counter_Message {
    font-size: 11px;
    float: right;
}

/* ExcludeFromPickersOutsideBlock: ListNavigation_Wrapper, Counter_Message */

/* \--Inserted in the upgrade to 8.0.0.0--/ */
";

            private static string extraCss79013 = @"
/* /--Inserted in the upgrade to 8.0.0.0--\ */

@import url(""/RichWidgets/upgradeTo8000.css"");

/* \--Inserted in the upgrade to 8.0.0.0--/ */
";

            private static string oldExtraCss8003 = @"/*-------Feedback_AjaxWait Web Block Start----------*/

div.Feedback_AjaxWait {
    color: white;
    font-size: 11px;
    position: fixed;
    bottom: 0px;
    left: 0px;
    background: url(/RichWidgets/img/Feedback_AjaxWait_Background.png) no-repeat right top;
    padding: 3px 13px 1px 1px;
    z-index: 10000;
    _background: inherit;/* IE6 */
    _filter:progid:DXImageTransform.Microsoft.AlphaImageLoader(src='/RichWidgets/img/Feedback_AjaxWait_Background.png', sizingMethod='scale');  /* IE6 */
    _position:absolute; /* IE6 */
  _top: expression(documentElement.scrollTop+(documentElement.clientHeight-this.clientHeight) ); /* IE6 */
}

/*-------Feedback_AjaxWait Web Block End----------*/";

            private static string chicagoExtraCss801 = @"/* /--Inserted in the upgrade to 8.0.1.0--\ */

.Title {
    margin-bottom: 30px;
}

/* /--Inserted in the upgrade to 8.0.1.0--\ */
";

            #endregion

            #region Action upgrades

            /// <summary>
            /// Built-in actions in this set are treated as always present when actions are
            /// upgraded.
            /// </summary>
            private static HashSet<ObjectKey> alwaysPresentBuiltinActions = new HashSet<ObjectKey>
                {
                    FixedKeys.AbortTransaction,
                    FixedKeys.CommitTransaction,
                    FixedKeys.LogMessage,
                    FixedKeys.ListAppend,
                    FixedKeys.ListDuplicate,
                    FixedKeys.ListInsert,
                    FixedKeys.ListRemove,
                    FixedKeys.ListClear,
                    FixedKeys.ListAppendAll,
                    FixedKeys.Deprecated_NotifyWidget,
                    FixedKeys.Deprecated_NotifyGetMessage,
                    FixedKeys.SetCurrentLocale
                };
            #endregion
        }

        private static partial class UpgradeSessionUserIdToGetUserIdBuiltInFunction
        {
            /// <summary>
            /// Returns the expression text rebuilt by ReplaceUserIdVisitor, which rewrites
            /// references to the UserId session variable.
            /// </summary>
            private static string ReplaceUserIdReferences(AbstractExpression exp)
            {
                return GetExpressionElementTextReplacing(exp.Scope, exp.RootExpressionElement);
            }

            private static string GetExpressionElementTextReplacing(ScopeEntryRoot ownerScope, ExpressionElement element)
            {
                return GetExpressionElementText(ownerScope, element, false);
            }

            private static string GetExpressionElementText(ScopeEntryRoot ownerScope, ExpressionElement element, bool trimFormatting)
            {
                // A null element yields null text rather than an empty string.
                if (element == null)
                {
                    return null;
                }

                ESpace.UpgradeSessionUserIdToGetUserIdBuiltInFunction.ReplaceUserIdVisitor visitor = new ReplaceUserIdVisitor(ownerScope, trimFormatting);

                element.Accept(visitor);

                return visitor.Text;
            }

            /// <summary>
            /// Rewrites every expression that uses the UserId session variable and then deletes the
            /// variable. An eSpace without that variable is left unchanged.
            /// </summary>
            public static void Upgrade(ESpace espace)
            {
                var SessionUserIdVar = espace.SessionVariables.SingleOrDefault(sv => sv.Key == FixedKeys.Session_UserId);
                //If there is no SessionUserIdVariable we cannot upgrade and we do so silently.
                //If there is a SessionUserIdVariable, we need to iterate over the references of this variable replacing this references by references to the built-in function.
                if (SessionUserIdVar != null)
                {
                    // The referers are snapshotted because SetExpression changes them while the
                    // loop runs.
                    foreach (var exp in SessionUserIdVar.Referers.OfType<AbstractExpression>().ToArray())
                    {
                        // Zombie expressions are skipped, so they are neither rewritten nor
                        // replaced.
                        if (!exp.IsZombie)
                        {                           
                            var newExpText = ReplaceUserIdReferences(exp);
                            AbstractExpression.SetExpression(exp.GetParent(), exp.AssociatedProperty, newExpText);
                        }
                    }
                    // The variable is deleted only after every live referer has been rewritten.
                    SessionUserIdVar.Delete();
                }
            }

        }
        #endregion

        internal sealed partial class VersionsManager
        {
            #region Public properties
            /// <summary>
            /// The setter keeps the incoming enumeration order. A Stack built from a sequence
            /// pushes its items in order, so the last item ends up on top; reversing the sequence
            /// first puts the first item on top. Example: if the value enumerates A, B, C, then C,
            /// B, A are pushed, and A is on top and is enumerated first.
            /// </summary>
            internal Stack<IVersion> Versions
            {
                set
                {
                    versions = new Stack<IVersion>(value.Reverse());
                }
                get
                {
                    return versions;
                }
            }
            #endregion
            #region Public constructors
            /// <summary>
            /// A fresh manager has an empty history and no pending "based on" hash. Load and
            /// OnSaveOrUpload clear isNew.
            /// </summary>
            public VersionsManager(ESpace eSpace)
            {
                
                this.isNew = true;
                this.basedOnHash = Hash.InvalidHash;
                this.versions = new Stack<IVersion>();
                this.eSpace = eSpace;
            }
            #endregion

            #region Method: Load
            public void Load(IXmlDeserializer loader)
            {
                Stack<IVersion> versions = new Stack<IVersion>();

                // Each loaded Version is built with the versions stack it goes into.
                loader.LoadChildrenInSeparateFragment("Versions", () => new Version(versions));

                // The loaded stack is passed through the reordering setter.
                Versions = new Stack<IVersion>(versions);

                isNew = false;
            }
            #endregion Method

            #region Method: AddBasedOnVersion
            /// <summary>
            /// The version is only added when the history is empty or its newest entry has a
            /// different hash. This keeps the same hash from being stored twice in a row.
            /// </summary>
            public void AddBasedOnVersion(Hash generalHash, DateTime modifiedDate, bool isUpgrade)
            {
                if (Versions.IsEmpty() || Versions.First().GeneralHash != generalHash.Value)
                {
                    var version = new Version(generalHash, modifiedDate);

                    // During an upgrade the version is pushed onto the history directly. Otherwise
                    // it goes through VersionOperation.Push.
                    if (isUpgrade)
                    {
                        // An upgrade always adds its "based on" version to the history, instead of queueing it for
                        // whenever the eSpace gets saved.
                        Versions.Push(version);
                    }
                    else
                    {
                        VersionOperation.Push(this, version);
                    }
                }
            }
            #endregion
            #region Method: Save
            public void Save(IXmlSerializer saver)
            {
                saver.SaveChildrenInSeparateFragment("Versions", Versions);
            }
            #endregion
            #region Methods: OnSaveOrUpload
            /// <summary>
            /// Records the current general hash and modified date as the pending "based on"
            /// version. OnEspaceChanged adds it to the history on the next change.
            /// </summary>
            public void OnSaveOrUpload()
            {
                basedOnHash = eSpace.GetHash(HashType.General);
                basedOnLastModifiedDate = this.eSpace.Oml.Header.LastModifiedUTC;
                this.isNew = false;
            }

            public bool IsNewEspace
            {
                get { return isNew; }
            }

            #endregion
            #region Method: OnUpgrade
            public void OnUpgrade(Hash fromHash, DateTime fromModifiedDate)
            {
                AddBasedOnVersion(fromHash, fromModifiedDate, true);
            }


            #endregion
            #region Public Methods: Queries
            /// <summary>
            /// Returns Hash.InvalidHash when there is no history. Otherwise it returns the top
            /// entry, which is the newest.
            /// </summary>
            public Hash GetLastVersionHash()
            {
                if (Versions.IsEmpty())
                    return Hash.InvalidHash;

                return new Hash(Versions.First().GeneralHash);
            }

            public bool ContainsVersion(Guid generalHash)
            {
                return Versions.Any(version => version.GeneralHash == generalHash);
            }

            #endregion
            #region Method: OnEspaceChanged
            /// <summary>
            /// The pending "based on" version is added at most once. It is then reset to
            /// InvalidHash, so later changes before the next save or upload add nothing more.
            /// Nothing is recorded while SkipCreateVersions is set.
            /// </summary>
            public void OnEspaceChanged()
            {
                if (!eSpace.SkipCreateVersions)
                {
                    if (basedOnHash != Hash.InvalidHash)
                    {
                        AddBasedOnVersion(basedOnHash, basedOnLastModifiedDate, false);
                        basedOnHash = Hash.InvalidHash;
                        basedOnLastModifiedDate = default(DateTime);
                    }
                }
            }
            #endregion
            #region Method: GetVersionHashes
            public IEnumerable<Hash> GetVersionHashes()
            {
                return Versions.Select(v => new Hash(v.GeneralHash));
            }
            #endregion
            #region Method: ResetVersions
            /// <summary>
            /// Clearing the history also marks the eSpace as new again.
            /// </summary>
            internal void ResetVersions()
            {
                Versions.Clear();
                isNew = true;
            }
            #endregion



            #region Method: CommonVersion
            /// <summary>
            /// Iterator: nothing here runs until the result is enumerated, and the feature flags
            /// are read at that point. Each side's current state is placed in front of its history,
            /// so the present versions can also match.
            /// </summary>
            internal IEnumerable<Guid> CommonVersion(ESpace foreignESpace)
            {
                List<IVersion> localVersions = Versions.ToList();
                localVersions.Insert(0, new Version(eSpace.GetHash(HashType.General), this.eSpace.Oml.Header.LastModifiedUTC));
                List<IVersion> foreignVersions = foreignESpace.versionsManager.Versions.ToList();
                foreignVersions.Insert(0, new Version(foreignESpace.oml.Header.GeneralHash, foreignESpace.oml.Header.LastModifiedUTC));
                var commonVersionsWithDates = System.Linq.Enumerable.Empty<Guid>();
                 // When this flag is set, the date-aware results are yielded first.
                 if (FeaturesProvider.Values.Merge_CalculateCommonVersionsConsideringDates)
                    {
                                var _versionManagerWithDates = new CommonVersionWithDatesService();
                                commonVersionsWithDates = _versionManagerWithDates.GetCommonVersions(localVersions, foreignVersions);
                                foreach (Guid version in commonVersionsWithDates)
                                    yield return version;
                     }

                // LowestForeignCommonVersionService replaces the basic service when its flag is
                // set.
                ICommonVersionService versionManager = new BasicCommonVersionService();

                if (FeaturesProvider.Values.Merge_FixWrongBaseVersionCalculatedAfterReverts)
                {
                    versionManager = new LowestForeignCommonVersionService();
                }
                // Versions already yielded by the date-aware service are filtered out here so they
                // are not returned twice. When that flag is off, this set is empty and nothing is
                // filtered.
                var commonVersionsWithDatesDictionary = commonVersionsWithDates.ToDictionary(version => version, version => version);
                var commonVersions = versionManager.GetCommonVersions(localVersions, foreignVersions);

                foreach (Guid version in commonVersions.Where(v => !commonVersionsWithDatesDictionary.ContainsKey(v)))
                    yield return version;
                    
                
                
            }
            #endregion
 
        }

        #region Nested types: ESpaceScopeEntry

        private partial class ESpaceScopeEntry : AbstractObjectScopeEntry
        {
            private ESpace Owner
            {
                get
                {
                    return (ESpace)OwnerObject;
                }
            }

            public ESpaceScopeEntry(ScopeEntry parent, AbstractObject context, ESpace owner) : base(parent, context, owner)
            {

            }
            /// <summary>
            /// Adds the owner's roles and system roles that are visible in this context after the
            /// base children.
            /// </summary>
            protected override IEnumerable<ScopeEntry> GetChildren()
            {
                return base.GetChildren().Concat(Owner.Roles.VisibleScopeEntries(this, context))
                                         .Concat(Owner.SystemRoles.VisibleScopeEntries(this, context));
            }
        }

        #endregion

        internal sealed partial class GlobalHasRecordCycleVisitor : RecursiveVisitor
        {
            /// <summary>
            /// Finds record structures that contain themselves, directly or through lists. One
            /// instance can be reused across several structures, and its results accumulate until
            /// Reset.
            /// </summary>
            public GlobalHasRecordCycleVisitor(ESpace espace)
            {
                currentVisited = new HashSet<ObjectKey>();
                knownStructures = new HashSet<ObjectKey>();
                recursiveStructures = new HashSet<ObjectKey>();
                OwnerESpace = espace;
            }

            public override VisitorResult OnEnter(AbstractRecord recordObject)
            {
                // currentVisited holds only the records on the current path, because OnExit
                // removes each one. Meeting a record again on that path is a cycle, so
                // CurrentStructure is marked as recursive and the walk aborts.
                if (currentVisited.Contains(recordObject.Key))
                {
                    recursiveStructures.Add(CurrentStructure.Key);
                    return VisitorResult.Abort;
                }
                currentVisited.Add(recordObject.Key);
                return VisitorResult.Continue;
            }

            public override void OnExit(AbstractRecord recordObject)
            {
                currentVisited.Remove(recordObject.Key);
            }

            public override VisitorResult OnEnter(AbstractAttribute attribute)
            {
                // currentAttribute stops changing once the structure is known to be recursive, so
                // it keeps the attribute that was being visited when the cycle was found.
                // Anonymous structure attributes are never recorded.
                if (!IsStructureRecursive(CurrentStructure) && !(attribute is AnonymousStructureAttribute))
                {
                    this.currentAttribute = attribute;
                }

                AbstractRecord attrRecord = attribute.AttributeType as AbstractRecord;
                ListType listType = attribute.AttributeType as ListType;
                // For a list attribute, the check looks through to the list's element type. A list
                // of records can therefore close a cycle.
                if (listType != null)
                {
                    attrRecord = listType.ElementType as AbstractRecord;
                }
                if (attrRecord != null)
                {
                    // When the flag is set, structures that were already checked are not walked
                    // again. Their recursive result is copied onto the current structure instead.
                    // The current structure is still walked, so that a reference to itself is
                    // detected.
                    if (KnowsStructure(attrRecord) && attrRecord.Key != CurrentStructure.Key && FeaturesProvider.Values.HasCyclicRecordVisitor_skipVerifiedSTructures)
                    {
                        if(recursiveStructures.Contains(attrRecord.Key))
                        {
                            recursiveStructures.Add(CurrentStructure.Key);
                        }
                        return VisitorResult.SkipChildrenAndSelf;
                    }
                    attrRecord.Accept(this);
                }
                // The child record is visited explicitly above, so the default descent is skipped.
                return VisitorResult.SkipChildren;
            }

            /// <summary>
            /// Clears the per-walk path and keeps the accumulated results. Reset clears those
            /// results.
            /// </summary>
            public void OnVisitComplete()
            {
                currentVisited.Clear();
            }

            public void Reset()
            {
                knownStructures.Clear();
                recursiveStructures.Clear();
            }

            public bool IsStructureRecursive(AbstractStructure str)
            {
                return recursiveStructures.Contains(str.Key);
            }

            public bool KnowsStructure(AbstractStructure str)
            {
                return knownStructures.Contains(str.Key);
            }

            public AbstractStructure CurrentStructure
            {
                get { return currentStructure; }
                // Setting the structure also marks it as known, which allows later walks to skip
                // it.
                set
                {
                    this.currentStructure = value;
                    this.knownStructures.Add(value.Key);
                }
            }

            public AbstractAttribute Attribute
            {
                get { return currentAttribute; }
            }
        }
    }
}
