/*
 * Abstract contract that turns an element type name into type-name strings; subclasses supply
 * sequence, collection and singleton forms, each also in a separate field variant.
 */
namespace CodeGeneration {
    
    public abstract class Naming {

        public abstract string SequenceInterfaceType(string elementTypeName);
        public abstract string CollectionInterfaceType(string elementTypeName);
        public abstract string SingletonType(string elementTypeName);
        public abstract string FieldSequenceInterfaceType(string elementTypeName);
        public abstract string FieldCollectionInterfaceType(string elementTypeName);
        public abstract string FieldSingletonType(string elementTypeName);
        
    }
}
