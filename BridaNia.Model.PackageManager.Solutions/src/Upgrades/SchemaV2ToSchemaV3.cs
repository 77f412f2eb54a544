using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using BridaNia.FrameworkExtensions;
using BridaNia.Model.Implementation;

using OSL = BridaNia.RuntimeCommon.StringUtils;
using OM = BridaNia.Model.Implementation.Oml;

namespace BridaNia.Model.PackageManager.Solutions.Upgrades {
    /// <summary>
    /// Rewrites a schema 2 manifest in place to schema 3: stamps the schema on the root and each
    /// solution, moves the container flag to IsTransient and builds an Applications section from
    /// the packaged modules.
    /// </summary>
    public class SchemaV2ToSchemaV3 : ISolutionUpgrader {

        /// <summary>
        /// Written to the root and to every solution element by UpgradeSchemaAttribute.
        /// </summary>
        private const int newSchema = 3;

        #region Application Manager

        // Using a class instead of using AppManager as Dictionary because removals may occur and the AppManager is supposed to be generic and not aware of that

        /// <summary>
        /// This class helps the upgrade script manage the Applications Packaging format by keeping multiple dictionaries that contain appKey -> OspElement references. This allows us to
        /// make modifications to the ospXml without having to have linq queries at each step of the upgrade script
        /// </summary>
        private class AppManager {
            private Dictionary<string, XElement> appsByKey = new Dictionary<string, XElement>();

            private Dictionary<string, XElement> appsModulesElemByKey = new Dictionary<string, XElement>();

            private Dictionary<string, XElement> appsIconElemByKey = new Dictionary<string, XElement>();

            private XElement applicationsElem;

            public AppManager(XElement applicationsElem) {
                this.applicationsElem = applicationsElem;
            }

            /// <summary>
            /// Creates the Application element on first use with empty Icon and Modules children
            /// and caches all three by key, so later calls can reach them without querying the XML.
            /// </summary>
            private XElement GetOrCreateAppElement(string appKey) {

                // Check if the Application element exists, if not then this method must also create the element
                if (!appsByKey.TryGetValue(appKey, out XElement appElement)) {
                    appElement = new XElement(OspTagNames.Application);
                    appElement.SetAttributeValue(OspAttributeNames.UID, appKey);
                    // Applications appear in the order their keys are first seen while walking the
                    // references.
                    applicationsElem.AddElement(appElement);

                    // Add reference to the app
                    appsByKey.Add(appKey, appElement);

                    // Add empty Icon element
                    var iconElement = new XElement(OspTagNames.Icon);
                    appElement.AddElement(iconElement);
                    appsIconElemByKey.Add(appKey, iconElement);

                    // Add empty Module list
                    var moduleElement = new XElement(OspTagNames.Modules);
                    appElement.AddElement(moduleElement);
                    appsModulesElemByKey.Add(appKey, moduleElement);
                }
                return appElement;
            }

            /// <summary>
            /// Adds a Module entry each time it is called; the same key twice adds two entries.
            /// </summary>
            public void AddAppEspace(string appKey, string appModuleKey) {
                GetOrCreateAppElement(appKey); // Make sure the element exists
                var moduleElement = new XElement(OspTagNames.Module);
                appsModulesElemByKey[appKey].AddElement(moduleElement);
                moduleElement.SetAttributeValue(OspAttributeNames.UID, appModuleKey);
                moduleElement.SetAttributeValue(OspAttributeNames.Kind, "eSpace");
            }

            public void SetAppAttribute(string appKey, string attrName, object attrValue) {
                var appElem = GetOrCreateAppElement(appKey);
                appElem.SetAttributeValue(attrName, attrValue);
            }

            /// <summary>
            /// Replaces the text of the cached Icon element; without a call the Icon element stays
            /// empty.
            /// </summary>
            public void SetAppIcon(string appKey, string iconValue) {
                GetOrCreateAppElement(appKey); // Make sure the element exists
                appsIconElemByKey[appKey].SetValue(iconValue);
            }
        }

        #endregion

