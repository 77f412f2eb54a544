/*
 * Holds one web method's display name, original and WSDL names, description, and its input and
 * output parameters keyed by string, all set once by the constructor because every setter is
 * private.
 */
using System.Collections.Generic;
using BridaNia.Model;

namespace ServiceStudio.WebReferences {
	internal class WebMethodInfo {

		public WebMethodInfo(string name, string originalName, string originalWSDLName, string description, Dictionary<string, MemberInfo> inputParameters, Dictionary<string, MemberInfo> outputParameters) {
			this.Name = name;
			this.OriginalName = originalName;
			this.OriginalWSDLName = originalWSDLName;
			// Both dictionaries are kept as passed, not copied, so later edits by the caller show
			// through these properties.
			this.InputParameters = inputParameters;
			this.OutputParameters = outputParameters;
			this.Description = description;
		}

		public string Name { get; private set; }

		public string OriginalName { get; private set; }

		public string OriginalWSDLName { get; private set; }

		public Dictionary<string, MemberInfo> InputParameters { get; private set; }

		public Dictionary<string, MemberInfo> OutputParameters { get; private set; }

		public string Description { get; private set; }
	}
}
