/*
 * Represents a column-like attribute of an Entity, limited to basic data types and carrying a
 * description, length, decimals, mandatory and ignored flags, and a default value. Load and
 * SaveAttributes map each of these to an XML attribute. A non-empty default is also written as a
 * typed Default expression element through ExpressionExtensions.
 */
using System;
using System.Xml.Linq;
using BridaNia.Model.Extensions;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
    internal class EntityAttribute: Attribute, IEntityAttribute {
        public new Entity Parent => (Entity)base.Parent;
        /// <summary>
        /// Hides the base property to expose the basic type; assignment still goes through the base
        /// setter and its validation.
        /// </summary>
        public new IBasicType DataType { get => (IBasicType)base.DataType; set => base.DataType = value; }
        public string Description { get; set; }
        public int? Decimals { get; set; }
        public int? Length { get; set; }
        public bool IsMandatory { get; set; }
        public bool IsIgnored { get; set; }

        private string defaultValue;

        /// <summary>
        /// The default is stored as raw text without checking and is only interpreted when it is
        /// saved as an expression.
        /// </summary>
        public void SetDefaultValue(string value) {
            defaultValue = value;
        }

        protected override string TagName => "Attribute";

        public override ExtensionCollectionIndex CollectionIndex => ExtensionCollectionIndex.EntitiesAttributes;

        public EntityAttribute(Entity parent, string name, IKey key) : base(parent, name, key) { }

        public EntityAttribute(Entity parent, XElement element, ModelAPI.V1.TypeResolver resolveType) : base(parent, element, resolveType) { }

        protected override Type ValidateType(IType type) {
            // Passes the check to a generic helper along with the label used in its message,
            // accepting only basic types.
            return ValidateType<IBasicType>(type, "Entity Attribute");
        }

        protected override void Load(XElement element, TypeResolver resolveType) {
            base.Load(element, resolveType);
            Description = element.GetAttribute("Description");
            defaultValue = element.GetAttribute("Default");
            element.GetAttribute("Decimals", v => Decimals = v);
            element.GetAttribute("Length", v => Length = v);
            element.GetAttribute("IsMandatory", v => IsMandatory = v);
            element.GetAttribute("IsIgnored", v => IsIgnored = v);
        }

        protected override void SaveAttributes(XElement elem) {
            base.SaveAttributes(elem);
            elem.CreateAttribute("Description", Description);
            elem.CreateAttribute("Default", defaultValue);
            elem.CreateAttribute("Decimals", Decimals);
            elem.CreateAttribute("Length", Length);
            elem.CreateAttribute("IsMandatory", IsMandatory);
            elem.CreateAttribute("IsIgnored", IsIgnored);
        }

        protected override void SaveElements(XElement elem) {
            base.SaveElements(elem);
            // A null or empty default produces no Expression element, although the Default
            // attribute is still written above.
            if (!StringUtils.IsEmpty(defaultValue)) {
                elem.CreateExpression("Default", defaultValue, DataType);
            }
        }

        public override string ToString() => $"EntityAttribute {Name}";
    }
}
