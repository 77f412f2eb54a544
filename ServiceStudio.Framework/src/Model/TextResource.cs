/*
 * Models a named text resource with its translation behavior and per-culture translations, plus
 * its XML and binary undo serialization. TextResource keeps its owning TextResources and a
 * translation list created on first use; CreateOrUpdateTranslation adds, changes or removes an
 * entry and reports whether anything changed. TextResourceComparer treats resources as equal by
 * name alone. TextResourcesHandler is a static registry of supported import/export handlers,
 * guarded by a lock and looked up by file extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using System.Linq;
using System.Globalization;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model {
    public partial class TextResource : IXmlSerializable, ITextResource {
        public string Name {
            get { return name; }
            internal set { name = value; }
        }

        internal TextResources Owner {
            get { return owner; }
        }

        public TranslationBehavior TranslationBehavior {
            get { return translationBehavior; }
            set { translationBehavior = value; }
        }

        /// <summary>
        /// The backing list stays null until a translation is added; this returns an empty sequence
        /// in that case, so readers never check for null.
        /// </summary>
        public IEnumerable<Translation> Translations => translations ?? Enumerable.Empty<Translation>();

        /// <summary>
        /// Empty means no translations and a behavior equal to the given owner object's default for
        /// this name; a non-default behavior alone keeps the resource non-empty.
        /// </summary>
        public bool IsEmpty(AbstractObject owner)=>Translations.IsEmpty() && TranslationBehavior == owner.GetDefaultTranslationBehavior(Name);

        private readonly TextResources owner;

        /// <summary>
        /// Leaves the name null and the behavior at the enum's default value.
        /// </summary>
        internal TextResource(TextResources owner) {
            this.owner = owner;
        }

        public TextResource(TextResources owner, string name) {
            this.name = name;
            this.owner = owner;
        }

        /// <summary>
        /// Fields are read in the same order Serialize writes them.
        /// </summary>
        internal TextResource(TextResources owner, IUndoDeserializer reader) {
            this.owner = owner;
            ExtraDeserialize(reader);
        }

        /// <summary>
        /// Copies the name, the behavior and each translation, using Translation.Clone, into a new
        /// resource with the same owner.
        /// </summary>
        internal TextResource Clone() {
            TextResource newTextResource = new TextResource(owner, name);
            newTextResource.TranslationBehavior = TranslationBehavior;
            Translations.Apply(t => newTextResource.AddTranslation(t.Clone()));
            return newTextResource;
        }

        /// <summary>
        /// Returns true only when the list changed. For example, with no "fr" entry and an empty
        /// value it returns false; with "fr" = "Oui" and an empty value it removes the entry and
        /// returns true; with "fr" = "Oui" and "Oui" again it returns false.
        /// </summary>
        internal bool CreateOrUpdateTranslation(CultureInfo culture, string value) {
            Translation existingTrans = Translations.FirstOrDefault(t => t.Culture.Equals(culture));
            if (existingTrans == null) {
                if (value.IsEmpty()) {
                    return false;
                }
                AddTranslation(new Translation(this, culture, value));
                return true;
            }
            if (value.IsEmpty()) {
                // The list is non-null here because an existing translation was found in it.
                translations.Remove(existingTrans);
                return true;
            }
            if (existingTrans.Value != value) {
                existingTrans.Value = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A missing culture yields String.Empty, so callers cannot tell a missing translation from
        /// an empty one.
        /// </summary>
        public string GetTranslation(CultureInfo culture) {
            Translation trans = Translations.FirstOrDefault(t => t.Culture.Equals(culture));
            if (trans != null) {
                return trans.Value;
            }
            return String.Empty;
        }

        void AddTranslation(Translation translation) {
            if (translations == null) {
                translations = new List<Translation>();
            }
            translations.Add(translation);
        }

        public void LoadPropertyAttributes(IObjectAttributeReader loader) {
            name = loader.GetString(FrameworkConstants.Properties.Name);
            translationBehavior = loader.GetEnum<TranslationBehavior>(FrameworkConstants.Properties.TranslationBehavior); 

        }
        public void LoadPropertyElements(IObjectAttributeReader loader) { }

        /// <summary>
        /// Each child element becomes a Translation attached to this resource; that Translation
        /// then reads its own culture and value from the element.
        /// </summary>
        public void LoadChildren(IXmlDeserializer loader) {
            loader.LoadChildren(null, () => {
                Translation child = new Translation(this);
                if (translations == null) {
                    translations = new List<Translation>();
                }
                translations.Add(child);
                return child;
            });
        }

        public void SavePropertyAttributes(IXmlSerializer saver) {
            saver.AddAttribute(FrameworkConstants.Properties.Name, name);
            saver.AddAttribute(FrameworkConstants.Properties.TranslationBehavior, translationBehavior);
        }

        public void SavePropertyElements(IXmlSerializer saver) { }

        /// <summary>
        /// Ordering by culture name makes the saved output independent of insertion order.
        /// </summary>
        public void SaveChildren(IXmlSerializer saver) {
            saver.SaveChildren(null, Translations.OrderBy(trans => trans.Culture.Name));
        }

        /// <summary>
        /// Writes the name, the behavior, the count, and then the translations ordered by culture
        /// name; ExtraDeserialize must read them in this exact order.
        /// </summary>
        public void Serialize(IBinarySerializer writer) {
            writer.Write(name);
            writer.Write(translationBehavior);
            writer.Write(Translations.Count());
            Translations.OrderBy(t => t.Culture.Name).Apply(t => t.Serialize(writer));
        }
        private void ExtraDeserialize(IUndoDeserializer reader) {
            reader.Read(out name);
            reader.Read(out translationBehavior);
            int count;
            reader.Read(out count);
            // Post-decrement reads exactly count translations; a count of zero reads none.
            while (count-- > 0) {
                AddTranslation(new Translation(this, reader));
            }
        }

        public string TagName { get { return "TextResource"; } }

        #region ITextResource implementation

        string ITextResource.Id => Name;

        /// <summary>
        /// Converts between the two enums by their underlying numeric value.
        /// </summary>
        BridaNia.Model.Enumerations.TranslationBehavior ITextResource.TranslationBehavior => (BridaNia.Model.Enumerations.TranslationBehavior)this.TranslationBehavior;

        IEnumerable<ITranslation> ITextResource.Translations => Translations;

        void ITextResource.Delete() => owner.RemoveTextResource(this);

        #endregion
        string name;
        TranslationBehavior translationBehavior;
        List<Translation> translations;
    }

    /// <summary>
    /// Equality uses the name alone. GetHashCode returns 0 for a null resource, but Equals
    /// dereferences both x and its Name, so x and x.Name must be non-null.
    /// </summary>
    public class TextResourceComparer : IEqualityComparer<TextResource> {
        bool IEqualityComparer<TextResource>.Equals(TextResource x, TextResource y) {
            return x.Name.Equals(y.Name);
        }

        int IEqualityComparer<TextResource>.GetHashCode(TextResource obj) {
            if (obj == null) {
                return 0;
            }
            return obj.Name.GetHashCode();
        }
    }

    public static class TextResourcesHandler {
        static HashSet<ITextResourcesHandler> handlers = new HashSet<ITextResourcesHandler>();
        static HashSet<string> handledExtensions = new HashSet<string>();

        /// <summary>
        /// Unsupported handlers are ignored without error. The add results are checked: the handler
        /// is expected to be new, and the AddRange result is compared with the extension count,
        /// expecting every extension to be new too.
        /// </summary>
        internal static void Register(ITextResourcesHandler handler) {
            if (!handler.IsSupported) {
                return;
            }

            handler.MustBe<AutoRegistryType>();
            lock (typeof(TextResourcesHandler)) {
                handlers.Add(handler).AndCheckResult();
                (handledExtensions.AddRange(handler.HandledExtensions)).AndCheckEqualTo(handler.HandledExtensions.Count());
            }
        }

        /// <summary>
        /// Returns a snapshot array, so callers can enumerate it without holding the lock while
        /// other threads register handlers.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<ITextResourcesHandler> AllHandlers {
            get {
                lock (typeof(TextResourcesHandler)) {
                    return handlers.ToArray();
                }
            }
        }

        public static System.Collections.Generic.IEnumerable<string> AllHandledExtensions {
            get {
                lock (typeof(TextResourcesHandler)) {
                    return handledExtensions.ToArray();
                }
            }
        }
        /// <summary>
        /// Drops the leading dot and compares case-insensitively, so "texts.XLSX" matches a handler
        /// listing "xlsx". A name without an extension, such as "texts", returns null, as does an
        /// extension that no handler lists.
        /// </summary>
        public static ITextResourcesHandler GetHandler(string filename) {
            string extension = Path.GetExtension(filename);
            if (string.IsNullOrEmpty(extension)) {
                return null;
            }
            extension = extension.Substring(1);
            lock (typeof(TextResourcesHandler)) {
                return handlers.FirstOrDefault(h => h.HandledExtensions.Any(ext => ext.EqualsIgnoreCase(extension)));
            }
        }
    }
}
