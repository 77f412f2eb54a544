/*
 * Turns enum values from the model into fixed English labels for display, one extension method per
 * enum type, each called as value.DisplayName() and chosen by overload on the enum type. Each
 * method is a plain switch with one case per handled member and a default that throws
 * InvalidOperationException naming the enum and the value, so a member without a case fails loudly
 * rather than showing a blank or a guessed label. The methods share no state and touch nothing but
 * their argument, so they can be called in any order. Labels are string literals written by hand,
 * not derived from member names, and several None or Null members map to an empty string.
 */
using System;
namespace BridaNia.Model.Implementation.Enumerations
{
    using BridaNia.Model;
    /// <summary>
    /// Static class holding the extension methods; the methods do not call one another, so changing
    /// one label leaves every other enum's labels untouched.
    /// </summary>
    public static class DisplayNames
    {
        /// <summary>
        /// Two members are handled, and neither label repeats its member name: Event reads as a
        /// service action run and Timeout as a process wait time, so a search for the member name
        /// in displayed text will not find it.
        /// </summary>
        public static string DisplayName(this WaitFor value)
        {
            switch (value)
            {
                case WaitFor.Event:
                    return "Service Action Run";
                case WaitFor.Timeout:
                    return "Wait Process Time";
                default:
                    // Reached for any value with no case above, for example (WaitFor)99 built by a
                    // cast, which gives the message "Unknown value for WaitFor: 99" because
                    // ToString on an undefined enum value yields its number.
                    throw new InvalidOperationException("Unknown value for WaitFor: " + value.ToString());
            }
        }

        /// <summary>
        /// Labels are singular nouns, "Hour" and "Day", suited to text such as "every 2 Hour" built
        /// elsewhere rather than to the adverbs in the member names; any third unit throws until a
        /// case is added.
        /// </summary>
        public static string DisplayName(this FrequencyUnit value)
        {
            switch (value)
            {
                case FrequencyUnit.Hourly:
                    return "Hour";
                case FrequencyUnit.Daily:
                    return "Day";
                default:
                    throw new InvalidOperationException("Unknown value for FrequencyUnit: " + value.ToString());
            }
        }

        /// <summary>
        /// Maps Default to "GSM", Binary to "Flash" and UTF to "Unicode", so the label shown never
        /// matches the member name; the three labels here must stay equal to the matching cases in
        /// the SMSEncodingWithInheritance method if both enums are shown side by side.
        /// </summary>
        public static string DisplayName(this SMSEncoding value)
        {
            switch (value)
            {
                case SMSEncoding.Default:
                    return "GSM";
                case SMSEncoding.Binary:
                    return "Flash";
                case SMSEncoding.UTF:
                    return "Unicode";
                default:
                    throw new InvalidOperationException("Unknown value for SMSEncoding: " + value.ToString());
            }
        }

        /// <summary>
        /// Same three labels as SMSEncoding plus "Inherited" for the extra member; a label edited
        /// in one method and not the other makes the two drop-downs disagree.
        /// </summary>
        public static string DisplayName(this SMSEncodingWithInheritance value)
        {
            switch (value)
            {
                case SMSEncodingWithInheritance.Inherited:
                    return "Inherited";
                case SMSEncodingWithInheritance.Default:
                    return "GSM";
                case SMSEncodingWithInheritance.Binary:
                    return "Flash";
                case SMSEncodingWithInheritance.UTF:
                    return "Unicode";
                default:
                    throw new InvalidOperationException("Unknown value for SMSEncodingWithInheritance: " + value.ToString());
            }
        }

        /// <summary>
        /// Slot members map to a bare digit, Slot1 to "1" through Slot7 to "7", and None to "None";
        /// the digit is the only text, so callers that want a prefix such as "Slot" must add it
        /// themselves.
        /// </summary>
        public static string DisplayName(this SMSSlot value)
        {
            switch (value)
            {
                case SMSSlot.None:
                    return "None";
                case SMSSlot.Slot1:
                    return "1";
                case SMSSlot.Slot2:
                    return "2";
                case SMSSlot.Slot3:
                    return "3";
                case SMSSlot.Slot4:
                    return "4";
                case SMSSlot.Slot5:
                    return "5";
                case SMSSlot.Slot6:
                    return "6";
                case SMSSlot.Slot7:
                    return "7";
                default:
                    throw new InvalidOperationException("Unknown value for SMSSlot: " + value.ToString());
            }
        }

        /// <summary>
        /// Unlike SMSSlot, the None member here reads "No response", not "None", so converting a
        /// value between the two enums changes the text the user sees for that member; the slot
        /// digits and "Inherited" follow the same pattern as the other inheritance variants.
        /// </summary>
        public static string DisplayName(this SMSSlotWithInheritance value)
        {
            switch (value)
            {
                case SMSSlotWithInheritance.None:
                    return "No response";
                case SMSSlotWithInheritance.Inherited:
                    return "Inherited";
                case SMSSlotWithInheritance.Slot1:
                    return "1";
                case SMSSlotWithInheritance.Slot2:
                    return "2";
                case SMSSlotWithInheritance.Slot3:
                    return "3";
                case SMSSlotWithInheritance.Slot4:
                    return "4";
                case SMSSlotWithInheritance.Slot5:
                    return "5";
                case SMSSlotWithInheritance.Slot6:
                    return "6";
                case SMSSlotWithInheritance.Slot7:
                    return "7";
                default:
                    throw new InvalidOperationException("Unknown value for SMSSlotWithInheritance: " + value.ToString());
            }
        }

        /// <summary>
        /// Three states: Off reads "No", On reads "Yes" and FailureOnly reads "Yes, failure only",
        /// so the label is a yes/no answer rather than the member name.
        /// </summary>
        public static string DisplayName(this SMSDeliveryReport value)
        {
            switch (value)
            {
                case SMSDeliveryReport.Off:
                    return "No";
                case SMSDeliveryReport.On:
                    return "Yes";
                case SMSDeliveryReport.FailureOnly:
                    return "Yes, failure only";
                default:
                    throw new InvalidOperationException("Unknown value for SMSDeliveryReport: " + value.ToString());
            }
        }

