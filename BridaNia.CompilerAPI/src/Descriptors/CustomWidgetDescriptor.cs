/*
 * Describes a plugin widget for the compiler: an abstract template, optional runtime properties
 * and events, JavaScript resource locations and a lazily loaded stylesheet. Resource names come
 * from the concrete descriptor's runtime type name, so every subclass gets its own "Widgets"
 * folder and its own "<TypeName>.css" embedded resource. HasRuntimeImplementation joins
 * HasCustomImplementation over RuntimeProperties with a subclass hook. Subclasses override the
 * virtual members to supply template bindings, a JS init function and runtime data, which default
 * to null, an empty string and an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridaNia.CompilerAPI.Model.UI;
using BridaNia.RuntimeCommon;

namespace BridaNia.CompilerAPI.Descriptors
{
    public abstract class CustomWidgetDescriptor : CustomObjectDescriptor<ICustomWidget>
    {
        /// <summary>
        /// Cache for Css; it stays null until the first read.
        /// </summary>
        private string css;

        public abstract string Template { get; }

        public virtual IEnumerable<RuntimeProperty> RuntimeProperties
        {
            get { yield break; }
        }

        public string ResourcesPath
        {
            // For a descriptor class named MapWidget this gives "Widgets", then
            // FileSystemUtils.PathSeparator, then "MapWidget".
            get { return "Widgets" + FileSystemUtils.PathSeparator + GetType().Name; }
        }

        public IEnumerable<string> JsResourceFileLocations
        {
            get
            {
                // Example: file "map.js" is combined with ResourcesPath, any backslashes become
                // "/" as in "Widgets/MapWidget/map.js", and the result is escaped as a string
                // literal.
                return JsResourceFileNames.Select(jsFile => StringUtils.EscapeStringLiteral(Path.Combine(ResourcesPath, jsFile).Replace("\\", "/")));
            }
        }

        public virtual IEnumerable<string> JsResourceFileNames
        {
            get { return Enumerable.Empty<string>(); }
        }

        [STAttribute(Throws = "Exception")]
        public virtual object ResolveTemplateBinding(ICustomWidget widget, string path)
        {
            return null;
        }

        [STAttribute(Throws = "Exception")]
        public virtual string GetJsInitFunction(ICustomWidget widget)
        {
            return "";
        }

        [STAttribute(Throws = "Exception")]
        public string Css
        {
            get
            {
                if (css == null)
                {
                    // OwnerPlugin must be set before the first read. A missing resource is cached
                    // as an empty string, so the load is not repeated on later reads.
                    css = OwnerPlugin.LoadEmbeddedTextResource(GetType().Name + ".css") ?? string.Empty;
                }
                return css;
            }
        }

        public virtual IEnumerable<Event> Events
        {
            get { yield break; }
        }

        public bool HasRuntimeImplementation
        {
            // True when any read-only runtime property has no DependsOnProperty, or when a
            // subclass reports one through InnerHasRuntimeImplementation.
            get { return RuntimeProperties.Any(HasCustomImplementation) || InnerHasRuntimeImplementation; }
        }

        protected virtual bool InnerHasRuntimeImplementation
        {
            get { return false; }
        }

        public virtual string RuntimeClassName
        {
            get { return GetType().FullName; }
        }

        public bool HasCustomImplementation(RuntimeProperty runtimeProperty)
        {
            // A property counts as custom only when it is read-only and has no model property to
            // derive its value from.
            return runtimeProperty.IsReadOnly && runtimeProperty.DependsOnProperty == null;
        }

        [STAttribute(Throws = "Exception")]
        public virtual Dictionary<string, string> RuntimeData(ICustomWidget widget)
        {
            // Each call returns a new empty dictionary.
            return new Dictionary<string, string>();
        }
    }
}
