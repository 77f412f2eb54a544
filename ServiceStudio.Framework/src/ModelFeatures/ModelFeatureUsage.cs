/*
 * Records that one model feature is used by one model object, optionally on one named property,
 * and writes that record as a "Usage" XML element with Feature, ObjectId and Property attributes.
 * Only the object's identifier and the property's name are kept, so Object and Property look them
 * up again on every read. Load turns the saved feature id into a feature through a caller-supplied
 * map before it builds a usage. Equals and GetHashCode compare feature, object id and property
 * name, so a usage works as a set or dictionary key.
 */
namespace ServiceStudio.ModelFeatures
{
    using System;
    using System.Collections.Generic;

    using BridaNia.MetaModel;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.MetaModel.CompoundKeys;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;

    using ServiceStudio.CrashAPI;
    using ServiceStudio.Model;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Serialization;
    using ServiceStudio.WeakReferences;

    public class ModelFeatureUsage : BridaNia.MetaModel.ModelFeatures.IModelFeatureUsage, IXmlSerializable
    {
        #region Dummy Model Feature

        /// <summary>
        /// Feature with an empty Guid, used only to build DummyModelFeatureUsage.
        /// </summary>
        private static readonly ModelFeature DummyModelFeature = new ModelFeature("DummyForModelFeatureUsage", "DummyForModelFeatureUsage", true, ModelFeatureStatus.Release, true, true, false, default(Guid));

        /// <summary>
        /// Has no object and no property; the manager's loader returns it in place of a usage whose
        /// feature id is unknown, so the deserializer never gets null.
        /// </summary>
        internal static readonly ModelFeatureUsage DummyModelFeatureUsage = new ModelFeatureUsage(DummyModelFeature, null, null);

        #endregion Dummy Model Feature

        #region Xml Constants

        private const string TagName = "Usage";

        /// <summary>
        /// Attribute names written by SavePropertyAttributes and read back by Load and the reading
        /// constructor.
        /// </summary>
        private static readonly IPropertyMetadata FeatureProperty = new FrameworkPropertyMetadata("Feature");
        private static readonly IPropertyMetadata ObjectIdProperty = new FrameworkPropertyMetadata("ObjectId");
        private static readonly IPropertyMetadata PropertyNameProperty = new FrameworkPropertyMetadata("Property");

        string IXmlSerializable.TagName => ModelFeatureUsage.TagName;

        #endregion Xml Constants

        #region Properties

        public ModelFeature Feature { get; }

        public AbstractObjectIdentifier ObjectId { get; }

        public ObjectKey ObjectKey { get; }

        public string PropertyName { get; }

        /// <summary>
        /// Looks the object up from its identifier on every read; a null ObjectId gives null
        /// through ?., and a failed lookup goes through silent error handling with a message naming
        /// the id and the feature.
        /// </summary>
        public AbstractObject Object
            => Safe.Function(() => this.ObjectId?.TryGetAbstractObject())
                   .ExecuteWithSilentErrorHandling($"Failed accessing the object with Id {this.ObjectId} associated with {this.Feature.Id} usage.");

        /// <summary>
        /// Null when no property name was recorded or the object can't be found; otherwise the
        /// property is looked up by name on the object as it is now.
        /// </summary>
        public PropertyDescriptor? Property => (this.PropertyName is null) ? null : this.Object?.GetPropertyByName(this.PropertyName);

        public ICompoundKey? ObjectCompoundKey => this.ObjectId?.CompoundKey;

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Keeps only obj.Id and property.Name; a null obj or property leaves the matching member
        /// null.
        /// </summary>
        internal ModelFeatureUsage(ModelFeature feature, AbstractObject? obj, PropertyDescriptor? property)
        {
            this.Feature = feature;
            this.ObjectId = obj?.Id;
            this.PropertyName = property?.Name;
        }

        /// <summary>
        /// Builds the identifier from the ObjectId attribute in the context of the eSpace being
        /// read, and takes the name from the Property attribute.
        /// </summary>
        private ModelFeatureUsage(ModelFeature feature, IObjectAttributeReader propLoader)
        {
            this.Feature = feature;
            this.ObjectId = new AbstractObjectIdentifier(ObjectIdProperty, ESpace.GetESpaceBeingRead(propLoader), propLoader);
            this.PropertyName = propLoader.GetString(PropertyNameProperty);
        }

        #endregion Constructor

        /// <summary>
        /// Casts the deserializer to an attribute reader, so the loader must implement both; a
        /// feature id missing from featuresById gives null, which the manager's loader handles.
        /// </summary>
        internal static ModelFeatureUsage? Load(IXmlDeserializer loader, Dictionary<string, ModelFeature> featuresById)
        {
            IObjectAttributeReader attribLoader = (IObjectAttributeReader)loader;
            string featureId = attribLoader.GetString(FeatureProperty);
            if (featuresById.TryGetValue(featureId, out var feature))
            {
                return new ModelFeatureUsage(feature, attribLoader);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// XOR of the three parts, where a null property name counts as 0, so a usage with no
        /// property hashes as feature ^ object id; this uses the same fields as Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Feature.GetHashCode() ^ this.ObjectId.GetHashCode() ^ (this.PropertyName?.GetHashCode() ?? 0);
        }

        public override bool Equals(object? obj)
        {
            var usage = obj as ModelFeatureUsage;
            return (usage is not null) && (usage.Feature == this.Feature) && (usage.ObjectId.Equals(this.ObjectId)) && (usage.PropertyName == this.PropertyName);
        }

        /// <summary>
        /// A usage has no nested content: every value is an attribute, and those are read in the
        /// constructor, not here.
        /// </summary>
        void IXmlSerializable.LoadPropertyAttributes(IObjectAttributeReader loader)
        {
        }

        void IXmlSerializable.LoadPropertyElements(IObjectAttributeReader loader)
        {
        }

        void IXmlSerializable.LoadChildren(IXmlDeserializer loader)
        {
        }

        void IXmlSerializable.SavePropertyAttributes(IXmlSerializer saver)
        {
            saver.AddAttribute(FeatureProperty, this.Feature.Id);
            // The object is written as its compound key serialized to a string, in the same
            // ObjectId attribute the reading constructor reads.
            saver.AddAttribute(ObjectIdProperty, this.ObjectId.CompoundKey.SerializeToString());
            saver.AddAttribute(PropertyNameProperty, this.PropertyName);
        }

        void IXmlSerializable.SavePropertyElements(IXmlSerializer saver)
        {
        }

        void IXmlSerializable.SaveChildren(IXmlSerializer saver)
        {
        }

        /// <summary>
        /// Goes through Object, so an object that can't be found prints an empty middle field.
        /// </summary>
        public override string ToString() => $"<{Feature.Id},{this.Object?.Id},{this.PropertyName}>";
    }
}