        /// <summary>
        /// Same labels as SMSDeliveryReport for Off, On and FailureOnly, with "Inherited" added
        /// first; keep the shared three in step with that method.
        /// </summary>
        public static string DisplayName(this SMSDeliveryReportWithInheritance value)
        {
            switch (value)
            {
                case SMSDeliveryReportWithInheritance.Inherited:
                    return "Inherited";
                case SMSDeliveryReportWithInheritance.Off:
                    return "No";
                case SMSDeliveryReportWithInheritance.On:
                    return "Yes";
                case SMSDeliveryReportWithInheritance.FailureOnly:
                    return "Yes, failure only";
                default:
                    throw new InvalidOperationException("Unknown value for SMSDeliveryReportWithInheritance: " + value.ToString());
            }
        }

        /// <summary>
        /// Most members read as their name split into words, but Sentence reads "Text", and None
        /// reads as an empty string so a list of pattern types shows a blank entry for it rather
        /// than the word None.
        /// </summary>
        public static string DisplayName(this SmsPatternType value)
        {
            switch (value)
            {
                case SmsPatternType.None:
                    // The empty label is a real result, not a failure; code that treats an empty
                    // display name as missing will treat None the same way.
                    return "";
                case SmsPatternType.Keyword:
                    return "Keyword";
                case SmsPatternType.Word:
                    return "Word";
                case SmsPatternType.Number:
                    return "Number";
                case SmsPatternType.Sentence:
                    return "Text";
                case SmsPatternType.SiteProperty:
                    return "Site Property";
                case SmsPatternType.RegularExpression:
                    return "Regular Expression";
                default:
                    throw new InvalidOperationException("Unknown value for SmsPatternType: " + value.ToString());
            }
        }

        /// <summary>
        /// Standards and HTML5 read as "Use ..." phrases, while Quirks reads as emulation of a
        /// specific older browser version rather than as the word quirks.
        /// </summary>
        public static string DisplayName(this WebScreenRenderingMode value)
        {
            switch (value)
            {
                case WebScreenRenderingMode.Standards:
                    return "Use standards mode";
                case WebScreenRenderingMode.HTML5:
                    return "Use HTML 5";
                case WebScreenRenderingMode.Quirks:
                    return "Emulate IE 8";
                default:
                    throw new InvalidOperationException("Unknown value for WebScreenRenderingMode: " + value.ToString());
            }
        }

        /// <summary>
        /// Labels equal the member names, but as literals; renaming a member leaves its label
        /// unchanged, and adding a member without a case makes this method throw for it.
        /// </summary>
        public static string DisplayName(this DeleteRule value)
        {
            switch (value)
            {
                case DeleteRule.Protect:
                    return "Protect";
                case DeleteRule.Delete:
                    return "Delete";
                case DeleteRule.Ignore:
                    return "Ignore";
                default:
                    throw new InvalidOperationException("Unknown value for DeleteRule: " + value.ToString());
            }
        }

        /// <summary>
        /// Four priorities, each label equal to its member name; the switch order, Top to Low, does
        /// not affect the result.
        /// </summary>
        public static string DisplayName(this Priority value)
        {
            switch (value)
            {
                case Priority.Top:
                    return "Top";
                case Priority.High:
                    return "High";
                case Priority.Normal:
                    return "Normal";
                case Priority.Low:
                    return "Low";
                default:
                    throw new InvalidOperationException("Unknown value for Priority: " + value.ToString());
            }
        }

        /// <summary>
        /// Three members read as kinds of "Yes": Application is plain "Yes", Binaries adds "default
        /// reference" and Images adds "referenced by the application"; only Ignore reads "No". The
        /// case order is not the order the labels would sort in.
        /// </summary>
        public static string DisplayName(this CompileAction value)
        {
            switch (value)
            {
                case CompileAction.Ignore:
                    return "No";
                case CompileAction.Binaries:
                    return "Yes, default reference";
                case CompileAction.Application:
                    return "Yes";
                case CompileAction.Images:
                    return "Yes, referenced by the application";
                default:
                    throw new InvalidOperationException("Unknown value for CompileAction: " + value.ToString());
            }
        }

        /// <summary>
        /// Two members only: None reads "No" and SSL reads "Yes"; compare
        /// HTTPSecurityWithCertificates, where the same SSL member name reads "SSL".
        /// </summary>
        public static string DisplayName(this HTTPSecurity value)
        {
            switch (value)
            {
                case HTTPSecurity.None:
                    return "No";
                case HTTPSecurity.SSL:
                    return "Yes";
                default:
                    throw new InvalidOperationException("Unknown value for HTTPSecurity: " + value.ToString());
            }
        }

        /// <summary>
        /// Send reads "Send value", SendNil reads as the output element being nil, and DontSend
        /// reads as the element being excluded; each label describes the effect on the output, not
        /// the member name.
        /// </summary>
        public static string DisplayName(this DefaultValueBehavior value)
        {
            switch (value)
            {
                case DefaultValueBehavior.Send:
                    return "Send value";
                case DefaultValueBehavior.SendNil:
                    return "Output element will be nil";
                case DefaultValueBehavior.DontSend:
                    return "Exclude element from output";
                default:
                    throw new InvalidOperationException("Unknown value for DefaultValueBehavior: " + value.ToString());
            }
        }

        /// <summary>
        /// Same "No"/"Yes" labels as HTTPSecurity for None and SSL, with "Inherited" added for the
        /// extra member.
        /// </summary>
        public static string DisplayName(this HTTPSecurityWithInheritance value)
        {
            switch (value)
            {
                case HTTPSecurityWithInheritance.Inherited:
                    return "Inherited";
                case HTTPSecurityWithInheritance.None:
                    return "No";
                case HTTPSecurityWithInheritance.SSL:
                    return "Yes";
                default:
                    throw new InvalidOperationException("Unknown value for HTTPSecurityWithInheritance: " + value.ToString());
            }
        }

