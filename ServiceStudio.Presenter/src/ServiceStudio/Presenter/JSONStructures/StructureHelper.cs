/*
 * Turns a parsed JSON token tree into model Structure definitions and reuses equivalent structures
 * it has already built instead of creating duplicates. TryCreateStructure calls GetStructure,
 * which walks objects and arrays recursively. For each one it builds a temporary structure with
 * one attribute per usable field, then tries to merge that structure into the parent context or
 * into a pooled structure through CheckStructureHierarchy. A successful merge can add attributes
 * to the kept structure and widen its attribute types, and the temporary one is deleted. Every
 * structure created here lives in a shared pool until DeleteStructure removes it, so later calls
 * can reuse earlier results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Presenter.JSONStructures.Parser;

namespace ServiceStudio.Presenter.JSONStructures
{
    /// <summary>
    /// Each instance keeps its own pool across calls, so structures built by one TryCreateStructure
    /// call are merge candidates for the next.
    /// </summary>
    public class StructureHelper
    {
        /// <summary>
        /// JSON name given to the single wrapper attribute that GetStructure creates for an array
        /// that does not hold objects; CheckStructureHierarchy never merges into a structure made
        /// of only that attribute.
        /// </summary>
        internal const string ARRAY_RENAME_ATTRIBUTE = "__singleArrayAttribute";

        /// <summary>
        /// Passed to every new Structure, and its Name is the prefix GetStructureName uses for a
        /// reserved name.
        /// </summary>
        private readonly ESpace theESpace;
        /// <summary>
        /// Holds every structure created through CreateStructure and not yet deleted, including
        /// temporaries still under construction in GetStructure.
        /// </summary>
        private List<Structure> myStructurePool;

        public StructureHelper(ESpace eSpace)
        {
            theESpace = eSpace;

            myStructurePool = new();
        }

        /// <summary>
        /// Trailing digits are stripped on both sides and case is ignored, so a pooled "Person2"
        /// matches "person" when FixName leaves that name as it is.
        /// </summary>
        public bool MatchStructureName(Structure structure, string name)
        {
            return structure.Name.WithoutTrailingDigits().EqualsIgnoreCase(name.FixName(false).WithoutTrailingDigits());
        }

        /// <summary>
        /// Prefers JSON names: two attributes whose JSON names are both set but differ never match,
        /// even with equal Names. An attribute without a JSON name is compared by its Name against
        /// the other's JSON name. Plain Names are used only when neither side has a JSON name.
        /// </summary>
        public bool MatchAttributeName(AbstractStructureAttribute attribute1, AbstractStructureAttribute attribute2)
        {
            var name1 = attribute1.GetNameInJson();
            var name2 = attribute2.GetNameInJson();

            if ((name1 == name2 && !string.IsNullOrEmpty(name1)) || (string.IsNullOrEmpty(name2) && name1 == attribute2.Name) || (string.IsNullOrEmpty(name1) && name2 == attribute1.Name))
                return true;

            return attribute1.Name == attribute2.Name && string.IsNullOrEmpty(name1) && string.IsNullOrEmpty(name2);
        }

        /// <summary>
        /// Only a null JSON name falls back to Name. An empty or different JSON name returns false
        /// unless it equals the given name exactly.
        /// </summary>
        public bool MatchAttributeName(StructureAttribute attribute1, string name)
        {
            var originalName = attribute1.GetNameInJson();
            switch (originalName)
            {
                case var value when value == name:
                    return true;
                case not null:
                    return false;
                default:
                    return attribute1.Name == name;
            }
        }

        public void UpdateAttributeOriginalName(StructureAttribute attributeToUpdate, StructureAttribute attributeWithOriginalName)
        {
            // Used after a merge so that the kept attribute takes the JSON key of the newly parsed
            // one.
            attributeToUpdate.SetNameInJson(attributeWithOriginalName.GetNameInJson());
        }

        /// <summary>
        /// Returns the first match, so when several attributes match, only the earliest in s1's
        /// order counts.
        /// </summary>
        private StructureAttribute? GetMatchingAttribute(Structure s1, StructureAttribute attribute)
        {
            return s1.Attributes.FirstOrDefault(a => MatchAttributeName(a, attribute));
        }

        /// <summary>
        /// Strict check used as a shortcut before merging: both structures must have the same
        /// attribute count, and each attribute of from must find a typed partner in to. The kinds
        /// must be comparable in the from-to direction, list element kinds must be equal, and
        /// nested structures must be compatible by the same rule.
        /// </summary>
        public bool IsStructureCompatible(Structure from, Structure to)
        {
            // Reference equality also covers both being null, which happens when neither attribute
            // type below is a Structure.
            if (from == to)
                return true;

            if (from == null || to == null)
                return false;

            if (from.GetAttributes().Count() != to.GetAttributes().Count())
                return false;

            foreach (var current in from.Attributes)
            {
                if (current.AttributeType == null)
                    return false;
                var other = to.Attributes.FirstOrDefault(t => MatchAttributeName(t, current));
                if (other == null || other.AttributeType == null)
                    return false;

                if (!IsComparable(current.AttributeType.GetUnderlyingTypeKind(), other.AttributeType.GetUnderlyingTypeKind()))
                    return false;

                if (current.AttributeType.GetListElementType() != null && other.AttributeType.GetListElementType() != null && current.AttributeType.GetListElementType().GetUnderlyingTypeKind() != other.AttributeType.GetListElementType().GetUnderlyingTypeKind())
                    return false;

                if (current.AttributeType.GetListElementTypeOrSelf() != null)
                {
                    // The "as Structure" casts give null for primitive types, so two primitive
                    // attributes pass through the shortcut above. A Structure paired with a
                    // primitive fails on the null check.
                    if (!(IsStructureCompatible(current.AttributeType.GetListElementTypeOrSelf() as Structure, other.AttributeType.GetListElementTypeOrSelf() as Structure)))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// When the two attribute kinds are typeKind1 and typeKind2 in either order, both
        /// attributes are set to the kind listType. For example Text with Boolean sets both to
        /// Boolean. Other pairs are left unchanged.
        /// </summary>
        private void ConvertAttributes(StructureAttribute current, StructureAttribute other, TypeKind typeKind1, TypeKind typeKind2, TypeKind listType)
        {
            AbstractSerializableType type1 = current.AttributeType as AbstractSerializableType;
            AbstractSerializableType type2 = other.AttributeType as AbstractSerializableType;

            if (type1 == null || type2 == null)
                return;

            if ((type1.GetUnderlyingTypeKind() == typeKind1 && type2.GetUnderlyingTypeKind() == typeKind2) || (type1.GetUnderlyingTypeKind() == typeKind2 && type2.GetUnderlyingTypeKind() == typeKind1))
            {
                current.SetAttributeDataType(listType, null);
                other.SetAttributeDataType(listType, null);
            }
        }

        /// <summary>
        /// Directional: Text accepts LongText, Boolean and Integer; Integer accepts LongText and
        /// Boolean; LongText accepts Boolean. So IsComparable(Text, Integer) is true but
        /// IsComparable(Integer, Text) is false, and callers that want symmetry test both orders.
        /// </summary>
        private bool IsComparable(TypeKind t1, TypeKind t2)
        {
            if (t1 == t2)
                return true;

            switch (t1)
            {
                case TypeKind.Text:
                    if (t2 == TypeKind.LongText || t2 == TypeKind.Boolean || t2 == TypeKind.Integer)
                        return true;
                    break;
                case TypeKind.Integer:
                    if (t2 == TypeKind.LongText || t2 == TypeKind.Boolean)
                        return true;
                    break;
                case TypeKind.LongText:
                    if (t2 == TypeKind.Boolean)
                        return true;
                    break;
            }

            return false;
        }

        /// <summary>
        /// Decides whether the existing structure from can stand in for the newly built to, and on
        /// success changes from in place. A rejected candidate is left untouched, because every
        /// change happens only after the decision below.
        /// </summary>
        private bool CheckStructureHierarchy(Structure from, Structure to)
        {
            // IsStructureCompatible is called with to first, so each of the new structure's
            // attribute kinds must be comparable toward the existing one's. When this passes, from
            // is returned as-is with no changes.
            bool shotCircuit = IsStructureCompatible(to, from);
            if (shotCircuit)
                return true;

            if (from.Attributes.Count() == 1 && from.Attributes.First().GetNameInJson() == StructureHelper.ARRAY_RENAME_ATTRIBUTE)
                return false;

            List<StructureAttribute> extraAttributes = new List<StructureAttribute>();
            List<StructureAttribute> missingAttributes = new List<StructureAttribute>();
            List<StructureAttribute> matchingtAttributes = new List<StructureAttribute>();


            // Sorts from's attributes into extra (no partner or untyped) and matching. Any partner
            // that cannot be compared in either direction, has a different list element kind or
            // has an incompatible nested structure rejects the whole candidate at once.
            foreach (StructureAttribute currentAttribute in from.Attributes)
            {
                StructureAttribute? otherStructureAttribute = GetMatchingAttribute(to, currentAttribute);

                if (otherStructureAttribute == null || otherStructureAttribute.Type == null || currentAttribute.Type == null)
                {
                    extraAttributes.Add(currentAttribute);
                    continue;
                }

                var otherType = otherStructureAttribute.Type;
                var currentType = currentAttribute.Type;

                if ((!IsComparable(otherType.GetUnderlyingTypeKind(), currentType.GetUnderlyingTypeKind()) && !IsComparable(currentType.GetUnderlyingTypeKind(), otherType.GetUnderlyingTypeKind()))
                    || (currentType.GetListElementType() != null && otherType.GetListElementType() != null && currentType.GetListElementType().GetUnderlyingTypeKind() != otherType.GetListElementType().GetUnderlyingTypeKind())
                    || !IsStructureCompatible(otherType.GetListElementTypeOrSelf() as Structure, currentType.GetListElementTypeOrSelf() as Structure))
                    return false;

                // if attributes are compatibles
                matchingtAttributes.Add(currentAttribute);
            }

            // Attributes of the new structure with no partner in from are the ones a merge would
            // add.
            foreach (StructureAttribute otherStructureAttribute in to.Attributes)
            {
                if (GetMatchingAttribute(from, otherStructureAttribute) == null)
                    missingAttributes.Add(otherStructureAttribute);
            }


            // With matching names, at least half of to's attributes must match. For example 2
            // matches out of 4 passes, since 2 >= 2.0. Otherwise the number of differences must
            // not exceed the number of matches: 3 matching, 1 extra and 1 missing passes, since 2
            // <= 3.
            if (MatchStructureName(from, to.Name) ? matchingtAttributes.Count >= to.Attributes.Count() / 2.0 : extraAttributes.Count + missingAttributes.Count <= matchingtAttributes.Count)
            {
                // Copies each missing attribute into from, so the kept structure becomes a
                // superset of both shapes.
                foreach (StructureAttribute toCreate in missingAttributes)
                {
                    this.CreateAttribute(from, toCreate);
                }

                // The six conversions run in this order and each sees the result of the ones
                // before. Text with LongText ends as LongText, Text with Integer ends as Integer,
                // and Integer with LongText ends as LongText at the last call.
                foreach (StructureAttribute similar in matchingtAttributes)
                {
                    var originalAttribute = this.GetMatchingAttribute(to, similar);
                    this.UpdateAttributeOriginalName(similar, originalAttribute);

                    this.ConvertAttributes(similar, originalAttribute, TypeKind.Text, TypeKind.LongText, TypeKind.LongText);
                    this.ConvertAttributes(similar, originalAttribute, TypeKind.Text, TypeKind.Boolean, TypeKind.Boolean);
                    this.ConvertAttributes(similar, originalAttribute, TypeKind.Text, TypeKind.Integer, TypeKind.Integer);
                    this.ConvertAttributes(similar, originalAttribute, TypeKind.LongText, TypeKind.Boolean, TypeKind.Boolean);
                    this.ConvertAttributes(similar, originalAttribute, TypeKind.Integer, TypeKind.Boolean, TypeKind.Boolean);
                    this.ConvertAttributes(similar, originalAttribute, TypeKind.Integer, TypeKind.LongText, TypeKind.LongText);
                }

                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Looks only at the direct attributes of the given structure. It returns the Structure
        /// behind the attribute named name, taking the element type when the attribute is a list,
        /// and null when the attribute is primitive.
        /// </summary>
        private Structure? FindStructureRecursive(Structure? structure, string name)
        {
            if (structure == null) return null;
            StructureAttribute? match = structure.Attributes.FirstOrDefault(a => MatchAttributeName(a, name));
            if (match != null)
            {
                return match.Type.GetListElementTypeOrSelf() as Structure;
            }
            return null;
        }

        /// <summary>
        /// The key is lowercased before it is compared with the two looked-up resource strings, so
        /// the key's case does not matter.
        /// </summary>
        private bool checkForNameContent(string key)
        {
            key = key.ToLowerInvariant();
            return key == StringResources.LookupString(258943) || key == StringResources.LookupString(258930);
        }

        private string? GetNameInParser(ParserToken currentToken)
        {
            var currentParserObjectToken = currentToken as ParserObject;
            if (currentParserObjectToken == null)
                return null;

            // When no field matches, FirstOrDefault returns the default pair, whose Value is null.
            // The check below relies on that.
            var textTokens = currentParserObjectToken.Fields.FirstOrDefault(tpo => (tpo.Value.Type == ParserType.Text && checkForNameContent(tpo.Key)));

            if (textTokens.Value != null)
                return textTokens.Value.StrValue;

            return null;
        }

        /// <summary>
        /// Removes underscores and trailing digits, singularizes and capitalizes. If the pluralizer
        /// turns "useritems" into "useritem", then "user_items2" becomes "Useritem". A result equal
        /// to the looked-up reserved name gets the eSpace name as a prefix.
        /// </summary>
        private string GetStructureName(string suggestedChildStructureName)
        {
            var newChildName = Pluralizer.ToSingular(suggestedChildStructureName.Replace("_", "").WithoutTrailingDigits()).Capitalize();

             if (newChildName == StringResources.LookupString(258955))
             {
                 newChildName = defaultNamespacePrefix + newChildName;
             }
            return newChildName;
        }

        /// <summary>
        /// Returns the structure that represents currentToken: a reused structure, the new one, or
        /// null when nothing usable was found. seenStructures holds the structures still being
        /// built higher up the recursion so they are never chosen as merge targets. parentStructure
        /// is the existing structure that matched at this position, if any.
        /// </summary>
        private Structure? GetStructure(ParserToken currentToken, string suggestedStructureName, List<Structure>? seenStructures = null, Structure? parentStructure = null)
        {
            if (currentToken is not ParserObject && currentToken is not ParserArray)
                return null;

            if (seenStructures == null)
            {
                seenStructures = new List<Structure>();
            }

            // A text field with a recognised name key overrides the suggested name. It also
            // switches the pool search below to name-based matching.
            var nameInParser = this.GetNameInParser(currentToken);
            if (nameInParser != null)
            {
                suggestedStructureName = nameInParser;
            }

            var newChildName = GetStructureName(suggestedStructureName);
            string structureName = newChildName;

            // The temporary structure enters the pool at once. Every early exit below must remove
            // it from seenStructures and delete it, or it stays behind in the pool.
            var newTempStructureList = CreateStructure(structureName);
            seenStructures.Add(newTempStructureList);

            if (currentToken is ParserObject currentParserObjectToken)
            {
                // for each attribute in the object build the structure and the index
                foreach (var att in currentParserObjectToken.Fields)
                {

                    if (att.Value is ParserObject || att.Value is ParserArray)
                    {
                        var isArrayWithSimpleChildren = false;
                        if (att.Value is ParserArray valueArray)
                        {
                            var child = valueArray.InnerToken;
                            // An array of primitives becomes a list attribute of that primitive
                            // type, and no child structure is built for it.
                            if (child is { Type: not ParserType.Undefined }
                                && child is not ParserArray
                                && child is not ParserObject)
                            {
                                var newAttr = CreateAttribute(newTempStructureList, att.Key);
                                newAttr.SetAttributeType(TypeKind.List, child.Type.ToDataType());
                                isArrayWithSimpleChildren = true;
                            }
                        }

                        if (!isArrayWithSimpleChildren)
                        {
                            var existingMatch = FindStructureRecursive(parentStructure, att.Key);
                            // The "??" applies to the whole concatenation, so the "List" suffix is
                            // added only when the parent has no match. For example an array under
                            // key "orders", with "order" as the singular, gets "orderList".
                            var innerName = existingMatch?.Name ?? Pluralizer.ToSingular(att.Key)
                                + ((att.Value is ParserArray && !Pluralizer.ToSingular(att.Key).ToLowerInvariant().Contains("list")) ? "List" : "");

                            // The matched structure from the parent is passed down as the new
                            // parent, so nested objects are first compared with their counterparts
                            // there.
                            var childFromObjectOrArray = GetStructure(att.Value, innerName, seenStructures, existingMatch);


                            if (childFromObjectOrArray != null)
                            {
                                var newAttr = CreateAttribute(newTempStructureList, att.Key);
                                newAttr.SetAttributeDataType(att.Value is ParserObject ? TypeKind.StructureRef : TypeKind.List, childFromObjectOrArray);
                            }
                        }

                        continue;
                    }

                    // Fields of undefined type add no attribute. An object made only of such
                    // fields ends empty and is discarded below.
                    if (att.Value.Type == ParserType.Undefined)
                        continue;

                    var newAttr2 = CreateAttribute(newTempStructureList, att.Key);
                    newAttr2.SetAttributeDataType(att.Value.Type.ToDataType(), null);
                }
            }

            else if (currentToken is ParserArray currentParserArrayToken)
            {
                var inner = currentParserArrayToken.InnerToken;

                // An array of objects has no structure of its own. The temporary is dropped and
                // the element object is built under the same name and parent.
                if (inner is ParserObject)
                {
                    seenStructures.Remove(newTempStructureList);
                    DeleteStructure(newTempStructureList);
                    return this.GetStructure(inner, suggestedStructureName, seenStructures, parentStructure);
                }

                var innerName = Pluralizer.ToSingular(suggestedStructureName.WithoutTrailingDigits()).Capitalize();
                // Other arrays become a wrapper structure with one attribute marked by
                // ARRAY_RENAME_ATTRIBUTE, whose type describes the elements.
                var newStructAttributeName = CreateAttribute(newTempStructureList, innerName, ARRAY_RENAME_ATTRIBUTE);
                var contextStructure = FindStructureRecursive(parentStructure, innerName);

                if (inner is ParserArray childFromObjectOrArray3)
                {
                    var innerChild = childFromObjectOrArray3.InnerToken;

                    if (innerChild is { Type: not ParserType.Undefined }
                        && innerChild is not ParserArray
                        && innerChild is not ParserObject)
                    {
                        newStructAttributeName.SetAttributeType(TypeKind.List, innerChild.Type.ToDataType());
                    }
                    else
                    {
                        // A nested array whose elements are not simple is built recursively, with
                        // the parent's matching structure as context when there is one.
                        var childFromObjectOrArray2 = GetStructure(inner, contextStructure?.Name ?? suggestedStructureName, seenStructures, contextStructure);
                        if (childFromObjectOrArray2 != null)
                        {
                            newStructAttributeName.SetAttributeDataType(TypeKind.List, childFromObjectOrArray2);
                        }
                        else
                        {
                            seenStructures.Remove(newTempStructureList);
                            DeleteStructure(newTempStructureList);
                            return null;
                        }
                    }
                }
                else
                {
                    // A missing or undefined element type leaves nothing to describe, so the
                    // wrapper is discarded.
                    if (inner == null || inner.Type == ParserType.Undefined)
                    {
                        seenStructures.Remove(newTempStructureList);
                        DeleteStructure(newTempStructureList);
                        return null;
                    }
                    newStructAttributeName.SetAttributeDataType(inner.Type.ToDataType(), null);
                }
            }

            // Reached when every field was skipped or no child structure could be built.
            if (newTempStructureList.Attributes.Count() == 0)
            {
                seenStructures.Remove(newTempStructureList);
                DeleteStructure(newTempStructureList);
                return null;
            }

            // check if the current structure that is being created would be the same (or "equivalent") of an already existing structure

            var exceptions = GetListStructures(newTempStructureList);

            // When a parent context exists, only the parent is tried. If that merge fails, the
            // pool is not searched and the new structure is kept.
            if (parentStructure != null && !exceptions.Contains(parentStructure))
            {
                var existingStructureWithSameDefinition = this.CheckStructureHierarchy(parentStructure, newTempStructureList);
                if (existingStructureWithSameDefinition)
                {
                    seenStructures.Remove(newTempStructureList);
                    DeleteStructure(newTempStructureList);
                    return parentStructure;
                }
            }
            else if (nameInParser == null)
            {
                // Candidates come in name order from GetStructures and the first that passes
                // CheckStructureHierarchy wins. That candidate has already been changed by the
                // check when it is returned.
                foreach (var structure in this.GetStructures())
                {
                    if (structure == newTempStructureList)
                        continue;

                    if (exceptions.Contains(structure))
                        continue;

                    if (seenStructures.Contains(structure))
                        continue;

                    if (!CheckStructureHierarchy(structure, newTempStructureList))
                        continue;

                    seenStructures.Remove(newTempStructureList);
                    DeleteStructure(newTempStructureList);
                    return structure;
                }
            }
            else
            {
                foreach (var structure in this.GetStructures())
                {
                    if (structure == newTempStructureList)
                        continue;

                    if (exceptions.Contains(structure))
                        continue;

                    if (seenStructures.Contains(structure))
                        continue;

                    // With a parser-given name, only pooled structures whose names match it, after
                    // the same normalisation, are considered.
                    if (!MatchStructureName(structure, GetStructureName(nameInParser)))
                        continue;

                    if (!this.CheckStructureHierarchy(structure, newTempStructureList))
                        continue;

                    seenStructures.Remove(newTempStructureList);
                    DeleteStructure(newTempStructureList);
                    return structure;
                }
            }

            // The structure is kept in the pool and removed only from the in-progress list.
            seenStructures.Remove(newTempStructureList);
            return newTempStructureList;
        }

        /// <summary>
        /// Collects, depth first, every structure reachable through the attributes' types or list
        /// element types. The recursive call adds to the same list, and the Contains check stops
        /// cycles between structures.
        /// </summary>
        private List<Structure> GetListStructures(Structure structure, List<Structure>? listStructures = null)
        {
            if (listStructures == null)
            {
                listStructures = new List<Structure>();
            }
            foreach (var att in structure.Attributes)
            {
                Structure? inner = att.Type.GetListElementTypeOrSelf() as Structure;
                if (inner == null)
                    continue;
                if (listStructures.Contains(inner))
                    continue;
                listStructures.Add(inner);
                Enumerable.Concat(listStructures, this.GetListStructures(inner, listStructures));
            }

            return listStructures;
        }

        private string defaultNamespacePrefix => this.theESpace.Name;

        public IEnumerable<Structure> GetStructures()
        {
            // Sorting by name fixes the order in which GetStructure tries merge candidates.
            return myStructurePool.OrderBy(s => s.Name);
        }

        public Structure CreateStructure(string name)
        {
            // The name is capitalized, and the structure is pooled right away so that later
            // searches can find it.
            var structure = new Structure(this.theESpace, name.Capitalize());
            myStructurePool.Add(structure);
            return structure;
        }

        public void DeleteStructure(Structure structure)
        {
            // The structure is removed from the pool and then deleted from the model.
            myStructurePool.Remove(structure);
            structure.Delete();
        }

        /// <summary>
        /// The uncapitalized name is kept as the JSON name. "firstName" becomes an attribute named
        /// with its capitalized form and JSON name "firstName".
        /// </summary>
        public StructureAttribute CreateAttribute(Structure structure, string name)
        {
            return CreateAttribute(structure, name, name);
        }

        public StructureAttribute CreateAttribute(Structure structure, string name, string originalName)
        {
            var attr = new StructureAttribute(structure, name.Capitalize());
            attr.IsMandatory = false;
            attr.NameInJSON = originalName;
            return attr;
        }

        /// <summary>
        /// Copies name, JSON name and type from another structure's attribute. The copy is optional
        /// even if the source is mandatory. This is how CheckStructureHierarchy adds missing
        /// attributes to a kept structure.
        /// </summary>
        public StructureAttribute CreateAttribute(Structure structure, StructureAttribute attr)
        {
            var newAttr = new StructureAttribute(structure, attr.Name);
            newAttr.IsMandatory = false;
            newAttr.NameInJSON = attr.NameInJSON;
            newAttr.Type = attr.Type;
            return newAttr;
        }

        public bool TryCreateStructure(string suggestedChildStructureName, ParserToken currentToken, out Structure? newStructure)
        {
            // The suggested name is singularized before it reaches GetStructure, which normalises
            // it again.
            var structure = this.GetStructure(currentToken, Pluralizer.ToSingular(suggestedChildStructureName));
            newStructure = structure;

            // Fails only when the token is an object or an array and no structure came out. A
            // primitive token returns true with a null structure.
            switch (currentToken.Type.ToDataType())
            {
                case TypeKind.Structure when newStructure == null:
                case TypeKind.List when newStructure == null:
                    return false;
                default:
                    return true;
            }
        }
    }
}
