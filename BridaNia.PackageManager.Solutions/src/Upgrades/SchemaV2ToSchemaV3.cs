/*
 * Moves application data from solution attributes and from referenced module OML files into a new
 * Applications section of an OSP manifest, and raises the manifest and each solution to schema 3.
 * Upgrade walks every Solution element, drops its old application attributes, then opens the OML
 * content of each eSpace reference and passes what it finds to an AppManager. AppManager owns one
 * Applications element per solution. It caches, per application key, the Application element and
 * its Icon and Modules children, so later modules of the same application land in one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#region General Information
/*
 * Description: Solution upgrader from schema 2 to schema 3
 */
#endregion

using System.Xml.Linq;
using System.IO;
using BridaNia.Oml;
using BridaNia.Oml.Upgrader;
using BridaNia.RuntimeCommon;
using BridaNia.Common;
using BridaNia.ObjectKeys;
using BridaNia.Oml.CompoundKeys;

namespace BridaNia.PackageManager.Solutions.Upgrades {
    public class SchemaV2ToSchemaV3 : ISolutionUpgrader {
        private const int newSchema = 3;

        /// <summary>
        /// Sets the Schema attribute to 3, replacing any older value; called on the manifest root
        /// and on each Solution.
        /// </summary>
        private void UpgradeSchemaAttribute(XElement elem) {
            elem.SetAttributeValue(OspAttributeNames.Schema, newSchema);
        }

        /// <summary>
        /// Solution attributes of schema 2 that Upgrade reads or removes; after the upgrade none of
        /// them remain on a Solution element.
        /// </summary>
        private static class OldOspAttributeNames {
            public const string IsApplicationContainer = "IsApplicationContainer";
            public const string ApplicationEntryEspace = "ApplicationEntryEspace";
            public const string ApplicationName = "ApplicationName";
            public const string ApplicationDescription = "ApplicationDescription";
            public const string ApplicationKey = "ApplicationKey";
        }


        /// <summary>
        /// Names read from the eSpace fragment of a module's OML; ApplicationIcon is read as a
        /// child element, the rest as attributes.
        /// </summary>
        private static class OldOmlAttributeNames {
            public const string IsApplication = "IsApplication";
            public const string ApplicationName = "ApplicationName";
            public const string ApplicationIcon = "ApplicationIcon";
            public const string ApplicationBackOfficeESpaceName = "ApplicationBackOfficeESpaceName";
            public const string ApplicationBackOfficeESpaceKey = "ApplicationBackOfficeESpaceKey";
            public const string ModuleOwnerApplicationESpaceKey = "ModuleOwnerApplicationESpaceKey";
        }
        
        /// <summary>
        /// Each dictionary is keyed by application key, which is also written as the Application
        /// element's UID.
        /// </summary>
        private class AppManager {
            XElement applicationsElem;
            Dictionary<string, XElement> appsByKey = new Dictionary<string, XElement>();
            Dictionary<string, XElement> appsModulesElemByKey = new Dictionary<string, XElement>();
            Dictionary<string, XElement> appsIconElemByKey = new Dictionary<string, XElement>();

            public AppManager(XElement applicationsElem) {
                this.applicationsElem = applicationsElem;
            }

            /// <summary>
            /// On the first request for a key, creates an Application with that UID, an empty Icon
            /// and an empty Modules child, appends it to Applications and records all three; later
            /// requests return the cached element. For example, if a non-application module naming
            /// owner key K is read before K's own module, K's entry starts with only a UID and the
            /// owner's attributes fill it in later.
            /// </summary>
            XElement GetOrCreateAppElement(string appKey) {
                XElement appElem;
                if (!appsByKey.TryGetValue(appKey, out appElem)) {        
                    appElem = new XElement(OspTagNames.Application);
                    appElem.SetAttributeValue(OspAttributeNames.UID, appKey);
                    applicationsElem.AddElement(appElem);
                    appsByKey.Add(appKey, appElem);

                    XElement iconElem = new XElement(OspTagNames.Icon);
                    appElem.AddElement(iconElem);
                    appsIconElemByKey.Add(appKey, iconElem);

                    XElement modulesElem = new XElement(OspTagNames.Modules);
                    appElem.AddElement(modulesElem);
                    appsModulesElemByKey.Add(appKey, modulesElem);
                }

                return appElem;
            }

