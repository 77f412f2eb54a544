// The model-facing interfaces of the SOAP model objects (as ISOAPClient and ISOAPStaticEntity beside their classes),
// written from the members that the classes implement explicitly and that the parser and descriptors call.
using System.Collections.Generic;
using BridaNia.Model;
using ServiceStudio.Plugin.SOAP.Enumerations;

namespace ServiceStudio.Plugin.SOAP
{
    /// <summary>
    /// Joins the platform's consumed-action interface with the plugin API's custom action. Its
    /// eight Create methods each take a name and a key and return a child typed as its own
    /// interface: two credential inputs, three kinds of input and three kinds of output.
    /// </summary>
    public interface ISOAPAction : BridaNia.Model.Logic.Integrations.IConsumedAction, ServiceStudio.PluginAPI.Model.Integration.ICustomAction
    {
        /// <summary>
        /// Nullable, so an action can hold no timeout value of its own.
        /// </summary>
        int? TimeoutInSeconds { get; set; }
        /// <summary>
        /// Kept beside the model Name, so the two may differ; the Original* members on the other
        /// interfaces pair with the model object's members the same way.
        /// </summary>
        string OriginalName { get; set; }
        string OriginalDescription { get; set; }
        string WcfName { get; set; }
        /// <summary>
        /// The username and password inputs have their own interfaces, which the rest of this code
        /// does not declare.
        /// </summary>
        ISOAPDynamicUsernameInput CreateSOAPDynamicUsernameInput(string name, BridaNia.Model.IKey key);
        ISOAPDynamicPasswordInput CreateSOAPDynamicPasswordInput(string name, BridaNia.Model.IKey key);
        ISOAPActionInput CreateSOAPActionInput(string name, BridaNia.Model.IKey key);
        ISOAPActionInputPolymorphic CreateSOAPActionInputPolymorphic(string name, BridaNia.Model.IKey key);
        ISOAPActionInputWildcard CreateSOAPActionInputWildcard(string name, BridaNia.Model.IKey key);
        ISOAPActionOutput CreateSOAPActionOutput(string name, BridaNia.Model.IKey key);
        ISOAPActionOutputPolymorphic CreateSOAPActionOutputPolymorphic(string name, BridaNia.Model.IKey key);
        ISOAPActionOutputWildcard CreateSOAPActionOutputWildcard(string name, BridaNia.Model.IKey key);
    }

    /// <summary>
    /// The plain input carries the most schema detail: type, default value, namespace, occurrence
    /// bounds, path and order.
    /// </summary>
    public interface ISOAPActionInput : BridaNia.Model.IInputParameter, ServiceStudio.PluginAPI.Model.Integration.ICustomActionInput
    {
        // Both bases name it; the model object's own Name answers for both.
        new string Name { get; }
        /// <summary>
        /// One of Send, SendNil or DontSend.
        /// </summary>
        DefaultValueBehavior DefaultValueBehavior { get; set; }
        /// <summary>
        /// Body or header of the SOAP message, as InputPlacement declares.
        /// </summary>
        InputPlacement InputPlacement { get; set; }
        string OriginalNamespace { get; set; }
        string OriginalName { get; set; }
        string OriginalDescription { get; set; }
        string OriginalType { get; set; }
        string OriginalDefaultValue { get; set; }
        /// <summary>
        /// Strings rather than numbers, because the parser writes Definitions.OccurencyOne ("1")
        /// and ImportedWSDL's "unbounded" into the same pair of properties.
        /// </summary>
        string MinOccurrencies { get; set; }
        string MaxOccurrencies { get; set; }
        /// <summary>
        /// An enum of No and Yes rather than a bool.
        /// </summary>
        Nillable Nillable { get; set; }
        string FullPath { get; set; }
        /// <summary>
        /// Also a string, like the occurrence bounds.
        /// </summary>
        string Order { get; set; }
    }

    /// <summary>
    /// A polymorphic input holds no type, default value, namespace, path or order, and nothing
    /// about default-value sending.
    /// </summary>
    public interface ISOAPActionInputPolymorphic : BridaNia.Model.IInputParameter, ServiceStudio.PluginAPI.Model.Integration.ICustomActionInput
    {
        // Both bases name it; the model object's own Name answers for both.
        new string Name { get; }
        string OriginalName { get; set; }
        string OriginalDescription { get; set; }
        string MinOccurrencies { get; set; }
        string MaxOccurrencies { get; set; }
        Nillable Nillable { get; set; }
        InputPlacement InputPlacement { get; set; }
    }

