/*
 * Declares the model contracts for REST callback structures. A public signature interface exposes
 * the structure's attributes. An internal interface combines that signature with the full
 * structure, record type, object and shareable contracts of the model.
 */
using System.Collections.Generic;
namespace ServiceStudio.Plugin.RESTService
{
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.Model;
    using BridaNia.Model.Data;
    using BridaNia.Model.Plugins;
    using BridaNia.Model.Types;

    internal interface IRestServiceCallbackStructure : 
        IRestServiceCallbackStructureSignature,
        BridaNia.Model.Data.IStructureSignature,
        BridaNia.Model.Logic.Aggregates.IDataSource,
        BridaNia.Model.Types.IRecordTypeSignature,
        BridaNia.Model.Types.ITypeSignature,
        BridaNia.Model.IObjectSignature,
        BridaNia.Model.Data.IStructure,
        BridaNia.Model.Types.IRecordType,
        BridaNia.Model.Types.IType,
        BridaNia.Model.IObject,
        BridaNia.Model.IShareable<BridaNia.Model.Data.IStructure, BridaNia.Model.Data.IStructureSignature>,
        BridaNia.Model.IShareable
    {
        /// <summary>
        /// This redeclares Attributes with the same element type as the signature interface, so it
        /// hides the inherited member instead of overloading it.
        /// </summary>
        IEnumerable<IRestServiceCallbackStructureAttributeSignature> Attributes { get; }

    }
    
    public interface IRestServiceCallbackStructureSignature : 
        BridaNia.Model.Data.IStructureSignature,
        BridaNia.Model.Logic.Aggregates.IDataSource,
        BridaNia.Model.Types.IRecordTypeSignature,
        BridaNia.Model.Types.ITypeSignature,
        BridaNia.Model.IObjectSignature
    {
        IEnumerable<IRestServiceCallbackStructureAttributeSignature> Attributes { get; }

    }
}
