/*
 * Rewrites the XML fragments held in oml.hq as model upgrade steps: it renames reference
 * attributes, element tags and the key paths embedded in attribute values, inlines synthetic
 * fragments into their owning elements, and moves elements from one collection container to
 * another. Each routine walks the keys of oml.hq and edits the XElement returned by ok(oml, key)
 * in place. It passes the fragment back to oj with the same key only when something in it changed.
 * After a real change, routines set oml.Header.HashAlgorithmVersion to -1 and raise some of oml's
 * Needs* flags. GetElementKey and GetCollectionIndex derive keys for elements that carry no key
 * attribute of their own, and the inlining and moving code relies on them.
 */
namespace BridaNia.Model.Implementation.Oml {
    
    
    public sealed partial class Oml : System.IDisposable {
        
        private static partial class FragmentUpgrader {
            
            /// <summary>
            /// Builds the (first, second) string pairs on first use: the pairs from
            /// ModelConstants.ReferencePropertyNames, then several fixed groups. Later calls find
            /// mc non-null and return the same set without adding anything.
            /// </summary>
            private static System.Collections.Generic.HashSet<BridaNia.RuntimeCommon.Pair<string, string>> GetReferencePropertyNames() {
                System.Collections.Generic.HashSet<BridaNia.RuntimeCommon.Pair<string, string>> cached = mc;
                if ((cached == null)) {
                    // The set is seeded from the model's own reference property list, so the
                    // additions below only extend it; adding a pair that is already present leaves
                    // the HashSet unchanged.
                    System.Collections.Generic.HashSet<BridaNia.RuntimeCommon.Pair<string, string>> names = BridaNia.RuntimeCommon.CollectionsExtensions.LegacyToHashSet(BridaNia.Model.Implementation.ModelConstants.ReferencePropertyNames);
                    mc = names;
                    // Each first string here is paired with a subset of expression property names
                    // (Type, ElementType, ObjectReference, ImplicitParameter), so one first string
                    // can appear in up to four pairs.
                    BridaNia.RuntimeCommon.CollectionsExtensions.AddRange(mc, new BridaNia.RuntimeCommon.Pair<string, string>[] {
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58893).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.Type.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58893).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ElementType.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58893).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ObjectReference.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58893).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ImplicitParameter.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59006).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.Type.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59006).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ObjectReference.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59006).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ImplicitParameter.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58995).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.Type.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58995).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ObjectReference.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58995).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ImplicitParameter.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58990).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.Type.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58990).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ObjectReference.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58990).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ImplicitParameter.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58972).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.Type.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58972).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ObjectReference.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58972).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ImplicitParameter.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58967).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.Type.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58967).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ImplicitParameter.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(58954).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ImplicitParameter.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59322).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ImplicitParameter.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59307).ToString(), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ImplicitParameter.Name)});
                    // Pairs built wholly from cr.ahy values, with eight of the nine sharing the
                    // same second string.
                    BridaNia.RuntimeCommon.CollectionsExtensions.AddRange(mc, new BridaNia.RuntimeCommon.Pair<string, string>[] {
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59302), cr.ahy(59282)),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59273), cr.ahy(59387)),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59370), cr.ahy(59387)),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59350), cr.ahy(59387)),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59198), cr.ahy(59387)),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59174), cr.ahy(59387)),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59148), cr.ahy(59387)),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59258), cr.ahy(59387)),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59234), cr.ahy(59387))});
                    // A single pair is added with Add rather than AddRange, but the effect on the
                    // set is the same.
                    mc.Add(BridaNia.RuntimeCommon.Pair.Create(cr.ahy(59211), cr.ahy(55480)));
                    BridaNia.RuntimeCommon.CollectionsExtensions.AddRange(mc, new BridaNia.RuntimeCommon.Pair<string, string>[] {
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(55478), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ObjectReference.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(55464), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ObjectReference.Name),
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(55448), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ObjectReference.Name)});
                    BridaNia.RuntimeCommon.CollectionsExtensions.AddRange(mc, new BridaNia.RuntimeCommon.Pair<string, string>[] {
                                BridaNia.RuntimeCommon.Pair.Create(cr.ahy(55438), BridaNia.Model.Implementation.Expressions.ExpressionProperties.ObjectReference.Name)});
                }
                // Returns the field rather than the local, so the caller receives the set that was
                // just filled or the one already cached.
                return mc;
            }
            
            /// <summary>
            /// Points every matching reference in every fragment at newName by overwriting its
            /// NameReference attribute. A reference matches when its cr.ahy(55405) attribute is one
            /// of names, so a fragment without such references is left untouched and is not passed
            /// to oj.
            /// </summary>
            private static void RenameReferences(BridaNia.Model.Implementation.Oml.Oml oml, System.Collections.Generic.IEnumerable<string> names, string referencedName, string newName) {
                // Every fragment in oml.hq is scanned, not only fragments of one collection,
                // because references can appear anywhere.
                foreach (string fragmentKey in oml.hq.Keys) {
                    System.Xml.Linq.XElement fragment = ok(oml, fragmentKey);
                    bool changed = false;
                    // Candidates come from the cr.ahy(55541) descendants of the fragment, further
                    // filtered by element name before their own descendants are searched.
                    foreach (System.Xml.Linq.XElement container in System.Linq.Enumerable.Where<System.Xml.Linq.XElement>(fragment.Descendants(cr.ahy(55541)), (candidate) => {
                                    return (candidate.Name == cr.ahy(55526));
                                })) {
                        // names is searched with Enumerable.Contains for each candidate, so its
                        // cost grows with the size of names.
                        foreach (System.Xml.Linq.XElement reference in System.Linq.Enumerable.Where<System.Xml.Linq.XElement>(container.Descendants(cr.ahy(55526)), (candidate) => {
                                        return System.Linq.Enumerable.Contains<string>(names, BridaNia.FrameworkExtensions.XmlExtensions.GetAttribute(candidate, cr.ahy(55405)));
                                    })) {
                            // The header hash version and the two Needs* flags are set on every
                            // match; setting them again on later matches changes nothing.
                            changed = true;
                            // A hash version of -1 is also used by RenameElements, RenameTags and
                            // MoveElements whenever they change a fragment.
                            oml.Header.HashAlgorithmVersion = -1;
                            oml.NeedsReferersRebuild = true;
                            oml.NeedsExpressionsReparse = true;
                            reference.SetAttributeValue(BridaNia.Model.Implementation.Expressions.ExpressionProperties.NameReference.Name, newName);
                        }
                    }
                    // Fragments with no matching reference are not handed to oj, so unaffected
                    // fragments stay as they were.
                    if (changed) {
                        oj(oml, fragmentKey, fragment);
                    }
                }
            }
            
            /// <summary>
            /// Applies a case-insensitive regex replacement to the element's cr.ahy(55515)
            /// attribute. Only if that changed the value does it go on to each cr.ahy(55507) child,
            /// applying every childReplacements pair to the child's same attribute. Pairs run in
            /// order, and each one sees the text left by the pair before it. Pattern and
            /// replacement follow .NET Regex syntax, so characters such as '.' or '$' in them have
            /// regex meaning.
            /// </summary>
            private static void ReplaceInAttribute(System.Xml.Linq.XElement element, string pattern, string replacement, params BridaNia.RuntimeCommon.Pair<string, string>[] childReplacements) {
                string value = BridaNia.FrameworkExtensions.XmlExtensions.GetAttribute(element, cr.ahy(55515));
                // Elements with a missing or empty attribute are skipped entirely, and so are
                // their children.
                if ((BridaNia.RuntimeCommon.StringUtils.IsEmpty(value) == false)) {
                    string original = value;
                    value = System.Text.RegularExpressions.Regex.Replace(value, pattern, replacement, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    // Children are only rewritten when the parent's value actually changed, tying
                    // the child edits to a successful parent match.
                    if ((value != original)) {
                        element.SetAttributeValue(cr.ahy(55515), value);
                        foreach (System.Xml.Linq.XElement child in element.Elements(cr.ahy(55507))) {
                            foreach (BridaNia.RuntimeCommon.Pair<string, string> childReplacement in childReplacements) {
                                // The recursive call passes no child replacements, so only direct
                                // children are rewritten and grandchildren are never visited.
                                BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.ReplaceInAttribute(child, childReplacement.First, childReplacement.Second);
                            }
                        }
                    }
                }
            }
            
            /// <summary>
            /// Returns the element's own key from its cr.ahy(55498) attribute when it has one.
            /// Otherwise it climbs the ancestors until one has a key or the fragment root is
            /// reached, where the key comes from ju(fragmentKey). Along the way it collects, for
            /// each keyless element whose tag maps to a local key, that local key into a suffix
            /// appended to the found key. Example: the element's tag maps to X, its parent's tag
            /// maps to Y, and the grandparent has key K; the suffix grows to sepX, then sepYsepX,
            /// and the result is ObjectKey.Parse of K + sepYsepX, where sep is cr.ahy(55494).
            /// </summary>
            private static BridaNia.ObjectKeys.ObjectKey GetElementKey(string fragmentKey, System.Xml.Linq.XElement element) {
                BridaNia.ObjectKeys.ObjectKey key = BridaNia.Model.Implementation.Oml.OmlAttrParser.GetKey(BridaNia.FrameworkExtensions.XmlExtensions.GetAttribute(element, cr.ahy(55498)));
                if ((key == null)) {
                    // The suffix starts empty, so when a keyed ancestor is found with no mapped
                    // tags in between, the ancestor's key is returned unchanged.
                    string suffix = string.Empty;
                    System.Xml.Linq.XElement current = default(System.Xml.Linq.XElement);
                    // The first pass examines element itself, so its own tag contributes the
                    // innermost part of the suffix.
                    do {
                        current = ((current == null) 
                                    ? element
                                    : current.Parent);
                        // Reaching the fragment root ends the walk even though the root carries no
                        // key attribute, taking the key from the fragment key instead.
                        if (BridaNia.Model.Implementation.Oml.Oml.IsFragment(current)) {
                            key = BridaNia.Model.Implementation.Oml.Oml.ju(fragmentKey);
                            break;
                        }
                        // The loop ends only when a key is found, either on an ancestor or at the
                        // fragment root.
                        key = BridaNia.Model.Implementation.Oml.OmlAttrParser.GetKey(BridaNia.FrameworkExtensions.XmlExtensions.GetAttribute(current, cr.ahy(55498)));
                        if ((key == null)) {
                            // Tags that map to no local key (the default LocalKeyValue) add
                            // nothing to the suffix and are just passed through.
                            BridaNia.ObjectKeys.LocalKeyValue localKey = BridaNia.Model.Implementation.Oml.ModelTagNames.TagNameToLocalKey(current.Name.ToString());
                            if ((localKey != default(BridaNia.ObjectKeys.LocalKeyValue))) {
                                // Prepending keeps outer ancestors to the left, so the suffix
                                // reads from the keyed ancestor down to the element.
                                suffix = (cr.ahy(55494) + (localKey.ToString() + suffix));
                            }
                        }
                    }
                    while ((key == null));
                    // The combined text is parsed again rather than concatenated as a key, so the
                    // result is a fresh ObjectKey built from the path string.
                    if ((BridaNia.RuntimeCommon.StringUtils.IsEmpty(suffix) == false)) {
                        key = BridaNia.ObjectKeys.ObjectKey.Parse((key.ToString() + suffix));
                    }
                }
                return key;
            }
            
            /// <summary>
            /// Gives the collection an element belongs to, judged by its parent. A parent that is
            /// the fragment root defers to jv(fragmentKey), and any other parent's tag name is
            /// converted with ToCollectionIndex.
            /// </summary>
            private static BridaNia.MetaModel.CompoundKeys.CollectionIndex GetCollectionIndex(string fragmentKey, System.Xml.Linq.XElement element) {
                if (BridaNia.Model.Implementation.Oml.Oml.IsFragment(element.Parent)) {
                    return BridaNia.Model.Implementation.Oml.Oml.jv(fragmentKey);
                }
                // Element.Parent must be non-null here, so this is meant for elements that sit
                // below some container element.
                return BridaNia.MetaModel.CompoundKeys.CollectionIndexExtensions.ToCollectionIndex(element.Parent.Name.ToString());
            }
            
            /// <summary>
            /// Convenience overloads: the CollectionIndex forms convert to the tag string and the
            /// three-argument forms pass a null ownerKey, all ending in the string and ownerKey
            /// overload.
            /// </summary>
            private static void RenameElements(BridaNia.Model.Implementation.Oml.Oml oml, string oldName, string newName, BridaNia.MetaModel.CompoundKeys.CollectionIndex collection) {
                BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.RenameElements(oml, oldName, newName, collection.ToString());
            }
            
            private static void RenameElements(BridaNia.Model.Implementation.Oml.Oml oml, string oldName, string newName, string collection) {
                BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.RenameElements(oml, oldName, newName, collection, null);
            }
            
            private static void RenameElements(BridaNia.Model.Implementation.Oml.Oml oml, string oldName, string newName, BridaNia.MetaModel.CompoundKeys.CollectionIndex collection, string ownerKey) {
                BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.RenameElements(oml, oldName, newName, collection.ToString(), ownerKey);
            }
            
            /// <summary>
            /// Renames elements tagged oldName to newName inside fragments whose key starts with
            /// the collection name plus ObjectKey.SyntheticFragmentBase. It then rewrites, across
            /// all fragments, attribute values that begin with oldName and a separator and continue
            /// with one of the renamed keys. The first phase records which keys were renamed, and
            /// the second phase uses that record to decide which attribute values to rewrite. If no
            /// element was renamed, the method returns before the second phase and before touching
            /// any flags.
            /// </summary>
            private static void RenameElements(BridaNia.Model.Implementation.Oml.Oml oml, string oldName, string newName, string collection, string ownerKey) {
                bool changed = false;
                // Collects the raw key text of each renamed element, its normalized form when the
                // key is not local, and oldName itself for elements without a key.
                System.Collections.Generic.HashSet<string> renamedKeys = new System.Collections.Generic.HashSet<string>();
                // Only synthetic fragments of this collection are searched for elements, whereas
                // the later attribute pass covers every fragment.
                foreach (string fragmentKey in System.Linq.Enumerable.Where(oml.hq.Keys, (key) => key.StartsWith((collection + BridaNia.ObjectKeys.ObjectKey.SyntheticFragmentBase)))) {
                    System.Xml.Linq.XElement fragment = BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.ok(oml, fragmentKey);
                    bool fragmentChanged = false;
                    // Selects oldName elements whose own cr.ahy(55343) value differs from
                    // cr.ahy(55331), whose parent has exactly that value, and whose parent has no
                    // cr.ahy(55498) attribute. ToArray takes a snapshot so renaming does not
                    // disturb the Descendants enumeration.
                    foreach (System.Xml.Linq.XElement element in System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(System.Linq.Enumerable.Where(fragment.Descendants(oldName), (candidate) => (BridaNia.FrameworkExtensions.XmlExtensions.GetAttribute(candidate, cr.ahy(55343)) != cr.ahy(55331))), (candidate) => ((candidate.Parent != null) 
                                            && ((BridaNia.FrameworkExtensions.XmlExtensions.GetAttribute(candidate.Parent, cr.ahy(55343)) == cr.ahy(55331)) 
                                            && BridaNia.RuntimeCommon.StringUtils.IsEmpty(BridaNia.FrameworkExtensions.XmlExtensions.GetAttribute(candidate.Parent, cr.ahy(55498)))))))) {
                        // The attribute is read three times here; an element without it falls to
                        // the else branch instead.
                        if ((BridaNia.FrameworkExtensions.XmlExtensions.GetAttribute(element, cr.ahy(55491)) != null)) {
                            renamedKeys.Add(BridaNia.FrameworkExtensions.XmlExtensions.GetAttribute(element, cr.ahy(55491)));
                            BridaNia.ObjectKeys.ObjectKey elementKey = BridaNia.ObjectKeys.ObjectKey.Parse(BridaNia.FrameworkExtensions.XmlExtensions.GetAttribute(element, cr.ahy(55491)));
                            // Local keys are recorded only in their raw form; non-local keys also
                            // get ToString of the parsed key, in case that text differs from the
                            // attribute.
                            if ((elementKey.IsLocal == false)) {
                                renamedKeys.Add(elementKey.ToString());
                            }
                        }
                        else {
                            // Keyless elements are tracked by the tag name itself, so the
                            // attribute pass can also match values whose segment after the prefix
                            // is oldName.
                            renamedKeys.Add(oldName);
                        }
                        // RenameTo changes only the tag; attributes and children stay with the
                        // element.
                        BridaNia.FrameworkExtensions.XmlExtensions.RenameTo(element, newName);
                        fragmentChanged = true;
                    }
                    // Fragments with no renamed element are neither marked as changed nor passed
                    // to oj.
                    if ((fragmentChanged == false)) {
                        continue;
                    }
                    changed = true;
                    BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.oj(oml, fragmentKey, fragment);
                }
                if ((changed == false)) {
                    return;
                }
                // Reached only after at least one fragment changed, so unaffected models keep
                // their hash version and flags.
                oml.Header.HashAlgorithmVersion = -1;
                oml.NeedsFullVerify = true;
                oml.NeedsReferersRebuild = true;
                oml.NeedsRebindDataRebuild = true;
                // The second pass covers every fragment, because attribute values that name the
                // renamed elements can live outside the synthetic fragments.
                foreach (string fragmentKey in oml.hq.Keys) {
                    System.Xml.Linq.XElement fragment = BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.ok(oml, fragmentKey);
                    bool fragmentChanged = false;
                    foreach (System.Xml.Linq.XAttribute attribute in System.Linq.Enumerable.SelectMany(fragment.Descendants(), (element) => element.Attributes())) {
                        // Requires the value to begin with oldName plus cr.ahy(55359), and a
                        // renamed key followed by cr.ahy(55353) to start exactly where that prefix
                        // ends. Example: an oldName of length 4 and a separator of length n puts
                        // the required key at offset 4+n. IndexOf searches forward from that
                        // offset, so equality means the key sits right at that offset and not
                        // further along.
                        if ((attribute.Value.StartsWith((oldName + cr.ahy(55359))) 
                                    && System.Linq.Enumerable.Any(renamedKeys, (key) => (attribute.Value.IndexOf((key + cr.ahy(55353)), (oldName.Length + cr.ahy(55359).Length)) == (oldName.Length + cr.ahy(55359).Length))))) {
                            fragmentChanged = true;
                            // Only the leading oldName is swapped; everything after the prefix,
                            // including the matched key, is kept.
                            attribute.Value = (newName + (cr.ahy(55359) + attribute.Value.Substring((oldName.Length + cr.ahy(55359).Length))));
                        }
                    }
                    if (fragmentChanged) {
                        BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.oj(oml, fragmentKey, fragment);
                    }
                }
            }
            
            /// <summary>
            /// Overload that turns the CollectionIndex into its string name and delegates.
            /// </summary>
            private static void RenameTags(BridaNia.Model.Implementation.Oml.Oml oml, string oldName, string newName, BridaNia.MetaModel.CompoundKeys.CollectionIndex collection) {
                BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.RenameTags(oml, oldName, newName, collection.ToString());
            }
            
            /// <summary>
            /// Renames every oldName element in this collection's synthetic fragments without the
            /// parent and key filters of RenameElements. It then rewrites oldName wherever it
            /// appears between separators in any attribute value of any fragment. As in
            /// RenameElements, nothing is flagged and the attribute pass is skipped when no element
            /// was renamed.
            /// </summary>
            private static void RenameTags(BridaNia.Model.Implementation.Oml.Oml oml, string oldName, string newName, string collection) {
                bool changed = false;
                foreach (string fragmentKey in System.Linq.Enumerable.Where(oml.hq.Keys, (key) => key.StartsWith((collection + BridaNia.ObjectKeys.ObjectKey.SyntheticFragmentBase)))) {
                    System.Xml.Linq.XElement fragment = BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.ok(oml, fragmentKey);
                    bool fragmentChanged = false;
                    // ToArray snapshots the matches before renaming, as the live Descendants
                    // sequence would change under RenameTo.
                    foreach (System.Xml.Linq.XElement element in System.Linq.Enumerable.ToArray(fragment.Descendants(oldName))) {
                        BridaNia.FrameworkExtensions.XmlExtensions.RenameTo(element, newName);
                        fragmentChanged = true;
                    }
                    if (fragmentChanged) {
                        changed = true;
                        BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.oj(oml, fragmentKey, fragment);
                    }
                }
                if ((changed == false)) {
                    return;
                }
                // The same header and flag updates as RenameElements, applied only after some
                // rename happened.
                oml.Header.HashAlgorithmVersion = -1;
                oml.NeedsFullVerify = true;
                oml.NeedsReferersRebuild = true;
                oml.NeedsRebindDataRebuild = true;
                // Every fragment is rescanned because any attribute value may embed the old tag as
                // a path segment.
                foreach (string fragmentKey in oml.hq.Keys) {
                    System.Xml.Linq.XElement fragment = BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.ok(oml, fragmentKey);
                    bool fragmentChanged = false;
                    foreach (System.Xml.Linq.XAttribute attribute in System.Linq.Enumerable.SelectMany(fragment.Descendants(), (element) => element.Attributes())) {
                        // Matches oldName surrounded by cr.ahy(55353) on both sides, so a tag name
                        // that merely contains oldName as a substring is not replaced; Replace
                        // then swaps every such occurrence in the value.
                        if (attribute.Value.Contains((cr.ahy(55353) + (oldName + cr.ahy(55353))))) {
                            fragmentChanged = true;
                            attribute.Value = attribute.Value.Replace((cr.ahy(55353) + (oldName + cr.ahy(55353))), (cr.ahy(55353) + (newName + cr.ahy(55353))));
                        }
                        else if (attribute.Value.Contains((cr.ahy(55353) + (oldName + cr.ahy(55355))))) {
                            // Used only when the first form is absent, this handles oldName
                            // followed by cr.ahy(55355); a value holding both forms gets only the
                            // first form replaced.
                            fragmentChanged = true;
                            attribute.Value = attribute.Value.Replace((cr.ahy(55353) + (oldName + cr.ahy(55355))), (cr.ahy(55353) + (newName + cr.ahy(55355))));
                        }
                    }
                    if (fragmentChanged) {
                        BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.oj(oml, fragmentKey, fragment);
                    }
                }
            }
            
            /// <summary>
            /// Replaces every synthetic fragment attached to a collection element with that
            /// fragment's content, scanning each fragment for elements tagged with the collection.
            /// The key list is copied first because inlining deletes fragments while the loop runs.
            /// </summary>
            private static void InlineSyntheticFragments(BridaNia.Model.Implementation.Oml.Oml oml, BridaNia.MetaModel.CompoundKeys.CollectionIndex collection) {
                string[] keys = System.Linq.Enumerable.ToArray(oml.hq.Keys);
                for (int index = 0; (index < keys.Length); index = (index + 1)) {
                    string fragmentKey = keys[index];
                    // Skips keys that have left oml.hq since the snapshot, such as synthetic
                    // fragments already inlined into an earlier owner.
                    if (oml.hq.ContainsKey(fragmentKey)) {
                        System.Xml.Linq.XElement fragment = BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.ok(oml, fragmentKey);
                        bool changed = false;
                        foreach (System.Xml.Linq.XElement element in System.Linq.Enumerable.ToArray(fragment.Descendants(collection.ToString()))) {
                            // For the fragment keyed cr.ahy(55349), the first collection element
                            // sets NeedsSignatureRegeneration and stops the loop, so that fragment
                            // is never inlined or passed to oj.
                            if ((fragmentKey == cr.ahy(55349))) {
                                oml.NeedsSignatureRegeneration = true;
                                break;
                            }
                            // The non-short-circuit | makes every element get its inline attempt,
                            // even after one has already succeeded.
                            changed = (changed | BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.InlineSyntheticFragment(oml, collection, element, fragmentKey));
                        }
                        // Only the outer fragment is passed to oj here; the absorbed synthetic
                        // fragment goes through oml.DeleteFragment instead.
                        if (changed) {
                            BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.oj(oml, fragmentKey, fragment);
                        }
                    }
                }
            }
            
            /// <summary>
            /// Inlines one collection element when its cr.ahy(55343) value equals cr.ahy(55331). It
            /// finds the synthetic fragment through oml.jq using the key of the element's parent
            /// and moves that fragment's content into the element. Returns false, leaving the
            /// element untouched, when the marker is absent or oml.hq has no fragment under that
            /// key.
            /// </summary>
            private static bool InlineSyntheticFragment(BridaNia.Model.Implementation.Oml.Oml oml, BridaNia.MetaModel.CompoundKeys.CollectionIndex collection, System.Xml.Linq.XElement element, string fragmentKey) {
                bool inlined = false;
                if ((BridaNia.FrameworkExtensions.XmlExtensions.GetAttribute(element, cr.ahy(55343)) == cr.ahy(55331))) {
                    // The owner is the element's parent, so element must not be the fragment root;
                    // GetElementKey supplies a derived key when the parent has none.
                    BridaNia.ObjectKeys.ObjectKey ownerKey = BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.GetElementKey(fragmentKey, element.Parent);
                    string syntheticKey = oml.jq(ownerKey, collection);
                    if (oml.hq.ContainsKey(syntheticKey)) {
                        System.Xml.Linq.XElement syntheticFragment = BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.ok(oml, syntheticKey);
                        string attributeValue = BridaNia.FrameworkExtensions.XmlExtensions.GetAttribute(syntheticFragment, cr.ahy(55327));
                        // Nested collection elements inside the synthetic fragment are inlined
                        // first, so their content is already in place before this fragment's nodes
                        // are copied. Their return values are ignored and the synthetic fragment
                        // is not passed to oj.
                        foreach (System.Xml.Linq.XElement nested in System.Linq.Enumerable.ToArray(syntheticFragment.Descendants(collection.ToString()))) {
                            BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.InlineSyntheticFragment(oml, collection, nested, syntheticKey);
                        }
                        // All of the element's attributes, including the marker that selected it,
                        // are dropped so it no longer reads as a reference to a separate fragment.
                        element.RemoveAttributes();
                        // Only the cr.ahy(55327) attribute of the synthetic root is carried over,
                        // and only when it is non-empty.
                        if ((BridaNia.RuntimeCommon.StringUtils.IsEmpty(attributeValue) == false)) {
                            BridaNia.FrameworkExtensions.XmlExtensions.AddAttribute(element, cr.ahy(55327), attributeValue);
                        }
                        // LINQ to XML clones a node that already has a parent when it is added, so
                        // the element receives copies and the source fragment is left intact while
                        // being enumerated.
                        foreach (System.Xml.Linq.XNode node in syntheticFragment.Nodes()) {
                            element.Add(node);
                        }
                        // The synthetic fragment is deleted only after its content has been copied
                        // in.
                        oml.DeleteFragment(syntheticKey);
                        inlined = true;
                    }
                }
                return inlined;
            }
            
            /// <summary>
            /// Moves elements unchanged into the target container, appending them and keeping their
            /// keys.
            /// </summary>
            private static void MoveElements(BridaNia.Model.Implementation.Oml.Oml oml, BridaNia.MetaModel.CompoundKeys.CollectionIndex from, BridaNia.MetaModel.CompoundKeys.CollectionIndex to, System.Func<System.Xml.Linq.XElement, bool> filter) {
                BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.MoveElements(oml, from, to, filter, (element, target) => {
                            target.Add(element);
                        }, (key) => key);
            }
            
            /// <summary>
            /// Moves each direct child of a container tagged from, if it passes filter, into a
            /// sibling container tagged to, creating that container under the same parent when
            /// missing. For every moved element it records its tag with the old and new compound
            /// key parts. If anything was recorded, those triplets go to oa after all fragments are
            /// done. move chooses where inside the target the element lands, and mapKey can give it
            /// a new key, which is then written to its cr.ahy(55311) attribute.
            /// </summary>
            private static void MoveElements(BridaNia.Model.Implementation.Oml.Oml oml, BridaNia.MetaModel.CompoundKeys.CollectionIndex from, BridaNia.MetaModel.CompoundKeys.CollectionIndex to, System.Func<System.Xml.Linq.XElement, bool> filter, System.Action<System.Xml.Linq.XElement, System.Xml.Linq.XElement> move, System.Func<BridaNia.ObjectKeys.ObjectKey, BridaNia.ObjectKeys.ObjectKey> mapKey) {
                // Each triplet holds the element tag, the from part with the old key, and the to
                // part with the new key, each serialized as a string.
                System.Collections.Generic.List<BridaNia.RuntimeCommon.Triplet<string, string, string>> movedKeys = new System.Collections.Generic.List<BridaNia.RuntimeCommon.Triplet<string, string, string>>();
                foreach (string fragmentKey in oml.hq.Keys) {
                    System.Xml.Linq.XElement fragment = BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.ok(oml, fragmentKey);
                    bool changed = false;
                    // Elements() over the container descendants keeps only direct children, and
                    // ToArray snapshots them because each one is detached during the loop.
                    foreach (System.Xml.Linq.XElement element in System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(System.Xml.Linq.Extensions.Elements(fragment.Descendants(from.ToString())), filter))) {
                        // For the fragment keyed cr.ahy(55317), the first matching element sets
                        // NeedsSignatureRegeneration and ends the loop, so that fragment is
                        // neither changed nor passed to oj.
                        if ((fragmentKey == cr.ahy(55317))) {
                            oml.NeedsSignatureRegeneration = true;
                            break;
                        }
                        // The key is derived while the element is still in its original place,
                        // since GetElementKey climbs the element's current ancestors.
                        BridaNia.ObjectKeys.ObjectKey oldKey = BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.GetElementKey(fragmentKey, element);
                        BridaNia.ObjectKeys.ObjectKey newKey = mapKey(oldKey);
                        // The record is made before the key attribute is rewritten and before the
                        // element moves, capturing its old location.
                        movedKeys.Add(BridaNia.RuntimeCommon.Triplet.Create(element.Name.ToString(), new BridaNia.MetaModel.CompoundKeys.CompoundKeyPart(BridaNia.MetaModel.CompoundKeys.CollectionIndexExtensions.ToLocalKeyValue(from), oldKey).SerializeToString(), new BridaNia.MetaModel.CompoundKeys.CompoundKeyPart(BridaNia.MetaModel.CompoundKeys.CollectionIndexExtensions.ToLocalKeyValue(to), newKey).SerializeToString()));
                        // With the default identity mapKey the same key object comes back, so no
                        // attribute is written.
                        if ((oldKey != newKey)) {
                            // The format string passed to ToString depends on whether newKey has a
                            // Parent: cr.ahy(55301) without one and cr.ahy(55307) with one.
                            element.SetAttributeValue(cr.ahy(55311), newKey.ToString(((newKey.Parent == null) 
                                                ? cr.ahy(55301)
                                                : cr.ahy(55307))));
                        }
                        // The target must be found while the element is still attached, because
                        // element.Parent.Parent is null once it has been removed.
                        System.Xml.Linq.XElement target = BridaNia.FrameworkExtensions.XmlExtensions.GetOrCreateElement(element.Parent.Parent, to.ToString());
                        // Detaching first means the move adds this element itself to the target
                        // rather than a clone, as LINQ to XML copies nodes that still have a
                        // parent.
                        element.Remove();
                        move(element, target);
                        changed = true;
                    }
                    if ((changed == false)) {
                        continue;
                    }
                    BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.oj(oml, fragmentKey, fragment);
                }
                // Flags and oa run once for the whole batch, and only if at least one element
                // moved.
                if ((BridaNia.RuntimeCommon.CollectionsExtensions.IsEmpty(movedKeys) == false)) {
                    oml.Header.HashAlgorithmVersion = -1;
                    oml.NeedsFullVerify = true;
                    // oa receives the complete list from every fragment in a single call.
                    BridaNia.Model.Implementation.Oml.Oml.FragmentUpgrader.oa(oml, movedKeys);
                }
            }
        }
    }
}
