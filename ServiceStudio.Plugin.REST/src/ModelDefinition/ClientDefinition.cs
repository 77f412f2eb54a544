/*
 * Holds the parsed model of a REST client: its identity fields, optional authentication settings,
 * its methods and its named top-level types. Types are registered through AddTopLevelType, which
 * files each one both in the combined TypeDefinitions map and in the map for its concrete kind,
 * all keyed by the same location string. The maps are typed as read-only dictionaries, but each is
 * backed by a Dictionary that the class casts back in order to add entries. FilterMethods can
 * later narrow the method list to a chosen subset.
 */
using System.Collections.Generic;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.ModelDefinition.Types;
using System.Linq;

namespace ServiceStudio.Plugin.REST.ModelDefinition
{
    public class ClientDefinition
    {
        public string Name { get; }
        public string Description { get; }
        public byte[] Icon { get; }
        public string BaseURL { get; }
        public string SwaggerURL { get; }
        /// <summary>
        /// Null when the five-argument constructor is used; only the longer constructor sets it.
        /// </summary>
        public AuthenticationDefinition Authentication { get; }
        /// <summary>
        /// Reads the current list, so it reflects any narrowing done by FilterMethods.
        /// </summary>
        public IEnumerable<MethodDefinition> Methods => methods;
        /// <summary>
        /// These initializers must stay Dictionary instances, because AddTopLevelType casts each
        /// property back to Dictionary to add to it; any other implementation would make that cast
        /// throw.
        /// </summary>
        public IReadOnlyDictionary<string, AbstractTypeDefinition> TypeDefinitions { get; } = new Dictionary<string, AbstractTypeDefinition>();

        public IReadOnlyDictionary<string, StructureDefinition> Structures { get; } = new Dictionary<string, StructureDefinition>();

        public IReadOnlyDictionary<string, EnumDefinition> Enums { get; } = new Dictionary<string, EnumDefinition>();

        public IReadOnlyDictionary<string, SimpleTypeDefinition> SimpleTypes { get; } = new Dictionary<string, SimpleTypeDefinition>();

        public IReadOnlyDictionary<string, ListTypeDefinition> ListTypes { get; } = new Dictionary<string, ListTypeDefinition>();

        public IReadOnlyDictionary<string, OneOfTypeDefinition> OneOfTypes { get; } = new Dictionary<string, OneOfTypeDefinition>();

        private List<MethodDefinition> methods = new List<MethodDefinition>();

        public ClientDefinition(string name, string description, byte[] icon, string baseURL, string swaggerURL)
        {
            Name = name;
            Description = description;
            Icon = icon;
            BaseURL = baseURL;
            SwaggerURL = swaggerURL;
        }

        public ClientDefinition(string name, string description, AuthenticationType authType, string accessTokenURL, string scopes, byte[] icon, string baseURL, string swaggerURL) : this(name, description, icon, baseURL, swaggerURL)
        {
            // Every type other than OAuth2 becomes a BasicAuthDefinition that holds only the type,
            // and the token URL and scopes are dropped.
            if (authType == AuthenticationType.OAuth2)
            {
                Authentication = new OAuthDefinition { AuthType = authType, AccessTokenURL = accessTokenURL, Scopes = scopes };
            }
            else
            {
                Authentication = new BasicAuthDefinition { AuthType = authType };
            }
        }

        public void AddMethod(MethodDefinition methodDefinition)
        {
            methods.Add(methodDefinition);
        }

        /// <summary>
        ///  Adds a named top level type that can be referenced by its location in other types or methods
        /// </summary>
        /// <typeparam name="T">The type of the definition belonging to the named type</typeparam>
        /// <param name="location">Where this type can be found</param>
        /// <param name="typeDefinition">The type definition to be added</param>
        public void AddTopLevelType<T>(string location, T typeDefinition) where T : AbstractTypeDefinition
        {
            // A definition that matches none of these cases goes only into TypeDefinitions.
            // Dictionary.Add throws on a location that is already present, and the map for the
            // kind is written before TypeDefinitions.
            switch (typeDefinition)
            {
                case StructureDefinition structure:
                    ((Dictionary<string, StructureDefinition>)this.Structures).Add(location, structure);
                    break;
                case EnumDefinition enumDef:
                    ((Dictionary<string, EnumDefinition>)this.Enums).Add(location, enumDef);
                    break;
                case SimpleTypeDefinition simpleType:
                    ((Dictionary<string, SimpleTypeDefinition>)this.SimpleTypes).Add(location, simpleType);
                    break;
                case ListTypeDefinition listType:
                    ((Dictionary<string, ListTypeDefinition>)this.ListTypes).Add(location, listType);
                    break;
                case OneOfTypeDefinition oneOfType:
                    ((Dictionary<string, OneOfTypeDefinition>)this.OneOfTypes).Add(location, oneOfType);
                    break;
            }

            ((Dictionary<string, AbstractTypeDefinition>)this.TypeDefinitions).Add(location, typeDefinition);
        }

        public override string ToString()
        {
            return "ClientDefinition: " + Name;
        }

        public void FilterMethods(IEnumerable<RESTMethod> chosenMethods)
        {
            // A null selection keeps every method, while an empty selection removes them all.
            if (chosenMethods != null)
            {
                // Keeps, in their original order, the methods whose Id equals the Id of some
                // chosen RESTMethod, comparing each method against every choice.
                methods = methods.Where(m => chosenMethods.Any(x => x.Id == m.Id)).ToList();
            }
        }

        /// <summary>
        /// Base of the authentication settings; the concrete subclass shows which constructor
        /// branch created it.
        /// </summary>
        public class AuthenticationDefinition
        {
            public AuthenticationType AuthType { get; set; }
        }

        public class BasicAuthDefinition : AuthenticationDefinition { }

        public class OAuthDefinition : AuthenticationDefinition
        {
            public string AccessTokenURL { get; set; }
            public string Scopes { get; set; }
        }
    }
}
