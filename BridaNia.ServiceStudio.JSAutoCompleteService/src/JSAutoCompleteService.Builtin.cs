/*
 * Builds and caches autocomplete entries for two groups of JavaScript-callable names: the dotted
 * BuiltinFunctions helpers, and public API members grouped by prefix such as Navigation or Logger.
 * Each group is split into a functions array and an enums array, held in static fields that start
 * as null. Each public Get method fills its field on first use by calling the matching Initialize
 * method, then returns the cached array on every later call. All entries come from
 * CreateCompletionItem, and every entry built here carries the meta text "API". Because the caches
 * are static, every instance of the class reads and fills the same four arrays.
 */
namespace BridaNia.ServiceStudio.JSAutoCompleteService {
    public class JSAutoCompleteService {
        /// <summary>
        /// Static cache of built-in function entries, shared by all instances; it stays null until
        /// GetBuiltinFunctionAutocompleteEntries_Functions first runs its initializer.
        /// </summary>
        private static CompletionItem[] BuiltinFunctionAutocompleteEntries_Functions;
        /// <summary>
        /// Static cache for built-in enum entries; its initializer stores an empty array, so after
        /// the first Get call it holds zero items rather than null.
        /// </summary>
        private static CompletionItem[] BuiltinFunctionAutocompleteEntries_Enums;

        /// <summary>
        /// Static cache of public API function entries, filled lazily by
        /// GetPublicApiAutocompleteEntries_Functions and shared across instances.
        /// </summary>
        private static CompletionItem[] PublicApiAutocompleteEntries_Functions;
        /// <summary>
        /// Static cache of public API enum entries, filled lazily by
        /// GetPublicApiAutocompleteEntries_Enums; once filled it holds the four FeedbackMessageType
        /// values.
        /// </summary>
        private static CompletionItem[] PublicApiAutocompleteEntries_Enums;

        /// <summary>
        /// Factory used by every initializer; when meta is omitted it becomes an empty string, and
        /// when parameters is omitted it stays null. The enum entries depend on that null default,
        /// which separates them from zero-argument functions: "FeedbackMessageType.Info" ends up
        /// with Parameters == null, while "BuiltinFunctions.currDate" passes new string[] {} and so
        /// gets a non-null array of length 0.
        /// </summary>
        private static CompletionItem CreateCompletionItem(string label, string meta = "", string[] parameters = null) => new CompletionItem { Label = label, Meta = meta, Parameters = parameters };

