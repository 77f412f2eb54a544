namespace ServiceStudio.Plugin.TraditionalToReactive
{
    /// <summary>
    /// Names that the conversion pipeline looks up in the converted module: the BridaNiaReactiveMigration client action
    /// that resets a list's start index, and the traditional IsLoadingScreen flag that converted screens drop when unused.
    /// </summary>
    internal static class PipeConstants
    {
        // The names under which ESpaceConverter seeds the client action and under which ServiceStudio.Framework declares the built-in function.
        internal const string List_Navigation_ResetStartIndex = "List_Navigation_ResetStartIndex";
        internal const string IsLoadingScreen = "IsLoadingScreen";
    }
}
