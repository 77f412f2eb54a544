/*
 * Adds a mandatory flag to an action parameter. The flag is read from an optional IsMandatory
 * attribute on load and is always written on save, after the base attributes.
 */
using BridaNia.Model.Extensions;
using BridaNia.RuntimeCommon;
using System;
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
    internal class InputParameter : Parameter, BridaNia.Model.Extensions.IInputParameter {

        public bool IsMandatory { get; set; }

        public InputParameter(Action parent, String name, IKey key) : base(parent, name, key) { }

        public InputParameter(Action parent, XElement element, TypeResolver resolveType) : base(parent, element, resolveType) { }

        protected override string TagName {
            get {
                return "InputParameter";
            }
        }

        /// <summary>
        /// Input parameters are filed under the action parameters index.
        /// </summary>
        public override ExtensionCollectionIndex CollectionIndex {
            get {
                return ExtensionCollectionIndex.ActionParameters;
            }
        }

        protected override void Load(XElement element, TypeResolver resolveType) {
            base.Load(element, resolveType);
            // A missing IsMandatory attribute leaves the flag at its default of false.
            element.GetAttribute("IsMandatory", v => IsMandatory = v);
        }

        protected override void SaveAttributes(XElement elem) {
            base.SaveAttributes(elem);
            elem.CreateAttribute("IsMandatory", IsMandatory);
        }

        public override string ToString() {
            return "InputParameter " + Name;
        }
    }
}
