/*
 * Helper types for the Oml model's XML upgrade and refactoring passes. Most are small classes
 * whose public fields hold the state that a filter, matcher or action needs, with one method that
 * serves as a predicate, selector or RefactorAction over XElement trees. Two classes hold static
 * delegate caches that are filled on first use and reused afterwards. The upgrade classes rewrite
 * elements in place and call PerformRefactor only when they found something to change.
 * TableRecordUpgrade carries state between passes: its structure list and key map are filled while
 * TableRecord elements are extracted, and RestoreSystemIds later reads that map.
 */
#region referenced namespaces
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;
#endregion

namespace BridaNia.Model.Implementation.Oml {
    public sealed partial class Oml: IDisposable {

        private static partial class Helpers {

            /// <summary>
            /// Element type names. IsNotRecordType and IsNotRecordListType compare against these
            /// with ordinal, case-sensitive string inequality.
            /// </summary>
            public static class Constants {
                public const string RecordType = "RecordType";
                public const string RecordListType = "RecordListType";
            }

            /// <summary>
            /// Signature shared by the per-collection passes in this file: the collection key, the
            /// element to process, and a function that yields an element's key.
            /// ExtractTableRecordStructures, RestoreSystemIds, UpgradeOptionalConditions and both
            /// rename Apply methods match it.
            /// </summary>
            public delegate void RefactorAction(string key, XElement element, Func<XElement, string> elementKey);

            internal static partial class Conditions {
                public static class Aggregates {
                    /// <summary>
                    /// Turns the conditions of an Aggregate element into a literal by replacing the
                    /// first "ConditionMarker" run with ''true''. The replaced span runs from the
                    /// marker through the first quote after it plus the two characters that follow.
                    /// For example, "A ConditionMarker'x' B" gives start 2, quote 17 and end 19,
                    /// and the result is "A ''true'' B". Non-aggregate elements, conditions without
                    /// the marker, and values with no quote or too few trailing characters are left
                    /// unchanged.
                    /// </summary>
                    public static void ReplaceConditionLiteral(XElement element)
                    {
                        bool isAggregate = element.Name == Name.Aggregate;
                        if (!isAggregate)
                        {
                            return;
                        }
                        XElement conditions = ExtractConditions(element);
                        string value = conditions.Value;
                        int start = value.IndexOf("ConditionMarker");
                        if (start < 0)
                        {
                            return;
                        }
                        int quote = value.IndexOf("'", start);
                        int end = quote + 2;
                        // The guard needs end + 1 to stay within the string, because Substring(end
                        // + 1) is called next. Without it, a marker near the end of the text would
                        // throw.
                        if (quote < 0 || end + 1 > value.Length) return;
                        value = value.Substring(0, start) + "''true''" + value.Substring(end + 1);
                        conditions.Value = value;
                    }
                }
            }

            /// <summary>
            /// Equality comparer for ObjectKey in which transient keys compare by their transient
            /// id alone, and all other keys use ObjectKey's own equality. A transient key never
            /// equals a non-transient one.
            /// </summary>
            internal class TransientKeyComparer
                : IEqualityComparer<ObjectKey> {
                public bool Equals(ObjectKey key1, ObjectKey key2) {
                    bool isTransient1 = IsTransientKey(key1);
                    bool isTransient2 = IsTransientKey(key2);
                    if (isTransient1 != isTransient2) {
                        return false;
                    }
                    if (IsTransientKey(key1)) {
                        return GetTransientKeyId(key1) == GetTransientKeyId(key2);
                    }
                    return key1.Equals(key2);
                }
                /// <summary>
                /// Matches Equals: transient keys hash their id, so two transient keys that Equals
                /// treats as equal always land in the same bucket.
                /// </summary>
                public int GetHashCode(ObjectKey key) {
                    if (IsTransientKey(key)) {
                        return GetTransientKeyId(key).GetHashCode();
                    }
                    return key.GetHashCode();
                }
                public static readonly TransientKeyComparer Instance = new TransientKeyComparer();
            }

