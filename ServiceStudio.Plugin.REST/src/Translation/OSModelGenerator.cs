/*
 * Turns an intermediate client definition into model objects on an ICustomClient: client settings,
 * structures with attributes, static entities, and REST actions with their inputs and outputs.
 * GenerateFromIntermediate stores the client and the two name sets, then sets client properties,
 * builds the top-level types and finally the actions. Three dictionaries, keyed by definition
 * object, cache what has been created so that repeated and self-referencing types resolve to one
 * model object. SetItemtype is the hub that maps a type definition onto a model object's type,
 * creating referenced structures or entities on demand and recording some objects in the two sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using TypeKind = BridaNia.Model.Plugins.TypeKind;

using ServiceStudio.IntegrationPlugins.Utils;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.ModelDefinition;
using ServiceStudio.Plugin.REST.ModelDefinition.Types;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

using ModelFeatures = ServiceStudio.Plugin.REST.ModelFeatures;

namespace ServiceStudio.Plugin.REST.Translation
{
    internal class OSModelGenerator
    {
        /// <summary>
        /// Keyed by definition object. CreateStructure adds the entry before it creates any
        /// attributes, so a structure that refers to itself finds the cached object instead of
        /// recursing without end. The top-level pass also iterates this map to fill and rename
        /// structures.
        /// </summary>
        private readonly Dictionary<StructureDefinition, ICustomStructure> CreatedStructures = new Dictionary<StructureDefinition, ICustomStructure>();
        /// <summary>
        /// Static entities already built from enum definitions, so each enum becomes one entity
        /// however many attributes or parameters use it.
        /// </summary>
        private readonly Dictionary<EnumDefinition, ICustomEntity> CreatedStaticEntities = new Dictionary<EnumDefinition, ICustomEntity>();
        /// <summary>
        /// Wrapper structures for lists of lists, keyed by the inner list definition that
        /// GetOrCreateArrayOfArraysStructure receives.
        /// </summary>
        private readonly Dictionary<ListTypeDefinition, ICustomStructure> ListWrapperStructures = new Dictionary<ListTypeDefinition, ICustomStructure>();

        /// <summary>
        /// Runtime does not support many to many joins inside a structure. Because of this, we are creating structures that we partially implement.
        /// This temporaryRESTFix is used to be able to patch this structures afterwards and then we remove this suffix
        /// </summary>
        private readonly string temporaryRESTFix = "Tmp";

        /// <summary>
        /// Target client for every created object. It is only assigned in GenerateFromIntermediate,
        /// so the other methods rely on that call having run first.
        /// </summary>
        private ICustomClient CustomClient;
        /// <summary>
        /// Caller-supplied set. Names of model objects whose type came from a definition converted
        /// to text are added to it through CommonUtils.AddToItemsWithMultipleTypes, so the caller
        /// sees the additions in its own set.
        /// </summary>
        private HashSet<string> ItemsWithTypeArrays;
        /// <summary>
        /// Caller-supplied set that receives every model object typed from a OneOf definition,
        /// whether directly or as a list element.
        /// </summary>
        private HashSet<string> ItemsWithOneOf;

        /// <summary>
        /// Order matters: top-level types are built before actions so the suffix-removal pass in
        /// CreateTopLevelTypes has handled the shared structures before action parameters look them
        /// up in the cache.
        /// </summary>
        public void GenerateFromIntermediate(ICustomClient customClient, ClientDefinition clientDefinition, HashSet<string> itemsWithTypeArrays, HashSet<string> itemsWithOneOf)
        {
            this.CustomClient = customClient;
            this.ItemsWithTypeArrays = itemsWithTypeArrays;
            this.ItemsWithOneOf = itemsWithOneOf;

            // Set Client Properties
            SetClientProperties(clientDefinition);

            // Recursively Create the top level types, which, in turn, create the entire hierarchy of types for its usage in parameters
            CreateTopLevelTypes(clientDefinition);

            CreateActionsInClient(clientDefinition.Methods);
        }

        /// <summary>
        /// Copies name, description, URLs and icon directly. The authentication settings are
        /// written only when the OAuth2 consume feature can be used in this client's context.
        /// </summary>
        private ICustomClient SetClientProperties(ClientDefinition clientDefinition)
        {
            CustomClient.Name = clientDefinition.Name;
            CustomClient.Description = clientDefinition.Description;
            RestClientDescriptor.BaseURLProperty.SetValue(CustomClient, clientDefinition.BaseURL);
            RestClientDescriptor.SwaggerDefinitionURLProperty.SetValue(CustomClient, clientDefinition.SwaggerURL);

            var oAuthFeatureEnabled = ModelFeatures.RestConsumeOAuth2.CanBeUsedInServiceStudio(PluginProvider.GetContext((BridaNia.Model.IObjectSignature)CustomClient));
            var authTypeIsOAuth2 = clientDefinition.Authentication.AuthType.Equals(AuthenticationType.OAuth2);

            // The type is set only for Basic or OAuth2. For example, Basic with the feature
            // disabled leaves the property untouched, and so does any other type with the feature
            // enabled.
            if (oAuthFeatureEnabled && (clientDefinition.Authentication.AuthType.Equals(AuthenticationType.BasicAuthentication) || authTypeIsOAuth2))
            {
                RestClientDescriptor.AuthenticationTypeProperty.SetValue(CustomClient, clientDefinition.Authentication.AuthType);
            }

            if (oAuthFeatureEnabled && authTypeIsOAuth2)
            {
                // The pattern match skips the token URL and scopes when the type says OAuth2 but
                // the object is not an OAuthDefinition.
                if (clientDefinition.Authentication is ClientDefinition.OAuthDefinition oAuthDef)
                {
                    RestClientDescriptor.AccessTokenURLProperty.SetValue(CustomClient, oAuthDef.AccessTokenURL);
                    RestClientDescriptor.ScopesProperty.SetValue(CustomClient, oAuthDef.Scopes);
                }
            }

            CustomClient.Icon = clientDefinition.Icon;
            return CustomClient;
        }

        /// <summary>
        /// Runs in passes: first it creates empty shared structures, then fills them, then builds
        /// enums, and last builds OneOf selected types followed by their other types.
        /// </summary>
        private void CreateTopLevelTypes(ClientDefinition clientDefinition)
        {
            foreach (var topLevelType in clientDefinition.Structures.Values)
            {
                // Create top level structures without directly based on this type. Other parameters may have already created those structures when recursing
                var createdStructure = GetOrCreateStructure(topLevelType, false, false, true);
            }
            // Element structures of shared lists are created with insideList true, so they exist
            // even with no attributes, unlike the first loop, where attribute-less structures
            // return null and are not created.
            foreach (var topLevelListType in clientDefinition.ListTypes
                    .Select(l => l.Value.ElementType)
                    .OfType<StructureDefinition>())
            {
                // Create top level shared structures representing actual Arrays of Structs
                var topLevelListStructure = GetOrCreateStructure(topLevelListType, false, true, true);
            }

            // This is needed because a structure can consume itself
            var structuresToFill = CreatedStructures.ToArray();
            // The snapshot is needed because filling attributes calls SetItemtype, which can add
            // new structures to CreatedStructures. Changing a Dictionary while it is being
            // enumerated throws. Structures added during this loop are created with recurse true,
            // so they are already filled.
            foreach (var newStructure in structuresToFill)
            {
                CreateStructureAttributes(newStructure.Value, newStructure.Key);
                // The 3 matches the length of temporaryRESTFix. For example, a structure created
                // as "PetTmp" is renamed "Pet" once its attributes exist.
                if (newStructure.Value.Name.Length >= 3 && newStructure.Value.Name.Substring(newStructure.Value.Name.Length - 3) == temporaryRESTFix)
                {
                    newStructure.Value.Name = newStructure.Value.Name.Remove(newStructure.Value.Name.Length - 3);
                }
            }

            // Create static entities
            if (!clientDefinition.Enums.IsEmpty())
            {
                foreach (var enumType in clientDefinition.Enums.Values)
                {
                    GetOrCreateStaticEntity(enumType);
                }
            }

            // Create top level OneOfs only the SelectedType, without the OtherTypes
            foreach (var oneOfTypeDefinition in clientDefinition.OneOfTypes.Values)
            {
                // Running all selected types before any other types means every selected type
                // exists before a later pass refers to it. These structures are created with
                // recurse true and no suffix.
                CreateOneOfTypes(oneOfTypeDefinition, true, false);
            }

            // Create top level OneOfs without the SelectedType property
            foreach (var oneOfTypeDefinition in clientDefinition.OneOfTypes.Values)
            {
                CreateOneOfTypes(oneOfTypeDefinition, false, true);
            }
        }

        /// <summary>
        /// The two flags let callers build only the selected type, only the alternatives, or both.
        /// </summary>
        private void CreateOneOfTypes(OneOfTypeDefinition oneOfDefinition, bool createSelectedType = true, bool createOtherTypes = true)
        {
            if (createSelectedType)
            {
                CreateOneOfItem(oneOfDefinition.SelectedType);
            }

            if (createOtherTypes)
            {
                foreach (AbstractTypeDefinition oneOfType in oneOfDefinition.OtherTypes)
                {
                    CreateOneOfItem(oneOfType);
                }
            }
        }

        /// <summary>
        /// Simple types and lists of non-structure elements fall through the switch and create
        /// nothing. A plain structure with no attributes is skipped, while a list's element
        /// structure is created even if empty.
        /// </summary>
        private void CreateOneOfItem(AbstractTypeDefinition typeDefinition)
        {
            switch (typeDefinition)
            {
                case StructureDefinition structTypeDefinition:
                    GetOrCreateStructure(structTypeDefinition, true, false, false);
                    break;
                case EnumDefinition enumTypeDefinition:
                    GetOrCreateStaticEntity(enumTypeDefinition);
                    break;
                case ListTypeDefinition listTypeDefinition:
                    if (listTypeDefinition.ElementType is StructureDefinition structType)
                    {
                        GetOrCreateStructure(structType, true, true);
                    }
                    break;
            }
        }

        private void CreateActionsInClient(IEnumerable<MethodDefinition> methods)
        {
            foreach (var operation in methods)
            {
                CreateAction(operation);
            }
        }

        /// <summary>
        /// A OneOf is replaced by its SelectedType for typing, and its OtherTypes are created at
        /// the end. List definitions are typed as a list of the element's mapped type.
        /// </summary>
        private void SetItemtype(ICustomObjectWithType modelObject, AbstractTypeDefinition typeDefinition)
        {
            // These OneOf variables will need to be used later for further creation of the types it contains (OtherTypesProperty)
            OneOfTypeDefinition oneOfType = null;
            if (typeDefinition is OneOfTypeDefinition oneOfTypeDefinition)
            {
                oneOfType = oneOfTypeDefinition;

                typeDefinition = oneOfTypeDefinition.SelectedType;

                CommonUtils.AddToItemsWithMultipleTypes(this.ItemsWithOneOf, modelObject);
            }

            // This is the main purpose of this function, all these cases are variations of what to do with the typeDefinition
            // This can still be called (without problems) for other modelObjects further ahead (Constants for example)
            // If ListTypeDefinition, call this function recursively with its ElementType, or apply special case if its a list
            // of lists, then apply the same stuff for the ElementType and use it with IsList property true
            if (typeDefinition is ListTypeDefinition listTypeDefinition)
            {
                // The enum entity is typed as a list of static-entity identifiers through
                // CommonUtils.
                if (listTypeDefinition.ElementType is EnumDefinition enumTypeDefinition)
                {
                    var staticEntity = GetOrCreateStaticEntity(enumTypeDefinition);
                    CommonUtils.SetAttributeTypeWithStaticEntityListType(modelObject, staticEntity);
                }
                else if (listTypeDefinition.ElementType is SimpleTypeDefinition simpleType)
                {
                    modelObject.SetType(TypeKind.List, simpleType.SimpleType.ToTypeKind().Value);
                    // A list of values that were converted to text is still recorded, so the
                    // caller can tell the original type differed.
                    if (simpleType.WasTypeConvertedToString)
                    {
                        CommonUtils.AddToItemsWithMultipleTypes(this.ItemsWithTypeArrays, modelObject);
                    }
                }
                else if (listTypeDefinition.ElementType is StructureDefinition structType)
                {
                    // insideList true keeps empty element structures, so a list of attribute-less
                    // objects still gets a record type.
                    var structure = GetOrCreateStructure(structType, true, true);
                    modelObject.SetType(TypeKind.List, structure);
                }
                else if (listTypeDefinition.ElementType is OneOfTypeDefinition listTypeDefinitionOneOfType)
                {
                    oneOfType = listTypeDefinitionOneOfType;
                    CommonUtils.AddToItemsWithMultipleTypes(this.ItemsWithOneOf, modelObject);
                }
                else
                {
                    // Any other element is treated as a nested list. For example, [[int]] becomes
                    // a list of a wrapper structure whose single attribute is a list of integers.
                    var structure = GetOrCreateArrayOfArraysStructure((ListTypeDefinition)listTypeDefinition.ElementType);
                    modelObject.SetType(TypeKind.List, structure);
                }
            }
            else
            {
                if (typeDefinition is SimpleTypeDefinition simpleTypeDef)
                {
                    if (simpleTypeDef.WasTypeConvertedToString)
                    {
                        CommonUtils.AddToItemsWithMultipleTypes(this.ItemsWithTypeArrays, modelObject);
                    }
                    modelObject.SetType(simpleTypeDef.SimpleType.ToTypeKind().Value, null);
                }
                else if (typeDefinition is EnumDefinition enumTypeDefinition)
                {
                    var staticEntity = GetOrCreateStaticEntity(enumTypeDefinition);
                    CommonUtils.SetAttributeTypeWithStaticEntityType(modelObject, staticEntity);
                }
                else if (typeDefinition is StructureDefinition structType)
                {
                    // insideList is false here, so a structure with no attributes returns null,
                    // and the object becomes a generic Record with no structure.
                    var structure = GetOrCreateStructure(structType, true, false);
                    if (structure == null)
                    {
                        modelObject.SetType(TypeKind.Record, null);
                    }
                    else
                    {
                        modelObject.SetType(structure);
                    }
                }
            }

            // Runs after typing, so the alternatives are created only once the selected type has
            // been mapped.
            if (oneOfType != null)
            {
                CreateOneOfTypes(oneOfType, false, true);
            }
        }

        /// <summary>
        /// Returns the cached entity if the definition was seen before. Otherwise it builds one,
        /// which CreateStaticEntity caches.
        /// </summary>
        private ICustomEntity GetOrCreateStaticEntity(EnumDefinition enumDefinition)
        {
            if (!CreatedStaticEntities.TryGetValue(enumDefinition, out var staticEntity))
            {
                staticEntity = CreateStaticEntity(enumDefinition);
            }

            return staticEntity;
        }

        private ICustomEntity CreateStaticEntity(EnumDefinition typeSchema)
        {
            // The base type's kind, its text-conversion flag and the values are passed to
            // CommonUtils, along with ItemsWithTypeArrays.
            var newEntity = CommonUtils.CreateStaticEntity(
                CustomClient,
                typeSchema.Name,
                typeSchema.Description,
                typeSchema.BaseType.SimpleType.ToTypeKind().Value,
                typeSchema.BaseType.WasTypeConvertedToString,
                typeSchema.Enums,
                ItemsWithTypeArrays
                );
            CreatedStaticEntities[typeSchema] = newEntity;

            return newEntity;
        }

        /// <summary>
        /// Attribute-less structures outside a list give null and create nothing. recurse and
        /// addTmpSufix only affect the first creation; a cached structure is returned as is, for
        /// example a shared "Tmp"-suffixed one that is still unfilled.
        /// </summary>
        private ICustomStructure GetOrCreateStructure(StructureDefinition structureDefinition, bool recurse, bool insideList = false, bool addTmpSufix = false)
        {
            if (!insideList && structureDefinition.Attributes.IsEmpty()) { return null; }

            if (!CreatedStructures.TryGetValue(structureDefinition, out var structure))
            {
                // Recurse into its attributes
                structure = CreateStructure(structureDefinition, recurse, addTmpSufix);
            }

            return structure;
        }

        private ICustomStructure CreateStructure(StructureDefinition structureDefinition, bool recurse, bool addTmpSufix)
        {
            var structNameFix = addTmpSufix ? temporaryRESTFix : string.Empty;

            // The suffix only changes the model name. The cache key stays the definition object.
            var newStruct = CustomClient.CreateStructure(structureDefinition.Name + structNameFix, RestStructureDescriptor.Instance);
            // To be able to reuse them
            CreatedStructures[structureDefinition] = newStruct;
            // When recurse is false, the structure stays empty until CreateTopLevelTypes fills it.
            if (recurse)
            {
                CreateStructureAttributes(newStruct, structureDefinition);
            }

            return newStruct;
        }

        /// <summary>
        /// Each attribute keeps the definition's name as its JSON name, a truncated description and
        /// its mandatory flag. Its type goes through SetItemtype, which may create further
        /// structures.
        /// </summary>
        private void CreateStructureAttributes(ICustomStructure structure, StructureDefinition structureDefinition)
        {
            foreach (var attribute in structureDefinition.Attributes)
            {
                // Create the attribute with the normalized name
                var newAttribute = structure.CreateStructureAttribute(attribute.Name, RestStructureAttributeDescriptor.Instance);
                RestStructureAttributeDescriptor.NameInJSONProperty.SetValue(newAttribute, attribute.Name);
                newAttribute.Description = CommonUtils.TruncateDescription(attribute.Description);
                newAttribute.IsMandatory = attribute.IsMandatory;

                SetItemtype(newAttribute, attribute.Type);
            }
        }

        /// <summary>
        /// The wrapper is cached before its attribute is typed, so nested lists that reach the same
        /// inner definition reuse it. Typing the attribute with the inner list recurses for deeper
        /// nesting.
        /// </summary>
        private ICustomStructure GetOrCreateArrayOfArraysStructure(ListTypeDefinition listDefinition)
        {
            if (!ListWrapperStructures.TryGetValue(listDefinition, out var newArrayStructure))
            {
                // Create an empty structure to represent an Array of Arrays
                newArrayStructure = CustomClient.CreateStructure(listDefinition.Name, RestStructureDescriptor.Instance);
                ListWrapperStructures[listDefinition] = newArrayStructure;

                // The same fixed name serves as both the model attribute name and the JSON name.
                var newAttribute = newArrayStructure.CreateStructureAttribute("__singleArrayAttribute", RestStructureAttributeDescriptor.Instance);
                RestStructureAttributeDescriptor.NameInJSONProperty.SetValue(newAttribute, "__singleArrayAttribute");
                SetItemtype(newAttribute, listDefinition);
            }

            return newArrayStructure;
        }

        /// <summary>
        /// Builds one action per method definition. The URL path must be set before
        /// CreateActionInputParameters, because that method reads the path back, rewrites it and
        /// stores it again.
        /// </summary>
        private void CreateAction(MethodDefinition operation)
        {
            var urlPath = operation.UrlPath;
            var generatedName = operation.Name;

            var newAction = CustomClient.CreateAction(generatedName, RestActionDescriptor.Instance);
            RestActionDescriptor.HTTPMethodProperty.SetValue(newAction, operation.HTTPMethod);
            RestActionDescriptor.URLPathProperty.SetValue(newAction, urlPath);
            newAction.Description = operation.Description;

            CreateActionInputParameters(newAction, operation);
            CreateActionOutputParameters(newAction, operation);

            // The form-encoded sample is used only for form URL-encoded requests; every other
            // format uses the other sample.
            RestActionDescriptor.SampleRequestProperty.SetValue(newAction, operation.RequestFormat == RequestFormat.FormURLEncoded ? operation.FormURLEncodedRequestSample : operation.OtherRequestSample);
            // In the case of a Raw Binary Body, it is recovered as a structure with no attributes
            // But in this case we don't want to be encoding a URL to it even if the client wants an x-www-form-urlencoded.
            if (operation.RequestBody is InputDefinition requestBody && requestBody.Type is StructureDefinition structure && structure.Attributes.IsEmpty())
            {
                // PlainText here overrides the method's declared request format, including
                // multipart.
                RestActionDescriptor.RequestFormatProperty.SetValue(newAction, RequestFormat.PlainText);
            }
            else
            {
                RestActionDescriptor.RequestFormatProperty.SetValue(newAction, operation.RequestFormat);
                // Create RestMultiError and RestMultiHeader structures if needed
                if (operation.RequestFormat == RequestFormat.MultipartFormat)
                {
                    // Multipart actions make sure the shared request-part structure exists on the
                    // parent client. The returned structure is not needed here.
                    _ = RestMultipartStructureHelper.CreateOrReuseRequestPartStructure((ICustomClient)newAction.GetParent());
                }
            }

            RestActionDescriptor.SampleResponseProperty.SetValue(newAction, operation.ResponseSample);
            // An empty structure response is likewise treated as a raw body and read as plain
            // text.
            if (operation.ResponseBody is OutputDefinition responseBody && responseBody.Type is StructureDefinition structureTypeDefinition && structureTypeDefinition.Attributes.IsEmpty())
            {
                RestActionDescriptor.ResponseFormatProperty.SetValue(newAction, ResponseFormat.PlainText);
            }
            else
            {
                RestActionDescriptor.ResponseFormatProperty.SetValue(newAction, operation.ResponseFormat);
            }
        }

        /// <summary>
        /// Rewrites the action's URL to match the created inputs. For example, path "/pets/{id}"
        /// with a path input that the model names "id2" and a query input "limit" becomes
        /// "/pets/{id2}?limit={limit}".
        /// </summary>
        private void CreateActionInputParameters(ICustomAction newAction, MethodDefinition operation)
        {
            var urlPath = RestActionDescriptor.URLPathProperty.GetValue(newAction) ?? string.Empty;
            var queryStr = string.Empty;

            foreach (var input in operation.Inputs)
            {
                var newActionInput = newAction.CreateActionInput(input.Name, RestActionInputDescriptor.Instance);
                newActionInput.Description = input.Description;
                ((BridaNia.Model.IInputParameter)newActionInput).IsMandatory = input.IsMandatory;
                RestActionInputDescriptor.DefaultValueBehaviorProperty.SetValue(newActionInput, input.SendDefaultValue);

                if (input.Location is InputLocation.Query)
                {
                    // The tripled braces output literal braces, giving "limit={limit}&" for an
                    // input named limit.
                    queryStr += $"{newActionInput.Name}={{{newActionInput.Name}}}&";
                }
                else if (input.Location == InputLocation.Path && newActionInput.Name != input.Name)
                {
                    // Rename the parameter occurrence in the URL so that the parameter can be properly identified
                    urlPath = urlPath.Replace("{" + input.Name + "}", "{" + newActionInput.Name + "}");
                }

                // Set custom properties after creating the action input
                RestActionInputDescriptor.InputPlacementProperty.SetValue(newActionInput, input.Location.ToInputPlacement());
                RestActionInputDescriptor.OriginalNameProperty.SetValue(newActionInput, input.OriginalName);

                // Only Body and FormData inputs of multipart requests count as parts.
                bool isMultipartInput = operation.RequestFormat == RequestFormat.MultipartFormat && (input.Location == InputLocation.Body || input.Location == InputLocation.FormData);
                // If it's Body or FormData we create the input with a structure that already exists
                if (isMultipartInput && input.Type is ListTypeDefinition listType && listType.ElementType.UnderlyingSimpleType == SimpleType.BinaryData)
                {
                    // A list of binary parts is typed as a list of the shared request-part
                    // structure. continue skips SetItemtype and the content type.
                    newActionInput.SetType(TypeKind.List, RestMultipartStructureHelper.CreateOrReuseRequestPartStructure(CustomClient));
                    continue;
                }

                // SetItemtype runs before the list check below, so any structures or entities it
                // creates for a list element remain even when the input's type is then replaced.
                SetItemtype(newActionInput, input.Type);
                if (isMultipartInput && !string.IsNullOrEmpty(input.ContentType))
                {
                    RestActionInputDescriptor.ContentTypeProperty.SetValue(newActionInput, input.ContentType);
                }

                // A query input cannot have a list type, so its type is changed.
                if (input.Location is InputLocation.Query && newActionInput.Type.TypeKind == TypeKind.List)
                {
                    // A list-typed query input ends up as a Record with no type kind.
                    newActionInput.SetType(TypeKind.Record, TypeKind.None);
                }
            }

            // The trailing "&" is trimmed, and no "?" is added when there are no query inputs.
            RestActionDescriptor.URLPathProperty.SetValue(newAction, urlPath + (string.IsNullOrEmpty(queryStr) ? string.Empty : $"?{queryStr.TrimEnd('&')}"));
        }

        /// <summary>
        /// Header outputs also store their name as the original name. Default values come from the
        /// definition, as text suited to the type kind.
        /// </summary>
        private void CreateActionOutputParameters(ICustomAction action, MethodDefinition operation)
        {
            foreach (var output in operation.Outputs)
            {
                var newActionOutput = action.CreateActionOutput(output.Name, RestActionOutputDescriptor.Instance);
                newActionOutput.Description = output.Description;
                RestActionOutputDescriptor.OutputPlacementProperty.SetValue(newActionOutput, output.OutputPlacement);
                if (output.OutputPlacement == OutputPlacement.HeaderPlacement)
                {
                    RestActionOutputDescriptor.OriginalNameProperty.SetValue(newActionOutput, output.Name);
                }
                SetItemtype(newActionOutput, output.Type);

                // For a OneOf whose selected type is a structure, the default values come from the attributes of that structure
                if (output.Type is OneOfTypeDefinition oneOfType && oneOfType.SelectedType is StructureDefinition selectedType)
                {
                    // The structure is normally already cached, because SetItemtype above created
                    // it with the same definition.
                    var structure = GetOrCreateStructure(selectedType, false);

                    foreach (var attribute in structure.Attributes)
                    {
                        // Find a default value in the Types list according to the selected type
                        var defaultValueForType = GetAttributeDefaultValueByName(output.Type, attribute.Name);

                        string defaultValueString = DefaultValuesUtils.GetDefaultValue(defaultValueForType, attribute.Type.TypeKind, attribute);

                        ((BridaNia.Model.Types.IAttribute)attribute).SetDefaultValue(defaultValueString);
                    }
                }
                else
                {
                    // Outside that OneOf case, the default's kind comes from GetTypeKind, which
                    // follows lists and first attributes.
                    TypeKind attrTypeKind = this.GetTypeKind(output.Type);

                    string defaultValueString = DefaultValuesUtils.GetDefaultValue(output.DefaultValue, attrTypeKind, newActionOutput);

                    newActionOutput.SetDefaultValue(defaultValueString);
                }
            }
        }

        private string GetAttributeDefaultValueByName(AbstractTypeDefinition elementType, string attributeName)
        {
            // Casts the definition to a OneOf with a structure as its selected type, then takes
            // the DefaultValue of the first attribute with that name. First throws if no attribute
            // has the name.
            return ((StructureDefinition)((OneOfTypeDefinition)elementType).SelectedType).Attributes.Where(attr => attr.Name == attributeName).First().DefaultValue;
        }

        // Returns the TypeKind of a type definition, following list elements and the first attribute of structures
        private TypeKind GetTypeKind(AbstractTypeDefinition elementType)
        {
            if(elementType is null)
            {
                return TypeKind.None;
            }

            if (elementType is ListTypeDefinition listElementType)
            {
                return GetTypeKind(listElementType.ElementType);
            }

            if (elementType is StructureDefinition structureElementType)
            {
                // An attribute-less structure gives null here, which the null check maps to None.
                // For example, a structure whose first attribute is an integer yields Integer.
                var firstAttributeType = structureElementType.Attributes.FirstOrDefault()?.Type;
                return GetTypeKind(firstAttributeType);
            }

            if (elementType is EnumDefinition enumElementType)
            {
                // Boolean and Integer bases map directly; any other base, or none, maps to Text.
                return (enumElementType.UnderlyingSimpleType != null) ? enumElementType.UnderlyingSimpleType switch
                {
                    SimpleType.Boolean => TypeKind.Boolean,
                    SimpleType.Integer => TypeKind.Integer,
                    _ => TypeKind.Text
                } : TypeKind.Text;
            }

            // The remaining cases are simple types, mapped through their underlying SimpleType.
            return elementType.UnderlyingSimpleType.Value.ToTypeKind().Value;
        }
    }
}
