/*
 * Converter given to IKindConversion.Convert. It reads source attributes through its base readers,
 * maps or defaults target properties, can run a conversion again under another parent, and exposes
 * its Importer.
 */
using System;
using BridaNia.MetaModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;

namespace ServiceStudio.Import
{
    public interface IObjectConverter : IObjectAttributeReader, IObjectSimpleAttributeReader
    {
        void ForceDefaultFor(IPropertyMetadata property);
        void MapProperty(IPropertyMetadata targetProperty, IPropertyMetadata sourceProperty);
        void ConvertAgainToNewParent(IKindConversion currentConversion, IImportTarget newParent);
        void LoadDefaultData(ServiceStudio.Model.AbstractObject obj);
        void LoadDefaultDataFromDifferentSource(IKindConversion currentConversion, ServiceStudio.Model.AbstractObject obj, ServiceStudio.Model.AbstractObject source);
        /// <summary>
        /// The generic parameter named Type hides System.Type here and must be a class implementing
        /// IObject.
        /// </summary>
        Type LoadReferenceWithoutImport<Type>(IReferer referer, IPropertyMetadata referenceProperty)
            where Type : class, IObject;

        IImporter Importer { get; }
    }
}
