/*
 * Plain data classes that Newtonsoft.Json fills from the hub configuration response, with each
 * JsonProperty naming the JSON key for its property. The response holds a success flag and one
 * HubContent, which holds groups; each group holds links, and each link may hold sub-links.
 * MiniHubProvider reads these to build view objects and writes resolved URLs back into Link.URL
 * and SubLink.URL. Any key absent from the JSON leaves its field at the type default, so lists may
 * be null, which the provider checks for groups, links and sub-links.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// When IsSuccess is false, the provider skips HubContent entirely, whatever it holds.
    /// </summary>
    public class MiniHubServiceResponse
    {
        private HubContent hubContent;

        private bool isSuccess;

        [JsonProperty("HubContent")]
        public HubContent HubContent
        {
            get
            {
                return hubContent;
            }
            set
            {
                hubContent = value;
            }
        }

        [JsonProperty("IsSuccess")]
        public bool IsSuccess
        {
            get
            {
                return isSuccess;
            }
            set
            {
                isSuccess = value;
            }
        }
    }
    public class HubContent
    {
        /// <summary>
        /// Null when the JSON has no HubGroup key; the provider then leaves hubGroups unset.
        /// </summary>
        private List<HubGroup> hubGroup;

        private string token;

        /// <summary>
        /// Not nullable, so a missing UpdatedOn leaves DateTime.MinValue.
        /// </summary>
        private DateTime updatedOn;

        [JsonProperty("HubGroup")]
        public List<HubGroup> HubGroup
        {
            get
            {
                return hubGroup;
            }
            set
            {
                hubGroup = value;
            }
        }

        [JsonProperty("Token")]
        public string Token
        {
            get
            {
                return token;
            }
            set
            {
                token = value;
            }
        }

        [JsonProperty("UpdatedOn")]
        public DateTime UpdatedOn
        {
            get
            {
                return updatedOn;
            }
            set
            {
                updatedOn = value;
            }
        }
    }
    public class HubGroup
    {
        private string groupName;

        /// <summary>
        /// Column and Order are copied to the view as they are; nothing here checks their range or
        /// sorts by them.
        /// </summary>
        private int column;

        private int order;

        /// <summary>
        /// A null list makes the provider omit the whole group from the view.
        /// </summary>
        private List<Link> links;

        [JsonProperty("GroupName")]
        public string GroupName
        {
            get
            {
                return groupName;
            }
            set
            {
                groupName = value;
            }
        }

        [JsonProperty("Column")]
        public int Column
        {
            get
            {
                return column;
            }
            set
            {
                column = value;
            }
        }

        [JsonProperty("Order")]
        public int Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
            }
        }

        [JsonProperty("Links")]
        public List<Link> Links
        {
            get
            {
                return links;
            }
            set
            {
                links = value;
            }
        }
    }
    /// <summary>
    /// One hub entry. URL may be absolute or a path starting with a slash, and for lifetime links
    /// such a path is prefixed with the server authority.
    /// </summary>
    public class Link
    {
        private string title;

        private string description;

        private string url;

        private int order;

        private List<SubLink> subLinks;

        /// <summary>
        /// When this is true and no authority is known, the provider drops this link; the flag also
        /// governs prefixing of the link's sub-links.
        /// </summary>
        private bool isLifetime;

        private bool isNew;

        [JsonProperty("Title")]
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        [JsonProperty("Description")]
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        [JsonProperty("URL")]
        public string URL
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }

        [JsonProperty("Order")]
        public int Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
            }
        }

        /// <summary>
        /// The JSON key is Sublinks, with a lower-case l, while the property is SubLinks.
        /// </summary>
        [JsonProperty("Sublinks")]
        public List<SubLink> SubLinks
        {
            get
            {
                return subLinks;
            }
            set
            {
                subLinks = value;
            }
        }

        [JsonProperty("IsLifetime")]
        public bool IsLifetime
        {
            get
            {
                return isLifetime;
            }
            set
            {
                isLifetime = value;
            }
        }

        [JsonProperty("IsNew")]
        public bool IsNew
        {
            get
            {
                return isNew;
            }
            set
            {
                isNew = value;
            }
        }
    }
    /// <summary>
    /// A child entry shown under a Link; it has no lifetime flag of its own and uses its parent's.
    /// </summary>
    public class SubLink
    {
        private string title;

        private string url;

        [JsonProperty("Title")]
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        [JsonProperty("URL")]
        public string URL
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }
    }
}