        /// <summary>
        /// Here SSL reads "SSL" rather than "Yes", and the third member adds "with client
        /// certificates", so the same member name gives different text depending on which of the
        /// HTTP security enums holds it.
        /// </summary>
        public static string DisplayName(this HTTPSecurityWithCertificates value)
        {
            switch (value)
            {
                case HTTPSecurityWithCertificates.None:
                    return "No";
                case HTTPSecurityWithCertificates.SSL:
                    return "SSL";
                case HTTPSecurityWithCertificates.SSLWithClientCertificates:
                    return "SSL with client certificates";
                default:
                    throw new InvalidOperationException("Unknown value for HTTPSecurityWithCertificates: " + value.ToString());
            }
        }

        /// <summary>
        /// Same labels as HTTPSecurityWithCertificates for None, SSL and SSLWithClientCertificates,
        /// plus "Inherited"; keep the three shared labels in step with that method.
        /// </summary>
        public static string DisplayName(this HTTPSecurityWithCertificatesAndInheritance value)
        {
            switch (value)
            {
                case HTTPSecurityWithCertificatesAndInheritance.Inherited:
                    return "Inherited";
                case HTTPSecurityWithCertificatesAndInheritance.None:
                    return "No";
                case HTTPSecurityWithCertificatesAndInheritance.SSL:
                    return "SSL";
                case HTTPSecurityWithCertificatesAndInheritance.SSLWithClientCertificates:
                    return "SSL with client certificates";
                default:
                    throw new InvalidOperationException("Unknown value for HTTPSecurityWithCertificatesAndInheritance: " + value.ToString());
            }
        }

        /// <summary>
        /// Three states, "Inherited", "No" and "Yes", each equal to its member name.
        /// </summary>
        public static string DisplayName(this BooleanWithInheritance value)
        {
            switch (value)
            {
                case BooleanWithInheritance.Inherited:
                    return "Inherited";
                case BooleanWithInheritance.No:
                    return "No";
                case BooleanWithInheritance.Yes:
                    return "Yes";
                default:
                    throw new InvalidOperationException("Unknown value for BooleanWithInheritance: " + value.ToString());
            }
        }

        /// <summary>
        /// Has an Inherited member though the type name lacks "WithInheritance"; Fixed and Fluid
        /// add "Width", and No reads "None" rather than "No".
        /// </summary>
        public static string DisplayName(this GridType value)
        {
            switch (value)
            {
                case GridType.Inherited:
                    return "Inherited";
                case GridType.Fixed:
                    return "Fixed Width";
                case GridType.Fluid:
                    return "Fluid Width";
                case GridType.No:
                    return "None";
                default:
                    throw new InvalidOperationException("Unknown value for GridType: " + value.ToString());
            }
        }

        /// <summary>
        /// None reads as an empty string so a member without a warning shows nothing; every other
        /// member reads as a sentence starting "Avoid:" that describes the pattern being warned
        /// about.
        /// </summary>
        public static string DisplayName(this ClientSideActionScalabilityWarning value)
        {
            switch (value)
            {
                case ClientSideActionScalabilityWarning.None:
                    return "";
                case ClientSideActionScalabilityWarning.AvoidSlowActionCalls:
                    return "Avoid: Non-quick service call detected";
                case ClientSideActionScalabilityWarning.AvoidScreenDataAccesses:
                    return "Avoid: Reading Screen Data in front-end actions";
                case ClientSideActionScalabilityWarning.AvoidScreenDataDependentVariableUsage:
                    return "Avoid: Using Screen Data dependent local variable in screen action";
                case ClientSideActionScalabilityWarning.AvoidModelAssignment:
                    return "Avoid: Using Screen Data dependent local variable in screen action";
                default:
                    throw new InvalidOperationException("Unknown value for ClientSideActionScalabilityWarning: " + value.ToString());
            }
        }

        /// <summary>
        /// UserDefined reads "Length" and UserDefinedCols reads "Length (columns)", so the two
        /// user-defined kinds are told apart only by the parenthesised unit; FillParent and
        /// InlineBlock read as their names split into words.
        /// </summary>
        public static string DisplayName(this EffectiveWidthType value)
        {
            switch (value)
            {
                case EffectiveWidthType.UserDefined:
                    return "Length";
                case EffectiveWidthType.FillParent:
                    return "Fill Parent";
                case EffectiveWidthType.InlineBlock:
                    return "Inline Block";
                case EffectiveWidthType.UserDefinedCols:
                    return "Length (columns)";
                default:
                    throw new InvalidOperationException("Unknown value for EffectiveWidthType: " + value.ToString());
            }
        }

        /// <summary>
        /// Auto_0 reads "Auto" and Auto_Gutter reads "Auto w/ Gutter", dropping the underscore
        /// suffix; the two column-based lengths likewise differ only by the trailing "w/ Gutter".
        /// </summary>
        public static string DisplayName(this EffectiveMarginLeftType value)
        {
            switch (value)
            {
                case EffectiveMarginLeftType.UserDefined:
                    return "Length";
                case EffectiveMarginLeftType.Auto_0:
                    return "Auto";
                case EffectiveMarginLeftType.Auto_Gutter:
                    return "Auto w/ Gutter";
                case EffectiveMarginLeftType.UserDefinedCols:
                    return "Length (columns)";
                case EffectiveMarginLeftType.UserDefinedColsWithGutter:
                    return "Length (columns) w/ Gutter";
                default:
                    throw new InvalidOperationException("Unknown value for EffectiveMarginLeftType: " + value.ToString());
            }
        }

