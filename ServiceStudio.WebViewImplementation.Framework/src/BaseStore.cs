/*
 * Resolves keys prefixed "type=<ResourceType>+" by stripping the prefix, parsing "name=value"
 * options into pairs, and passing both to the subclass, whose result is rewrapped as a
 * ReactViewControl.Resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public abstract class BaseStore
    {
        protected abstract string ResourceType { get; }

        protected string Preamble { get { return "type=" + ResourceType + "+"; }}

        protected ReactViewControl.Resource GetContentStreamFor(string resourceKey, params string[] options)
        {
            // Null keys and keys without this type's prefix return null.
            if (resourceKey?.StartsWith(Preamble) != true)
                return null;
            
            // Options split at the first '=' only, so "a=b=c" gives ("a","b=c") and "flag" gives
            // ("flag","").
            var optionsMap = options.Select(p => p.Split('=', 2)).Where(p => p.Length >= 1).Select(p => new KeyValuePair<string, string>(p[0], p.Length > 1 ? p[1] : "")).ToArray();
            
            var resource = GetContentStreamFor(resourceKey.Substring(Preamble.Length), optionsMap);

            if (resource != null)
                return new ReactViewControl.Resource(resource.Content, resource.Extension);

            return null;
        }

        protected abstract ViewResource GetContentStreamFor(string key, IEnumerable<KeyValuePair<string, string>> options);
    }
}
