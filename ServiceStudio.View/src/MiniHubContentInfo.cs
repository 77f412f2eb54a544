/*
 * Models hub content as a nested tree. A status wrapper holds the content and a success flag. The
 * content holds groups, and each group holds links placed by a column and an order number. Each
 * link may hold sub-links. Placement comes from these numbers, not from array position.
 */
namespace ServiceStudio.View
{
    public struct MiniHubStatusAndContent {
        public HubContent hubContent { get; set; }
        /// <summary>
        /// As a struct, hubContent is never null; when it is unset, its hubGroups array is null.
        /// </summary>
        public bool isSuccess { get; set; }
    }

    public struct HubContent {
        public HubGroup[] hubGroups {get; set; }
    }

    public struct HubGroup {
        public string groupName { get; set; }
        public double column { get; set; }
        public double order { get; set; }
        public Link[] links { get; set; }
    }

    public struct Link {
        public string title { get; set; }
        public string description { get; set; }
        public string url { get; set; }
        public double order { get; set; }
        public SubLink[] subLinks { get; set; }
        public bool isNew { get; set; }
    }

    public struct SubLink {
        public string title { get; set; }
        public string url { get; set; }
    }
}