            /// <summary>
            /// Static delegate caches together with the instance methods they wrap. Each Select
            /// method fills its predicate cache on first call and reuses it afterwards. The caches
            /// are reset only by assigning the static field.
            /// </summary>
            [Serializable]
            internal sealed class HelperLambdas
            {
                public static Action<XElement> ResetDatabaseTypeCache;
                public static Action<XElement> RefactorFormulasCache;
                public static Func<XElement, bool> IsElementChildCache;
                public static Func<XElement, string> ProvenanceMarkerCache;
                public static Func<XElement, string> FormulaAttributeNameCache;
                public static Func<XElement, string, string> SegmentationKindCache;
                public static Func<string, string> SanitizationKeyCache;
                public static Func<XAttribute, bool> IsExpressionAttribute1Cache;
                public static Func<XElement, IEnumerable<XAttribute>> SelectExpressionAttributes1Cache;
                public static MatchEvaluator JoinTagsCache;
                public static Action<XElement> ClearSystemRolesCache;
                public static Func<string, string> WellKnownAttributeCache;
                public static Func<XElement, IEnumerable<XElement>> ChildrenCache;
                public static Func<XElement, IEnumerable<XElement>> BindingSitesCache;
                public static Func<XElement, IEnumerable<XElement>> StructuresCache;
                public static Func<string, bool> IsNotRecordTypeCache;
                public static Func<XAttribute, bool> IsExpressionAttribute2Cache;
                public static Func<XElement, IEnumerable<XAttribute>> SelectExpressionAttributes2Cache;
                public static Func<string, bool> IsNotRecordListTypeCache;
                public static Func<XAttribute, bool> IsExpressionAttribute3Cache;
                public static Func<XElement, IEnumerable<XAttribute>> SelectExpressionAttributes3Cache;
                public static Action<XElement, XElement> AppendToCache;
                public static Func<ObjectKey, ObjectKey> IdentityCache;
                public static Func<XAttribute, bool> IsExpressionAttribute4Cache;
                public static Func<XElement, IEnumerable<XAttribute>> SelectExpressionAttributes4Cache;
                public static Func<XElement, string, string> KeepValue1Cache;
                public static Func<XElement, string, string> KeepValue2Cache;
                public static readonly HelperLambdas Instance = new HelperLambdas();
                /// <summary>
                /// If the Database child has a type attribute equal to the literal "x"
                /// (case-insensitive), it is replaced with the SqlServer DBMS type name. Any other
                /// value, or a missing Database child, is left alone.
                /// </summary>
                internal void ResetDatabaseType(XElement element)
                {
                    XElement database = element.Element(CollectionIndex.Database.ToString());
                    if (database != null && StringUtils.EqualsIgnoreCase(database.GetAttribute(DatabaseXmlDescriptor.TypeAttribute), "x"))
                    {
                        database.SetAttributeValue(DatabaseXmlDescriptor.TypeAttribute, DBMSType.SqlServer.ToString());
                    }
                }
                internal void RefactorFormulas(XElement element)
                {
                    RefactorAdvancedFormulas(element);
                }
                internal bool IsElementChild(XElement element)
                {
                    // The element must have a parent and a grandparent, or this throws. The check
                    // is on the grandparent's local name only, so namespaces are ignored.
                    return element.Parent.Parent.Name.LocalName == "Element";
                }
                internal string GetProvenanceMarker(XElement element)
                {
                    // Only the Logic element name gets the Logic marker. Every other element name
                    // falls through to the Data marker.
                    if (element.Name == ProvenanceFormat.Logic.Name) return ProvenanceFormat.Logic.Marker;
                    return ProvenanceFormat.Data.Marker;
                }
                internal string GetFormulaAttributeName(XElement element)
                {
                    // The element argument is ignored. The result is always the local name of the
                    // expression formula property.
                    return BridaNia.Model.Implementation.Expressions.ExpressionProperties.ExpressionFormula.Name.LocalName;
                }
                internal string NormalizeSegmentationKind(XElement element, string value)
                {
                    // Case-insensitive match against the enum name, so "PRODUCER" yields
                    // "Producer". Any value that does not match, such as "x", yields "Consumer".
                    bool isProducer = StringUtils.EqualsIgnoreCase(value, SegmentationKind.Producer.ToString());
                    SegmentationKind kind;
                    if (isProducer)
                    {
                        kind = SegmentationKind.Producer;
                    }
                    else
                    {
                        kind = SegmentationKind.Consumer;
                    }
                    SegmentationKind result = kind;
                    return result.ToString();
                }
                internal string GetSanitizationExtensionKey(string value)
                {
                    // The input value is ignored. The same extension key is returned for every
                    // call.
                    return RuntimeCommon.Constants.SanitizationExtensionKey.ToString();
                }
                internal IEnumerable<XAttribute> SelectExpressionAttributes1(XElement element)
                {
                    return element.Attributes().Where(IsExpressionAttribute1Cache ?? (IsExpressionAttribute1Cache = new Func<XAttribute, bool>(Instance.IsExpressionAttribute1)));
                }
                internal bool IsExpressionAttribute1(XAttribute attribute)
                {
                    // An attribute counts as an expression when the pair (owning element's local
                    // name, attribute local name) is in the expression-attribute set. The parent
                    // is never null here, because the attributes come from element.Attributes().
                    // The same lookup is repeated in IsExpressionAttribute2 through 4.
                    return GetExpressionAttributes().Contains(Pair.Create(attribute.Parent.Name.LocalName, attribute.Name.LocalName));
                }
                internal string JoinTags(Match match)
                {
                    // Used as a regex MatchEvaluator. The replacement keeps only the text captured
                    // by the begin-tag and end-tag groups, so any other text in the match is
                    // dropped.
                    return match.Groups[ExpressionTagHelper.BeginTag].Value + match.Groups[ExpressionTagHelper.EndTag].Value;
                }
                internal void ClearSystemRoles(XElement element)
                {
                    XElement systemRoles = element.Element(CollectionIndex.SystemRoles.ToString());
                    if (systemRoles != null)
                    {
                        // RemoveAll clears both the attributes and the child nodes of SystemRoles.
                        // The SystemRoles element itself stays under its parent.
                        systemRoles.RemoveAll();
                    }
                }
                internal string ToWellKnownAttribute(string name)
                {
                    return GetWellKnownAttribute(name);
                }
                internal IEnumerable<XElement> GetChildren(XElement element)
                {
                    return element.Elements();
                }
                internal IEnumerable<XElement> GetBindingSites(XElement element)
                {
                    return element.XPathSelectElements(XPathConstants.BindingSitesPath);
                }
                internal IEnumerable<XElement> GetStructures(XElement element)
                {
                    // Assumes a Structures child exists. If it is missing, the Element call
                    // returns null and the Elements call throws.
                    return element.Element(CollectionIndex.Structures.ToString()).Elements();
                }
                internal bool IsNotRecordType(string type)
                {
                    return type != Constants.RecordType;
                }
                internal IEnumerable<XAttribute> SelectExpressionAttributes2(XElement element)
                {
                    return element.Attributes().Where(IsExpressionAttribute2Cache ?? (IsExpressionAttribute2Cache = new Func<XAttribute, bool>(Instance.IsExpressionAttribute2)));
                }
                internal bool IsExpressionAttribute2(XAttribute attribute)
                {
                    return GetExpressionAttributes().Contains(Pair.Create(attribute.Parent.Name.LocalName, attribute.Name.LocalName));
                }
                internal bool IsNotRecordListType(string type)
                {
                    return type != Constants.RecordListType;
                }
                internal IEnumerable<XAttribute> SelectExpressionAttributes3(XElement element)
                {
                    return element.Attributes().Where(IsExpressionAttribute3Cache ?? (IsExpressionAttribute3Cache = new Func<XAttribute, bool>(Instance.IsExpressionAttribute3)));
                }
                internal bool IsExpressionAttribute3(XAttribute attribute)
                {
                    return GetExpressionAttributes().Contains(Pair.Create(attribute.Parent.Name.LocalName, attribute.Name.LocalName));
                }
                internal void AppendTo(XElement element, XElement parent)
                {
                    // LINQ to XML clones an element that already has a parent when it is added. In
                    // that case the original stays where it was, and the copy is appended under
                    // parent.
                    parent.Add(element);
                }
                internal ObjectKey Identity(ObjectKey key)
                {
                    return key;
                }
                internal IEnumerable<XAttribute> SelectExpressionAttributes4(XElement element)
                {
                    return element.Attributes().Where(IsExpressionAttribute4Cache ?? (IsExpressionAttribute4Cache = new Func<XAttribute, bool>(Instance.IsExpressionAttribute4)));
                }
                internal bool IsExpressionAttribute4(XAttribute attribute)
                {
                    return GetExpressionAttributes().Contains(Pair.Create(attribute.Parent.Name.LocalName, attribute.Name.LocalName));
                }
                internal string KeepValue1(XElement element, string value)
                {
                    return value;
                }
                internal string KeepValue2(XElement element, string value)
                {
                    return value;
                }
            }

