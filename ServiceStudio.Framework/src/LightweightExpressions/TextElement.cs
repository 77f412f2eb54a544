/*
 * A plain-text piece of a lightweight expression that holds one string. The text is written after
 * the base data in binary undo streams, and in XML it is stored in the LWText attribute under the
 * tag name "Text". Clones copy only the string. For merging, the element becomes one atom whose
 * display text and value are both the text, so it compares as text.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.LightweightExpressions {
    public class TextElement : LightweightElement {
        string text;

        /// <summary>
        /// Leaves the text unset; LoadPropertyAttributes fills it in later.
        /// </summary>
        internal TextElement(LightweightExpression owner) : base(owner){}
        public TextElement(string value) { this.text = value.AndCheckNotEmpty(); }

        /// <summary>
        /// Reads the text after the base state, in the same order that Serialize writes it.
        /// </summary>
        public TextElement(IUndoDeserializer reader, LightweightExpression owner) : base(reader, owner) {
            ((IBinaryDeserializer)reader).Read(out text);
        }

        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            writer.Write(text);
        }

        #region Serialization

        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            this.text = loader.GetString(ExpressionProperties.LWText);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);
			saver.AddAttribute(ExpressionProperties.LWText, this.text);
		}

		public override string TagName {
            get { return "Text"; }
        }

        #endregion

        #region Undoable Control

        public override string Text { get { return this.text; } }

        #endregion

        public override LightweightElement CreateClone(System.Func<AbstractObject, AbstractObject> mapper) {
            // No BridaNia Objects involved
            return new TextElement(this.text);
        }

        internal override LCSAtom AsLCSAtom { get { return new LCSAtom(this.text, this.text); } }
	}
}
