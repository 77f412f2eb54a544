/*
 * Turns dependency rule strings declared on an object definition into Dependency records that
 * carry generated C# source fragments. Parse splits a rule at its last dot. The left part selects
 * the objects the rule points at, and the right part names the property, collection or special
 * event watched on them. Parse then adds one Dependency to the Dependencies list of each such
 * referred object. Each constructor call builds an invalidation call from a list of objects, an
 * optional filter and an action, which GetInvalidateAction joins into one statement. For
 * compilation hash rules it also adds serialize code to the owner's extra-serialize lists and
 * registers types in ModelDefinition.TypesForESpaceElementSelector.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CodeGeneration {
    public class Dependency {

        private const string WrongFormatMsg = "Unsupported format for verify dependency '{0}' in object '{1}'. It should respect the format '(ObjectType|Parent|Sibling|ObjectPropertyName).(PropertyName|CollectionName|OfType(typename))'";
        /// <summary>
        /// Filled with the rule as {0} and the owner's full name as {1}; Parse uses it when a
        /// Sibling left part lacks either parenthesis.
        /// </summary>
        private const string WrongRightPartForSibling = "Unsupported format for verify dependency '{0}' in object '{1}'. The right part must respect the format 'OfType(typename)'";

        /// <summary>
        /// Kind of left part that Parse resolved; the constructor uses it to decide which
        /// invalidation list, filter and serialize code to build.
        /// </summary>
        private enum LeftPartType { This, Parent, Sibling, ObjectType, PropertyName, SharedPropertyName, CollectionName, VariableExpression }

        private readonly DependencyType type;
        private readonly LeftPartType leftPartType;
        /// <summary>
        /// Right part as given to Parse. The constructor reassigns its parameter of the same name
        /// for hash events, but this field keeps the original, and InvalidateMethod compares it
        /// with "CompilationInterface".
        /// </summary>
        private readonly string rightPart;
        /// <summary>
        /// Metadata name of the watched property or collection, passed from Parse; it is null for
        /// Referers and hash events.
        /// </summary>
        private readonly string metadata;

        //Variables for Verify invalidation: Used to generate the code "(invalidationList).Where(invalidationFilter).Apply(o => InvalidateSelfVerifyCache())"
        private readonly string invalidationList;
        private readonly string invalidationFilter;
        private readonly string invalidateAction;
        private readonly DependencyEvent eventType;
        /// <summary>
        /// Child property of the referer through which invalidation is routed; it is set only for
        /// 'Parent.X' rules that resolve to a singleton child collection.
        /// </summary>
        private readonly Child childToInvalidate;

        private string InvalidateMethod {
            get {
                var serializeBeforeParent = leftPartType == LeftPartType.Parent && rightPart == "CompilationInterface" ? ", /*recurseIntoParent*/false" : "";

                var method = "";
                switch (type) {
                    case DependencyType.Verify:
                        method = "InvalidateSelfVerifyCache()";
                        break;
                    case DependencyType.Compilation:
                        method = $"InvalidateHashes(HashType.Compilation | HashType.Debugger{serializeBeforeParent})";
                        break;
                    case DependencyType.CompilationInterface:
                        method = $"InvalidateHashes(HashType.CompilationInterface{serializeBeforeParent})";
                        break;
                    default:
                        throw new InvalidOperationException("Unknown type: " + type);
                }

                return method;
            }
        }

        public string Metadata => metadata;

        public DependencyEvent Event => eventType;

        /// <summary>
        /// Fills the invalidation strings for one referred object, choosing first by event type and
        /// then by left part type. The result is read back through GetInvalidateAction and the
        /// three public properties, and an unknown event or left part type throws
        /// InvalidOperationException.
        /// </summary>
        private Dependency( //Used for Verify & Compilation
            DependencyType type, //Verify or Compilation
            DependencyEvent eventType,
            ObjectDefinition owner,
            Property ownerProp,
            Child ownerChild,
            ObjectDefinition referredObj,
            LeftPartType leftPartType,
            string metadata,
            string rightPart,
            Child childToInvalidate
        ) {

            this.type = type;
            this.leftPartType = leftPartType;
            this.rightPart = rightPart;
            this.eventType = eventType;
            this.metadata = metadata;
            this.childToInvalidate = childToInvalidate;
            string extraSerializeCode = null;

            // objectOfInterest is the generated expression for the owner's property, and
            // fullReferedValue is the null-guarded read of the right part through it. Both stay
            // null unless Parse resolved a property.
            string objectOfInterest = null, fullReferedValue = null;
            if (ownerProp != null) {
                // A PropertyName left part is read by name, any other through its getter. For
                // example, shared property Foo with right part Name gives 'GetFoo()' and
                // '(GetFoo() == null ? null : GetFoo().Name)'.
                objectOfInterest = leftPartType == LeftPartType.PropertyName ? ownerProp.PropertyName : $"Get{ownerProp.PropertyName}()";
                fullReferedValue = StringUtils.F("({0} == null ? null : {0}.{1})", objectOfInterest, rightPart);
            }

            // For hash events the right part becomes a hash read, and a null property yields
            // Guid.Empty. Interface-typed properties are reached through AsAbstractObject. Only
            // the parameter changes here, not the field.
            if (eventType == DependencyEvent.CompilationInterfaceChanged) {
                rightPart = "GetHash(HashType.CompilationInterface).Value";
                if (objectOfInterest != null && ownerProp.IsInterface)
                    rightPart = $"AsAbstractObject.{rightPart}";
                fullReferedValue = StringUtils.F("({0} == null ? Guid.Empty : {0}.{1})", objectOfInterest, rightPart);
            }
            if (eventType == DependencyEvent.CompilationHashChanged) {
                rightPart = "GetHash(HashType.Compilation).Value";
                if (objectOfInterest != null && ownerProp.IsInterface)
                    rightPart = $"AsAbstractObject.{rightPart}";
                fullReferedValue = StringUtils.F("({0} == null ? Guid.Empty : {0}.{1})", objectOfInterest, rightPart);
            }

            // These three events share the left-part handling below; referer events use the later
            // branch.
            if (eventType == DependencyEvent.PropertyOrCollectionChanged || eventType == DependencyEvent.CompilationInterfaceChanged || eventType == DependencyEvent.CompilationHashChanged) {
                if (leftPartType == LeftPartType.This) {
                    // A rule on the owner itself needs only a bare call on the current object,
                    // with no list, filter or serialize code, so construction ends here.
                    invalidateAction = $"{InvalidateMethod};";
                    return;
                } else if (leftPartType == LeftPartType.PropertyName || leftPartType == LeftPartType.SharedPropertyName) {
                    // For a 'Parent.X' rule routed through a child, referers are searched by the
                    // owner's parent type, since Parse read the property there. Single throws
                    // unless there is exactly one parent.
                    var definerOfRefererAttribute = childToInvalidate == null ? owner : owner.AllParentsIncludingForSubclasses.Single();
                    invalidationList = StringUtils.F("ReferersOfType<{0}>()", definerOfRefererAttribute.FullName);
                    // The filter keeps only referers whose property points at this object. For
                    // example, owner T, property Foo and Verify give 'ReferersOfType<T>().Where(e
                    // => e.Foo == this).Apply(o => o.InvalidateSelfVerifyCache());'.
                    invalidationFilter = StringUtils.F("e.{0} == this", objectOfInterest);

                    if (childToInvalidate != null) {
                        invalidateAction = "o." + childToInvalidate.PropertyName + "." + InvalidateMethod;
                    } else {
                        invalidateAction = "o." + InvalidateMethod;
                    }

                    // Hash rules also write the referred value into the owner's hash input, so a
                    // change to that value changes the owner's hash.
                    if (type == DependencyType.Compilation || type == DependencyType.CompilationInterface)
                        extraSerializeCode = StringUtils.F("writer.Write({0});", fullReferedValue);

                } else if (leftPartType == LeftPartType.CollectionName) {
                    // currently there can't be a referes of a Child
                    invalidateAction = "GetParent()." + InvalidateMethod + ";";

                    if (type == DependencyType.Compilation || type == DependencyType.CompilationInterface)
                        extraSerializeCode = StringUtils.F("{0}.OrderBy(child => child.GetMergeId()).Apply(child => writer.Write(child.{1}));", ownerChild.CollectionName, rightPart);

                } else if (leftPartType == LeftPartType.Parent || leftPartType == LeftPartType.ObjectType) { //the parent collection defined in owner AND ObjectType collection defined in _owner_.
                    if (leftPartType == LeftPartType.Parent) {
                        // For Parent, the referred object is the parent, and invalidation goes to
                        // its direct children of the owner's type. Hash rules also write the
                        // parent's value into the owner's hash.
                        invalidationList = StringUtils.F("this.GetDirectChildrenOfType<{0}>()", owner.FullName);
                        if (type == DependencyType.Compilation || type == DependencyType.CompilationInterface)
                            extraSerializeCode = StringUtils.F("writer.Write(GetParent().{0});", rightPart);
                    } else {
                        //ObjectType. Objects might be stored in other ESpaces. We need to add 'OwnerESpace' as a boost for this collection's serialization.
                        //Applications have an ESpace = this
                        invalidationList = StringUtils.F("{0}.GetAllChildrenOfType<{1}>()", referredObj.IsESpace ? "this" : "OwnerESpace", owner.FullName);
                    }
                    invalidateAction = "o." + InvalidateMethod;

                    // Both Parent and ObjectType rules register the owner type here.
                    ModelDefinition.TypesForESpaceElementSelector.Add(owner.FullName);

                } else if (leftPartType == LeftPartType.Sibling) {
                    // For Sibling, the referred object invalidates the owner-typed children of its
                    // own parent. Hash rules write every sibling's value, ordered by merge id.
                    invalidationList = StringUtils.F("GetParent().GetDirectChildrenOfType<{0}>()", owner.FullName);
                    invalidateAction = "o." + InvalidateMethod;

                    if (type == DependencyType.Compilation || type == DependencyType.CompilationInterface)
                        extraSerializeCode = StringUtils.F("GetParent().GetDirectChildrenOfType<{0}>().OrderBy(o => o.GetMergeId()).Apply(o => writer.Write(o.{1}));", referredObj.FullName, rightPart);

                    // Sibling rules register both the owner type and the sibling type.
                    ModelDefinition.TypesForESpaceElementSelector.Add(owner.FullName);
                    ModelDefinition.TypesForESpaceElementSelector.Add(referredObj.FullName);
                } else {
                    throw new InvalidOperationException("Unknown leftPartType: " + leftPartType);
                }
            } else if (eventType == DependencyEvent.RefererAddedOrRemoved) {
                if (leftPartType == LeftPartType.This) {
                    // No early return is needed here, because extraSerializeCode is still null and
                    // the final block does nothing.
                    invalidateAction = $"{InvalidateMethod};";
                } else if (leftPartType == LeftPartType.VariableExpression) {
                    // A VariableExpression left part invalidates ParsedExpression referers whose
                    // parent is of the owner's type.
                    invalidationList = "ReferersOfType<ParsedExpression>()";
                    invalidationFilter = StringUtils.F("e.GetParent() is {0}", owner.FullName);
                    invalidateAction = "o." + InvalidateMethod;
                } else {
                    invalidationList = StringUtils.F("ReferersOfType<{0}>()", owner.FullName);
                    // For referer events on other left parts, the action invalidates what the
                    // dependency type requires.
                    invalidateAction = "o." + InvalidateMethod;
                }
            } else {
                throw new InvalidOperationException("Unkwnown event type: " + eventType);
            }

            // Serialize code goes to the owner's compilation list or interface hash list by
            // dependency type. The branches above set it only for those two types, so they never
            // reach the throw.
            if (extraSerializeCode != null) {
                if (type == DependencyType.Compilation) {
                    owner.CompilationHashExtraSerializeCode.Add(extraSerializeCode);
                } else if (type == DependencyType.CompilationInterface) {
                    owner.CompilationInterfaceHashExtraSerializeCode.Add(extraSerializeCode);
                } else {
                    throw new InvalidOperationException("extraSerializeCode cannot be set for event type " + eventType);
                }
            }
        }

        /// <summary>
        /// Joins the parts into one generated statement. With no list, the nulls concatenate as
        /// empty and the action stands alone, as in 'InvalidateSelfVerifyCache();'. With a list,
        /// the action is wrapped in Apply and the filter, if any, in Where.
        /// </summary>
        public string GetInvalidateAction() {
            return invalidationList
                + (invalidationFilter == null ? string.Empty : ".Where(e => " + invalidationFilter + ")")
                + (invalidationList == null ? invalidateAction : ".Apply(o => " + invalidateAction + ");");
        }

        /// <summary>
        /// These properties expose the parts separately. InvalidationList and InvalidationFilter
        /// are null when the rule targets the owner itself.
        /// </summary>
        public string InvalidationList {
            get {
                return invalidationList;
            }
        }

        public string InvalidationFilter {
            get {
                return invalidationFilter;
            }
        }

        public string InvalidationAction {
            get {
                return invalidateAction;
            }
        }

        //Given an objectType name, the referedObjs Queue used to temporarily store object definitions, or the rightPart in case we
        //need ALL objects under a given interface objectType, this method the specified objects found into the referedObjs queue.
        private static void EnqueueReferedObjects(
            string dependency, string objectType, string rightPart, 
            Queue<ObjectDefinition> referredObjs, Action<ObjectDefinition> enqueueAction
        ) {
            // A name that resolves to an object definition is enqueued as is. Otherwise it is
            // treated as an interface, and each implementing object that defines the right part as
            // a property or child is enqueued; when the right part is CompilationInterface, every
            // implementer is enqueued.
            var objDef = ModelDefinition.TryGetObject(objectType);

            // special case: objectType is a macro/class
            if (objDef != null) {
                enqueueAction(objDef);
            } else {
                ModelDefinition.Objects.Values
                    .Where(o => o.Implements(objectType) && (rightPart == "CompilationInterface" || o.GetDefinedProperty(rightPart) != null || o.GetDefinedChild(rightPart) != null))
                    .Apply(enqueueAction);
                // enqueueAction adds to referredObjs, so an empty queue here means no implementer
                // matched. The dependency argument is used only in this message.
                if (referredObjs.IsEmpty())
                    throw new InvalidOperationException("Invalid verify dependency rule '" + dependency + "' for object '" + objectType + "': cannot find objects implementing the '" + objectType + "' interface that define the '" + rightPart + "' property or collection");
            }
        }

        //Parses a given string that should follow the ObjectNameOrType(.PropertyName|.CollectionName) format
        public static void Parse(ObjectDefinition owner, DependencyType type, string dependency) {
            // An empty rule adds no dependency.
            if (StringUtils.IsEmpty(dependency))
                return;

            //Split the string
            var splitted = dependency.Split('.');
            // Splits at the last dot, so 'Parent.Foo.Name' gives left part 'Parent.Foo' and right
            // part 'Name'.
            var leftPart = splitted.Take(splitted.Length - 1).StrCat(".");
            var rightPart = splitted[splitted.Length - 1];

            LeftPartType? leftPartType = null;

            Property ownerProp = null;
            Child ownerChild = null;
            var referredObjs = new Queue<ObjectDefinition>();
            var possibleReferredObjs = new List<ObjectDefinition>();
            // Each candidate is recorded twice: the queue drives the loop below, and the list only
            // feeds the final error message.
            Action<ObjectDefinition> enqueue = obj => { referredObjs.Enqueue(obj); possibleReferredObjs.Add(obj); };
            Child childToInvalidate = null;

            // left part is this, "Sibling" or a type name

            if (leftPart == "this") { //this scenario is applicable to both dependencies on PropertyName and CollectionName events
                enqueue(owner);
                leftPartType = LeftPartType.This;
            } else if (leftPart == "Parent") { //applicable to dependencies on collection changed events
                // Parent targets every parent of the owner, and each one gets its own Dependency.
                owner.AllParentsIncludingForSubclasses.Apply(enqueue);
                leftPartType = LeftPartType.Parent;
            } else if (leftPart.StartsWith("Sibling")) { //applicable to dependencies on collection changed events
                leftPartType = LeftPartType.Sibling;
                var l = leftPart.IndexOf("(");
                var r = leftPart.IndexOf(")");
                if (l == -1 || r == -1) {
                    throw new InvalidOperationException(StringUtils.F(WrongRightPartForSibling, dependency, owner.FullName));
                }
                // The type name is the text between the parentheses: 'Sibling(Widget)' gives l = 7
                // and r = 14, so Substring(8, 6) is 'Widget'.
                var siblingTypeName = leftPart.Substring(l + 1, r - l - 1);
                enqueue(ModelDefinition.GetObject(siblingTypeName));
            } else { //at this point we could have any of the events, assuming an appropriate right part string ("CollectionName" doesn't make sense without a collection event)

                ownerChild = owner.GetChild(leftPart); //returns collection that corresponds to this collection Name, or null if leftPart is not this structure's child collection. leftPart doesn't have OfType(TypeName) information.

                // The element type of a child collection becomes the referred type, expanded to
                // its implementers if it names an interface.
                if (ownerChild != null) {
                    leftPartType = LeftPartType.CollectionName;
                    EnqueueReferedObjects(dependency, ownerChild.ElementTypeName, rightPart, referredObjs, enqueue);
                } else {
                    //get parent throught attribute first
                    ObjectDefinition parentObj;
                    string propertyName;
                    // 'Parent.X' is read on the parent only when a parent and a child collection
                    // of the owner's type are found and that child IsSingleton. Otherwise the
                    // whole left part, dot included, is looked up on the owner.
                    if (leftPart.StartsWith("Parent.")) {
                        propertyName = leftPart.Substring("Parent.".Length);
                        parentObj = owner.AllParentsIncludingForSubclasses.FirstIfSingleOrDefault();
                        childToInvalidate = parentObj == null ? null : parentObj.Children.FirstIfSingleOrDefault(child => child.ElementTypeName == owner.FullName);
                        if (childToInvalidate == null || !childToInvalidate.IsSingleton) {
                            //If we have an attribute associated that points is shared with the parent, don't do anything
                            childToInvalidate = null;
                            propertyName = leftPart;
                            parentObj = owner;
                        }
                    } else {
                        propertyName = leftPart;
                        parentObj = owner;
                    }

                    ownerProp = parentObj.GetProperty(propertyName); //Get the property Attribute, or null if the property doesn't exist

                    if (ownerProp != null) {
                        leftPartType = LeftPartType.PropertyName;
                    } else {
                        // A shared property is looked up on the owner under the full left part,
                        // not on the parent.
                        ownerProp = owner.GetSharedProperty(leftPart);
                        if (ownerProp != null) {
                            leftPartType = LeftPartType.SharedPropertyName;
                        }
                    }
                    
                    if (ownerProp != null && ownerProp.IsExpression) {
                        throw new InvalidOperationException("Expressions not supported in referer dependencies: " + dependency);
                    }

                    // An object reference property targets its referenced type, and that type name
                    // also serves as the rule text in EnqueueReferedObjects' error message.
                    if (ownerProp != null && ownerProp.IsObjectReference) {
                        EnqueueReferedObjects(ownerProp.ObjectReferenceType, ownerProp.ObjectReferenceType, rightPart, referredObjs, enqueue);
                    } else {
                        // Otherwise the left part may itself name an object type. If it does not,
                        // nothing is enqueued and the check below throws.
                        ObjectDefinition lObj = ModelDefinition.TryGetObject(leftPart); //leftPart was not a collection, check if it's an Object Type
                        if (lObj != null) {
                            leftPartType = LeftPartType.ObjectType;
                            enqueue(lObj);
                        }
                    }

                }
            }

            if (referredObjs.IsEmpty())
                throw new InvalidOperationException("Invalid verify dependency rule for object '" + owner.FullName + "': cannot find '" + dependency + "'");

            bool found = false;
            // The queue can grow while it drains, because shared properties and Name push the
            // referred object's direct descendants, which are then checked for the same right
            // part.
            while (!referredObjs.IsEmpty()) {
                ObjectDefinition referedObj = referredObjs.Dequeue();

                // From here on, dependency holds only the right part.
                dependency = rightPart;

                // These three right parts are events rather than members and need no lookup on the
                // referred object. leftPartType is set on every path that enqueues, so reading
                // Value succeeds.
                if (dependency == "Referers") {
                    referedObj.Dependencies.Add(new Dependency(type, DependencyEvent.RefererAddedOrRemoved, owner, ownerProp, ownerChild, referedObj, leftPartType.Value, null, rightPart, childToInvalidate));
                    found = true;
                    continue;
                } else if (dependency == "CompilationInterface") {
                    referedObj.Dependencies.Add(new Dependency(type, DependencyEvent.CompilationInterfaceChanged, owner, ownerProp, ownerChild, referedObj, leftPartType.Value, null, rightPart, childToInvalidate));
                    found = true;
                    continue;
                } else if (dependency == "CompilationHash") {
                    referedObj.Dependencies.Add(new Dependency(type, DependencyEvent.CompilationHashChanged, owner, ownerProp, ownerChild, referedObj, leftPartType.Value, null, rightPart, childToInvalidate));
                    found = true;
                    continue;
                }

                // this refererdObj may have an attribute or collection with that marked has those names
                Property prop = referedObj.GetProperty(dependency);
                string propertyMetadata = null;
                if (prop == null) {
                    prop = referedObj.GetSharedProperty(dependency);
                    if (prop != null || dependency == "Name") {
                        referedObj.DirectDescendants.Apply(enqueue); //Applications and Structures can have shared propeties and their metadata is in the descendants
                        continue;
                    }
                } else {
                    // Overridable properties report their metadata name with a Default suffix, so
                    // 'Foo' becomes 'FooDefault'.
                    propertyMetadata = prop.PropertyMetadata;
                    if(prop.IsOverridable)
                        propertyMetadata += "Default";
                }

                // A child with the same name replaces the property's metadata with the
                // collection's.
                Child child = referedObj.GetChild(dependency);
                if (child != null)
                    propertyMetadata = child.CollectionMetadata;

                // Objects that have neither are skipped without error; the rule fails only when no
                // candidate matches at all.
                if (prop != null || child != null) {
                    referedObj.Dependencies.Add(new Dependency(type, DependencyEvent.PropertyOrCollectionChanged, owner, ownerProp, ownerChild, referedObj, leftPartType.Value, propertyMetadata, rightPart, childToInvalidate));
                    found = true;
                    continue;
                }
            }
            // Distinct drops repeated candidates from the listed names.
            if (!found)
                throw new InvalidOperationException("Invalid verify dependency rule for object '" + owner.FullName + "': cannot find child or property '" + rightPart + "' in '" + leftPart + "' (candidate refered objects are " + possibleReferredObjs.Select(o => o.FullName).Distinct().StrCat(", ") + ")");
        }

    }

}
