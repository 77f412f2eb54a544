/*
 * Holds serialized snapshots of trackable objects for undo and rebuilds them on demand. Add
 * serializes an object into a Data entry kept in a per-identifier list. While the outermost Add
 * runs, a set of already-serialized ids lets CheckIfShouldEmbedAndHandleChildrenSerialization
 * decide whether each referenced object is embedded or referenced by id. GetObjects deserializes
 * one chosen snapshot and collects every object registered during that pass in a dictionary. A
 * static table maps each type to an integer id and a compiled constructor taking an
 * IUndoDeserializer, used by CreateInstance.
 */
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Undo.ObjectLookups;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Undo.Serialization
{
    internal sealed class SerializedObjects : IDisposable
    {
        public delegate void ChildrenAddActionDelegate(ITrackableObject obj, bool isEmbedded);

        /// <summary>
        /// One identifier can gather several snapshots across Add calls; GetObjects picks one of
        /// them by index.
        /// </summary>
        private Dictionary<IObjectIdentifier, List<Data>> serializedObjects = new Dictionary<IObjectIdentifier, List<Data>>();
        /// <summary>
        /// Set only while an outermost Add runs. Nested Add calls reached through the children
        /// action reuse the same set.
        /// </summary>
        private HashSet<IObjectIdentifier> serializedIds;
        /// <summary>
        /// Set only while an outermost GetObjects runs, so objects registered by nested
        /// deserialization land in one dictionary.
        /// </summary>
        private Dictionary<IObjectIdentifier, ITrackableObject> deserializedObjects;

        /// <summary>
        /// Static and shared by all instances; a type's id is also its index in constructors.
        /// </summary>
        private static Dictionary<Type, int> typeIds = new Dictionary<Type, int>();
        private static List<Func<IUndoDeserializer, ITrackableObject>> constructors = new List<Func<IUndoDeserializer, ITrackableObject>>();

        public static int GetTypeId(Type type)
        {
            int typeId;
            if (!typeIds.TryGetValue(type, out typeId))
            {
                // The new id equals the count before insertion. Types get 0, 1, 2 in first-seen
                // order, matching the index where their constructor is appended.
                typeId = typeIds.Count;
                ConstructorInfo constructor = type.GetConstructor(new Type[] { typeof(IUndoDeserializer) });
                if (constructor == null)
                {
                    // Every type stored for undo needs a public constructor taking an
                    // IUndoDeserializer; without one, registering the type fails here.
                    throw new InvalidOperationException("The type " + type.FullName + " is missing a required constructor: " + type.Name + "(IUndoDeserializer reader)");
                }
                ParameterExpression param = Expression.Parameter(typeof(IUndoDeserializer), "reader");
                // Compiles reader => (ITrackableObject)new T(reader) once per type, so
                // CreateInstance calls a delegate instead of using reflection.
                constructors.Add(Expression.Lambda<Func<IUndoDeserializer, ITrackableObject>>(Expression.Convert(Expression.New(constructor, param), typeof(ITrackableObject)), param).Compile());
                // The type is recorded only after its constructor is appended. A type that throws
                // above gets no id, and the ids stay aligned with the list.
                typeIds[type] = typeId;
            }
            return typeId;
        }

        public void Add(ITrackableObject obj, ChildrenAddActionDelegate childrenAddAction)
        {
            bool createdDictionary = serializedIds == null;
            try
            {
                if (createdDictionary)
                {
                    serializedIds = new HashSet<IObjectIdentifier>();
                }
                // HashSet.Add returns false for an id already serialized in this pass, which stops
                // repeats and cycles between objects.
                if (serializedIds.Add(obj.Id))
                {
                    UndoManager.Log(() => "Starting to serialize object " + obj.Id);
                    List<Data> list;
                    if (!serializedObjects.TryGetValue(obj.Id, out list))
                    {
                        list = new List<Data>();
                        serializedObjects.Add(obj.Id, list);
                    }
                    // The Data constructor runs the object's own serialization. That can call back
                    // into this class and trigger nested Add calls.
                    list.Add(new Data(obj, this, childrenAddAction));
                    UndoManager.Log(() => "Finished serializing object " + obj.Id);
                }
            }
            finally
            {
                if (createdDictionary)
                {
                    // Cleared in finally even if serialization throws, so the next outermost call
                    // starts with an empty set.
                    serializedIds = null;
                }
            }
        }

        public bool CheckIfShouldEmbedAndHandleChildrenSerialization(ITrackableObject obj, ChildrenAddActionDelegate childrenAddAction)
        {
            // Only valid during an Add pass, since it reads the set that pass created.
            DebugExtensions.MustBeSet(serializedIds);

            bool embed;
            // An object already serialized in this pass is written as a reference by id.
            if (serializedIds.Contains(obj.Id))
            {
                embed = false;
            }
            else
            {
                var childObj = obj as AbstractObject;
                if (childObj != null)
                {
                    var parentObj = childObj.GetParent();
                    if (parentObj != null && serializedIds.Contains(parentObj.Id))
                    {
                        // A child whose parent is part of this pass is handed to the action with
                        // isEmbedded false, so it can get its own entry. An AbstractObject is
                        // never embedded.
                        childrenAddAction.Invoke(childObj, false);
                    }
                    embed = false;
                }
                else
                {
                    // Any other trackable object not yet seen is embedded inline and also passed
                    // to the action with isEmbedded true.
                    embed = true;
                }
            }
            if (embed)
            {
                childrenAddAction.Invoke(obj, true);
            }
            return embed;
        }

        public void Dispose()
        {
            foreach (var list in serializedObjects.Values)
            {
                list.Apply(data => data.Dispose());
            }
        }

        public IDictionary<IObjectIdentifier, ITrackableObject> GetObjects(IObjectIdentifier serializedRootObjId, IUndoAndRedoObjectLookup objectLookup)
        {
            bool createdDictionary = deserializedObjects == null;
            try
            {
                if (createdDictionary)
                {
                    deserializedObjects = new Dictionary<IObjectIdentifier, ITrackableObject>();
                }
                // A root already rebuilt in this pass is not deserialized again. An id with no
                // snapshots leaves the dictionary unchanged.
                if (!deserializedObjects.ContainsKey(serializedRootObjId))
                {
                    List<Data> list;
                    if (serializedObjects.TryGetValue(serializedRootObjId, out list))
                    {
                        int index = objectLookup.GetNextIndexForIdentifier(serializedRootObjId);
                        // A negative index counts from the end. With three snapshots, -1 gives 2,
                        // the newest; a non-negative index is used as is.
                        index = index < 0 ? list.Count + index : index;
                        // Deserializing can register further objects through
                        // RegisterDeserializedObject, so the result may hold more than the root.
                        deserializedObjects[serializedRootObjId] = list[index].Deserialize(this, objectLookup);
                    }
                }
                // The caller keeps this dictionary even though finally clears the field when this
                // is the outermost call.
                return deserializedObjects;
            }
            finally
            {
                if (createdDictionary)
                {
                    deserializedObjects = null;
                }
            }
        }

        public ITrackableObject CreateInstance(int typeId, IUndoDeserializer deserializer)
        {
            return constructors[typeId].Invoke(deserializer);
        }

        public void RegisterDeserializedObject(ITrackableObject obj)
        {
            DebugExtensions.MustBeSet(deserializedObjects);

            // A later registration with the same id replaces the earlier one.
            deserializedObjects[obj.Id] = obj;
        }
    }
}