            /// <summary>
            /// State for moving TableRecord definitions into anonymous structures. All list, map
            /// and set fields must be assigned before the methods run. ExtractTableRecordStructures
            /// fills compactElements, anonymousStructures and keyMappings. RestoreSystemIds later
            /// passes keyMappings on, so it only sees mappings added by extraction calls made
            /// before it.
            /// </summary>
            internal sealed class TableRecordUpgrade
            {
                public List<XElement> compactElements;
                public bool foundTableRecords;
                public List<XElement> anonymousStructures;
                public Dictionary<ObjectKey, CompoundKey> keyMappings;
                public Oml oml;
                public HashSet<string> namedKeyElements;
                internal void AddCompactProperties(XElement element)
                {
                    compactElements.Add(GetCompactProperties(element));
                }
                internal void ExtractTableRecordStructures(string key, XElement element, Func<XElement, string> elementKey)
                {
                    // The AnonymousStructures collection is skipped, so the structures this pass
                    // builds are never scanned again as TableRecord owners.
                    if (key == CollectionIndex.AnonymousStructures.ToString())
                    {
                        return;
                    }
                    bool changed = false;
                    foreach (XElement tableRecord in element.Descendants("TableRecord"))
                    {
                        // Only the outermost TableRecord of a nesting is converted. Inner ones are
                        // handled as part of their outer record's owner.
                        bool isNested = tableRecord.Parent.Name == "TableRecord";
                        if (isNested)
                            continue;
                        // Both flags are set before the IncludeSys check. A record skipped by that
                        // check still counts as found and still triggers PerformRefactor.
                        foundTableRecords = true;
                        changed = true;
                        XElement owner = tableRecord.Parent;
                        if (owner.GetAttribute("ExtendedProperties") == "IncludeSys")
                            continue;
                        ObjectKey ownerKey = ObjectKey.Parse(owner.GetAttribute("Id"));
                        // The column name joins the owner's element name and its key with "*". For
                        // example, owner element Variable with key Foo gives "Variable*Foo".
                        string columnName = owner.Name.LocalName + "*" + elementKey(owner);
                        ObjectKey structureKey = ExtractKeyFromParentAsObjectKey(ownerKey);
                        // The structure is addressed as a child of the root in the
                        // AnonymousStructures collection. The column key below is nested under
                        // this key.
                        ChildCompoundKey structureCompoundKey = new ChildCompoundKey(RootCompoundKey.Instance, CollectionIndex.AnonymousStructures.ToLocalKeyValue(), structureKey);
                        XElement structure = new XElement("Structure");
                        // The new structure is not attached to the document here. It is collected
                        // in anonymousStructures for later code to place.
                        anonymousStructures.Add(structure);
                        structure.SetAttributeValue("Id", structureKey);
                        // Compact properties are taken after Id is set and before the Attributes
                        // child is added.
                        compactElements.Add(GetCompactProperties(structure));
                        XElement attributes = new XElement(CollectionIndex.Attributes.ToString());
                        structure.AddElement(attributes);
                        XElement column = new XElement("Column");
                        attributes.AddElement(column);
                        // The column key is derived from the owner's old column key with "$iR"
                        // appended, so the same owner always maps to the same column key.
                        ObjectKey columnKey = KeyUpgrader.GetNewKeyFromString(GetOldColumnKeyFrom(ownerKey) + "$iR");
                        column.SetAttributeValue("Id", columnKey);
                        column.AddAttribute("IsMandatory", "IncludeSys");
                        column.AddAttribute("Name", columnName);
                        CompoundKey columnCompoundKey = new ChildCompoundKey(structureCompoundKey, CollectionIndex.Attributes.ToLocalKeyValue(), columnKey);
                        // Dictionary.Add throws if the same owner key was already mapped by an
                        // earlier call.
                        keyMappings.Add(ownerKey, columnCompoundKey);
                    }
                    if (changed)
                        PerformRefactor(oml, key, element);
                }
                internal string GetNamedKey(XElement element, string key)
                {
                    // Whether names are used in the key depends on whether the element's local
                    // name is listed in namedKeyElements.
                    return GetKeyWithNames(oml, element, key, namedKeyElements.Contains(element.Name.LocalName));
                }
                internal string GetComparableKey(XElement element, string key)
                {
                    return GetKeyWithComparableKeys(key, namedKeyElements.Contains(element.Name.LocalName));
                }
                internal void RestoreSystemIds(string key, XElement element, Func<XElement, string> elementKey)
                {
                    // SystemRoles is excluded from id restoration. Every other collection goes
                    // through RestoreSysIds with the mappings collected so far.
                    if (key == CollectionIndex.SystemRoles.ToString())
                    {
                        return;
                    }
                    RestoreSysIds(oml, key, element, keyMappings);
                }
            }

