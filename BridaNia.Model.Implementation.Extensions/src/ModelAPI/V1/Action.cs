/*
 * Represents an action, a child object of an extension that owns an ordered sequence of
 * parameters. An action is either created directly or rebuilt from XML. Load reads the name,
 * description, function flag and the parameters under a Variables element, and the save overrides
 * write them back as attributes and elements. New input and output parameters are created through
 * the action, so the parent extension checks their key and gives them its text type before they
 * are added.
 */
using BridaNia.Model.Extensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.FrameworkExtensions;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

using IVariable = BridaNia.Model.Extensions.IParameter;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
	internal class Action : ExtensionObject, IAction {
		#region Properties

		private readonly Sequence<IVariable, Parameter> parameters = new Sequence<IVariable, Parameter>();

        public new Extension Parent { get { return (Extension) base.Parent; } }

		private string name;
		public string Name {
			get { return name; }
			// Every assigned name, including one read from XML, is passed through
			// StringUtils.FixName before it is stored.
			set { name = StringUtils.FixName(value, false); }
		}

		public string Description {
			get;
			set;
		}

		public bool Function {
			get;
			set;
		}

		public byte[] Icon {
			get;
			set;
		}

		public ISequence<IVariable> Parameters {
			get {
				return parameters;
			}
		}

		#endregion

		#region Constructor
		public Action(Extension parent, string name, IKey key)
			: base(parent, name, key) {
			// The base constructor receives the raw name, while this assignment stores the fixed
			// form in the action's own field.
			Name = name;
		}

		public Action(Extension parent, XElement element, TypeResolver resolveType)
			: base(parent, element, resolveType) {
		}

		#endregion

		#region Persistance

		protected override string TagName {
			get { return "Action"; }
		}
		public override ExtensionCollectionIndex CollectionIndex {
			get { return ExtensionCollectionIndex.Actions; }
		}

        protected override void Load(XElement element, TypeResolver resolveType) {
			base.Load(element, resolveType);
			this.Name = element.GetAttribute("Name");
			this.Description = element.GetAttribute("Description");
			// The bool reader treats only the text "Yes" as true, so a missing IsFunction
			// attribute leaves Function false.
			element.GetAttribute("IsFunction", v => this.Function = v);
			element.LoadChildren(parameters, "Variables", e => Parameter.Create(this, e, resolveType));
		}

		protected override void SaveAttributes(XElement elem) {
			base.SaveAttributes(elem);

			elem.CreateAttribute("Name", Name);
			elem.CreateAttribute("Description", Description);
			elem.CreateAttribute("IsFunction", Function);
		}

		protected override void SaveElements(XElement elem) {
			base.SaveElements(elem);

            // Body and JavaBody are added as elements, and no content is given to them here.
            elem.AddElement("Body");
			elem.AddElement("JavaBody");

			elem.SaveChildren(parameters, "Variables");
		}

		/// <summary>
		/// Tells the base class which list holds a given child: the parameter sequence for
		/// Parameter children, otherwise whatever the base class returns.
		/// </summary>
		public override IList GetChildCollection(ExtensionObject child) {
			if (child is Parameter)
				return parameters;

			return base.GetChildCollection(child);
		}

		#endregion

		public BridaNia.Model.Extensions.IInputParameter CreateInputParameter(string name, BridaNia.Model.IKey key) {
			// The key is checked against the parent extension before the parameter is built, and
			// the new parameter then starts with the extension's text type.
			Parent.CheckNonRepeatedKey(key);
			var param = new InputParameter(this, name, key);
			param.DataType = Parent.TextType;
			parameters.Add(param);
			return param;
		}

		public BridaNia.Model.Extensions.IOutputParameter CreateOutputParameter(string name, BridaNia.Model.IKey key) {
			Parent.CheckNonRepeatedKey(key);
			var param = new OutputParameter(this, name, key);
			param.DataType = Parent.TextType;
			parameters.Add(param);
			return param;
		}

		public override string ToString() {
			return "Action " + this.Name;
		}

	}
}
