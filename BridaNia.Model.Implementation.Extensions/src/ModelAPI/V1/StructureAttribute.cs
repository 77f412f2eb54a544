/*
 * Represents one field of a structure: its description, decimals, length, mandatory flag and
 * default value text. These are loaded from XML attributes and saved back to them. The data type
 * is set through the TypeResolver callback and checked by ValidateType against V1.Type.
 */
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Extensions;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {

		
	internal class StructureAttribute : Attribute, IStructureAttribute {

		private string defaultValue;

		public new Structure Parent {
			get { return (Structure)base.Parent; }
		}

		public string Description { get; set; }
		public int? Decimals { get; set; }
		public int? Length { get; set; }
		public bool IsMandatory { get; set; }

		public void SetDefaultValue(string value) {
			defaultValue = value;
		}

		protected override string TagName {
			get { return ExtensionTagNames.Attribute; }
		}

		public override ExtensionCollectionIndex CollectionIndex {
			// EntitiesAttributes and StructuresAttributes share the value 54 in
			// ExtensionCollectionIndex, so this returns the same index either name would give.
			get { return ExtensionCollectionIndex.EntitiesAttributes; }
		} 

		public StructureAttribute(Structure parent, string name, IKey key)
			: base(parent, name, key) {
		}

		public StructureAttribute(Structure parent, XElement element, TypeResolver resolveType) :
			base (parent, element, resolveType) 
		{
		}

		protected override Type ValidateType(IType type)
		{
			return this.ValidateType<V1.Type>(type, "Structure Attribute");
		}


		protected override void Load(XElement element, TypeResolver resolveType) {
			base.Load(element, resolveType);
			Description = element.GetAttribute(ExtensionAttributeNames.Description);
			// The default is read back from the attribute named Default, not from the expression
			// element written in SaveElements.
			defaultValue = element.GetAttribute(ExtensionExpressionNames.Default);
			resolveType(element, v => DataType = v);
			element.GetAttribute(ExtensionAttributeNames.Decimals, v => Decimals = v);
			element.GetAttribute(ExtensionAttributeNames.Length, v => Length = v);
			element.GetAttribute(ExtensionAttributeNames.IsMandatory, v => IsMandatory = v);
		}

		protected override void SaveAttributes(XElement elem) {
			base.SaveAttributes(elem);
			elem.CreateAttribute(ExtensionAttributeNames.Description, Description);
			// The default value is written here as an attribute and, when it is not empty, again
			// as an expression element.
			elem.CreateAttribute(ExtensionExpressionNames.Default, defaultValue);
			elem.CreateAttribute(ExtensionAttributeNames.Decimals, Decimals);
			elem.CreateAttribute(ExtensionAttributeNames.Length, Length);
			elem.CreateAttribute(ExtensionAttributeNames.IsMandatory,IsMandatory);
		}

		protected override void SaveElements(XElement elem) {
			base.SaveElements(elem);
			// An empty default produces no expression element, so DataType is used here only when
			// a default exists.
			if (!StringUtils.IsEmpty(defaultValue)) {
				elem.CreateExpression(ExtensionExpressionNames.Default, defaultValue, DataType);
			}
		}

		public override string ToString() {
			return "StructureAttribute " + Name;
		}

	}
}
