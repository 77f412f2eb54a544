/*
 * Exception carrying a module name, a version and the model features that could not be recognized,
 * with a message listing those features' names. It supports binary serialization: GetObjectData
 * writes the three properties under fixed names and the protected constructor reads them back.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BridaNia.MetaModel.ModelFeatures
{
    [Serializable]
    public class UnsupportedModelFeaturesException : Exception
    {
        public string ModuleName { get; }

        public Version Version { get; }

        public IEnumerable<ModelFeature> UnknownFeatures { get; }

        public UnsupportedModelFeaturesException(string moduleName, Version version, IEnumerable<ModelFeature> unknownFeatures)
            : base($"Cannot load module with unknown Model Features: {string.Join(",", unknownFeatures.Select(f => f.Name))}")
        {
            this.ModuleName = moduleName;
            this.Version = version;
            // Stored as an array, which is the ModelFeature[] type the serialization constructor
            // casts to when reading it back.
            this.UnknownFeatures = unknownFeatures.ToArray();
        }

        protected UnsupportedModelFeaturesException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            this.ModuleName = (string)info.GetValue("ModuleName", typeof(string));
            this.Version = (Version)info.GetValue("Version", typeof(Version));
            this.UnknownFeatures = (ModelFeature[])info.GetValue("UnknownFeatures", typeof(ModelFeature[]));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ModuleName", ModuleName);
            info.AddValue("Version", Version);
            info.AddValue("UnknownFeatures", UnknownFeatures);
        }
    }
}