        /// <summary>
        /// The label counts messages, not characters: the number in each member name divided by 160
        /// gives the count shown, so Max160 is "1 SMS", Max320 is 320 / 160 = "2 SMS (concatenate)"
        /// and Max480 is 480 / 160 = "3 SMS (concatenate)". A longer member would need its own case
        /// or it throws.
        /// </summary>
        public static string DisplayName(this SMSMaxLength value)
        {
            switch (value)
            {
                case SMSMaxLength.Max160:
                    return "1 SMS";
                case SMSMaxLength.Max320:
                    return "2 SMS (concatenate)";
                case SMSMaxLength.Max480:
                    return "3 SMS (concatenate)";
                default:
                    throw new InvalidOperationException("Unknown value for SMSMaxLength: " + value.ToString());
            }
        }

        /// <summary>
        /// Null reads as an empty string, so an unset alignment shows blank; Left, Center and Right
        /// read as their names.
        /// </summary>
        public static string DisplayName(this Align value)
        {
            switch (value)
            {
                case Align.Null:
                    return "";
                case Align.Left:
                    return "Left";
                case Align.Center:
                    return "Center";
                case Align.Right:
                    return "Right";
                default:
                    throw new InvalidOperationException("Unknown value for Align: " + value.ToString());
            }
        }

        /// <summary>
        /// Same shape as Align: Null gives an empty string, and Top, Middle and Bottom read as
        /// their names.
        /// </summary>
        public static string DisplayName(this VerticalAlignment value)
        {
            switch (value)
            {
                case VerticalAlignment.Null:
                    return "";
                case VerticalAlignment.Top:
                    return "Top";
                case VerticalAlignment.Middle:
                    return "Middle";
                case VerticalAlignment.Bottom:
                    return "Bottom";
                default:
                    throw new InvalidOperationException("Unknown value for VerticalAlignment: " + value.ToString());
            }
        }

        /// <summary>
        /// Two members, "One" and "Two", spelled as words rather than digits, unlike the digit
        /// labels used for SMS slots.
        /// </summary>
        public static string DisplayName(this DisplayColumns value)
        {
            switch (value)
            {
                case DisplayColumns.One:
                    return "One";
                case DisplayColumns.Two:
                    return "Two";
                default:
                    throw new InvalidOperationException("Unknown value for DisplayColumns: " + value.ToString());
            }
        }

        /// <summary>
        /// Three separators; NewLine reads "New Line", and None and Bullets read as their names.
        /// </summary>
        public static string DisplayName(this ListRecordsLineSeparator value)
        {
            switch (value)
            {
                case ListRecordsLineSeparator.NewLine:
                    return "New Line";
                case ListRecordsLineSeparator.None:
                    return "None";
                case ListRecordsLineSeparator.Bullets:
                    return "Bullets";
                default:
                    throw new InvalidOperationException("Unknown value for ListRecordsLineSeparator: " + value.ToString());
            }
        }

        /// <summary>
        /// Only NewLine and None are handled here; there is no Bullets case, so a Bullets-like
        /// value cast into this enum reaches the default and throws.
        /// </summary>
        public static string DisplayName(this SMSListRecordsLineSeparator value)
        {
            switch (value)
            {
                case SMSListRecordsLineSeparator.NewLine:
                    return "New Line";
                case SMSListRecordsLineSeparator.None:
                    return "None";
                default:
                    throw new InvalidOperationException("Unknown value for SMSListRecordsLineSeparator: " + value.ToString());
            }
        }

        /// <summary>
        /// Two password types, each label equal to its member name.
        /// </summary>
        public static string DisplayName(this PasswordType value)
        {
            switch (value)
            {
                case PasswordType.Text:
                    return "Text";
                case PasswordType.Numeric:
                    return "Numeric";
                default:
                    throw new InvalidOperationException("Unknown value for PasswordType: " + value.ToString());
            }
        }

        /// <summary>
        /// Single and Multiple, each label equal to its member name.
        /// </summary>
        public static string DisplayName(this ListBoxSelectionMode value)
        {
            switch (value)
            {
                case ListBoxSelectionMode.Single:
                    return "Single";
                case ListBoxSelectionMode.Multiple:
                    return "Multiple";
                default:
                    throw new InvalidOperationException("Unknown value for ListBoxSelectionMode: " + value.ToString());
            }
        }

        /// <summary>
        /// Labels answer a yes/no question: ClientAndServer and Server both read "Yes" with the
        /// sides named in parentheses, and None reads "No".
        /// </summary>
        public static string DisplayName(this Validation value)
        {
            switch (value)
            {
                case Validation.ClientAndServer:
                    return "Yes (client side and server side)";
                case Validation.Server:
                    return "Yes (server side)";
                case Validation.None:
                    return "No";
                default:
                    throw new InvalidOperationException("Unknown value for Validation: " + value.ToString());
            }
        }

        /// <summary>
        /// Three request methods, each label equal to its member name.
        /// </summary>
        public static string DisplayName(this Method value)
        {
            switch (value)
            {
                case Method.Submit:
                    return "Submit";
                case Method.Ajax:
                    return "Ajax";
                case Method.Navigate:
                    return "Navigate";
                default:
                    throw new InvalidOperationException("Unknown value for Method: " + value.ToString());
            }
        }

        /// <summary>
        /// Static, External and Database, each label equal to its member name.
        /// </summary>
        public static string DisplayName(this ImageType value)
        {
            switch (value)
            {
                case ImageType.Static:
                    return "Static";
                case ImageType.External:
                    return "External";
                case ImageType.Database:
                    return "Database";
                default:
                    throw new InvalidOperationException("Unknown value for ImageType: " + value.ToString());
            }
        }

        /// <summary>
        /// Four cache lengths, None through Week, each label equal to its member name; none of them
        /// carries a count such as "1 Hour".
        /// </summary>
        public static string DisplayName(this ImageCache value)
        {
            switch (value)
            {
                case ImageCache.None:
                    return "None";
                case ImageCache.Hour:
                    return "Hour";
                case ImageCache.Day:
                    return "Day";
                case ImageCache.Week:
                    return "Week";
                default:
                    throw new InvalidOperationException("Unknown value for ImageCache: " + value.ToString());
            }
        }

