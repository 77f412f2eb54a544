/*
 * Holds upgrade helpers and nested types of the module class. The Upgrader finds a module's
 * deprecated notify wrapper action by a key derived from the module key. It also gets or creates a
 * reference to the deprecated NotifyWidget built-in under the Service Center reference, filling
 * any newly created objects from the templates module. Other parts forward expression rewriting to
 * a text builder, store version history in a stack, and walk record attributes depth-first to find
 * structures that contain themselves, keeping per-structure results in shared sets.
 */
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

        private static partial class Upgrader
        {            

            /// <summary>
            /// Builds the name from the module key followed by " JSNotify" and converts it to a key
            /// with KeyUpgrader. Returns the first user action anywhere among the module's children
            /// whose key matches, or null if none does.
            /// </summary>
            private static Flows.AbstractUserAction FindNotifyWidgetWrapperAction(ESpace eSpace)
            {
                string deprecatedWrapperName = $"{eSpace.Key} JSNotify";
                ObjectKey deprecatedWrapperKey = KeyUpgrader.GetNewKeyFromString(deprecatedWrapperName);
                return eSpace.GetAllChildrenOfType<Flows.AbstractUserAction>().FirstOrDefault(act => act.Key == deprecatedWrapperKey);
            }

            /// <summary>
            /// Returns the existing reference action keyed Deprecated_NotifyWidget, creating the
            /// Service Center reference, the action or both when they are missing. Only newly
            /// created objects are refreshed from the templates module, so a reference or action
            /// that already exists is returned unchanged.
            /// </summary>
            private static ReferenceAction GetOrImportDeprecatedNotifyWidgetAction(ESpace eSpace)
            {
                // These flags record what was newly built, so the refresh work below runs only for
                // new objects.
                bool createdReference = false, createdAction = false;

                // SingleOrDefault throws if the module has more than one Service Center reference.
                var eSpaceServiceCenterReference = eSpace.References.SingleOrDefault(r => r.IsServiceCenterReference);
                if (eSpaceServiceCenterReference == null)
                {
                    // The new reference only names the Service Center module key here; its
                    // contents come from the refresh further down.
                    eSpaceServiceCenterReference = new Model.Reference(eSpace, null) { ReferenceKey = Constants.ServiceCenterESpaceKey };
                    createdReference = true;
                }

                // Matches on OriginalKey rather than the current name, so a renamed action is
                // still found.
                ReferenceAction deprecatedNotifyWidget = eSpaceServiceCenterReference.ReferenceActions.SingleOrDefault(ra => ra.OriginalKey == FixedKeys.Deprecated_NotifyWidget);
                if (deprecatedNotifyWidget == null)
                {
                    string deprecatedNotifyWidgetName = "NotifyWidget";
                    deprecatedNotifyWidget = new Model.ReferenceAction(eSpaceServiceCenterReference, deprecatedNotifyWidgetName, FixedKeys.Deprecated_NotifyWidget) { OriginalName = deprecatedNotifyWidgetName };
                    createdAction = true;
                }

                // The templates module is fetched only when something was created.
                if (createdReference || createdAction)
                {
                    Model.ESpace templatesESpace = Runtime.Instance.GetTemplatesESpace();

                    if (createdReference)
                    {
                        // Fills the new reference from the templates module's own Service Center
                        // reference.
                        eSpaceServiceCenterReference.RefreshReferenceParent(templatesESpace.ServiceCenterReference);
                    }
                    if (createdAction)
                    {
                        // Single throws if the templates module lacks this action or holds it more
                        // than once.
                        Model.ReferenceAction notifyWidgetReferenceAction = templatesESpace.ServiceCenterReference.ReferenceActions.Single(ra => ra.OriginalKey == FixedKeys.Deprecated_NotifyWidget);
                        // Refreshes the new action against the matching action in the templates
                        // module.
                        deprecatedNotifyWidget.RefreshReference(notifyWidgetReferenceAction, false, false);
                    }
                }
                return deprecatedNotifyWidget;
            }

            #region UpgradeCss

            #endregion

            #region Action upgrades

            /// <summary>
            /// Static, so one set of built-in action keys is shared by every call; HashSet gives
            /// key lookups without scanning.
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
            /// Starts the rewrite at the expression's root element, using the expression's own
            /// scope.
            /// </summary>
            private static string ReplaceUserIdReferences(AbstractExpression exp)
            {
                return GetExpressionElementTextReplacing(exp.Scope, exp.RootExpressionElement);
            }

            /// <summary>
            /// Forwards to GetExpressionElementText with false as its last argument.
            /// </summary>
            private static string GetExpressionElementTextReplacing(ScopeEntryRoot ownerScope, ExpressionElement element)
            {
                return GetExpressionElementText(ownerScope, element, false);
            }

        }
        #endregion

        internal sealed partial class VersionsManager
        {
            #region Public properties
            /// <summary>
            /// The setter reverses the input before building the stack, so enumeration order
            /// survives a round trip. For example, a value enumerating a, b, c is reversed to c, b,
            /// a and pushed in that order, leaving a on top; enumerating the new stack again yields
            /// a, b, c. A null value makes Reverse throw.
            /// </summary>
            internal Stack<IVersion> Versions
            {
                set
                {
                    // A new stack is built, so later changes to the value passed in do not reach
                    // this field.
                    versions = new Stack<IVersion>(value.Reverse());
                }
                get
                {
                    // Returns the live stack, so pushes or pops by the caller change the stored
                    // history.
                    return versions;
                }
            }
            #endregion
            #region Public constructors
            #endregion

            #region Method: Load
            #endregion Method

            #region Method: AddBasedOnVersion
            #endregion
            #region Method: Save
            #endregion
            #region Methods: OnSaveOrUpload

            #endregion
            #region Method: OnUpgrade
            #endregion
            #region Public Methods: Queries

            #endregion
            #region Method: OnEspaceChanged
            #endregion
            #region Method: GetVersionHashes
            #endregion
            #region Method: ResetVersions
            #endregion



            #region Method: CommonVersion
            #endregion
 
        }

        #region Nested types: ESpaceScopeEntry

        private partial class ESpaceScopeEntry : AbstractObjectScopeEntry
        {
            /// <summary>
            /// The cast throws InvalidCastException if the owner is not a module.
            /// </summary>
            private ESpace Owner
            {
                get
                {
                    return (ESpace)OwnerObject;
                }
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
            /// <summary>
            /// The module whose structures the visitor checks.
            /// </summary>
            public ESpace OwnerESpace { get; }

            /// <summary>
            /// All three sets start empty, so no structure is yet known or marked recursive.
            /// </summary>
            public GlobalHasRecordCycleVisitor(ESpace espace)
            {
                currentVisited = new HashSet<ObjectKey>();
                knownStructures = new HashSet<ObjectKey>();
                recursiveStructures = new HashSet<ObjectKey>();
                OwnerESpace = espace;
            }

            /// <summary>
            /// Records the entered attribute unless the current structure already counts as
            /// recursive or the attribute is anonymous. It then visits the record the attribute
            /// holds, directly or as a list element, so nested structures are checked depth-first.
            /// </summary>
            public override VisitorResult OnEnter(AbstractAttribute attribute)
            {
                if (!IsStructureRecursive(CurrentStructure) && !(attribute is AnonymousStructureAttribute))
                {
                    this.currentAttribute = attribute;
                }

                // For an attribute of type list of record X, attrRecord becomes X; for a
                // non-record, non-list type it stays null and nothing further is visited.
                AbstractRecord attrRecord = attribute.AttributeType as AbstractRecord;
                ListType listType = attribute.AttributeType as ListType;
                if (listType != null)
                {
                    attrRecord = listType.ElementType as AbstractRecord;
                }
                if (attrRecord != null)
                {
                    // Skipping needs the feature flag on. A record that points back to the current
                    // structure is never skipped here, because equal keys are excluded.
                    if (KnowsStructure(attrRecord) && attrRecord.Key != CurrentStructure.Key && FeaturesProvider.Values.HasCyclicRecordVisitor_skipVerifiedSTructures)
                    {
                        // Recursion spreads upward: if B holds a list of A and A is already known
                        // to be recursive, B is added as recursive too.
                        if(recursiveStructures.Contains(attrRecord.Key))
                        {
                            recursiveStructures.Add(CurrentStructure.Key);
                        }
                        // Skips the known record entirely instead of walking it again.
                        return VisitorResult.SkipChildrenAndSelf;
                    }
                    // Recurses with this same visitor, so its sets and current attribute carry
                    // across nested structures.
                    attrRecord.Accept(this);
                }
                // Children are skipped because the record was already visited explicitly above.
                return VisitorResult.SkipChildren;
            }
        }
    }
}
