/*
 * Models a structure record type in an extension. It holds an ordered sequence of
 * StructureAttribute children and reads them back from XML after the base record type's data. It
 * writes its own attributes and child elements after the base class has written its own. The
 * owning Extension checks that keys are unique and supplies the default text type for new
 * attributes. GetChildCollection lets an attribute find the list it belongs to.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Extensions;
using System.Collections;
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
	internal class Structure : NamedRecordType, IStructure {
		private readonly Sequence<IStructureAttribute, StructureAttribute> attributes = new Sequence<IStructureAttribute, StructureAttribute>();

		public ISequence<IStructureAttribute> Attributes {
			get { return attributes; }
		}

		IEnumerable<IAttribute> IRecordType.Attributes {
			get { return attributes; }
		}

		/// <summary>
		/// The object key, serialized with isDotNetString set to false, serves as the type
		/// identifier.
		/// </summary>
		public override string XifType {
			get { return ObjectKey.SerializeToString(isDotNetString: false); }
		}

		public override string XifRecordType {
			get { return null; }
		}

		public string FullTypeName { get; set; }
		public bool IsPlainStructure { get; set; }

		public Structure(Extension parent, string name, IKey key)
			: base(parent, name, key) {
		}

		public Structure(Extension parent, XElement element, TypeResolver resolveType)
			: base(parent, element, resolveType) {
		}

		protected override string TagName {
			get { return ExtensionTagNames.Structure; }
		}

		public override ExtensionCollectionIndex CollectionIndex {
			get { return ExtensionCollectionIndex.Structures; }
		}

		protected override void Load(XElement element, TypeResolver resolveType) {
			base.Load(element, resolveType);

			FullTypeName = element.GetAttribute(ExtensionAttributeNames.FullTypeName);
			element.GetAttribute(ExtensionAttributeNames.IsPlainStructure, v => IsPlainStructure = v);

			// Each child element becomes a StructureAttribute built with this structure as its
			// parent and the same type resolver.
			element.LoadChildren(attributes,
				e => new StructureAttribute(this, e, resolveType));
		}

		protected override void SaveAttributes(XElement elem) {
			base.SaveAttributes(elem);
			elem.CreateAttribute(ExtensionAttributeNames.FullTypeName, FullTypeName);
			elem.CreateAttribute(ExtensionAttributeNames.IsPlainStructure, IsPlainStructure);
		}

		protected override void SaveElements(XElement elem) {
			base.SaveElements(elem);
			elem.SaveChildren(attributes);
		}

		public override IList GetChildCollection(ExtensionObject child) {
			if (child is StructureAttribute) return attributes;
			return base.GetChildCollection(child);
		}

		public IStructureAttribute CreateAttribute(string name, IKey key) {
			// The key check runs before anything is created or added, so the sequence changes only
			// after the check returns.
			Parent.CheckNonRepeatedKey(key);
			var result = new StructureAttribute(this, name, key);
			result.DataType = Parent.TextType; //default value for the creation 
			attributes.Add(result);
			return result;
		}

		public override string ToString() {
			return "Structure " + Name;
		}
	}
}