    /// <summary>
    /// A wildcard input adds both an original and a current Namespace and the schema's wildcard
    /// settings, but has no OriginalType.
    /// </summary>
    public interface ISOAPActionInputWildcard : BridaNia.Model.IInputParameter, ServiceStudio.PluginAPI.Model.Integration.ICustomActionInput
    {
        // Both bases name it; the model object's own Name answers for both.
        new string Name { get; }
        DefaultValueBehavior DefaultValueBehavior { get; set; }
        string OriginalName { get; set; }
        string OriginalDescription { get; set; }
        string MinOccurrencies { get; set; }
        string MaxOccurrencies { get; set; }
        Nillable Nillable { get; set; }
        InputPlacement InputPlacement { get; set; }
        string OriginalNamespace { get; set; }
        string Namespace { get; set; }
        /// <summary>
        /// Strict, Lax or Skip, the three values of XML Schema's processContents on a wildcard.
        /// </summary>
        ProcessContents ProcessContents { get; set; }
        /// <summary>
        /// WildcardType declares only Any, so Any is its only named value.
        /// </summary>
        WildcardType WildcardType { get; set; }
        string FullPath { get; set; }
    }

    /// <summary>
    /// Mirrors ISOAPActionInput with OutputPlacement in place of InputPlacement; an output has no
    /// default value and no DefaultValueBehavior.
    /// </summary>
    public interface ISOAPActionOutput : BridaNia.Model.IOutputParameter, ServiceStudio.PluginAPI.Model.Integration.ICustomActionOutput
    {
        // Both bases name it; the model object's own Name answers for both.
        new string Name { get; }
        OutputPlacement OutputPlacement { get; set; }
        string OriginalNamespace { get; set; }
        string OriginalName { get; set; }
        string OriginalDescription { get; set; }
        string OriginalType { get; set; }
        string MinOccurrencies { get; set; }
        string MaxOccurrencies { get; set; }
        Nillable Nillable { get; set; }
        string FullPath { get; set; }
        string Order { get; set; }
    }

    /// <summary>
    /// Mirrors the polymorphic input, with OutputPlacement for its placement.
    /// </summary>
    public interface ISOAPActionOutputPolymorphic : BridaNia.Model.IOutputParameter, ServiceStudio.PluginAPI.Model.Integration.ICustomActionOutput
    {
        // Both bases name it; the model object's own Name answers for both.
        new string Name { get; }
        string OriginalName { get; set; }
        string OriginalDescription { get; set; }
        string MinOccurrencies { get; set; }
        string MaxOccurrencies { get; set; }
        Nillable Nillable { get; set; }
        OutputPlacement OutputPlacement { get; set; }
    }

    /// <summary>
    /// Mirrors the wildcard input, with OutputPlacement for its placement.
    /// </summary>
    public interface ISOAPActionOutputWildcard : BridaNia.Model.IOutputParameter, ServiceStudio.PluginAPI.Model.Integration.ICustomActionOutput
    {
        // Both bases name it; the model object's own Name answers for both.
        new string Name { get; }
        string OriginalName { get; set; }
        string OriginalDescription { get; set; }
        string MinOccurrencies { get; set; }
        string MaxOccurrencies { get; set; }
        Nillable Nillable { get; set; }
        OutputPlacement OutputPlacement { get; set; }
        string OriginalNamespace { get; set; }
        string Namespace { get; set; }
        ProcessContents ProcessContents { get; set; }
        WildcardType WildcardType { get; set; }
        string FullPath { get; set; }
    }

    /// <summary>
    /// A callback flow that is both a platform plugin callback and a plugin custom object; its
    /// CallbackType is Unknown or OnRequest.
    /// </summary>
    public interface ISOAPCallbackActionFlow : BridaNia.Model.Logic.Integrations.IPluginCallback, ServiceStudio.PluginAPI.Model.ICustomObject
    {
        CallbackType CallbackType { get; set; }
    }

    /// <summary>
    /// A static entity whose Attributes and CreateAttribute use the polymorphic attribute type
    /// instead of the platform's base attribute type.
    /// </summary>
    public interface ISOAPStaticEntityPolymorphic : BridaNia.Model.Data.IStaticEntity
    {
        string OriginalNamespace { get; set; }
        string OriginalName { get; set; }
        string OriginalType { get; set; }
        /// <summary>
        /// Hides the base Attributes with a narrower element type; a caller holding the object as
        /// IStaticEntity gets the base member instead.
        /// </summary>
        new IEnumerable<ISOAPStaticEntityAttributePolymorphic> Attributes { get; }
        ISOAPStaticEntityAttributePolymorphic CreateAttribute(string name, IKey key);
    }

