/*
 * Fetches feature toggles from a remote HTTP service. It builds a JSON POST body from a user key,
 * a context map, a project and an environment, then sends it to a fixed endpoint. For a successful
 * response, each top-level JSON property becomes a typed toggle, and the toggles are collected
 * into a FeatureToggleSet. A lazily created shared instance owns its own HttpClient, while the
 * public constructor takes one from the caller. A non-success status disposes the response content
 * and throws HttpRequestException.
 */
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace FeatureManagement.Communication
{
    public class FeatureToggleService : IFeaturesCommunicationsProvider
    {
        /// <summary>
        /// Source label attached to every toggle built from a service response.
        /// </summary>
        internal const string SourceName = "Feature Toggle Service";
        private const string BaseAddress = "https://api.bridania.com";

        private readonly HttpClient client;
        /// <summary>
        /// Backing field for Instance, filled on first access.
        /// </summary>
        private static IFeaturesCommunicationsProvider instance;

        public static IFeaturesCommunicationsProvider Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each creating one.
                if (instance == null)
                {
                    lock (typeof(FeatureToggleService))
                    {
                        if (instance == null)
                        {
                            instance = new FeatureToggleService();
                        }
                    }
                }
                return instance;
            }
        }

        private FeatureToggleService() : this(new HttpClient())
        {
        }

        public FeatureToggleService(HttpClient client)
        {
            this.client = client ?? throw new ArgumentNullException(nameof(client));
        }

        /// <summary>
        /// A null or empty project falls back to "default", a null or empty environment to
        /// "production", and a null context is sent as an empty object. For example, ("u1", null,
        /// "", null) produces
        /// {"userKey":"u1","context":{},"project":"default","environment":"production"}.
        /// </summary>
        private static StringContent GetPostBody(string userKey, Dictionary<string, string> context, string project, string environment)
        {
            JObject body = new JObject();
            body.Add("userKey", userKey);
            body.Add("context", JObject.FromObject(context ?? new Dictionary<string, string>()));
            body.Add("project", string.IsNullOrEmpty(project) ? "default" : project);
            body.Add("environment", string.IsNullOrEmpty(environment) ? "production" : environment);

            return new StringContent(body.ToString(), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Booleans become bool toggles and integers become int toggles; any other token becomes a
        /// string toggle holding its ToString text. For example, {"a":true,"b":3,"c":1.5} yields a
        /// bool, an int and the string "1.5". A property name that FeatureToggle rejects makes the
        /// whole parse throw.
        /// </summary>
        private FeatureToggleSet ParseResponse(string response)
        {
            JObject obj = JObject.Parse(response);
            List<IFeatureToggle> toggles = new List<IFeatureToggle>();

            foreach (var item in obj)
            {
                if (item.Value.Type == JTokenType.Boolean)
                {
                    toggles.Add(new FeatureToggle<bool>(item.Key, (bool)item.Value, SourceName));
                }
                else if (item.Value.Type == JTokenType.Integer)
                {
                    toggles.Add(new FeatureToggle<int>(item.Key, (int)item.Value, SourceName));
                }
                else
                {
                    toggles.Add(new FeatureToggle<string>(item.Key, item.Value.ToString(), SourceName));
                }
            }

            return new FeatureToggleSet(toggles);
        }

        public async Task<FeatureToggleSet> GetFeaturesList(string userKey, Dictionary<string, string> context, string project, string environment)
        {
            var content = GetPostBody(userKey, context, project, environment);

            var result = await client.PostAsync($"{BaseAddress}/featuretoggle/v4/features", content);

            if (result.IsSuccessStatusCode)
            {
                var response = await result.Content.ReadAsStringAsync();
                return ParseResponse(response);
            }
            else
            {
                result.Content.Dispose();
                throw new HttpRequestException("Could not get features from feature toggle service");
            }
        }
    }
}