            internal sealed class OptionalConditionUpgrade
            {
                public Oml oml;
                /// <summary>
                /// Upgrades every OptCond and OptRangeCond under the element. A ValueChanged="true"
                /// attribute is added where it is missing. A non-empty CurrentWidgetValue other
                /// than the literal "null" becomes DefaultValue with "DefaultValuePrefix" in front,
                /// so "5" becomes "DefaultValuePrefix5".
                /// </summary>
                internal void UpgradeOptionalConditions(string key, XElement element, Func<XElement, string> elementKey)
                {
                    bool changed = false;
                    foreach (XElement condition in element.Descendants("OptCond").Concat(element.Descendants("OptRangeCond")))
                    {
                        bool hasValueChanged = condition.HasAttribute("ValueChanged");
                        if (!hasValueChanged)
                        {
                            condition.AddAttribute("ValueChanged", "true");
                        }
                        string currentValue = condition.GetAttribute("CurrentWidgetValue");
                        if (!StringUtils.IsEmpty(currentValue))
                        {
                            if (currentValue != "null")
                                condition.SetAttributeValue("DefaultValue", "DefaultValuePrefix" + currentValue);
                        }
                        // Set for every condition found, even if nothing on it was altered, so
                        // PerformRefactor runs whenever at least one such condition exists.
                        changed = true;
                    }
                    if (changed)
                        PerformRefactor(oml, key, element);
                }
            }

