/*
 * Maps compound types, identified per producer key by kind and unique id, to type names in a
 * thread-safe dictionary. Names are read from a signature's compound types element, whose children
 * are named after the kind and carry uid and ctname attributes, and AddCompoundType writes that
 * same format. Lookups, removals and per-producer listing all work on the dictionary.
 */
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Signatures;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Oml.Signatures {
    [Serializable]
    public sealed class TypeMapper {

        private readonly ConcurrentDictionary<CompoundTypeInProducerId, string> compoundTypeNames = new ConcurrentDictionary<CompoundTypeInProducerId, string>();

        public interface ICompoundType {
            CompoundTypeKind Kind { get; }
            Guid UniqueId { get; }
            string TypeName { get; set; }
        }
        public struct CompoundTypeInfo {
            public CompoundTypeKind Kind;
            public Guid UniqueId;
            public string TypeName;
        }
        public TypeMapper() {
        }
        public static TypeMapper CreateFromSignature(ObjectKey signatureProducerKey, XElementReader compoundTypesReader) {
            TypeMapper result = new TypeMapper();
            result.ImportCompoundTypeNamesFromSignature(signatureProducerKey, compoundTypesReader);
            return result;
        }
        public void ImportCompoundTypeNamesFromSignature(ObjectKey signatureProducerKey, XElementReader compoundTypesReader) {
            if (compoundTypesReader == null) {
                return;
            }
            // Enum.Parse throws when a child's element name is not a CompoundTypeKind name.
            foreach (var type in compoundTypesReader.Elements()) {
                var kind = (CompoundTypeKind)Enum.Parse(typeof(CompoundTypeKind), type.Name.LocalName);
                var uniqueId = Base64.GuidFromBase64(type.GetAttribute("uid"));
                var typeName = type.GetAttribute("ctname");
                // Imported names replace any name already stored for the same key.
                Add(signatureProducerKey, kind, uniqueId, typeName);
            }
        }
        public static void AddCompoundType(XElement compoundTypesElement, ICompoundType type) {
            // Types without a name are not written, so they never come back on import.
            if (type.TypeName.IsEmpty()) {
                return;
            }
            var typeElement = new XElement(type.Kind.ToString());

            compoundTypesElement.Add(typeElement);

            typeElement.SetAttributeValue("uid", Base64.ToBase64(type.UniqueId));
            typeElement.SetAttributeValue("ctname", type.TypeName);
        }
        public string GetTypeName(ObjectKey producerKey, CompoundTypeKind kind, Guid uniqueId) {
            // Returns null when no name is stored for this producer, kind and id.
            return compoundTypeNames.GetValueOrDefault(new CompoundTypeInProducerId(producerKey, kind, uniqueId));
        }
        private void Add(ObjectKey producer, CompoundTypeKind kind, Guid uniqueId, string typeName) {
            var key = new CompoundTypeInProducerId(producer, kind, uniqueId);
            compoundTypeNames.AddOrUpdate(key, x => typeName, (x, s) => typeName);
        }
        public void Add(ObjectKey producerKey, ICompoundType type) {
            // TryAdd keeps an existing name, unlike the import path, which overwrites it.
            compoundTypeNames.TryAdd(new CompoundTypeInProducerId(producerKey, type.Kind, type.UniqueId), type.TypeName);
        }
        public void Remove(ObjectKey producerKey, CompoundTypeInfo typeInfo) {
            string _;
            // Only Kind and UniqueId of the info are used, and its TypeName is ignored.
            compoundTypeNames.TryRemove(new CompoundTypeInProducerId(producerKey, typeInfo.Kind, typeInfo.UniqueId), out _);
        }
        public IEnumerable<CompoundTypeInfo> GetCompoundTypesForProducer(ObjectKey producerKey) {
            // The query runs lazily on each enumeration. ConcurrentDictionary allows enumeration
            // while other threads write, so the results may or may not include concurrent changes.
            return compoundTypeNames.Where(kvp => kvp.Key.Producer == producerKey).Select(kvp => new CompoundTypeInfo {
                Kind = kvp.Key.Kind,
                UniqueId = kvp.Key.UniqueId,
                TypeName = kvp.Value
            });
        }
    }
}
