/*
 * Rewrites the stored XML fragments of an Oml document in place during upgrades. Each helper reads
 * a fragment into an XElement tree through ReadFragment, edits elements or attributes, and writes
 * it back through WriteFragment, most of them only when something changed. Edits that move keys or
 * rewrite references also reset Header.HashAlgorithmVersion to -1 and raise the document's
 * NeedsFullVerify, NeedsReferersRebuild and NeedsRebindDataRebuild flags, while attribute edits
 * raise NeedsFullSave. Fragments are reached either through the flat fragments dictionary or
 * through VisitFragments, which walks from a root fragment into child fragments while ComputeKeys
 * derives each element's keys. The nested ScriptUpgrader classes patch script text inside elements
 * chosen by element name and parsed key.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.CompoundKeys;

namespace BridaNia.Model.Implementation.Oml {

    public sealed partial class Oml : IDisposable {

        private static partial class OmlUpgrader {

            /// <summary>
            /// Moves every element named elementName out of each fragment of the fromIndex
            /// collection into the matching fragment of the toIndex collection, then rewrites
            /// references to the moved keys across all fragments. Each replacement records the
            /// element name plus the old and new compound key part strings, built from the same key
            /// under the two collections' local keys, so ReplaceKeyReferences can find values
            /// ending in the old form.
            /// </summary>
            private static void MoveElementsBetweenCollections(Oml s, string elementName, CollectionIndex fromIndex, CollectionIndex toIndex) {
                var replacements = new List<Triplet<string, string, string>>();
                // The names are snapshotted with ToArray because the loop below writes and deletes
                // fragments. A name qualifies when it has the encoded prefix and the text after
                // its first five characters maps to fromIndex.
                var fragmentNames = s.fragments.Keys.Where(name => name.StartsWith(EncodedText.Get(52176))
                    && OmlUtils.GetCollectionIndex(name.Substring(5)) == fromIndex).ToArray();
                foreach (var fragmentName in fragmentNames) {
                    var root = ReadFragment(s, fragmentName);
                    // ToArray fixes the element set before the elements are detached below, since
                    // removing from a lazily enumerated Elements sequence would disturb the
                    // iteration.
                    var elements = root.Elements(elementName).ToArray();
                    foreach (var element in elements) {
                        var key = OmlAttrParser.GetKey(element.GetAttribute(EncodedText.Get(55303)));
                        replacements.Add(Triplet.Create(element.Name.ToString(),
                            new CompoundKeyPart(fromIndex.ToLocalKeyValue(), key).SerializeToString(),
                            new CompoundKeyPart(toIndex.ToLocalKeyValue(), key).SerializeToString()));
                    }

                    if (!elements.IsEmpty()) {
                        XElement targetRoot;
                        // The target fragment keeps the same fragment key and only swaps the
                        // collection index; when it does not exist yet, a fresh root element is
                        // created for it.
                        var fragmentKey = Oml.GetFragmentKey(fragmentName);
                        var targetName = s.GetFragmentName(fragmentKey, toIndex);
                        if (s.HasFragment(targetName)) {
                            targetRoot = ReadFragment(s, targetName);
                        } else {
                            targetRoot = new XElement(EncodedText.Get(55299));
                        }

                        foreach (var element in elements) {
                            // Remove comes first because LINQ to XML clones an element that still
                            // has a parent when it is added elsewhere, which would leave the
                            // original in the source fragment.
                            element.Remove();
                            targetRoot.Add(element);
                        }

                        // A source fragment emptied by the move is deleted rather than written
                        // back as an empty collection.
                        if (root.Elements().IsEmpty()) {
                            s.DeleteFragment(fragmentName);
                        } else {
                            WriteFragment(s, fragmentName, root);
                        }

                        WriteFragment(s, targetName, targetRoot);
                    }
                }

                // Only when at least one element moved: the hash version reset and NeedsFullVerify
                // mark the document for re-hashing and full verification, and references are then
                // rewritten.
                if (!replacements.IsEmpty()) {
                    s.Header.HashAlgorithmVersion = -1;
                    s.NeedsFullVerify = true;
                    ReplaceKeyReferences(s, replacements);
                }
            }

            /// <summary>
            /// Scans every attribute of every element in every fragment. For each replacement, a
            /// value that starts with First and ends with Second is rebuilt as StringUtils.RightCut
            /// over Second's length with Third appended. Any match resets the hash version and
            /// raises the verify, referers and rebind-data flags. Only fragments with at least one
            /// match are written back.
            /// </summary>
            private static void ReplaceKeyReferences(Oml s, IEnumerable<Triplet<string, string, string>> replacements) {
                foreach (var fragmentName in s.fragments.Keys) {
                    var root = ReadFragment(s, fragmentName);
                    bool changed = false;
                    foreach (var attribute in root.Descendants().SelectMany(element => element.Attributes())) {
                        foreach (var replacement in replacements) {
                            if (attribute.Value.StartsWith(replacement.First) && attribute.Value.EndsWith(replacement.Second)) {
                                changed = true;
                                s.Header.HashAlgorithmVersion = -1;
                                s.NeedsFullVerify = true;
                                s.NeedsReferersRebuild = true;
                                s.NeedsRebindDataRebuild = true;
                                attribute.Value = StringUtils.RightCut(attribute.Value, replacement.Second.Length) + replacement.Third;
                            }
                        }
                    }

                    if (!changed)
                        continue;
                    WriteFragment(s, fragmentName, root);
                }
            }

            /// <summary>
            /// Rename is ChangeAttribute with the value passed through unchanged, so each element
            /// keeps its value under newName; elements whose value StringUtils.IsEmpty reports as
            /// empty are left as they are.
            /// </summary>
            private static void RenameAttribute(Oml s, string attributeName, string newName) {
                ChangeAttribute(s, attributeName, element => newName, (element, value) => value);
            }

            /// <summary>
            /// Same as the overload above, but the new attribute name is chosen per element, so
            /// different elements can receive different names.
            /// </summary>
            private static void RenameAttribute(Oml s, string attributeName, Func<XElement, string> newNameOf) {
                ChangeAttribute(s, attributeName, newNameOf, (element, value) => value);
            }

            //Do not set NeedsFullSave=true when there's no change/replace done
            private static void ChangeAttribute(Oml s, string attributeName, Func<XElement, string> newNameOf, Func<XElement, string, string> newValueOf) {
                bool changed = false;
                foreach (var fragmentName in s.fragments.Keys) {
                    var root = ReadFragment(s, fragmentName);
                    changed |= ChangeAttributeInFragment(s, attributeName, newNameOf, newValueOf, fragmentName, root);
                }

                if (changed) {
                    s.NeedsFullSave = true;
                }
            }

            /// <summary>
            /// Works on each descendant of root; Descendants excludes root itself. A non-empty old
            /// attribute is removed, and a non-empty result of newValueOf is stored under
            /// newNameOf(element). newValueOf runs before the removal, so it sees the original
            /// value. Example: a="1" with new name b and an identity value function ends as b="1";
            /// if newValueOf returns empty, the attribute is simply dropped. The fragment is
            /// written only if some element changed, and the result tells callers whether to flag a
            /// full save.
            /// </summary>
            private static bool ChangeAttributeInFragment(Oml s, string attributeName, Func<XElement, string> newNameOf, Func<XElement, string, string> newValueOf, string fragmentName, XElement root) {
                bool changed = false;
                foreach (var element in root.Descendants()) {
                    var oldValue = element.GetAttribute(attributeName);
                    var newValue = newValueOf(element, oldValue);
                    if (!StringUtils.IsEmpty(oldValue)) {
                        element.SetAttributeValue(attributeName, null);
                        changed = true;
                    }

                    if (StringUtils.IsEmpty(newValue)) {
                        continue;
                    }
                    var newName = newNameOf(element);
                    // If newName equals attributeName, this re-adds the attribute just removed,
                    // which is how an in-place value change works.
                    element.SetAttributeValue(newName, newValue);
                    changed = true;
                }

                if (changed) {
                    WriteFragment(s, fragmentName, root);
                }
                return changed;
            }

            /// <summary>
            /// Exact string match on the old value: every occurrence of the attribute holding that
            /// value is replaced by newValue.
            /// </summary>
            private static void ReplaceAttributeValue(Oml s, string attributeName, string oldValue, string newValue) {
                ReplaceAttributeValues(s, attributeName, value => value == oldValue, value => newValue);
            }

            /// <summary>
            /// Applies replacement to each non-empty value of attributeName that predicate accepts,
            /// across all fragments of the dictionary.
            /// </summary>
            private static void ReplaceAttributeValues(Oml s, string attributeName, Func<string, bool> predicate, Func<string, string> replacement) {
                bool changed = false;
                foreach (var fragmentName in s.fragments.Keys) {
                    var root = ReadFragment(s, fragmentName);
                    bool fragmentChanged = false;
                    foreach (var element in root.Descendants()) {
                        var value = element.GetAttribute(attributeName);
                        if (!StringUtils.IsEmpty(value) && predicate(value)) {
                            element.SetAttributeValue(attributeName, replacement(value));
                        }

                        fragmentChanged = true;
                    }

                    if (!fragmentChanged) continue;
                    changed = true;
                    WriteFragment(s, fragmentName, root);
                }

                // Any fragment written here also marks the document for a full save.
                if (changed) {
                    s.NeedsFullSave = true;
                }
            }

            /// <summary>
            /// Removes filter elements whose attribute value ends with a key's First string, an
            /// encoded separator and suffix. The fragment is read and written under the same
            /// encoded name as its child elements, and the ToArray snapshot allows removal while
            /// iterating.
            /// </summary>
            private static void RemoveQueryFilters(Oml s, IEnumerable<Pair<string, ObjectKey>> keys, string suffix) {
                var root = ReadFragment(s, EncodedText.Get(55408));
                bool changed = false;
                foreach (var filter in root.Elements(EncodedText.Get(55408)).ToArray()) {
                    foreach (var key in keys) {
                        if (filter.GetAttribute(EncodedText.Get(55397)).EndsWith(key.First + EncodedText.Get(55388) + suffix)) {
                            filter.Remove();
                            changed = true;
                        }
                    }
                }

                if (changed) {
                    WriteFragment(s, EncodedText.Get(55408), root);
                }
            }

            /// <summary>
            /// Removes output fields tied to each key. A field named exactly key.Second loses its
            /// sub-elements named key.Second, an encoded separator and suffix, while a field whose
            /// own name is that full name is removed entirely. The fragment is written only when
            /// something was removed.
            /// </summary>
            private static void RemoveOutputFields(Oml s, IEnumerable<Pair<string, ObjectKey>> keys, string suffix) {
                var root = ReadFragment(s, EncodedText.Get(55390));
                bool changed = false;
                foreach (var field in root.Elements(EncodedText.Get(55373)).ToArray()) {
                    var name = field.GetAttribute(EncodedText.Get(55361));
                    foreach (var key in keys) {
                        var fullName = key.Second.ToString() + EncodedText.Get(55741) + suffix;
                        if (name == key.Second.ToString()) {
                            foreach (var subField in field.Elements(EncodedText.Get(55742)).Where(element => element.GetAttribute(EncodedText.Get(55361)) == fullName).ToArray()) {
                                subField.Remove();
                                changed = true;
                            }
                        } else if (name == fullName) {
                            field.Remove();
                            changed = true;
                        }
                    }
                }

                if (changed) {
                    WriteFragment(s, EncodedText.Get(55390), root);
                }
            }

            /// <summary>
            /// One specially named fragment is stored as the whole root element. Every other
            /// fragment is stored as a count attribute holding the number of child elements,
            /// followed by those children. In that second case only the children reach the writer,
            /// so edits must be made on child elements to be persisted.
            /// </summary>
            private static void WriteFragment(Oml s, string fragmentName, XElement root) {
                using (var writer = s.GetFragmentXmlWriter(fragmentName)) {
                    if (fragmentName == EncodedText.Get(55731)) {
                        writer.AddElement(root);
                        return;
                    }
                    // The count is taken from root.Elements() at write time, so it matches the
                    // children written in the loop below.
                    writer.AddAttribute(EncodedText.Get(55720), root.Elements().Count().ToString());
                    foreach (var element in root.Elements()) {
                        writer.AddElement(element);
                    }
                }
            }

            /// <summary>
            /// Materializes the whole fragment as an XElement and disposes the reader before
            /// returning, so the tree can be edited freely and written back through WriteFragment.
            /// </summary>
            public static XElement ReadFragment(Oml s, string fragmentName) {
                using (var reader = s.GetFragmentXmlReader(fragmentName)) {
                    return reader.ToXElement();
                }
            }

            /// <summary>
            /// Fragments for a collection index are looked up by the index's string form.
            /// </summary>
            public static XElement ReadFragment(Oml s, CollectionIndex index) {
                return ReadFragment(s, index.ToString());
            }

            public static XElement ReadFragment(Oml s, ObjectKey key, CollectionIndex index) {
                using (var reader = s.GetFragmentXmlReader(key, index)) {
                    return reader.ToXElement();
                }
            }

            /// <summary>
            /// Starts the recursive walk at a fixed root fragment with an empty object key, the
            /// header key as local key and no tag name. With save set, each visited fragment is
            /// written after the visitor runs.
            /// </summary>
            internal static void VisitFragments(Oml s, FragmentVisitor visitor, bool save = false) {
                VisitFragment(s, "", s.Header.Key.ToString(), null, EncodedText.Get(55718), visitor, save);
            }

            /// <summary>
            /// Visits one fragment, then recurses into each descendant whose encoded attribute
            /// holds the value that marks it as the head of a child fragment. The guard skips a
            /// name that is not present unless it contains '#'. The visitor receives a keyOf
            /// function that computes any element's object key relative to this fragment.
            /// </summary>
            private static void VisitFragment(Oml s, string objectKey, string localKey, string tagName, string fragmentName, FragmentVisitor visitor, bool save = false) {
                if (!s.HasFragment(fragmentName) && fragmentName.IndexOf('#') < 0)
                    return;

                var root = ReadFragment(s, fragmentName);
                visitor(fragmentName, root, element => ComputeKeys(element, objectKey, localKey, tagName).First);
                if (save) {
                    WriteFragment(s, fragmentName, root);
                }

                // Descendants are enumerated after the visitor has run, so child fragment
                // discovery sees any edits the visitor made.
                foreach (var element in root.Descendants()) {
                    if (element.GetAttribute(EncodedText.Get(55711)) != EncodedText.Get(55699))
                        continue;
                    var keys = ComputeKeys(element, objectKey, localKey, tagName);
                    var childObjectKey = keys.First;
                    var childLocalKey = keys.Second;
                    var childFragmentName = element.Name.LocalName;
                    var childTagName = childFragmentName;
                    // The child's local key is appended to its fragment name unless the marked
                    // element sits directly under a parent with a particular encoded name; the tag
                    // name always stays the bare element name.
                    if (element.Parent.Name.LocalName != EncodedText.Get(55695)) {
                        childFragmentName = childFragmentName + EncodedText.Get(55684) + childLocalKey;
                    }
                    VisitFragment(s, childObjectKey, childLocalKey, childTagName, childFragmentName, visitor, save);
                }
            }

            /// <summary>
            /// Derives an element's object and local key by walking the path from its top ancestor
            /// down to the element, starting from the enclosing fragment's keys. Nodes alternate:
            /// even positions are keyed nodes, and each odd position only supplies the tag for the
            /// next keyed node. An explicit name attribute appends currentTag and the name to the
            /// object key and replaces the local key. An implicit name comes from ModelTagNames or
            /// falls back to currentTag; it extends the local key and is added to the object key
            /// only when it differs from currentTag.
            /// </summary>
            private static Pair<string, string> ComputeKeys(XElement s, string objectKey, string localKey, string tagName) {
                // An element without ancestors is the fragment root and simply takes the
                // fragment's own keys.
                if (s.Ancestors().IsEmpty()) {
                    return Pair.Create(objectKey, localKey);
                }

                IEnumerable<XElement> path = s.Ancestors().Reverse().Concat(s.ToEnumerable());
                // A top node with a particular encoded name is dropped so that the even/odd
                // alternation starts at the first real level.
                if (path.First().Name.LocalName == EncodedText.Get(55686)) {
                    path = path.Skip(1);
                }

                var nodes = path.ToArray();
                string resultObjectKey = objectKey;
                string resultLocalKey = localKey;
                string currentTag = tagName;
                for (int i = 0; i < nodes.Length; i += 2) {
                    var node = nodes[i];
                    // Nodes with this encoded name contribute no key segment but still advance the
                    // tag below.
                    if (node.Name.LocalName != EncodedText.Get(55799)) {
                        bool implicitName = false;
                        var name = node.GetAttribute(EncodedText.Get(55788));
                        if (name == null) {
                            implicitName = true;
                            var tagKey = ModelTagNames.TagNameToLocalKey(node.Name.LocalName);
                            // A zero LocalKeyValue means the tag name has no registered local key.
                            if (tagKey != (LocalKeyValue)0) {
                                name = tagKey.ToString();
                            } else {
                                name = currentTag;
                            }
                        }

                        // Worked example, writing s1, s2 and s3 for the encoded separators used
                        // here, below and in the explicit branch. Starting from object key K with
                        // currentTag T, an explicit name N gives K s1 T s3 N and local key N. An
                        // implicit name M different from T gives K s1 T s2 M, and the local key
                        // gains s2 M.
                        resultObjectKey = resultObjectKey + EncodedText.Get(55784) + currentTag;
                        if (implicitName) {
                            if (name != currentTag) {
                                resultObjectKey = resultObjectKey + EncodedText.Get(55786) + name;
                            }
                        } else {
                            resultObjectKey = resultObjectKey + EncodedText.Get(55783) + name;
                        }

                        if (implicitName) {
                            resultLocalKey = resultLocalKey + EncodedText.Get(55786) + name;
                        } else {
                            resultLocalKey = name;
                        }
                    }

                    // The next odd-position node, if any, becomes the tag for the following keyed
                    // node.
                    if (i + 1 < nodes.Length) {
                        currentTag = nodes[i + 1].Name.LocalName;
                    }
                }

                return Pair.Create(resultObjectKey, resultLocalKey);
            }

            /// <summary>
            /// Convenience overload that uses one fixed new name for every element.
            /// </summary>
            private static void ChangeAttributeInAllFragments(Oml s, string attributeName, string newName, Func<XElement, string, string> newValueOf) {
                ChangeAttributeInAllFragments(s, attributeName, element => newName, newValueOf);
            }

            /// <summary>
            /// Like ChangeAttribute, but reaches fragments through the VisitFragments tree walk
            /// instead of the flat dictionary. save is false because ChangeAttributeInFragment
            /// writes each fragment it changed itself.
            /// </summary>
            private static void ChangeAttributeInAllFragments(Oml s, string attributeName, Func<XElement, string> newNameOf, Func<XElement, string, string> newValueOf) {
                bool changed = false;
                VisitFragments(s, (fragmentName, root, keyOf) => {
                    changed |= ChangeAttributeInFragment(s, attributeName, newNameOf, newValueOf, fragmentName, root);
                }, false);
                if (changed) {
                    s.NeedsFullSave = true;
                }
            }

            /// <summary>
            /// Strips attributeName from every descendant in every visited fragment. Unlike the
            /// change helpers, each visited fragment is written and NeedsFullSave is set whether or
            /// not anything was removed.
            /// </summary>
            private static void RemoveAttributeInAllFragments(Oml s, string attributeName) {
                VisitFragments(s, (fragmentName, root, keyOf) => RemoveAttribute(s, attributeName, fragmentName, root), false);
                s.NeedsFullSave = true;
            }

            private static void RemoveAttribute(Oml s, string attributeName, string fragmentName, XElement root) {
                foreach (var element in root.Descendants()) {
                    XmlExtensions.RemoveAttribute(element, attributeName);
                }

                WriteFragment(s, fragmentName, root);
            }

            /// <summary>
            /// When some key in the parent chain needs a parent but has none, the local path is
            /// returned in place of ObjectKeyUtils.DatabaseValue.
            /// </summary>
            private static string GetKeyValue(ObjectKey s) {
                if (HasMissingParent(s)) {
                    return GetLocalPath(s);
                }
                return ObjectKeyUtils.DatabaseValue(s);
            }

            /// <summary>
            /// Walks up while each key needs a parent. Returns true at the first such key whose
            /// Parent is null, and false as soon as a key does not need a parent.
            /// </summary>
            private static bool HasMissingParent(ObjectKey s) {
                if (!s.NeedsParent) {
                    return false;
                }
                if (s.Parent == null) {
                    return true;
                }
                return HasMissingParent(s.Parent);
            }

            /// <summary>
            /// Joins local parts from the top ancestor down with an encoded separator; for a key b
            /// whose parent is a top-level key a, the result is a, separator, b. Every key on the
            /// chain must be local, which the debug check asserts at each level.
            /// </summary>
            private static string GetLocalPath(ObjectKey s) {
                DebugExtensions.MustBeTrue(s.IsLocal);
                if (s.Parent == null) {
                    return s.LocalPart.ToString();
                }
                return GetLocalPath(s.Parent) + EncodedText.Get(55777) + s.LocalPart.ToString();
            }

            /// <summary>
            /// These maps compare keys with ObjectKeyComparator.Instance rather than default
            /// equality. Because they are static, their contents are shared across every Oml
            /// processed in the same process.
            /// </summary>
            private static Dictionary<ObjectKey, ObjectKey> keyMap = new Dictionary<ObjectKey, ObjectKey>(ObjectKeyComparator.Instance);
            private static Dictionary<ObjectKey, ObjectKey> secondaryKeyMap = new Dictionary<ObjectKey, ObjectKey>(ObjectKeyComparator.Instance);
            /// <summary>
            /// Fixed list of four encoded names; readonly fixes the array reference, not its
            /// elements.
            /// </summary>
            private static readonly string[] upgradeNames = new string[]
            {
                EncodedText.Get(55779),
                EncodedText.Get(55766),
                EncodedText.Get(55754),
                EncodedText.Get(55605)
            };

            internal static partial class ScriptUpgrader {
                /// <summary>
                /// Finds the script text element under the child named after
                /// CollectionIndex.JavaScript by way of two fixed child names. Returns null when
                /// there is no such child, which each Fix method treats as nothing to do.
                /// </summary>
                private static XElement GetScriptElement(XElement s) {
                    var script = s.Element(CollectionIndex.JavaScript.ToString());
                    if (script != null)
                        return script.Element(EncodedText.Get(55589)).Element(EncodedText.Get(55582));
                    return null;
                }

                public static class ActionScripts {
                    private static readonly ObjectKey firstActionKey;
                    private static readonly ObjectKey secondActionKey;
                    private static readonly ObjectKey thirdActionKey;
                    private static readonly ObjectKey fourthActionKey;

                    /// <summary>
                    /// Keys are parsed once, on first use of the class, so every upgrade call
                    /// compares against the same parsed instances.
                    /// </summary>
                    static ActionScripts() {
                        firstActionKey = ObjectKey.Parse(EncodedText.Get(56476));
                        secondActionKey = ObjectKey.Parse(EncodedText.Get(56453));
                        thirdActionKey = ObjectKey.Parse(EncodedText.Get(56562));
                        fourthActionKey = ObjectKey.Parse(EncodedText.Get(56539));
                    }

                    /// <summary>
                    /// Only elements with a particular encoded name are considered. The key parsed
                    /// from one of their attributes picks which script fix applies, and elements
                    /// with other keys are left unchanged. firstActionKey is not matched here but
                    /// in ApplySecondUpgrade.
                    /// </summary>
                    public static void ApplyFirstUpgrade(XElement s) {
                        if (s.Name == EncodedText.Get(55572)) {
                            var actionKey = ObjectKey.Parse(s.GetAttribute(EncodedText.Get(55557)));
                            if (actionKey == secondActionKey) {
                                FixFirstScript(GetScriptElement(s));
                            } else if (actionKey == thirdActionKey) {
                                FixSecondScript(GetScriptElement(s));
                            } else if (actionKey == fourthActionKey) {
                                FixThirdScript(GetScriptElement(s));
                            }
                        }
                    }

                    /// <summary>
                    /// Plain string replacement over the whole script text: every occurrence is
                    /// replaced, and a missing script element is ignored.
                    /// </summary>
                    private static void FixFirstScript(XElement s) {
                        if (s == null)
                            return;
                        string script = s.Value;
                        script = script.Replace(EncodedText.Get(55553), EncodedText.Get(55660));
                        s.Value = script;
                    }

                    private static void FixSecondScript(XElement s) {
                        if (s == null)
                            return;
                        string script = s.Value;
                        // The two replacements run in sequence, so the second also sees text
                        // produced by the first.
                        script = script.Replace(EncodedText.Get(55636), EncodedText.Get(55975));
                        script = script.Replace(EncodedText.Get(56062), EncodedText.Get(56009));
                        s.Value = script;
                    }

                    private static void FixThirdScript(XElement s) {
                        if (s == null)
                            return;
                        string script = s.Value;
                        script = script.Replace(EncodedText.Get(55833), EncodedText.Get(55812));
                        s.Value = script;
                    }

                    /// <summary>
                    /// Second pass over a differently named element set, in which fourthActionKey
                    /// and firstActionKey select their own fixes; scripts under fourthActionKey can
                    /// therefore be changed by both passes.
                    /// </summary>
                    public static void ApplySecondUpgrade(XElement s) {
                        if (s.Name == EncodedText.Get(55923)) {
                            var actionKey = ObjectKey.Parse(s.GetAttribute(EncodedText.Get(55904)));
                            if (actionKey == fourthActionKey) {
                                FixFourthScript(GetScriptElement(s));
                            } else if (actionKey == firstActionKey) {
                                FixFifthScript(GetScriptElement(s));
                            }
                        }
                    }

                    private static void FixFourthScript(XElement s) {
                        if (s == null)
                            return;
                        string script = s.Value;
                        script = script.Replace(EncodedText.Get(55900), EncodedText.Get(55879));
                        s.Value = script;
                    }

                    private static void FixFifthScript(XElement s) {
                        if (s == null)
                            return;
                        string script = s.Value;
                        script = script.Replace(EncodedText.Get(56222), EncodedText.Get(56268));
                        s.Value = script;
                    }
                }

                public static class QueryScripts {
                    /// <summary>
                    /// Handles elements with a particular encoded name whose attribute starts with
                    /// an encoded prefix, compared case-insensitively under the invariant culture.
                    /// For those, every occurrence of an encoded text is deleted from the script.
                    /// </summary>
                    public static void StripScriptText(XElement s) {
                        if (s.Name == EncodedText.Get(56512)) {
                            if (s.GetAttribute(EncodedText.Get(56369)).StartsWith(EncodedText.Get(56364), StringComparison.InvariantCultureIgnoreCase)) {
                                var script = GetScriptElement(s);
                                if (script != null) {
                                    var value = script.Value;
                                    value = value.Replace(EncodedText.Get(56363), string.Empty);
                                    script.Value = value;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
