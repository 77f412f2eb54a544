// The model API: interfaces that the model implementation (ServiceStudio.Framework and the BridaNia.Model.Implementation.*
// parts) implements explicitly. Members as the implementations spell them out.
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.CompoundKeys;
using BridaNia.Model.Data;
using BridaNia.Model.Events;
using BridaNia.Model.Expressions;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.Model.Logic.Integrations;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.ModelFeatures;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.Extensions {
    // The extension side of the API (implemented by BridaNia.Model.Implementation.Extensions, ModelAPI/V1):
    // extension objects are no model objects (no IObject base); each has a key and knows its extension.
    public interface IExtensionObject {
        /// <summary>
        /// Key of the extension object. IExtension, IEntity, IStructure and IAction each take an
        /// IKey argument in their Create methods for the object they make.
        /// </summary>
        IKey ObjectKey { get; }
        void Delete();
        /// <summary>
        /// Leads from any extension object, such as a parameter or an attribute, back to the
        /// IExtension that holds it.
        /// </summary>
        IExtension GetExtension();
    }

    public partial interface IExtension : IModule {
        string Description { get; set; }
        CreatedByTool CreatedByTool { get; set; }
        /// <summary>
        /// Read-only here, unlike Description and CreatedByTool above it, which both have setters.
        /// </summary>
        Version Version { get; }
        IEnumerable<IAction> Actions { get; }
        IEnumerable<IEntity> Entities { get; }
        IEnumerable<IStructure> Structures { get; }
        IEnumerable<IExtensionResource> Resources { get; }
        /// <summary>
        /// One IBasicType per built-in type. IEntityAttribute.DataType accepts only an IBasicType,
        /// so these properties are the source of entity attribute types.
        /// </summary>
        IBasicType TextType { get; }
        IBasicType IntegerType { get; }
        IBasicType LongIntegerType { get; }
        IBasicType DecimalType { get; }
        IBasicType BooleanType { get; }
        IBasicType DateTimeType { get; }
        IBasicType DateType { get; }
        IBasicType TimeType { get; }
        IBasicType PhoneNumberType { get; }
        IBasicType EmailType { get; }
        IBasicType BinaryDataType { get; }
        IBasicType CurrencyType { get; }
        IBasicType TextIdentifierType { get; }
        IBasicType IntegerIdentifierType { get; }
        IBasicType LongIntegerIdentifierType { get; }
        /// <summary>
        /// Typed IType rather than IBasicType. It can type a parameter or a structure attribute,
        /// but it cannot be assigned to IEntityAttribute.DataType.
        /// </summary>
        IType ObjectType { get; }
        IModelFeaturesManager ModelFeaturesManager { get; }
        /// <summary>
        /// Takes a .NET System.Type and returns the extension's IType for it.
        /// </summary>
        IType GetExtensionType(System.Type type);
        /// <summary>
        /// Each Create method here takes the new object's name and an IKey. CreateResource takes a
        /// file name and the byte content instead of a plain name.
        /// </summary>
        IAction CreateAction(string name, IKey key);
        IStructure CreateStructure(string name, IKey key);
        IEntity CreateEntity(string name, IKey key);
        IExtensionResource CreateResource(string filename, byte[] content, IKey key);
        IListType GetOrCreateListType(IType elementType);
        /// <summary>
        /// Attributes come as tuples, each pairing a string with an IType. The params overload that
        /// follows lets callers write the tuples inline without building a collection.
        /// </summary>
        IAnonymousStructure GetOrCreateAnonymousStructure(IEnumerable<Tuple<string, IType>> attributes);
        IAnonymousStructure GetOrCreateAnonymousStructure(params Tuple<string, IType>[] attributes);
    }

    public partial interface IType : IExtensionObject {
    }

    public interface IBasicType : IType {
    }

    public interface IIdentifierType : IType {
    }

    public interface IListType : IType {
        /// <summary>
        /// The type of each element of the list.
        /// </summary>
        IType ElementType { get; }
    }

    public interface IRecordType : IType {
        /// <summary>
        /// A plain IEnumerable of IAttribute. IEntity and IStructure hide it with `new` as an
        /// ISequence of their own attribute kinds.
        /// </summary>
        IEnumerable<IAttribute> Attributes { get; }
    }

    public interface IAnonymousStructure : IRecordType {
    }

    public interface IAttribute : IExtensionObject {
        string Name { get; set; }
        IType DataType { get; set; }
    }

    public interface IEntityAttribute : IAttribute {
        /// <summary>
        /// The `new` modifier narrows IAttribute.DataType from IType to IBasicType. Code holding
        /// the object as IAttribute uses the wider inherited property, so an implementation
        /// provides both.
        /// </summary>
        new IBasicType DataType { get; set; }
        string Description { get; set; }
        /// <summary>
        /// Decimals and Length are nullable ints, so either one may hold no value.
        /// </summary>
        int? Decimals { get; set; }
        int? Length { get; set; }
        bool IsMandatory { get; set; }
        /// <summary>
        /// IsIgnored exists on entity attributes; IStructureAttribute has no counterpart.
        /// </summary>
        bool IsIgnored { get; set; }
        /// <summary>
        /// The default value is set as text, and no getter for it is declared here.
        /// </summary>
        void SetDefaultValue(string value);
    }

    public interface IStructureAttribute : IAttribute {
        string Description { get; set; }
        int? Decimals { get; set; }
        int? Length { get; set; }
        bool IsMandatory { get; set; }
        void SetDefaultValue(string value);
    }

    public interface IEntity : IRecordType {
        string Name { get; set; }
        string Description { get; set; }
        string TableOrViewDefaultName { get; set; }
        string LogicalDatabase { get; set; }
        /// <summary>
        /// Settable, and typed IEntityAttribute. The interface itself does not tie the value to an
        /// entry of this entity's Attributes.
        /// </summary>
        IEntityAttribute IdentifierAttribute { get; set; }
        bool ConvertDefaultValueToFromNullInDatabase { get; set; }
        /// <summary>
        /// The `new` modifier hides IRecordType.Attributes with an ISequence of IEntityAttribute.
        /// </summary>
        new ISequence<IEntityAttribute> Attributes { get; }
        IIdentifierType IdentifierType { get; }
        IEntityAttribute CreateAttribute(string name, IKey key);
    }

    public interface IStructure : IRecordType {
        string Name { get; set; }
        string Description { get; set; }
        new ISequence<IStructureAttribute> Attributes { get; }
        string FullTypeName { get; set; }
        bool IsPlainStructure { get; set; }
        IStructureAttribute CreateAttribute(string name, IKey key);
    }

    public partial interface IAction : IExtensionObject {
        string Name { get; set; }
        string Description { get; set; }
        bool Function { get; set; }
        byte[] Icon { get; set; }
        /// <summary>
        /// A single sequence holds both kinds of parameter, since IInputParameter and
        /// IOutputParameter both derive from IParameter. CreateInputParameter and
        /// CreateOutputParameter pick the kind.
        /// </summary>
        ISequence<IParameter> Parameters { get; }
        IInputParameter CreateInputParameter(string name, IKey key);
        IOutputParameter CreateOutputParameter(string name, IKey key);
    }

    public partial interface IParameter : IExtensionObject {
        string Name { get; set; }
        string Description { get; set; }
        IType DataType { get; set; }
        void SetDefaultValue(string value);
    }

    public partial interface IInputParameter : IParameter {
        /// <summary>
        /// IsMandatory is declared for input parameters only.
        /// </summary>
        bool IsMandatory { get; set; }
    }

    public partial interface IOutputParameter : IParameter {
    }

    public partial interface IExtensionResource : IExtensionObject {
        string Filename { get; set; }
        string Path { get; set; }
        string Description { get; set; }
        byte[] Content { get; set; }
        /// <summary>
        /// In C#, types of the enclosing namespace take precedence over those brought in by using
        /// directives. This name therefore resolves to the DeployAction enum declared in this file.
        /// </summary>
        DeployAction DeployAction { get; set; }
    }

    /// <summary>
    /// Where an extension resource goes when the extension is deployed (not the Enumerations.DeployAction).
    /// </summary>
    public enum DeployAction {
        /// <summary>
        /// As the first member, Ignore has the value 0 and is what default(DeployAction) yields.
        /// </summary>
        Ignore,
        Application,
        Binaries,
        Images
    }
}