            internal sealed class WriterAdder
            {
                public Writer writer;
                internal void AddToWriter(XElement element)
                {
                    // Adapts Writer.AddElement to an Action<XElement>. The writer field must be
                    // assigned first.
                    writer.AddElement(element);
                }
            }

            /// <summary>
            /// Selects expression attributes from an explicit pair set instead of the shared one.
            /// Unlike the HelperLambdas version, the implicit-parameter attribute counts on any
            /// element.
            /// </summary>
            internal sealed class ExpressionAttributeFilter
            {
                public HashSet<Pair<string, string>> expressionAttributes;
                public Func<XAttribute, bool> isExpressionAttributeCache;
                public Func<XElement, IEnumerable<XAttribute>> selectExpressionAttributesCache;
                internal IEnumerable<XAttribute> SelectExpressionAttributes(XElement element)
                {
                    // The predicate delegate is created on first call and cached on this instance.
                    // expressionAttributes must be set before enumeration, because Where evaluates
                    // lazily.
                    return element.Attributes().Where(isExpressionAttributeCache ?? (isExpressionAttributeCache = new Func<XAttribute, bool>(IsExpressionAttribute)));
                }
                internal bool IsExpressionAttribute(XAttribute attribute)
                {
                    // The implicit-parameter check compares the full XName, including namespace.
                    // The set lookup uses local names only.
                    return attribute.Name == BridaNia.Model.Implementation.Expressions.ExpressionProperties.ImplicitParameter.Name || expressionAttributes.Contains(Pair.Create(attribute.Parent.Name.LocalName, attribute.Name.LocalName));
                }
            }

