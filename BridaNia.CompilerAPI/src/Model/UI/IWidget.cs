using BridaNia.CompilerAPI.Model;
using BridaNia.RuntimeCommon;

namespace BridaNia.CompilerAPI.Model.UI
{
    /// <summary>
    /// All supported plugin widgets will represented by "descendants" of this interface at generation time
    /// </summary>
    public interface IWidget
    {
        /// <summary>
        /// Direct access to the parent widget allowing lateral communication between plugins, if needed.
        /// </summary>
        IWidget ParentWidget { get; }

        /// <summary>
        /// An object name kept apart from RuntimeIdExpression, which gives the id as an expression.
        /// </summary>
        string GetWidgetObjectName();

        /// <summary>
        /// All widgets have support for classic "id" properties.
        /// </summary>
        [STAttribute(Throws = "Exception")]
        string RuntimeIdExpression { get; }
    }
}
