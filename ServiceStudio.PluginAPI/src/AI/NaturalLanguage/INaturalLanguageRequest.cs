using BridaNia.Model;
using BridaNia.ObjectKeys;
using System.Collections.Generic;
using BridaNia.Model.Types;

namespace ServiceStudio.PluginAPI.AI.NaturalLanguage
{
    /// <summary>
    /// Interface to send to the natural language execution pipeline
    /// </summary>
    public interface INaturalLanguageRequest
    {
        /// <summary>
        /// GUID request identifier
        /// </summary>
        string Id { get; }
        
        /// <summary>
        /// Natural language sentence describing the request
        /// </summary>
        string Sentence { get; }
        
        /// <summary>
        /// List of objects mentioned in the sentence
        /// </summary>
        IEnumerable<ISentenceObject> MentionedObjects { get; }

        /// <summary>
        /// Target object of the sentence, if applicable
        /// </summary>
        IObject? TargetObject { get; }
    }
    
    /// <summary>
    /// Object mentioned in the natural language sentence
    /// </summary>
    public interface ISentenceObject
    {
        /// <summary>
        /// Type of the object mentioned in the sentence
        /// </summary>
        public SentenceObjectCategory Category { get; }
        
        /// <summary>
        /// Start index of the object mention in the sentence
        /// </summary>
        public int TextStart { get; }
        
        /// <summary>
        /// Length of the object mention in the sentence
        /// </summary>
        public int TextLength { get; }
        
        /// <summary>
        /// Key of the mentioned object
        /// </summary>
        public ObjectKey ObjectKey { get; }
        
        /// <summary>
        /// Type of the object mentioned in the sentence
        /// </summary>
        public ITypeSignature ObjectType { get; }
    }

    /// <summary>
    /// Category of the object mentioned in the sentence
    /// </summary>
    public enum SentenceObjectCategory
    {
        /// <summary>
        /// Entity type
        /// </summary>
        Entity,
        
        /// <summary>
        /// Entity attribute
        /// </summary>
        Attribute,
        
        /// <summary>
        /// Static entity record
        /// </summary>
        StaticRecord,
        
        /// <summary>
        /// Logic variable or input parameter
        /// </summary>
        Variable,
        
        /// <summary>
        /// Logic function
        /// </summary>
        Function,
        // chosen: the tree holds no value for this
        EntityAttribute
    }
}
