/*
 * Provides small type helpers: one pulls a structure type out of a type or its list element, and
 * the others turn a RequestFormat into a MIME content type string, optionally with a charset.
 */
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.PluginAPI.Model;
using System;

namespace ServiceStudio.Plugin.REST.Utils
{
    internal static class TypeUtils
    {
        public static IStructureType GetSelfOrElementStructure(this IType type)
        {
            // Returns the type itself if it is a structure, else its list element when that is a
            // structure, else null; type must not be null.
            return (type as IStructureType) ?? (type.ListElementType as IStructureType);
        }

        public static string ToMIMEType(this RequestFormat self, System.Text.Encoding charset)
        {
            string mimeType;

            switch (self)
            {
                case RequestFormat.None: mimeType = string.Empty; break;
                case RequestFormat.JSON: mimeType = "application/json"; break;
                case RequestFormat.FormURLEncoded: mimeType = "application/x-www-form-urlencoded"; break;
                case RequestFormat.Binary: mimeType = "application/octet-stream"; break;
                case RequestFormat.MultipartFormat: mimeType = "multipart/form-data"; break;
                // Any unlisted format falls back to text/plain.
                default: mimeType = "text/plain"; break;
            }

            // For example, JSON with Encoding.UTF8 gives "application/json; charset=utf-8"; None
            // with a charset gives "; charset=utf-8".
            if (charset != null) mimeType = String.Format("{0}; charset={1}", mimeType, charset.WebName);

            return mimeType;
        }

        public static string ToMIMEType(this RequestFormat self)
        {
            return self.ToMIMEType(null);
        }
    }
}
