using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography.Insecure;
using BridaNia.SOAP.Introspection.CodeDom;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.WebReferences
{
	internal sealed partial class TypeResolver
	{
		private static readonly Dictionary<string, TypeKind> dataTypeToTypeKind = new Dictionary<string, TypeKind> {
			{ "date", TypeKind.Date },
			{ "time", TypeKind.Time },
			{ "base64Binary", TypeKind.BinaryData },
		};

		/// <summary>
		/// Unsigned and wide types are widened to a larger type kind: uint maps to LongInteger and
		/// ulong to Text.
		/// </summary>
		private static readonly Dictionary<string, TypeKind> dotNetTypeToTypeKind =
			new Dictionary<string, TypeKind> {
				{ typeof(bool).FullName, TypeKind.Boolean },
				{ typeof(byte).FullName, TypeKind.Integer },
				{ typeof(sbyte).FullName, TypeKind.Integer },
				{ typeof(char).FullName, TypeKind.Integer },
				{ typeof(short).FullName, TypeKind.Integer },
				{ typeof(ushort).FullName, TypeKind.Integer },
				{ typeof(int).FullName, TypeKind.Integer },
				{ typeof(uint).FullName, TypeKind.LongInteger },
				{ typeof(long).FullName, TypeKind.LongInteger },
				{ typeof(ulong).FullName, TypeKind.Text },
				{ typeof(float).FullName, TypeKind.Decimal },
				{ typeof(double).FullName, TypeKind.Decimal },
				{ typeof(decimal).FullName, TypeKind.Decimal },
				{ typeof(string).FullName, TypeKind.Text },
				{ typeof(DateTime).FullName, TypeKind.DateTime },
				{ typeof(Guid).FullName, TypeKind.Text },
				{ typeof(object).FullName, TypeKind.Text },
				{ typeof(System.Xml.XmlElement).FullName, TypeKind.Text },
			};


		// Strong connect algorithm data - for recursiveness detection

		private class TypeData
		{
			public int Index;
			public int LowLink;
		}

		private readonly Dictionary<string, CodeTypeDeclaration> typeDeclarations = new Dictionary<string, CodeTypeDeclaration>();
		private readonly Dictionary<string, AbstractRecord> compoundTypes = new Dictionary<string, AbstractRecord>();
		private readonly Dictionary<AbstractType, WebReferenceStructure> basicRecordTypes = new Dictionary<AbstractType, WebReferenceStructure>();
		private readonly Dictionary<string, Entity?> enumTypes = new Dictionary<string, Entity?>();
		private readonly HashSet<Entity> usedEntities = new HashSet<Entity>();
		private readonly HashSet<AbstractType> unsupportedTypes = new HashSet<AbstractType>();
		private readonly HashSet<AbstractObject> unsupportedStructureAttributes = new HashSet<AbstractObject>();

		private class ChoiceStructure_SameRecords : IEqualityComparer<ChoiceTructureKey>
		{
			public bool Equals(ChoiceTructureKey list1, ChoiceTructureKey list2)
			{
				return list1.ChoiceStructures.HasSameElements(list2.ChoiceStructures) && list1.NameSpace.Equals(list2.NameSpace);
			}

			public int GetHashCode(ChoiceTructureKey list)
			{
				int hash = default;
				foreach (Pair<string, AbstractType> element in list.ChoiceStructures)
				{
					hash ^= element.GetHashCode();
				}
				hash ^= list.NameSpace.GetHashCode();
				return hash;
			}
		}

		private partial class ChoiceTructureKey
		{
			public string NameSpace;
			public List<Pair<string, AbstractType>> ChoiceStructures;
			public ChoiceTructureKey(List<Pair<string, AbstractType>> _choiceStructures, string nameSpace)
			{
				ChoiceStructures = _choiceStructures;
				NameSpace = nameSpace;
			}
		}
		private readonly Dictionary<ChoiceTructureKey, WebReferenceStructure> choiceStructures =
			new Dictionary<ChoiceTructureKey, WebReferenceStructure>(new ChoiceStructure_SameRecords());

		private readonly HashSet<AbstractType> recursiveTypes = new HashSet<AbstractType>();

		private readonly WSDLParser parser;
		private readonly WebReference webRef;
		private readonly ESpace eSpace;

		private readonly Stack<AbstractType> typeStack = new Stack<AbstractType>();
		private readonly Dictionary<AbstractType, TypeData> typesData = new Dictionary<AbstractType, TypeData>();
		private readonly WebServiceInfo webServiceInfo;
		private int index;

		public TypeResolver(WSDLParser parser, WebServiceInfo webServiceInfo)
		{
			this.parser = parser;
			webRef = parser.WebReference;
			eSpace = webRef.OwnerESpace;
			this.webServiceInfo = webServiceInfo;
		}

		private bool IsRecordJoin(string name)
		{
			return name.StartsWith("WORC") && name.EndsWith("Record");
		}

		private void DiscoverEnumTypes(string? prefix, IEnumerable<CodeTypeDeclaration> types)
		{
			foreach (CodeTypeDeclaration type in types)
			{
				string name = (prefix == null ? "" : prefix + ".") + type.Name;
				string? originalName = type.OriginalName; // Null if XmlRootAttribute was not applied

				if (type.IsEnum)
				{
					enumTypes.Add(name, null);
				}
				DiscoverEnumTypes(name, type.Members.OfType<CodeTypeDeclaration>());
			}
		}

		/// <summary>
		/// Checks if there's already an entity representing each enum class, and maps each corresponding enum type to that entity.
		/// Also maps each enum class to themselves to make sure existing usages are not broken.
		/// </summary>
		/// <param name="types">Types defined in the webservice</param>
		public void ImportExistingEnumerates(CodeTypeDeclaration serviceClass, IEnumerable<CodeTypeDeclaration> types,
			IEnumerable<Pair<Entity, IObject>>? staticEntitiesAndUsages)
		{
			DiscoverEnumTypes(null, types);

			if ((parser.CompatibilityMode & WSDLParser.CompatibilityModes.OldStyleEnums) != WSDLParser.CompatibilityModes.OldStyleEnums
				&& staticEntitiesAndUsages != null)
			{
				foreach (Pair<Entity, IObject> entityAndUsage in staticEntitiesAndUsages)
				{
					usedEntities.Add(entityAndUsage.First);

					// Check if some real Service Studio's (base) type was already associated to an entity
					if (enumTypes.Values.Contains(entityAndUsage.First) || !IsValidEntityForEnum(entityAndUsage.First))
					{
						continue;
					}

					if (entityAndUsage.Second is IObjectWithOriginalName usage)
					{
						AbstractObject usageParent = usage.AsAbstractObject.GetParent();
						if (usageParent is WebReferenceStructure structure)
						{
							// The entityAndUsage was used in a record
							string structureOriginalName = structure.OriginalName;
							string attributeOriginalName = usage.OriginalName;

							// check from which enum this entity comes from:
							// getting structures types
							foreach (CodeTypeDeclaration type in types.Where(type => type.OriginalName == structureOriginalName))
							{
								// getting structures attributes
								//   taking into account the possibility that the attribute is from a base structure (hence the call to GetCompoundObjFields)
								CodeMemberField? field = GetCompoundObjFields(type).FirstOrDefault(
									field => field.OriginalName == attributeOriginalName);

								if (field != null)
								{
									IEnumerable<string> referencedTypesnames
										= UnwrapNullableTypesOrSelf(field.Type, field.CustomAttributes).Select(tr => tr.BaseType);

									// A direct match maps the entity under its own name, which
									// adds a key to enumTypes even when no enumeration with that
									// name was discovered.
									if (referencedTypesnames.Any(bt => bt == entityAndUsage.First.Name))
									{
										enumTypes[entityAndUsage.First.Name] = entityAndUsage.First;
										break;
									}

									// no match with previous techniques (no enum is named like the entity, or no enum has a type with the same name as the entity)
									// => check every entity reference name if it matches any enum
									bool aTypeWasFoundButItsNotTheExpectedOneSoSearchBetterInTheFutureWhereToStopPlzŧ = false;
									foreach (string ourentityreferencenamefound in referencedTypesnames)
									{
										if (enumTypes.ContainsKey(ourentityreferencenamefound))
										{
											// found a match
											// => enum and entity are related => map them
											enumTypes[ourentityreferencenamefound] = entityAndUsage.First;
											aTypeWasFoundButItsNotTheExpectedOneSoSearchBetterInTheFutureWhereToStopPlzŧ = true;
											break;
										}
									}
									if (aTypeWasFoundButItsNotTheExpectedOneSoSearchBetterInTheFutureWhereToStopPlzŧ)
									{
										break;
									}

								} // else: we reached the top base structure and didn't find anything
							}
						}
						else if (usageParent is WebReferenceMethod method)
						{
							// The entityAndUsage is a param of a method
							string methodOriginalName = method.OriginalName;
							string parameterOriginalName = usage.OriginalName;
							bool isInput = usage is IInputParameter;
							bool aTypeWasFoundButItsNotTheExpectedOneSoSearchBetterInTheFutureWhereToStopPlzŧ = false;

							// check from which enum this entity comes from:
							// getting methods in service class
							foreach (CodeMemberMethod webMethod in serviceClass.WebMethods.Where(method => method.OriginalName == methodOriginalName))
							{
								// getting methods parameters
								CodeParameterDeclarationExpression? inputParamField = webMethod.Parameters
									.Where(p => !p.IsIgnored)
									.Where(p =>
										p.Direction == FieldDirection.InOut
										|| (isInput && p.Direction == FieldDirection.In)
										|| (!isInput && p.Direction == FieldDirection.Out))
									.FirstOrDefault(p => p.OriginalName == parameterOriginalName);

								if (inputParamField != null)
								{
									IEnumerable<string> referencedTypesnames
										= UnwrapNullableTypesOrSelf(inputParamField.Type, inputParamField.CustomAttributes).Select(tr => tr.BaseType);

									if (referencedTypesnames.Any(bt => bt == entityAndUsage.First.Name))
									{
										enumTypes[entityAndUsage.First.Name] = entityAndUsage.First;
										break;
									}

									// no match with previous techniques (no enum is named like the entity, or no enum has a type with the same name as the entity)
									// => check every entity reference name if it matches any enum
									foreach (string ourentityreferencenamefound in referencedTypesnames)
									{
										if (enumTypes.ContainsKey(ourentityreferencenamefound))
										{
											// found a match
											// => enum and entity are related => map them
											aTypeWasFoundButItsNotTheExpectedOneSoSearchBetterInTheFutureWhereToStopPlzŧ = true;
											enumTypes[ourentityreferencenamefound] = entityAndUsage.First;
											break;
										}
										if (aTypeWasFoundButItsNotTheExpectedOneSoSearchBetterInTheFutureWhereToStopPlzŧ)
										{
											break;
										}
									}
								}
								else if (webMethod.ReturnType != null && webMethod.ReturnParameterOriginalName == parameterOriginalName)
								{
									IEnumerable<string> referencedTypesnames
										= UnwrapNullableTypesOrSelf(webMethod.ReturnType, webMethod.ReturnTypeCustomAttributes).Select(tr => tr.BaseType);

									if (referencedTypesnames.Any(bt => bt == entityAndUsage.First.Name))
									{
										enumTypes[entityAndUsage.First.Name] = entityAndUsage.First;
										break;
									}

									// no match with previous techniques (no enum is named like the entity, or no enum has a type with the same name as the entity)
									// => check every entity reference name if it matches any enum
									foreach (string ourentityreferencenamefound in referencedTypesnames)
									{
										if (enumTypes.ContainsKey(ourentityreferencenamefound))
										{
											// found a match
											// => enum and entity are related => map them
											aTypeWasFoundButItsNotTheExpectedOneSoSearchBetterInTheFutureWhereToStopPlzŧ = true;
											enumTypes[ourentityreferencenamefound] = entityAndUsage.First;
											break;
										}
									}
									if (aTypeWasFoundButItsNotTheExpectedOneSoSearchBetterInTheFutureWhereToStopPlzŧ)
									{
										break;
									}
								}
							}
						}
					}
				}
			}
		}

		private void CreateStructuresRecursive(string? prefix, IEnumerable<CodeTypeDeclaration> types,
			WebServiceInfo webServiceInfo, List<Pair<WebReferenceStructure, CodeTypeDeclaration>> structures,
			List<Pair<string, CodeTypeDeclaration>> anonymousStructures,
			IDictionary<string, IList<AbstractNamedRecord>> realAnonymousStructuresElements,
			WSDLParser.CompatibilityModes compatibilityMode)
		{
			foreach (CodeTypeDeclaration type in types)
			{
				string name = (prefix == null ? "" : prefix + ".") + type.Name;
				if (type.BaseTypes.Any() && type.BaseTypes.First().BaseType == "System.Data.DataSet")
				{
					// Special case: ignore struct that inherits "System.Data.DataSet", because this breaks invoke
					continue;
				}

				string? originalName = type.OriginalName; // Null if XmlRootAttribute was not applied

				if (type.IsEnum)
				{
					if ((compatibilityMode & WSDLParser.CompatibilityModes.OldStyleEnums) != WSDLParser.CompatibilityModes.OldStyleEnums)
					{
						WebTypeInfo? webTypeInfo = webServiceInfo.FindWebType(type.OriginalName, type.Namespace, type);

						// IMPORTANT: This should really depend of "Data priority" but we don't have access to it from here
						if (!enumTypes.TryGetValue(name, out Entity? entity) || entity == null)
						{
							// No pre-existing entitity was found. Create new entity representing this enum type
							entity = CreateEntityForEnum(webRef, type.IsAnonymousType && webTypeInfo != null ? webTypeInfo.Path.Last() : originalName);
							usedEntities.Add(entity);
							enumTypes[name] = entity;
						}

						// NOTE: With XmlSerializer, the enum values ALWAYS use their original names, never their XmlEnum names
						//       (WSDL generated clients suffer from this, WCF generated clients do not)
						//       Additionally, if we ever extend the import to use .Def file, we'll have to change this
						IEnumerable<XmlSchemaEnumerationFacet> xmlEnumerateValues =
							webTypeInfo == null || webTypeInfo.SchemaType == null
								? Enumerable.Empty<XmlSchemaEnumerationFacet>()
								: webTypeInfo.SchemaType.GetEnumerateValues();

						UpdateEnumValues(entity, type.Members.OfType<CodeTypeMember>(), xmlEnumerateValues);
					}
				}
				else if (IsRecordJoin(originalName))
				{
					// Special case: Joined records will be structured as anonymous structures (no fixed structure)
					realAnonymousStructuresElements.Add(name, new List<AbstractNamedRecord>());
					anonymousStructures.Add(Pair.Create(name, type));
				}
				else
				{
					WebReferenceStructure structure = new WebReferenceStructure(webRef, webRef.Prefix + originalName, null, originalName, originalName,
						type.Namespace);
					structures.Add(Pair.Create(structure, type));
					compoundTypes.Add(name, structure.SingletonAnonymousStructure);
				}

				// typeDeclarations is keyed by the dotted nested name, which GetCompoundObjFields
				// uses to look up base types.
				typeDeclarations.Add(name, type);
				CreateStructuresRecursive(name, type.Members.OfType<CodeTypeDeclaration>(), webServiceInfo, structures,
					anonymousStructures, realAnonymousStructuresElements, compatibilityMode);
			}
		}

		private Entity CreateEntityForEnum(WebReference webRef, string name)
		{
			ESpace eSpace = webRef.Parent;

			Entity entity = new Entity(eSpace, webRef.Prefix + StringUtils.Capitalize(name), true);
			entity.Description = "Generated for the " + name + " enumeration from the " + webRef.Name + " Soap Web Service";

			EntityAttribute identifierAttribute = new EntityAttribute(entity, "Value") {
				IsMandatory = true,
				Type =  BasicTypes.GetTextType(eSpace),
			};
			EntityAttribute descriptionAttr = new EntityAttribute(entity, DeterministicKeyGenerator.EnumDescriptionAttrKey(entity), "Description") {
				IsMandatory = false,
				Type =  BasicTypes.GetTextType(eSpace),
			};
			EntityAttribute orderingAttribute = new EntityAttribute(entity, "Order") {
				IsMandatory = true,
				Type = BasicTypes.GetIntegerType(eSpace),
			};
			EntityAttribute isActiveAttribute = new EntityAttribute(entity, "Is_Active") {
				IsMandatory = true,
				Type = BasicTypes.GetBooleanType(eSpace),
			};

			entity.Identifier = identifierAttribute;
			entity.Label = identifierAttribute;
			entity.OrderBy = orderingAttribute;
			entity.IsActive = isActiveAttribute;

			return entity;
		}

		private void UpdateEnumValues(Entity entity, IEnumerable<CodeTypeMember> enumValues, IEnumerable<XmlSchemaEnumerationFacet> enumValuesXmlFacets)
		{
			HashSet<StaticRecord> recordsInUse = new HashSet<StaticRecord>();

			AbstractEntityAttribute identifierAttribute = entity.Identifier;
			AbstractEntityAttribute? ordering = entity.OrderBy;
			ObjectKey descriptionAttrKey = DeterministicKeyGenerator.EnumDescriptionAttrKey(entity);
			EntityAttribute? description = entity.Attributes.FirstOrDefault(attr => attr.Key == descriptionAttrKey);

			int order = 1;
			foreach (CodeTypeMember value in enumValues)
			{
				string originalName = value.OriginalName; // Null if XmlEnumAttribute was not used. Must be used or makes the search fail
				string originalValueString = "\"" + originalName + "\"";

				// If there's already a matching record from a previous enumeration, use it.
				StaticRecord? record = entity.StaticRecords
						.Where(record => !recordsInUse.Contains(record))
						.Where(record => record.GetExpressionText(identifierAttribute) == originalValueString)
						.OrderBy(record => record.Name == value.Name ? 0 : 1)
						.FirstOrDefault();

				if (record != null)
				{
					// use it
					recordsInUse.Add(record);
				}
				else
				{
					// if a "to be deleted previously-existing record" was recovered (because it was created in a previous iteration of this method has its name changed iterations ago),
					// let's delete it for performance reasons... and because we just can't be sure if the entity will be deleted or not
					ObjectKey newRecordKey = DeterministicKeyGenerator.EnumRecordKey(entity, value);
					// A record that already holds the deterministic key, but no longer matches by
					// value, is deleted so the new record can reuse that key.
					entity.StaticRecords.Where(@record => @record.Key == newRecordKey)
						.ToArray().Apply(@record => @record.Delete());

					// else create one

					StaticRecord newRecord = new StaticRecord(entity, newRecordKey, value.Name);
					// NOTE: Attributes may be added later and therefore we must call FillLabelOrderAndIsActive every time
					//       (not only upon record creation)
					newRecord.FillLabelOrderAndIsActive();

					if (ordering != null)
					{
						newRecord.SetExpression(ordering, order.ToString());
					}
					if (description != null)
					{
						// Ideally we would use XmlDocumentation.Summary, but xmlsharp doesn't seem to process xml comments from
						// c# dll files, only xml files. Therefore XmlEnumAttribute + xmlserializer is our only option. The fact is
						// we should stick with our approach for choices tooo.
						string? documentationText = enumValuesXmlFacets.FirstOrDefault(facet => facet.Value == originalName).TryGetDocumentation();
						if (!StringUtils.IsEmpty(documentationText))
						{
							newRecord.SetExpression(description, "\"" + documentationText + "\"");
						}
					}

					// NOTE: identifier must always be set after all other attributes or AbstractEntityAttribute would be changed upon setting its expression
					newRecord.SetExpression(identifierAttribute, originalValueString);
					recordsInUse.Add(newRecord);
				}
				order++;
			}

			// Delete records we did not use
			entity.StaticRecords.Where(@record => !recordsInUse.Contains(@record))
				.ToArray().Apply(@record => @record.Delete());
		}

		private bool IsValidEntityForEnum(Entity entity)
		{
			if (!entity.IsStaticEntity)
				return false;

			if (entity.Identifier == null || entity.Identifier.Type.UnderlyingType != TypeKind.Text)
				return false;

			if (entity.OrderBy != null && (entity.OrderBy.AttributeType.UnderlyingType != TypeKind.Integer && entity.OrderBy.AttributeType.UnderlyingType != TypeKind.LongInteger))
				return false;

			return true;
		}

		public void ImportStructures(IEnumerable<CodeTypeDeclaration> types, WebServiceInfo webServiceInfo, IEnumerable<string> methodOriginalNames)
		{
			List<Pair<WebReferenceStructure, CodeTypeDeclaration>> structures = new List<Pair<WebReferenceStructure, CodeTypeDeclaration>>();
			List<Pair<string, CodeTypeDeclaration>> anonymousStructures = new List<Pair<string, CodeTypeDeclaration>>();
			List<Pair<AnonymousStructure, CodeTypeDeclaration>> anonymousStructureCodeTypeMapping = new List<Pair<AnonymousStructure, CodeTypeDeclaration>>();
			Dictionary<string, IList<AbstractNamedRecord>> realAnonymousStructuresElements =
				new Dictionary<string, IList<AbstractNamedRecord>>();
			CreateStructuresRecursive(null, types, webServiceInfo, structures, anonymousStructures, realAnonymousStructuresElements, parser.CompatibilityMode);

			// Names already taken by structures and methods
			HashSet<string> reservedNames = compoundTypes.Values.OfType<AnonymousStructure>()
				.Select(anonStruct => ((WebReferenceStructure)anonStruct.Attributes.First().Type).OriginalName.ToLower())
				.LegacyToHashSet();
			reservedNames.AddRange(methodOriginalNames);

			// Update real anonymous structures elements
			foreach (Pair<string, CodeTypeDeclaration> anonStruct in anonymousStructures)
			{
				// Anonymous record-join types are filled in only after CreateStructuresRecursive
				// has registered every type, because their fields may refer to any of those types.
				foreach (Pair<CodeMemberField, AbstractType> field in GetCompoundObjFieldTypes(anonStruct, null))
				{
					AbstractNamedRecord type = GetTypeForAnonymousStructureAttribute(field.Second, false, null);
					realAnonymousStructuresElements[anonStruct.First].Add(type);
				}
			}

			realAnonymousStructuresElements.Apply(pair =>
			{
				string typeName = pair.Key;
				// GetAnonymousStructure receives the list of element records, so the element
				// records must be filled in before this point.
				AnonymousStructure anonStruct = eSpace.GetAnonymousStructure(pair.Value);
				compoundTypes.Add(typeName, anonStruct);
				CodeTypeDeclaration type = anonymousStructures.Single(p => p.First == typeName).Second;
				type.MustBeSet();
				anonymousStructureCodeTypeMapping.Add(Pair.Create(anonStruct, type));
			});

			// VALIDATION BEGINS HERE

			// first process normal structures
			List<WebTypeInfo?> webTypes = structures.Select((structure) => {
				WebReferenceStructure structureRef = structure.First;
				CodeTypeDeclaration structureType = structure.Second;

				XmlQualifiedName? structureName;
				WebTypeInfo? webType =
					webServiceInfo.FindWebType(structureRef.OriginalName, structureRef.OriginalNamespace, structureType,
						out structureName);

				if (webType == null)
				{
					if (!(structureName.Namespace.ToLower()).IsOneOf(WebServiceInfo.XmlBaseTypesNamespaces))
					    parser.AddImportMessage(ModelMessageId.WSDL_ImportWarning,
    						"'" + structureName + "' type definition not found.");
				}
				else
				{
					if (webType.Path.Length > 1)
					{
						string reversedName = "";

						// Starting at the end because the resulting array uses the same order as the namespace definition,
						//  but the structure is FatherType_ChildType 
						foreach(string name in webType.Path.Reverse())
						{
							// The name is built from the innermost path segment outward and stops
							// as soon as it no longer clashes with a reserved name in lower case.
							// Example: for the path [Order, Line], it tries "Line" first, then
							// "OrderLine" if "line" is taken. If every candidate is taken, the
							// last one built is used anyway.
							reversedName = name + StringUtils.Capitalize(reversedName);

							if (!reservedNames.Contains(reversedName.ToLower()))
								break;
						}
						structureRef.SetName(webRef.Prefix + reversedName);
					}

					structureRef.SetWSDLName(webType.OriginalName.Name);
				}
				return webType;
			}).ToList();

			// VALIDATION ENDS HERE

			// Update web structure attributes for each class we've created and track the unsupported ones
			int i = 0;
			// webTypes was built by iterating over structures, so the counter i lines up each
			// structure with its own WebTypeInfo, which may be null.
			foreach (Pair<WebReferenceStructure, CodeTypeDeclaration> structure in structures)
			{
				WebTypeInfo? structureInfo = webTypes[i++];
				
				
				foreach (Pair<CodeMemberField, AbstractType> field in GetCompoundObjFieldTypes(structure, structureInfo))
				{
					string minOccurs = "1";
					string maxOccurs = "1";
					bool isNillable = false;
					string description = string.Empty;
					string name = field.First.OriginalName; // Null if XmlElementAttribute was not used. Must be used or makes the search fail

					if (structureInfo != null)
					{
						MemberInfo? info = structureInfo.Attributes.GetValueOrDefault(XmlConvert.EncodeName(name));
						if (info != null)
						{
							minOccurs = info.MinOccurs;
							maxOccurs = info.MaxOccurs;
							isNillable = info.IsNillable;
							description = info.Description;
						}
						else if (field.First.CustomAttributes.GetAttribute(typeof(System.Xml.Serialization.XmlTextAttribute)) == null)
						{
							parser.AddImportMessage(ModelMessageId.WSDL_ImportWarning,
								"'" + name + "' field of '" + structureInfo.OriginalName + "' type definition not found.");
						}
					}

					WebReferenceStructureAttribute attr = new WebReferenceStructureAttribute(structure.First, name, description, name) {
						Type = (AbstractSerializableType)field.Second,
						MinOccurs = minOccurs,
						MaxOccurs = maxOccurs,
						DefaultValueBehavior = minOccurs == "0" ? DefaultValueBehavior.Custom : (isNillable ? DefaultValueBehavior.Null : DefaultValueBehavior.Default),
						Nillable = isNillable,
					};
					FillDefault(attr, field.First.CustomAttributes.DefaultValue);
					FillOriginalDefault(attr, field.First.CustomAttributes.DefaultValue);

					// A field whose element type is itself an array, for example T[][], is marked
					// on the attribute and rejected later through IsSupported.
					if (field.First.Type.ArrayElementType != null && field.First.Type.ArrayElementType.ArrayElementType != null)
					{
						// Multidimensional arrays of structures are unsupported
						unsupportedStructureAttributes.Add(attr);
					}
				}
			}

			IEnumerable<WebReferenceStructure> realStructures = structures.Select(p => p.First);
			IEnumerable<AnonymousStructure> realAnonymousStructures =
				anonymousStructureCodeTypeMapping.Select(p => p.First).Concat(
					realStructures.Select(s => s.SingletonAnonymousStructure));
			IEnumerable<ListType> realListTypes = realAnonymousStructures.Select(s => s.ListType);

			// allTypes covers every named structure, every anonymous structure, and the list type
			// of each, so the cycle search can follow paths that go through lists.
			AbstractType[] allTypes =
				realStructures.Cast<AbstractType>().Concat(realAnonymousStructures.Cast<AbstractType>()).Concat(realListTypes.Cast<AbstractType>()).ToArray();

			// Detect recursiveness upfront, so we can use it in next step
			CalculateRecursiveTypes(allTypes);

			// Cascading unsupported types
			int lastCount;
			// A type becomes unsupported when one of its attributes or its element type is
			// unsupported, so passes repeat until the set stops growing. Example: if a structure
			// is found unsupported in pass 1, its list type is marked in pass 2, and a structure
			// holding that list in pass 3.
			do
			{
				lastCount = unsupportedTypes.Count;
				ProcessUnsupportedTypes(allTypes);
			}
			while (unsupportedTypes.Count != lastCount); // Is there anything new in this iteration ?
		}

		private IEnumerable<Pair<CodeMemberField, AbstractType>> GetCompoundObjFieldTypes<ObjType>(Pair<ObjType, CodeTypeDeclaration> compoundObj, WebTypeInfo? structureInfo)
		{
			// Code in this method assumes that the fields lack overriding
			//  A validation will detect this kind of issue (not in this class) that won't permit the import

			var existingFieldNames = new HashSet<string>();
			var existingFields = new List<CodeMemberField>();

			// Use info from derived classes first
			//  because in .NET if a derived field has the same name as a base field, serialization means using the derived field, so serialization must only serialize
			//  a single field (of both are the same, of they are different, the resulting field can be one or the other (we are using the derived one))
			foreach (CodeMemberField field in GetCompoundObjFields(compoundObj.Second).Reverse())
			{
				if (existingFieldNames.Add(field.Name))
				{
					existingFields.Insert(0, field);
				}
			}

			foreach (CodeMemberField field in existingFields)
			{
				MemberInfo? fieldInfo = null;

				// An array of objects will be represented as a single field called Items.
				// Use the field webinfo of first item
				if (field.Name == "Items" && structureInfo != null)
				{
					// A field named "Items" takes the web info of the schema member "Item" when
					// that member exists, and "Items" otherwise.
					if (structureInfo.Attributes.Keys.Contains("Item"))
					{
						fieldInfo = structureInfo.Attributes["Item"];
					}
					else if (structureInfo.Attributes.Keys.Contains("Items"))
					{
						fieldInfo = structureInfo.Attributes["Items"];
					}
				}

				string fieldNameSpace = "";
				ServiceStudio.Model.WebReferenceStructure? webReferenceStructure = compoundObj.First as ServiceStudio.Model.WebReferenceStructure;
				if(webReferenceStructure != null)
				{
					fieldNameSpace = webReferenceStructure.OriginalNamespace;
				} 

				yield return Pair.Create(field, GetType(compoundObj.Second, field.Type, field.CustomAttributes, fieldInfo, fieldNameSpace));
			}
		}

		private IEnumerable<CodeMemberField> GetCompoundObjFields(CodeTypeDeclaration typeDecl)
		{
			foreach (CodeTypeReference baseType in typeDecl.BaseTypes)
			{
				if (typeDeclarations.TryGetValue(baseType.BaseType, out CodeTypeDeclaration? baseTypeDecl))
				{
					foreach (CodeMemberField field in GetCompoundObjFields(baseTypeDecl))
					{
						yield return field;
					}
				}
			}

			foreach (CodeMemberField field in typeDecl.Members.OfType<CodeMemberField>())
			{
				if (!field.IsIgnored)
				   yield return field;
			}
		}

		public void FillOriginalDefault(IWebReferenceObjectWithSerializationAttributes attr, string defaultValue)
		{
			if (!StringUtils.IsEmpty(defaultValue))
			{
				string expressionText = GetDefaultValueExpressionText(attr.Type, defaultValue, attr);
				if (!StringUtils.IsEmpty(expressionText))
				{
					attr.SetOriginalDefaultValue(expressionText);
				}
			}
		}

		public void FillDefault(IObjectWithDefaultValue attr, string defaultValue)
		{
			if (!StringUtils.IsEmpty(defaultValue))
			{
				string expressionText = GetDefaultValueExpressionText(attr.Type, defaultValue, attr);
				if (!StringUtils.IsEmpty(expressionText))
				{
					attr.SetDefaultValue(expressionText);
				}
			}
		}

		// NOTE: Used to workaround ticket #8792 - should be removed after .NET 2.0 runtime supports default enum values to undefined values
		// NOTE2: enum is still not fully supported: to test if a new enum record is required here to solve that: #17236
		private string GetDefaultValueExpressionText(AbstractType type, string defaultValue, IObjectWithDefaultValue objForValue)
		{
			TypeKind underlyingType = type.UnderlyingType;
			string defaultValueExpression = string.Empty;

			// Build a default value expression according to the type
			switch (underlyingType)
			{
				case TypeKind.Text:
					defaultValueExpression = "\"" + defaultValue + "\"";
					break;

				case TypeKind.Integer:
				case TypeKind.LongInteger:
				case TypeKind.Boolean:
					defaultValueExpression = defaultValue;
					break;

				case TypeKind.Decimal:
					// ServiceStudio only supports decimal points for expression in English locales
					// For example: 0.45M will be parsed correctly, but 0,45M will not
					if (!defaultValue.IsEmpty() && !defaultValue.Contains(".") && char.IsDigit(defaultValue[defaultValue.Length - 1]))
					{
						defaultValueExpression = defaultValue + ".0";
					}
					else
					{
						defaultValueExpression = defaultValue;
					}

					break;

				case TypeKind.EntityIdentifier:
				case TypeKind.AggregateEntityIdentifier:
				case TypeKind.StructureEntityIdentifier:

					if (type is EntityIdentifierType entityIdType &&
					    entityIdType.Parent.IsStaticEntity)
					{
						var entity = entityIdType.Parent as Entity;
						if (entity != null && entity.Identifier != null)
						{
							// An enumeration default becomes a reference to the static record
							// whose identifier equals the quoted value. Without a match, the
							// expression stays empty and no default is set.
							StaticRecord? rec = entity.StaticRecords
							                          .FirstOrDefault(rec => rec.GetExpressionText(entity.Identifier) == "\"" + defaultValue + "\"");
							if (rec != null)
							{
								return rec.GetDisplayNameUsedInReference(objForValue.AsAbstractObject);
							}
						}
					}

					break;

				case TypeKind.DateTime:
				case TypeKind.Date:
				case TypeKind.Time:
					if (DateTime.TryParse(defaultValue, out DateTime defaultDateTime))
					{
						// Only a "+" offset triggers conversion to UTC. Offsets with "-" and "Z"
						// suffixes are formatted as DateTime.TryParse returned them.
						if (defaultValue.Contains("+"))
						{
							// Since .NET WCF 4.0, dates may contain a timezone (Ex: '2010-05-01T13:12:00.0000000+01:00') to be handled on
							//  the client with the pretended behavior
							// To avoid adding such behavior changes existing client, we simply turn the data into its UTC equivalent before
							//  generating the code for it
							defaultDateTime = defaultDateTime.ToUniversalTime();
						}

						string format;
						switch (underlyingType)
						{
							case TypeKind.Date:
								format = "#yyyy-M-d#";
								break;

							case TypeKind.DateTime:
								format = "#yyyy-M-d H:m:s#";
								break;

							case TypeKind.Time:
								format = "#H:m:s#";
								break;

							default:
								throw new InvalidOperationException("There's a case missing in this switch");
						}

						// The formats give unpadded parts. Example: 2010-05-01 13:02:00 becomes
						// "#2010-5-1 13:2:0#" for DateTime.
						defaultValueExpression = defaultDateTime.ToString(format);
					}

					break;
			}

			return defaultValueExpression;
		}

		private void ProcessUnsupportedTypes(IEnumerable<AbstractType> types)
		{
			types.Apply(type =>
			{
				if (!unsupportedTypes.Contains(type) && !IsSupported(type, out MessageDefinition? reason))
				{
					if (reason != null)
						parser.AddImportMessage(reason);

					unsupportedTypes.Add(type);
				}
			});
		}

		private bool IsStructureRecursive(AbstractRecord record)
		{
			return recursiveTypes.Contains(record);
		}

		private void CalculateRecursiveTypes(IEnumerable<AbstractType> allTypes)
		{
			// Run Tarjan algorithm to detect cycles of dependency in the types graph. The types in each cycle are recursive
			foreach (AbstractType type in allTypes)
			{
				if (!typesData.ContainsKey(type))
				{
					StrongConnect(type);
				}
			}
		}

		// See https://en.wikipedia.org/wiki/Tarjan's_strongly_connected_components_algorithm
		private TypeData StrongConnect(AbstractType v)
		{
			// The index is shared across every StrongConnect call, so indices stay unique for the
			// whole resolver. Calling CalculateRecursiveTypes again would reuse the typesData
			// entries already recorded.
			TypeData data = new TypeData { Index = index, LowLink = index };
			index++;
			typesData.Add(v, data);
			typeStack.Push(v);

			foreach (AbstractType directlyVisibleType in GetDirectlyVisibleCompoundTypes(v))
			{
				// A type already in typesData that is no longer on the stack belongs to a finished
				// component and leaves the LowLink unchanged.
				if (!typesData.TryGetValue(directlyVisibleType, out TypeData dependentData))
				{
					dependentData = StrongConnect(directlyVisibleType);
					data.LowLink = Math.Min(data.LowLink, dependentData.LowLink);
				}
				else if (typeStack.Contains(directlyVisibleType))
				{
					// For a type already on the stack, its Index is used rather than its LowLink,
					// as in the standard algorithm, so the LowLink stays tied to the current
					// component.
					data.LowLink = Math.Min(data.LowLink, dependentData.Index);
				}
			}

			// When LowLink equals Index, v is the root of a strongly connected component, and
			// every entry above it on the stack belongs to the same component.
			if (data.LowLink == data.Index)
			{
				// v is the root of a cycle. All types in the stack down to v are recursive
				AbstractType dependentType;
				List<AbstractType> types = new List<AbstractType>();
				do
				{
					dependentType = typeStack.Pop();
					types.Add(dependentType);
				}
				while (dependentType != v);

				// A single-member component is never marked recursive, even when the type refers
				// to itself directly, so only cycles through two or more types are reported.
				if (!types.IsSingle())
				{
					// Self recursion is not considered here. This is intended
					recursiveTypes.AddRange(types);
				}
			}

			return data;
		}

		private IEnumerable<AbstractType> GetDirectlyVisibleCompoundTypes(AbstractType type)
		{
			if (type is IRecordType asRecordType)
			{
				foreach (AbstractAttribute attribute in asRecordType.GetAttributes())
				{
					if (attribute.AttributeType is ICompoundType)
					{
						// Direct compound types within the structure
						yield return attribute.AttributeType;
					}
				}
			}

			if (type is IRecordListType asRecordListType)
			{
				AbstractType elementType = asRecordListType.ElementType;
				if (elementType is ICompoundType)
				{
					// Direct compound types within the list
					yield return elementType;
				}
			}
		}

		private bool IsSupported(WebReferenceStructure structure, out MessageDefinition? reason)
		{
			reason = null;

			if (IsStructureRecursive(structure))
			{
				reason = MessageDefinition.GetMessage(ModelMessageId.WSDL_RecursiveType, structure.Name);
				return false;
			}

			if (structure.Attributes == null)
			{
				// No definitions? Then we don't know if it's safe to use it
				return false;
			}

			if (!structure.Attributes.All(attr => IsSupported(attr, out MessageDefinition? _)))
			{
				reason = MessageDefinition.GetMessage(ModelMessageId.WSDL_UnsupportedType, structure.Name);
				return false;
			}

			return true;
		}

		private bool IsSupported(WebReferenceStructureAttribute attr, out MessageDefinition? reason)
		{
			reason = null;
			return !unsupportedTypes.Contains(attr.Type) && !unsupportedStructureAttributes.Contains(attr);
		}

		private bool IsSupported(AnonymousStructure anonStruct, out MessageDefinition? reason)
		{
			reason = null;
			return anonStruct.Attributes.All(f => IsSupported(f, out MessageDefinition? _));
		}

		private bool IsSupported(AnonymousStructureAttribute attr, out MessageDefinition? reason)
		{
			reason = null;
			return !unsupportedTypes.Contains(attr.AttributeType);
		}

		private bool IsSupported(ListType list, out MessageDefinition? reason)
		{
			return IsSupported(list.ElementType, out reason);
		}

		public bool IsSupported(AbstractType type)
		{
			return IsSupported(type, out MessageDefinition? _);
		}

		public bool IsSupported(AbstractType type, out MessageDefinition? reason) {
			if (type is WebReferenceStructure)
				return IsSupported((WebReferenceStructure)type, out reason);
			if (type is AnonymousStructure)
				return IsSupported((AnonymousStructure)type, out reason);
			if (type is ListType)
				return IsSupported((ListType)type, out reason);

            reason = null;
            return !unsupportedTypes.Contains(type);
		}

		// Same delegate signature for classes that implement this method and have a list unsupportedtypes

		private delegate bool IsSupportedFuncDelegate<ObjType>(ObjType obj, out MessageDefinition? reason);

		private static CodeTypeReference? UnwrapNullableType(CodeTypeReference? typeRef, CodeAttributeDeclarationCollection attributes)
		{
			// XmlArrayItem takes precedence over XmlElement when deciding whether an element is
			// nullable.
			return UnwrapNullableType(typeRef, attributes.GetAttribute(typeof(System.Xml.Serialization.XmlArrayItemAttribute)) ??
											   attributes.GetAttribute(typeof(System.Xml.Serialization.XmlElementAttribute)));
		}

		private static CodeTypeReference UnwrapNullableTypeOrSelf(CodeTypeReference typeRef, CodeAttributeDeclarationCollection attributes)
		{
			return UnwrapNullableType(typeRef, attributes) ?? typeRef;
		}

		private static IEnumerable<CodeTypeReference> UnwrapNullableTypesOrSelf(CodeTypeReference typeRef, CodeAttributeDeclarationCollection attributes)
		{
			bool anyReferenceFound = false;
			foreach (CodeAttributeDeclaration attribute in attributes)
			{
				// On .NET 2.0 we get back an object when the web service deals with optional fields, BridaNia does not support this
				//                so this code made the access raise an exception (although very simple, it would raise an exception)
				if (attribute.AttributeType.BaseType == typeof(System.Xml.Serialization.XmlElementAttribute).FullName &&
					attribute.Arguments.Count() > 1 && (attribute.Arguments.ElementAt(1).Value as CodeTypeOfExpression) is CodeTypeOfExpression tof) // This Type parameter is mandatory
				{
					CodeTypeReference t = tof.Type;
					if (t.BaseType == "System.Nullable`1")
					{
						yield return t.TypeArguments.Single();
					}
				}
				else if (attribute.AttributeType.BaseType == typeof(System.Xml.Serialization.XmlElementAttribute).FullName ||
						 attribute.AttributeType.BaseType == typeof(System.Xml.Serialization.XmlArrayAttribute).FullName)
				{
					CodeTypeReference? unwrappedTypeRef = UnwrapNullableType(typeRef, attribute);
					if (unwrappedTypeRef != null)
					{
						anyReferenceFound = true;
						yield return unwrappedTypeRef;
					}
				}
			}

			if (!anyReferenceFound)
			{
				// Roll back to the mandatory one
				// (WCF generated stubs may ignore the nillable value, wsdl2code KILLS us by not doing this and boxing values always)
				yield return typeRef;
			}
		}

		private static CodeTypeReference? UnwrapNullableType(CodeTypeReference? typeRef, CodeAttributeDeclaration? attribute)
		{
			if (typeRef == null)
				return null;

			// Use explicit null type specified in the code (ticket #24335)
			if (typeRef.BaseType == "System.Nullable`1")
				return typeRef.TypeArguments.Single();
			// Also handle type specified with IsNullableAttribute=true
			else if (attribute != null && attribute.GetArgumentValue("IsNullable") == true.ToString())
				return typeRef;
			else
				return null;
		}

		public AbstractType GetType(CodeTypeDeclaration? context, CodeTypeReference typeRef,
			CodeAttributeDeclarationCollection attributes)
		{
			return GetType(null, typeRef, attributes, null, "");
		}

		public AbstractType GetType(CodeTypeReference typeRef, CodeAttributeDeclarationCollection attributes)
		{
			return GetType(null, typeRef, attributes, null, "");
		}

		private AbstractType GetType(CodeTypeDeclaration? context, CodeTypeReference typeRef,
			CodeAttributeDeclarationCollection attributes, MemberInfo? memberInfo, string parentStructureNameSpace)
		{
			// Arrays of nullable values are not possible in this framework
			// Kind of hard to have an array of nullable values
			//  (we would need to have an array of arrays for accessing the value and the null usually - maybe a structure wold be better)
			if (typeRef.ArrayElementType != null && attributes.GetAttribute(typeof(System.Xml.Serialization.XmlArrayItemAttribute)) == null)
			{
				System.Type baseType = Type.GetType(typeRef.ArrayElementType.BaseType);
				bool isNullable = baseType != null && baseType.IsValueType;
				CodeAttributeDeclaration attribute = new CodeAttributeDeclaration(typeof(System.Xml.Serialization.XmlArrayItemAttribute).FullName);
				attribute.Arguments.Add(new CodeAttributeArgument("IsNullable", new CodePrimitiveExpression((!isNullable).ToString())));

				attributes.Add(attribute);
			}

			return InnerGetType(context, typeRef, attributes, memberInfo, parentStructureNameSpace, out bool _);
		}

		private AbstractType InnerGetType(CodeTypeDeclaration? context, CodeTypeReference typeRef,
			CodeAttributeDeclarationCollection attributes, MemberInfo? memberInfo, string parentStructureNameSpace, out bool @default)
		{
			@default = false;

			// Check if it's an array
			bool isNullable = false;
			CodeTypeReference? elementType = UnwrapNullableType(typeRef.ArrayElementType,
				attributes.GetAttribute(typeof(System.Xml.Serialization.XmlArrayItemAttribute)));
			if (elementType != null)
			{
				isNullable = true;
			}
			else
			{
				elementType = typeRef.ArrayElementType;
			}

			if (elementType != null)
			{
				// byte[] maps to binary data, but byte[][] still goes down the list path, because
				// its element type is itself an array.
				if (elementType.BaseType == typeof(byte).FullName && elementType.ArrayElementType == null)
				{
					// Ignore byte[], which is now handled as a binary data, not byte list
					return BasicTypes.GetBinaryDataType(eSpace);
				}
				AnonymousStructure? choiceRecord = TryGetChoiceRecord(context, elementType, attributes, memberInfo, parentStructureNameSpace);
				if (choiceRecord != null)
				{
					// There's the a choice record that represents this type
					return choiceRecord;
				}

				// The element is resolved using only the XmlArrayItem attribute, so attributes on
				// the array member itself do not affect the element type.
				AbstractType recordListType = InnerGetType(context, elementType,
					new CodeAttributeDeclarationCollection(attributes.GetAttribute(typeof(System.Xml.Serialization.XmlArrayItemAttribute)).ToEnumerable()), null, parentStructureNameSpace, out @default);
				// When the element type falls back to the default text type, that text type is
				// returned without a list around it.
				if (@default)
					return recordListType;
				else
					return GetRecordListType(recordListType, isNullable, typeRef);
			}

			AnonymousStructure? choiceRecord2 = TryGetChoiceRecord(context, typeRef, attributes, memberInfo, parentStructureNameSpace);
			if (choiceRecord2 != null)
			{
				// There's the a choice record that represents this type
				return choiceRecord2;
			}

			// Check if its nullable
			// We want to ignore the nullable attribute for attributes with XmlElementAttribute - ChoiceAttributes manage it on their own and this fixes TestWSStructs
			//  dotnet doesn't send an array of nulls! we should't honour the nillable attribute for elements that have an array of possible options
			CodeAttributeDeclaration? specificAttribute =
				attributes.GetAttribute(typeof(System.Xml.Serialization.XmlArrayItemAttribute)) ??
				attributes.GetAttribute(typeof(System.Xml.Serialization.XmlElementAttribute));

			// A Nullable<T> reference, or an attribute with IsNullable equal to "True", marks the
			// value nullable. In the Nullable<T> case, resolution continues with T.
			CodeTypeReference nullableElementType = UnwrapNullableType(typeRef, specificAttribute);
			if (nullableElementType != null)
			{
				isNullable = true;
				typeRef = nullableElementType;
			}
			else
			{
				isNullable = false;
			}

			string dataType = null;
			if (specificAttribute != null)
			{
				dataType = specificAttribute.GetArgumentValue("DataType");
			}

			// Is is a basic/simple type
			TypeKind basicType = 0;
			// An explicit DataType argument takes precedence over the CLR type name. A DataType
			// not listed in dataTypeToTypeKind falls back to the CLR mapping.
			if (dataType != null)
			{
				dataTypeToTypeKind.TryGetValue(dataType, out basicType);
			}
			if (basicType == TypeKind.Undefined)
			{
				// Look in the .NET type collection
				dotNetTypeToTypeKind.TryGetValue(typeRef.BaseType, out basicType);
			}

			if (basicType != TypeKind.Undefined)
			{
				return eSpace.GetBasicTypeForUnderlyingType(basicType);
			}

			// Check if it's an enum
			if (enumTypes.TryGetValue(typeRef.BaseType, out Entity entityForEnum))
			{
				if ((parser.CompatibilityMode & WSDLParser.CompatibilityModes.OldStyleEnums) != WSDLParser.CompatibilityModes.OldStyleEnums)
				{
					return entityForEnum.IdentifierType;
				}
				else
				{
					// Legacy enum representation as in ticket 9352 (runtime is in sync)
					return BasicTypes.GetTextType(eSpace);
				}
			}

			// Check if it's a compound type
			if (compoundTypes.TryGetValue(typeRef.BaseType, out AbstractRecord record))
			{
				if (record is AbstractNamedRecord anonymousStruct)
				{
					return anonymousStruct.SingletonAnonymousStructure;
				}
				else
				{
					return record;
				}
			}

			// An unknown type resolves to text and sets @default, which lets the array path return
			// it without a list around it.
			@default = true;
			return BasicTypes.GetTextType(eSpace);
		}

		private AnonymousStructure? TryGetChoiceRecord(CodeTypeDeclaration context, CodeTypeReference elementType, CodeAttributeDeclarationCollection attributes, MemberInfo? memberInfo, string parentStructureNameSpace)
		{
			// Check to see if the context is a webmethod. If so, there can be no choice attributes
			// 1. Match options with webinfo above
			if(context != null)
			{
				XmlQualifiedName qualifiedName = new XmlQualifiedName(context.OriginalName, context.Namespace);
				
				WebTypeInfo? webTypeInfo = webServiceInfo.WebTypes.GetValueOrDefault(qualifiedName);

				if (webTypeInfo != null)
				{ 
					// A context whose schema type has exactly one member, and that member is not a
					// choice, never yields a choice record. With several members, the check is
					// skipped.
					MemberInfo? member = webTypeInfo.Attributes.Values.FirstIfSingleOrDefault();
					if (member != null && !member.IsChoice)
					{
						return null;
					}
				}
			}

			IEnumerable<CodeAttributeDeclaration> attes = attributes.GetAttributes(typeof(System.Xml.Serialization.XmlElementAttribute));
			if (attes.IsEmpty())
				return null;

			if ((parser.CompatibilityMode & WSDLParser.CompatibilityModes.OldStyleChoice) == WSDLParser.CompatibilityModes.OldStyleChoice)
			{
				return null;
			}

            var choices = new List<Pair<string, AbstractType>>();
            var emptyAttributes = new CodeAttributeDeclarationCollection((IEnumerable<CodeAttributeDeclaration>?)null);
			foreach (CodeAttributeDeclaration attribute in attes)
			{
				CodePrimitiveExpression nameExpression = null;
                CodeTypeOfExpression typeExpression = null;
                //2. Read [XmlElement("...", typeof(SomeType))] parameters from the elementType variable
				int count = 0;
				foreach (CodeAttributeArgument arg in attribute.Arguments)
				{
					bool ordered = false;
					if (arg.Name.IsEmpty())
					{
						ordered = true;
						count++;
					}

					// First parameter
					if ((ordered && count == 1) || arg.Name == "ElementName")
					{
						nameExpression = arg.Value as CodePrimitiveExpression;
					}

					// Second parameter
					if ((ordered && count == 2) || arg.Name == "Type")
					{
						typeExpression = arg.Value as CodeTypeOfExpression;
					}

					if (nameExpression != null && typeExpression != null)
					{
						AbstractType type = GetType(typeExpression.Type, emptyAttributes);
                        choices.Add(Pair.Create(nameExpression.ValueAsString, type));
                        break;
					}
				}
			}

			// A single XmlElement alternative is a plain element rather than a choice, so a choice
			// structure needs at least two alternatives.
			if (choices.Count <= 1)
			{
				return null;
			}

			return GetChoiceStructure(context, attributes, choices, memberInfo, parentStructureNameSpace).SingletonAnonymousStructure;
		}

		private WebReferenceStructure GetChoiceStructure(CodeTypeDeclaration? context, CodeAttributeDeclarationCollection attributes,
			List<Pair<string, AbstractType>> choices, MemberInfo? memberInfo, string parentStructureNameSpace)
		{
			WebReferenceStructure structure;
			var choiceTructureKey = new ChoiceTructureKey(choices, parentStructureNameSpace);
			// Choice structures are shared by their set of alternatives, regardless of order,
			// together with the parent namespace. ChoiceStructure_SameRecords XORs the element
			// hashes, so order does not change the hash either.
			if (!choiceStructures.TryGetValue(choiceTructureKey, out structure))
			{
				string name = "Choice_";

				// Choice:
				//  Try to use proper order with WebMethod infos in case we have them
				List<Pair<string, AbstractType>> finalChoices = new List<Pair<string, AbstractType>>();
				if (memberInfo != null)
				{
					foreach (MemberInfo element in memberInfo.ChoiceFields)
					{
						var pair = choices.SingleOrDefault(pair => pair.First == element.Name);
						if (pair != null)
						{
							finalChoices.Add(pair);
						}
					}
				}

				bool errorOrder = false;
				if (!finalChoices.IsEmpty())
				{
					// The schema order is applied only when every alternative matched a
					// ChoiceFields entry. A partial match keeps the attribute order and raises a
					// warning.
					if (finalChoices.Count == choices.Count)
					{
						//  Use new orderd elements only if everything is fine and we have a match for every element of the enum
						choices = finalChoices;
					}
					else
					{
						errorOrder = true;
					}
				}

				// Create name
				string documentation = "Choice between ";
				for (int i = 0; i < choices.Count; i++)
				{
					string str = choices[i].First;
					AbstractType tp = choices[i].Second;

					if (i == choices.Count - 1)
					{
						documentation += " and ";
					}
					else if (i != 0)
					{
						documentation += ", ";
					}

					if (i != 0)
					{
						name += "_or_";
					}
					string typeName = tp.Name;
					// Only the first word of a type name is used. Example: "Integer List"
					// contributes "Integer", giving a name such as "Choice_Integer_or_Text".
					if (typeName.Contains(" "))
					{
						typeName = typeName.Substring(0, typeName.IndexOf(" "));
					}
					name += typeName;
					documentation += typeName;
				}
				if (errorOrder)
				{
					parser.AddImportMessage(ModelMessageId.WSDL_ImportWarning, "Not possible to use correct order for elements of '" + name + "'.");
				}

				// Create structure
				string _nameSpace = "_SS_choice_structures";
				structure = new WebReferenceStructure(webRef, webRef.Prefix + name, documentation, name, name, _nameSpace);
				// If the model changed the name, for example to make it unique, the original name
				// is kept in sync with the final name.
				if (!(webRef.Prefix + name).Contains(structure.Name))
				{
					structure.SetOriginalName(structure.Name);
				}

				// Create attributes
				foreach (Pair<string, AbstractType> pair in choices)
				{
					string name2 = pair.First;
					AbstractType type2 = pair.Second;

					// Create one field for each alternative
					AbstractSerializableType fieldType = (AbstractSerializableType)GetRecordListType(type2, false, null); // Pass null because we don't need this to detect names in record lists
					string description = type2.Name + " alternative";
					WebReferenceStructureAttribute attribute = new WebReferenceStructureAttribute(structure, name2, description, name2) {
						MinOccurs = "0",
						MaxOccurs = "1",
						Type = fieldType,
					};
				}

				// Add additional info for parsing
				if (context != null)
				{
					// Client implementation is responsible for keeping in sync the enum value to entity matching
					CodeAttributeDeclaration enumAttribute = attributes.GetAttribute(typeof(System.Xml.Serialization.XmlChoiceIdentifierAttribute));
					if (enumAttribute != null)
					{
						string choiceType = enumAttribute.GetArgumentValue(0);
						structure.ChoiceIdentifierName = choiceType;
					}
				}

				choiceStructures.Add(choiceTructureKey, structure);
			}

			return structure;
		}

		private static AbstractNamedRecord GetUnderlyingNamedRecord(AnonymousStructure anonStruct)
		{
			DebugExtensions.MustBeTrue(anonStruct.Attributes.IsSingle());
			DebugExtensions.MustBeTrue(anonStruct.Attributes.Single().Type is AbstractNamedRecord);
			return (AbstractNamedRecord)anonStruct.Attributes.Single().Type;
		}

		private AbstractType GetTypeForListElement(AbstractType type, bool nullable, CodeTypeReference typeRef)
		{
			if (type is AnonymousStructure)
			{
				// The list element is an anonymous structure, so use it
				return type;
			}
			else
			{
				// Boxing...
				return GetTypeForAnonymousStructureAttribute(type, nullable, typeRef).SingletonAnonymousStructure;
			}
		}

		private AbstractNamedRecord GetTypeForAnonymousStructureAttribute(AbstractType type, bool nullable, CodeTypeReference typeRef)
		{
			if (type is AnonymousStructure anonStruct)
			{
				// Use the anonymous struct directly
				return GetUnderlyingNamedRecord(anonStruct);
			}
			else if (type is IRecordListType recordListType)
			{
				// Use the anonymous struct directly
				return GetUnderlyingNamedRecord((AnonymousStructure)recordListType.ElementType);
			}
			else
			{
				// Embed it in a structure
				if (!basicRecordTypes.TryGetValue(type, out WebReferenceStructure structure))
				{
					string structureName;
					string structureWebName;
					// Entries that already exist and were found by name in the second pass are
					// remapped onto the enumeration that matches that name.
					if (type is EntityIdentifierType)
					{
						// CASE 24592: In case we have an identifier valued structure
						structureName = StringUtils.WithoutTrailingDigits(type.GetParent().Name) + "Holder";
						structureWebName = typeRef == null ? structureName : typeRef.BaseType;
					}
					else
					{
						structureName = type.AbstractTypeKind.BoxingStructureName;
						structureWebName = structureName;
					}

					DebugExtensions.MustBeFalse(StringUtils.IsEmpty(structureName));

					structure = new WebReferenceStructure(webRef, webRef.Prefix + structureName, null, structureName, structureWebName, "_SS_boxing_structures");
					structure.SetOriginalName(structure.Name);
					WebReferenceStructureAttribute attr = new WebReferenceStructureAttribute(structure, "Value", null, "Value") {
						Type = (AbstractSerializableType)type,
						Nillable = nullable,
						DefaultValueBehavior = DefaultValueBehavior.Default,
					};

					basicRecordTypes[type] = structure;
				}

				return structure;
			}
		}

		private ListType GetRecordListType(AbstractType type, bool nullable, CodeTypeReference? typeRef)
		{
			return type.OwnerESpace.GetListType(GetTypeForListElement(type, nullable, typeRef));
		}

		public void RemoveUnsupportedTypes()
		{
			unsupportedTypes.Apply(obj => obj.Delete());
		}

		private static bool IsUnused(AbstractRecord rec)
		{
			if (rec is AbstractNamedRecord asNamedRecord)
			{
				if (!asNamedRecord.HasReferers)
				{
					// Completely unused
					return true;
				}
				else
				{
					// Only used as the singleton anonymous struct: index and list types do not count for cleanup yet - an enhancement can be made to also clean these
					return asNamedRecord.Referers.IsSingle() &&
						asNamedRecord.Referers.Single() == asNamedRecord.SingletonAnonymousStructureField &&
						IsUnused(asNamedRecord.SingletonAnonymousStructure);
				}
			}
			else
			{
				AnonymousStructure asAnonymousStructure = (AnonymousStructure)rec;
				if (asAnonymousStructure.Attributes.Any(field => field.HasReferers))
				{
					// The anonymous structure attributes have referers by definition or by mistake of our importer: do not remove them
					return false;
				}
				else
				{
					// Unused or used by the list type
					return asAnonymousStructure.Referers.IsSingle() && asAnonymousStructure.Referers.Single() == asAnonymousStructure.ListType && asAnonymousStructure.ListType.Referers.IsEmpty();
				}
			}
		}

		public void RemoveUnusedTypes()
		{
			IEnumerable<AbstractRecord> allRecords = basicRecordTypes.Values.Cast<AbstractRecord>().Concat(compoundTypes.Values).Concat(choiceStructures.Values.Cast<AbstractRecord>());
			HashSet<AbstractRecord> unusedRecords = new HashSet<AbstractRecord>();
			foreach (AbstractRecord rec in allRecords)
			{
				// A singleton anonymous structure is replaced by the record that owns it, so
				// IsUnused checks the named record and its singleton wrapper together, and one
				// Delete call covers both.
				if (rec is AnonymousStructure asAnonStruct &&
					asAnonStruct.RecordForWhichThisIsTheSingletonAnonymousStructure != null)
				{
					// Involve the Structures in the cleanup in case the anonymous structure becomes unused: more specific than RemoveUnusedTypes because this cleans out anonymous structs + structs
					unusedRecords.Add(asAnonStruct.RecordForWhichThisIsTheSingletonAnonymousStructure);
				}
				else
				{
					unusedRecords.Add(rec);
				}
			}

			// Start removing records and see if there's new recursive cleanup
			while (unusedRecords.Any())
			{
				// Deleting a record can drop the last referer of another record, so each pass
				// re-evaluates the remaining candidates, and the loop stops when a pass removes
				// nothing.
				AbstractRecord[] recordsToRemove = unusedRecords.Where(r => IsUnused(r)).ToArray();
				if (recordsToRemove.IsEmpty())
				{
					break;
				}

				foreach (AbstractRecord record in recordsToRemove)
				{
					record.Delete();
					unusedRecords.Remove(record);
				}
			}

			// Enumeration entities are deleted when nothing outside the entity itself references
			// their identifier type; references from inside the entity, such as its own records,
			// do not keep it alive.
			usedEntities.Where(enumEntity => !enumEntity.IdentifierType.Referers.Any(r => !r.IsOrIsInside(enumEntity)))
				.ToArray().Apply(enumEntity => enumEntity.Delete());
		}

		private static class DeterministicKeyGenerator
		{
			private const string DescriptionAttrSeed = "9AB31853-08CD-4CF7-A880-6F2A50275832";

			public static ObjectKey EnumRecordKey(Entity parentEntity, CodeTypeMember enumValue)
			{
				// Keys are hashed from the entity key and the member's names, so importing the
				// same enumeration again gives the same record keys.
				return ObjectKey.Parse(MD5HashHelper.HashUsingDefaultEncoding(parentEntity.Key.DatabaseValue() + "|" + enumValue.Name + "|" + enumValue.OriginalName));
			}

			public static ObjectKey EnumDescriptionAttrKey(Entity parentEntity)
			{
				// The description attribute key depends only on the entity key, which lets
				// UpdateEnumValues find the attribute that CreateEntityForEnum created.
				return ObjectKey.Parse(MD5HashHelper.HashUsingDefaultEncoding(parentEntity.Key.DatabaseValue() + "|" + DescriptionAttrSeed));
			}
		}

	} // TypeResolver class

} // ServiceStudio.WebReferences namespace