    /// <summary>
    /// Adds no members; it only marks an entity attribute as belonging to this plugin.
    /// </summary>
    public interface ISOAPStaticEntityAttribute : BridaNia.Model.Data.IEntityAttribute
    {
    }

    /// <summary>
    /// Also adds no members beyond IEntityAttribute.
    /// </summary>
    public interface ISOAPStaticEntityAttributePolymorphic : BridaNia.Model.Data.IEntityAttribute
    {
    }

    /// <summary>
    /// OriginalDescription, ParentElement and XmlKind are nullable here, so a structure may carry
    /// none of them.
    /// </summary>
    public interface ISOAPStructure : BridaNia.Model.Data.IStructure
    {
        string OriginalNamespace { get; set; }
        string OriginalName { get; set; }
        string? OriginalDescription { get; set; }
        bool IsAnonymous { get; set; }
        string? ParentElement { get; set; }
        string? XmlKind { get; set; }
        /// <summary>
        /// Typed as ISOAPStructureAttribute, which neither the polymorphic nor the wildcard
        /// attribute interface derives from, so those kinds cannot appear in this enumeration.
        /// </summary>
        new IEnumerable<ISOAPStructureAttribute> Attributes { get; }
        ISOAPStructureAttribute CreateAttribute(string name, BridaNia.Model.IKey key);
    }

    /// <summary>
    /// Lacks IsAnonymous and ParentElement, which ISOAPStructure has.
    /// </summary>
    public interface ISOAPStructurePolymorphic : BridaNia.Model.Data.IStructure
    {
        string OriginalNamespace { get; set; }
        string OriginalName { get; set; }
        string? OriginalDescription { get; set; }
        string? XmlKind { get; set; }
        new IEnumerable<ISOAPStructureAttributePolymorphic> Attributes { get; }
        ISOAPStructureAttributePolymorphic CreateAttribute(string name, BridaNia.Model.IKey key);
    }

    /// <summary>
    /// Unlike the structure's nullable XmlKind, this XmlKind is declared non-nullable.
    /// </summary>
    public interface ISOAPStructureAttribute : BridaNia.Model.Data.IStructureAttribute, ServiceStudio.PluginAPI.Model.Integration.ICustomStructureAttribute
    {
        // Both bases name it; the model object's own Name answers for both.
        new string Name { get; }
        DefaultValueBehavior DefaultValueBehavior { get; set; }
        string OriginalName { get; set; }
        string OriginalDescription { get; set; }
        string OriginalType { get; set; }
        string OriginalDefaultValue { get; set; }
        string MinOccurrencies { get; set; }
        string MaxOccurrencies { get; set; }
        Nillable Nillable { get; set; }
        string XmlKind { get; set; }
        string FullPath { get; set; }
        string Order { get; set; }
    }

    /// <summary>
    /// Has no XmlKind, FullPath or Order, which the plain structure attribute has.
    /// </summary>
    public interface ISOAPStructureAttributePolymorphic : BridaNia.Model.Data.IStructureAttribute, ServiceStudio.PluginAPI.Model.Integration.ICustomStructureAttribute
    {
        // Both bases name it; the model object's own Name answers for both.
        new string Name { get; }
        DefaultValueBehavior DefaultValueBehavior { get; set; }
        string OriginalName { get; set; }
        string OriginalDescription { get; set; }
        string OriginalType { get; set; }
        string OriginalDefaultValue { get; set; }
        string MinOccurrencies { get; set; }
        string MaxOccurrencies { get; set; }
        Nillable Nillable { get; set; }
    }

    /// <summary>
    /// The structure-attribute counterpart of the wildcard input, without a placement, since a
    /// structure attribute does not sit in a message header or body by itself.
    /// </summary>
    public interface ISOAPStructureAttributeWildcard : BridaNia.Model.Data.IStructureAttribute, ServiceStudio.PluginAPI.Model.Integration.ICustomStructureAttribute
    {
        // Both bases name it; the model object's own Name answers for both.
        new string Name { get; }
        DefaultValueBehavior DefaultValueBehavior { get; set; }
        string OriginalName { get; set; }
        string OriginalDescription { get; set; }
        string MinOccurrencies { get; set; }
        string MaxOccurrencies { get; set; }
        Nillable Nillable { get; set; }
        string OriginalNamespace { get; set; }
        string Namespace { get; set; }
        ProcessContents ProcessContents { get; set; }
        WildcardType WildcardType { get; set; }
        string FullPath { get; set; }
    }
}
