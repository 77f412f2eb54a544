/*
 * Sort keys for groups of element kinds, running from BasicTypes at 1 to CustomActions at 26 in
 * steps of 1. Because they are floats, a new group can go between two existing ones without
 * renumbering.
 */
namespace ServiceStudio.Presenter
{
    /// <summary>
    /// ordering groups of element kinds
    /// </summary>
    public static class KindsGroups
    {
        public const float BasicTypes = 1f;
        /// <summary>
        /// A group inserted here could use 1.5, leaving MergeUnitsOnlyShownInDiffTree and every
        /// later value unchanged.
        /// </summary>
        public const float MergeUnitsOnlyShownInDiffTree = 2f;
        public const float Flows = 3f;
        public const float TestFlows = 4f;
        public const float Variables = 5f;
        public const float NRNodes = 6f;
        public const float Nodes = 7f;
        public const float QueryItems = 8f;
        public const float Timer = 9f;
        public const float Roles = 10f;
        public const float ProcessActions = 11f;
        public const float ProcessCallbacks = 12f;
        public const float ActivityActions = 13f;
        public const float ActivityCallbacks = 14f;
        public const float ScreenActions = 15f;
        public const float Widgets = 16f;
        public const float EntityDiagram = 17f;
        public const float Records = 18f;
        public const float ElementActionSignatures = 19f;
        public const float Exceptions = 20f;
        public const float Arguments = 21f;
        public const float Links = 22f;
        public const float InternalObjects = 23f;
        public const float Content = 24f;
        public const float ObjectsWithChildElementsOfOtherFolders = 25f;
        public const float CustomActions = 26f;
    }
}
