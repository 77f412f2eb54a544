/*
 * Turns a parsed Swagger 2.0 definition into REST client definitions: base URL, security checks,
 * one method per path operation, and typed inputs, outputs and JSON samples.
 * CreateMethodsDefinitions walks each path and, per operation, builds inputs, then outputs, then
 * request and response samples, in that order, because sample building reads the RequestFormat
 * that input creation sets. The SetItemtype overloads map schemas, parameters and headers to
 * platform types, creating structures and static entities on demand. Per-instance dictionaries
 * cache created structures, entities, samples and derived schemas by source object, so a shared or
 * self-referencing schema is processed once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using BridaNia.RuntimeCommon;
using TypeKind = BridaNia.Model.Plugins.TypeKind;
using static ServiceStudio.IntegrationPlugins.Utils.DefaultValuesUtils;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Plugin.REST.Translation;
using ServiceStudio.Plugin.REST.ModelDefinition;
using ServiceStudio.Plugin.REST.ModelDefinition.Types;

namespace ServiceStudio.Plugin.REST.Parser
{
	class SwaggerParser20 : AbstractSwaggerParser<SwaggerSchema20>
	{
		/// <summary>
		/// Maps each schema object to the structure already created for it, so a schema reached
		/// through many properties, or through itself recursively, yields one structure.
		/// </summary>
		internal Dictionary<AbstractSwaggerSchema.TypeSchema, ICustomStructure> createdStructuresMap = new Dictionary<AbstractSwaggerSchema.TypeSchema, ICustomStructure>();
		/// <summary>
		/// Maps each schema object to the static entity created for its enum; GetStaticEntity also
		/// searches it by name, description and enum values.
		/// </summary>
		private Dictionary<AbstractSwaggerSchema.TypeSchema, ICustomEntity> createdEntitiesMap = new Dictionary<AbstractSwaggerSchema.TypeSchema, ICustomEntity>();
		/// <summary>
		/// Holds finished samples per schema and, while a sample is being built, the placeholder
		/// "null" that stops recursive schemas from looping.
		/// </summary>
		private readonly Dictionary<AbstractSwaggerSchema.TypeSchema, string> samplesCache = new Dictionary<AbstractSwaggerSchema.TypeSchema, string>();
		/// <summary>
		/// Memoizes the schema built from each header object, so repeated lookups hand the same
		/// schema instance to code keyed by schema.
		/// </summary>
		private Dictionary<SwaggerSchema20.Header20, AbstractSwaggerSchema.TypeSchema> mappedHeaders = new Dictionary<SwaggerSchema20.Header20, AbstractSwaggerSchema.TypeSchema>();
		/// <summary>
		/// Memoizes the schema built from each parameter object for the same reason as the header
		/// map.
		/// </summary>
		private Dictionary<SwaggerSchema20.Parameter20, AbstractSwaggerSchema.TypeSchema> mappedParameters = new Dictionary<SwaggerSchema20.Parameter20, AbstractSwaggerSchema.TypeSchema>();

		public SwaggerParser20(string json, Uri definitionURI = null)
			: base(json,definitionURI)
		{
		}

		public override string VersionName { get { return "Swagger 2.0"; } }

		/// <summary>
		/// Reads the version string from the definition's swagger field; null when no definition
		/// was parsed.
		/// </summary>
		public override string VersionNumber { get { return SwaggerDefinition?.Swagger; } }

		// Used to recursively collect all unparsed attributes
		public override IEnumerable<UnparsedAttributeInfo> GetUnparsedAttributesInfo()
		{
			// With no definition there is nothing to visit, so an empty sequence is returned
			// instead of calling the visitor.
			return SwaggerDefinition != null ? new CollectUnparsedAttributesVisitor20().Visit(SwaggerDefinition) : Enumerable.Empty<UnparsedAttributeInfo>();
		}

		private ICustomStructure GetOrCreateStructure(ICustomClient client, string suggestedName, AbstractSwaggerSchema.TypeSchema typeSchema, bool createAttributes = true)
		{
			// The cache entry is written before attributes are created, so a schema whose
			// properties lead back to itself finds the entry and stops; e.g. a Node schema with a
			// children array of Node reuses the Node structure under construction.
			if (!createdStructuresMap.TryGetValue(typeSchema, out ICustomStructure result))
			{
				result = client.CreateStructure(suggestedName, CustomObjectDescriptor<RestStructureDescriptor>.Instance);
				createdStructuresMap[typeSchema] = result;
				result.Description = TruncateDescription(typeSchema.Description);

				if (createAttributes)
				{
					// Callers pass false when they only need the structure to exist and will not
					// have its attributes filled here.
					CreateStructureAttributes(client, result, typeSchema);
				}
			}
			return result;
		}

		private void CreateStructureAttributes(ICustomClient client, ICustomStructure structure, AbstractSwaggerSchema.TypeSchema typeSchema)
		{
			// Emits a debug trace naming the structure whose attributes are about to be created.
			OSTrace.Debug($"{nameof(SwaggerParser20)}: {nameof(CreateStructureAttributes)} (Structure: {structure.Name})");

			if (typeSchema.Properties != null)
			{
				foreach (KeyValuePair<string, AbstractSwaggerSchema.TypeSchema> propertyEntry in typeSchema.Properties)
				{
					// Properties may be $ref entries, so each is resolved first; a property that
					// resolves to null is skipped and gets no attribute.
					AbstractSwaggerSchema.TypeSchema property = TranslateRef(propertyEntry.Value);

					if (property != null)
					{
						// Attribute name sent (ideally) according to the Naming conventions/style (case sensitiveness) prescribed by the originating OpenAPI
						ICustomStructureAttribute attribute = structure.CreateStructureAttribute(propertyEntry.Key, CustomObjectDescriptor<RestStructureAttributeDescriptor>.Instance); 
						// Stores the raw property key as the JSON name, so serialization uses the
						// key exactly as written even if the platform adjusts the attribute name.
						RestStructureAttributeDescriptor.NameInJSONProperty.SetValue(attribute, propertyEntry.Key);
						attribute.Description = TruncateDescription(property.Description);
						// Mandatory only when the parent schema lists this key in Required; a
						// missing Required list makes every attribute optional.
						attribute.IsMandatory = typeSchema.Required != null && typeSchema.Required.Contains(propertyEntry.Key);
						SetItemtype(client, attribute, property);
					}
				}
			}
		}

		private bool CanImportSchemaAsStaticEntity(ICustomClient client, AbstractSwaggerSchema.TypeSchema typeSchema)
		{
			// Enum values can become a static entity only when the feature is enabled and the
			// schema is a scalar with an Enum list; a schema with no type at all also qualifies.
			return EnumsAreSupported && typeSchema.Enum != null && typeSchema.Type != "array" && typeSchema.Type != "object";
		}

		/// <summary>
		/// Chooses an effective type name, then sets the target's type: arrays become lists of
		/// structures, entities or basic kinds, objects become a record structure or a static
		/// entity, everything else a basic kind.
		/// </summary>
		private void SetItemtype(ICustomClient client, ICustomObjectWithType objectWithType, AbstractSwaggerSchema.TypeSchema typeSchema)
		{
			string typeName = typeSchema.Type;
			// An untyped schema counts as an object only when it has properties or qualifies as an
			// enum entity; otherwise the name stays empty and falls to the default case.
			if (String.IsNullOrEmpty(typeName))
			{
				// NOTE: avoid adding JSON objects typing given we want to avoid duplicate structures with different names for same actual structure definition
				if ((typeSchema.Properties != null && typeSchema.Properties.Count > 0)
					|| CanImportSchemaAsStaticEntity(client, typeSchema)
				)
					typeName = "object";
			}
			else if (typeName == "object" && (typeSchema.Properties == null || typeSchema.Properties.Count == 0))
			{
				// An object with no properties has no attributes to build a structure from, so it
				// is typed as a string instead.
				typeName = "string";
			}
			else if (CanImportSchemaAsStaticEntity(client, typeSchema))
			{
				// A scalar enum, e.g. type "string" with Enum ["a","b"], is rerouted to the object
				// branch so it becomes a static entity.
				typeName = "object";
			}

			TypeKind kind = GetBasicTypeKindFromType(typeName, typeSchema.Format);
			// The text override applies only when the type name was not rewritten above; a schema
			// that had several types is then treated as Text, its Format cleared, and the target
			// recorded in ItemsWithTypeArrays.
			if (typeName == typeSchema.Type && typeSchema.WasTypeConvertedToString)
			{
				kind = TypeKind.Text;
				typeSchema.Format = string.Empty;
				CommonUtils.AddToItemsWithMultipleTypes(ItemsWithTypeArrays, objectWithType);
			}

			switch (typeName)
			{
				case "array":
				{
					// A null or unresolvable Items schema leaves the target's type unchanged.
					AbstractSwaggerSchema.TypeSchema typeSchemaElement = TranslateRef(typeSchema.Items);
					if (typeSchemaElement != null)
					{
						string elementTypeName = typeSchemaElement.Type;
						// Element schemas with properties or a qualifying enum are treated as
						// objects, matching the rules for the schema itself.
						if ((typeSchemaElement.Properties != null && typeSchemaElement.Properties.Count > 0)
							|| CanImportSchemaAsStaticEntity(client, typeSchemaElement))
							elementTypeName = "object";

						TypeKind elementKind = GetBasicTypeKindFromType(elementTypeName, typeSchemaElement.Format);
						// EntityRecordList is still not supported
						if (elementKind == TypeKind.Record)
						{
							if (CanImportSchemaAsStaticEntity(client, typeSchemaElement))
							{
								// Enum elements become a list of a static entity named after the
								// target.
								var myEntity = GetOrCreateStaticEntity(client, objectWithType.Name, typeSchemaElement);
								CommonUtils.SetAttributeTypeWithStaticEntityListType(objectWithType, myEntity);
							}
							else
							{
								// NOTE: IsList properties are set to false by default on the REST Structure and Entity Attribute definition objects, so no need to do it here.
								objectWithType.SetType(TypeKind.Structure, GetOrCreateStructure(client, objectWithType.Name + (objectWithType.Name.ToLowerInvariant().Contains("item") ? string.Empty : "Item"), typeSchemaElement));
							}
						}
						else if (elementKind == TypeKind.Structure)
						{
							// For an element of kind Structure, the element is wrapped in a
							// one-property schema under the key "__singleArrayAttribute", and the
							// structure is built from that wrapper.
							var typeSchemaAux = new AbstractSwaggerSchema.TypeSchema
							{
								Properties = new Dictionary<string, AbstractSwaggerSchema.TypeSchema>()
								{
									{ "__singleArrayAttribute", typeSchemaElement }
								}
							};

							if (CanImportSchemaAsStaticEntity(client, typeSchemaElement))
							{
								var myEntity = GetOrCreateStaticEntity(client, objectWithType.Name, typeSchemaAux);
								CommonUtils.SetAttributeTypeWithStaticEntityListType(objectWithType, myEntity);
							}
							else
							{
								// NOTE: IsList properties are set to false by default on the REST Structure and Entity Attribute definition objects, so no need to do it here.
								objectWithType.SetType(TypeKind.Structure, GetOrCreateStructure(client, objectWithType.Name, typeSchemaAux));
							}
						}
						else
						{
							// Scalar elements need no structure; the target becomes a list of the
							// basic kind, e.g. an array of integers.
							objectWithType.SetType(TypeKind.Structure, elementKind);
						}
					}
				} break;
				case "object":
				{
					if (CanImportSchemaAsStaticEntity(client, typeSchema))
					{
						var myEntity = GetOrCreateStaticEntity(client, objectWithType.Name, typeSchema);
						CommonUtils.SetAttributeTypeWithStaticEntityType(objectWithType, myEntity);
						// Returning skips the record assignment below, which would otherwise
						// overwrite the entity type just set.
						return;
					}
					// NOTE: IsList properties are set to false by default on the REST Structure and Entity Attribute definition objects, so no need to do it here.
					objectWithType.SetType(TypeKind.Record, GetOrCreateStructure(client, objectWithType.Name, typeSchema));
				} break;
				default:
				{
					objectWithType.SetType(kind);
				} break;
			}
		}

		/// <summary>
		/// Parameters carry type, format and items directly, so this overload handles non-body
		/// parameters and falls back to the schema overload when a parameter has a Schema.
		/// </summary>
		private void SetItemtype(ICustomClient client, ICustomObjectWithType objectWithType, SwaggerSchema20.Parameter20 parameter)
		{
			TypeKind kind = GetBasicTypeKindFromType(parameter.Type, parameter.Format);
			// Unlike the schema overload, the text override here applies whatever the parameter's
			// declared type is.
			if (parameter.WasTypeConvertedToString)
			{
				kind = TypeKind.Text;
				parameter.Format = string.Empty;
				CommonUtils.AddToItemsWithMultipleTypes(ItemsWithTypeArrays, objectWithType);
			}

			switch (parameter.Type)
			{
				case "array":
				{
					AbstractSwaggerSchema.TypeSchema typeSchema = TranslateRef(parameter.Items);
					if (typeSchema != null)
					{
						string typeName = typeSchema.Type;
						// Unlike the schema overload, only the enum rule forces "object" for
						// items; an item with properties but no type keeps its declared type name.
						if (CanImportSchemaAsStaticEntity(client, typeSchema))
							typeName = "object";

						TypeKind itemKind = GetBasicTypeKindFromType(typeName, typeSchema.Format);
						// EntityRecordList is still not supported
						if (itemKind == TypeKind.Record)
						{
							if (CanImportSchemaAsStaticEntity(client, typeSchema))
							{
								var myEntity = GetOrCreateStaticEntity(client, objectWithType.Name, typeSchema);
								CommonUtils.SetAttributeTypeWithStaticEntityListType(objectWithType, myEntity);
							}
							else
							{
								objectWithType.SetType(TypeKind.Structure, GetOrCreateStructure(client, objectWithType.Name + (objectWithType.Name.ToLowerInvariant().Contains("item") ? string.Empty : "Item"), typeSchema));
							}
						}
						else
						{
							objectWithType.SetType(TypeKind.Structure, itemKind);
						}
					}
				} break;
				case "object":
				{
					// An object parameter without a resolvable Schema gets no type from this
					// method.
					AbstractSwaggerSchema.TypeSchema typeSchema = TranslateRef(parameter.Schema);
					if (typeSchema != null)
					{
						if (CanImportSchemaAsStaticEntity(client, typeSchema))
						{
							var myEntity = GetOrCreateStaticEntity(client, objectWithType.Name, typeSchema);
							CommonUtils.SetAttributeTypeWithStaticEntityType(objectWithType, myEntity);
							return;
						}

						objectWithType.SetType(TypeKind.Record, GetOrCreateStructure(client, objectWithType.Name, typeSchema));
					}
				} break;
				default:
				{
					AbstractSwaggerSchema.TypeSchema typeSchema = TranslateRef(parameter.Schema);
					if (typeSchema != null)
					{
						// Avoid SetParameterType after this...
						SetItemtype(client, objectWithType, typeSchema);
						return;
					}
					objectWithType.SetType(kind);
				} break;
			}
		}

		/// <summary>
		/// Header types come from the header's own fields; enum headers go through the schema
		/// overload so they can become static entities.
		/// </summary>
		private void SetItemtype(ICustomClient client, ICustomObjectWithType objectWithType, SwaggerSchema20.Header20 header)
		{
			TypeKind kind;

			// Both checks must pass: the enum list must be present and must contain at least one
			// value.
			if (!header.Enum.IsNullOrEmpty() && !header.Enum.IsEmpty())
			{
				// The temporary schema copies only default value, possible types, type and enum;
				// Format is not carried over.
				var st = new AbstractSwaggerSchema.TypeSchema
				{
					DefaultValue = header.DefaultValue,
					PossibleTypes = header.PossibleTypes,
					Type = header.Type,
					Enum = header.Enum
				};
				SetItemtype(client, objectWithType, st);
				return;
			}

			kind = GetBasicTypeKindFromType(header.Type, header.Format);
			if (header.WasTypeConvertedToString)
			{
				kind = TypeKind.Text;
				header.Format = string.Empty;
				CommonUtils.AddToItemsWithMultipleTypes(ItemsWithTypeArrays, objectWithType);
			}

			// Array and object headers fall through without a type being set here; any other type
			// name gets the basic kind computed above.
			switch (header.Type)
			{
				case "array":
				case "object":
				break;
				default: objectWithType.SetType(kind); break;
			}
		}

		private ICustomEntity GetStaticEntity(string entityName, AbstractSwaggerSchema.TypeSchema typeSchema)
		{
				// Reference lookup comes first; failing that, an entity is reused when its name
				// minus trailing digits equals entityName case-insensitively, its description
				// matches, and its enum has the same values in any order.
				if (!createdEntitiesMap.TryGetValue(typeSchema, out ICustomEntity result))
				{
					result = createdEntitiesMap.FirstOrDefault(x =>
								x.Value.Name.WithoutTrailingDigits().EqualsIgnoreCase(entityName) &&
								x.Value.Description.EqualsIgnoreCase(typeSchema.Description) &&
								x.Key.Enum.HasSameElementsIgnoreOrder(typeSchema.Enum)
							).Value;
				}
				// Null means no match, which tells GetOrCreateStaticEntity to create one.
				return result;
		}

		private ICustomEntity CreateStaticEntity(ICustomClient client, string suggestedName, AbstractSwaggerSchema.TypeSchema typeSchema)
		{
			TypeKind kind = GetBasicTypeKindFromType(typeSchema.Type, typeSchema.Format);
			// Creation is delegated to CommonUtils, which receives the multi-type flag and
			// ItemsWithTypeArrays; the new entity is then cached against this schema.
			ICustomEntity staticEntity = CommonUtils.CreateStaticEntity(client, suggestedName, typeSchema.Description, kind, typeSchema.WasTypeConvertedToString, typeSchema.Enum, ItemsWithTypeArrays);
			createdEntitiesMap[typeSchema] = staticEntity;
			return staticEntity;
		}

		private ICustomEntity GetOrCreateStaticEntity(ICustomClient client, string suggestedName, AbstractSwaggerSchema.TypeSchema typeSchema)
		{
			// The lookup name carries the static-entity prefix, while creation is passed the bare
			// suggested name.
			string entityName = StaticEntityForEnumsPrefix + suggestedName;
			ICustomEntity staticEntity = GetStaticEntity(entityName, typeSchema);
			if (staticEntity == null)
			{
				staticEntity = CreateStaticEntity(client, suggestedName, typeSchema);
			}
			return staticEntity;
		}

		/// <summary>
		/// Builds action outputs directly on an ICustomAction: one body output named "Response"
		/// from the success schema plus one output per response header, reporting the chosen body
		/// format.
		/// </summary>
		private void GetResponseFormat(ICustomClient client, ICustomAction action, SwaggerSchema20.Operation20 operation, SwaggerSchema20.Response20 okResponse, out ResponseFormat responseFormat)
		{
			responseFormat = ResponseFormat.None;
			// A missing or unresolvable response leaves the format None and creates no outputs.
			okResponse = TranslateRef(okResponse);
			if (okResponse == null)
			{
				return;
			}
			AbstractSwaggerSchema.TypeSchema responseSchema = TranslateRef(okResponse.Schema);
			if (responseSchema != null)
			{
				ICustomActionOutput outputParameter = action.CreateActionOutput("Response", CustomObjectDescriptor<RestActionOutputDescriptor>.Instance);
				outputParameter.Description = okResponse.Description;
				SetItemtype(client, outputParameter, responseSchema);

				// The default value is read after SetItemtype, because conversion depends on the
				// type kind just assigned.
				var value = GetDefaultValue(responseSchema.DefaultValue, outputParameter.Type.TypeKind, outputParameter);
				outputParameter.SetDefaultValue(value);

				switch (outputParameter.Type.TypeKind)
				{
					case TypeKind.Text:
						// A text response declared as producing "application/octet-stream" is
						// retyped to binary data.
						if (operation.Produces != null && operation.Produces.Contains("application/octet-stream"))
						{
							outputParameter.SetType(TypeKind.BinaryData);
							responseFormat = ResponseFormat.Binary;
						}
						else
						{
							responseFormat = ResponseFormat.PlainText;
						}
						break;
					case TypeKind.BinaryData:
						responseFormat = ResponseFormat.Binary;
						break;
					case TypeKind.Record:
					case TypeKind.Structure:
						responseFormat = ResponseFormat.JSON;
						break;
					default:
						responseFormat = ResponseFormat.PlainText;
						break;
				}
			}

			// Header outputs are created even when the response has no body schema.
			if (okResponse.Headers != null)
			{
				foreach (KeyValuePair<string, SwaggerSchema20.Header20> header in okResponse.Headers)
				{
					// NOTE: not sure about the way to deal with header comprehension/parsing (name sensitiveness and case normalization)
					var headerParameter = header.Value;
					ICustomActionOutput outputParameter = action.CreateActionOutput(header.Key, CustomObjectDescriptor<RestActionOutputDescriptor>.Instance);
					// Marks the output as read from a response header and keeps the header name
					// exactly as declared.
					RestActionOutputDescriptor.OutputPlacementProperty.SetValue(outputParameter, OutputPlacement.HeaderPlacement);
					RestActionOutputDescriptor.OriginalNameProperty.SetValue(outputParameter, header.Key);
					outputParameter.Description = headerParameter.Description;
					SetItemtype(client, outputParameter, headerParameter);

					var value = GetDefaultValue(headerParameter.DefaultValue, outputParameter.Type.TypeKind, outputParameter);
					outputParameter.SetDefaultValue(value);
				}
			}
		}

		/// <summary>
		/// Set when a client-credentials OAuth definition is accepted, so its scopes remain
		/// available afterwards.
		/// </summary>
		private SwaggerSchema20.OAuthObject20 OAuth2Definition { get; set; }

		/// <summary>
		/// Precondition: Ref starts with "#/definitions/"; for "#/definitions/Pet" the result is
		/// "Pet".
		/// </summary>
		protected override string GetTypeOriginalName(AbstractSwaggerSchema.TypeSchema elementTypeSchema) => elementTypeSchema.Ref.Substring("#/definitions/".Length);

		// The addQuotes is being called intentionally with inexpressive false (without actual usage of this option)
		internal override string GetTypeSample(AbstractSwaggerSchema.TypeSchema schema, bool addQuotes = false)
		{
			// Only untyped schemas are resolved as references; a schema with a type is sampled as
			// it stands, and an unresolvable reference yields an empty sample.
			if (string.IsNullOrEmpty(schema.Type))
			{
				schema = TranslateRef(schema);
				if (schema == null)
				{
					return string.Empty;
				}
			}

			// Infinite recursion prevention
			if (samplesCache.TryGetValue(schema, out string result))
			{
				return result;
			}
			// Before recursing, the placeholder "null" is stored, so a schema that refers back to
			// itself samples the inner occurrence as null instead of recursing forever.
			samplesCache[schema] = "null";

			result = InnerGetTypeSample(schema, addQuotes);
			samplesCache[schema] = result;
			return result;
		}

		/// <summary>
		/// Combines host, base path and schemes with the location the definition was loaded from;
		/// the result may be relative, or null when no URI can be formed.
		/// </summary>
		public override Uri GetBaseUri()
		{
			string basePath = SwaggerDefinition.BasePath;
			string host = SwaggerDefinition.Host;
			Uri baseUri = null;
			bool isLocalFile = IsLocalFile;
			// NOTE: Swagger/OpenAPI.... if no host, ignore the scheme...
			if (String.IsNullOrEmpty(host))
			{
				// A local file without host gives only the base path, relative or absolute; a
				// downloaded definition resolves the base path against its own URI, with "/" when
				// basePath is absent.
				if (isLocalFile) {
					Uri.TryCreate(basePath, UriKind.RelativeOrAbsolute, out baseUri);
				} else {
					Uri.TryCreate(SwaggerDefinitionURI, basePath??"/", out baseUri);
				}
			}
			else
			{
				// Local files take the first declared scheme; downloaded definitions reuse the
				// scheme they were fetched with. No scheme leaves an empty string before "://".
				string scheme = isLocalFile ? SwaggerDefinition.Schemes?.FirstOrDefault() : SwaggerDefinitionURI.Scheme;
				scheme = scheme ?? String.Empty;
				if (Uri.TryCreate((scheme) + Uri.SchemeDelimiter + host, UriKind.RelativeOrAbsolute, out Uri hostUri))
				{
					// We overcome the issue with the relative paths given OpenAPI issues with the valid BasePath ({scheme}://{host}{basePath}})
					Uri.TryCreate(hostUri, basePath??"/", out baseUri);
				}
			}
			return baseUri;
		}

		public override bool SecurityDefinitionExists(string securityKey, out BaseJsonObject securityDef)
		{
			securityDef = null;
			// Succeeds only when the key is present and its definition is a BaseJsonObject;
			// otherwise securityDef stays null.
			if (!SwaggerDefinition.SecurityDefinitions.IsNullOrEmpty() && SwaggerDefinition.SecurityDefinitions.TryGetValue(securityKey, out SwaggerSchema20.SecurityDefinitionBase sd))
			{
				if (sd is BaseJsonObject objectBase)
				{
					securityDef = objectBase;
					return true;
				}
			}
			return false;
		}

		/// <summary>The Scopes that are not associated to the API security object will not have an impact on the authentication mechanism (For instance, they will not be sent in the security request).</summary>
		public override bool IsOAuth2ClientCredentialsDefinition(string securityKey, BaseJsonObject securityDef, out string tokenUrl, out string scopes)
		{
			tokenUrl = String.Empty;
			scopes = String.Empty;
			// Any definition that is not an OAuth2 object of type "oauth2" only adds a warning and
			// returns false.
			if (securityDef is SwaggerSchema20.OAuthObject20 oauth2def && oauth2def.Type.Equals("oauth2"))
			{
				// "application" is the Swagger 2.0 name of the client-credentials flow, the only
				// flow accepted here.
				if (oauth2def.Flow.Equals("application"))
				{
					OAuth2Definition = oauth2def; //We wantto have this object stored to allow us to verify AccessToken parameters like Scopes
					tokenUrl = OAuth2Definition.TokenUrl;
					// Use the first element as it is the only one until Swagger 2.0 specification support is completed
					scopes = String.Join(", ", GetCommonAndDifferentScopesWithSecurityDefinition(SecurityObject.FirstOrDefault().Value, OAuth2Definition.Scopes.Keys.ToList(), out List<string> differentScopes));
					// If the requirement asks for scopes but none are declared, the scopes are
					// emptied with a warning; if only some are undeclared, they are dropped with a
					// softer warning.
					if (!SecurityObject.FirstOrDefault().Value.IsEmpty() && scopes.IsEmpty())
					{
						// scopes are defined in the security object but are not part of the security definition
						Warnings.AddWarning("Unrecognized scopes", $"The security object's scopes ({String.Join(", ", SecurityObject.FirstOrDefault().Value)}) are not included in the security scheme definition for \"{securityKey}\". " +
						"The scopes property will not be populated. You can always populate it manually.");
						scopes = String.Empty;
					}
					else if (!differentScopes.IsEmpty())
					{
						// some scopes are defined in the security object but are not part of the security definition
						Warnings.AddWarning("Some unrecognized scopes", $"Some security object's scopes ({String.Join(", ", differentScopes)}) are not included in the security scheme definition for \"{securityKey}\". " +
						"These scopes will not be considered.");
					}
					return true;
				}
				else
				{
					Warnings.AddWarning("Security scheme not supported", $"Security scheme for \"{securityKey}\" is not supported. Currently, the only OAuth 2.0 flow supported is the client credentials.");
				}
			}
			else
			{
				Warnings.AddWarning("Security scheme not supported", $"Security scheme for \"{securityKey}\" is not supported.");
			}
			return false;
		}

		// Expected URL format: [scheme]://[host][base-path]

		protected override string GetBaseURL(Uri baseUri) => baseUri?.ToString() ?? (Uri.SchemeDelimiter + SwaggerDefinition.Host + SwaggerDefinition.BasePath); // Normalized.... NOTE: Swagger/OpenAPI.... if no host, ignore the scheme...


		/// <summary>
		/// Builds a standalone schema from a header's fields so headers can go through the
		/// schema-based type code; unlike the parameter variant it also copies the default value.
		/// </summary>
		internal static AbstractSwaggerSchema.TypeSchema CreateSchemaFromHeader(SwaggerSchema20.Header20 header)
		{
			return new AbstractSwaggerSchema.TypeSchema
			{
				Description = header.Description,
				PossibleTypes = header.PossibleTypes,
				Format = header.Format,
				Items = header.Items,
				Enum = header.Enum,
				DefaultValue = header.DefaultValue
			};
		}

		AbstractSwaggerSchema.TypeSchema GetOrCreateSchemaFromHeader(SwaggerSchema20.Header20 header)
		{
			if (!mappedHeaders.TryGetValue(header, out AbstractSwaggerSchema.TypeSchema result))
			{
				result = CreateSchemaFromHeader(header);
				mappedHeaders[header] = result;
			}
			return result;
		}

		/// <summary>
		/// Builds a schema from a non-body parameter's type fields; description, possible types,
		/// format, items and enum are copied, and no default value is set.
		/// </summary>
		internal static AbstractSwaggerSchema.TypeSchema CreateSchemaFromParameter(SwaggerSchema20.Parameter20 parameter)
		{
			return new AbstractSwaggerSchema.TypeSchema
			{
				Description = parameter.Description,
				PossibleTypes = parameter.PossibleTypes,
				Format = parameter.Format,
				Items = parameter.Items,
				Enum = parameter.Enum
			};
		}

		AbstractSwaggerSchema.TypeSchema GetOrCreateSchemaFromParameter(SwaggerSchema20.Parameter20 parameter)
		{
			if (!mappedParameters.TryGetValue(parameter, out AbstractSwaggerSchema.TypeSchema result))
			{
				result = CreateSchemaFromParameter(parameter);
				mappedParameters[parameter] = result;
			}
			return result;
		}

		// Returns { name, definition }
		protected override IDictionary<string, AbstractSwaggerSchema.TypeSchema> GetTopLevelTypeSchemas() => SwaggerDefinition.Definitions;

		/// <summary>
		/// One method definition set is produced for each entry in the definition's paths.
		/// </summary>
		protected override void CreateMethodsDefinitions(ClientDefinition clientDefinition)
		{
			foreach (KeyValuePair<string, AbstractSwaggerSchema.PathItem<SwaggerSchema20.Operation20, SwaggerSchema20.Parameter20, SwaggerSchema20.Response20, SwaggerSchema20.Header20>> path in SwaggerDefinition.Paths)
			{
				CreateMethodDefinition(clientDefinition, path.Key, path.Value);
			}
		}

		private void CreateMethodDefinition(ClientDefinition clientDefinition, string path, AbstractSwaggerSchema.PathItem<SwaggerSchema20.Operation20, SwaggerSchema20.Parameter20, SwaggerSchema20.Response20, SwaggerSchema20.Header20> pathItem)
		{
			string parsedBaseURL = clientDefinition.BaseURL;
			Dictionary<HTTPMethod, SwaggerSchema20.Operation20> operations = GetOperations(pathItem);
			// Numbers the operations on one path from 1, so several HTTP methods with the same
			// name still get distinct method ids.
			int nameSuffixForMultipleMethodsOnSamePath = 1;
			foreach (var op in operations)
			{
				SwaggerSchema20.Operation20 operation = op.Value;
				string name = operation.OperationId;
				// The operation id is adjusted into a final action name from the verb, base URL
				// and path; a null result falls back to the default method name.
				name = GetFinalActionName(name, op.Key, parsedBaseURL, path);
				if (name == null)
				{
					name = RestDefaultMethodName;
				}
				// The id joins the identity hash of the path string object, the name and the
				// counter, e.g. a hash of 123 with name GetPet gives "123_GetPet_1".
				var method = new MethodDefinition($"{RuntimeHelpers.GetHashCode(path)}_{name}_{nameSuffixForMultipleMethodsOnSamePath++}", name, TruncateDescription(operation.Description), path, op.Key);
				clientDefinition.AddMethod(method);
				// Operation parameters are added before path-level ones, so when both could set
				// the request format, the operation's first qualifying input decides it.
				CreateActionInputParameters(method, operation, operation.Parameters, true);
				CreateActionInputParameters(method, operation, pathItem.Parameters, false);
				Statistics.RegisterParametersUnderPath(pathItem);
				CreateActionOutputParameters(method, operation);
				CreateActionRequestSamples(method, operation);
				CreateActionResponseSample(method, operation);

				// NOTE: No need to wantedly change the method request format.... It will be inferred from the inputs anyway.
			}
		}

		private void CreateActionInputParameters(MethodDefinition methodDefinition, SwaggerSchema20.Operation20 operation,
																						IEnumerable<SwaggerSchema20.Parameter20> parameters, bool areParametersFromOperation)
		{
			string location = areParametersFromOperation ? "Operation" : "Path";
			OSTrace.Debug($"{nameof(SwaggerParser20)}: {nameof(CreateActionInputParameters)} (Method: {methodDefinition.Name}, Location: {location})");

			if (parameters != null)
			{
				// Parameters may be $refs; each is resolved and unresolvable ones are skipped.
				foreach (var p in parameters.Select(p => TranslateRef(p)))
				{
					if (p != null)
					{
						var inLocation = ParseInputLocation(p.In);
						AbstractTypeDefinition type;

						if (InputLocation.Body == inLocation)
						{
							// Body parameters are typed from their schema and the operation's
							// consumes list, so a string body can become binary data.
							type = GetBodyParameterType(p.Name, p.Schema, operation.Consumes);
						}
						else
						{
							type = GetOrCreateTypeDefinition(p.Name, GetOrCreateSchemaFromParameter(p));
						}

						var input = new InputDefinition(p.Name, p.Description, type, p.Required, inLocation, true);
						methodDefinition.AddInput(input);
						// Only the first input that yields a format other than None sets the
						// request format; later inputs do not change it.
						if (RequestFormat.None == methodDefinition.RequestFormat)
						{
							methodDefinition.RequestFormat = GetRequestFormatByInput(input, operation);
						}
					}
				}
			}

			// Content types are set only after the operation pass, on the inputs added up to that
			// point, and only for multipart requests.
			if (location == "Operation" &&
				methodDefinition.RequestFormat == RequestFormat.MultipartFormat)
			{
				// NOTE: Temporary workaround to maintain compatibility with other RequestFormats due to the change in the rollback.
				// The content types are needed for the Multipart Request Format as the inputs from all paths are being merged into one method only
				foreach (var input in methodDefinition.Inputs)
				{
					input.ContentType = GetContentTypeFromTypeDefinition(input.Type);
				}
			}
		}

		private static InputLocation ParseInputLocation(string location)
		{
			// Matching ignores case; null or unknown locations are treated as query parameters.
			switch (location?.ToLowerInvariant())
			{
				case "query":
					return InputLocation.Query;
				case "body":
					return InputLocation.Body;
				case "path":
					return InputLocation.Path;
				case "header":
					return InputLocation.Header;
				case "formdata":
					return InputLocation.FormData;
				default:
					return InputLocation.Query;
			}
		}

		private RequestFormat GetRequestFormatByInput(InputDefinition input, SwaggerSchema20.Operation20 operation)
		{
			switch (input.Location)
			{
				case InputLocation.Body:
					// A body with a simple underlying type is binary for BinaryData and plain text
					// otherwise; any other body type is sent as JSON.
					if (input.Type?.UnderlyingSimpleType != null)
					{
						return input.Type.UnderlyingSimpleType == SimpleType.BinaryData ? RequestFormat.Binary : RequestFormat.PlainText;
					}
					return RequestFormat.JSON;
				case InputLocation.FormData:
					// Form data is multipart only when multipart is supported and the operation
					// consumes a multipart type; otherwise it is URL-encoded.
					return MultipartIsSupported && operation.IsConsumerMultipart() ? RequestFormat.MultipartFormat : RequestFormat.FormURLEncoded;
				// Query, path and header inputs return None, which leaves the format open for a
				// later input.
				default:
					return RequestFormat.None;
			}
		}

		private void CreateActionRequestSamples(MethodDefinition methodDefinition, SwaggerSchema20.Operation20 operation)
		{
			if (operation.Parameters == null)
			{
				return; // quick return
			}

			// Only operation-level parameters feed the samples; path-level ones are not included
			// here.
			var parameters = operation.Parameters
				.Select(p => TranslateRef(p))
				.Where(p => p != null);

			var body = parameters.FirstOrDefault(p => p.In.Equals("body", StringComparison.InvariantCultureIgnoreCase));
			var formData = parameters.Where(p => p.In.Equals("formdata", StringComparison.InvariantCultureIgnoreCase));

			if (methodDefinition.RequestFormat == RequestFormat.FormURLEncoded)
			{
				string formURLEncodedSample = string.Empty;
				foreach (var p in formData)
				{
					// Each form field adds a placeholder pair; fields a and b build
					// "a={a}&b={b}&", and the trailing "&" is trimmed below.
					formURLEncodedSample += String.Format("{0}={{{0}}}&", p.Name);
				}

				if (!string.IsNullOrEmpty(formURLEncodedSample))
				{
					formURLEncodedSample = formURLEncodedSample.TrimEnd('&');
				}
				methodDefinition.FormURLEncodedRequestSample = formURLEncodedSample;
			}
			else if (methodDefinition.RequestFormat == RequestFormat.MultipartFormat)
			{
				var suffixToSchema = new Dictionary<string, AbstractSwaggerSchema.TypeSchema>();
				foreach (var p in formData)
				{
					// Each form field is keyed by its name; Dictionary.Add throws if two form
					// fields share a name.
					suffixToSchema.Add(p.Name, CreateSchemaFromParameter(p));
				}

				methodDefinition.OtherRequestSample = methodDefinition.CreateMultipartPayload(suffixToSchema, this);
			}
			else if (body != null && body.Schema != null)
			{
				// Used for the other formats when a body parameter has a schema; the sample is
				// formatted as JSON if possible.
				methodDefinition.OtherRequestSample = TryFormatJSON(GetTypeSample(body.Schema));
			}
		}

		private void CreateResponse(MethodDefinition methodDefinition, SwaggerSchema20.Operation20 operation, SwaggerSchema20.Response20 okResponse)
		{
			OSTrace.Debug($"{nameof(SwaggerParser20)}: {nameof(CreateResponse)} (Method: {methodDefinition.Name})");

			okResponse = TranslateRef(okResponse);
			if (okResponse == null)
			{
				return;
			}

			// Status code is ignored because the info is already on the action node
			var respName = "Response";
			var responseSchema = TranslateRef(okResponse.Schema);
			if (responseSchema != null)
			{
				// The type is built from the unresolved schema together with the produces list, so
				// string bodies can map to binary data.
				var type = GetBodyParameterType(respName, okResponse.Schema, operation.Produces);
				methodDefinition.ResponseFormat = GetResponseFormatByType(type, operation);
				// The body default value comes from the resolved schema.
				var response = new OutputDefinition(respName, okResponse.Description, type, OutputPlacement.BodyPlacement, responseSchema.DefaultValue);
				methodDefinition.AddOutput(response);
			}

			if (okResponse.Headers != null)
			{
				foreach (KeyValuePair<string, SwaggerSchema20.Header20> header in okResponse.Headers)
				{
					var headerParameter = header.Value;
					// Header outputs reuse the memoized header schema, so the same header object
					// maps to the same type definition schema each time.
					var type = GetOrCreateTypeDefinition(header.Key, GetOrCreateSchemaFromHeader(headerParameter));
					var response = new OutputDefinition(header.Key, headerParameter.Description, type, OutputPlacement.HeaderPlacement, headerParameter.DefaultValue);
					methodDefinition.AddOutput(response);
				}
			}
		}

		private ResponseFormat GetResponseFormatByType(AbstractTypeDefinition type, SwaggerSchema20.Operation20 operation)
		{
			// Simple types answer binary or plain text; structures and lists answer JSON.
			if (type.UnderlyingSimpleType != null)
			{
				return type.UnderlyingSimpleType == SimpleType.BinaryData ? ResponseFormat.Binary : ResponseFormat.PlainText;
			}

			return ResponseFormat.JSON;
		}

		protected override string[] GetOkResponseStatusCodes()
		{
			//We can start with 200, then 201 and then default in case of the other two don´t exit (Same as REST v3!)
			return new string[] { "200", "201", "default" };
		}

		/// <summary>
		/// Status codes are tried in order 200, 201, default; the loop stops once a response sets a
		/// body format, but header outputs of an earlier response without a body schema stay on the
		/// method.
		/// </summary>
		private void CreateActionOutputParameters(MethodDefinition methodDefinition, SwaggerSchema20.Operation20 operation)
		{
			OSTrace.Debug($"{nameof(SwaggerParser20)}: {nameof(CreateActionOutputParameters)} (Method: {methodDefinition.Name})");
			foreach (var statusCode in GetOkResponseStatusCodes())
			{
				if (operation.Responses.TryGetValue(statusCode, out var response))
				{
					CreateResponse(methodDefinition, operation, response);
					if (ResponseFormat.None != methodDefinition.ResponseFormat)
					{
						break;
					}
				}
			}
		}

		private string GetActionResponseSample(SwaggerSchema20.Response20 response)
		{
			// Responses may be $refs; a null result or a response without schema gives no sample.
			response = TranslateRef(response);
			if ((response != null) && (response.Schema != null))
			{
				return TryFormatJSON(GetTypeSample(response.Schema));
			}

			return null;
		}

		private void CreateActionResponseSample(MethodDefinition methodDefinition, SwaggerSchema20.Operation20 operation)
		{
			// The first status code in priority order that yields a non-empty sample wins; with
			// none, the sample is set to an empty string.
			foreach (var statusCode in GetOkResponseStatusCodes())
			{
				if (operation.Responses.TryGetValue(statusCode, out var response))
				{
					string responseSample = GetActionResponseSample(response);
					if (!responseSample.IsNullOrEmpty())
					{
						methodDefinition.ResponseSample = responseSample;
						return;
					}
				}
			}
			methodDefinition.ResponseSample = string.Empty;
			return;
		}

		private AbstractTypeDefinition GetBodyParameterType(string name, AbstractSwaggerSchema.TypeSchema schema, string[] bodyMimeTypes)
		{
			// NOTE: If schema type is 'string' and mimeType is not set (all) or is application/octet-stream (replacing the equivalent data type on v2)
			if (schema.Type == "string" && bodyMimeTypes != null)
			{
				// A string schema is binary data when produces or consumes is present but empty,
				// or lists "application/octet-stream"; a null list keeps the usual mapping.
				if (bodyMimeTypes.Length == 0 || bodyMimeTypes.Contains("application/octet-stream"))
				{
					return SimpleTypeDefinition.Get(SimpleType.BinaryData);
				}
			}

			return GetOrCreateTypeDefinition(name, schema);
		}

		protected override string GetTypesPath() => "#/definitions/";

		/// <summary>Resolve potential swagger internal $ref.</summary>
		protected override void ResolveRef(BaseJsonObject obj, Uri externalFilePath)
		{
			// Delegates to the Swagger 2.0 resolver visitor, which receives the object and the
			// external file path it was loaded from.
			SwaggerParserResolveRefVisitor.ResolveRef20(obj, externalFilePath);
		}
	}
}
