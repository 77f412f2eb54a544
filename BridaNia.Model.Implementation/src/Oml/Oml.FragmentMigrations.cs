/*
 * Migrates the XML fragments of an Oml in place. Most steps first check with HasFragment that the
 * fragment exists, load its root through ok, rewrite attributes or move elements, and pass the
 * root to oj only when something changed. MigrateFoldersAndKeys drives the main path: it moves
 * action folders, and only if something moved does it restructure references, build the static
 * regex mb, and rewrite dotted names across every fragment. RemapPath reads mb, so it can only run
 * after that regex has been built.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;

namespace BridaNia.Model.Implementation.Oml
{
	public sealed partial class Oml : IDisposable
	{
		private static partial class FragmentUpgrader
		{
			/// <summary>
			/// Goes over every attribute under root. Values starting with "c" or "e" lose their
			/// suffixes and are replaced with the result of mo. A referenceKeyAttribute on an
			/// element typed "AttributeType" is parsed again and, if keyMap holds its object key,
			/// rewritten as "&lt;ck&gt;" plus the mapped key. Only the prefix branch sets changed,
			/// so only that branch triggers the oj call.
			/// </summary>
			private static void RemapKeysInFragment(Oml oml, string fragmentName, XElement root, Dictionary<ObjectKey, CompoundKey> keyMap)
			{
				bool changed = false;
				foreach (XAttribute attribute in root.Descendants().SelectMany((Func<XElement, IEnumerable<XAttribute>>)((XElement m) => m.Attributes())))
				{
					string value = attribute.Value;
					// The test is a case-sensitive check of the first character only, so any value
					// beginning with a lowercase c, such as "config", takes this branch.
					bool isChildKey = value.StartsWith("c");
					bool isExtendedKey = value.StartsWith("e");
					if (isChildKey || isExtendedKey)
					{
						value = RemoveFragmentSuffixes(value);
						attribute.SetValue((object)mo(oml, attribute.Parent, value, isExtendedKey));
						changed = true;
					}
					else if (!(attribute.Name != "referenceKeyAttribute"))
					{
						// When an element has both, typeAttribute is used and type is ignored.
						XAttribute typeAttribute = attribute.Parent.Attribute("typeAttribute") ?? attribute.Parent.Attribute("type");
						if (typeAttribute != null && !(typeAttribute.Value != "AttributeType"))
						{
							ChildCompoundKey childKey;
							string referenceName;
							if ((childKey = OmlAttrParser.ParseReferenceKey(value, out referenceName) as ChildCompoundKey) != null)
							{
								ObjectKey objectKey = childKey.ChildPart.ObjectKey;
								// A key that needs a parent but has none is left as it is.
								if (!objectKey.NeedsParent || objectKey.Parent != null)
								{
									CompoundKey newKey;
									if (keyMap.TryGetValue(objectKey, out newKey))
									{
										// If the mapped key is null, the ?. yields null and the
										// concatenation gives just "<ck>".
										attribute.SetValue((object)("<ck>" + ((object)newKey)?.ToString()));
									}
								}
							}
						}
					}
				}
				if (changed)
				{
					oj(oml, fragmentName, root);
				}
			}

			/// <summary>
			/// Each string in ma is checked once, in enumeration order. A suffix is removed only if
			/// it ends the value at the moment it is checked, so the order of ma decides which
			/// stacked suffixes go.
			/// </summary>
			private static string RemoveFragmentSuffixes(string value)
			{
				foreach (string suffix in ma)
				{
					if (value.EndsWith(suffix))
					{
						value = value.RightCut(suffix.Length);
					}
				}
				return value;
			}

			private static void MigrateWithSpaceContext(Oml oml)
			{
				Oml.FragmentUpgrader.ae context = new Oml.FragmentUpgrader.ae();
				context.se = oml;
				oo(context.se, new Oml.FragmentUpgrader.aa(context.sf), false);
			}

			private static void FixEntityTableNames(Oml oml)
			{
				if (!oml.HasFragment("in"))
				{
					return;
				}
				// Each reference's entityTableName is rewritten by two replacements in order. For
				// example, both "ORGID_ENTITY_X" and "ENTITY_TABLE_X" end up as "ORGID_ENTITYX".
				XElement root = ok(oml, "in");
				foreach (XElement reference in root.XPathSelectElements("references/reference"))
				{
					XAttribute tableName = reference.Attribute("entityTableName");
					tableName.SetValue((object)tableName.Value.Replace("ORGID_ENTITY_", "ORGID_ENTITY").Replace("ENTITY_TABLE_", "ORGID_ENTITY"));
				}
				Oml.FragmentUpgrader.af writerContext = new Oml.FragmentUpgrader.af();
				writerContext.sg = oml.GetFragmentXmlWriter("in");
				// The fragment writer is disposed in the finally block, even if applying to the
				// child elements throws.
				try
				{
					root.Elements().Apply<XElement>(writerContext.sh);
				}
				finally
				{
					if (writerContext.sg != null)
					{
						((IDisposable)writerContext.sg).Dispose();
					}
				}
			}

			/// <summary>
			/// Selects visual layout folders and logic folders with one union XPath. For each
			/// folder, nm is called with four element paths and the same productionValue to
			/// productionValueAsHtml pair.
			/// </summary>
			private static void MigrateWidgetFolderProperties(XElement root)
			{
				foreach (XElement folder in root.XPathSelectElements("foldersStructure/visualLayoutsFolder|foldersStructure/logicFolders/folder"))
				{
					Pair<string, string> propertyRename = new Pair<string, string>("productionValue", "productionValueAsHtml");
					nm(folder, "/widgetsFolderElementDefinitions", "/widgetsFolderElementDefinition", new Pair<string, string>[1] { propertyRename });
					nm(folder, "elementProperties/elementProperty", "defaultValueProperty", new Pair<string, string>[1] { propertyRename });
					nm(folder, "eventHandlers/eventHandler", "resourceNameProperty", new Pair<string, string>[1] { propertyRename });
					nm(folder, "blocks/widget", "widgetElement", new Pair<string, string>[1] { propertyRename });
				}
			}

			/// <summary>
			/// The comparisons are ordinal and case-sensitive. Four exact prefixes are mapped, and
			/// anything else comes back unchanged; for example, "tqToastType" becomes "qqToast".
			/// </summary>
			private static string RemapTypePrefix(string prefix)
			{
				if (prefix == "cqAlertType")
				{
					return "qqAlert";
				}
				if (prefix == "tqShowDialogType")
				{
					return "qqShowDialog";
				}
				if (prefix == "tqToastType")
				{
					return "qqToast";
				}
				if (prefix == "tqDataSuccessExtraType")
				{
					return "qqDataSuccess";
				}
				return prefix;
			}

			/// <summary>
			/// Depends on mb. It is null until MigrateFoldersAndKeys assigns it, and calling
			/// Replace on a null regex throws. The MatchEvaluator is created once and cached in
			/// ac.qa.
			/// </summary>
			private static string RemapPath(string path)
			{
				return mb.Replace(path, (Oml.FragmentUpgrader.ac.qa ?? (Oml.FragmentUpgrader.ac.qa = new MatchEvaluator(Oml.FragmentUpgrader.ac.pq.rb))));
			}

			/// <summary>
			/// Splits only at the first dot, so "tqToastType.a.b" yields "qqToast." plus
			/// RemapPath("a.b"). A value with no dot is returned untouched, which keeps the
			/// fragment-wide pass from altering plain attributes.
			/// </summary>
			private static string RemapQualifiedName(string name)
			{
				int dotIndex = name.IndexOf(".");
				if (dotIndex == -1)
				{
					return name;
				}
				string prefix = name.Substring(0, dotIndex);
				string rest = name.Substring(dotIndex + 1);
				return string.Concat(new string[3] { RemapTypePrefix(prefix), ".", RemapPath(rest) });
			}

			/// <summary>
			/// userActions chooses the source container, the target collection and the item element
			/// name. folders and changed are passed by ref, so the second call appends to the
			/// folder collection created by the first.
			/// </summary>
			private static void MigrateActionFolders(Oml oml, XElement root, ref XElement folders, ref bool changed, bool userActions)
			{
				string containerName = userActions ? "winter_treatment" : "sit";
				XElement container = root.Element(containerName);
				// If the container is missing or has no folders attribute, the method returns and
				// changed keeps its incoming value.
				if (container?.Attribute("folders") == null)
				{
					return;
				}
				CollectionIndex collection = ((!userActions) ? CollectionIndex.ClientActionFlows : CollectionIndex.UserActions);
				string itemName = ((!userActions) ? "clientActionFlow" : "userAction");
				XElement collectionElement = root.Element(collection.ToString());
				// If the top-level collection is already marked it="T", moved items are appended
				// to the element from ol. Otherwise a new logicItems element marked it="T" is
				// started.
				bool isLoaded = collectionElement.Attribute("it")?.Value == "T";
				XElement logicItems = null;
				bool movedItems = false;
				// The container's children are copied to an array before the loop, so moving them
				// does not disturb the enumeration.
				foreach (XElement folder in container.Elements().ToArray())
				{
					// changed is set for every folder found, even one whose items are not moved.
					changed = true;
					if (folders == null)
					{
						folders = root.GetOrCreateElement(CollectionIndex.Folders.ToString());
					}
					XElement newFolder = folder.RenameTo("folder");
					newFolder.AddAttribute("type", (object)(userActions ? ESpaceTreeFolder.ServerActions : ESpaceTreeFolder.ClientActions));
					folders.Add((object)newFolder);
					// Items are moved only from a folder whose own collection is marked it="T".
					if (newFolder.Element(collection.ToString()).Attribute("it")?.Value == "T")
					{
						ObjectKey folderKey = OmlAttrParser.GetKey(folder.GetAttribute("key"));
						ChildCompoundKey folderCompoundKey = new ChildCompoundKey(RootCompoundKey.Instance, CollectionIndex.Folders.ToLocalKeyValue(), folderKey);
						// Each moved item's parent key is "<p>" plus the folder's key, serialized
						// as a child of the root Folders collection.
						string parentKey = "<p>" + ((CompoundKey)folderCompoundKey).SerializeToString();
						XElement[] items = om(oml, folderKey, collection).Elements().ToArray();
						foreach (XElement item in items)
						{
							movedItems = true;
							// Marks the top-level collection as loaded once at least one item has
							// moved.
							collectionElement.SetAttributeValue("it", (object)"T");
							if (logicItems == null)
							{
								if (isLoaded)
								{
									logicItems = ol(oml, collection);
								}
								else
								{
									logicItems = new XElement("logicItems");
									logicItems.AddAttribute("it", (object)"T");
								}
							}
							XElement newItem = item.RenameTo(itemName);
							newItem.AddAttribute("parentKeyAttribute", (object)parentKey);
							logicItems.Add((object)newItem);
						}
					}
				}
				container.Remove();
				if (movedItems)
				{
					// The gathered items are handed to oj under the collection's name only when at
					// least one moved.
					oj(oml, collection.ToString(), logicItems);
				}
			}

			/// <summary>
			/// Works like MigrateActionFolders but inside one reference element. The folder's
			/// parent key is built on ParentCompoundKey(null), and items go straight into the
			/// reference's collection element. Each emptied folder becomes a referenceFolder
			/// element.
			/// </summary>
			private static void MigrateReferenceFolders(Oml oml, XElement reference, ref XElement referenceFolders, ref bool changed, bool userActions)
			{
				string containerName = userActions ? "developer_analysis" : "admin_treatment";
				XElement container = reference.Element(containerName);
				// The guard here is the logicItem attribute, not folders.
				if (container?.Attribute("logicItem") == null)
				{
					return;
				}
				CollectionIndex collection = ((!userActions) ? CollectionIndex.ReferenceClientActions : CollectionIndex.ReferenceActions);
				string itemName = ((!userActions) ? "clientActionFlow" : "userAction");
				XElement collectionElement = reference.Element(collection.ToString());
				foreach (XElement folder in container.Elements().ToArray())
				{
					changed = true;
					if (referenceFolders == null)
					{
						referenceFolders = reference.GetOrCreateElement(CollectionIndex.ReferenceFolders.ToString());
					}
					ObjectKey folderKey = OmlAttrParser.GetKey(folder.GetAttribute("key"));
					ChildCompoundKey folderCompoundKey = new ChildCompoundKey(new ParentCompoundKey(null), CollectionIndex.ReferenceFolders.ToLocalKeyValue(), folderKey);
					string parentKey = "<p>" + ((CompoundKey)folderCompoundKey).SerializeToString();
					XElement folderItems = folder.Element(collection.ToString());
					foreach (XElement item in folderItems.Elements().ToArray())
					{
						if (collectionElement == null)
						{
							collectionElement = reference.GetOrCreateElement(collection.ToString());
						}
						XElement newItem = item.RenameTo(itemName);
						newItem.AddAttribute("parentKeyAttribute", (object)parentKey);
						collectionElement.Add((object)newItem);
					}
					// The folder's item container is removed once its items are copied out, so the
					// referenceFolder element keeps no items.
					folderItems.Remove();
					XElement referenceFolder = folder.RenameTo("referenceFolder");
					referenceFolder.AddAttribute("type", (object)(userActions ? ESpaceTreeFolder.ServerActions : ESpaceTreeFolder.ClientActions));
					referenceFolders.Add((object)referenceFolder);
				}
				container.Remove();
				// The counts are recomputed after the moves. For example, 2 existing items plus 3
				// moved ones set logicItem to 5.
				collectionElement?.SetAttributeValue("logicItem", (object)collectionElement.Elements().Count());
				referenceFolders?.SetAttributeValue("logicItem", (object)referenceFolders.Elements().Count());
			}

			/// <summary>
			/// Makes two passes over fragment "re". Each pass collects its matches into an array
			/// first, because elements are renamed while the loop runs.
			/// </summary>
			private static void MigrateReferenceStructure(Oml oml)
			{
				if (!oml.HasFragment("re"))
				{
					return;
				}
				XElement root = ok(oml, "re");
				bool changed = false;
				XElement[] elements = root.XPathSelectElements("logicReferenceStructure/logicItemReference|logicReferenceStructure/logicItemsReference").ToArray();
				for (int i = 0; i < elements.Length; i++)
				{
					XElement element = elements[i];
					changed = true;
					bool isSingleItem = element.Name.LocalName == "logicItemReference";
					// The singular logicItemReference gets the ServerActions type and the plural
					// form gets ClientActions, and both are renamed to item.
					element.AddAttribute("type", (object)(isSingleItem ? ESpaceTreeFolder.ServerActions : ESpaceTreeFolder.ClientActions));
					element.RenameTo("item");
				}
				elements = root.XPathSelectElements("equivalentLogicStructure/equivalenceClass/logicItemSource|equivalentLogicStructure/equivalenceClass/logicItemsSource").ToArray();
				for (int i = 0; i < elements.Length; i++)
				{
					XElement element = elements[i];
					changed = true;
					bool isSingleItem = element.Name.LocalName == "logicItemSource";
					string sequence = element.Parent.GetAttribute("entitySequenceValue");
					// With header key K and sequence 7, the composite format writes the enum by
					// name, giving "<p>item/K/ReferenceFolders7".
					string parentKey = string.Format("<p>{0}{1}{2}{3}{4}{5}", "item", "/", oml.Header.Key, '/', CollectionIndex.ReferenceFolders, sequence);
					element.AddAttribute("parentKeyAttribute", (object)parentKey);
					string subtreeKey = string.Format("<p>{0}{1}", oml.Header.Key, sequence);
					element.Parent.SetAttributeValue("logicSubtreeKeyAttribute", (object)subtreeKey);
					// The sequence is removed from the parent only after it has been used for both
					// keys.
					element.Parent.RemoveAttribute("entitySequenceValue");
					element.RenameTo(isSingleItem ? "itemsSource" : "itemSource");
				}
				if (changed)
				{
					oj(oml, "re", root);
				}
			}

			/// <summary>
			/// Stamps the eSpace type name from the header onto the inner "sp" element. The root is
			/// written back whenever the fragment exists.
			/// </summary>
			private static void AddSpaceTypeAttribute(Oml oml)
			{
				if (!oml.HasFragment("sp"))
				{
					return;
				}
				XElement root = ok(oml, "sp");
				root.Element("sp").AddAttribute("esPa", (object)oml.Header.ESpaceType.ToString());
				oj(oml, "sp", root);
			}

			private static void MigrateLibrary(Oml oml)
			{
				// Only libraries are migrated; the cached delegate ac.qb is run against the main
				// eSpace XML.
				if (oml.Header.ESpaceType.IsLibrary())
				{
					oml.WithMainESpaceXml((Oml.FragmentUpgrader.ac.qb ?? (Oml.FragmentUpgrader.ac.qb = new Action<XElement>(Oml.FragmentUpgrader.ac.pq.rc))));
				}
			}

			/// <summary>
			/// Remaps one attribute on the elements chosen by selectElements. Without a separator,
			/// the whole value goes through RemapPath. With one, the space-split parts are each
			/// mapped by the cached delegate and joined with single spaces.
			/// </summary>
			private static void RemapAttributeInFragment(Oml oml, string fragmentName, Func<XElement, IEnumerable<XElement>> selectElements, string attributeName, char? separator = null)
			{
				if (!oml.HasFragment(fragmentName))
				{
					return;
				}
				XElement root = ok(oml, fragmentName);
				bool changed = false;
				foreach (XElement element in selectElements(root))
				{
					string value = element.GetAttribute(attributeName);
					string remapped;
					if (!separator.HasValue)
					{
						remapped = RemapPath(value);
					}
					else
					{
						IEnumerable<string> parts = value.Split(new char[1] { ' ' });
						remapped = BridaNia.RuntimeCommon.CollectionsExtensions.StrCat(Enumerable.Select(parts, (Oml.FragmentUpgrader.ac.qc ?? (Oml.FragmentUpgrader.ac.qc = new Func<string, string>(Oml.FragmentUpgrader.ac.pq.rd)))), " ");
					}
					// Values that come back unchanged are skipped, so changed and the oj call
					// reflect real edits only.
					if (!(remapped != value))
					{
						continue;
					}
					changed = true;
					element.SetAttributeValue(attributeName, (object)remapped);
				}
				if (changed)
				{
					oj(oml, fragmentName, root);
				}
			}

			private static void MigrateFoldersAndKeys(Oml oml)
			{
				Oml.FragmentUpgrader.ag context = new Oml.FragmentUpgrader.ag();
				bool foldersChanged = false;
				// "klm" is loaded without a HasFragment check. User actions are migrated before
				// client actions into the same folders element.
				XElement logicModel = ok(oml, "klm");
				XElement folders = null;
				MigrateActionFolders(oml, logicModel, ref folders, ref foldersChanged, true);
				MigrateActionFolders(oml, logicModel, ref folders, ref foldersChanged, false);
				bool referencesChanged = false;
				if (oml.HasFragment("krm"))
				{
					XElement referenceModel = ok(oml, "krm");
					XElement[] references = referenceModel.Elements().ToArray();
					foreach (XElement reference in references)
					{
						// The reference folder element is reset for each reference, so folders are
						// never shared between references.
						XElement referenceFolders = null;
						MigrateReferenceFolders(oml, reference, ref referenceFolders, ref referencesChanged, true);
						MigrateReferenceFolders(oml, reference, ref referenceFolders, ref referencesChanged, false);
					}
					if (referencesChanged)
					{
						oj(oml, "krm", referenceModel);
					}
				}
				// Returns early when nothing moved, so the regex and the fragment-wide rename run
				// only for models that had old-style folders.
				if (!foldersChanged && !referencesChanged)
				{
					return;
				}
				// "klm" is written back only at this point, including when just references
				// changed.
				oj(oml, "klm", logicModel);
				MigrateReferenceStructure(oml);
				// The regex is built once, stored in the static mb and reused by later calls. It
				// must exist before RemapQualifiedName and RemapAttributeInFragment call RemapPath
				// below.
				if (mb == null)
				{
					string pattern = "(/|^)" + "bizRuleUsed" + "()";
					mb = new Regex(string.Format("({0})({1})($|[{2}|])", '/', pattern, '/', '/'), RegexOptions.Compiled);
				}
				context.si = nk();
				// Every fragment named in hq.Keys is visited. Each attribute selected by the sl
				// delegate is rewritten through RemapQualifiedName, and only fragments with edits
				// go to oj.
				foreach (string fragmentName in oml.hq.Keys)
				{
					XElement fragment = ok(oml, fragmentName);
					bool fragmentChanged = false;
					foreach (XAttribute attribute in fragment.Descendants().SelectMany(context.sk ?? (context.sk = new Func<XElement, IEnumerable<XAttribute>>(context.sl))))
					{
						string remapped = RemapQualifiedName(attribute.Value);
						if (remapped != attribute.Value)
						{
							fragmentChanged = true;
							attribute.Value = remapped;
						}
					}
					if (fragmentChanged)
					{
						oj(oml, fragmentName, fragment);
					}
				}
				// fqCKs in "dnm" is a space-separated list remapped part by part, while ts in "ln"
				// and "bln" is remapped as a single path.
				RemapAttributeInFragment(oml, "dnm", (Oml.FragmentUpgrader.ac.qd ?? (Oml.FragmentUpgrader.ac.qd = new Func<XElement, IEnumerable<XElement>>(Oml.FragmentUpgrader.ac.pq.re))), "fqCKs", ' ');
				RemapAttributeInFragment(oml, "ln", (Oml.FragmentUpgrader.ac.qe ?? (Oml.FragmentUpgrader.ac.qe = new Func<XElement, IEnumerable<XElement>>(Oml.FragmentUpgrader.ac.pq.rf))), "ts");
				RemapAttributeInFragment(oml, "bln", (Oml.FragmentUpgrader.ac.qf ?? (Oml.FragmentUpgrader.ac.qf = new Func<XElement, IEnumerable<XElement>>(Oml.FragmentUpgrader.ac.pq.rg))), "ts");
				// Because names and keys may have changed across fragments, the Oml is flagged for
				// referer rebuild, signature regeneration and full verification.
				oml.NeedsReferersRebuild = true;
				oml.NeedsSignatureRegeneration = true;
				oml.NeedsFullVerify = true;
			}

			/// <summary>
			/// Checks every element in every fragment, root included. A type matching "qqAlert"
			/// ignoring case becomes "qqExtraType", while dotted values such as "qqAlert.x" do not
			/// match.
			/// </summary>
			private static void RenameAlertTypes(Oml oml)
			{
				foreach (string fragmentName in oml.hq.Keys)
				{
					XElement root = ok(oml, fragmentName);
					bool changed = false;
					foreach (XElement element in root.DescendantsAndSelf())
					{
						if (element.GetAttribute("type").EqualsIgnoreCase("qqAlert"))
						{
							element.SetAttributeValue("type", (object)"qqExtraType");
							changed = true;
						}
					}
					if (changed)
					{
						oj(oml, fragmentName, root);
					}
				}
			}

			private static void MigrateCodeSnippetTypes(Oml oml)
			{
				if (!oml.HasFragment("co"))
				{
					return;
				}
				XElement root = ok(oml, "co");
				bool changed = false;
				foreach (XElement snippet in root.Elements("codeSnippet"))
				{
					// Application is passed as the fallback kind for the type text. Snippets whose
					// kind is None are left untouched.
					SegmentationKind kind = OmlAttrParser.GetEnumWithFallback<SegmentationKind>(snippet.GetAttribute("type"), SegmentationKind.Application);
					if (kind == SegmentationKind.None)
					{
						continue;
					}
					// The eSpace type derived from the kind replaces type, and the kind name
					// itself moves to cqCodeType.
					snippet.SetAttributeValue("type", (object)SegmentationUtil.GetEspaceTypeFromReferenceType(kind));
					snippet.SetAttributeValue("cqCodeType", (object)kind.ToString());
					changed = true;
				}
				if (changed)
				{
					oj(oml, "co", root);
				}
			}
		}
	}
}
