/*
 * Exports a SOAP client's stored WSDL and XSD documents into a folder the user picks, and rewrites
 * their import and include references so the copies point at one another on disk. Execution makes
 * two passes over the same metadata. The first pass gives every document a unique file name and
 * records it in a map keyed by the document's absolute location. The second pass rewrites each
 * document's location attributes through that map, re-indents the XML and writes the file. The
 * main WSDL goes in the folder root, imported WSDLs in Imports and schemas in XSDs, and each
 * rewritten reference carries the matching relative subfolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using BridaNia.Model.Logic.Integrations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.Integration;
using static ServiceStudio.Plugin.SOAP.Utils;
using BridaNia.Model;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace ServiceStudio.Plugin.SOAP.Commands
{
    /// <summary>
    /// Every run of this command returns null; failures are reported in workspace dialogs instead
    /// of being thrown.
    /// </summary>
    [CustomCommand(DisplayName = "Export Definition Files...", InGroupOrder = (float)102.0)]
    internal class ExportExternalSchemasCommand : CustomClientCommand<ExportExternalSchemasCommand, SOAPClientDescriptor>
    {
        /// <summary>
        /// Maps each document's absolute location to its unique output file name. The key is the
        /// prefix-free metadata name, or the client's WSDL location for the main WSDL. A lookup of
        /// a location that was never mapped throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> absolutePathToFileName;
        /// <summary>
        /// File names already taken, consulted by SolveNameCollision so that no two documents are
        /// written to the same file.
        /// </summary>
        private HashSet<string> fileNamesSet;

        protected override Boolean IsVisible (ICustomCommandTarget target)
        {
            // Visibility depends only on the workspace feature flag, not on the target.
            return WorkspaceProvider.Features.IsFeatureEnabled("66200356-c8e3-525e-b1fb-0d11650d4e1d");
        }

        private string BeautifyXmlDocument(XmlDocument doc)
        {
            MemoryStream stream = new MemoryStream();

            // Keeps the declared encoding so the re-indented text is decoded with the same
            // encoding it was written in; the declaration is only found when it is the document's
            // first child.
            string xmlEncoding = (doc.FirstChild as XmlDeclaration)?.Encoding;
            //If the XML Document doesn't have an XML declaration, we set the encoding to the XML default one - UTF-8
            Encoding encording = xmlEncoding.IsNullOrEmpty() ? Encoding.UTF8 : Encoding.GetEncoding(xmlEncoding);

            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "  ",
                NewLineChars = Environment.NewLine,
                NewLineHandling = NewLineHandling.Replace,
                Encoding = encording
            };

            using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
            {
                doc.Save(xmlWriter);
            }

            // The writer was disposed above, which flushes all bytes into the stream before it is
            // read back here.
            return encording.GetString(stream.ToArray());
        }

        protected string ReplaceUnderscoreChar (String fileName)
        {
            // Needs at least one underscore: with none, LastIndexOf gives -1 and Remove throws.
            // Example: "a_b_xsd" becomes "a_b.xsd".
            int separatorIndex = fileName.LastIndexOf('_');
            fileName = fileName.Remove(separatorIndex, 1).Insert(separatorIndex, ".");
            return fileName;
        }

        protected string RemoveMetadataToken (String metadataFileName)
        {
            // Strips the 20-character prefix without checking that it is present; InnerExecute
            // only passes items whose names start with it.
            int prefixSize = "WsdlServiceMetadata;".ToCharArray().Count();
            return metadataFileName.Substring(prefixSize);
        }

        protected string SolveNameCollision(string fileName)
        {
            // Tries the name as is, then inserts _1, _2 and so on before the first dot of the
            // unchanged name until the set has no match. A third "types.xsd" thus becomes
            // "types_2.xsd", and "a.b.xsd" becomes "a_1.b.xsd". The name must contain a dot, or
            // Insert gets -1 and throws.
            int collisionIndex = 1;
            string tmpfileName = fileName;
            string finalFileName = fileName;
            int extentionIndex = finalFileName.IndexOf(".");
            while (fileNamesSet.Contains(finalFileName))
            {
                finalFileName = tmpfileName.Insert(extentionIndex, $"_{collisionIndex}");
                collisionIndex++;
            }

            return finalFileName;
        }

        protected void DefineFileName(string absolutePath, SOAPHelper.SOAPDocumentType xmlDocType)
        {
            var fileName = absolutePath.Split('/').Last();
            if (fileName.EndsWith(".xsd") || fileName.EndsWith(".wsdl"))
            {
                fileName = StringUtils.WithoutInvalidChars(fileName);
                // Names already ending in .xsd or .wsdl go through ReplaceUnderscoreChar after
                // cleaning, which requires an underscore in the cleaned name.
                fileName = ReplaceUnderscoreChar(fileName);
            }
            else
            {
                fileName = StringUtils.WithoutInvalidChars(fileName);
                // Other names get an extension from the detected document type: imported WSDLs get
                // .wsdl, schemas get .xsd, and any other type gets none.
                if (xmlDocType == SOAPHelper.SOAPDocumentType.Import)
                {
                    fileName += ".wsdl";
                }
                else if (xmlDocType == SOAPHelper.SOAPDocumentType.Schema)
                {
                    fileName += ".xsd";
                }
            }
            // The collision check runs after the extension is settled, so any numeric suffix goes
            // before it.
            fileName = SolveNameCollision(fileName);

            absolutePathToFileName[absolutePath] = fileName;
            fileNamesSet.Add(fileName);
        }

        protected string GetFileNameFromLocationAttr(string locationAttr, string fileDirectory)
        {

            if (locationAttr.ToLower().StartsWith("http://") || locationAttr.ToLower().StartsWith("https://"))
            {

                if (!absolutePathToFileName.ContainsKey(locationAttr))
                {
                    bool isProtocolAndPort = locationAttr.Contains("http") || locationAttr.Contains("file:/");
                    locationAttr = new UriBuilder(isProtocolAndPort ? locationAttr : "file://" + locationAttr) { Port = -1 }.Uri.ToString();
                }
                return absolutePathToFileName[locationAttr];
            }

            // Other absolute URIs, such as file URIs, are tried in their AbsoluteUri form; if that
            // is not a key, they fall through to the relative case below.
            bool isUriAbsolute = Uri.TryCreate(locationAttr, UriKind.Absolute, out Uri result);

            if (isUriAbsolute)
            {
                var absoluteUri = result.AbsoluteUri;
                if (absolutePathToFileName.ContainsKey(absoluteUri))
                {
                    return absolutePathToFileName[absoluteUri];
                }
            }

            string locationAbsoluteFilePath = fileDirectory + "/" + locationAttr;
            locationAbsoluteFilePath = new Uri(locationAbsoluteFilePath).AbsoluteUri;
            return absolutePathToFileName[locationAbsoluteFilePath];
        }

        protected void ChangeLocationAttribute(IEnumerable<XmlNode> importNodes, string subfolder, string fileDirectory, string attrNamespace, string locationAttrName = "schemalocation")
        {
            foreach (var node in importNodes)
            {
                // The attribute name is matched case-insensitively, either in the XSD namespace or
                // unqualified. SingleOrDefault throws if a node has more than one match; nodes
                // without a match are left unchanged.
                var locationAttr = node.Attributes.OfType<XmlAttribute>().SingleOrDefault(s => (s.NamespaceURI == "http://www.w3.org/2001/XMLSchema" || s.NamespaceURI.IsNullOrEmpty()) && s.LocalName.ToLower() == locationAttrName);
                if (locationAttr != null)
                {
                    // The new value is the subfolder joined with the mapped file name, e.g. "XSDs"
                    // and "types.xsd" give "XSDs/types.xsd" with the platform separator; an empty
                    // subfolder leaves just the file name.
                    locationAttr.Value = System.IO.Path.Combine(subfolder, this.GetFileNameFromLocationAttr(locationAttr.Value, fileDirectory));
                }
            }
        }

        protected void UpdateXmlSchema(XmlNode schema, string fileDirectory, string subfolder = "")
        {
            // Only direct xs:import and xs:include children of the schema are rewritten; nested
            // elements are not searched.
            IEnumerable<XmlNode> imports = schema.ChildNodes.OfType<XmlNode>().Where(s => s.NamespaceURI == "http://www.w3.org/2001/XMLSchema" && (s.LocalName.ToLower() == "import" || s.LocalName.ToLower() == "include"));
            ChangeLocationAttribute(imports, subfolder, fileDirectory, "http://www.w3.org/2001/XMLSchema", "schemalocation");
        }

        protected String GetWSDLContentUpdated(XmlDocument wsdl, SOAPHelper.SOAPDocumentType xmlDocType, string fileDirectory)
        {
            string subfolder = string.Empty;
            // Requires exactly one wsdl:definitions root; Single throws otherwise, which
            // InnerExecute reports as an internal error.
            var definition = wsdl.ChildNodes.OfType<XmlNode>().Single(s => s.NamespaceURI == "http://schemas.xmlsoap.org/wsdl/" && s.LocalName.ToLower() == "definitions");
            var imports = definition.ChildNodes.OfType<XmlNode>().Where(s => s.NamespaceURI == "http://schemas.xmlsoap.org/wsdl/" && (s.LocalName.ToLower() == "import" || s.LocalName.ToLower() == "include"));

            // The main WSDL sits in the output root and reaches imported WSDLs through Imports,
            // while an imported WSDL already sits in Imports and refers to its siblings directly.
            subfolder = (xmlDocType == SOAPHelper.SOAPDocumentType.Import) ? string.Empty : "Imports";
            ChangeLocationAttribute(imports.ToList(), subfolder, fileDirectory, "http://schemas.xmlsoap.org/wsdl/", "location");

            // At most one wsdl:types element is accepted; SingleOrDefault throws on more.
            var schema = definition.ChildNodes.OfType<XmlNode>().SingleOrDefault(s => s.NamespaceURI == "http://schemas.xmlsoap.org/wsdl/" && s.LocalName.ToLower() == "types");
            if (schema != null)
            {
                var xmlSchemas = schema.ChildNodes.OfType<XmlNode>().Where(s => s.NamespaceURI == "http://www.w3.org/2001/XMLSchema" && s.LocalName.ToLower() == "schema");
                // XSDs is a sibling of Imports, so inline schemas in an imported WSDL need the
                // parent-directory step, while the main WSDL points straight into XSDs.
                subfolder = (xmlDocType == SOAPHelper.SOAPDocumentType.Import) ? $"..{System.IO.Path.DirectorySeparatorChar}XSDs" :  "XSDs";
                foreach (var xmlSchema in xmlSchemas)
                {
                    this.UpdateXmlSchema(xmlSchema, fileDirectory, subfolder);
                }
            }
            return BeautifyXmlDocument(wsdl);
        }

        protected string GetFileDirectory(string filePath)
        {
            int index = filePath.LastIndexOf("/");
            if (index != -1)
            {
                filePath = filePath.Substring(0, index);
            }
            return filePath;
        }

        protected bool DownloadFile(ICustomClient client, IBinaryMetadata metadataItem, string outputFolder, IWorkspace workspace)
        {
            string subDirectory = String.Empty;
            string updatedContent = String.Empty;
            string originalName = String.Empty;

            XmlDocument wsdl = SOAPHelper.CreateXmlDocument(Encoding.UTF8.GetString(metadataItem.Value));
            string metadataItemName = RemoveMetadataToken(metadataItem.Name);

            string serviceFile = String.Empty;
            string clientOriginalName = SOAPHelper.GetClientOriginalNameTruncated(client);

            // The main WSDL is recognized by the same name test MapAbsolutePathToFileName uses, so
            // both passes classify each document alike.
            if (metadataItemName == client.Name + "_wsdl" || metadataItemName == clientOriginalName + "_wsdl")
            {
                // Relative references in the main WSDL resolve against the directory of the
                // client's WSDL location.
                serviceFile = GetFileDirectory(SOAPClientDescriptor.WSDLLocationProperty.GetValue(client));
                updatedContent = GetWSDLContentUpdated(wsdl, SOAPHelper.SOAPDocumentType.Wsdl, serviceFile);
                originalName = SOAPClientDescriptor.OriginalNameProperty.GetValue(client) + ".wsdl";
            }
            else
            {
                // Other documents were mapped by their prefix-free metadata name in the first
                // pass, and that name also serves as their location for resolving relative
                // references.
                originalName = absolutePathToFileName[metadataItemName];
                serviceFile = GetFileDirectory(metadataItemName);
                if (originalName.EndsWith(".wsdl"))
                {
                    updatedContent = GetWSDLContentUpdated(wsdl, SOAPHelper.SOAPDocumentType.Import, serviceFile);
                    subDirectory = "Imports";
                }
                else if (originalName.EndsWith(".xsd"))
                {
                    XmlNode node = wsdl.ChildNodes.OfType<XmlNode>().Where(s => s.NamespaceURI == "http://www.w3.org/2001/XMLSchema" && s.LocalName.ToLower() == "schema").Single();
                    UpdateXmlSchema(node, serviceFile);
                    updatedContent = BeautifyXmlDocument(wsdl);
                    subDirectory = "XSDs";
                }
                else
                {
                    workspace.ShowMessage("Export Definition Files", "Internal Error when exporting the external schemas:", DialogMessageType.Error);
                }
            }

            try
            {
                // The subdirectory is empty for the main WSDL, so it is written directly in the
                // chosen folder.
                outputFolder = System.IO.Path.Combine(outputFolder, subDirectory);

                if (!System.IO.Directory.Exists(outputFolder))
                {
                    Directory.CreateDirectory(outputFolder);
                }
                // WriteAllText replaces any existing file of the same name.
                System.IO.File.WriteAllText(System.IO.Path.Combine(outputFolder, originalName), updatedContent);
            }
            catch (IOException)
            {
                workspace.ShowMessage("Export Definition Files", "Error when exporting the files to the selected folder. Please, choose a valid folder.", DialogMessageType.Error);
                // Only IOException is handled here. Returning false stops the remaining files, and
                // other exceptions propagate to InnerExecute.
                return false;
            }
            return true;
        }

		private void MapAbsolutePathToFileName(ICustomClient client, IBinaryMetadata metadataItem)
		{
			string metadataItemName = RemoveMetadataToken(metadataItem.Name);
            string clientOriginalName = SOAPHelper.GetClientOriginalNameTruncated(client);

			// The main WSDL keeps the client's original name plus .wsdl without a collision check,
			// and it is keyed by the client's WSDL location rather than by its metadata name.
			if (metadataItemName == client.Name + "_wsdl" || metadataItemName == clientOriginalName + "_wsdl")
			{
				string fileName = SOAPClientDescriptor.OriginalNameProperty.GetValue(client) + ".wsdl";
				metadataItemName = SOAPClientDescriptor.WSDLLocationProperty.GetValue(client);
				this.absolutePathToFileName[metadataItemName] = fileName;
				fileNamesSet.Add(fileName);
				return;
			}

			XmlDocument wsdl = SOAPHelper.CreateXmlDocument(Encoding.UTF8.GetString(metadataItem.Value));
			// Other documents are parsed to detect their type, which decides the extension
			// DefineFileName adds.
			SOAPHelper.SOAPDocumentType originalType = SOAPHelper.GetXmlDocumentType(wsdl);
			this.DefineFileName(metadataItemName, originalType);
		}
		protected override CustomCommandResult InnerExecute(ICustomClient client, CustomCommandArgs args)
		{
			IWorkspace workspace = args.Workspace;

			String folder = GetFolder(workspace);
			if (String.IsNullOrEmpty(folder))
			{
				return null;
			}

			// Only binary metadata whose names carry the WsdlServiceMetadata prefix are exported;
			// the query is lazy and is evaluated again in each pass.
			IEnumerable<IBinaryMetadata> binaryMetadataList = ((BridaNia.Model.Logic.Integrations.IIntegration)client).Metadata.OfType<IBinaryMetadata>().Where(m => m.Name.StartsWith("WsdlServiceMetadata;"));

            // Fresh state for each run, so names from an earlier export cannot cause extra
            // suffixes.
            absolutePathToFileName = new Dictionary<string, string>();
            fileNamesSet = new HashSet<string> ();
            // The whole map must exist before writing, because a document may reference another
            // that comes later in the list.
            foreach (IBinaryMetadata mdata in binaryMetadataList)
            {
                MapAbsolutePathToFileName(client, mdata);
            }

			try
			{
				foreach (IBinaryMetadata mdata in binaryMetadataList)
				{
					if (!DownloadFile(client, mdata, folder, workspace))
						return null;
				}
			}
			catch (Exception ex)
			{
				// Any other failure, such as an unmapped reference or malformed XML, ends the
				// export with a message; files already written stay in the folder.
				workspace.ShowMessage("Export Definition Files", "Internal Error: " + ex.Message, DialogMessageType.Error);
				return null;
			}

			// The folder is opened only after every file was written.
			OpenFolder(folder);

			return null;
		}

        /// <summary>
        /// Returns null after showing a message when the dialog throws an access or security error;
        /// InnerExecute treats null or empty as a cancel.
        /// </summary>
        protected virtual string GetFolder(IWorkspace workspace)
        {
            string folder;

            try
            {
                folder = workspace.ShowSelectFolderDialog("Choose files destination");
                return folder;
            }
            catch (UnauthorizedAccessException ex)
            {
                workspace.ShowMessage("Export Definition Files", "Unauthorized Access: " + ex.Message, DialogMessageType.Error);
            }
            catch (SecurityException ex)
            {
                workspace.ShowMessage("Export Definition Files", "Security Error: " + ex.Message, DialogMessageType.Error);
            }

            return null;
        }

		protected virtual void OpenFolder(string folder)
        {
            // Opens the folder in Explorer on Windows and with the open command on other
            // platforms.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                Process.Start("explorer.exe", new[] { folder });
            }
            else
            {
                Process.Start("open", new[] { folder });
            }
        }
	}
}
