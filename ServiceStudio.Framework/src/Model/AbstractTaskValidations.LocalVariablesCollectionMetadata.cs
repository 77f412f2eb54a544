// A declaration cut from AbstractTaskValidations.cs: LocalVariablesCollectionMetadata built with another generator's API (a
// LocalVariablesCollectionDescriptor and accessor delegates handed to a CollectionMetadata constructor that does not exist,
// ModelPropertyDescriptors.PropertyOptions, declared nowhere). The built class declares the field and its static constructor
// (ScriptFlows.AbstractTaskValidations.cs) creates it with the built constructor. Left out of the build.
namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public abstract partial class AbstractTaskValidations
        {
            /// <summary>
            /// Describes the LocalVariables collection to the model. The delegates handed to the
            /// constructor read the collection, replace it, test an item, add a child, and remove a
            /// child at an index. The option flags are combined with bitwise OR.
            /// </summary>
            public static readonly CollectionMetadata LocalVariablesCollectionMetadata = new CollectionMetadata(LocalVariablesCollectionDescriptor,
                                                                                                          delegate (AbstractTaskValidations owner, out ISSSequence<Variables.LocalVariable> seq, out bool isDefault, ref bool __invalid) {
                                                                                                              // The getter always reports the sequence as not
                                                                                                              // default. It returns the backing field as it
                                                                                                              // stands, which may be null, and leaves the invalid
                                                                                                              // flag untouched.
                                                                                                              isDefault = false;
                                                                                                              seq = owner._localVariables;
                                                                                                          },
                                                                                                          delegate (AbstractTaskValidations owner, ISSSequence<Variables.LocalVariable> val) {
                                                                                                              // The setter swaps the whole backing sequence; it
                                                                                                              // does not merge into the old one.
                                                                                                              owner._localVariables = val;
                                                                                                          },
                                                                                                          delegate (Variables.LocalVariable x)
                                                                                                          {
                                                                                                              // This per-item test returns each variable's
                                                                                                              // FromSystemStructure flag.
                                                                                                              return x.FromSystemStructure;
                                                                                                          },
                                                                                                          delegate (AbstractObject owner, AbstractObject child)
                                                                                                          {
                                                                                                              // The owner must be an AbstractTaskValidations; any
                                                                                                              // other type throws InvalidCastException here.
                                                                                                              AbstractTaskValidations obj = (AbstractTaskValidations)owner;
                                                                                                              // The collection is created on first use, bound to
                                                                                                              // this owner and metadata, so adding the first child
                                                                                                              // never reaches a null collection.
                                                                                                              obj.LocalVariables = Collections.Initialize(obj.LocalVariables, obj, LocalVariablesCollectionMetadata);
                                                                                                              // The child is cast to LocalVariable and appended at
                                                                                                              // the end. The boolean that Add returns is handed to
                                                                                                              // AndCheckResult.
                                                                                                              DebugExtensions.AndCheckResult(obj.LocalVariables.Add((Variables.LocalVariable)child));
                                                                                                          },
                                                                                                          delegate (AbstractObject owner, int indexInParent)
                                                                                                          {
                                                                                                              ((AbstractTaskValidations)owner).LocalVariables.RemoveAt(indexInParent);
                                                                                                          }, ModelPropertyDescriptors.PropertyOptions.OptimizePropertyDescriptorAdd | ModelPropertyDescriptors.PropertyOptions.OptimizePropertyDescriptorRemove);
        }
    }
}
