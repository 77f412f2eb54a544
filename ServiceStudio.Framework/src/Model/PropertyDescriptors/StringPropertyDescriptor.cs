/*
 * Describes a plain string property. Null or empty text counts as empty, null is always
 * convertible, and very long read-only values get their own display handling. A max-length check
 * reports an overlong value, and the default translation behavior is fixed at construction.
 */
using System;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using System.Xml.Linq;

namespace ServiceStudio.Model.PropertyDescriptors;
public partial class StringPropertyDescriptor<ObjectType> : PropertyDescriptor<ObjectType, String>, ITranslatablePropertyDescriptor where ObjectType : IObject {
	private readonly TranslationBehavior defaultTranslationBehavior;

	public StringPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, string> propertyGetter, Action<ObjectType, string> propertySetter, bool translateByDefault = false)
		: base(info, metadataGetter, propertyGetter, propertySetter) {
		// Without translateByDefault, the property is not translated by default.
		defaultTranslationBehavior = translateByDefault ? TranslationBehavior.Translate : TranslationBehavior.DontTranslate;
	}

	protected override bool CanConvertToModel(ObjectType obj, object propValue) {
		return propValue == null || base.CanConvertToModel(obj, propValue);
	}

	protected override bool IsEmpty(ObjectType obj, string value) {
		return StringUtils.IsEmpty(value);
	}

	protected override string InnerGetStringRepresentation(ObjectType obj, string propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo) {
		string value;
		// Only read-only values over 10000 characters are reworked; all others go straight to the
		// base representation.
		if (IsReadOnly(obj) && propValue != null && propValue.Length > 10000) {
			if (PropertyType == PropertyType.XML) {
				try {
					// XML is reformatted by parsing; text that fails to parse falls back to the
					// base representation.
					value = XDocument.Parse(propValue).ToString(SaveOptions.None);
				} catch {
					return base.InnerGetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
				}
				return value;
			} else {
				int firstNewLineIndex = propValue.IndexOf("\n");
				// Other text is cut to its first 10000 characters when it has no newline within
				// them; for example, 20000 characters with the first newline at position 50 are
				// left to the base representation.
				if (firstNewLineIndex == -1 || firstNewLineIndex > 10000) {
					return propValue.Left(10000);
				}
			}
		}

		return base.InnerGetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
	}

	public void ValidateMaxLength(ObjectType obj, int maxLength, Action<VerifyMessage> addMessage) {
		string propValue = GetValue(obj);
		// An empty value never produces a message, whatever maxLength is.
		if (!StringUtils.IsEmpty(propValue) && propValue.Length > maxLength) {
			addMessage(new VerifyMessage(obj, this, VerifyMessageId.InvalidPropertyValue_PropNoMore, GetDisplayName(obj), maxLength.ToString()));
		}
	}

    public TranslationBehavior DefaultTranslationBehavior {
        get { return defaultTranslationBehavior; }
    }
}
