using BridaNia.RuntimeCommon;

namespace BridaNia.CompilerAPI.Model.Integration
{
    /// <summary>
    /// Represents a custom (or plugin) action input.
    /// 
    /// The base interface IPlugin is complemented with a specialization that is able to provide the source type of the input.
    /// The plugin inputs and outputs all share the same base interface since the general concept is the same: create typed symbols
    /// that can serve as tag for action data.
    /// 
    /// More importantly, the dependency with the rest of the API is that these artifacts will have to provide
    /// the necessary code to load/store their partial contribution for the whole data model of the action.
    /// Each custom artifact needs to keep track of exactly where they are located within the action model - offsets within nested structures
    /// as well as the data types of all datum. With this information the compiler is able to perform all the static data assignment sanity checks,
    /// for example avoiding assigning sets of submitted fields between different entities.
    /// </summary>
    public interface ICustomActionInput : ICustomObjectWithType, ICustomObjectWithProperties
    {
        /// <summary>
        /// Has the same IsMandatory and DumpDefaultValue members as IStructureField but does not
        /// inherit it, so no single type covers both.
        /// </summary>
        bool IsMandatory { get; }

        [STAttribute(Throws = "java.lang.Exception")]
        string DumpDefaultValue();
    }
}
