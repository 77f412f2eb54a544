using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using TypeKind = BridaNia.Model.Plugins.TypeKind;
using static ServiceStudio.Model.Pluralizer;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.Parser;
using ServiceStudio.Plugin.REST.Utils;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.REST {

	public class StructureHelper {
		private readonly ICustomClient client;
		/// <summary>
		/// This is a reserved NameInJSON value that marks the only attribute of a structure
		/// wrapping an array of atomic values. MatchAndAdaptStructure checks for it.
		/// </summary>
		internal const string singleArrayAttributeOriginalName = "__singleArrayAttribute";

		private string BaseName => client.Name;

		public StructureHelper(ICustomClient client) {
			this.client = client;
		}

		public IEnumerable<ICustomStructure> GetStructures() {
			return client.Structures
				.Where(s => s.GetCustomObjectDescriptor() == CustomObjectDescriptor<RestStructureDescriptor>.Instance)
				.OrderBy(s => s.Name);
		}

		public ICustomStructure CreateStructure(string name) {
			return client.CreateStructure(name.Capitalize(), CustomObjectDescriptor<RestStructureDescriptor>.Instance);
		}

		public void DeleteStructure(ICustomStructure structure) {
			structure.Delete();
		}

		public ICustomStructureAttribute CreateAttribute(ICustomStructure structure, string name) {
			return CreateAttribute(structure, name, name);
		}

		public ICustomStructureAttribute CreateAttribute(ICustomStructure structure, string name, string originalName) {
			var attr = structure.CreateStructureAttribute(name.Capitalize(), CustomObjectDescriptor<RestStructureAttributeDescriptor>.Instance);
			attr.IsMandatory = false;
			// New attributes are optional and are left out of requests when they have no value,
			// because a single sample cannot show whether a field is always present.
			RestStructureAttributeDescriptor.DefaultValueBehaviorProperty.SetValue(attr, DefaultValueBehavior.DontSend);
			RestStructureAttributeDescriptor.NameInJSONProperty.SetValue(attr, originalName);
			return attr;
		}

		public ICustomStructureAttribute CreateAttribute(ICustomStructure structure, ICustomStructureAttribute attr) {
			var newAttr = structure.CreateStructureAttribute(attr.Name, CustomObjectDescriptor<RestStructureAttributeDescriptor>.Instance);
			newAttr.IsMandatory = false;
			RestStructureAttributeDescriptor.DefaultValueBehaviorProperty.SetValue(newAttr, DefaultValueBehavior.DontSend);
			// The copy keeps the source attribute's JSON name, so later matching by NameInJSON
			// still finds it.
			RestStructureAttributeDescriptor.NameInJSONProperty.SetValue(newAttr, RestStructureAttributeDescriptor.NameInJSONProperty.GetValue(attr));
			newAttr.SetType(attr.Type);
			return newAttr;
		}

		public void SetObjectType(ICustomObjectWithType obj, string suggestedChildStructureName, ParserToken currentToken) {
			// A missing token gives Integer as the default type.
			if (currentToken == null) {
				obj.SetType(TypeKind.Integer, null);
				return;
			}
			// The structure already referenced by this object's type, or by its list element, is
			// passed in as a reuse candidate. Regenerating from a new sample can then update that
			// structure instead of creating a copy.
			var childStructure = GetOrCreateStructure(currentToken, suggestedChildStructureName.ToSingular(), reuseStructure: TypeUtils.GetSelfOrElementStructure(obj.Type) as ICustomStructure);
			var childType = currentToken.Type.ToDataType();
			if (childStructure == null) {
				// If no structure could be built from a value shaped as an object or a list, the
				// attribute falls back to Text.
				if (childType == TypeKind.Structure || childType == TypeKind.List) {
					obj.SetType(TypeKind.Text, null);
					return;
				}
			}
			obj.SetType(childType, childStructure);
		}

		public bool MatchStructureName(ICustomStructure structure, string name) {
			// Names are compared without case and without trailing digits, so "Order2" matches
			// "order".
			return (structure.Name.WithoutTrailingDigits()).EqualsIgnoreCase(name.FixName().WithoutTrailingDigits());
		}

		public bool MatchAttributeName(IStructureField attribute1, IStructureField attribute2) {
			var originalName1 = attribute1.GetNameInJSON();
			var originalName2 = attribute2.GetNameInJSON();
			// Attributes match when their JSON names are equal and non-empty, or when one side has
			// no JSON name and the other side's JSON name equals its Name, or when neither has a
			// JSON name and their Names are equal. Two empty JSON names alone are never enough.
			return originalName1 == originalName2 && !string.IsNullOrEmpty(originalName1) ||
				   string.IsNullOrEmpty(originalName2)     && originalName1 == attribute2.Name ||
				   string.IsNullOrEmpty(originalName1)     && originalName2 == attribute1.Name ||
				   attribute1.Name                          == attribute2.Name &&
				   string.IsNullOrEmpty(originalName1)                       &&
				   string.IsNullOrEmpty(originalName2);
		}

		public bool MatchAttributeName(ICustomStructureAttribute attribute1, string name) {
			var originalName = attribute1.GetNameInJSON();
			// A null JSON name falls back to the attribute Name. An empty JSON name does not fall
			// back, and matches only an empty name.
			return originalName == name || originalName == null && attribute1.Name == name;
		}

		public void UpdateAttributeOriginalName(ICustomStructureAttribute attributeToUpdate, ICustomStructureAttribute attributeWithOriginalName) {
			attributeToUpdate.SetNameInJSON(attributeWithOriginalName.GetNameInJSON());
		}

		private ICustomStructureAttribute SearchMatchAttribute(ICustomStructure structure, ICustomStructureAttribute desirableAttr) {
			return structure.Attributes.FirstOrDefault(attr => MatchAttributeName(attr, desirableAttr));
		}

		public bool IsStructureCompatible(IStructureType from, IStructureType to) {
			if (from == to)
				return true;
			if (from == null || to == null)
				return false;
			// Equal field counts are required, so a structure with one extra attribute is never
			// compatible here. It can still be merged through MatchAndAdaptStructure.
			if (from.Fields().Count() != to.Fields().Count())
				return false;

			foreach (var attrFrom in from.Fields()) {
				if (attrFrom.Type == null)
					return false;

				// attrFrom is compatible with some attribute in to?
				var attrTo = to.Fields().FirstOrDefault(attr => MatchAttributeName(attr, attrFrom));
				if (attrTo == null || attrTo.Type == null)
					return false;
				// List element kinds must be identical, so a list of Long never matches a list of
				// Integer. Only the outer kind may narrow.
				if (!IsTypeCompatible(attrFrom.Type.TypeKind(), attrTo.Type.TypeKind()) || attrFrom.Type.ListElementType.TypeKind() != attrTo.Type.ListElementType.TypeKind()) {
					return false;
				}

				if (attrFrom.Type.GetSelfOrElementStructure() != null && !IsStructureCompatible(attrFrom.Type.GetSelfOrElementStructure(), attrTo.Type.GetSelfOrElementStructure()))
					return false;
			}

			return true;
		}

		private void UnifyDataTypes(ICustomStructureAttribute attr1, ICustomStructureAttribute attr2, TypeKind type1, TypeKind type2, TypeKind resultType) {
			var attr1Type = attr1.Type;
			var attr2Type = attr2.Type;
			if (attr1Type != null && attr2Type != null) {
				if (attr1Type.TypeKind() == type1 && attr2Type.TypeKind() == type2
				    || attr1Type.TypeKind() == type2 && attr2Type.TypeKind() == type1) {
					attr1.SetType(resultType);
					attr2.SetType(resultType);
				}
			}
		}

		/// <summary>
		/// This allows only narrowing steps, never widening ones. Decimal may become Currency, Long
		/// or Integer; Currency may become Long or Integer; and Long may become Integer.
		/// </summary>
		private bool IsTypeCompatible(TypeKind from, TypeKind to) {
			if (from == @to)
				return true;
			if (from == TypeKind.Decimal)
				return @to == TypeKind.LongInteger || @to == TypeKind.Integer || @to == TypeKind.Currency;
			if (from == TypeKind.Currency)
				return @to == TypeKind.LongInteger || @to == TypeKind.Integer;
			return from == TypeKind.LongInteger && @to == TypeKind.Integer;
		}

		private bool MatchAndAdaptStructure(ICustomStructure existingStructure, ICustomStructure newStructure) {
			if (IsStructureCompatible(newStructure, existingStructure))
				return true;

			// New structures are conservatively never compatible with single array structures
			// as we cannot know beforehand whether they expect one or various items.
			if (existingStructure.Attributes.Count() == 1 && existingStructure.Attributes.First().GetNameInJSON() == singleArrayAttributeOriginalName)
				return false;

			var possibleDifferentAttributes = new List<ICustomStructureAttribute>();
			var impossibleAttributes = new List<ICustomStructureAttribute>();
			var sameAttributes = new List<ICustomStructureAttribute>();
			foreach (var attr in existingStructure.Attributes) {
				var matchAttr = SearchMatchAttribute(newStructure, attr);
				if (matchAttr != null && matchAttr.Type != null && attr.Type != null) {
					// Attribute names match, now check if the types are compatible
					var matchType = matchAttr.Type;
					var attrType = attr.Type;
					var isCompatible = IsTypeCompatible(matchType.TypeKind(), attrType.TypeKind()) ||
									   IsTypeCompatible(attrType.TypeKind(), matchType.TypeKind());
					// Here the kind may narrow in either direction, but the element type and any
					// nested structure must still match exactly.
					if (!isCompatible || matchType.ListElementType != attrType.ListElementType ||
					    !IsStructureCompatible(matchType.GetSelfOrElementStructure(), attrType.GetSelfOrElementStructure())) {
						// Types cannot be unified, so structures are incompatible
						return false;
					} else {
						sameAttributes.Add(attr);
					}
				} else {
					possibleDifferentAttributes.Add(attr);
				}
			}

			foreach (var newAttr in newStructure.Attributes) {
				var match = SearchMatchAttribute(existingStructure, newAttr);
				if (match == null) {
					// No match detected, so this attribute has to be created in the existing structure
					impossibleAttributes.Add(newAttr);
				}
			}


			if (MatchStructureName(existingStructure, newStructure.Name)) {
					// With matching names only half of the new attributes need to be shared: 3
					// shared out of 7 new attributes is below 3.5 and is rejected, while 4 is
					// accepted. Without a name match, the unmatched attributes on both sides may
					// not outnumber the shared ones.
					if (sameAttributes.Count < newStructure.Attributes.Count()/2.0)
						return false;  // There are too many differences
			} else if (possibleDifferentAttributes.Count + impossibleAttributes.Count > sameAttributes.Count)
				return false;  // There are too many differences


			// Check if matched structures can be unified
			// Check name of matched attributes (in NameInJSON property)
			foreach (var newAttr in impossibleAttributes) {
				// Attributes present only in the new sample are added to the existing structure,
				// which widens it to accept both shapes.
				CreateAttribute(existingStructure, newAttr);
			}

			foreach (var attr in sameAttributes) {
				var matchAttr = SearchMatchAttribute(newStructure, attr);

				// The existing attribute takes the new sample's JSON name.
				UpdateAttributeOriginalName(attr, matchAttr);
				// Each pair is narrowed to the more restrictive kind (Decimal with Long gives
				// Long, Currency with Integer gives Integer), and both attributes are set to it.
				// At most one call changes anything, because each call needs the two current kinds
				// to form exactly its pair.
				UnifyDataTypes(attr, matchAttr, TypeKind.Decimal, TypeKind.LongInteger, TypeKind.LongInteger);
				UnifyDataTypes(attr, matchAttr, TypeKind.Decimal, TypeKind.Integer, TypeKind.Integer);
				UnifyDataTypes(attr, matchAttr, TypeKind.Decimal, TypeKind.Currency, TypeKind.Currency);
				UnifyDataTypes(attr, matchAttr, TypeKind.LongInteger, TypeKind.Integer, TypeKind.Integer);
				UnifyDataTypes(attr, matchAttr, TypeKind.Currency, TypeKind.Integer, TypeKind.Integer);
				UnifyDataTypes(attr, matchAttr, TypeKind.Currency, TypeKind.LongInteger, TypeKind.LongInteger);
			}

			return true;
		}

		private ICustomStructure GetAttributeStructure(ICustomStructure parent, string name) {
			if (parent == null)
				return null;
			var attr2 = parent.Attributes.FirstOrDefault(att => MatchAttributeName(att, name));
			if (attr2 != null)
				return attr2.Type.GetSelfOrElementStructure() as ICustomStructure;
			return null;
		}

		private bool IsObjectTypeAttribute(string fieldName) {
			fieldName = fieldName.ToLowerInvariant();
			return (fieldName == "type" || fieldName == "kind");
		}

		private string GetObjectTypeNameFromObject(ParserToken token) {
			if (token is ParserObject) {
				// A text field named "type" or "kind", in any case, supplies the structure name,
				// so objects that share a field set but have different type values can map to
				// separate structures.
				var typeAttr = (token as ParserObject).Fields.FirstOrDefault(field => field.Value.Type == ParserType.Text && IsObjectTypeAttribute(field.Key));
				if (typeAttr.Value != null)
					return typeAttr.Value.StrValue;
			}
			return null;
		}

		private string GetStructureName(string baseName) {
			var structureName = baseName.Replace(" ", "").WithoutTrailingDigits().ToSingular().Capitalize();
			// A bare "User" is prefixed with the client name, so with a client named "Shop" the
			// structure becomes "ShopUser".
			if (structureName == "User")
				structureName = BaseName + structureName;
			return structureName;
		}

		private ICustomStructure GetOrCreateStructure(ParserToken token, string typeName, List<ICustomStructure> inProgress = null, ICustomStructure reuseStructure = null) {
			// Atomic types should never arrive here
			if (token == null || (!(token is ParserArray) && !(token is ParserObject)))
				return null;

			if (inProgress == null)
				inProgress = new List<ICustomStructure>();

			// Search if object has "Type" attribute, which would mean this structure has multiple "types"
			// e.g, polymorphism can be expressed by including a "Type" field to specify the real structure
			var typeNameTemp = GetObjectTypeNameFromObject(token);
			if (typeNameTemp != null)
				typeName = typeNameTemp;

			// Create new structure and register it
			var structureName = GetStructureName(typeName);
			var newStructure = CreateStructure(structureName);
			// Structures still being built are listed in inProgress so that nested calls never
			// pick an enclosing structure as a match.
			inProgress.Add(newStructure);

			if (token is ParserObject) {

				foreach ((string key, var childToken) in (token as ParserObject).Fields) {
					if (childToken is ParserObject || childToken is ParserArray) {
						//Create structure
						var isMultipleArray = false;
						if (childToken is ParserArray) {
							// Create multiple structure
							var innerToken = (childToken as ParserArray).InnerToken;
							if (innerToken != null && innerToken.Type != ParserType.Unknown && !(innerToken is ParserArray) && !(innerToken is ParserObject)) {
								// Atomic array
								var attr = CreateAttribute(newStructure, key);
								// An array of atomic values becomes a list of that atomic kind,
								// with no wrapper structure.
								attr.SetType(TypeKind.List, innerToken.Type.ToDataType());
								isMultipleArray = true;
							}
						}

						if (!isMultipleArray) {
							// Check existing structures from reference structure
							var reusableStructure = GetAttributeStructure(reuseStructure, key);
							// A reused structure keeps its name. Otherwise an array key gets an
							// "Item" suffix unless it already contains "item": "orders" gives
							// "OrderItem", and "items" stays as "Item".
							var childStructure = GetOrCreateStructure(childToken, reusableStructure?.Name ?? key.ToSingular() + (!(childToken is ParserArray) || key.ToSingular().ToLowerInvariant().Contains("item") ? "" : "Item"), inProgress, reusableStructure);
							if (childStructure != null) {
								var attr = CreateAttribute(newStructure, key);
								attr.SetType(childToken is ParserObject ? TypeKind.Structure : TypeKind.List, childStructure);
							}
						}
					} else if (childToken.Type != ParserType.Unknown) {
						var type = childToken.Type.ToDataType();
						var attribute = CreateAttribute(newStructure, key);
						attribute.SetType(type);
					}
				}

			} else if (token is ParserArray) {
				// This is a structure that has multiple items
				// Check if items are objects or similar
				var innerToken = (token as ParserArray).InnerToken;
				// An array of objects needs no wrapper, so the placeholder is deleted and the
				// element object's structure is returned. The caller then types the attribute as a
				// list of it.
				if (innerToken is ParserObject) {
					// This is just an array of structures. Return only this structure
					// and get rid of current one.
					inProgress.Remove(newStructure);
					DeleteStructure(newStructure);
					return GetOrCreateStructure(innerToken, typeName, inProgress, reuseStructure);
				} else {
					// This is an array of data types. We have to create a structure containing a single
					// multiple array attribute

					// Singularize to prevent singular names on one hand and invalid names on the other
					var attributeName = typeName.WithoutTrailingDigits().ToSingular().Capitalize();
					var attribute = CreateAttribute(newStructure, attributeName, singleArrayAttributeOriginalName);
					//Check existing attribute structure from reference structure
					var reusableStructure = GetAttributeStructure(reuseStructure, attributeName);
					if (innerToken is ParserArray) {
						// This may be atomic array	
						var innerToken2 = (innerToken as ParserArray).InnerToken;
						if (innerToken2 != null && innerToken2.Type != ParserType.Unknown && !(innerToken2 is ParserArray) && !(innerToken2 is ParserObject)) {
							// Atomic array of multiple items
							attribute.SetType(TypeKind.List, innerToken2.Type.ToDataType());
						} else {
							// Structure of multiple items
							var multipleItemStructure = GetOrCreateStructure(innerToken, reusableStructure?.Name ?? typeName, inProgress, reusableStructure);
							if (multipleItemStructure != null) {
								attribute.SetType(TypeKind.List, multipleItemStructure);
							} else {
								inProgress.Remove(newStructure);
								DeleteStructure(newStructure);
								// The nested array produced no structure, so this wrapper would
								// have no valid type and is removed.
								return null;  // Invalid structure. Not even empty arrays will work
							}
						}
					} else if (innerToken != null && innerToken.Type != ParserType.Unknown) {
						attribute.SetType(innerToken.Type.ToDataType());
					} else {
						inProgress.Remove(newStructure);
						DeleteStructure(newStructure);
						return null; // Invalid structure. Not even empty arrays will work
					}
				}
			}

			// If this structure has no attributes
			// E.g, an empty array
			if (newStructure.Attributes.Count() == 0) {
				inProgress.Remove(newStructure);
				DeleteStructure(newStructure);
				return null;
			}


			var childStructures = GetChildStructures(newStructure, null);
			// Now check if an older structure given by a reference is compatible
			if (reuseStructure != null && !childStructures.Contains(reuseStructure)) {
				if (MatchAndAdaptStructure(reuseStructure, newStructure)) {
					inProgress.Remove(newStructure);
					DeleteStructure(newStructure); // Discard current one.
					return reuseStructure;
				}

			}else if (typeNameTemp == null) {
				// Now check if some of the already created structures match
				foreach (var structure in GetStructures()) {
					if (object.ReferenceEquals(structure, newStructure)) continue;
					if (childStructures.Contains(structure)) continue;
					if (inProgress.Contains(structure)) continue;

					if (MatchAndAdaptStructure(structure, newStructure)) {
						// We have a match. Use it instead.
						// If the matched structure has another name with a Get, Post, Put, Delete or Patch prefix
						// and a Response or Request suffix, it is renamed to the part in between.
						var regex = new Regex("^(Get|Post|Put|Delete|Patch|)(?<name>.+)(Response|Request)[0-9]*$");
						var match = regex.Match(structure.Name);
						// The rename applies only when the names differ once trailing digits are
						// removed, so a structure matched under its own name keeps that name.
						if (structure.Name.WithoutTrailingDigits() != newStructure.Name.WithoutTrailingDigits() && match.Success)
						{
							structure.Name = match.Groups["name"].Value;
                        }

						inProgress.Remove(newStructure);
						DeleteStructure(newStructure); // Discard current one
						return structure;
					}
				}
			}else {
				// We already have a structure (with type) created by the rest representation
				foreach (var structure in GetStructures()) {
					if (object.ReferenceEquals(structure, newStructure)) continue;
					if (childStructures.Contains(structure)) continue;
					if (inProgress.Contains(structure)) continue;

					if (MatchStructureName(structure, GetStructureName(typeNameTemp))) {
						if (MatchAndAdaptStructure(structure, newStructure)) {
							// We have a match. Use it instead.
							inProgress.Remove(newStructure);
							DeleteStructure(newStructure); // Discard current one
							return structure;
						}
					}
				}
			}

			// If we did not find a match, use current one
			inProgress.Remove(newStructure);
			return newStructure;
		}

		private List<ICustomStructure> GetChildStructures(ICustomStructure str, List<ICustomStructure> result = null) {
			if (result == null)
				result = new List<ICustomStructure>();
			foreach (var attr in str.Attributes) {
				if (attr.Type.GetSelfOrElementStructure() is ICustomStructure child && !result.Contains(child)) {
					result.Add(child);
					// The duplicate check above keeps a structure that refers back to an ancestor
					// from being walked again, so the recursion ends on cyclic references.
					result.Concat(GetChildStructures(child, result));
				}
			}

			return result;
		}
	}
}
