/*
 * Bindable row of a translation table, pairing a model object's text with its translation and
 * translation behavior. Behavior and Translation notify bound views when they change; Text has an
 * internal setter, and everything else is fixed at construction. Equals treats rows as the same
 * entry by identifier, object key and property, while the nested comparer also requires equal
 * text, translation, location and behavior.
 */
namespace ServiceStudio.View;

using System.Collections.Generic;
using System.Linq.Expressions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

public sealed class TranslationEntry : BindableObject {
	TranslationBehavior behavior;
	string translation;

	public bool IsMultiline {
		// With no property descriptor, the entry is treated as multiline.
		get { return Property == null || Property.PropertyType.IsMultilineText(); }
	}
	public TranslationBehavior Behavior {
		get { return behavior; }
		set {
			if (behavior != value) {
				behavior = value;
				Notify(this, (TranslationEntry o) => o.Behavior);
			}
		}
	}

	public string BehaviorDisplayName {
		get { return behavior.DisplayName(); }
	}

	public string Translation {
		get { return translation; }
		set {
			if (translation != value) {
				translation = value;
				Notify(this, (TranslationEntry o) => o.Translation);
			}
		}
	}

	public string Text { get; internal set; }
	public string Location { get; }
	public string Identifier { get; }
	public AbstractObject Object { get; }
	public PropertyDescriptor Property { get; }

	public TranslationEntry(TranslationBehavior behavior, string text, string location, string identifier, string translation, AbstractObject @object, PropertyDescriptor property) {
		this.behavior = behavior;
		this.Text = text ?? string.Empty;
		this.Location = location;
		this.Identifier = identifier;
		// Assigned through the setter rather than the field, so a non-null translation raises a
		// change notification during construction.
		this.Translation = translation;
		this.Object = @object;
		this.Property = property;
	}

	public override bool Equals(object obj) {
		TranslationEntry other = obj as TranslationEntry;
		return other != null && other.Identifier == this.Identifier && other.Object.Key.Equals(this.Object.Key) && other.Property == this.Property;
	}

	public override int GetHashCode() {
		return Identifier.GetHashCode() ^ Object.GetHashCode() ^ Property.SafeGetHashCode();
	}

	public override string ToString() {
		return this.Identifier + " - " + this.Text;
	}

	public string TextWithoutNewlines {
		// The null guard matters because the internal setter can store null, although the
		// constructor never does.
		get { return (Text ?? string.Empty).RemoveNewLines(); }
	}

	public string TranslationWithoutNewlines {
		get { return (Translation ?? string.Empty).RemoveNewLines(); }
	}

	public class TranslationDeepEqualsEntryComparer : IEqualityComparer<TranslationEntry> {
		public bool Equals(TranslationEntry x, TranslationEntry y) {
			if (y == null || x == null) {
				return false;
			}
			// Translation is compared with static string.Equals, which accepts null on either
			// side.
			return x.Identifier.Equals(y.Identifier) && x.Object.Key.Equals(y.Object.Key) && x.Property == y.Property && x.Text.Equals(y.Text) && string.Equals(x.Translation, y.Translation) && x.Location.Equals(y.Location) && x.Behavior == y.Behavior;
		}
		public int GetHashCode(TranslationEntry entry) {
			// XOR of the hashes of the fields compared in Equals, with the object itself hashed
			// where Equals compares its key.
			return entry.Identifier.SafeGetHashCode() ^ entry.Object.SafeGetHashCode() ^ entry.Property.SafeGetHashCode() ^ entry.Text.SafeGetHashCode() ^ entry.Translation.SafeGetHashCode() ^ entry.Location.SafeGetHashCode() ^ entry.Behavior.GetHashCode();
		}
	}
}
