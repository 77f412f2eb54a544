/*
 * Base for the attributes of record types: it normalizes names through StringUtils.FixName and
 * lets each subclass decide which data types are allowed. It loads and saves the name and type as
 * XML attributes, writing the type's XIF type and record type.
 */
using System;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Extensions;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
    internal abstract class Attribute : ExtensionObject, IAttribute {
        private string name;
        private Type type;

        protected abstract Type ValidateType(IType type);
        public string Name { get => name; set => name = StringUtils.FixName(value); }
        /// <summary>
        /// Every assignment through this setter passes the subclass's ValidateType, which may
        /// throw.
        /// </summary>
        public IType DataType { get => type; set => type = ValidateType(value); }

        public Attribute(IExtensionObjectParent parent, string name, IKey key) : base(parent, name, key) {
            Name = name;
        }

        public Attribute(IExtensionObjectParent parent, XElement element, ModelAPI.V1.TypeResolver resolveType) : base(parent, element, resolveType) {}

        protected override void Load(XElement element, ModelAPI.V1.TypeResolver resolveType) {
            base.Load(element, resolveType);
            Name = element.GetAttribute("Name");
            // The resolver's callback writes the field directly, so a type read from XML does not
            // go through ValidateType.
            resolveType(element, v => type = v);
        }

        protected override void SaveAttributes(XElement elem) {
            base.SaveAttributes(elem);
            elem.CreateAttribute("Name", Name);
            elem.CreateAttribute("Type", type?.XifType);
            elem.CreateAttribute("RecordType", type?.XifRecordType);
        }
    }
}
