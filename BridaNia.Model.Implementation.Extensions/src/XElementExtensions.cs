/*
 * XML helpers that model objects use to save and load themselves. When writing, a null value
 * becomes empty text and a boolean becomes Yes or No. The typed readers hand a parsed value to a
 * setter callback, falling back to null or to the default when parsing fails. The child helpers
 * build and save lists of serializable objects, optionally inside a named wrapper element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation.Extensions {
    internal static class XElementExtensions {

        public static void CreateAttribute(this XElement elem, string name, object value) {
            elem.AddAttribute(name, value ?? "");
        }

        public static void CreateAttribute(this XElement elem, string name, bool value) {
            elem.AddAttribute(name, value ? "Yes" : "No");
        }

        public static void GetAttribute(this XElement elem, string name, Action<int?> setter) {
            if (int.TryParse(elem.GetAttribute(name), out var value))
                setter(value);
            else
                setter(null);
        }

        /// <summary>
        /// Only the exact text "Yes" gives true, so "No", "yes" and a missing attribute all give
        /// false.
        /// </summary>
        public static void GetAttribute(this XElement elem, string name, Action<bool> setter) {
            setter(elem.GetAttribute(name) == "Yes");
        }

        public static void GetAttribute(this XElement elem, string name, Action<Version> setter) {
            if (Version.TryParse(elem.GetAttribute(name), out var value))
                setter(value);
            else
                setter(null);
        }
        /// <summary>
        /// Unparsable text gives default(T), which for an enum is the value zero, whether or not a
        /// member has that value.
        /// </summary>
        public static void GetAttribute<T>(this XElement elem, string name, Action<T> setter) where T: struct {
            if (Enum.TryParse<T>(elem.GetAttribute(name), out var value))
                setter(value);
            else
                setter(default);
        }

        public static void CreateElement(this XElement elem, string name, byte[] value) {
            XElement child = elem.AddElement(name);
            // A null array is saved as empty text, not as an absent element.
            child.Value = value == null ? "" : Convert.ToBase64String(value);
        }

        public static void LoadChildren<T>(this XElement elem, IList<T> targetList, Func<XElement, T> constructor) where T : IXmlSerializable {
            elem.Elements().Apply(e => targetList.Add(constructor(e)));
        }

        /// <summary>
        /// A missing wrapper element leaves the list unchanged. Loaded items are appended, so the
        /// list is not cleared first.
        /// </summary>
        public static void LoadChildren<T>(this XElement elem, IList<T> targetList, string collectionTagName, Func<XElement, T> constructor) where T : IXmlSerializable {
            var collectionElement = elem.Element(collectionTagName);
            if (collectionElement == null) return;
            collectionElement.Elements().Apply(e => targetList.Add(constructor(e)));
        }

        public static void SaveChildren(this XElement elem, IEnumerable<IXmlSerializable> objects) {
            objects.Apply(o => o.Save(elem));
        }

        /// <summary>
        /// The wrapper element is added even when objects is empty, so LoadChildren finds it and
        /// loads nothing.
        /// </summary>
        public static void SaveChildren(this XElement elem, IEnumerable<IXmlSerializable> objects, string collectionTagName) {
            var collectionElement = elem.AddElement(collectionTagName);
            objects.Apply(o => o.Save(collectionElement));
        }
    }
}
