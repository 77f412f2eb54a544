/*
 * Profiler counters kept as a tree: a ProfilerPastData holds past days plus the current day, each
 * ProfilerData maps eSpace keys to EspaceProfilerData, and that maps element and entity keys to
 * running totals. Totals grow through IncreaseData calls, and the whole tree round-trips through
 * BinaryFormatter as bytes. Deserialization goes through a binder that resolves only the profiler
 * types, a few primitives, and List, Dictionary and KeyValuePair built from them, and throws
 * SerializationException for anything else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Reflection;

namespace BridaNia.RuntimeCommon {
    [Serializable]
    public class ProfilerPastData {
        public List<ProfilerData> pastDaysData;

        public ProfilerData currentDayData;

        static ProfilerPastData() {
            // .NET 9 and later refuse BinaryFormatter unless the application allows it; the
            // profiler data format needs it, and Deserialize only accepts the allow-listed types.
            AppContext.SetSwitch("System.Runtime.Serialization.EnableUnsafeBinaryFormatterSerialization", true);
        }

        public ProfilerPastData() {
            // Starts with room for 90 past days; the list still grows beyond that.
            pastDaysData = new List<ProfilerData>(90);
            currentDayData = new ProfilerData();
        }

        public static ProfilerPastData Deserialize(byte[] binary) {
            using (MemoryStream ms = new MemoryStream(binary)) {
                BinaryFormatter serializer = new BinaryFormatter();
                // The binder limits which types the stream may name; Serialize needs none because
                // it writes this object's own graph.
                serializer.Binder = new ProfilerDataBinder();
                ProfilerPastData serializedObj = (ProfilerPastData)serializer.Deserialize(ms);
                return serializedObj;
            }
        }

        public byte[] Serialize() {
            using (MemoryStream ms = new MemoryStream()) {
                BinaryFormatter serializer = new BinaryFormatter();
                serializer.Serialize(ms, this);

                return ms.ToArray();
            }
        }

        public void Clear() {
            // Replaces both members with new empty ones rather than emptying them, so references
            // taken earlier keep the old data.
            pastDaysData = new List<ProfilerData>(90);
            currentDayData = new ProfilerData();
        }

        public bool IsEmpty() {
            // Counts as empty only with no past days and no eSpace entries today; an eSpace entry
            // holding no data still makes it non-empty.
            return pastDaysData.IsEmpty() && currentDayData.espacesProfilerData.IsEmpty();
        }

        private sealed class ProfilerDataBinder : SerializationBinder {
            private static readonly HashSet<Type> allowedTypes = new HashSet<Type> {
                typeof(ProfilerPastData), typeof(ProfilerData), typeof(EspaceProfilerData),
                typeof(ElementProfilerData), typeof(EntityProfilerData),
                typeof(string), typeof(DateTime), typeof(int), typeof(long), typeof(bool),
                EqualityComparer<string>.Default.GetType(),
                // Dictionary<string, T> writes its default comparer under this name on .NET Core,
                // whatever the comparer's type at run time.
                Type.GetType("System.Collections.Generic.GenericEqualityComparer`1[[System.String]]", false)
            };

            private static readonly HashSet<Type> allowedGenericTypes = new HashSet<Type> {
                typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>)
            };

            public override Type BindToType(string assemblyName, string typeName) {
                // Resolves the type from the stream's names without throwing; an unknown type
                // yields null and is rejected like a disallowed one.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type)) {
                    throw new SerializationException("Unexpected type in profiler data: " + typeName);
                }
                return type;
            }

            private static bool IsAllowed(Type type) {
                // Arrays are judged by element type, so KeyValuePair<string, EntityProfilerData>[]
                // passes because the pair's definition and both arguments are allowed.
                if (type.IsArray) {
                    return IsAllowed(type.GetElementType());
                }
                if (allowedTypes.Contains(type)) {
                    return true;
                }
                // Generic types need a listed definition and allowed arguments at every level:
                // Dictionary<string, EspaceProfilerData> passes, while List<object> fails since
                // object is not listed.
                return type.IsGenericType
                    && allowedGenericTypes.Contains(type.GetGenericTypeDefinition())
                    && type.GetGenericArguments().All(IsAllowed);
            }
        }
    }

    [Serializable]
    public class ProfilerData {
        public DateTime date;

        public Dictionary<string, EspaceProfilerData> espacesProfilerData;

        public ProfilerData() {
            // The capacity of 10 is only a starting size.
            espacesProfilerData = new Dictionary<string, EspaceProfilerData>(10);
        }
    }

    [Serializable]
    public class EspaceProfilerData {
        public Dictionary<string, ElementProfilerData> elementsProfilerData;

        public Dictionary<string, EntityProfilerData> entitiesProfilerData;

        public EspaceProfilerData() {
            elementsProfilerData = new Dictionary<string, ElementProfilerData>(100);
            entitiesProfilerData = new Dictionary<string, EntityProfilerData>(20);
        }

        public bool HasData {
            get {
                // True when either map has at least one entry, whatever the counts inside.
                return !elementsProfilerData.IsEmpty() || !entitiesProfilerData.IsEmpty();
            }
        }

        public void Clear() {
            // Like ProfilerPastData.Clear, swaps in new maps instead of emptying the old ones.
            elementsProfilerData = new Dictionary<string, ElementProfilerData>(100);
            entitiesProfilerData = new Dictionary<string, EntityProfilerData>(20);
        }

        public void IncreaseData(string elementKey, ElementProfilerData elementProfilerData) {
            ElementProfilerData currentElementProfilerData;
            // Looks up without locking first; only a missing key takes the lock, and the lookup is
            // repeated inside it so two callers for the same key add one entry and Add never meets
            // a duplicate.
            if (!elementsProfilerData.TryGetValue(elementKey, out currentElementProfilerData)) {
                lock (elementsProfilerData) {
                    if (!elementsProfilerData.TryGetValue(elementKey, out currentElementProfilerData)) {
                        currentElementProfilerData = new ElementProfilerData();
                        elementsProfilerData.Add(elementKey, currentElementProfilerData);
                    }
                }
            }

            // Only the five counters of the incoming data are added; its usedEntitiesKeys and
            // isUpdate are not merged. Example: an entry at ExecutionCount 3 fed data with
            // ExecutionCount 2 ends at 5.
            currentElementProfilerData.IncreaseData(elementProfilerData.ExecutionCount, elementProfilerData.ElapsedMilliseconds,
                                             elementProfilerData.ErrorCount, elementProfilerData.IterationCount,
                                             elementProfilerData.CacheHitCount);
        }
    }

    [Serializable]
    public class ElementProfilerData {
        /// <summary>
        /// These totals change only through IncreaseData; the getters below expose them read-only.
        /// </summary>
        private long elapsedMilliseconds = 0;

        private int executionCount;

        private int errorCount;

        private int cacheHitCount;

        private int iterationCount;

        public List<string> usedEntitiesKeys;

        public bool isUpdate;

        public long ElapsedMilliseconds {
            get { return elapsedMilliseconds; }
        }

        public int ExecutionCount {
            get { return executionCount; }
        }

        public int ErrorCount {
            get { return errorCount; }
        }

        public int CacheHitCount {
            get { return cacheHitCount; }
        }

        public int IterationCount {
            get { return iterationCount; }
        }

        public ElementProfilerData() {
            executionCount = 0;
            usedEntitiesKeys = new List<string>();
        }

        /// <summary>
        /// Each argument is a delta added to its running total, so negative values subtract.
        /// </summary>
        public void IncreaseData(int executionCount, long elapsedMilliseconds, int errorCount, int iterationCount, int cacheHitCount) {
            this.executionCount += executionCount;
            this.elapsedMilliseconds += elapsedMilliseconds;
            this.errorCount += errorCount;
            this.iterationCount += iterationCount;
            this.cacheHitCount += cacheHitCount;
        }
    }

    [Serializable]
    public class EntityProfilerData {
        public int ReadsCount { get; private set; }

        public int UpdatesCount { get; private set; }

        /// <summary>
        /// Leaves both counts at zero.
        /// </summary>
        public EntityProfilerData() {
        }

        public EntityProfilerData(int readsCount, int updatesCount) {
            ReadsCount = readsCount;
            UpdatesCount = updatesCount;
        }

        public void IncreaseData(bool isUpdate, int value) {
            // The flag picks the counter: IncreaseData(true, 4) on reads 1 and updates 2 gives
            // updates 6 and leaves reads at 1.
            if (isUpdate) {
                UpdatesCount += value;
            }
            else {
                ReadsCount += value;
            }
        }
    }
}
