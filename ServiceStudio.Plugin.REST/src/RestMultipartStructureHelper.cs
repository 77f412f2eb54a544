/*
 * Keeps a client's multipart request-part structure in step with how the client uses it.
 * CreateOrReuseRequestPartStructure finds an existing structure of the multipart descriptor whose
 * name starts with "RequestPart". If there is none, it creates one with five attributes: Name,
 * PartText, PartBinary, Filename and ContentType. The DeleteMultipartStructureIfNotUsed overloads
 * remove that structure once no action uses the multipart request format and the client has no
 * on-before-request callback. Creation and deletion both find the structure through
 * GetMultipartStructure, so they agree on which structure counts.
 */
using System;
using System.Linq;
using BridaNia.Model.Plugins;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.REST
{
    internal class RestMultipartStructureHelper
    {
        /// <summary>
        /// Used as a name prefix, not an exact name. Lookups use StartsWith, so a structure named
        /// "RequestPart2" also matches.
        /// </summary>
        private const string requestPartName = "RequestPart";

        public static void DeleteMultipartStructureIfNotUsed(ICustomClient customClient)
        {
            // A set callback keeps the structure even when no action uses the multipart format.
            bool hasOnBeforeRequestCallback =
                RestClientDescriptor.OnBeforeRequestCallbackProperty.GetValue(customClient) != null;
            var requestPartStructure = GetMultipartStructure(customClient, requestPartName);

            if (requestPartStructure == null)
            {
                return;
            }

            // One action with MultipartFormat is enough to keep the structure. A client with no
            // actions gives false here.
            bool isMultipartFormat = customClient.Actions
                .Any(s => RestActionDescriptor.RequestFormatProperty.GetValue(s) == RequestFormat.MultipartFormat);

            if (!isMultipartFormat && !hasOnBeforeRequestCallback)
            {
                requestPartStructure.Delete();
            }
        }

        public static void DeleteMultipartStructureIfNotUsed(ICustomStructure structure)
        {
            // The direct cast requires the structure's parent to be an ICustomClient. It runs
            // before the name check.
            var owner = (ICustomClient)structure.Parent;

            // Structures whose names do not start with the prefix are left alone. A matching name
            // hands the decision to the client-level overload.
            if (!structure.Name.StartsWith(requestPartName))
            {
                return;
            }

            DeleteMultipartStructureIfNotUsed(owner);
        }

        private static void CreateMultipartStructureAttribute
        (
            ICustomStructure structure,
            string name,
            TypeKind type,
            ICustomStructure recordTypeOwner,
            string? description = null
        )
        {
            // Created under the multipart attribute descriptor, which makes the attribute
            // read-only in the editor.
            var attribute = structure.CreateStructureAttribute
                (name, CustomObjectDescriptor<RestMultipartStructureAttributeDescriptor>.Instance);
            attribute.SetType(type, recordTypeOwner);
            attribute.Description = description;
        }

        public static ICustomStructure CreateOrReuseRequestPartStructure(ICustomClient customClient)
        {
            var structure = GetMultipartStructure(customClient, requestPartName);

            // Only a missing structure is created. An existing one is returned as found, without
            // checking its attributes.
            if (structure == null)
            {
                structure = customClient.CreateStructure
                    (requestPartName, CustomObjectDescriptor<RestMultipartStructureDescriptor>.Instance);
                CreateMultipartStructureAttribute(structure, "Name", TypeKind.Text, null, "The name of the part.");
                CreateMultipartStructureAttribute
                    (structure, "PartText", TypeKind.Text, null, "The request part body in text/plain format.");
                CreateMultipartStructureAttribute(structure, "PartBinary", TypeKind.BinaryData, null,
                    "The request part body in binary format.");
                CreateMultipartStructureAttribute
                    (structure, "Filename", TypeKind.Text, null, "The name of the file in the part.");
                CreateMultipartStructureAttribute
                    (structure, "ContentType", TypeKind.Text, null, "The content-type of the part.");
            }

            return structure;
        }

        private static ICustomStructure? GetMultipartStructure(ICustomClient customClient, string name)
        {
            // Matches on both descriptor and name prefix. Returns the first match, or null when
            // there is none.
            return customClient.Structures.FirstOrDefault
            (
                str => str.GetCustomObjectDescriptor() == CustomObjectDescriptor<RestMultipartStructureDescriptor>.
                           Instance && str.Name.StartsWith(name)
            );
        }
    }
}
