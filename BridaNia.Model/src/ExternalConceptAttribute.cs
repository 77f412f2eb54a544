using System;

namespace BridaNia.Model {
    /// <summary>
    /// Marks a model class as a concept of the model that is declared outside the model API: the
    /// concept's name and the namespace it belongs to (e.g. "SerializableInputParameter" in
    /// "ServiceStudio.Framework.Model").
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false)]
    public sealed class ExternalConceptAttribute : Attribute {
        public ExternalConceptAttribute(string name, string conceptNamespace, bool isAbstract, bool isInterface) {
            Name = name;
            ConceptNamespace = conceptNamespace;
            IsAbstract = isAbstract;
            IsInterface = isInterface;
        }

        public string Name { get; }

        public string ConceptNamespace { get; }

        public bool IsAbstract { get; }

        public bool IsInterface { get; }
    }
}