        /// <summary>
        /// Builds the built-in function list in the order written, and that order is the order
        /// callers receive. Each label is the full "BuiltinFunctions.name" text, and Parameters
        /// holds argument names in call order; for example "BuiltinFunctions.substr" gets {"text",
        /// "start", "len"}. The getLocale entry's single parameter is the literal text "{
        /// localeService }", stored as one string and not split into separate names. The method is
        /// private, so the getter is the only caller shown here.
        /// </summary>
        private void InitializeBuiltinFunctionAutocompleteEntries_Functions() {
			// A fresh array is assigned on each call, which replaces the reference in the static
			// field; any caller still holding the earlier array keeps that old instance.
			BuiltinFunctionAutocompleteEntries_Functions = new CompletionItem[]{
				CreateCompletionItem("BuiltinFunctions.abs", meta: "API", parameters: new string[] {"n"}),
				CreateCompletionItem("BuiltinFunctions.mod", meta: "API", parameters: new string[] {"n", "m"}),
				CreateCompletionItem("BuiltinFunctions.power", meta: "API", parameters: new string[] {"n", "m"}),
				CreateCompletionItem("BuiltinFunctions.round", meta: "API", parameters: new string[] {"n", "fractionalDigits"}),
				CreateCompletionItem("BuiltinFunctions.sqrt", meta: "API", parameters: new string[] {"n"}),
				CreateCompletionItem("BuiltinFunctions.trunc", meta: "API", parameters: new string[] {"n"}),
				CreateCompletionItem("BuiltinFunctions.max", meta: "API", parameters: new string[] {"n", "m"}),
				CreateCompletionItem("BuiltinFunctions.min", meta: "API", parameters: new string[] {"n", "m"}),
				CreateCompletionItem("BuiltinFunctions.sign", meta: "API", parameters: new string[] {"n"}),
				CreateCompletionItem("BuiltinFunctions.chr", meta: "API", parameters: new string[] {"c"}),
				CreateCompletionItem("BuiltinFunctions.concat", meta: "API", parameters: new string[] {"text1", "text2"}),
				CreateCompletionItem("BuiltinFunctions.encodeHtml", meta: "API", parameters: new string[] {"text"}),
				CreateCompletionItem("BuiltinFunctions.encodeJavascript", meta: "API", parameters: new string[] {"text"}),
				CreateCompletionItem("BuiltinFunctions.encodeUrl", meta: "API", parameters: new string[] {"text"}),
				CreateCompletionItem("BuiltinFunctions.index", meta: "API", parameters: new string[] {"t", "s", "startIndex", "searchFromEnd", "ignoreCase"}),
				CreateCompletionItem("BuiltinFunctions.length", meta: "API", parameters: new string[] {"t"}),
				CreateCompletionItem("BuiltinFunctions.replace", meta: "API", parameters: new string[] {"t", "r", "s"}),
				CreateCompletionItem("BuiltinFunctions.substr", meta: "API", parameters: new string[] {"text", "start", "len"}),
				CreateCompletionItem("BuiltinFunctions.toLower", meta: "API", parameters: new string[] {"t"}),
				CreateCompletionItem("BuiltinFunctions.toUpper", meta: "API", parameters: new string[] {"t"}),
				CreateCompletionItem("BuiltinFunctions.trim", meta: "API", parameters: new string[] {"t"}),
				CreateCompletionItem("BuiltinFunctions.trimStart", meta: "API", parameters: new string[] {"t"}),
				CreateCompletionItem("BuiltinFunctions.trimEnd", meta: "API", parameters: new string[] {"t"}),
				CreateCompletionItem("BuiltinFunctions.like", meta: "API", parameters: new string[] {"str", "searchPattern"}),
				CreateCompletionItem("BuiltinFunctions.addDays", meta: "API", parameters: new string[] {"value", "daysToAdd"}),
				CreateCompletionItem("BuiltinFunctions.addHours", meta: "API", parameters: new string[] {"value", "hoursToAdd"}),
				CreateCompletionItem("BuiltinFunctions.addMinutes", meta: "API", parameters: new string[] {"value", "minutesToAdd"}),
				CreateCompletionItem("BuiltinFunctions.addSeconds", meta: "API", parameters: new string[] {"value", "secondsToAdd"}),
				CreateCompletionItem("BuiltinFunctions.addYears", meta: "API", parameters: new string[] {"value", "yearsToAdd"}),
				CreateCompletionItem("BuiltinFunctions.addMonths", meta: "API", parameters: new string[] {"value", "monthsToAdd"}),
				CreateCompletionItem("BuiltinFunctions.buildDateTime", meta: "API", parameters: new string[] {"value", "timeValue"}),
				CreateCompletionItem("BuiltinFunctions.currDate", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("BuiltinFunctions.currDateTime", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("BuiltinFunctions.currTime", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("BuiltinFunctions.dayOfWeek", meta: "API", parameters: new string[] {"dateValue"}),
				CreateCompletionItem("BuiltinFunctions.diffDays", meta: "API", parameters: new string[] {"dt", "dt2"}),
				CreateCompletionItem("BuiltinFunctions.diffHours", meta: "API", parameters: new string[] {"dt", "dt2"}),
				CreateCompletionItem("BuiltinFunctions.diffMinutes", meta: "API", parameters: new string[] {"dt", "dt2"}),
				CreateCompletionItem("BuiltinFunctions.diffSeconds", meta: "API", parameters: new string[] {"dt", "dt2"}),
				CreateCompletionItem("BuiltinFunctions.year", meta: "API", parameters: new string[] {"dateValue"}),
				CreateCompletionItem("BuiltinFunctions.month", meta: "API", parameters: new string[] {"dateValue"}),
				CreateCompletionItem("BuiltinFunctions.day", meta: "API", parameters: new string[] {"dateValue"}),
				CreateCompletionItem("BuiltinFunctions.hour", meta: "API", parameters: new string[] {"dateValue"}),
				CreateCompletionItem("BuiltinFunctions.minute", meta: "API", parameters: new string[] {"dateValue"}),
				CreateCompletionItem("BuiltinFunctions.second", meta: "API", parameters: new string[] {"dateValue"}),
				CreateCompletionItem("BuiltinFunctions.newDate", meta: "API", parameters: new string[] {"y", "mo", "d"}),
				CreateCompletionItem("BuiltinFunctions.newDateTime", meta: "API", parameters: new string[] {"y", "mo", "d", "h", "mi", "s"}),
				CreateCompletionItem("BuiltinFunctions.newTime", meta: "API", parameters: new string[] {"h", "mi", "s"}),
				CreateCompletionItem("BuiltinFunctions.booleanToInteger", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.booleanToLongInteger", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.booleanToDecimal", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.booleanToText", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.dateTimeToDate", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.dateTimeToTime", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.dateTimeToText", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.dateToText", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.dateToDateTime", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.decimalToBoolean", meta: "API", parameters: new string[] {"d"}),
				CreateCompletionItem("BuiltinFunctions.decimalToText", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.decimalToIntegerValidate", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.decimalToInteger", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.decimalToLongIntegerValidate", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.decimalToLongInteger", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.longIntegerToDecimal", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.longIntegerToIntegerValidate", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.longIntegerToInteger", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.longIntegerToIdentifier", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.longIntegerToText", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.identifierToInteger", meta: "API", parameters: new string[] {"er"}),
				CreateCompletionItem("BuiltinFunctions.identifierToLongInteger", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.identifierToText", meta: "API", parameters: new string[] {"ert"}),
				CreateCompletionItem("BuiltinFunctions.integerToLongInteger", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.integerToIdentifier", meta: "API", parameters: new string[] {"i"}),
				CreateCompletionItem("BuiltinFunctions.integerToBoolean", meta: "API", parameters: new string[] {"i"}),
				CreateCompletionItem("BuiltinFunctions.integerToText", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.integerToDecimal", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.nullIdentifier", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("BuiltinFunctions.nullTextIdentifier", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("BuiltinFunctions.nullDate", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("BuiltinFunctions.nullObject", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("BuiltinFunctions.nullBinary", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("BuiltinFunctions.textToDateValidate", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.textToDate", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.textToDateTimeValidate", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.textToDateTime", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.textToTimeValidate", meta: "API", parameters: new string[] {"value", "format"}),
				CreateCompletionItem("BuiltinFunctions.textToTime", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.timeToText", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.textToDecimalValidate", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.textToDecimal", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.textToIntegerValidate", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.textToInteger", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.textToLongIntegerValidate", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.textToLongInteger", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.textToBoolean", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.textToIdentifier", meta: "API", parameters: new string[] {"t"}),
				CreateCompletionItem("BuiltinFunctions.objectToInteger", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.objectToLongInteger", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.objectToBoolean", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.objectToDecimal", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.objectToText", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.objectToDate", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.objectToTime", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.objectToDateTime", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.toObject", meta: "API", parameters: new string[] {"value"}),
				CreateCompletionItem("BuiltinFunctions.formatDateTime", meta: "API", parameters: new string[] {"dateValue", "format"}),
				CreateCompletionItem("BuiltinFunctions.formatCurrency", meta: "API", parameters: new string[] {"currencyValue", "currencySymbol", "decimalDigits", "decimalSeparator", "groupSeparator"}),
				CreateCompletionItem("BuiltinFunctions.formatDecimal", meta: "API", parameters: new string[] {"decimalValue", "decimalDigits", "decimalSeparator", "groupSeparator"}),
				CreateCompletionItem("BuiltinFunctions.formatPercent", meta: "API", parameters: new string[] {"value", "decimal_digits", "decimal_separator"}),
				CreateCompletionItem("BuiltinFunctions.formatPhoneNumber", meta: "API", parameters: new string[] {"val", "int_code_digits", "area_code_digits", "phone_digits", "int_separator", "area_separator", "phone_separator"}),
				CreateCompletionItem("BuiltinFunctions.formatText", meta: "API", parameters: new string[] {"val", "min_chars", "max_chars", "left_padding", "padding_char"}),
				CreateCompletionItem("BuiltinFunctions.emailAddressValidate", meta: "API", parameters: new string[] {"textValue"}),
				CreateCompletionItem("BuiltinFunctions.getCurrentLocale", meta: "API", parameters: new string[] {"{ localeService }"}),
				CreateCompletionItem("BuiltinFunctions.getUserAgent", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("BuiltinFunctions.getAppName", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("BuiltinFunctions.getBookmarkableURL", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("BuiltinFunctions.getOwnerURLPath", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("BuiltinFunctions.getUserId", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("BuiltinFunctions.iif", meta: "API", parameters: new string[] {"condition", "trueReturn", "falseReturn"}),
			};
		}

		/// <summary>
		/// Public, unlike the function initializer, so outside code can call it directly; doing so
		/// swaps in a new empty array even when the cache is already filled.
		/// </summary>
		public void InitializeBuiltinFunctionAutocompleteEntries_Enums() {
			// The empty literal is deliberate in its effect:
			// GetBuiltinFunctionAutocompleteEntries_Enums returns a usable length-0 array, so
			// callers can loop over it without a null check.
			BuiltinFunctionAutocompleteEntries_Enums = new CompletionItem[] {
			};
		}

		/// <summary>
		/// Lazy getter for built-in functions. The first call finds the field null and runs the
		/// initializer, and every later call returns that same array instance. Callers share the
		/// cache, so writing to an element (for example arr[0].Label = "x") changes what every
		/// later caller sees.
		/// </summary>
		public CompletionItem[] GetBuiltinFunctionAutocompleteEntries_Functions() {
			// The null check is the only thing that prevents the list from being rebuilt on every
			// call.
			if (BuiltinFunctionAutocompleteEntries_Functions == null) {
				InitializeBuiltinFunctionAutocompleteEntries_Functions();
			}

			// Returns the static array itself rather than a copy.
			return BuiltinFunctionAutocompleteEntries_Functions;
		}

		/// <summary>
		/// Lazy getter for built-in enums, using the same null-check-then-initialize pattern.
		/// Because the initializer stores an empty array, this getter returns a zero-length,
		/// non-null result.
		/// </summary>
		public CompletionItem[] GetBuiltinFunctionAutocompleteEntries_Enums() {
			// After the first call the field holds an empty array, not null, so the initializer
			// never runs a second time through this path.
			if (BuiltinFunctionAutocompleteEntries_Enums == null) {
				InitializeBuiltinFunctionAutocompleteEntries_Enums();
			}

			return BuiltinFunctionAutocompleteEntries_Enums;
		}

		/// <summary>
		/// Builds the public API function list of 23 entries, each labelled "Group.member", for
		/// example "Navigation.navigateTo" with parameters {"url", "transition", "replace"}.
		/// Entries that take no arguments, such as "View.render", get an empty parameter array
		/// rather than null, so they are still treated as functions. The result is stored in the
		/// shared static field.
		/// </summary>
		private void InitializePublicApiAutocompleteEntries_Functions() {
			PublicApiAutocompleteEntries_Functions = new CompletionItem[]{
				CreateCompletionItem("FeedbackMessage.showFeedbackMessage", meta: "API", parameters: new string[] {"message", "messageType", "encodeHTML", "extraCssClasses", "closeOnClick", "onClick"}),
				CreateCompletionItem("FeedbackMessage.closeFeedbackMessage", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("Device.whenReady", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("ApplicationLifecycle.isUpgradingVersion", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("ApplicationLifecycle.listen", meta: "API", parameters: new string[] {"eventHandlers"}),
				CreateCompletionItem("Logger.log", meta: "API", parameters: new string[] {"category", "message"}),
				CreateCompletionItem("Logger.error", meta: "API", parameters: new string[] {"category", "messageOrError", "error"}),
				CreateCompletionItem("Branding.showBridaNiaWatermark", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("Validation.setWidgetAsInvalid", meta: "API", parameters: new string[] {"widgetId", "validationMessage"}),
				CreateCompletionItem("Validation.setWidgetAsValid", meta: "API", parameters: new string[] {"widgetId"}),
				CreateCompletionItem("Validation.isWidgetValid", meta: "API", parameters: new string[] {"widgetId"}),
				CreateCompletionItem("Navigation.navigateTo", meta: "API", parameters: new string[] {"url", "transition", "replace"}),
				CreateCompletionItem("Navigation.navigateBack", meta: "API", parameters: new string[] {"transition"}),
				CreateCompletionItem("Navigation.navigateForward", meta: "API", parameters: new string[] {"transition"}),
				CreateCompletionItem("Navigation.navigatedFromHistory", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("Navigation.registerBackNavigationHandler", meta: "API", parameters: new string[] {"handlerCallback"}),
				CreateCompletionItem("Navigation.unregisterBackNavigationHandler", meta: "API", parameters: new string[] {"id"}),
				CreateCompletionItem("View.getCurrentScreenRootElement", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("View.render", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("View.wasCurrentViewRestoredFromCache", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("View.registerDeviceClassGetter", meta: "API", parameters: new string[] {"getter"}),
				CreateCompletionItem("ApplicationContext.getCurrentContext", meta: "API", parameters: new string[] {}),
				CreateCompletionItem("ApplicationLoad.listen", meta: "API", parameters: new string[] {"eventHandlers"}),
			};
		}

		/// <summary>
		/// Public initializer for the public API enums: four "FeedbackMessageType.*" labels, each
		/// with meta "API" and no parameters argument, so Parameters stays null. Calling it
		/// directly replaces any cached array with a new one.
		/// </summary>
		public void InitializePublicApiAutocompleteEntries_Enums() {
			// The order Info, Success, Warning, Error is kept as written in the returned array.
			PublicApiAutocompleteEntries_Enums = new CompletionItem[]{
				CreateCompletionItem("FeedbackMessageType.Info", meta: "API"),
                CreateCompletionItem("FeedbackMessageType.Success", meta: "API"),
                CreateCompletionItem("FeedbackMessageType.Warning", meta: "API"),
                CreateCompletionItem("FeedbackMessageType.Error", meta: "API"),
            };
        }

        /// <summary>
        /// Lazy getter for public API functions; the first call fills the static field through the
        /// private initializer, and later calls return the cached instance unchanged.
        /// </summary>
        public CompletionItem[] GetPublicApiAutocompleteEntries_Functions() {
			// While the field is null the list has never been built; once built, the cached array
			// stays until something assigns the field again.
			if (PublicApiAutocompleteEntries_Functions == null) {
				InitializePublicApiAutocompleteEntries_Functions();
			}

			return PublicApiAutocompleteEntries_Functions;
		}

		/// <summary>
		/// Lazy getter for public API enums; the first call builds the four-item array and later
		/// calls return that same array.
		/// </summary>
		public CompletionItem[] GetPublicApiAutocompleteEntries_Enums() {
			// The null check keeps construction to the first request, unless
			// InitializePublicApiAutocompleteEntries_Enums is called directly, which replaces the
			// array even if it is already filled.
			if (PublicApiAutocompleteEntries_Enums == null) {
				InitializePublicApiAutocompleteEntries_Enums();
			}

			return PublicApiAutocompleteEntries_Enums;
		}

		/// <summary>
		/// Value type describing one suggestion. Copying an item copies the Label and Meta
		/// references and the Parameters array reference, so copies share one parameters array. A
		/// default(CompletionItem) has all three fields null, which no entry built here produces
		/// for Label or Meta.
		/// </summary>
		public struct CompletionItem {
			/// <summary>
			/// The full dotted text of the suggestion, group prefix included, for example
			/// "Logger.error".
			/// </summary>
			public string Label;
			/// <summary>
			/// Argument names in call order: null for enum entries, an empty array for
			/// zero-argument functions, otherwise one name per argument, such as {"category",
			/// "messageOrError", "error"}.
			/// </summary>
			public string[] Parameters;
			/// <summary>
			/// Tag shown next to the label; every entry in this class sets it to "API", and it
			/// falls back to an empty string when the factory gets no meta argument.
			/// </summary>
			public string Meta;
		}
	}
}