        /// <summary>
        /// Integer and Text, each label equal to its member name; any other basic type throws.
        /// </summary>
        public static string DisplayName(this ExternalEntityIdentifierBasicType value)
        {
            switch (value)
            {
                case ExternalEntityIdentifierBasicType.Integer:
                    return "Integer";
                case ExternalEntityIdentifierBasicType.Text:
                    return "Text";
                default:
                    throw new InvalidOperationException("Unknown value for ExternalEntityIdentifierBasicType: " + value.ToString());
            }
        }

        /// <summary>
        /// None reads "None" and the four join kinds read as their names, without the word "Join"
        /// appended.
        /// </summary>
        public static string DisplayName(this JoinType value)
        {
            switch (value)
            {
                case JoinType.None:
                    return "None";
                case JoinType.Inner:
                    return "Inner";
                case JoinType.Right:
                    return "Right";
                case JoinType.Left:
                    return "Left";
                case JoinType.Full:
                    return "Full";
                default:
                    throw new InvalidOperationException("Unknown value for JoinType: " + value.ToString());
            }
        }

        /// <summary>
        /// None reads "No Aggregation", while the five functions read in upper case, so Avg becomes
        /// "AVG" and Count becomes "COUNT".
        /// </summary>
        public static string DisplayName(this AggregationType value)
        {
            switch (value)
            {
                case AggregationType.None:
                    return "No Aggregation";
                case AggregationType.Sum:
                    return "SUM";
                case AggregationType.Avg:
                    return "AVG";
                case AggregationType.Max:
                    return "MAX";
                case AggregationType.Min:
                    return "MIN";
                case AggregationType.Count:
                    return "COUNT";
                default:
                    throw new InvalidOperationException("Unknown value for AggregationType: " + value.ToString());
            }
        }

        /// <summary>
        /// Ascending and Descending, each label equal to its member name.
        /// </summary>
        public static string DisplayName(this Sort value)
        {
            switch (value)
            {
                case Sort.Ascending:
                    return "Ascending";
                case Sort.Descending:
                    return "Descending";
                default:
                    throw new InvalidOperationException("Unknown value for Sort: " + value.ToString());
            }
        }

        /// <summary>
        /// Value, Caption and Dummy, each label equal to its member name.
        /// </summary>
        public static string DisplayName(this SingleRecordCellType value)
        {
            switch (value)
            {
                case SingleRecordCellType.Value:
                    return "Value";
                case SingleRecordCellType.Caption:
                    return "Caption";
                case SingleRecordCellType.Dummy:
                    return "Dummy";
                default:
                    throw new InvalidOperationException("Unknown value for SingleRecordCellType: " + value.ToString());
            }
        }

        /// <summary>
        /// Three effects; compare AjaxRefreshAnimationEffectType, which has the same three labels
        /// plus "Vertical Slide".
        /// </summary>
        public static string DisplayName(this ExecuteActionAnimationEffectType value)
        {
            switch (value)
            {
                case ExecuteActionAnimationEffectType.None:
                    return "None";
                case ExecuteActionAnimationEffectType.Highlight:
                    return "Highlight";
                case ExecuteActionAnimationEffectType.Fade:
                    return "Fade";
                default:
                    throw new InvalidOperationException("Unknown value for ExecuteActionAnimationEffectType: " + value.ToString());
            }
        }

        /// <summary>
        /// Full reads as updating the entire table and Optimized as updating only changed records,
        /// so the label states the behaviour, not the member name.
        /// </summary>
        public static string DisplayName(this UpdateEntityBehaviorType value)
        {
            switch (value)
            {
                case UpdateEntityBehaviorType.Full:
                    return "Update Entire Table";
                case UpdateEntityBehaviorType.Optimized:
                    return "Update Only Records that Changed";
                default:
                    throw new InvalidOperationException("Unknown value for UpdateEntityBehaviorType: " + value.ToString());
            }
        }

        /// <summary>
        /// Same None, Highlight and Fade labels as ExecuteActionAnimationEffectType, with
        /// VerticalSlide split into "Vertical Slide".
        /// </summary>
        public static string DisplayName(this AjaxRefreshAnimationEffectType value)
        {
            switch (value)
            {
                case AjaxRefreshAnimationEffectType.None:
                    return "None";
                case AjaxRefreshAnimationEffectType.Highlight:
                    return "Highlight";
                case AjaxRefreshAnimationEffectType.Fade:
                    return "Fade";
                case AjaxRefreshAnimationEffectType.VerticalSlide:
                    return "Vertical Slide";
                default:
                    throw new InvalidOperationException("Unknown value for AjaxRefreshAnimationEffectType: " + value.ToString());
            }
        }

        /// <summary>
        /// Linked reads as an empty string, while ActionLinked and Unused read as parenthesised
        /// notes, "(toolbar)" and "(not used)", that suit being appended after another name.
        /// </summary>
        public static string DisplayName(this NavigationLinkStatus value)
        {
            switch (value)
            {
                case NavigationLinkStatus.Linked:
                    return "";
                case NavigationLinkStatus.ActionLinked:
                    return "(toolbar)";
                case NavigationLinkStatus.Unused:
                    return "(not used)";
                default:
                    throw new InvalidOperationException("Unknown value for NavigationLinkStatus: " + value.ToString());
            }
        }

        /// <summary>
        /// CreateEntity and UpdateEntity read as their names split into words, and None reads as an
        /// empty string.
        /// </summary>
        public static string DisplayName(this Trigger value)
        {
            switch (value)
            {
                case Trigger.CreateEntity:
                    return "Create Entity";
                case Trigger.UpdateEntity:
                    return "Update Entity";
                case Trigger.None:
                    return "";
                default:
                    throw new InvalidOperationException("Unknown value for Trigger: " + value.ToString());
            }
        }

