/*
 * Shared base for action parameters: it holds a name, a description, a data type and a raw default
 * value, and reads and writes them as XML. Create picks the concrete subclass from the element's
 * tag. Load and both save methods call the base class first and then handle this class's own
 * attributes. On load, the data type is filled in through a resolver callback rather than read
 * directly.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
	using Extensions = BridaNia.Model.Extensions;

	internal abstract class Parameter : ExtensionObject, BridaNia.Model.Extensions.IParameter {

		#region Keys
		public new Action Parent {
			get { return (Action)base.Parent; }
		}

		#endregion

		#region Content

		// property Name
		string name;
		public string Name {
			get { return name; }
			set { name = value.FixName(); }
		}

		// property Desription
		public string Description {
			get; set;
		}

		// property DataType
		private Type type;
		public Extensions.IType DataType {
			get { return type; }
			// Assigning through DataType runs ValidateType. Load writes the type field directly
			// inside its callback and does not go through this check.
			set { type = this.ValidateType<Type>(value, "Parameter"); }
		}

		// property Default Value
		private string defaultValue;
		/// <summary>
		/// There is no getter. The default is kept as an unparsed string and is only read back when
		/// saving.
		/// </summary>
		public void SetDefaultValue(string value) {
			defaultValue = value;
		}

		#endregion

		public Parameter(Action parent, string name, IKey key)
			: base(parent, name, key) {

			this.Name = name;
		}

		protected Parameter(Action parent, XElement element, TypeResolver resolveType)
			: base(parent, element, resolveType) {
		}

		#region Create

		/// <summary>
		/// Dispatches on the element's local name, so the XML namespace plays no part. Any tag
		/// other than the two parameter tags throws ArgumentException.
		/// </summary>
		public static Parameter Create(Action parent, XElement element, TypeResolver resolveType) {
			var tagName = element.Name.LocalName;
			switch(tagName) {
				case "InputParameter":
					return new InputParameter(parent, element, resolveType);
				case "OutputParameter":
					return new OutputParameter(parent, element, resolveType);
				default:
					throw new System.ArgumentException("Unknown parameter type: '" + tagName + "'");
			}
		}

		#endregion

		#region Load & Save

		protected override void Load(XElement element, TypeResolver resolveType) {
			base.Load(element, resolveType);

			this.Name = element.GetAttribute("Name");
			this.Description = element.GetAttribute("Description");
			this.defaultValue = element.GetAttribute("Default");

			// The resolver receives a setter instead of returning a value, so the field is
			// assigned whenever the resolver invokes it.
			resolveType(element, v => type = v);
		}

		protected override void SaveAttributes(XElement elem) {
			base.SaveAttributes(elem);

			elem.CreateAttribute("Name", this.Name);
			elem.CreateAttribute("Description", this.Description);
			// A parameter with no data type passes null here, and also for RecordType below.
			elem.CreateAttribute("Type", type?.XifType);
			elem.CreateAttribute("Default", this.defaultValue);
			elem.CreateAttribute("RecordType", type?.XifRecordType);
		}

		protected override void SaveElements(System.Xml.Linq.XElement elem) {
			base.SaveElements(elem);

			// A non-empty default is written twice: once as the Default attribute above, and once
			// here as a Default expression typed by DataType.
			if(defaultValue.IsEmpty() == false) {
				elem.CreateExpression("Default", defaultValue, this.DataType);
			}
		}

		#endregion
	}
}