            /// <summary>
            /// Each call appends a new Module with Kind "eSpace", creating the application first if
            /// needed; a module key already listed is not checked for.
            /// </summary>
            public void AddAppEspace(string appKey, string appModuleKey) {
                GetOrCreateAppElement(appKey);                

                XElement moduleElem = new XElement(OspTagNames.Module);
                appsModulesElemByKey[appKey].AddElement(moduleElem);
                moduleElem.SetAttributeValue(OspAttributeNames.UID, appModuleKey);
                moduleElem.SetAttributeValue(OspAttributeNames.Kind, "eSpace");
            }
            /// <summary>
            /// SetAttributeValue overwrites an attribute of the same name, so the last value set
            /// for a key wins.
            /// </summary>
            public void SetAppAttribute(string appKey, string attrName, object attrValue) {
                XElement appElem = GetOrCreateAppElement(appKey);

                appElem.SetAttributeValue(attrName, attrValue);
            }
            public void SetAppIcon(string appKey, string iconValue) {
                XElement appElem = GetOrCreateAppElement(appKey);

                // The Icon element exists for every key once GetOrCreateAppElement has run, so
                // this lookup cannot miss.
                XElement iconElem = appsIconElemByKey[appKey];
                iconElem.SetValue(iconValue); // do not use CDATA; icons are stored as plain text in the OSP
            }
        }
		