        /// <summary>
        /// YesMandatory and YesOptional read as "Yes" with the qualifier in parentheses, and No
        /// reads "No".
        /// </summary>
        public static string DisplayName(this ActivityInputType value)
        {
            switch (value)
            {
                case ActivityInputType.YesMandatory:
                    return "Yes (mandatory)";
                case ActivityInputType.YesOptional:
                    return "Yes (optional)";
                case ActivityInputType.No:
                    return "No";
                default:
                    throw new InvalidOperationException("Unknown value for ActivityInputType: " + value.ToString());
            }
        }

        /// <summary>
        /// Nine locations; the target-relative ones read as their names split into words,
        /// InsideTargetInPosition adds "(in position)", and the rest shorten their names, so
        /// InTextPosition reads "Text", CustomObjectKindName reads "Custom Object" and InFolder
        /// reads "Folder".
        /// </summary>
        public static string DisplayName(this PointerLocation value)
        {
            switch (value)
            {
                case PointerLocation.OverTarget:
                    return "Over Target";
                case PointerLocation.BeforeTarget:
                    return "Before Target";
                case PointerLocation.AfterTarget:
                    return "After Target";
                case PointerLocation.InsideTarget:
                    return "Inside Target";
                case PointerLocation.InsideTargetInPosition:
                    return "Inside Target (in position)";
                case PointerLocation.InTextPosition:
                    return "Text";
                case PointerLocation.CustomObjectKindName:
                    return "Custom Object";
                case PointerLocation.InFolder:
                    return "Folder";
                case PointerLocation.PropertyValue:
                    return "Property value";
                default:
                    throw new InvalidOperationException("Unknown value for PointerLocation: " + value.ToString());
            }
        }

        /// <summary>
        /// None reads as an empty string, Literal reads "Preformatted" and Note reads "Note".
        /// </summary>
        public static string DisplayName(this TutorialStyle value)
        {
            switch (value)
            {
                case TutorialStyle.None:
                    return "";
                case TutorialStyle.Literal:
                    return "Preformatted";
                case TutorialStyle.Note:
                    return "Note";
                default:
                    throw new InvalidOperationException("Unknown value for TutorialStyle: " + value.ToString());
            }
        }

        /// <summary>
        /// Two sample kinds; ESpace reads "eSpace" with a lower-case first letter, the same label
        /// BaselineType gives its ESpace member.
        /// </summary>
        public static string DisplayName(this SampleType value)
        {
            switch (value)
            {
                case SampleType.ESpace:
                    return "eSpace";
                case SampleType.Solution:
                    return "Solution";
                default:
                    throw new InvalidOperationException("Unknown value for SampleType: " + value.ToString());
            }
        }

        /// <summary>
        /// Same "eSpace" and "Solution" labels as SampleType, plus "None" for the extra member.
        /// </summary>
        public static string DisplayName(this BaselineType value)
        {
            switch (value)
            {
                case BaselineType.None:
                    return "None";
                case BaselineType.ESpace:
                    return "eSpace";
                case BaselineType.Solution:
                    return "Solution";
                default:
                    throw new InvalidOperationException("Unknown value for BaselineType: " + value.ToString());
            }
        }

        /// <summary>
        /// Ignore reads "Ignore" and CopyToApplicationDir reads as copying into the web
        /// application.
        /// </summary>
        public static string DisplayName(this DeployAction value)
        {
            switch (value)
            {
                case DeployAction.Ignore:
                    return "Ignore";
                case DeployAction.CopyToApplicationDir:
                    return "Copy into web application";
                default:
                    throw new InvalidOperationException("Unknown value for DeployAction: " + value.ToString());
            }
        }

        /// <summary>
        /// Five tutorial kinds; Component reads "Marketplace Component", ForumPost and HelpTopic
        /// read as their names split into words.
        /// </summary>
        public static string DisplayName(this TutorialType value)
        {
            switch (value)
            {
                case TutorialType.Tutorial:
                    return "Tutorial";
                case TutorialType.ForumPost:
                    return "Forum Post";
                case TutorialType.Component:
                    return "Marketplace Component";
                case TutorialType.PDF:
                    return "PDF";
                case TutorialType.HelpTopic:
                    return "Help Topic";
                default:
                    throw new InvalidOperationException("Unknown value for TutorialType: " + value.ToString());
            }
        }

        /// <summary>
        /// First, Second and Third each read with "Column" appended.
        /// </summary>
        public static string DisplayName(this TutorialColumn value)
        {
            switch (value)
            {
                case TutorialColumn.First:
                    return "First Column";
                case TutorialColumn.Second:
                    return "Second Column";
                case TutorialColumn.Third:
                    return "Third Column";
                default:
                    throw new InvalidOperationException("Unknown value for TutorialColumn: " + value.ToString());
            }
        }

        /// <summary>
        /// Center reads "Centered", and the corner positions read as their names split into words.
        /// </summary>
        public static string DisplayName(this TutorialWindowPosition value)
        {
            switch (value)
            {
                case TutorialWindowPosition.Default:
                    return "Default";
                case TutorialWindowPosition.Center:
                    return "Centered";
                case TutorialWindowPosition.TopRight:
                    return "Top Right";
                case TutorialWindowPosition.BottomRight:
                    return "Bottom Right";
                case TutorialWindowPosition.TopLeft:
                    return "Top Left";
                default:
                    throw new InvalidOperationException("Unknown value for TutorialWindowPosition: " + value.ToString());
            }
        }

        /// <summary>
        /// Six statuses; TestNeverProcessed reads as never having been tested, and the two
        /// NeedsReprocessing members read as passed or failed followed by "needs reprocessing".
        /// </summary>
        public static string DisplayName(this TestStatus value)
        {
            switch (value)
            {
                case TestStatus.TestRunning:
                    return "Test Running";
                case TestStatus.TestPassed:
                    return "Test Passed";
                case TestStatus.TestFailed:
                    return "Test Failed";
                case TestStatus.TestNeverProcessed:
                    return "Has never been tested";
                case TestStatus.TestPassedNeedsReprocessing:
                    return "Test passed, needs reprocessing";
                case TestStatus.TestFailedNeedsReprocessing:
                    return "Test failed, needs reprocessing";
                default:
                    throw new InvalidOperationException("Unknown value for TestStatus: " + value.ToString());
            }
        }

