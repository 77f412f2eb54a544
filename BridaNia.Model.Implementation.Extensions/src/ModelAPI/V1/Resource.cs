/*
 * A file bundled with an extension: its bytes, file name, description, target path and a deploy
 * action saying where it gets copied. The bytes travel in a Data child element. The deploy action
 * travels in a CompileAction attribute, converted through four fixed strings in both directions.
 * If Path is left unset, it is written out as a directory chosen from the deploy action.
 */
using BridaNia.FrameworkExtensions;
using System;
using System.IO;
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
	using Extensions = BridaNia.Model.Extensions;

	internal class Resource : ExtensionObject, BridaNia.Model.Extensions.IExtensionResource {

		/// <summary>
		/// These four strings are the only deploy-action values FromString accepts when reading the
		/// CompileAction attribute.
		/// </summary>
		const string DeployActionIgnore = "Ignore";
		const string DeployActionCopyToApplicationDirectory = "Application";
		const string DeployActionCopyToBinariesDirectory = "Binaries";
		const string DeployActionCopyToImagesDirectory = "Images";

		#region Keys

		public new Extension Parent {
			get { return (Extension)base.Parent; }
		}

		#endregion

		#region Properties

		public String Filename {
			get; set;
		}

		public String Path {
			get; set;
		}

		public String Description {
			get; set;
		}

		public byte[] Content {
			get; set;
		}

		public Extensions.DeployAction DeployAction {
			get; set;
		}
		#endregion


		public Resource(Extension parent, string filename, byte[] content, IKey key)
			: base(parent, filename, key) {
			this.Filename = filename;
			this.Content = content;

			// This is an exact, case-sensitive comparison. "x.dll" gets Binaries, while "x.DLL"
			// keeps DeployAction at its default enum value.
			if(System.IO.Path.GetExtension(filename) == ".dll") {
				this.DeployAction = Extensions.DeployAction.Binaries;
			}
		}

		/// <summary>
		/// Passes null as the type resolver. Load here only hands that resolver on to base.Load.
		/// </summary>
		public Resource(Extension parent, XElement element)
			: base(parent, element, null) {
		}

		protected override string TagName {
			get { return "Resource"; }
		}

		public override ExtensionCollectionIndex CollectionIndex {
			get { return ExtensionCollectionIndex.Resources; }
		}

		static string ToString(Extensions.DeployAction value) {
			switch(value) {
				case Extensions.DeployAction.Ignore:
					return DeployActionIgnore;
				case Extensions.DeployAction.Application:
					return DeployActionCopyToApplicationDirectory;
				case Extensions.DeployAction.Binaries:
					return DeployActionCopyToBinariesDirectory;
				case Extensions.DeployAction.Images:
					return DeployActionCopyToImagesDirectory;
				default:
					throw new ArgumentException(String.Format("Uknown value: {0}", value));
			}
		}

		static Extensions.DeployAction FromString(string value) {
			switch(value) {
				case DeployActionIgnore:
					return Extensions.DeployAction.Ignore;
				case DeployActionCopyToApplicationDirectory:
					return Extensions.DeployAction.Application;
				case DeployActionCopyToBinariesDirectory:
					return Extensions.DeployAction.Binaries;
				case DeployActionCopyToImagesDirectory:
					return Extensions.DeployAction.Images;
				default:
					throw new ArgumentException("Uknown value: " + value);
			}
		}

		#region Load & Save

		protected override void Load(XElement element, TypeResolver resolveType) {
			base.Load(element, resolveType);

			this.Filename = element.GetAttribute("Filename", this.Filename);
			this.Description = element.GetAttribute("Description", this.Description);
			// If the attribute is absent or holds any text other than the four constants,
			// FromString throws and the load stops.
			this.DeployAction = FromString(element.GetAttribute("CompileAction"));
			this.Path = element.GetAttribute("Path");

			var dataElement = element.Element("Data");
			// Content is the Data child's text decoded from base64. SaveElements writes Content
			// back under the same Data name.
			this.Content = System.Convert.FromBase64String(dataElement.Value);
		}

		protected override void SaveAttributes(XElement elem) {
			base.SaveAttributes(elem);

			elem.CreateAttribute("Filename", this.Filename);
			elem.CreateAttribute("Description", this.Description);
			elem.CreateAttribute("CompileAction", ToString(DeployAction));

			// Once saved and reloaded, an unset Path comes back filled in. For example, a null
			// Path with DeployAction Images is written as \Icons\ and then read back as that
			// string.
			elem.CreateAttribute("Path", this.GetPathForSave());
			// Always written as false.
			elem.CreateAttribute("CodeReference", false);
		}

		protected override void SaveElements(XElement elem) {
			base.SaveElements(elem);

			elem.CreateElement("Data", Content);
			// An empty References element is added on every save.
			elem.AddElement("References");
		}

		/// <summary>
		/// Value for path depends on the DeployAction. Define here.
		/// </summary>
		private string GetPathForSave() {
			// An explicit Path always wins over the directory derived from the deploy action.
			if(Path != null)
				return Path;
			switch(this.DeployAction) {
				case Extensions.DeployAction.Ignore:
					// Ignore and Application both map to the same \Source\NET\ directory.
					return "\\Source\\NET\\";
				case Extensions.DeployAction.Binaries:
					return "\\Source\\NET\\Bin\\";
				case Extensions.DeployAction.Images:
					return "\\Icons\\";
				case Extensions.DeployAction.Application:
					return "\\Source\\NET\\";
				default:
					// This branch is reached only for a DeployAction value outside the four named
					// members.
					throw new ArgumentException($"Uknown value: {DeployAction}");
			}
		}

		#endregion

		public override string ToString() {
			return "Resource " + Filename;
		}
	}
}