            internal sealed class ReferenceFilter
            {
                public IEnumerable<string> suffixes;
                public string nameReference;
                public Func<XElement, bool> referencesSuffixCache;
                public Func<XElement, bool> referencesNameCache;
                internal bool ReferencesSuffix(XElement element)
                {
                    // A fresh matcher captures this element's object reference, so each call tests
                    // its own value against the shared suffix list.
                    SuffixMatcher matcher = new SuffixMatcher();
                    matcher.reference = element.GetAttribute(BridaNia.Model.Implementation.Expressions.ExpressionProperties.ObjectReference.Name);
                    if (StringUtils.IsEmpty(matcher.reference))
                    {
                        // Elements with no object reference never match. An empty suffix list also
                        // yields false through Any.
                        return false;
                    }
                    return suffixes.Any(matcher.EndsWithSuffix);
                }
                internal bool ReferencesName(XElement element)
                {
                    // Exact, case-sensitive equality. A missing attribute matches only if
                    // nameReference has the same value GetAttribute returns for a missing
                    // attribute.
                    return element.GetAttribute(BridaNia.Model.Implementation.Expressions.ExpressionProperties.NameReference.Name) == nameReference;
                }
            }

            internal sealed class SuffixMatcher
            {
                public string reference;
                internal bool EndsWithSuffix(string suffix)
                {
                    return reference.EndsWith(suffix);
                }
            }

            internal sealed class ParentNameFilter
            {
                public string collectionName;
                public string parentName;
                public Func<XElement, bool> hasParentCache;
                internal bool HasParent(XElement element)
                {
                    // An empty parentName accepts every element. Otherwise the grandparent's full
                    // name must equal parentName, so the element needs a grandparent.
                    return StringUtils.IsEmpty(parentName) || element.Parent.Parent.Name == parentName;
                }
            }

            internal sealed class CollectionNameFilter
            {
                public bool includeAll;
                public ParentNameFilter parentFilter;
                public Func<XElement, bool> isInCollectionCache;
                internal bool IsInCollection(XElement element)
                {
                    // When includeAll is true, parentFilter is never read. Otherwise it must be
                    // non-null, and only the parent's local name is compared.
                    return includeAll || element.Parent.Name.LocalName == parentFilter.collectionName;
                }
            }

            internal sealed class AttributeValueFilter
            {
                public XAttribute attribute;
                internal bool ValueContains(string text)
                {
                    // Ordinal, case-sensitive substring test on the captured attribute's value.
                    return attribute.Value.Contains(text);
                }
            }