        /// <summary>
        /// Text, Number, Email and Search, each label equal to its member name.
        /// </summary>
        public static string DisplayName(this InputType value)
        {
            switch (value)
            {
                case InputType.Text:
                    return "Text";
                case InputType.Number:
                    return "Number";
                case InputType.Email:
                    return "Email";
                case InputType.Search:
                    return "Search";
                default:
                    throw new InvalidOperationException("Unknown value for InputType: " + value.ToString());
            }
        }

        /// <summary>
        /// ShowAll reads as showing content and tester, ShowTrueOrPreview as showing content, and
        /// ShowFalse as not showing it, so the labels describe the effect rather than the member
        /// names.
        /// </summary>
        public static string DisplayName(this DesignMode value)
        {
            switch (value)
            {
                case DesignMode.ShowAll:
                    return "Show Content and Tester";
                case DesignMode.ShowTrueOrPreview:
                    return "Show Content";
                case DesignMode.ShowFalse:
                    return "Do Not Show Content";
                default:
                    throw new InvalidOperationException("Unknown value for DesignMode: " + value.ToString());
            }
        }

        /// <summary>
        /// None reads "None" and ValidateAndContinue is split into words.
        /// </summary>
        public static string DisplayName(this ValidationBehavior value)
        {
            switch (value)
            {
                case ValidationBehavior.None:
                    return "None";
                case ValidationBehavior.ValidateAndContinue:
                    return "Validate and Continue";
                default:
                    throw new InvalidOperationException("Unknown value for ValidationBehavior: " + value.ToString());
            }
        }

        /// <summary>
        /// Four message types, Info through Error, each label equal to its member name.
        /// </summary>
        public static string DisplayName(this FeedbackMessageType value)
        {
            switch (value)
            {
                case FeedbackMessageType.Info:
                    return "Info";
                case FeedbackMessageType.Success:
                    return "Success";
                case FeedbackMessageType.Warning:
                    return "Warning";
                case FeedbackMessageType.Error:
                    return "Error";
                default:
                    throw new InvalidOperationException("Unknown value for FeedbackMessageType: " + value.ToString());
            }
        }

        /// <summary>
        /// Holds the six TransitionType labels plus two extra members, Inherited and UseHistory,
        /// which is "Use History"; the shared six must stay equal to the TransitionType method.
        /// </summary>
        public static string DisplayName(this TransitionTypeWithInheritance value)
        {
            switch (value)
            {
                case TransitionTypeWithInheritance.Inherited:
                    return "Inherited";
                case TransitionTypeWithInheritance.UseHistory:
                    return "Use History";
                case TransitionTypeWithInheritance.None:
                    return "None";
                case TransitionTypeWithInheritance.Fade:
                    return "Fade";
                case TransitionTypeWithInheritance.SlideFromLeft:
                    return "Slide from Left";
                case TransitionTypeWithInheritance.SlideFromRight:
                    return "Slide from Right";
                case TransitionTypeWithInheritance.SlideFromBottom:
                    return "Slide from Bottom";
                case TransitionTypeWithInheritance.SlideFromTop:
                    return "Slide from Top";
                default:
                    throw new InvalidOperationException("Unknown value for TransitionTypeWithInheritance: " + value.ToString());
            }
        }

        /// <summary>
        /// Six transitions; the slide directions read as "Slide from" followed by the side,
        /// matching the inheritance variant.
        /// </summary>
        public static string DisplayName(this TransitionType value)
        {
            switch (value)
            {
                case TransitionType.None:
                    return "None";
                case TransitionType.Fade:
                    return "Fade";
                case TransitionType.SlideFromLeft:
                    return "Slide from Left";
                case TransitionType.SlideFromRight:
                    return "Slide from Right";
                case TransitionType.SlideFromBottom:
                    return "Slide from Bottom";
                case TransitionType.SlideFromTop:
                    return "Slide from Top";
                default:
                    throw new InvalidOperationException("Unknown value for TransitionType: " + value.ToString());
            }
        }

        /// <summary>
        /// No and Yes read as their names; YesIfEmpty reads as setting the initial value only if
        /// empty.
        /// </summary>
        public static string DisplayName(this AutoNumber value)
        {
            switch (value)
            {
                case AutoNumber.No:
                    return "No";
                case AutoNumber.Yes:
                    return "Yes";
                case AutoNumber.YesIfEmpty:
                    return "Yes, set initial value only if empty";
                default:
                    throw new InvalidOperationException("Unknown value for AutoNumber: " + value.ToString());
            }
        }

        /// <summary>
        /// ISO reads "ISO Date" and UNIX reads "UNIX Timestamp", naming the date format each member
        /// stands for.
        /// </summary>
        public static string DisplayName(this JSONDateFormat value)
        {
            switch (value)
            {
                case JSONDateFormat.ISO:
                    return "ISO Date";
                case JSONDateFormat.UNIX:
                    return "UNIX Timestamp";
                default:
                    throw new InvalidOperationException("Unknown value for JSONDateFormat: " + value.ToString());
            }
        }

        /// <summary>
        /// Seven tree tabs, each label equal to its member name.
        /// </summary>
        public static string DisplayName(this ESpaceTreeTab value)
        {
            switch (value)
            {
                case ESpaceTreeTab.All:
                    return "All";
                case ESpaceTreeTab.Tutorials:
                    return "Tutorials";
                case ESpaceTreeTab.Logic:
                    return "Logic";
                case ESpaceTreeTab.Tests:
                    return "Tests";
                case ESpaceTreeTab.Data:
                    return "Data";
                case ESpaceTreeTab.Processes:
                    return "Processes";
                case ESpaceTreeTab.Interface:
                    return "Interface";
                default:
                    throw new InvalidOperationException("Unknown value for ESpaceTreeTab: " + value.ToString());
            }
        }

