using BridaNia.Model.Plugins;
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// This provides info and object creation for model objects that are not public to plugin
    /// </summary>
    public interface IModelExtensionsProvider
    {
        /// <summary>
        /// Returns the Null Identifier for the structure passed by argument.
        /// </summary>
        /// <param name="structure">The data type whose identifier's null value is to be retrieved.</param>
        string GetNullIdentifier(IStructureType structure);

        /// <summary>
        /// Searches through the entity extension tree in the RIA to see if the provided entity has a tight relation
        /// with other entities.
        /// ex: ABase -> A -> A1
        /// will return [A1, A, ABase]
        /// </summary>
        /// <param name="structure">The entity whose relations are to be found.</param>
        /// <returns>An enumeration of structures.</returns>
        IEnumerable<IStructureType> GetSelfAndAllExtendedEntities(IStructureType structure);

        /// <summary>
        /// Returns the structure that an identifier type refers to. For example, the identifier
        /// type of an entity maps back to that entity. Input that is not an identifier type has no
        /// referenced structure.
        /// </summary>
        IStructureType GetIdentifierReferencedStructure(IType structure);

        /// <summary>
        /// In case there is no BT with the received name returns the badge type Unknown."
        /// </summary>
        /// <param name="newName">Name of the basic or badged type to retrieve the correspondent TypeKind.</param>
        /// <returns>The correspondent TypeKind if the type is a BT or BBT otherwise returns TypeKind.Unknown</returns>
        TypeKind GetBasicTypeKindForName(string newName);

        /// <summary>
        /// Verify if the name corresponds to one of the attributes of the ImageSignature interface.
        /// </summary>
        /// <param name="attributeName">Attribute name to verify.</param>
        /// <returns>Returns true if the given name is of an image attribute</returns>
        bool IsImageAttributeName(string attributeName);
    }
}
