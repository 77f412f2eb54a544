// Occurrence values the parser writes into the Min./Max. Occurrences properties (beside ImportedWSDL's "unbounded").
namespace ServiceStudio.Plugin.SOAP.Parser
{
    internal static class Definitions
    {
        // XML Schema's default minOccurs/maxOccurs. // chosen: the tree holds no value for this
        internal const string OccurencyOne = "1";
    }
}
