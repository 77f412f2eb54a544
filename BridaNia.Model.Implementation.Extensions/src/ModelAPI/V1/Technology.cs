/*
 * Describes one technology entry of an extension, identified by a name and a plugin key. On save
 * it writes the plugin key, the assembly version of this class, the name and an empty description.
 * It then writes empty Resources, Structures and Entities elements and an Actions element. Only
 * for the user-defined plugin key does Actions list the key of each action of the parent
 * extension. Load reads back only the plugin key and the name.
 */
using System;

using BridaNia.FrameworkExtensions;
using BridaNia.Model.Extensions;
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
	/// <summary>
	/// Represents a technology of an Extension.
	/// </summary>
	internal class Technology : ExtensionObject {
		public const string NetCore = "BridaNia.IntegrationStudio.Plugin.Net.Core";
		public const string UserDefinedCore = "BridaNia.IntegrationStudio.Plugin.UserDefined.Core";

		private string name;
		private string pluginKey;

		public new Extension Parent {
			get { return (Extension)base.Parent; }
		}
		public Technology(Extension parent, string name, string pluginKey)
			: base(parent, name, null) {
			this.name = name;
			this.pluginKey = pluginKey;
		}
		
		public Technology(Extension parent, XElement elem)
			: base(parent, elem, null) {
		}

		protected override string TagName {
			get { return ExtensionTagNames.Technology; }
		}

		public override ExtensionCollectionIndex CollectionIndex {
			get { return ExtensionCollectionIndex.Technology; }
		}

		protected override void Load(XElement element, TypeResolver resolveType) {
			base.Load(element, resolveType);
			pluginKey = element.GetAttribute(ExtensionAttributeNames.PluginKey);
			name = element.GetAttribute(ExtensionAttributeNames.Name);
		}

		protected override void SaveAttributes(XElement elem) {
			base.SaveAttributes(elem);
			elem.CreateAttribute(ExtensionAttributeNames.PluginKey, pluginKey);
			// The version comes from the assembly that contains this class at save time; Load does
			// not read it back.
			elem.CreateAttribute(ExtensionAttributeNames.PluginVersion, BridaNia.FrameworkExtensions.VersionUtils.GetTypeAssemblyVersion(typeof(BridaNia.Model.Implementation.Extensions.ModelAPI.V1.Technology)));
			elem.CreateAttribute(ExtensionAttributeNames.Name, name);
			elem.CreateAttribute(ExtensionAttributeNames.Description, "");
		}

		protected override void SaveElements(XElement elem) {
			base.SaveElements(elem);
			elem.AddElement(ExtensionTagNames.Resources);
			var actions = elem.AddElement(ExtensionTagNames.Actions);
			// This is an exact string comparison, so actions are listed only when the key equals
			// UserDefinedCore exactly.
			if (pluginKey == UserDefinedCore) {
				foreach (var action in Parent.Actions) {
					var a = actions.AddElement(ExtensionTagNames.Action);
					a.CreateAttribute(ExtensionAttributeNames.Key, ((IExtensionObject)action).ObjectKey);
				}
			}
			elem.AddElement(ExtensionTagNames.Structures);
			elem.AddElement(ExtensionTagNames.Entities);
		}		
	}
}
