using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Framework;
using ServiceStudio.Telemetry;
using BridaNia.Model.Implementation;
using ServiceStudio.Expressions;
using ServiceStudio.WeakReferences;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model {
    public static partial class ModelExtensions {
        const double ViewToModelScale = 0.07;

        public static IDropTarget AsDropTarget(this BridaNia.Model.IObjectSignature obj) {
            return (IDropTarget)obj;
        }

        public static ICommandTarget AsCommandTarget(this BridaNia.Model.IObjectSignature obj) {
            return (ICommandTarget)obj;
        }

        internal static IEnumerable<IInputOrOutputParameter> ConcatOutputParameters<T, T2>(this IEnumerable<T> inputs, IEnumerable<T2> outputs) where T : IInputParameter where T2 : IInputOrOutputParameter
        {
            return inputs.Cast<IInputOrOutputParameter>().Concat(outputs.Cast<IInputOrOutputParameter>());
        }

        internal static IEnumerable<IInputOrOutputParameter> GetAllParameters(this IExecutableWebDestination executableWebDestination)
        {
            return executableWebDestination.Parameters.ConcatOutputParameters(executableWebDestination.OutputParameters);
        }

        public static T GetAncestorOfType<T>(this ServiceStudio.PluginAPI.Model.IModelObject obj) where T : ServiceStudio.PluginAPI.Model.IModelObject
        {
            // The search starts at the parent, so obj itself is never returned even when it is of
            // type T; default(T) means no such ancestor.
            for (BridaNia.Model.IObjectSignature docSig = ((BridaNia.Model.IObjectSignature)obj).Parent; docSig != null; docSig = docSig.Parent)
            {
                if (docSig is T)
                    return (T)docSig;
            }

            return default(T);
        }

        internal static void OnExecutableWebDestinationCollectionUpdate(this IExecutableWebDestination executableWebDestination, CollectionMetadata collection, UpdateReason reason)
        {
            bool isOutputParametersCollection = (collection == executableWebDestination.OutputParametersCollectionMetadata);
            AbstractObject obj = executableWebDestination.AsAbstractObject;

            // Only adding or removing output parameters clears the verify cache of built-in web
            // widget events that refer to this destination.
            if (isOutputParametersCollection &&
                (reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted))
            {

                obj.ReferersOfType<AbstractBuiltinWebWidgetEvent>().Apply(builtInEvent =>
                    builtInEvent.InvalidateSelfVerifyCache());
            }
        }
        
        #region AbstractObject extensions

        [DebuggerNonUserCode]
        public static void DoForSelfAndAllChildren(this AbstractObject obj, Action<AbstractObject> action) {
            action(obj);
            // Children are copied to an array first so the action may add or remove children
            // without breaking the enumeration.
            obj.DirectChildren.ToArray().Apply(child => DoForSelfAndAllChildren(child, action));
        }
        
        [DebuggerNonUserCode]
        public static void DoForSelfAndAllLoadedChildren(this AbstractObject obj, Action<AbstractObject> action) {
            action(obj);
            // Same as above but only over loaded children, so unloaded parts are not loaded by the
            // walk.
            obj.DirectLoadedChildren.ToArray().Apply(child => DoForSelfAndAllLoadedChildren(child, action));
        }

        [DebuggerNonUserCode]
        public static bool DoForSelfAndAllChildrenWhile(this AbstractObject obj, Func<AbstractObject, bool> action) {
            // A false result stops the whole walk at once, skipping later siblings and all deeper
            // levels.
            if (!action(obj))
                return false;
            foreach (var child in obj.DirectChildren.ToArray()) {
                if (!child.DoForSelfAndAllChildrenWhile(action))
                    return false;
            }
            return true;
        }

        [DebuggerNonUserCode]
        public static AbstractObject SelfOrFirstChildOrDefault(this AbstractObject obj, Func<AbstractObject, bool> predicate) {
            if (predicate(obj)) {
                return obj;
            }
            // Depth-first, pre-order search: the first match in the first child subtree wins over
            // later siblings.
            foreach (var child in obj.DirectChildren) {
                var found = child.SelfOrFirstChildOrDefault(predicate);
                if (found != null)
                    return found;
            }
            return null;
        }

        [DebuggerNonUserCode]
        public static void DoForSelfAndAllChildrenInOrder(this AbstractObject obj, Action<AbstractObject> action) {
            action(obj);
            // Children are visited in their sort order, which needs the objects to be comparable.
            obj.DirectChildren.OrderBy(o => o).ToArray().Apply(child => DoForSelfAndAllChildrenInOrder(child, action));
        }

        public static string DisplayNameWithKind(this IObject obj) {
            return obj.DisplayNameWithKind(obj.AsAbstractObject.AbstractObjectKind);
        }

        static string DisplayNameWithKind(this IObject obj, AbstractObjectKind kind) {
            // An eSpace is shown by its kind display name only, never by its own name.
            if (obj is ESpace)
                return obj.AsAbstractObject.AbstractObjectKind.GetDisplayName(obj.AsAbstractObject);
            // Named objects show as the quoted name and kind, for example 'Orders' Table; unnamed
            // objects fall back to their display name.
            if (!obj.AsAbstractObject.Name.IsEmpty())
                return string.Format("'{0}' {1}", obj.AsAbstractObject.Name, kind.GetDisplayName(obj.AsAbstractObject));
            return obj.AsAbstractObject.DisplayName;
        }

        /// <summary>
        /// Returns the object name or display name, in the format that is used by commands manager, with 60 characters max on the object name.
        /// </summary>
        public static string DisplayNameForCommand(this IObject obj) {
            var strDisplayName = DisplayNameForCommand(obj, obj.AsAbstractObject.AbstractObjectKind);
            // The length is measured after trimming, but the cut is on the untrimmed string; a
            // 70-character name becomes its first 60 characters plus "...".
            if (strDisplayName.Trim().Length > 60)
                strDisplayName = strDisplayName.Substring(0, 60) + "...";
            return strDisplayName;
        }

        /// <summary>
        /// Returns the object name or display name, in the format that is used by commands manager, with 60 characters max on the object name.
        /// </summary>
        /// <param name="kindOverride">Used for templates as there the object Kind is not correctly classified (the kind of the template widget is shown)</param>
        public static string DisplayNameForCommand(this IObject obj, AbstractObjectKind kindOverride) {
            // Underscores are doubled, so a name like "a_b" shows as "a__b" in the command text.
            return obj.DisplayNameWithKind(kindOverride).Replace("_", "__");
        }

        public static string KindDisplayName(this IObject obj) {
            return obj.AsAbstractObject.AbstractObjectKind.GetDisplayName(obj.AsAbstractObject);
        }

        internal static string GetTraceMessage(this AbstractObject obj, BridaNia.Model.Implementation.CollectionIndex collectionIndex)
        {
            // For an eSpace only the collection index is traced; other objects are prefixed by tag
            // name and serialized compound key.
            if (obj is ESpace)
                return collectionIndex.ToString();

            return obj.AbstractObjectKind.TagName + ":" + obj.Id.CompoundKey.SerializeToString() + "/" + collectionIndex.ToString();
        }

        public static void ReplaceAllReferencesForTypeUnification(this AbstractType obj, AbstractType toObject, bool forImport) {
            // Unification needs both types to have the same runtime class, because the expression
            // swap casts both sides alike.
            obj.GetType().MustBe(toObject.GetType());
            ReplaceAllReferences(obj, toObject, forImport, true);
        }

        /// <summary>
        /// Replaces all references of this object with references to the specified object.
        /// This must be used with utmost care. If you have pending references to this object (like REs still not parsed or property setters still  
        /// held by the parser, etc you must make sure they persist first or else unpredictable things may happen.
        /// </summary>
        public static void ReplaceAllReferences(this AbstractObject obj, AbstractObject toObject)
        {
            ReplaceAllReferences(obj, toObject, false, false);
        }

        /// <summary>
        /// Replaces all references of this object with references to the specified object.
        /// This must be used with utmost care. If you have pending references to this object (like REs still not parsed or property setters still held by the parser, etc you must make sure they persist first or else unpredictable things may happen.
        /// </summary>
        public static void ReplaceAllReferences(this AbstractObject obj, AbstractObject toObject, bool forImport) {
            ReplaceAllReferences(obj, toObject, forImport, false);
        }

        /// <summary>
        /// Replaces all references of this object with references to the specified object.
        /// This must be used with utmost care. If you have pending references to this object (like REs still not parsed or property setters still held by the parser, etc you must make sure they persist first or else unpredictable things may happen.
        /// </summary>
        public static void ReplaceAllReferences(this AbstractObject obj, AbstractObject toObject, bool forImport, bool forTypeUnification) {
            // Both objects must belong to the same eSpace; a null toObject skips this check and
            // each reference is replaced with null.
            if (toObject != null)
                toObject.OwnerESpace.MustBe(obj.OwnerESpace);
            // Each pass handles one referer and must remove it from obj's referers; the loop ends
            // only when obj has none left, so a referer that keeps its reference stops the loop
            // through the MustBeFalse check below rather than spinning forever.
            while (obj.HasReferers) {
                IReferer referer = (IReferer)obj.Referers.First();
                if (toObject != null) {
                    // When a target is given, referers that do not already point at toObject are
                    // handled first; the first referer is the fallback when every referer already
                    // refers to toObject.
                    referer = (IReferer)obj.Referers.FirstOrDefault(r => !r.ReferedObjects.Contains(toObject)) ?? referer;
                }
                // A referer listed by obj that no longer refers to obj means the referer list is
                // outdated, so that referer is removed from it and any failure is only logged,
                // letting the replace below still run for this referer.
                if (!referer.ReferedObjects.Contains(obj)) {
                    Safe.Action(() => obj.RemoveReferer(referer))
                    .OnError(_ => {
                        TelemetryManager.LogDebug("Model", "ReferenceToObjectNotContained", 
                            $"Object: {obj.AbstractObjectKind.TagName}:{obj.Id?.ToString()}");
                    })
                    .ExecuteWithSilentErrorHandling("ReplaceAllReferences - Outdated referers", ExceptionType.ModelProblem);
                }

                ReplaceReferences(obj, toObject, forImport, forTypeUnification, referer);

                // Just in case a reference persists on the old object, retry X times
                int num = 0;
                while (referer.ReferedObjects.Contains(obj) && num++ < 3) {
                    Safe.Action(() => referer.ReplaceReferences(obj, toObject))
                        .OnError(e=> {
                            TelemetryManager.LogDebug("Model", "ReplaceReferenceAfterFirstFailure", 
                                $"Object: {obj.AbstractObjectKind.TagName}:{obj.Id?.ToString()} - Referer: {((IObject)referer).AsAbstractObject.AbstractObjectKind.TagName}:{((IObjectWithIdentifier)referer).Id?.ToString()} - Reason: {e.Message}");
                        })
                    .ExecuteWithSilentErrorHandling("ReplaceAllReferences - Reference persisted after operation", ExceptionType.ModelProblem);
                }

                // After the retries the reference must be gone; if it persists this check fails
                // and the whole replace stops.
                referer.ReferedObjects.Contains(obj)
                    .MustBeFalse($"The object {obj.Id} keeps being refered by referer object {((IObjectWithIdentifier)referer).Id} after replace references, even after 3 retries.");
            }
        }

        private static void ReplaceReferences(AbstractObject obj, AbstractObject toObject, bool forImport, bool forTypeUnification, IReferer referer) {
            // For type unification, parsed expressions swap the reference without rebinding; an
            // anonymous structure attribute is swapped as an attribute, anything else as a type,
            // so obj and toObject must share that kind.
            if (forTypeUnification && referer is ParsedExpression) {
                if (obj is AnonymousStructureAttribute)
                    ((ParsedExpression)referer).ReplaceReferencesWithoutRebind((AbstractAttribute)obj, (AbstractAttribute)(AnonymousStructureAttribute)toObject);
                else
                    ((ParsedExpression)referer).ReplaceReferencesWithoutRebind((AbstractType)obj, (AbstractType)toObject);
            }
            else if (forImport) {
                ((IObject)referer).AsAbstractObject.ExecuteDuringLoadOrImport(() => referer.ReplaceReferences(obj, toObject));
            }
            else {
                referer.ReplaceReferences(obj, toObject);
            }
        }

        [DebuggerNonUserCode]
        public static bool IsInside<AncestorType>(this AbstractObject obj)
            where AncestorType : ServiceStudio.Model.Interfaces.IObject
        {
            AncestorType _;
            return obj.IsInside(out _);
        }

        /// <summary>
        /// Like IsInside&lt;AncestorType&gt;(), and hands back the innermost ancestor of that type (default when there is none).
        /// </summary>
        [DebuggerNonUserCode]
        public static bool IsInside<AncestorType>(this AbstractObject obj, out AncestorType ancestor)
            where AncestorType : ServiceStudio.Model.Interfaces.IObject
        {
            var parent = obj.GetParent();

            while (parent != null)
            {
                if (parent is AncestorType typedParent)
                {
                    ancestor = typedParent;
                    return true;
                }

                parent = parent.GetParent();
            }

            ancestor = default;
            return false;
        }

        [DebuggerNonUserCode]
        public static bool IsInside(this AbstractObject obj, Predicate<AbstractObject> pred)
        {
            var parent = obj.GetParent();

            while (parent != null)
            {
                if (pred(parent))
                    return true;

                parent = parent.GetParent();
            }

            return false;
        }

        [DebuggerNonUserCode]
        public static bool IsOrIsInside<AncestorType>(this AbstractObject obj) where AncestorType : IObject {
            return (obj is AncestorType) || obj.IsInside<AncestorType>();
        }

        /// <summary>
        /// Checks if the current object or the given ancestor type is 
        /// inside any object that behaves as the type parameter type.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool IsInsideObjThatBehavesAs<AncestorType>(this AbstractObject obj) {
            var parent = obj.GetParent();

            if (parent == null)
                return false;
            
            if (parent.BehavesAs<AncestorType>())
                return true;

            return parent.IsInsideObjThatBehavesAs<AncestorType>();
        }
        
        /// <summary>
        /// Checks if the current object or the given ancestor type is 
        /// inside any object that behaves as the type parameter type.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool IsOrIsInsideObjThatBehavesAs<AncestorType>(this AbstractObject obj) {
            // A null object is never inside anything, so it returns false.
            return obj != null && (obj.BehavesAs<AncestorType>() || obj.IsInsideObjThatBehavesAs<AncestorType>());
        }

        public static bool IsOrIsInside(this AbstractObject obj, AbstractObject predObj)
        {
            return obj.IsOrIsInside(o => o == predObj);
        }

        [DebuggerNonUserCode]
        public static bool IsOrIsInside(this AbstractObject obj, Predicate<AbstractObject> pred) {
            return pred(obj) || IsInside(obj, pred);
        }

        [DebuggerNonUserCode]
        public static bool IsOrIsInsideObjectWithDescriptor<AncestorType>(this AbstractObject obj) where AncestorType : ServiceStudio.PluginAPI.Descriptors.ICustomObjectDescriptor {
            ServiceStudio.Model.Interfaces.ICustomObject customObject = obj as ServiceStudio.Model.Interfaces.ICustomObject;
            if (customObject != null && customObject.GetCustomObjectDescriptor() is AncestorType)
                return true;

            // Recursion climbs by parent until the root, where the parent is null and the result
            // is false.
            AbstractObject parent = ((PluginAPI.Model.IModelObject)obj.GetParent()).AsAbstractObject();
            return parent != null && parent.IsOrIsInsideObjectWithDescriptor<AncestorType>();
        }

        [DebuggerNonUserCode]
        public static bool IsInsideObjectWithDescriptor<AncestorType>(this AbstractObject obj)
            where AncestorType : ServiceStudio.PluginAPI.Descriptors.ICustomObjectDescriptor
        {
            ServiceStudio.Model.Interfaces.ICustomObject _;
            return obj.IsInsideObjectWithDescriptor<AncestorType>(out _);
        }

        [DebuggerNonUserCode]
        public static bool IsInsideObjectWithDescriptor<AncestorType>(this AbstractObject obj, out ServiceStudio.Model.Interfaces.ICustomObject ancestor) where AncestorType : ServiceStudio.PluginAPI.Descriptors.ICustomObjectDescriptor
        {
            var parent = obj.GetParent();

            if (parent == null)
            {
                ancestor = null;
                return false;
            }

            var customObject = parent as ServiceStudio.Model.Interfaces.ICustomObject;
            if (customObject != null && customObject.GetCustomObjectDescriptor() is AncestorType)
            {
                ancestor = customObject;
                return true;
            }
            return parent.IsInsideObjectWithDescriptor<AncestorType>(out ancestor);
        }

        /// <summary>
        /// Iterates the hierarchy looking for the first parent of type AncestorType going up 
        /// from innermost to outermost. If the the object is not inside an object of type
        /// AncestorType or is hierarchy root, returns null
        /// </summary>
        [DebuggerNonUserCode]
        public static AncestorType FindParent<AncestorType>(this AbstractObject obj) where AncestorType : class, ServiceStudio.Model.Interfaces.IObject {
            return FindParent<AncestorType>(obj, false);
        }

        /// <summary>
        /// Iterates the hierarchy looking for the first parent of type AncestorType going up 
        /// from innermost to outermost. If the the object is not inside an object of type
        /// AncestorType or is hierarchy root, returns null
        /// </summary>
        [DebuggerNonUserCode]
        public static AncestorType FindParent<AncestorType>(this ServiceStudio.Model.Interfaces.IWidget obj, bool findInsidePlaceholders) where AncestorType : class, ServiceStudio.Model.Interfaces.IObject {
            return ((AbstractObject)obj).FindParent<AncestorType>(findInsidePlaceholders);
        }
        
        /// <summary>
        /// It is similar to the standard FindParent with the addition that 
        /// if we are searching for predicate of an abstract widget and we have 
        /// reached the CustomPlaceholder we will follow the refererer,
        /// i.e. this custom placeholder references some other widget that 
        /// will hold the AbstracctWidget
        /// </summary>
        [DebuggerNonUserCode]
        private static AncestorType FindParent<AncestorType>(this AbstractObject obj, bool findInsidePlaceholders)
            where AncestorType : class, ServiceStudio.Model.Interfaces.IObject
        {
            // for the opposite of this see IsPlaceHolderArgument AbstractObject extension
            if (findInsidePlaceholders) {
                // For placeholder arguments the search first continues from the placeholder
                // parameter, including that widget itself; only if that finds nothing does it
                // climb the normal parents.
                if (obj is IPlaceholderArgumentWidget aPlaceholderArgument) {
                    var placeholderWidget = aPlaceholderArgument.GetPlaceholderParameter();
                    if (placeholderWidget != null) {
                        var possibleAncestor = ((ServiceStudio.Model.Interfaces.IWidget)placeholderWidget).FindParentOrSelf<AncestorType>(findInsidePlaceholders: true);
                        if (possibleAncestor != null) {
                            return possibleAncestor;
                        }
                    }
                }
            }
            var parent = obj.GetParent();

            if (parent == null)
                return null;

            var typedParent = parent as AncestorType;
            if (typedParent != null)
                return typedParent;

            return parent.FindParent<AncestorType>(findInsidePlaceholders);
        }

        public static bool IsNewRuntimeObject(this IObject obj) {
            return obj.AsAbstractObject.OwnerESpace.IsNewRuntime;
        }

        public static bool IsTraditionalWeb(this IObject obj) {
            return obj.AsAbstractObject.OwnerESpace.IsWebEspace;
        }
        
        /// <summary>
        ///     Similar to "GetParent().FindParentWidgetThatBehavesAs<AncestorType>()",
        ///     for linking of abstract elements in placeholders, It's needed to skip
        ///     the custom placeholder and continue to seach the widgets that where binded
        ///     within this placeholder 
        /// </summary>
        /// <param name="skipCustomPlaceholders">Do not consider custom placeholder as valid parant widgets</param>
        [DebuggerNonUserCode]
        public static AbstractWidget FindParentWidgetThatBehavesAsDescriptor<WidgetDescriptor>(this AbstractWidget widget, bool skipCustomPlaceholders = false)
            where WidgetDescriptor : ICustomWidgetDescriptor {
            var parent = widget;

            while (true) {
                parent = (AbstractWidget) parent.FindParent<AbstractWidget>();
                    
                // Custom placeholders are skipped only when asked; continue moves on from the
                // placeholder to its own parent.
                if (parent is NRWebWidgets.CustomPlaceholderWidget) {
                    if (skipCustomPlaceholders) {
                        continue;
                    }
                }
                    
                // The null check comes after the placeholder test, which is fine because a null
                // parent is never a placeholder.
                if (parent == null)
                    return null;

                if (parent.BehavesAs<WidgetDescriptor>()) {
                    return parent;
                }
            }
        }

        /// <summary>
        ///     Similar to "GetParent().FindParentWidgetThatBehavesAs<AncestorType>()",
        ///     for linking of abstract elements in placeholders, It's needed to skip
        ///     the custom placeholder and continue to seach the widgets that where binded
        ///     within this placeholder 
        /// </summary>
        /// <param name="skipCustomPlaceholders">Do not consider custom placeholder as valid parant widgets</param>
        [DebuggerNonUserCode]
        public static AbstractWidget FindParentWidgetOrSelfThatBehavesAsDescriptor<WidgetDescriptor>(this AbstractWidget widget, bool skipCustomPlaceholders = false)
            where WidgetDescriptor : ICustomWidgetDescriptor {
            if (widget.BehavesAs<WidgetDescriptor>())
                return widget;
            
            return FindParentWidgetThatBehavesAsDescriptor<WidgetDescriptor>(widget, skipCustomPlaceholders);
        }

        /// <summary>
        ///     The object returned behaves as AncestorType, but might not be an instance of this type.
        /// </summary>
        [DebuggerNonUserCode]
        public static AbstractWidget FindParentWidgetThatBehavesAs<AncestorType>(this AbstractWidget widget, bool findInsidePlaceholders = true)
            where AncestorType : class, IObject {
            // The findInsidePlaceholders argument is not used here; the climb always uses the
            // plain FindParent.
            var parent = widget;

            while (true) {
                parent = (AbstractWidget) parent.FindParent<AbstractWidget>();

                if (parent == null)
                    return null;

                if (parent.BehavesAs<AncestorType>()) {
                    return parent;
                }
            }
        }
        
        /// <summary>
        /// Search in the hierarchy starting at this (i.e. the first parent is the parent of this)
        /// </summary>
        [DebuggerNonUserCode]
        public static AncestorType FindParent<AncestorType>(this AbstractObject obj, IObject until) where AncestorType : class, IObject {
            var parent = obj.GetParent();
            if (parent == null) {
                return null;
            }
            var typedParent = parent as AncestorType;
            if (typedParent != null) {
                return typedParent;
            }
            // The object being searched for is outside the hierarchy of 'until'
            if (parent == until) {
                return null;
            }

            return parent.FindParent<AncestorType>(until);
        }

        /// <summary>
        /// Search in the hierarchy starting at this (i.e. the first parent is the parent of this)
        /// </summary>
        [DebuggerNonUserCode]
        public static AncestorType FindParentOrSelf<AncestorType>(this AbstractObject obj) where AncestorType : class, IObject
        {
            if (obj is AncestorType)
                return (AncestorType)(object)obj;

            return obj.FindParent<AncestorType>();
        }

        /// <summary>
        /// Search in the hierarchy starting at this (i.e. the first parent is the parent of this)
        /// </summary>
        [DebuggerNonUserCode]
        public static AncestorType FindParentOrSelf<AncestorType>(this ServiceStudio.Model.Interfaces.IWidget obj, bool findInsidePlaceholders) where AncestorType : class, IObject
        {
            if (obj is AncestorType)
                return (AncestorType)obj;

            return obj.FindParent<AncestorType>(findInsidePlaceholders);
        }

        /// <summary>
        /// Search in the hierarchy starting at this (i.e. the first parent is the parent of this)
        /// </summary>
        [DebuggerNonUserCode]
        public static AncestorType FindParentOrSelf<AncestorType>(this AbstractObject obj, IObject until) where AncestorType : class, IObject
        {
            if (obj is AncestorType)
                return (AncestorType)(object)obj;

            return obj.FindParent<AncestorType>(until);
        }

        public static TypeKind SafeGetUnderlyingType(this AbstractType type) {
            if (type != null)
                return type.UnderlyingType;
            // A null type gives the default TypeKind instead of throwing.
            return default(TypeKind);
        }

        public static string GetTypeDisplayName(this ExpressionTypeReference type, bool isRequiredType) {
            // A missing type reads as "Any" when a type is required, otherwise as "None".
            if (type == null || type.Type == null) {
                if (!isRequiredType)
                    return "None";
                return "Any";
            }

            return type.Type.DisplayName;
        }

        public static string GetTypesDisplayNames(this RequiredTypes types, bool isRequiredType) {
            if (types == null) {
                return GetTypeDisplayName(null, isRequiredType);
            }
            return types.GetDisplayName();
        }

        public static SpecificType GetTypeAsSpecificType<SpecificType>(this ExpressionTypeReference expressionType) where SpecificType : class
        {
            if (expressionType == null)
                return null;
            else 
                return expressionType.Type as SpecificType;
        }

        /// <summary>
        /// Will return true if this object may have children of type <typeparamref name="Type"/> 
        /// within all of its collections.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool MayHaveChildrenOfType<Type>(this AbstractObject obj) {
            return obj.ChildCollections.Any(delegate(CollectionMetadata collection) {
                return obj.MayHaveChildrenOfTypeInCollection<Type>(collection);
            });
        }

        /// <summary>
        /// Will return true if this object may have children of type <typeparamref name="Type"/> 
        /// within the given collection. The collection name must match
        /// to the one in the XML file.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool MayHaveChildrenOfTypeInCollection<Type>(this AbstractObject obj, CollectionMetadata collection) {
            // Checks the collections that may hold the type at any depth, not only direct
            // children.
            return obj.GetCollectionsThatMayHaveChildrenOfType<Type>().Contains(collection);
        }

        /// <summary>
        /// Returns an enumeration of direct children that match the type specified.
        /// </summary>
        [DebuggerNonUserCode]
        public static IEnumerable<DesiredType> GetDirectChildrenOfType<DesiredType>(this AbstractObject obj) where DesiredType : class
        {
            return obj.GetCollectionsThatMayHaveChildrenOfTypeDirectly<DesiredType>()
                .SelectMany(delegate(CollectionMetadata collection) {
                    return collection.GetCollection(obj).OfType<DesiredType>();
                });
        }

        [DebuggerNonUserCode]
        public static IEnumerable<AbstractWidget> GetChildWidgets(this AbstractWidget parent) 
        { 
            return parent.GetDirectChildrenOfType<AbstractWidget>();
        }


        [DebuggerNonUserCode]
        public static IEnumerable<AbstractWidget> GetChildWidgets(this ITopLevelWidgetParent parent) 
        {
            return parent.AsAbstractObject.GetDirectChildrenOfType<AbstractWidget>();
        }
        
        [DebuggerNonUserCode]
        public static IEnumerable<DesiredType> GetAllChildrenOfType<DesiredType>(this AbstractObject obj) where DesiredType : class {
            return GetAllChildrenOfType<DesiredType>(
                obj.GetCollectionsThatMayHaveChildrenOfType<DesiredType>().Select(collectionMetadata =>
                    Pair.Create(obj, collectionMetadata)));
        }

        [DebuggerNonUserCode]
        public static IEnumerable<DesiredType> GetAllChildrenIncludingPlaceholdersArgumentsSourceBlockChildrenOfType<DesiredType>(this IWebBlock obj)
            where DesiredType : class 
        {
            var abstractObject = ((PluginAPI.Model.IModelObject) obj).AsAbstractObject();
            return GetAllChildrenIncludingPlaceholdersArgumentsSourceBlockChildrenOfType<DesiredType>(
                abstractObject.GetCollectionsThatMayHaveChildrenOfType<DesiredType>()
                    .Select(collectionMetadata =>
                        Pair.Create(abstractObject, collectionMetadata)));
        }
        
        [DebuggerNonUserCode]
        public static IEnumerable<DesiredType> GetAllChildrenOfType<DesiredType>(this AbstractObject obj, params CollectionMetadata[] inCollections) where DesiredType : class {
            return GetAllChildrenOfType<DesiredType>(
                inCollections.Select(inCollection =>
                    Pair.Create(obj, inCollection)));
        }
        
        [DebuggerNonUserCode]
        private static IEnumerable<DesiredType> GetAllChildrenOfType<DesiredType>(IEnumerable<Pair<AbstractObject, CollectionMetadata>> rootCollectionsThatMayHaveChildrenOfType) where DesiredType : class {
            var childCollectionMetadatas = new Stack<Pair<AbstractObject, CollectionMetadata>>
                (rootCollectionsThatMayHaveChildrenOfType.Reverse());
            while (!childCollectionMetadatas.IsEmpty()) {
                var childCollection = childCollectionMetadatas.Pop();
                var collection = childCollection.Second.GetCollection(childCollection.First);
                foreach (var childObj in collection.AsAbstractObjectEnumerable) {
                    var typedChildObj = childObj as DesiredType;
                    if (typedChildObj != null) {
                        yield return typedChildObj;
                    }
                    // Every child's candidate collections are pushed whether or not the child
                    // itself matches, since a non-matching object may still hold matching
                    // descendants.
                    foreach (var secondLevelCollection in childObj.GetCollectionsThatMayHaveChildrenOfType<DesiredType>()) {
                        childCollectionMetadatas.Push(Pair.Create(childObj, secondLevelCollection));
                    }
                }
            }
        }

        #endregion
    }
}