        public void Upgrade(XDocument manifest, IList<SolutionItem> solutionItems) {
            var rootElement = manifest.Root;

            UpgradeSchemaAttribute(rootElement);

            foreach (var solutionElem in rootElement.Element(OspTagNames.Solutions).Elements(OspTagNames.Solution)) {
                UpgradeSchemaAttribute(solutionElem);

                // Get the Application mode flags of this solution
                string isAppContainerAttr = solutionElem.GetAttribute(OldOspAttributeNames.IsApplicationContainer);
                // A missing flag counts as false, so older solutions without it become
                // non-transient.
                if (isAppContainerAttr == null) {
                    isAppContainerAttr = bool.FalseString;
                }
                var isAppContainer = SolutionAttrParser.GetBoolean(isAppContainerAttr);

                // Create applications element
                XElement appsElem = new XElement(OspTagNames.Applications);
                // Applications goes in after the 'References' element (in this way, applications will come right after logical databases)
                // I'll avoid making the code dependable of a specific element order. so i'll just insert right after the first element (which, for solutions, will always be references)
                solutionElem.Elements().First().AddAfterSelf(appsElem);

                // application manager
                var appManager = new AppManager(appsElem);

                // Clear the application mode flags of this solution
                solutionElem.RemoveAttribute(OldOspAttributeNames.IsApplicationContainer);
                solutionElem.RemoveAttribute(OldOspAttributeNames.ApplicationKey);
                solutionElem.RemoveAttribute(OldOspAttributeNames.ApplicationEntryEspace);
                solutionElem.RemoveAttribute(OldOspAttributeNames.ApplicationName);
                solutionElem.RemoveAttribute(OldOspAttributeNames.ApplicationDescription);

                // The old container flag is carried over as IsTransient before the old attributes
                // are lost; the parsed value is written, not the raw string.
                solutionElem.SetAttributeValue(OspAttributeNames.IsTransient, isAppContainer);

                // Process eSpace references from this solution
                foreach (var refElem in solutionElem.Element(OspTagNames.References).Elements(OspTagNames.Reference).ToArray()) {
                    if (refElem.GetAttribute(OspAttributeNames.Kind) == "eSpace") {
                        string refName = refElem.GetAttribute(OspAttributeNames.Name);
                        string refKey = refElem.GetAttribute(OspAttributeNames.UID);

                        // Find the module file corresponding to the reference
                        string refModuleFilename = refName + ".oml";
                        // FirstOrDefault yields a default item when nothing matches, so the
                        // Content check below is what skips references whose module file is not
                        // among the solution items.
                        var refModuleFile = solutionItems.FirstOrDefault(i => OSL.EqualsIgnoreCase(new FileInfo(i.Filename).Name, refModuleFilename));

                        // Get the module OML contents (we can only do operations if the module file exists)
                        if (refModuleFile.Content != null) {
                            try {
                                using (var refModuleOml = new OM.Oml(refModuleFile.Content)) {
                                    using (var fragmentReader = refModuleOml.GetFragmentXmlReader("eSpace")) {
                                        // Check if this module is application release vehicle or not
                                        string isApplicationAttr = fragmentReader.GetAttribute(OldOmlAttributeNames.IsApplication);
                                        if (isApplicationAttr == null) {
                                            isApplicationAttr = bool.FalseString;
                                        }
                                        var refModuleIsApp = SolutionAttrParser.GetBoolean(isApplicationAttr);

                                        // The appKey is either the espace key of the module or the appkey of a front office module
                                        string appKey = null;

                                        if (refModuleIsApp) {
                                            // An application module is keyed by its own eSpace
                                            // key, so the modules it owns, which store that key as
                                            // their owner, land in the same Application element.
                                            appKey = refKey;

                                            appManager.SetAppAttribute(appKey, OspAttributeNames.Name, fragmentReader.GetAttribute(OldOmlAttributeNames.ApplicationName) ?? String.Empty);
                                            appManager.SetAppAttribute(appKey, OspAttributeNames.Description, fragmentReader.GetAttribute("Description") ?? String.Empty);
                                            appManager.SetAppAttribute(appKey, OspAttributeNames.FrontOfficeEspaceName, refName);
                                            appManager.SetAppAttribute(appKey, OspAttributeNames.FrontOfficeEspaceKey, refKey);
                                            appManager.SetAppAttribute(appKey, OspAttributeNames.BackOfficeEspaceName, fragmentReader.GetAttribute(OldOmlAttributeNames.ApplicationBackOfficeESpaceName) ?? String.Empty);
                                            appManager.SetAppAttribute(appKey, OspAttributeNames.BackOfficeEspaceKey, fragmentReader.GetAttribute(OldOmlAttributeNames.ApplicationBackOfficeESpaceKey) ?? String.Empty);
                                            // Element is read from the reader, not from an
                                            // attribute; if the icon element is absent this throws
                                            // and the reference is skipped by the catch below.
                                            string iconValue = fragmentReader.Element(OldOmlAttributeNames.ApplicationIcon).Value;
                                            if (!OSL.IsEmpty(iconValue)) {
                                                appManager.SetAppIcon(appKey, iconValue);
                                            }
                                        } else {
                                            // A non-application module is filed under the
                                            // application that owns it; the owner may be processed
                                            // later, in which case GetOrCreateAppElement creates
                                            // the element first and the attributes are filled in
                                            // when the owner is reached.
                                            appKey = fragmentReader.GetAttribute(OldOmlAttributeNames.ModuleOwnerApplicationESpaceKey);
                                        }

                                        if (OSL.IsEmpty(appKey)) {
                                            // A module that is neither an application nor owned by
                                            // one contributes nothing, so no Application element
                                            // is created for it.
                                            continue;
                                        }

                                        // As a reference has a module that belongs to an application, we might need to add information about this application to the OSP application section
                                        appManager.AddAppEspace(appKey, refKey);
                                    }
                                }
                            } catch { /* If the reference module is invalid (which should never happen, users are sending awful modules to Hub) just ignore this reference*/ }
                        }
                    }
                }
            }
        }

        private void UpgradeSchemaAttribute(XElement elem) {
            elem.SetAttributeValue(OspAttributeNames.Schema, newSchema);
        }

        /// <summary>
        /// Solution attributes from schema 2; they are removed from each solution during the
        /// upgrade.
        /// </summary>
        private static class OldOspAttributeNames {
            public const string IsApplicationContainer = "IsApplicationContainer";
            public const string ApplicationEntryEspace = "ApplicationEntryEspace";
            public const string ApplicationName = "ApplicationName";
            public const string ApplicationDescription = "ApplicationDescription";
            public const string ApplicationKey = "ApplicationKey";
        }

        /// <summary>
        /// Attribute and element names read from the eSpace fragment of a module file during the
        /// upgrade.
        /// </summary>
        private static class OldOmlAttributeNames {
            public const string IsApplication = "IsApplication";
            public const string ApplicationName = "ApplicationName";
            public const string ApplicationIcon = "ApplicationIcon";
            public const string ApplicationBackOfficeESpaceName = "ApplicationBackOfficeESpaceName";
            public const string ApplicationBackOfficeESpaceKey = "ApplicationBackOfficeESpaceKey";
            public const string ModuleOwnerApplicationESpaceKey = "ModuleOwnerApplicationESpaceKey";
        }
    }
}
