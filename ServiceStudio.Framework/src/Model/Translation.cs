/*
 * Represents one culture's value of a text resource, linked to its parent TextResource. In XML the
 * culture name is the element tag and the value is the element content; the binary undo form
 * writes the culture name and then the value. Writes and deletes made through ITranslation go
 * through the parent's owner instead of setting fields directly, and deletion is done by writing
 * an empty string.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System.Globalization;

namespace ServiceStudio.Model {
    public class Translation : IXmlSerializable, ITranslation {
        #region Public properties

        public CultureInfo Culture => culture;

        public string Value { 
            get { return value; } 
            internal set { this.value = value; } 
        }

        #endregion Public properties

        #region Public methods

        internal Translation(TextResource parent) {
            this.parent = parent;
        }

        public Translation(TextResource parent, CultureInfo culture, string value) {
            this.culture = culture;
            this.value = value;
            this.parent = parent;
        }

        internal Translation(TextResource parent, IUndoDeserializer reader) {
            this.parent = parent;
            ExtraDeserialize(reader);
        }

        #endregion Public methods

        #region XmlReader and XmlWriter

        /// <summary>
        /// The copy keeps the same parent as this translation.
        /// </summary>
        internal Translation Clone() => new Translation(parent, Culture, Value);

        public void LoadPropertyAttributes(IObjectAttributeReader loader) { }
        public void LoadPropertyElements(IObjectAttributeReader loader) { }
        public void LoadChildren(IXmlDeserializer loader) {
            // The culture comes from the element tag, so a tag "pt-PT" gives the pt-PT culture;
            // GetCultureInfo throws CultureNotFoundException for an unknown name.
            culture = CultureInfo.GetCultureInfo(loader.CurrentElementTagName);
            value = loader.GetElementValue();
        }
        public void SavePropertyAttributes(IXmlSerializer saver) { }
        public void SavePropertyElements(IXmlSerializer saver) { }

        public void SaveChildren(IXmlSerializer saver) {
            saver.AddValue(value);
        }

        public string TagName => Culture.Name;

        #endregion

        #region Undo serialization
        public void Serialize(IBinarySerializer writer) {
            writer.Write(culture.Name);
            writer.Write(value);
        }
        /// <summary>
        /// Reads in the order Serialize writes: the culture name first, then the value.
        /// </summary>
        private void ExtraDeserialize(IUndoDeserializer reader) {
            string cultureName;
            reader.Read(out cultureName);
            this.culture = CultureInfo.GetCultureInfo(cultureName);
            reader.Read(out value);
        }

        #endregion Undo Serialization

        #region ITranslation implementation

        BridaNia.Model.Enumerations.Culture ITranslation.Culture => this.Culture.ToCulture();

        string ITranslation.Value {
            get => Value;
            // The setter does not assign the field; it sends the new value to the owner, keyed by
            // culture and resource name.
            set => parent.Owner.CreateOrUpdateTranslation(this.Culture, parent.Name, value);
        }

        ITextResource ITranslation.Parent => this.parent;

    void ITranslation.Delete() => parent.Owner.CreateOrUpdateTranslation(this.Culture, parent.Name, "");

#endregion

        TextResource parent;
        CultureInfo culture;
        string value;
    }
}
