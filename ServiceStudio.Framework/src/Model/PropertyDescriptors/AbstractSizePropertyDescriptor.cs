using System.Linq;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using System.Collections.Concurrent;
using System.Globalization;

namespace ServiceStudio.Model.PropertyDescriptors {
		/// <summary>
		/// This AbstractSizePropertyDescriptor describes a generic size property whose string value holds a number and a size unit. It is the base descriptor of properties such as Width, Height, etc.
		/// This class is prepared for multiple units and a default unit is defined for the descriptor
		/// </summary>
		public abstract class AbstractSizePropertyDescriptor<ObjectType> : StringPropertyDescriptor<ObjectType>, IScreenSizePropertyDescriptor where ObjectType : AbstractObject, IObjectWithSizeProperties{
				/// <summary>
				/// The validation regex each descriptor kind keeps for its unit lists.
				/// </summary>
				protected abstract Regex Regex { get; set; }

				/// <summary>
				/// The key holds the unit lists joined with "|", so descriptors whose units are the
				/// same share one compiled regex.
				/// </summary>
				private record struct RegexCacheKey(string DefaultUnit, string AllowedIntegerUnits, string AllowedDecimalUnits);
				/// <summary>
				/// Static and concurrent, so the cache is shared by every closed generic type and
				/// can be read from several threads at once.
				/// </summary>
				private static readonly ConcurrentDictionary<RegexCacheKey, Regex> RegexCache = new ConcurrentDictionary<RegexCacheKey, Regex>();

				public AbstractSizePropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType,PropertyMetadata> metadataGetter, Func<ObjectType,string> propertyGetter, Action<ObjectType,string> propertySetter): base(info, metadataGetter, propertyGetter, propertySetter) {
				}

				/// <summary>
				/// Size properties never show editors, whatever the base class does.
				/// </summary>
				public override bool ShowEditors(IObject obj) {
					return false;
				}

				protected override string ConvertToModel(ObjectType obj, object propValue) {
					var convertedValue = base.ConvertToModel(obj, propValue);
					if(convertedValue == null) {
							return convertedValue;
					}
					// Units are stored in lower case, so "12PX" becomes "12px" and the regex and
					// the unit comparisons stay case-sensitive.
					return convertedValue.ToLower();
				}

                /// <summary>
                /// Writing the value it just read sends it back through SetValue, so a stored value
                /// is brought to its normalised form; a null value is left as it is.
                /// </summary>
                void IScreenSizePropertyDescriptor.NormalizeValue(AbstractObject obj) {
                    var val = GetValue(obj);
                    if (val != null) {
                        SetValue(obj, val);
                    }
                }

				/// <summary>
				/// Only "col" gets a space in front of it; any other unit is put back unchanged.
				/// For example "3col" becomes "3 col" and "12px" stays "12px".
				/// </summary>
				protected string SpacePropValue(string propValue, string sizeUnit) {
					if (propValue.EndsWith(sizeUnit)) {
						propValue = propValue.Replace(sizeUnit, (sizeUnit == "col" ? " " : "") + sizeUnit);
					}
					return propValue;
				}

				/// <summary>
				/// Normalizes the string value (removes whitespaces, adds a space before "col", ignores predefined values)
				/// </summary>
				protected virtual string NormalizeValue(ObjectType obj, string value) {
					// ignore empty values
					if (value != null) {
						//Force units to be downcase
						value = value.ToLower();

						// if it does not have predefined values or if it does but the value is not one of the predefined ones
						if (!HasPredefinedValues(obj) || !GetPredefinedValues(obj).Any(v => StringUtils.EqualsIgnoreCase(value, (string)v.Object))) {
							// remove whitespaces
							value = StringUtils.WithoutWhiteSpace(value);

							//Add whitespace before "col"
							if(value.Length > 0) {
								// The value has no whitespace at this point, so "12 COL" arrives
								// here as "12col" and leaves as "12 col".
								value = SpacePropValue(value, "col");
								value = SpacePropValue(value, "char");
								value = SpacePropValue(value, "px");
							}
						}
					}

					// A null value comes back as null, and a predefined value only has its case
					// lowered.
					return value;
				}

				/// <summary>
				/// We set the normalized value
				/// </summary>
				protected override CommandResult SetValue(ObjectType obj, string propValue) {
					// Every write is normalised first, so the model never holds spaced or
					// upper-case units apart from the single space before "col".
					propValue = NormalizeValue(obj, propValue);
					return base.SetValue(obj, propValue);
				}

				protected Regex GetValidationRegex(ObjectType obj) {
					// When the feature flag is off, the regex is built for each call and kept per
					// instance instead of in the shared cache.
					if (!FeaturesProvider.Values.CacheSizePropertyValidationRegexes) {
						return GetValidationRegexWithoutCache(obj);
					}

					// The lists are materialised once, because the key and the pattern each
					// enumerate them more than once.
					string[] allowedIntegerUnits = AllowedIntegerUnits(obj).ToArray();
					string[] allowedDecimalUnits = AllowedDecimalUnits.ToArray();

					var key = new RegexCacheKey(DefaultUnit, string.Join("|", allowedIntegerUnits), string.Join("|", allowedDecimalUnits));
					if (RegexCache.TryGetValue(key, out Regex? cachedRegex)) {
						return cachedRegex;
					}
					string pattern = GetValidationRegexPattern(allowedIntegerUnits, allowedDecimalUnits);
					// GetOrAdd keeps whichever regex is stored first if two threads build the same
					// key at once; the other new instance is dropped.
					return RegexCache.GetOrAdd(key, new Regex(pattern, RegexOptions.Compiled));
				}

