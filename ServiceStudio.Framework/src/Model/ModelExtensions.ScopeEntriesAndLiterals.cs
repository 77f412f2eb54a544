/*
 * Extension helpers over the model and its scope trees. Two traversals walk child collections with
 * an explicit stack and yield objects of a requested type lazily. One of them also descends into
 * the source web block behind placeholder argument widgets, and the other reads only collections
 * that are already loaded. A group of methods resolves which scope entry an expression refers to
 * and navigates entry parents and children for icons and data source targets. The rest parse
 * literal expressions into typed values, check import targets, look up User and Tenant identifier
 * types, and set up or serialize node permissions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.CrashAPI;
using System.Diagnostics.CodeAnalysis;
using BridaNia.Model.Plugins;
using ServiceStudio.UserSettings;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.PluginAPI;
using BridaNia.Model.Concurrency;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model {

    public static partial class ModelExtensions {

        /// <summary>
        /// Lazy depth-first walk that starts from the given owner/collection pairs. Every object of
        /// one collection is yielded before any deeper collection is popped, and deeper collections
        /// are then taken last-pushed first. When the walk meets a placeholder argument widget, it
        /// also queues the collections of the web block that its parent sources, so content from
        /// that block is found as well.
        /// </summary>
        [DebuggerNonUserCode]
        private static IEnumerable<DesiredType> GetAllChildrenIncludingPlaceholdersArgumentsSourceBlockChildrenOfType<DesiredType>(IEnumerable<Pair<AbstractObject, CollectionMetadata>> rootCollectionsThatMayHaveChildrenOfType) where DesiredType : class {
            // The stack constructor pushes in enumeration order, so the roots are reversed to keep
            // the first root on top. For roots A, B, C, the stack receives C, B, A, and A is
            // popped first.
            var childrenCollectionMetadataToProcess = new Stack<Pair<AbstractObject, CollectionMetadata>>(rootCollectionsThatMayHaveChildrenOfType.Reverse());
            var sourceWebBlocksHandled = new HashSet<ObjectKey>();
            while (!childrenCollectionMetadataToProcess.IsEmpty()) {
                var collectionMetadataSourcePair = childrenCollectionMetadataToProcess.Pop();

                // This reads the collection with GetCollection, whereas GetAllLoadedChildrenOfType
                // uses GetCollectionIfLoaded.
                var childCollection = collectionMetadataSourcePair.Second.GetCollection(collectionMetadataSourcePair.First);

                foreach (var childObj in childCollection.AsAbstractObjectEnumerable) {
                    var objAsDesiredType = childObj as DesiredType;
                    if (objAsDesiredType != null) {
                        yield return objAsDesiredType;
                    }
                    // These collections are pushed while the siblings are still being iterated. As
                    // a result, the collections of the last child in this collection are explored
                    // first.
                    foreach (var collectionMetadata in childObj.GetCollectionsThatMayHaveChildrenOfType<DesiredType>()) {
                        childrenCollectionMetadataToProcess.Push(Pair.Create(childObj, collectionMetadata));
                    }
                    if(childObj is IPlaceholderArgumentWidget) {
                        // The source web block is taken from the widget's parent, not from the
                        // widget itself.
                        var sourceWebBlock = childObj.GetParent().GetSourceWebBlock();

                        // It could happen that there are multiple instances of the PlaceholderArgumentWidget being processed
                        // But we don't want to handle the same web block twice as it may lead to an exponential blowup
                        var sourceWebBlockKey = sourceWebBlock.Key;
                        // The handled set lives only for one enumeration of the result. A later
                        // enumeration visits the same blocks again.
                        if (sourceWebBlocksHandled.Contains(sourceWebBlockKey)) {
                            continue;
                        }
                        sourceWebBlocksHandled.Add(sourceWebBlockKey);
                        foreach (var collectionMetadata in sourceWebBlock.GetCollectionsThatMayHaveChildrenOfType<DesiredType>()) {
                            childrenCollectionMetadataToProcess.Push(Pair.Create(sourceWebBlock, collectionMetadata));
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Obtains all children of a given type, including children of children and so on
        /// Only iterates over the loaded collections
        /// </summary>
        [DebuggerNonUserCode]
        public static IEnumerable<DesiredType> GetAllLoadedChildrenOfType<DesiredType>(this AbstractObject obj)
            where DesiredType : class {
            // Unlike the placeholder-aware walk, the starting collections are not reversed. The
            // object's last collection is therefore popped first.
            var childCollectionMetadatas =
                new Stack<Pair<AbstractObject, CollectionMetadata>>(
                    obj.GetCollectionsThatMayHaveChildrenOfType<DesiredType>()
                    .Select(collectionMetadata => Pair.Create(obj, collectionMetadata)));
            while (!childCollectionMetadatas.IsEmpty()) {
                var collectionMetadata = childCollectionMetadatas.Pop();

                var childCollection = collectionMetadata.Second.GetCollectionIfLoaded(collectionMetadata.First);
                
                foreach (var childObj in childCollection.AsAbstractObjectEnumerable) {
                    var objAsDesiredType = childObj as DesiredType;
                    if(objAsDesiredType != null) {
                        yield return objAsDesiredType;
                    }
                    foreach (var metadata in childObj.GetCollectionsThatMayHaveChildrenOfType<DesiredType>()) {
                        childCollectionMetadatas.Push(Pair.Create(childObj, metadata));
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the scope entry from the value of the object's default property.
        /// </summary>
        public static ScopeEntry GetScopeEntry(this AbstractObject target) {
            return target.GetScopeEntry(target.DefaultProperty);
        }

        public static ScopeEntry GetScopeEntry(this AbstractObject target, PropertyDescriptor defaultProp) {
            // Returns null when there is no property or its type is not an expression. Otherwise
            // the property value is cast to an expression and resolved.
            if (defaultProp == null || !defaultProp.PropertyType.IsExpression()) return null;
            return target.GetScopeEntry((AbstractExpression)defaultProp.GetValue(target));
        }

        /// <summary>
        /// Starts from the variable that the expression uses and climbs while the owner is null, a
        /// named record, an anonymous structure attribute or an attribute. The highest attribute
        /// entry passed on the way up is remembered. Example: Attr entry, then record entry, then
        /// composite widget entry. The loop stops at the widget and, because of the widget rule,
        /// returns the Attr entry instead.
        /// </summary>
        public static ScopeEntry GetScopeEntry(this AbstractObject target, AbstractExpression sourceExpr) {
            ScopeEntry entry = sourceExpr.TryGetSingleVariableScopeEntry();

            ScopeEntry aggregateAttrScopeEntry = null;
            while (entry != null && (
                   entry.OwnerObject == null
                || entry.OwnerObject is AbstractNamedRecord
                || entry.OwnerObject is AnonymousStructureAttribute
                || entry.OwnerObject is AbstractAttribute)) {
                if (entry.OwnerObject is AbstractAttribute) {
                    aggregateAttrScopeEntry = entry;
                }
                entry = entry.Parent;
            }
            // The remembered attribute entry replaces the stop point only when the climb ends at a
            // composite widget. In every other case the stop point itself is returned.
            if (entry != null && entry.OwnerObject is ICompositeWidget) {
                entry = aggregateAttrScopeEntry ?? entry;
            }
            // Used when no variable entry remains. The fallbacks are tried in order: a direct
            // attribute, then the first element of a get-entity compound call, then a user
            // function call. The first one found becomes an entry built for this expression; if
            // none is found the result is null.
            if (entry == null) {
                var attr = sourceExpr.TryGetAttribute();
                if (attr != null) {
                    entry = attr.AsScopeEntry(null, sourceExpr);
                } else {
                    var attrReference = sourceExpr.TryGetGetEntityCompoundCall();
                    if (attrReference != null) {
                        entry = attrReference.First.AsScopeEntry(null, sourceExpr);
                    } else {
                        var udfCall = sourceExpr.TryGetUDFCall();
                        if (udfCall != null) {
                            entry = udfCall.AsAbstractObject.AsScopeEntry(null, sourceExpr);
                        }
                    }
                }
            }
            return entry;
        }

        /// <summary>
        /// Returns the entry itself when its type is an entity reference that accepts the
        /// identifier type without a warning. For a record type it recurses into the children and
        /// flattens the results. A record holding two matching identifiers yields both child
        /// entries, and any other type yields nothing.
        /// </summary>
        public static IEnumerable<ScopeEntry> GetScopeEntriesReferring(this ScopeEntry entry, EntityIdentifierType entityIdType) {
            var entryTypeAsReferenceType = entry.Type as IEntityReferenceType;
            if (entryTypeAsReferenceType != null && entryTypeAsReferenceType.CanReceiveAssignmentFromWithoutWarning(entityIdType)) {
                return entry.ToEnumerable();
            } else if (entry.Type is AbstractRecord) {
                return entry.Children.SelectMany(childEntry => childEntry.GetScopeEntriesReferring(entityIdType));
            }
            return Enumerable.Empty<ScopeEntry>();
        }

        /// <summary>
        /// Depth-first search for the entry owned by attr. Because Select is lazy, FirstOrDefault
        /// stops at the first match, and the result is null if the subtree has none.
        /// </summary>
        public static ScopeEntry GetFirstScopeEntryReferring(this ScopeEntry entry, AbstractAttribute attr) {
            if (entry.OwnerObject == attr)
                return entry;

            return entry.Children.Select(c => c.GetFirstScopeEntryReferring(attr))
                .Where(e => e != null)
                .FirstOrDefault();
        }

        /// <summary>
        /// For a generic output parameter whose parent entry belongs to an execute action, the icon
        /// of that action's parent is used. In that case the entry must have a parent.
        /// </summary>
        public static Icon GetDataSourceIcon(this ScopeEntry scopeEntry) {
            var action = scopeEntry.OwnerObject is GenericOutputParameter ? scopeEntry.Parent.OwnerObject as AbstractExecuteAction : null;
            if (action != null) { // is an output of a query
                return action.GetParent().Icon;
            }
            return scopeEntry.Icon;
        }

        /// <summary>
        /// A null entry gives the empty icon. An owner with a non-null "Image" property keeps its
        /// own icon. Every other entry takes the icon of its top ancestor below the root.
        /// </summary>
        public static Icon GetScopeEntryAncestorIcon(this ScopeEntry scopeEntry) {

            if (scopeEntry == null) {
                return Icon.Empty;
            }

            // If the scope entry has a icon, return it
            var ancestorHasIconProperty = scopeEntry.OwnerObject?.GetPropertyByName("Image");
            if (ancestorHasIconProperty != null && ancestorHasIconProperty.GetValue(scopeEntry.OwnerObject) != null) {
                return scopeEntry.Icon;
            }

            return scopeEntry.GetScopeEntryAncestor().Icon;
        }

        /// <summary>
        /// Climbs until the parent is missing or is the ScopeEntryRoot. For root, Local, Rec, Attr,
        /// starting at Attr returns Local. An entry directly under the root returns itself.
        /// </summary>
        public static ScopeEntry GetScopeEntryAncestor(this ScopeEntry scopeEntry) {
            // get the top level parent, since that's the one with the icon
            var ancestor = scopeEntry;

            while (ancestor.Parent != null && !(ancestor.Parent is ScopeEntryRoot)) {
                ancestor = ancestor.Parent;
            }
            return ancestor;
        }

        /// <summary>
        /// Collects ancestors from nearest to farthest, excluding the entry itself and the entry
        /// that has no parent. For root, Local, Rec, Attr, the result is [Rec, Local]. The entry
        /// passed in is expected to have a parent.
        /// </summary>
        public static IEnumerable<ScopeEntry> GetScopeEntryAncestors(this ScopeEntry entry) {
            var ancestors = new List<ScopeEntry>();
            // Descendants of the ScopeEntryRoot are not part of the entry locations
            // and should not be added to the list of ancestors
            for (var cur = entry.Parent; cur.Parent != null; cur = cur.Parent) {
                ancestors.Add(cur);
            }
            return ancestors;
        }

        /// <summary>
        /// The sync flag starts false for queries and true for everything else. The data set check
        /// runs afterwards, so it overrides that value for data sets when aggregates do not open in
        /// a popup window.
        /// </summary>
        public static AbstractObject GetDataSourceTarget(this ScopeEntry scopeEntry, bool showAggregatesInPopupWindow, out bool syncWithOtherPresenters) {
            if (scopeEntry == null || scopeEntry.OwnerObject == null) {
                syncWithOtherPresenters = false;
                return null;
            }
            syncWithOtherPresenters = !(scopeEntry.OwnerObject is AbstractQuery);
            if (!showAggregatesInPopupWindow && scopeEntry.OwnerObject is AbstractDataSet) {
                // is an aggregate not shown in a popup window, so always sync with other presenters the target data source
                syncWithOtherPresenters = true;
            }
            // An output parameter of an execute action resolves to the action instead of the
            // parameter.
            var action = (scopeEntry.OwnerObject is GenericOutputParameter) ? scopeEntry.Parent.OwnerObject as AbstractExecuteAction : null;
            if (action != null) { // is an output of an action
                return action;
            }
            return scopeEntry.OwnerObject;
        }

        [DebuggerNonUserCode]
        public static Icon ToIcon(this string icon) {
            // An empty name maps to Icon.Empty instead of constructing an icon.
            if (icon.IsEmpty()) return Icon.Empty;
            return new Icon(icon, true);
        }

        /// <summary>
        /// Synchronously forces the full load of the given eSpace.
        /// </summary>
        public static void FullLoad(this ESpace eSpace, IBaseAggregatorPresenter aggregator = null) => ESpaceInstances.SynchronousForceFullLoad(eSpace, aggregator);

        public static void RecursiveInvalidateVerifyCache(this AbstractObject obj) {
            // Invalidates the verify cache on obj and on every descendant.
            obj.DoForSelfAndAllChildren(o => o.InvalidateSelfVerifyCache());
        }

        public static string SafeDisplayName(this global::ServiceStudio.Model.Interfaces.IObject obj) {
            // A null object yields an empty string instead of a display name.
            if (obj == null) {
                return string.Empty;
            }
            return obj.AsAbstractObject.DisplayName;
        }

        /// <summary>
        /// Folder targets accept any folder kind, and this check comes before the mobile rule. An
        /// "Entities" folder in a mobile eSpace rejects every other kind. The "Entities", "Local
        /// Storage" and "Database" folders test the kind against the eSpace entities collection
        /// instead of their own collections.
        /// </summary>
        public static bool AcceptsKind(this IImportTarget target, AbstractObjectKind childKind) {
            var targetCollections = target.Collections;

            if (target is IFolder targetFolder) {
                if (childKind is AbstractModelFolderKind) {
                    return true;
                }

                if (targetFolder.Name == "Entities") {
                    if (targetFolder.OwnerESpace.IsMobileEspace) {
                        return false;
                    }
                    targetCollections = ESpace.EntitiesCollectionMetadata.ToEnumerable();
                }
                else if (targetFolder.Name.IsOneOf("Local Storage", "Database")) {
                    targetCollections = ESpace.EntitiesCollectionMetadata.ToEnumerable();
                }
            }

            // With no collections, the kind is checked against the target object itself. Otherwise
            // it is enough for any one of the collections to accept it.
            return targetCollections.IsEmpty()
                ? childKind.IsAllowedIn(target.Object)
                : targetCollections.Any(collection => target.Object.AcceptsKindInCollection(collection.Index, childKind));
        }

        /// <summary>
        /// Climbs to the ancestor whose parent is the target object. The child counts only if such
        /// an ancestor exists and sits in one of the target's collections, or if the target lists
        /// no collections at all. If the root is reached first, the result is false.
        /// </summary>
        public static Boolean IsChildOf(this AbstractObject child, IImportTarget parent) {
            var ancestor = child;
            while (ancestor.GetParent() != null && ancestor.GetParent() != parent.Object) {
                ancestor = ancestor.GetParent();
            }

            return ancestor.GetParent() == parent.Object && (parent.Collections.IsEmpty() || parent.Collections.Contains(ancestor.CollectionMetadata));
        }

        /// <summary>
        /// A reference expression is read from its text through FromExpression. Any other
        /// expression must have a text literal as its root element, or the result is null.
        /// </summary>
        public static string AsTextLiteral(this AbstractExpression expr) {
            if (expr == null)
                return null;
            var refExpr = expr as ReferenceExpression;
            if (refExpr != null)
                return refExpr.Text.FromExpression(true);
            return expr.RootExpressionElement.AsTextLiteral();
        }

        public static string AsTextLiteral(this ExpressionElement expr) {
            var textLiteral = expr as TextLiteral;
            if (textLiteral != null)
                return textLiteral.Value;
            return null;
        }

        /// <summary>
        /// Reference expression text is trimmed before parsing. An expression such as "1 + 2" is
        /// not a literal, so it gives null.
        /// </summary>
        public static int? AsIntegerLiteral(this AbstractExpression expr) {
            if (expr == null)
                return null;
            var refExpr = expr as ReferenceExpression;
            if (refExpr != null)
                return refExpr.Text.Trim().AsIntegerLiteral();
            return expr.RootExpressionElement.AsIntegerLiteral();
        }

        public static int? AsIntegerLiteral(this ExpressionElement expr) {
            var integerLiteral = expr as IntegerLiteral;
            if (integerLiteral == null)
                return null;
            return integerLiteral.Value.AsIntegerLiteral();
        }

        /// <summary>
        /// NumberStyles.Integer allows surrounding whitespace and a leading sign only. "-12" gives
        /// -12, while "1,000", "1.5" and out-of-range values such as "2147483648" give null.
        /// </summary>
        private static int? AsIntegerLiteral(this string valueStr) {
            int value;
            if (Int32.TryParse(valueStr, NumberStyles.Integer, Constants.IntegerFormatProvider, out value))
                return value;
            return null;
        }

        public static long? AsLongLiteral(this AbstractExpression expr) {
            if (expr == null)
                return null;
            var refExpr = expr as ReferenceExpression;
            if (refExpr != null)
                return refExpr.Text.Trim().AsLongLiteral();
            return expr.RootExpressionElement.AsLongLiteral();
        }

        /// <summary>
        /// Only integer literal elements are accepted, so a value too large for AsIntegerLiteral
        /// can still be read here.
        /// </summary>
        public static long? AsLongLiteral(this ExpressionElement expr) {
            var integerLiteral = expr as IntegerLiteral;
            if (integerLiteral == null)
                return null;
            return integerLiteral.Value.AsLongLiteral();
        }

        /// <summary>
        /// "2147483648" parses here even though the int version returns null for it.
        /// </summary>
        private static long? AsLongLiteral(this string valueStr) {
            long value;
            if (Int64.TryParse(valueStr, NumberStyles.Integer, Constants.IntegerFormatProvider, out value))
                return value;
            return null;
        }

        public static decimal? AsDecimalLiteral(this AbstractExpression expr) {
            if (expr == null)
                return null;
            var refExpr = expr as ReferenceExpression;
            if (refExpr != null)
                return refExpr.Text.Trim().AsDecimalLiteral();
            return expr.RootExpressionElement.AsDecimalLiteral();
        }

        public static decimal? AsDecimalLiteral(this ExpressionElement expr) {
            // Only DecimalLiteral elements are accepted here, so an integer literal element gives
            // null.
            var integerLiteral = expr as DecimalLiteral;
            if (integerLiteral == null)
                return null;
            return integerLiteral.Value.AsDecimalLiteral();
        }

        /// <summary>
        /// NumberStyles.Float adds a decimal point and an exponent to sign and whitespace. The
        /// separator comes from DecimalFormatProvider, and thousands separators are rejected.
        /// </summary>
        private static decimal? AsDecimalLiteral(this string valueStr) {
            decimal value;
            if (Decimal.TryParse(valueStr, NumberStyles.Float, Constants.DecimalFormatProvider, out value))
                return value;
            return null;
        }

        public static bool? AsBooleanLiteral(this AbstractExpression expr) {
            if (expr == null)
                return null;
            var refExpr = expr as ReferenceExpression;
            if (refExpr != null)
                return refExpr.Text.Trim().AsBooleanLiteral();
            return expr.RootExpressionElement.AsBooleanLiteral();
        }

        public static bool? AsBooleanLiteral(this ExpressionElement expr) {
            var booleanLiteral = expr as BooleanLiteral;
            if (booleanLiteral == null)
                return null;
            return booleanLiteral.Value.AsBooleanLiteral();
        }

        /// <summary>
        /// Boolean.TryParse ignores case and surrounding whitespace. "TRUE" gives true, while "1"
        /// or "yes" give null.
        /// </summary>
        private static bool? AsBooleanLiteral(this string valueStr) {
            bool value;
            if (Boolean.TryParse(valueStr, out value))
                return value;
            return null;
        }

        public static string GetText(this ExpressionElement elem) {
            if (elem == null) return null;

            // The visitor takes the scope from the element's owner expression, so the element must
            // belong to an expression.
            var textVisitor = new GenerateTextVisitor(elem.OwnerExpression.Scope, false);
            elem.Accept(textVisitor);
            return textVisitor.Text.Trim();
        }

        /// <summary>
        /// A service center eSpace reads its own User entity. Any other eSpace takes the matching
        /// reference entity from its service center reference, and First throws if there is none.
        /// </summary>
        public static EntityIdentifierType GetUserIdentifierType(this ESpace eSpace) {
            if (eSpace.IsServiceCenter) {
                return eSpace.Entities[FixedKeys.User].IdentifierType;
            }
            return eSpace.ServiceCenterReference.ReferenceEntities.First(ent => ent.OriginalKey == FixedKeys.User).IdentifierType;
        }

        /// <summary>
        /// Unlike the User lookup, the reference is found by its key among all references.
        /// </summary>
        public static EntityIdentifierType GetTenantIdentifierType(this ESpace eSpace) {
            if (eSpace.IsServiceCenter) {
                return eSpace.Entities[FixedKeys.Tenant].IdentifierType;
            }
            return eSpace.References.First(reference => reference.ReferenceKey == Constants.ServiceCenterESpaceKey)
                .ReferenceEntities.First(ent => ent.OriginalKey == FixedKeys.Tenant).IdentifierType;
        }

        /// <summary>
        /// Returns null when the expression or its type is missing, or when the type is not a list.
        /// </summary>
        public static AbstractType GetRecordListElementType(this AbstractExpression recordListExpr) {
            if (recordListExpr != null && recordListExpr.Type != null) {
                var listType = recordListExpr.Type.Type as ListType;
                if (listType != null)
                    return listType.ElementType;
            }
            return null;
        }

        /// <summary>
        /// A new Permission for role is created only when no existing permission has that role. The
        /// created object is not kept here.
        /// </summary>
        public static void AddPermissionIfNeeded(this INodeWithPermissions node, AbstractRole role) {
            if (!node.Permissions.Any(perm => perm.Role == role)) {
                new Permission(node, role);
            }
        }

        /// <summary>
        /// Registered is always ensured. Anonymous is added only in debug mode while playback is
        /// not running. Otherwise only the first anonymous permission found is deleted.
        /// </summary>
        public static void SetAllDefaultPermissions(this INodeWithPermissions node) {
            // add registered and anonymous if in debug mode and not running tests
            node.AddPermissionIfNeeded(node.AsAbstractObject.OwnerESpace.SystemRoles[FixedKeys.Registered]);
            if (Runtime.Instance.DebugMode && !Runtime.Instance.Playbacker.IsRunning) {
                node.AddPermissionIfNeeded(node.AsAbstractObject.OwnerESpace.SystemRoles[FixedKeys.Anonymous]);
            }
            else {
                // if in production resource, remove anonymous
                var anonymousPerm = node.Permissions.FirstOrDefault(perm => perm.Role.IsAnonymous);
                if (anonymousPerm != null) {
                    anonymousPerm.Delete();
                }
            }
        }

        public static void SerializePermissions(this INodeWithPermissions node, IBinarySerializer writer) {
            // It is expected, both by Forge and Server to serialize only a subset of the Permissions.
            // * At least one Registered Permission for Actions and Blocks in Web and Mobile ESpaces.
            // * At least one Anonymous, one Authenticated and one Registered Permission for Structures in Web ESpaces.
            // * At least one Anonymous and one Registered Permission for Actions in MOBILE ESpaces.
            // Anonymous, Authenticated and Registered are the minimal roles, but others could be added if we create new System Role in the future.
            // Keep in mind that this code must also be considered when unchanged ESpaces are written to disk (assembling & publishing or backup).
            // Keep in mind that Debug=no and Debug=all is regarded when creating Anonymous role instead of flagging it as IsAnonymous during Read - Serialize mitigates the Write - Read loop.
            if (writer.ForGeneralHash) {
                // For the general hash, a single permission stands for the whole set: the first
                // anonymous one, or else the first registered one. A node with both Anonymous and
                // Registered therefore hashes only the Anonymous permission.
                var anonymousPerm = node.Permissions.FirstOrDefault(p => p.Role.IsAnonymous);
                if (anonymousPerm != null) {
                    writer.Write(anonymousPerm);
                    return;
                }
                var registeredPerm = node.Permissions.FirstOrDefault(p => p.Role.IsRegistered);
                if (registeredPerm != null) {
                    writer.Write(registeredPerm);
                    return;
                }
            }
            // Reached for ordinary writes, or for the hash when neither kind is present. In both
            // cases the full permission collection is written.
            writer.Write(node.Permissions);
        }
    }
}