            internal sealed class PatternMatcher
            {
                public string pattern;
                public Func<string, bool> matchesCache;
                internal bool MatchesPattern(string value)
                {
                    // Closes over the pattern so the Oml.Matches overload taking a pattern can be
                    // passed as a Func<string, bool>.
                    return Oml.Matches(value, pattern);
                }
            }

            internal sealed class CollectionMatcher
            {
                public CollectionIndex collection;
                public Func<string, bool> matchesCache;
                internal bool MatchesCollection(string value)
                {
                    // Same as PatternMatcher, but uses the Oml.Matches overload that takes a
                    // collection index.
                    return Oml.Matches(value, collection);
                }
            }

            internal sealed class ConstantValue
            {
                public string value;
                internal string GetValue(XElement element)
                {
                    return value;
                }
            }

            /// <summary>
            /// Predicate and selector pair for swapping one exact value. IsOldValue picks the
            /// matches, and GetNewValue ignores its input and returns newValue.
            /// </summary>
            internal sealed class ValueReplacement
            {
                public string oldValue;
                public string newValue;
                internal bool IsOldValue(string value)
                {
                    return value == oldValue;
                }
                internal string GetNewValue(string value)
                {
                    return newValue;
                }
            }

            internal sealed class ElementValueFilter
            {
                public string value;
                public Func<XElement, bool> hasValueCache;
                internal bool HasValue(XElement element)
                {
                    // XElement.Value joins the text of all descendant text nodes. An element with
                    // child elements therefore matches only on that combined text.
                    return element.Value == value;
                }
            }

            internal sealed class SystemRoleFilter
            {
                public Guid[] keptRoles;
                internal bool IsRemovableSystemRole(XElement element)
                {
                    // Removable means the grandparent is the SystemRoles collection and the role's
                    // Id, parsed as a Guid, is not among keptRoles.
                    return element.Parent.Parent.Name.LocalName == CollectionIndex.SystemRoles.ToString() && !OmlAttrParser.GetGuid(element.GetAttribute(DbRelationshipPropertiesV2.IdKey)).IsOneOf(keptRoles);
                }
            }

            internal sealed class PropertyReader
            {
                public string propertyName;
                public string childName;
                public string defaultValue;
                internal string ReadProperty(XElement element)
                {
                    // Only the first part of the pair from GetOmlProperty is returned. The
                    // defaultValue is passed to GetOmlProperty for missing properties.
                    return GetOmlProperty(element, propertyName, childName, defaultValue).First;
                }
            }

            internal sealed class ConstantKey
            {
                public string key;
                internal string GetKey(XElement element)
                {
                    return key;
                }
            }

            internal sealed class RenameAction
            {
                public bool renamed;
                public Oml oml;
                public string newName;
                public Func<XElement, string> elementName;
                public Func<XElement, string, string> nameTransform;
                internal void Apply(string key, XElement element, Func<XElement, string> elementKey)
                {
                    // The flag is OR-accumulated, so once any call renames something it stays true
                    // across all later calls on this instance.
                    renamed |= PerformRename(oml, newName, elementName, nameTransform, key, element);
                }
            }

            internal sealed class SimpleRenameAction
            {
                public Oml oml;
                public string newName;
                internal void Apply(string key, XElement element, Func<XElement, string> elementKey)
                {
                    Rename(oml, newName, key, element);
                }
            }

            internal sealed class ContentCleaner
            {
                public Oml oml;
                internal void ClearContent(XElement root)
                {
                    // The descendants are copied to an array before any RemoveAll, so clearing
                    // content does not disturb the walk. Elements already detached by an earlier
                    // clear are still visited.
                    XElement[] elements = root.DescendantsAndSelf().ToArray<XElement>();
                    for (int index = 0; index < elements.Length; index++)
                    {
                        XElement element = elements[index];
                        bool isProducer = oml.Header.ESpaceType == SegmentationKind.Producer;
                        // In a producer module, non-empty Widget elements are emptied. In any
                        // other module, non-empty Screen elements are. Elements that are already
                        // empty are left alone and do not set the rebuild flag.
                        if ((element.Name == Name.Widget && isProducer && !element.IsEmpty)
                            || (element.Name == Name.Screen && !isProducer && !element.IsEmpty))
                        {
                            element.RemoveAll();
                            // Clearing content drops references held by that content, so referers
                            // are flagged for a rebuild.
                            oml.NeedsReferersRebuild = true;
                        }
                    }
                }
            }