				/// <summary>
				/// The decimal branch comes first and needs a unit. The integer branch has an
				/// optional unit. When a list contains DefaultUnit, a trailing "|" adds an empty
				/// alternative, so a bare number matches too. With "px" and "pt": "1.5pt" matches,
				/// and "15" matches through the empty alternative.
				/// </summary>
				private string GetValidationRegexPattern(IEnumerable<string> integerUnits, IEnumerable<string> decimalUnits) {
					string pattern = "";

					if (decimalUnits.Any()) {
						pattern = "(?<value>\\d+(\\.\\d+)?)\\s*(?<units>" + decimalUnits.StrCat("|") + (DefaultUnit != null && decimalUnits.Contains(DefaultUnit) ? ("|"): string.Empty) + ")";
					}

					if (integerUnits.Any()) {
						pattern += (pattern.IsEmpty() ? "" : "|") + "(?<value>\\d+)\\s*(?<units>" + integerUnits.StrCat("|") + (DefaultUnit != null && integerUnits.Contains(DefaultUnit) ? ("|"): string.Empty) + ")?";
					}

					// The anchors make the whole string a single measure; only spaces are allowed
					// around it.
					pattern = "^\\s*(" + pattern + ")\\s*$";

					return pattern;
				}

				private Regex GetValidationRegexWithoutCache(ObjectType obj) {
					string pattern = "";
					if (AllowedDecimalUnits.Any()) {
						pattern = "(?<value>\\d+(\\.\\d+)?)\\s*(?<units>" + AllowedDecimalUnits.StrCat("|") + (DefaultUnit != null && AllowedDecimalUnits.Contains(DefaultUnit) ? ("|"): string.Empty) + ")";
					}
					if (AllowedIntegerUnits(obj).Any()) {
						pattern += (pattern.IsEmpty() ? "" : "|") + "(?<value>\\d+)\\s*(?<units>" + AllowedIntegerUnits(obj).StrCat("|") + (DefaultUnit != null && AllowedIntegerUnits(obj).Contains(DefaultUnit) ? ("|"): string.Empty) + ")?";
					}
					pattern = "^\\s*(" + pattern + ")\\s*$";
					// The compiled regex is rebuilt only when the pattern text changes, since the
					// integer units can differ from one object to the next.
					if (Regex == null || Regex.ToString() != pattern) {
						Regex = new Regex(pattern, RegexOptions.Compiled);
					}
					return Regex;
				}

				protected virtual IEnumerable<string> AllowedDecimalUnits {
						get {
								yield return "px";
								yield return "pt";
						}
				}

				/// <summary>
				/// By default there are no integer units; subclasses add them, for example per
				/// object.
				/// </summary>
				protected virtual IEnumerable<string> AllowedIntegerUnits(ObjectType obj) {
						yield break;
				}

				protected string DefaultUnit {
						get {
								return "px";
						}
				}

				/// <summary>
				/// Separates the numeric part of value and its unit.
				/// Returns "true" if the format is valid.
				/// If the value is empty returns "false"
				/// </summary>
				protected bool ParseValueAndUnits(ObjectType obj, out double value, out string units) {
					// The out values stay 0 and "" on every path that returns false.
					value = 0;
					units = "";

					string propValue = GetValue(obj);
					if (propValue.IsEmpty()) {
						return false;
					}

					Match ret = GetValidationRegex(obj).Match(propValue);
					if (ret.Success) {
						var groups = ret.Groups;

						var valueText = groups["value"].Value;
						// The invariant culture keeps "1.5" from being read as fifteen under a
						// comma-decimal culture.
						if (double.TryParse(valueText, NumberStyles.Any, CultureInfo.InvariantCulture, out value)) {
							// The units group is empty when the value was written without a unit,
							// for example "15".
							units = groups["units"].Value;
							return true;
						}
					}

					return false;
				}

				public void ValidateValue(ObjectType obj, Action<VerifyMessage> addMessage) {
						if (obj.ValidateSizeProperty(this)) {
								InnerValidateValue(obj, addMessage);
						}
				}

				/// <summary>
				/// "col" is left out when the object is outside a grid. With three units this gives
				/// "a, b, or c".
				/// </summary>
				private string GetUnitString(bool includeCols, ObjectType obj) {
						var units = AllowedIntegerUnits(obj).Concat(AllowedDecimalUnits);
						var allowedUnits = (includeCols ? units : units.Where(u => !u.Equals("col"))).ToArray();

						return String.Concat(
								allowedUnits.Take(allowedUnits.Length - 1).StrCat(", "),
								allowedUnits.Length > 1 ? ", or " : "",
								allowedUnits.Last()
						);
				}