        /// <summary>
        /// The largest mapping: most members read as their name split into words, but a number of
        /// labels use a different word from the member, so the member name cannot be rebuilt from
        /// the label and the label cannot be guessed from the member name.
        /// </summary>
        public static string DisplayName(this ESpaceTreeFolder value)
        {
            switch (value)
            {
                case ESpaceTreeFolder.None:
                    return "None";
                case ESpaceTreeFolder.ServerActions:
                    return "Server Actions";
                case ESpaceTreeFolder.ClientActions:
                    return "Client Actions";
                case ESpaceTreeFolder.TestCases:
                    return "Test Cases";
                case ESpaceTreeFolder.Parameters:
                    return "Parameters";
                case ESpaceTreeFolder.SiteProperties:
                    return "Site Properties";
                case ESpaceTreeFolder.SessionVariables:
                    return "Session Variables";
                case ESpaceTreeFolder.ClientVariables:
                    return "Client Variables";
                case ESpaceTreeFolder.Entities:
                    return "Entities";
                case ESpaceTreeFolder.MetaEntities:
                    return "Meta Entities";
                // Records reads "Structures" while the next case, Structures, reads "XML
                // Structures", so the two member names do not match the labels that share their
                // words.
                case ESpaceTreeFolder.Records:
                    return "Structures";
                case ESpaceTreeFolder.Structures:
                    return "XML Structures";
                // Dependencies reads "References", and the next case reads as another kind of
                // references, so "References" in displayed text points back to Dependencies, not
                // to a member of that name.
                case ESpaceTreeFolder.Dependencies:
                    return "References";
                case ESpaceTreeFolder.Integrations:
                    return "Service Studio References";
                case ESpaceTreeFolder.Timers:
                    return "Timers";
                case ESpaceTreeFolder.Roles:
                    return "Roles";
                case ESpaceTreeFolder.Exceptions:
                    return "Exceptions";
                case ESpaceTreeFolder.Entities_Structures:
                    return "Entities and XML Structures";
                case ESpaceTreeFolder.OutputEntities_Structures:
                    return "Output Structures";
                case ESpaceTreeFolder.Conditions:
                    return "Structure Conditions";
                case ESpaceTreeFolder.OrderBy:
                    return "Order By Rules";
                case ESpaceTreeFolder.TableOperations:
                    return "Table Operations";
                case ESpaceTreeFolder.Images:
                    return "Images";
                case ESpaceTreeFolder.MultilingualLocales:
                    return "Multilingual Locales";
                case ESpaceTreeFolder.Resources:
                    return "Web and File Resources";
                case ESpaceTreeFolder.Scripts:
                    return "Scripts";
                case ESpaceTreeFolder.UIFlows:
                    return "UI Flows";
                case ESpaceTreeFolder.ServiceActions:
                    return "Service Actions";
                case ESpaceTreeFolder.Processes:
                    return "Processes";
                case ESpaceTreeFolder.EntityDiagrams:
                    return "ER Diagrams";
                case ESpaceTreeFolder.ScriptActions:
                    return "Script Actions";
                case ESpaceTreeFolder.TutorialBlocks:
                    return "Tutorial Notes";
                case ESpaceTreeFolder.Tutorials:
                    return "Tutorials";
                case ESpaceTreeFolder.ContextualTutorials:
                    return "Contextual Tutorials";
                case ESpaceTreeFolder.BuiltinScriptActions:
                    return "Builtin Script Actions";
                case ESpaceTreeFolder.Themes:
                    return "Themes";
                // TestStubs reads "Builtin Replacements", with no trace of the member name in the
                // label.
                case ESpaceTreeFolder.TestStubs:
                    return "Builtin Replacements";
                case ESpaceTreeFolder.SOAP:
                    return "SOAP Services";
                case ESpaceTreeFolder.ServerEntities:
                    return "Server References";
                case ESpaceTreeFolder.ClientEntities:
                    return "Client References";
                case ESpaceTreeFolder.ScreenActions:
                    return "Front-end Actions";
                case ESpaceTreeFolder.BasicTypes:
                    return "Basic Types";
                case ESpaceTreeFolder.RecordTypes:
                    return "Structure Types";
                case ESpaceTreeFolder.ListTypes:
                    return "List Types";
                case ESpaceTreeFolder.Views:
                    return "Views";
                default:
                    throw new InvalidOperationException("Unknown value for ESpaceTreeFolder: " + value.ToString());
            }
        }

        /// <summary>
        /// AtStart and OnDemand read as their names split into words.
        /// </summary>
        public static string DisplayName(this DataSourceFetch value)
        {
            switch (value)
            {
                case DataSourceFetch.AtStart:
                    return "At Start";
                case DataSourceFetch.OnDemand:
                    return "On Demand";
                default:
                    throw new InvalidOperationException("Unknown value for DataSourceFetch: " + value.ToString());
            }
        }

        /// <summary>
        /// Each label names the URL form and adds a parenthesised note, "(Classic)" for QueryString
        /// and "(SEO-ready)" for Path.
        /// </summary>
        public static string DisplayName(this URLStructure value)
        {
            switch (value)
            {
                case URLStructure.QueryString:
                    return "Query String (Classic)";
                case URLStructure.Path:
                    return "Path (SEO-ready)";
                default:
                    throw new InvalidOperationException("Unknown value for URLStructure: " + value.ToString());
            }
        }

        /// <summary>
        /// Unspecified reads as its name, and the three tool members read as their names split into
        /// two words.
        /// </summary>
        public static string DisplayName(this CreatedByTool value)
        {
            switch (value)
            {
                case CreatedByTool.Unspecified:
                    return "Unspecified";
                case CreatedByTool.ServiceStudio:
                    return "Service Studio";
                case CreatedByTool.IntegrationStudio:
                    return "Integration Studio";
                case CreatedByTool.IntegrationBuilder:
                    return "Integration Builder";
                default:
                    throw new InvalidOperationException("Unknown value for CreatedByTool: " + value.ToString());
            }
        }
    }
}