            internal sealed class IdFilter
            {
                public string id;
                internal bool HasId(XElement element)
                {
                    return element.GetAttribute(DbRelationshipPropertiesV2.IdKey) == id;
                }
                internal bool IsId(string value)
                {
                    // Exact, ordinal comparison against the stored id. HasId applies the same
                    // comparison to an element's Id attribute.
                    return value == id;
                }
            }
        }

        /// <summary>
        /// Delegate caches for projections over Entry and XElementReader values, paired with the
        /// methods they wrap. Several methods are identical and are kept as separate members.
        /// </summary>
        [Serializable]
        private sealed class Lambdas
        {
            public static Func<Entry, string> EntryNameCache;
            public static Func<string, string> IdentityCache;
            public static Func<Entry, string> EntryName2Cache;
            public static Func<string, string> Identity2Cache;
            public static Func<Entry, Pair<Guid, string>> KeyAndNameCache;
            public static Func<Entry, string> EntryName3Cache;
            public static Func<XElementReader, XElement> ToElementCache;
            public static readonly Lambdas Instance = new Lambdas();
            internal string GetEntryName(Entry entry)
            {
                return entry.Name;
            }
            internal string Identity(string value)
            {
                return value;
            }
            internal string GetEntryName2(Entry entry)
            {
                return entry.Name;
            }
            internal string Identity2(string value)
            {
                return value;
            }
            internal Pair<Guid, string> GetKeyAndName(Entry entry)
            {
                return Pair.Create(entry.Key, entry.Name);
            }
            internal string GetEntryName3(Entry entry)
            {
                return entry.Name;
            }
            internal XElement ToElement(XElementReader reader)
            {
                return reader.ToXElement();
            }
        }

        private sealed class CollectionNameRemover
        {
            public HashSet<string> names;
            public ObjectKey rootKey;
            public Oml oml;
            internal void Remove(Pair<ObjectKey, CollectionIndex> collection)
            {
                // For the root key, the collection's own enum name is removed. For any other
                // owner, the name comes from GetCollectionName. HashSet.Remove does nothing for a
                // name that is not present.
                names.Remove(collection.First == rootKey ? collection.Second.ToString() : oml.GetCollectionName(collection.First, collection.Second));
            }
        }

        private sealed class ElementVisitor
        {
            public Action<XElement> visit;
            /// <summary>
            /// Runs the side effect and returns the same element, so it fits a Func&lt;XElement,
            /// XElement&gt; projection. In a lazy Select, the action runs only when the sequence is
            /// enumerated.
            /// </summary>
            internal XElement Visit(XElement element)
            {
                visit(element);
                return element;
            }
        }

        private sealed class PropertyCleaner
        {
            public XElement element;
            public Oml oml;
            internal void RemoveProperty(PropertyType property)
            {
                // The attribute name is the enum member's name. SetAttributeValue with null
                // removes the attribute, and the HasAttribute check skips properties that are
                // absent.
                string attributeName = Enum.GetName(typeof(PropertyType), property);
                if (element.HasAttribute(attributeName))
                {
                    element.SetAttributeValue(attributeName, null);
                }
            }
            internal void Update(XElement child)
            {
                oml.UpdateElement(child);
            }
        }

        private sealed partial class StreamState
        {
            /// <summary>
            /// Together these hold whether stream handling is on and the action to run on a stream.
            /// </summary>
            public bool enabled;
            public Action<Stream> streamAction;
        }
    }
}