				/// <summary>
				/// First the element value is verified (if it is empty is ok, the defaults will be used) and then if it allows predefined values it checks if the value is one of them.
				/// </summary>
				protected virtual bool InnerValidateValue(ObjectType obj, Action<VerifyMessage> addMessage) {
						string propValue = GetValue(obj);

						if (propValue.IsEmpty()) {
								return true;
						}
						if (HasPredefinedValues(obj) && GetPredefinedValues(obj).Any(v => StringUtils.EqualsIgnoreCase(propValue, (string)v.Object))) {
								return true;
						}
						// Grid units are an error only for a grid child that is outside a grid;
						// other values pass this check.
						bool isInsideGrid = obj is IGridChildWidget gridChildWidget && gridChildWidget.GridLayout.IsInsideGrid();
						if (propValue == "(fill parent)") {
								return true;
						} else if (!isInsideGrid && obj is IGridChildWidget && AbstractGridLayoutHelper.IsMeasureInGridUnits(propValue)) {
								addMessage(new VerifyMessage(obj, this, VerifyMessageId.InvalidGridUnitsOutsideGrid, GetDisplayName(obj), GetUnitString(isInsideGrid, obj)));
								return false;
						}

						return true;
				}

				protected string ValueWithoutUnits(string value, ObjectType obj) {
						if (value.IsEmpty()) {
								return string.Empty;
						}

						// Every unit text is removed wherever it appears, so "12px" becomes "12".
						var allowedUnits = AllowedDecimalUnits.Concat(AllowedIntegerUnits(obj));
						foreach (var unit in allowedUnits) {
								value = value.Replace(unit, string.Empty);
						}
						return value;
				}

				#region		Size validation

				public bool ValidateMinValue(ObjectType obj, int requiredMinValue, Action<VerifyMessage> addMessage) {
						float number;

						// Fetch and check the value (the defaults will be used)
						string propValue = ValueWithoutUnits(GetValue(obj), obj).Trim();
						// NumberStyles.Integer rejects decimals, so a value such as "1.5" is
						// skipped and counts as valid.
						if (!propValue.IsEmpty() && float.TryParse(propValue, NumberStyles.Integer, Constants.IntegerFormatProvider, out number)) {
								if (number < requiredMinValue) {
										AddInvalidMinValueMsg(obj, requiredMinValue, addMessage);
										return false;
								}
						}

						return true;
				}

				public bool ValidateMaxValue(ObjectType obj, int requiredMinValue, Action<VerifyMessage> addMessage) {
						float number;

						// Fetch and check the value (the defaults will be used)
						string propValue = ValueWithoutUnits(GetValue(obj), obj).Trim();
						if (!propValue.IsEmpty() && float.TryParse(propValue, NumberStyles.Integer, Constants.IntegerFormatProvider, out number)) {
								if (number > requiredMinValue) {
										AddInvalidMaxValueMsg(obj, requiredMinValue, addMessage);
										return false;
								}
						}

						return true;
				}

				protected void AddInvalidMinValueMsg(ObjectType obj, int requiredMinValue, Action<VerifyMessage> addMessage) {
						addMessage(new VerifyMessage(obj, this, VerifyMessageId.InvalidPropertyValue_PropBigger, GetDisplayName(obj), requiredMinValue.ToString()));
				}

				protected void AddInvalidMaxValueMsg(ObjectType obj, int requiredMinValue, Action<VerifyMessage> addMessage) {
						addMessage(new VerifyMessage(obj, this, VerifyMessageId.InvalidPropertyValue_PropSmaller, GetDisplayName(obj), requiredMinValue.ToString()));
				}

				public override string GetDescriptionOverride(IObject obj, string original) {
						if (obj is IGridChildWidget gridChildWidget) {
								bool isInsideGrid = gridChildWidget.GridLayout.IsInsideGrid();
								// For grid children the description lists the units that are
								// allowed where the widget actually sits.
								return $"{GetDisplayName(obj)} of the widget (in {GetUnitString(isInsideGrid, (ObjectType)obj)}).{GetDescriptionSuffix(isInsideGrid)}";
						}
						else {
								return base.GetDescriptionOverride(obj, original);
						}
				}

				protected virtual string GetDescriptionSuffix(bool isInsideGrid) {
						return "";
				}

				public bool IsValid(ObjectType obj) {
						// Runs the same checks as validation but throws the messages away.
						return InnerValidateValue(obj, _ => { });
				}
				#endregion

				#region		Predefined values
				/// <summary>
				/// Gets the standard values for a given unit with the given default values
				/// </summary>
				protected IEnumerable<PredefinedValue> GetSizeUnitPredefinedValues(IEnumerable<int> defaultValues, string unit) {
						foreach (var defaultValue in defaultValues) {
								// Each predefined value uses the formatted size as both its value
								// and its label.
								var size = AbstractGridLayoutHelper.FormatSize(defaultValue, unit);
								yield return new PredefinedValue(size, Icon.Empty, size, true);
						}
				}
				#endregion
		}
}
