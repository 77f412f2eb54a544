/*
 * Derives the code-generation folder and namespace suffix for a model object, resolves its base
 * type, and reads flags that several properties inherit by walking up the GetBaseTypeObject chain
 * until a value is found or the chain ends. The static ModelDefinition.ForCompiler switch decides
 * whether generated paths and namespaces get the extra "Model" level.
 * ParametersConsumerInfo.HandleConsumers runs HandleConsumer once per consumer/provider pair. Each
 * run checks whether the object consumes, adds the consumer interface to ImplementedInterfaces,
 * picks the one provider property (or a name from a fallback callback), and, unless
 * isReferenceWidget, records a ParametersConsumerInfo in the object's parametersConsumers list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using Debug = System.Diagnostics.Debug;


namespace CodeGeneration
{
    public partial class ObjectDefinition
    {
        /// <summary>
        /// With no custom namespace the result is "Generated\" when ForCompiler, else
        /// "Model\Generated\"; with a custom namespace the cleaned namespace is added as a
        /// subfolder, giving "Generated\&lt;ns&gt;\" or "Model\Generated\&lt;ns&gt;\". Expressions
        /// never get the namespace subfolder.
        /// </summary>
        public String GeneratedFolderBasedOnNamespace {
            get {
                var namespacePart = "";
                if (HasCustomNamespace && !IsExpression )
                {
                    namespacePart = Namespace.WithoutInvalidChars();
                }
                
                var specificFolder = "Generated\\" + (namespacePart.IsNullOrEmpty() ? "" : namespacePart + "\\");
                
                return ModelDefinition.ForCompiler ? specificFolder : "Model\\" + specificFolder;
            }
        }

        /// <summary>
        /// For Namespace "Ui": ForCompiler gives ".Ui"; otherwise an expression gives ".Ui" and any
        /// other object ".Model.Ui". Without a custom namespace the result is "" or ".Model".
        /// Expressions keep their namespace here even though GeneratedFolderBasedOnNamespace leaves
        /// it out of their folder.
        /// </summary>
        public String NamespaceForCodeGeneration {
            get {
                if (!HasCustomNamespace)
                {
                    return ModelDefinition.ForCompiler ? "" : ".Model";
                }

                if (ModelDefinition.ForCompiler)
                {
                    return "." + Namespace;
                }
                
                return IsExpression ? "." + Namespace : ".Model." + Namespace;
            }
        }

        public ModelObjects BaseTypeId
        {
            get 
            {
                // Resolved on first read and cached in the nullable field, so later changes to the
                // base type are not picked up. Objects without a base object get AbstractObject.
                if (!baseTypeId.HasValue)
                {
                    ObjectDefinition baseTypeObject = GetBaseTypeObject();
                    if (baseTypeObject != null)
                    {
                        baseTypeId = baseTypeObject.ObjectId;
                    }
                    else
                    {
                        baseTypeId = ModelObjects.AbstractObject;
                    }
                }

                return baseTypeId.Value;
            }
        }

        /// <summary>
        /// Looks at APIStruct and APIStructAttribute properties, inherited ones included. None
        /// gives null and exactly one is returned as is. With several, the one named "Style" must
        /// exist or AndCheckNotNull reports the message, and SingleOrDefault throws if more than
        /// one carries that name.
        /// </summary>
        public Property GetStyleProperty()
        {
            DebugExtensions.MustBeFalse(IsAbstract);
            var allStyleProperties = AllPropertiesIncludingBase.Where(p => p.PropertyType.IsOneOf(PropertyType.APIStruct, PropertyType.APIStructAttribute));
            
            if (allStyleProperties.IsEmpty())
            {
                return null;
            }

            if (allStyleProperties.IsSingle())
            {
                return allStyleProperties.Single();
            }
            
          return allStyleProperties.SingleOrDefault(p => p.Name == "Style").AndCheckNotNull("Multiple style properties found, but none is named 'Style'");
        }

        /// <summary>
        /// Abstract objects and custom objects (via any of the three interfaces) are both left
        /// unsealed.
        /// </summary>
        public Boolean IsSealed  { get { return !IsAbstract && !IsCustomObject; } }

        public Boolean IsCustomObject { get { return Implements("ICustomObject") || Implements("IReferenceableCustomObject") || Implements("IReferenceCustomObject"); } }

        public Boolean IsCustomObjectDirectly { get { return ImplementsDirectly("ICustomObject") || ImplementsDirectly("IReferenceableCustomObject") || ImplementsDirectly("IReferenceCustomObject"); } }

        public Boolean IsReferenceObject { get { return isReferenceElement; } } //Elements that reference the Model;
        
        public Boolean TracksUsage { get { return ImplementsDirectly("IReferenceElementWithUsage"); } }



        private static readonly HashSet<ModelObjects> ClassesWithMetadataOnGA = new HashSet<ModelObjects> { 
            ModelObjects.CustomClient, ModelObjects.Nodes_AbstractContentNode, ModelObjects.NRNodes_AbstractContentNode, 
        };

        private static readonly HashSet<ModelObjects> ClassesThatCannotHaveMetadata = new HashSet<ModelObjects> { 
            ModelObjects.Expressions_AbstractExpression, ModelObjects.LightweightExpressions_AbstractLightweightExpression, ModelObjects.JavascriptExpressions_JavascriptExpression, ModelObjects.SQLExpressions_AbstractSQLExpression, ModelObjects.InitialMetadata,  ModelObjects.AbstractMetadata, ModelObjects.TextResources 
        };
        

       

        private Boolean IncludeNameInCompatibilitySignature 
        { 
            get 
            {
                // True if this object or any ancestor up the base chain is marked
                // NormalIncludeInCompatibilitySignature; the recursion ends with false at an
                // object that has no base.
                if (InitialNameType == NameType.NormalIncludeInCompatibilitySignature)
                { return true; }

                ObjectDefinition baseTypeObject = GetBaseTypeObject();
                return (baseTypeObject != null && baseTypeObject.IncludeNameInCompatibilitySignature);
            }
        }

        public Boolean HasSiblingCreationCommand
        {
            get
            {
                // Because each base is asked through this same property, a reference object in the
                // base chain also returns false for its descendants that lack their own kind
                // property.
                if (IsReferenceObject) { return false; }

                if (GetBooleanKindPropertyValue("HasSiblingCreationCommand", false))
                { return true; }

                var baseTypeObject = GetBaseTypeObject();
                return (baseTypeObject != null && baseTypeObject.HasSiblingCreationCommand);
            }
        }

        public Boolean IsCustomProperty
        {
            get
            {
                return ObjectId == ModelObjects.CustomProperty || ObjectId == ModelObjects.ReferenceCustomProperty;
            }
        }
        
        public String ModelFeature
        {
            get
            {
                // The first override named ModelFeature wins even if its Value is null; only a
                // missing override makes the lookup fall through to the base chain.
                var modelFeature = KindPropertiesOverrides.FirstOrDefault(p => p.KindProperty.Name == "ModelFeature");
                if (modelFeature != null)
                {
                    return modelFeature.Value;
                }

                var baseType = GetBaseTypeObject();
                if (baseType != null)
                {
                    return baseType.ModelFeature;
                }
                
                return null;
            }
        }
        
        /// <summary>
        /// Immutable description of one consumer relationship, built only by HandleConsumer through
        /// the private constructor.
        /// </summary>
        public class ParametersConsumerInfo
        {
            public Child ArgumentsChild
            {
                get; private set;
            }
            
            public String ProviderPropertyName
            {
                get; private set;
            }
            
            public Property ProviderProperty
            {
                get; private set;
            }
            
            public String ParameterInterfaceName
            {
                get; private set;
            }
            
            public String ConsumerInterfaceName
            {
                get; private set;
            }

            private ParametersConsumerInfo(Child argumentsChild, String providerPropertyName, Property providerProperty, String parameterInterfaceName, String consumerInterfaceName)
            {
                ArgumentsChild = argumentsChild;
                ProviderPropertyName = providerPropertyName;
                ProviderProperty = providerProperty;
                ParameterInterfaceName = parameterInterfaceName;
                ConsumerInterfaceName = consumerInterfaceName;
            }

            private static Boolean IsConsumer(ObjectDefinition obj, String consumerInterface, String argumentTypeName)
            {
                // An object counts as a consumer if it implements the consumer interface itself or
                // has at least one direct child whose element type matches the argument type.
                return obj.ImplementsDirectly(consumerInterface) || obj.Children.Any(GetChildIsArgumentTypeNamePredicate(argumentTypeName));
            }

            private static Func<Child, Boolean> GetChildIsArgumentTypeNamePredicate(String argumentTypeName)
            {
                Func<Child, Boolean> isArgument = null;
                // The argument name is read as an interface if ModelDefinition.Interfaces holds
                // it, otherwise as an object type matched by IsOrIsDescendantOf. The ContainsKey
                // check comes first, so GetElementObject is reached only for element types
                // registered as objects.
                if (!ModelDefinition.Interfaces.ContainsKey(argumentTypeName))
                {
                    isArgument = c => ModelDefinition.Objects.ContainsKey(c.ElementTypeName) && c.GetElementObject().IsOrIsDescendantOf(argumentTypeName);
                }
                else
                {
                    isArgument = c => ModelDefinition.Objects.ContainsKey(c.ElementTypeName) && c.GetElementObject().Implements(argumentTypeName);
                }
                return isArgument;
            }

            public static void HandleConsumer(ObjectDefinition obj, String consumerInterface, String providerInterface, String parameterInterface, String argumentTypeName, Boolean isReferenceWidget, Func<IEnumerable<Property>, String> onProviderNotFoundInProperties)
            {
                if (IsConsumer(obj, consumerInterface, argumentTypeName))
                {
                    var interfaces = obj.ImplementedInterfaces;
                    // Objects that qualify only through a matching child gain the consumer
                    // interface here; the Contains check keeps the list free of duplicates.
                    if (!interfaces.Contains(consumerInterface))
                    {
                        interfaces.Add(consumerInterface);
                    }

                    // Candidates are object-reference properties whose type is either an interface
                    // that has the provider interface among its AllBaseInterfaces, or an object
                    // that implements it.
                    var propertiesThatImplementProviderInterface =
                        obj.PropertiesIncludingBase.Where(prop =>
                            prop.IsObjectReference && 
                            (ModelDefinition.Interfaces.TryGetValue(prop.TypeName, out var interfaceObject)
                                ? interfaceObject.AllBaseInterfaces.Contains(ModelDefinition.Interfaces[providerInterface])
                                : ModelDefinition.Objects[prop.TypeName].Implements(providerInterface)));

                    // If the first lookup yields null, the candidates are narrowed to those
                    // flagged IsInputParametersProvider and looked up again.
                    var providerProperty = propertiesThatImplementProviderInterface.FirstIfSingleOrDefault() 
                        ?? propertiesThatImplementProviderInterface.FirstIfSingleOrDefault(prop => prop.IsInputParametersProvider);

                    String providerPropertyName;
                    if (providerProperty == null)
                    {
                        // The callback may name a provider that is not a property; a null or empty
                        // answer means the object has no usable provider and generation stops with
                        // the exception.
                        providerPropertyName = onProviderNotFoundInProperties(propertiesThatImplementProviderInterface);
                        if (String.IsNullOrEmpty(providerPropertyName))
                        {
                            throw new InvalidOperationException("Object '" + obj.Name + "' must have one property (and only one) of a type that implements " + providerInterface + " because it is an " + consumerInterface);
                        }
                    }
                    else
                    {
                        providerPropertyName = providerProperty.Name;
                    }

                    // Reference widgets still get the consumer interface, but no consumer info is
                    // recorded for them.
                    if (!isReferenceWidget)
                    {
                        // ArgumentsChild is the first matching child, inherited ones included, and
                        // First throws when none matches. ProviderProperty stays null when the
                        // chosen name is not a property, as with "this" or "Action".
                        var parametersConsumerInfo = new ParametersConsumerInfo(
                            obj.AllChildrenIncludingBase.Where(GetChildIsArgumentTypeNamePredicate(argumentTypeName)).First(),
                            providerPropertyName,  
                            obj.AllPropertiesIncludingBase.SingleOrDefault(p => p.Name == providerPropertyName), 
                            parameterInterface,
                            consumerInterface
                        );

                        obj.parametersConsumers.Add(parametersConsumerInfo);
                    }
                }
            }
            
            public static void HandleConsumers(ObjectDefinition obj, Boolean isReferenceWidget)
            {
                // An input consumer with no provider candidates that is itself an
                // IInputParametersProvider uses itself, so "this" becomes the provider name.
                HandleConsumer(obj, "IInputParametersConsumer", "IInputParametersProvider", "IInputParameter", ModelObjects.Argument.Name(), isReferenceWidget, props => {
                    if (props.IsEmpty() && obj.Implements("IInputParametersProvider"))
                    {  //there is no other provider that we could use, so just use itself and the consumer's argument type is the same as the provider's interface
                        return "this";
                    }
                    return null;
                });
                
                HandleConsumer(obj, "IReferenceParametersConsumer", "IReferenceParametersProvider", "IReferenceParameter", ModelObjects.ReferenceParameterArgument.Name(), isReferenceWidget, props => null);
                // Custom-event consumers fall back to the "Action" property only for
                // ExecuteAction; any other object without a single provider fails in
                // HandleConsumer.
                HandleConsumer(obj, "ICustomEventsConsumer", "ICustomEventsProvider", "ICustomEvent", ModelObjects.CustomEventHandler.Name(), isReferenceWidget, props => {
                    if (obj.ObjectId != ModelObjects.Nodes_ExecuteAction)
                    {
                        return null;
                    }

                    // ExecuteAction's parent is ActionRef, so we hardcode the 'Action' property name
                    return "Action";
                });


                // The placeholder pairs pass an interface name as the argument type, so their
                // children are matched with Implements whenever that name is registered in
                // ModelDefinition.Interfaces.
                HandleConsumer(obj, "IServerPlaceholdersConsumer", "IServerPlaceholdersProvider", "IServerPlaceholderWidget", "IServerPlaceholderArgumentWidget", isReferenceWidget, props => null);
                HandleConsumer(obj, "IClientPlaceholdersConsumer", "IClientPlaceholdersProvider", "IClientPlaceholderWidget", "IClientPlaceholderArgumentWidget", isReferenceWidget, props => null);
            }
        }


        /// <summary>
        /// One counter shared by all ObjectDefinition instances, starting at 1.
        /// </summary>
        private static Int32 NextOrder = 1;
    }
}