        /// <summary>
        /// Edits the manifest in place; solutionItems is only read, to find module OML content by
        /// file name.
        /// </summary>
        public void Upgrade(XDocument manifest, IList<SolutionItem> solutionItems) {
            XElement manifestRoot = manifest.Root;
            UpgradeSchemaAttribute(manifestRoot);

            // Expects a Solutions element under the root; each Solution in it gets its own
            // Applications section and AppManager.
            foreach (XElement solutionElem in manifestRoot.Element(OspTagNames.Solutions).Elements(OspTagNames.Solution)) {
                UpgradeSchemaAttribute(solutionElem);

                // A missing attribute defaults to the text of false, so a solution without it is
                // treated as not being an application container.
                string isApplicationAttr = solutionElem.GetAttribute(OldOspAttributeNames.IsApplicationContainer) ?? false.ToString();
                bool isApplicationContainer = SolutionAttrParser.GetBoolean(isApplicationAttr);
                XElement applicationsElem = new XElement(OspTagNames.Applications);
                // The Applications element goes right after the solution's first child element, so
                // the solution needs at least one child element or First throws.
                solutionElem.Elements().First().AddAfterSelf(applicationsElem);
                AppManager appManager = new AppManager(applicationsElem);
                // These removals must come after the read above, which needs
                // IsApplicationContainer still present.
                solutionElem.RemoveAttribute(OldOspAttributeNames.IsApplicationContainer);
                solutionElem.RemoveAttribute(OldOspAttributeNames.ApplicationKey);
                solutionElem.RemoveAttribute(OldOspAttributeNames.ApplicationEntryEspace);
                solutionElem.RemoveAttribute(OldOspAttributeNames.ApplicationName);
                solutionElem.RemoveAttribute(OldOspAttributeNames.ApplicationDescription);

                // XAttribute writes a bool as lowercase "true" or "false".
                solutionElem.SetAttributeValue(OspAttributeNames.IsTransient, isApplicationContainer);


                foreach(XElement referenceElem in solutionElem.Element(OspTagNames.References).Elements(OspTagNames.Reference).ToArray()) {
                    // Only eSpace references are matched to OML files; other kinds add nothing to
                    // Applications.
                    if (referenceElem.GetAttribute(OspAttributeNames.Kind) == "eSpace") {
                        string refModuleName = referenceElem.GetAttribute(OspAttributeNames.Name);
                        string refModuleKey = referenceElem.GetAttribute(OspAttributeNames.UID);
                        
                        string omlFileName = refModuleName + ".oml";
                        // Only the file name part of each item's path is compared, with
                        // EqualsIgnoreCase, so an item stored as modules/Sales.oml matches a
                        // reference named Sales.
                        SolutionItem eSpaceOmlSolutionItem = solutionItems.FirstOrDefault(i => new FileInfo(i.Filename).Name.EqualsIgnoreCase(omlFileName));                        
                        // SolutionItem is a struct, so when nothing matches FirstOrDefault returns
                        // a default value with null Content, and the reference is skipped just
                        // like an item whose content is not loaded.
                        if (eSpaceOmlSolutionItem.Content != null) {
                            // An exception here ends processing of this one reference; attributes
                            // and modules already set for it stay in the manifest.
                            try {
                                using (Oml.Oml eSpaceOml = new Oml.Oml(eSpaceOmlSolutionItem.Content, null, null, null)) {
                                    using (XElementReader eSpaceFragmentReader = eSpaceOml.GetFragmentXmlReader("eSpace")) {
                                        // old attributes
                                        string isApplicationStr = eSpaceFragmentReader.GetAttribute(OldOmlAttributeNames.IsApplication) ?? false.ToString();
                                        bool isApplication = SolutionAttrParser.GetBoolean(isApplicationStr);

                                        string refAppKey = null;
                                        // A module marked as an application uses its own UID as
                                        // the application key and becomes that application's front
                                        // office module.
                                        if (isApplication) {
                                            refAppKey = refModuleKey;
                                            
                                            appManager.SetAppAttribute(refAppKey, OspAttributeNames.Name, 
                                                eSpaceFragmentReader.GetAttribute(OldOmlAttributeNames.ApplicationName) ?? String.Empty);
                                            appManager.SetAppAttribute(refAppKey, OspAttributeNames.Description, 
                                                eSpaceFragmentReader.GetAttribute("Description") ?? String.Empty);

                                            // The header flag decides whether the default theme
                                            // goes to the mobile or the web theme key; only one of
                                            // the two is set per module.
                                            bool defaultThemeIsMobile = eSpaceOml.Header.DefaultThemeIsMobile;
                                            string defaultTheme = eSpaceFragmentReader.GetAttribute("DefaultTheme");
                                            if (!defaultTheme.IsEmpty()) {
                                                string themeType = null;
                                                // Only a reference that parses to a ChildCompoundKey
                                                // of type Theme is used; anything else leaves both
                                                // theme keys unset.
                                                ChildCompoundKey themeKey = OmlAttrParser.ParseReferenceKey(defaultTheme, ref themeType) as ChildCompoundKey;
                                                if (themeKey != null && themeType == "Theme") {
                                                    // The global key joins this module's UID with the
                                                    // theme's object key, recording which module the
                                                    // theme belongs to.
                                                    GlobalObjectKey themeGlobalKey = new GlobalObjectKey(
                                                        ObjectKey.Parse(refModuleKey), themeKey.ChildPart.ObjectKey
                                                    );
                                                    appManager.SetAppAttribute(refAppKey, defaultThemeIsMobile ? 
                                                        OspAttributeNames.MobileThemeGlobalKey : OspAttributeNames.WebThemeGlobalKey, 
                                                        themeGlobalKey.DatabaseValue());   
                                                }
                                            }

                                            appManager.SetAppAttribute(refAppKey, OspAttributeNames.FrontOfficeEspaceName, refModuleName);
                                            appManager.SetAppAttribute(refAppKey, OspAttributeNames.FrontOfficeEspaceKey, refModuleKey);
                                            appManager.SetAppAttribute(refAppKey, OspAttributeNames.BackOfficeEspaceName,
                                                eSpaceFragmentReader.GetAttribute(OldOmlAttributeNames.ApplicationBackOfficeESpaceName) ?? String.Empty);
                                            appManager.SetAppAttribute(refAppKey, OspAttributeNames.BackOfficeEspaceKey, 
                                                eSpaceFragmentReader.GetAttribute(OldOmlAttributeNames.ApplicationBackOfficeESpaceKey) ?? String.Empty);

                                            XElementReader appIconElem = eSpaceFragmentReader.Element(OldOmlAttributeNames.ApplicationIcon);
                                            string refAppIconValue = appIconElem.Value;
                                            // With no icon text the application keeps its empty
                                            // Icon element.
                                            if (!refAppIconValue.IsEmpty()) {
                                                appManager.SetAppIcon(refAppKey, refAppIconValue);
                                            }
                                        }
                                        else {
                                            // A non-application module names its owner through
                                            // this attribute; when that is empty or missing the
                                            // module joins no application.
                                            refAppKey = eSpaceFragmentReader.GetAttribute(OldOmlAttributeNames.ModuleOwnerApplicationESpaceKey);
                                        }

                                        // For an application module refAppKey equals refModuleKey,
                                        // so the module is listed in its own Modules.
                                        if(!refAppKey.IsEmpty())
                                            appManager.AddAppEspace(refAppKey, refModuleKey);
                                    }
                                }
                            }
                            catch {
                                // Something went wrong with the OML -> ignore it
                            }
                        }                
                    }
	            }
            }
        }
    }
}
