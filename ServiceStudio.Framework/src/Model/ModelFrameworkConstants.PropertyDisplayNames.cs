/*
 * Holds, as compile-time string constants in one nested static class, the display text for the
 * properties of many model element kinds. A member name usually starts with the label of the
 * region that encloses it, with dots turned into underscores, then names a property; the value is
 * the text for that property. Many values repeat across kinds, such as the five audit texts and
 * "Name", so a value alone never identifies its owner. Values come in two styles, readable phrases
 * with spaces and compact identifier-like words, and the two never compare equal. There is no
 * state and no call order: code simply reads the constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace ServiceStudio.Model
{
    public static partial class ModelFrameworkConstants
    {
        /// <summary>
        /// Static class made only of public const string fields, so it has no instances, no
        /// constructor, no mutable state and nothing to initialize in any order. Being const, each
        /// value is copied into the compiled code of every assembly that reads it, so changing a
        /// text here takes effect elsewhere only after those assemblies are rebuilt. The compiler
        /// requires every member name in this class to be unique. A constant added under a region
        /// label that appears twice still clashes with a member of the same name in the other
        /// region.
        /// </summary>
        public static class PropertyDisplayNames
        {
            #region WebWidgets.AbstractTopLevelWidgetWithParentEditRecord

            /// <summary>
            /// Holds the identifier-like form, with no spaces, and the text equals the member's
            /// last name segment. The readable properties of this same region label, such as
            /// "Validation Parent", sit in a second region with the same label further down.
            /// Regions only fold code in editors, so the split changes nothing at compile time.
            /// WebWidgets_WebBlockInstance_PreviousParentEditRecordValue carries the same text, so
            /// comparing against this value cannot tell the two owners apart.
            /// </summary>
            public const string WebWidgets_AbstractTopLevelWidgetWithParentEditRecord_PreviousParentEditRecordValue = "PreviousParentEditRecordValue";

            #endregion
            
            #region WebWidgets.EditRecord

            /// <summary>
            /// "PreviousTypeValue" is one of the most repeated identifier-like texts in the class:
            /// it ends many Variables groups and also DataTable, DataSetImplicitParameter, the
            /// attribute groups, CalculatedAttribute, AggregateAttribute and several Nodes groups.
            /// String equality in C# compares characters, not which constant a value came from. So
            /// a lookup keyed on this text returns one entry for all of those owners, and any code
            /// that needs the owner has to carry it separately.
            /// </summary>
            public const string WebWidgets_EditRecord_PreviousTypeValue = "PreviousTypeValue";

            #endregion
            
            #region WebWidgets.ComboBox

            /// <summary>
            /// The five ComboBox constants in this block each hold text equal to their own last
            /// name segment. The readable ComboBox properties they pair with, such as "Source
            /// Entity" and "Source Attribute", sit in a second WebWidgets.ComboBox region further
            /// down. In that region the SourceAttributeParent text is "Source Entity", which shows
            /// that the identifier-like and readable forms of one property can differ in words as
            /// well as spacing.
            /// </summary>
            public const string WebWidgets_ComboBox_PreviousSourceAttributeParentValue = "PreviousSourceAttributeParentValue";

            /// <summary>
            /// Holds the same text as WebWidgets_ListBox_PreviousSourceAttributeValue, so
            /// string.Equals between the two returns true even though they belong to different
            /// widget groups. The Identifier variants two and four members below differ by the
            /// inserted word "Identifier", so an ordinal StartsWith("PreviousSource") check matches
            /// all five ComboBox Previous values at once and cannot single one out.
            /// </summary>
            public const string WebWidgets_ComboBox_PreviousSourceAttributeValue = "PreviousSourceAttributeValue";

            public const string WebWidgets_ComboBox_PreviousSourceAttributeRecordValue = "PreviousSourceAttributeRecordValue";

            /// <summary>
            /// Differs from PreviousSourceAttributeRecordValue only by "Identifier" after "Source".
            /// For example,
            /// "PreviousSourceIdentifierAttributeRecordValue".Contains("AttributeRecordValue") is
            /// true, and so is the same test on the shorter sibling. Only a full ordinal equality
            /// test, or an exact dictionary key, separates the two texts.
            /// </summary>
            public const string WebWidgets_ComboBox_PreviousSourceIdentifierAttributeRecordValue = "PreviousSourceIdentifierAttributeRecordValue";

            public const string WebWidgets_ComboBox_PreviousSourceIdentifierAttributeValue = "PreviousSourceIdentifierAttributeValue";
            
            #endregion
            
            #region WebWidgets.ListBox

            /// <summary>
            /// Same text as WebWidgets_ComboBox_PreviousSourceAttributeValue. The ListBox group
            /// adds PreviousSelectionAttributeValue, which has no ComboBox counterpart. In the
            /// later ListBox region the readable SourceAttributeParent constant keeps the
            /// identifier-like text "SourceAttributeParent", while the ComboBox one reads "Source
            /// Entity".
            /// </summary>
            public const string WebWidgets_ListBox_PreviousSourceAttributeValue = "PreviousSourceAttributeValue";

            public const string WebWidgets_ListBox_PreviousSelectionAttributeValue = "PreviousSelectionAttributeValue";
            
            #endregion
            
            #region WebWidgets.Image

            /// <summary>
            /// "PreviousActualImageValue" is shared with
            /// TutorialWidgets_Image_PreviousActualImageValue. The readable ActualImage members in
            /// both groups, and in WebWidgets_ReferenceImage, carry "Image". That text is not
            /// "Icon", which many members named Image carry instead, so a member's name suffix does
            /// not predict its text.
            /// </summary>
            public const string WebWidgets_Image_PreviousActualImageValue = "PreviousActualImageValue";

            /// <summary>
            /// "PreviousAttributeValue" also ends QueryOrderByAttribute, AttributeReference and
            /// RecordLiteralField, so four constants from four unrelated groups compare equal. Each
            /// of those groups pairs it with a readable Attribute member whose text is "Attribute".
            /// </summary>
            public const string WebWidgets_Image_PreviousAttributeValue = "PreviousAttributeValue";
            
            #endregion
            
            #region WebWidgets.PlaceholderArgument

            /// <summary>
            /// "PreviousPlaceholderValue" is carried by four constants: this one,
            /// NRWebWidgets_PlaceholderArgument, WebWidgets_ReferencePlaceholderArgument and
            /// NRWebWidgets_ReferencePlaceholderArgument. Each pairs with a Placeholder member
            /// whose text is "Placeholder", and the identifier-like text starts with that same
            /// word, so a StartsWith("Placeholder") test does not match it; the word "Previous"
            /// comes first.
            /// </summary>
            public const string WebWidgets_PlaceholderArgument_PreviousPlaceholderValue = "PreviousPlaceholderValue";
            
            #endregion
            
            #region WebWidgets.AbstractWebBlockInstance

            /// <summary>
            /// "PreviousSourceWebBlockValue" is shared by four constants across the WebWidgets and
            /// NRWebWidgets instance groups and their reference forms. The readable partners differ
            /// in words, not only spacing: the WebWidgets forms read "Source Web Block" and the
            /// NRWebWidgets forms read "Source Block", yet the identifier-like text keeps
            /// "WebBlock" in every case.
            /// </summary>
            public const string WebWidgets_AbstractWebBlockInstance_PreviousSourceWebBlockValue = "PreviousSourceWebBlockValue";
            
            #endregion
            
            #region WebWidgets.WebBlockInstance

            /// <summary>
            /// Equal to
            /// WebWidgets_AbstractTopLevelWidgetWithParentEditRecord_PreviousParentEditRecordValue.
            /// Its readable partner WebWidgets_WebBlockInstance_ParentEditRecord reads "Validation
            /// Parent", the same text as the top-level widget's ParentEditRecord, so both forms of
            /// the pair coincide across the two groups.
            /// </summary>
            public const string WebWidgets_WebBlockInstance_PreviousParentEditRecordValue = "PreviousParentEditRecordValue";
            
            #endregion
            
            #region NRWebWidgets.PlaceholderArgument

            /// <summary>
            /// Same text as WebWidgets_PlaceholderArgument_PreviousPlaceholderValue; the NR prefix
            /// exists only in the member name and leaves the value unchanged.
            /// </summary>
            public const string NRWebWidgets_PlaceholderArgument_PreviousPlaceholderValue = "PreviousPlaceholderValue";
            
            #endregion
            
            #region NRWebWidgets.WebBlockInstance

            /// <summary>
            /// Keeps "WebBlock" in its text even though the readable
            /// NRWebWidgets_WebBlockInstance_SourceWebBlock reads "Source Block". So the
            /// identifier-like text cannot be derived from the readable one by removing spaces:
            /// "Source Block" with spaces removed is "SourceBlock".
            /// </summary>
            public const string NRWebWidgets_WebBlockInstance_PreviousSourceWebBlockValue = "PreviousSourceWebBlockValue";
            
            #endregion
            
            #region JavaScript

            /// <summary>
            /// A member named Value whose text is "JavaScript", with a capital S.
            /// NRNodes_JavascriptNode_JavascriptSource and JsSource carry the same text, though
            /// their names spell "Javascript" in lower case. C# == on strings is ordinal and
            /// case-sensitive, so "Javascript" would not match any of them.
            /// </summary>
            public const string JavaScript_Value = "JavaScript";

            /// <summary>
            /// First of the five audit texts, "Created By", "Last Modified By", "Last Modified
            /// Date", "Last Merged By" and "Last Merged Date", which recur with the same spelling
            /// in dozens of groups below. The unprefixed tail constant CreatedBy also holds
            /// "Created By". For example, JavaScript_CreatedBy == CreatedBy is true, and both equal
            /// Nodes_Comment_CreatedBy.
            /// </summary>
            public const string JavaScript_CreatedBy = "Created By";

            /// <summary>
            /// "Last Modified By" and "Last Modified Date" share the prefix "Last Modified", which
            /// is exactly the text of the unprefixed tail constant LastModified. For instance,
            /// JavaScript_LastModifiedBy.StartsWith(LastModified) returns true, while
            /// JavaScript_LastModifiedBy == LastModified returns false. An equality check therefore
            /// keeps the three apart, and a prefix check merges them.
            /// </summary>
            public const string JavaScript_LastModifiedBy = "Last Modified By";

            public const string JavaScript_LastModifiedDate = "Last Modified Date";

            /// <summary>
            /// The merge pair follows the same pattern as the modify pair. "Last Merged By" and
            /// "Last Merged Date" both start with "Last Merge", the text of the tail constant
            /// LastMerge, so a prefix test against LastMerge matches both, and an ordinal equality
            /// test matches neither.
            /// </summary>
            public const string JavaScript_LastMergedBy = "Last Merged By";

            public const string JavaScript_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region InteractionScript

            /// <summary>
            /// Single-member group; the member is named Value like JavaScript_Value and
            /// RichJavaScript_Value, but the three texts differ, so the name Value says nothing
            /// about the text it carries.
            /// </summary>
            public const string InteractionScript_Value = "Interaction Script";
            
            #endregion
            
            #region RichJavaScript

            /// <summary>
            /// "On Render JavaScript" contains "JavaScript" as its final word, so JavaScript_Value
            /// is a substring of this text. A Contains or EndsWith test against JavaScript_Value
            /// matches both constants, and an equality test matches only one.
            /// </summary>
            public const string RichJavaScript_Value = "On Render JavaScript";
            
            #endregion
            
            #region EspaceConfigurations

            /// <summary>
            /// Another member named Value, here with the text "Extensibility Configurations", which
            /// shares no word with the member name.
            /// </summary>
            public const string EspaceConfigurations_Value = "Extensibility Configurations";

            /// <summary>
            /// "HasSyntaxErrors" is the identifier-like text of three constants, this one,
            /// Script_HasSyntaxErrors and NRNodes_JavascriptNode_HasSyntaxErrors, so all three
            /// compare equal. It has no readable counterpart with spaces anywhere in the class.
            /// </summary>
            public const string EspaceConfigurations_HasSyntaxErrors = "HasSyntaxErrors";
            
            #endregion
            
            #region WebStyleSheet

            /// <summary>
            /// Includes a trailing question mark as part of the text, so an ordinal comparison
            /// needs the "?" too: "Comes from elsewhere" without it does not match.
            /// </summary>
            public const string WebStyleSheet_ComesFromElsewhere = "Comes from elsewhere?";

            /// <summary>
            /// "Style Sheet" is carried by seven constants: CssSource, FinalCssSource and
            /// UserCssSource here, InvisibleWebStyleSheet_Value, ReferenceWebStyleSheet_Value and
            /// UserValue, and ReferenceInvisibleWebStyleSheet_Value. A lookup from this text back
            /// to one member is therefore ambiguous even inside this single group. It differs from
            /// "Style Classes", which the widget groups use.
            /// </summary>
            public const string WebStyleSheet_CssSource = "Style Sheet";

            public const string WebStyleSheet_FinalCssSource = "Style Sheet";

            public const string WebStyleSheet_UserCssSource = "Style Sheet";

            /// <summary>
            /// Parentheses belong to the text. The same "(Theme Editor)" sits in
            /// ReferenceWebStyleSheet_GeneratedValue, so the Generated members of both style sheet
            /// groups compare equal, just as their Css/User members do through "Style Sheet".
            /// </summary>
            public const string WebStyleSheet_GeneratedCssSource = "(Theme Editor)";

            public const string WebStyleSheet_CreatedBy = "Created By";

            public const string WebStyleSheet_LastModifiedBy = "Last Modified By";

            public const string WebStyleSheet_LastModifiedDate = "Last Modified Date";

            public const string WebStyleSheet_LastMergedBy = "Last Merged By";

            public const string WebStyleSheet_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region InvisibleWebStyleSheet

            /// <summary>
            /// The invisible variant reuses "Style Sheet" for its Value member and then repeats the
            /// five audit texts, so all six of its values also appear in WebStyleSheet.
            /// </summary>
            public const string InvisibleWebStyleSheet_Value = "Style Sheet";

            public const string InvisibleWebStyleSheet_CreatedBy = "Created By";

            public const string InvisibleWebStyleSheet_LastModifiedBy = "Last Modified By";

            public const string InvisibleWebStyleSheet_LastModifiedDate = "Last Modified Date";

            public const string InvisibleWebStyleSheet_LastMergedBy = "Last Merged By";

            public const string InvisibleWebStyleSheet_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region ReferenceWebStyleSheet

            /// <summary>
            /// Value and UserValue here both read "Style Sheet", and GeneratedValue below reads
            /// "(Theme Editor)". The three values therefore match the text of the CssSource,
            /// UserCssSource and GeneratedCssSource members of WebStyleSheet one for one, under
            /// different member names.
            /// </summary>
            public const string ReferenceWebStyleSheet_Value = "Style Sheet";

            public const string ReferenceWebStyleSheet_UserValue = "Style Sheet";

            public const string ReferenceWebStyleSheet_GeneratedValue = "(Theme Editor)";
            
            #endregion
            
            #region ReferenceInvisibleWebStyleSheet

            /// <summary>
            /// Single-member group whose text is again "Style Sheet", the seventh and last constant
            /// in the class carrying it.
            /// </summary>
            public const string ReferenceInvisibleWebStyleSheet_Value = "Style Sheet";
            
            #endregion
            
            #region ReferenceStyleSheetImage

            /// <summary>
            /// "Image" here is distinct from "Icon", which most members named Image in this class
            /// carry; for example, ReferenceStaticRecord_Image reads "Icon".
            /// WebWidgets_Image_ActualImage, WebWidgets_ReferenceImage_ActualImage and
            /// TutorialWidgets_Image_ActualImage read "Image" like this one.
            /// </summary>
            public const string ReferenceStyleSheetImage_Image = "Image";
            
            #endregion
            
            #region ReferenceStyleSheetResource

            /// <summary>
            /// "Resource" is a whole word here and also a prefix of "Resource Name" and "Resource
            /// Content" further down, so only equality, not StartsWith, picks this constant out.
            /// </summary>
            public const string ReferenceStyleSheetResource_Resource = "Resource";

            #endregion
            
            #region ESpace

            /// <summary>
            /// "DBMS" is all capitals in both the member name and the text; ordinal comparison
            /// would not match "Dbms".
            /// </summary>
            public const string ESpace_DBMS = "DBMS";

            /// <summary>
            /// Readable "Is User Provider" sits next to the identifier-like UserProviderESpaceKey
            /// two members below; the group mixes both styles, so the text alone shows which style
            /// a member uses.
            /// </summary>
            public const string ESpace_IsUserProvider = "Is User Provider";

            /// <summary>
            /// Ends with a lower-case "module"; ordinal comparison treats "User Provider Module" as
            /// different text. Its member name says ESpaceName while the text says module, so the
            /// member name and the text do not share that word.
            /// </summary>
            public const string ESpace_UserProviderESpaceName = "User Provider module";

            /// <summary>
            /// Identifier-like text equal to the member's last name segment. It sits beside the
            /// readable UserProviderESpaceName, so the two constants describing one provider use
            /// different text styles.
            /// </summary>
            public const string ESpace_UserProviderESpaceKey = "UserProviderESpaceKey";

            /// <summary>
            /// The text "Uses Cache" drops the word "Licensed" that the member name carries, so the
            /// text cannot be rebuilt from the name.
            /// </summary>
            public const string ESpace_UsesLicensedCache = "Uses Cache";

            /// <summary>
            /// Member named Image, text "Icon". The same mapping from an Image member to "Icon"
            /// recurs in Reference, CustomClient, CustomService, the action, process and screen
            /// groups and several reference groups.
            /// </summary>
            public const string ESpace_Image = "Icon";

            /// <summary>
            /// Both DefaultTheme and DefaultThemeNewRuntime carry "Default Theme", so the two theme
            /// properties cannot be told apart by text. Their Previous partners further down do
            /// differ: PreviousDefaultThemeValue and PreviousDefaultThemeNewRuntimeValue.
            /// </summary>
            public const string ESpace_DefaultTheme = "Default Theme";

            public const string ESpace_DefaultThemeNewRuntime = "Default Theme";

            /// <summary>
            /// The text starts with a lower-case "j" while the member name uses "JQuery";
            /// Reference_JQueryVersion carries the same "jQuery Version", so those two constants
            /// compare equal.
            /// </summary>
            public const string ESpace_JQueryVersion = "jQuery Version";

            public const string ESpace_DefaultScreen = "Default Screen";

            public const string ESpace_SplashScreen = "Splash Screen";

            /// <summary>
            /// Text "Global Exception Handler" uses "Exception" where the member name says "Error".
            /// Its Previous partner, PreviousGlobalErrorHandlerValue, follows the member name
            /// instead, so that partner's text has "Error" in it.
            /// </summary>
            public const string ESpace_GlobalErrorHandler = "Global Exception Handler";

            /// <summary>
            /// Contains an apostrophe in "Theme's"; the character is a plain ASCII quote inside the
            /// literal and must match exactly under ordinal comparison.
            /// </summary>
            public const string ESpace_UseThemeErrorHandler = "Use the Default Theme's Error Handler";

            public const string ESpace_DefaultTransition = "Default Transition";

            /// <summary>
            /// "Server Request Timeout" is carried by three constants: this one,
            /// NRFlows_DataScreenActionFlow_Timeout and Nodes_ExecuteAction_Timeout. Other Timeout
            /// members use other texts, "Timeout", "Timeout in Minutes" or "Timeout in Seconds", so
            /// a member name ending in Timeout does not fix its text.
            /// </summary>
            public const string ESpace_Timeout = "Server Request Timeout";

            /// <summary>
            /// First of the validator message texts. The member names end in Msg and the texts do
            /// not; "Mandatory Input" is the only one of the eleven texts that does not start with
            /// "Invalid ".
            /// </summary>
            public const string ESpace_MandatoryValidatorMsg = "Mandatory Input";

            public const string ESpace_IntegerValidatorMsg = "Invalid Integer";

            public const string ESpace_DecimalValidatorMsg = "Invalid Decimal";

            public const string ESpace_CurrencyValidatorMsg = "Invalid Currency";

            /// <summary>
            /// "Invalid Date" is a prefix of "Invalid DateTime" two members below. For example,
            /// ESpace_DateTimeValidatorMsg.StartsWith(ESpace_DateValidatorMsg) is true, so only an
            /// equality test separates the two messages.
            /// </summary>
            public const string ESpace_DateValidatorMsg = "Invalid Date";

            public const string ESpace_TimeValidatorMsg = "Invalid Time";

            /// <summary>
            /// Written "DateTime" with no space, unlike the separate "Date" and "Time" texts above;
            /// a search for "Invalid Date Time" with a space finds nothing.
            /// </summary>
            public const string ESpace_DateTimeValidatorMsg = "Invalid DateTime";

            public const string ESpace_TextValidatorMsg = "Invalid Text";

            /// <summary>
            /// The text says "Invalid Phone" while the member name says PhoneNumber, so the text
            /// drops the word "Number".
            /// </summary>
            public const string ESpace_PhoneNumberValidatorMsg = "Invalid Phone";

            /// <summary>
            /// "Invalid Numeric Password" is the longest of the Invalid texts and shares no prefix
            /// beyond "Invalid " with the others.
            /// </summary>
            public const string ESpace_NumericPasswordValidatorMsg = "Invalid Numeric Password";

            public const string ESpace_EmailValidatorMsg = "Invalid Email";

            /// <summary>
            /// Upgrade texts come in two families: "Upgrade Complete" stands alone, while "Upgrade
            /// Failed" prefixes three texts (plain, "on Resources" and "on Data Model").
            /// StartsWith(ESpace_UpgradeFailedMsg) therefore returns true for three constants.
            /// </summary>
            public const string ESpace_UpgradeCompleteMsg = "Upgrade Complete";

            public const string ESpace_UpgradeFailedMsg = "Upgrade Failed";

            public const string ESpace_UpgradeFailedOnResourcesMsg = "Upgrade Failed on Resources";

            public const string ESpace_UpgradeFailedOnDataModelMsg = "Upgrade Failed on Data Model";

            /// <summary>
            /// "Upgrade Required" is a prefix of "Upgrade Required with Data Loss"; as with the
            /// failure texts, an equality test picks one and a StartsWith test picks both.
            /// </summary>
            public const string ESpace_UpgradeRequiredMsg = "Upgrade Required";

            public const string ESpace_UpgradeRequiredDataLossMsg = "Upgrade Required with Data Loss";

            /// <summary>
            /// The three SMS default texts each start with "Default " and carry the same word
            /// pattern as the non-default texts "Encoding", "Phone Slot" and "Delivery Report" used
            /// by the SMS node groups. They are not equal to them: "Default Delivery Report"
            /// differs from "Delivery Report".
            /// </summary>
            public const string ESpace_DefaultSMSEncoding = "Default SMS Encoding";

            public const string ESpace_DefaultSMSSlot = "Default SMS Slot";

            public const string ESpace_DefaultDeliveryReport = "Default Delivery Report";

            /// <summary>
            /// "Use Cookies" is a readable text unrelated to the cache texts; it shares no prefix
            /// with "Uses Cache" apart from "Use".
            /// </summary>
            public const string ESpace_UseCookies = "Use Cookies";

            /// <summary>
            /// "Is Multi-tenant" contains a hyphen that the member name lacks. The same text sits
            /// in Variables_SiteProperty_IsMultitenant, AbstractEntity_IsMultitenant and
            /// Timer_IsMultitenant, so four constants compare equal.
            /// </summary>
            public const string ESpace_IsMultitenant = "Is Multi-tenant";

            /// <summary>
            /// Readable text identical in words to its member name once spaces are added; the same
            /// rule holds for WebServicesNamespace below.
            /// </summary>
            public const string ESpace_WebScreenRenderingMode = "Web Screen Rendering Mode";

            public const string ESpace_WebServicesNamespace = "Web Services Namespace";

            /// <summary>
            /// "Is In Isolated" follows its member name word for word with spaces inserted.
            /// </summary>
            public const string ESpace_IsInIsolated = "Is In Isolated";

            /// <summary>
            /// Identifier-like text equal to the member's last name segment; it keeps the
            /// upper-case "SU" pair and has no readable counterpart in the class.
            /// </summary>
            public const string ESpace_IsSUFree = "IsSUFree";

            /// <summary>
            /// "CreatedByTool" has no spaces, so it neither equals nor starts with the audit text
            /// "Created By". Reference_CreatedByTool carries the same identifier-like text.
            /// </summary>
            public const string ESpace_CreatedByTool = "CreatedByTool";

            /// <summary>
            /// "Description" is one of the most repeated texts in the class, with well over fifty
            /// constants carrying it, so it identifies a property kind but never an owner.
            /// </summary>
            public const string ESpace_Description = "Description";

            /// <summary>
            /// "Name" is even more widely shared than "Description". Several groups also add the
            /// identifier-like pair CustomName and CustomNameIsSuffix, whose texts start with
            /// "Custom" and so never start with "Name".
            /// </summary>
            public const string ESpace_Name = "Name";

            /// <summary>
            /// The five Previous members in this block pair with DefaultTheme,
            /// DefaultThemeNewRuntime, DefaultScreen, SplashScreen and GlobalErrorHandler. In every
            /// case the text is "Previous", then the member name of its partner, then "Value", with
            /// no spaces.
            /// </summary>
            public const string ESpace_PreviousDefaultThemeValue = "PreviousDefaultThemeValue";

            public const string ESpace_PreviousDefaultThemeNewRuntimeValue = "PreviousDefaultThemeNewRuntimeValue";

            public const string ESpace_PreviousDefaultScreenValue = "PreviousDefaultScreenValue";

            public const string ESpace_PreviousSplashScreenValue = "PreviousSplashScreenValue";

            public const string ESpace_PreviousGlobalErrorHandlerValue = "PreviousGlobalErrorHandlerValue";
            
            #endregion
            
            #region InitialMetadata

            /// <summary>
            /// Identifier-like text; its only region holds this single member.
            /// </summary>
            public const string InitialMetadata_TypeName = "TypeName";
            
            #endregion
            
            #region AbstractModelFolder

            /// <summary>
            /// Identifier-like text in a group that otherwise carries readable Description and Name
            /// texts, so the group mixes both styles.
            /// </summary>
            public const string AbstractModelFolder_ESpaceTreeFolder = "ESpaceTreeFolder";

            public const string AbstractModelFolder_Description = "Description";

            public const string AbstractModelFolder_Name = "Name";

            /// <summary>
            /// This region is labelled AbstractModelFolder but also holds members prefixed
            /// ModelFolder_ and ReferenceModelFolder_, so region labels do not always match member
            /// prefixes. The audit texts repeat unchanged for both prefixes.
            /// </summary>
            public const string ModelFolder_CreatedBy = "Created By";

            public const string ModelFolder_LastModifiedBy = "Last Modified By";

            public const string ModelFolder_LastModifiedDate = "Last Modified Date";

            public const string ModelFolder_LastMergedBy = "Last Merged By";

            public const string ModelFolder_LastMergedDate = "Last Merged Date";

            public const string ReferenceModelFolder_CreatedBy = "Created By";

            public const string ReferenceModelFolder_LastModifiedBy = "Last Modified By";

            public const string ReferenceModelFolder_LastModifiedDate = "Last Modified Date";

            public const string ReferenceModelFolder_LastMergedBy = "Last Merged By";

            public const string ReferenceModelFolder_LastMergedDate = "Last Merged Date";

            /// <summary>
            /// "OriginalKey" is identifier-like while "Original Name" two members below has a
            /// space; the two share no prefix beyond "Original". The quartet OriginalKey, Original
            /// Name, FullSignatureHash and CompatibilitySignatureHash recurs with the same texts in
            /// every Reference-style group that has it.
            /// </summary>
            public const string ReferenceModelFolder_OriginalKey = "OriginalKey";

            public const string ReferenceModelFolder_OriginalName = "Original Name";

            /// <summary>
            /// Both hash texts are identifier-like and end with "SignatureHash", so
            /// EndsWith("SignatureHash") matches both, while equality keeps them apart.
            /// </summary>
            public const string ReferenceModelFolder_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceModelFolder_CompatibilitySignatureHash = "CompatibilitySignatureHash";
            
            #endregion
            
            #region TestCaseFolder

            /// <summary>
            /// The TestCaseFolder label appears twice in the class; its Folder member, with the
            /// text "Folder", sits in the second region near the end, where a run of Folder members
            /// all share that one text.
            /// </summary>
            public const string TestCaseFolder_Description = "Description";

            public const string TestCaseFolder_Name = "Name";

            public const string TestCaseFolder_CreatedBy = "Created By";

            public const string TestCaseFolder_LastModifiedBy = "Last Modified By";

            public const string TestCaseFolder_LastModifiedDate = "Last Modified Date";

            public const string TestCaseFolder_LastMergedBy = "Last Merged By";

            public const string TestCaseFolder_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region AbstractCustomEvent

            /// <summary>
            /// "Is Mandatory" has a space. AttributeMapping_IsMandatory carries "IsMandatory" with
            /// no space, and under the default ordinal comparison those two texts are unequal.
            /// Variables_AbstractInputParameter_IsMandatory and AbstractAttribute_IsMandatory use
            /// the spaced form.
            /// </summary>
            public const string AbstractCustomEvent_IsMandatory = "Is Mandatory";

            public const string AbstractCustomEvent_Description = "Description";

            public const string AbstractCustomEvent_Name = "Name";

            /// <summary>
            /// A member prefixed ReferenceWebBlockCustomEvent_ inside the AbstractCustomEvent
            /// region; the name is used as it stands, and its text is the shared "OriginalKey".
            /// </summary>
            public const string ReferenceWebBlockCustomEvent_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region AbstractVariable

            public const string AbstractVariable_Name = "Name";
            
            #endregion
            
            #region Variables.AbstractGlobalVariable

            /// <summary>
            /// "Default Value" has a space. ReferenceArgument_DefaultValue further down carries
            /// "DefaultValue" with none, so the two are unequal, though both sit on members named
            /// DefaultValue.
            /// </summary>
            public const string Variables_AbstractGlobalVariable_DefaultValue = "Default Value";

            public const string Variables_AbstractGlobalVariable_Description = "Description";

            public const string Variables_AbstractGlobalVariable_CreatedBy = "Created By";

            public const string Variables_AbstractGlobalVariable_LastModifiedBy = "Last Modified By";

            public const string Variables_AbstractGlobalVariable_LastModifiedDate = "Last Modified Date";

            public const string Variables_AbstractGlobalVariable_LastMergedBy = "Last Merged By";

            public const string Variables_AbstractGlobalVariable_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Variables.AbstractGlobalClientVariable

            /// <summary>
            /// The client-variable group repeats the seven texts of
            /// Variables.AbstractGlobalVariable one for one, so each member here compares equal to
            /// its namesake there.
            /// </summary>
            public const string Variables_AbstractGlobalClientVariable_DefaultValue = "Default Value";

            public const string Variables_AbstractGlobalClientVariable_Description = "Description";

            public const string Variables_AbstractGlobalClientVariable_CreatedBy = "Created By";

            public const string Variables_AbstractGlobalClientVariable_LastModifiedBy = "Last Modified By";

            public const string Variables_AbstractGlobalClientVariable_LastModifiedDate = "Last Modified Date";

            public const string Variables_AbstractGlobalClientVariable_LastMergedBy = "Last Merged By";

            public const string Variables_AbstractGlobalClientVariable_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Variables.AbstractVariableWithoutStorage

            public const string Variables_AbstractVariableWithoutStorage_Description = "Description";
            
            #endregion
            
            #region Variables.AbstractReferenceParameter

            /// <summary>
            /// First of the recurring type triples. Type and TypeDataType both carry "Data Type",
            /// and TypeRecordDefinition carries "Record Definition", so two members of one group
            /// already share a text. The triple closes with PreviousTypeValue. Some groups break
            /// this pattern: DataTable and DataSetImplicitParameter use "Type" for the first two,
            /// and Nodes_ExcelToRecordList and WebWidgets_EditRecord use "Record Definition" for
            /// all three.
            /// </summary>
            public const string Variables_AbstractReferenceParameter_Type = "Data Type";

            /// <summary>
            /// Same text as the Type member above it; a reverse lookup from "Data Type" to a member
            /// name returns two candidates within this group alone.
            /// </summary>
            public const string Variables_AbstractReferenceParameter_TypeDataType = "Data Type";

            /// <summary>
            /// "Record Definition" also ends nearly every DataType pair in the class, including
            /// ListType, Argument, TypeConversion and the widget MasterEntity triples, which makes
            /// it one of the most shared texts.
            /// </summary>
            public const string Variables_AbstractReferenceParameter_TypeRecordDefinition = "Record Definition";

            public const string Variables_AbstractReferenceParameter_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.ReferenceParameter

            /// <summary>
            /// Audit texts again; they repeat in the same order in most groups that carry them,
            /// though order has no effect on the values.
            /// </summary>
            public const string Variables_ReferenceParameter_CreatedBy = "Created By";

            public const string Variables_ReferenceParameter_LastModifiedBy = "Last Modified By";

            public const string Variables_ReferenceParameter_LastModifiedDate = "Last Modified Date";

            public const string Variables_ReferenceParameter_LastMergedBy = "Last Merged By";

            public const string Variables_ReferenceParameter_LastMergedDate = "Last Merged Date";

            /// <summary>
            /// Member name contains "ReferenceReference" and sits in the
            /// Variables.ReferenceParameter region; its text is the shared "OriginalKey".
            /// </summary>
            public const string Variables_ReferenceReferenceParameter_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region Variables.AbstractNonBuiltinRuntimeProperty

            /// <summary>
            /// The runtime-property type triple repeats the same texts as
            /// Variables.AbstractReferenceParameter: "Data Type" twice and "Record Definition"
            /// once.
            /// </summary>
            public const string Variables_AbstractNonBuiltinRuntimeProperty_Type = "Data Type";

            public const string Variables_AbstractNonBuiltinRuntimeProperty_TypeDataType = "Data Type";

            public const string Variables_AbstractNonBuiltinRuntimeProperty_TypeRecordDefinition = "Record Definition";

            public const string Variables_AbstractNonBuiltinRuntimeProperty_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.CustomRuntimeProperty

            /// <summary>
            /// "Variable" is shared with Assignment_Variable, ReferenceParameterArgument_Variable
            /// and the Variable members of the input widgets, so it marks a property role, not an
            /// owner.
            /// </summary>
            public const string Variables_CustomRuntimeProperty_Variable = "Variable";

            public const string Variables_CustomRuntimeProperty_CreatedBy = "Created By";

            public const string Variables_CustomRuntimeProperty_LastModifiedBy = "Last Modified By";

            public const string Variables_CustomRuntimeProperty_LastModifiedDate = "Last Modified Date";

            public const string Variables_CustomRuntimeProperty_LastMergedBy = "Last Merged By";

            public const string Variables_CustomRuntimeProperty_LastMergedDate = "Last Merged Date";

            /// <summary>
            /// Prefixed ReferenceCustomRuntimeProperty_ inside the CustomRuntimeProperty region;
            /// the text is the shared "OriginalKey".
            /// </summary>
            public const string Variables_ReferenceCustomRuntimeProperty_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region Variables.AbstractScopedVariableWithDefaultValue

            /// <summary>
            /// "Default Value" again; its region holds only this member.
            /// </summary>
            public const string Variables_AbstractScopedVariableWithDefaultValue_DefaultValue = "Default Value";
            
            #endregion
            
            #region Variables.AbstractInputParameter

            /// <summary>
            /// "Is Mandatory" here matches AbstractCustomEvent_IsMandatory and
            /// AbstractAttribute_IsMandatory exactly.
            /// </summary>
            public const string Variables_AbstractInputParameter_IsMandatory = "Is Mandatory";

            /// <summary>
            /// The lambda triple departs from the usual type triple. LambdaParameterType and
            /// LambdaParameterTypeDataType both carry "Lambda Parameter Type", not "Data Type",
            /// while the RecordDefinition member still carries "Record Definition".
            /// </summary>
            public const string Variables_AbstractInputParameter_LambdaParameterType = "Lambda Parameter Type";

            public const string Variables_AbstractInputParameter_LambdaParameterTypeDataType = "Lambda Parameter Type";

            public const string Variables_AbstractInputParameter_LambdaParameterTypeRecordDefinition = "Record Definition";

            /// <summary>
            /// Identifier-like text equal to the member's last name segment; unlike most Previous
            /// texts, it carries a type name with three words, LambdaParameterType.
            /// </summary>
            public const string Variables_AbstractInputParameter_PreviousLambdaParameterTypeValue = "PreviousLambdaParameterTypeValue";
            
            #endregion
            
            #region Variables.AbstractSerializableInputParameter

            /// <summary>
            /// Serializable inputs use the standard type triple plus Description; their texts equal
            /// those of the generic input group below one for one.
            /// </summary>
            public const string Variables_AbstractSerializableInputParameter_Type = "Data Type";

            public const string Variables_AbstractSerializableInputParameter_TypeDataType = "Data Type";

            public const string Variables_AbstractSerializableInputParameter_TypeRecordDefinition = "Record Definition";

            /// <summary>
            /// "Description" placed inside the triple's group; as elsewhere, it matches every other
            /// Description constant.
            /// </summary>
            public const string Variables_AbstractSerializableInputParameter_Description = "Description";

            public const string Variables_AbstractSerializableInputParameter_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.AbstractGenericInputParameter

            /// <summary>
            /// Generic input parameter triple with the same four texts and the same closing
            /// "PreviousTypeValue" as the serializable group above.
            /// </summary>
            public const string Variables_AbstractGenericInputParameter_Type = "Data Type";

            public const string Variables_AbstractGenericInputParameter_TypeDataType = "Data Type";

            public const string Variables_AbstractGenericInputParameter_TypeRecordDefinition = "Record Definition";

            public const string Variables_AbstractGenericInputParameter_Description = "Description";

            public const string Variables_AbstractGenericInputParameter_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.SyntheticInputParameter

            /// <summary>
            /// Identifier-like text for a single-member group; there is no readable form of this
            /// property.
            /// </summary>
            public const string Variables_SyntheticInputParameter_ConcreteInputParameter = "ConcreteInputParameter";
            
            #endregion
            
            #region Variables.AbstractOutputParameter

            /// <summary>
            /// Output parameters here carry only Description; their type triple sits in the generic
            /// output group below.
            /// </summary>
            public const string Variables_AbstractOutputParameter_Description = "Description";
            
            #endregion
            
            #region Variables.AbstractGenericOutputParameter

            /// <summary>
            /// Standard triple with "Data Type" for the first two members.
            /// </summary>
            public const string Variables_AbstractGenericOutputParameter_Type = "Data Type";

            public const string Variables_AbstractGenericOutputParameter_TypeDataType = "Data Type";

            public const string Variables_AbstractGenericOutputParameter_TypeRecordDefinition = "Record Definition";

            public const string Variables_AbstractGenericOutputParameter_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.AbstractQueryParameter

            /// <summary>
            /// The query parameter group combines the type triple, "Test Value", Description and
            /// the five audit texts, and closes with PreviousTypeValue. Its ten readable values all
            /// appear elsewhere in the class.
            /// </summary>
            public const string Variables_AbstractQueryParameter_Type = "Data Type";

            public const string Variables_AbstractQueryParameter_TypeDataType = "Data Type";

            public const string Variables_AbstractQueryParameter_TypeRecordDefinition = "Record Definition";

            /// <summary>
            /// "Test Value" is carried by six constants: this one, the generic input, the reference
            /// generic input, the web reference generic input, DataSetImplicitParameter and
            /// TestAttributeValue.
            /// </summary>
            public const string Variables_AbstractQueryParameter_TestValue = "Test Value";

            public const string Variables_AbstractQueryParameter_Description = "Description";

            public const string Variables_AbstractQueryParameter_CreatedBy = "Created By";

            public const string Variables_AbstractQueryParameter_LastModifiedBy = "Last Modified By";

            public const string Variables_AbstractQueryParameter_LastModifiedDate = "Last Modified Date";

            public const string Variables_AbstractQueryParameter_LastMergedBy = "Last Merged By";

            public const string Variables_AbstractQueryParameter_LastMergedDate = "Last Merged Date";

            public const string Variables_AbstractQueryParameter_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.JSInputParameter

            /// <summary>
            /// The JS input group uses the standard triple and audit texts; its Folder member sits
            /// near the end, as for many groups, and carries "Folder".
            /// </summary>
            public const string Variables_JSInputParameter_Type = "Data Type";

            public const string Variables_JSInputParameter_TypeDataType = "Data Type";

            public const string Variables_JSInputParameter_TypeRecordDefinition = "Record Definition";

            public const string Variables_JSInputParameter_CreatedBy = "Created By";

            public const string Variables_JSInputParameter_LastModifiedBy = "Last Modified By";

            public const string Variables_JSInputParameter_LastModifiedDate = "Last Modified Date";

            public const string Variables_JSInputParameter_LastMergedBy = "Last Merged By";

            public const string Variables_JSInputParameter_LastMergedDate = "Last Merged Date";

            public const string Variables_JSInputParameter_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.JSOutputParameter

            /// <summary>
            /// The JS output group's texts mirror the JS input group's exactly, so each member here
            /// compares equal to its input-side namesake.
            /// </summary>
            public const string Variables_JSOutputParameter_Type = "Data Type";

            public const string Variables_JSOutputParameter_TypeDataType = "Data Type";

            public const string Variables_JSOutputParameter_TypeRecordDefinition = "Record Definition";

            public const string Variables_JSOutputParameter_CreatedBy = "Created By";

            public const string Variables_JSOutputParameter_LastModifiedBy = "Last Modified By";

            public const string Variables_JSOutputParameter_LastModifiedDate = "Last Modified Date";

            public const string Variables_JSOutputParameter_LastMergedBy = "Last Merged By";

            public const string Variables_JSOutputParameter_LastMergedDate = "Last Merged Date";

            public const string Variables_JSOutputParameter_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.SiteProperty

            /// <summary>
            /// "IsReadOnlySiteProperty" is identifier-like and sits amid readable texts;
            /// SessionVariable has the matching "IsReadOnlySessionVariable", and the two differ in
            /// their final word.
            /// </summary>
            public const string Variables_SiteProperty_IsReadOnlySiteProperty = "IsReadOnlySiteProperty";

            public const string Variables_SiteProperty_Type = "Data Type";

            public const string Variables_SiteProperty_TypeDataType = "Data Type";

            public const string Variables_SiteProperty_TypeRecordDefinition = "Record Definition";

            /// <summary>
            /// "Is Secret" exists only on site properties.
            /// </summary>
            public const string Variables_SiteProperty_IsSecret = "Is Secret";

            /// <summary>
            /// Fourth and last constant carrying "Is Multi-tenant".
            /// </summary>
            public const string Variables_SiteProperty_IsMultitenant = "Is Multi-tenant";

            public const string Variables_SiteProperty_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.SessionVariable

            /// <summary>
            /// Identifier-like text, the session counterpart of IsReadOnlySiteProperty.
            /// </summary>
            public const string Variables_SessionVariable_IsReadOnlySessionVariable = "IsReadOnlySessionVariable";

            public const string Variables_SessionVariable_Type = "Data Type";

            public const string Variables_SessionVariable_TypeDataType = "Data Type";

            public const string Variables_SessionVariable_TypeRecordDefinition = "Record Definition";

            public const string Variables_SessionVariable_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.ClientVariable

            /// <summary>
            /// Client variables carry only the type triple and PreviousTypeValue; their Folder
            /// member sits near the end.
            /// </summary>
            public const string Variables_ClientVariable_Type = "Data Type";

            public const string Variables_ClientVariable_TypeDataType = "Data Type";

            public const string Variables_ClientVariable_TypeRecordDefinition = "Record Definition";

            public const string Variables_ClientVariable_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.GenericInputParameter

            /// <summary>
            /// Generic inputs add "Test Value" to the audit texts; the type triple lives in
            /// Variables.AbstractGenericInputParameter above.
            /// </summary>
            public const string Variables_GenericInputParameter_TestValue = "Test Value";

            public const string Variables_GenericInputParameter_CreatedBy = "Created By";

            public const string Variables_GenericInputParameter_LastModifiedBy = "Last Modified By";

            public const string Variables_GenericInputParameter_LastModifiedDate = "Last Modified Date";

            public const string Variables_GenericInputParameter_LastMergedBy = "Last Merged By";

            public const string Variables_GenericInputParameter_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Variables.ReferenceGenericInputParameter

            /// <summary>
            /// "Index" is shared with ReferenceGenericOutputParameter_Index, Links_Condition_Index
            /// and AbstractExternalAttributeValue_Index.
            /// </summary>
            public const string Variables_ReferenceGenericInputParameter_Index = "Index";

            public const string Variables_ReferenceGenericInputParameter_TestValue = "Test Value";

            public const string Variables_ReferenceGenericInputParameter_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region Variables.WebReferenceGenericInputParameter

            public const string Variables_WebReferenceGenericInputParameter_TestValue = "Test Value";

            /// <summary>
            /// Web reference parameters carry texts copied from a service description. "Original
            /// Name", "Original Namespace" and "Original Description" all start with "Original ",
            /// so a StartsWith("Original ") test matches all three and also "Original Default
            /// Value".
            /// </summary>
            public const string Variables_WebReferenceGenericInputParameter_OriginalName = "Original Name";

            /// <summary>
            /// The text "Send Default Value" shares no word with the member name's "Behavior".
            /// WebReferenceStructureAttribute_DefaultValueBehavior carries the same text.
            /// </summary>
            public const string Variables_WebReferenceGenericInputParameter_DefaultValueBehavior = "Send Default Value";

            public const string Variables_WebReferenceGenericInputParameter_OriginalDefaultValue = "Original Default Value";

            /// <summary>
            /// "Min. Occurrences" and "Max. Occurrences" include a period after the abbreviation,
            /// so "Min Occurrences" without it does not compare equal.
            /// </summary>
            public const string Variables_WebReferenceGenericInputParameter_MinOccurs = "Min. Occurrences";

            public const string Variables_WebReferenceGenericInputParameter_MaxOccurs = "Max. Occurrences";

            /// <summary>
            /// "Nillable" is a single word with no readable variant, shared with the output and
            /// structure attribute groups.
            /// </summary>
            public const string Variables_WebReferenceGenericInputParameter_Nillable = "Nillable";

            /// <summary>
            /// Member name writes "NameSpace" with a capital S, and the text writes "Original
            /// Namespace" with a lower-case s. WebReferenceStructure_OriginalNamespace carries the
            /// same text.
            /// </summary>
            public const string Variables_WebReferenceGenericInputParameter_OriginalNameSpace = "Original Namespace";

            public const string Variables_WebReferenceGenericInputParameter_OriginalDescription = "Original Description";
            
            #endregion
            
            #region Variables.CustomActionInput

            /// <summary>
            /// "CustomObjectImplKey" is identifier-like and recurs in every Custom group, from
            /// entities and structures to actions, widgets and clients, so all of those compare
            /// equal.
            /// </summary>
            public const string Variables_CustomActionInput_CustomObjectImplKey = "CustomObjectImplKey";

            public const string Variables_CustomActionInput_CreatedBy = "Created By";

            public const string Variables_CustomActionInput_LastModifiedBy = "Last Modified By";

            public const string Variables_CustomActionInput_LastModifiedDate = "Last Modified Date";

            public const string Variables_CustomActionInput_LastMergedBy = "Last Merged By";

            public const string Variables_CustomActionInput_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Variables.GenericOutputParameter

            /// <summary>
            /// Generic outputs carry only the audit texts here.
            /// </summary>
            public const string Variables_GenericOutputParameter_CreatedBy = "Created By";

            public const string Variables_GenericOutputParameter_LastModifiedBy = "Last Modified By";

            public const string Variables_GenericOutputParameter_LastModifiedDate = "Last Modified Date";

            public const string Variables_GenericOutputParameter_LastMergedBy = "Last Merged By";

            public const string Variables_GenericOutputParameter_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Variables.ReferenceGenericOutputParameter

            /// <summary>
            /// Same "Index" text as the generic input reference group.
            /// </summary>
            public const string Variables_ReferenceGenericOutputParameter_Index = "Index";

            public const string Variables_ReferenceGenericOutputParameter_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region Variables.WebReferenceGenericOutputParameter

            /// <summary>
            /// Web reference output metadata mirrors the input side except that the output lacks
            /// the two default-value members and "Test Value".
            /// </summary>
            public const string Variables_WebReferenceGenericOutputParameter_OriginalName = "Original Name";

            public const string Variables_WebReferenceGenericOutputParameter_MinOccurs = "Min. Occurrences";

            public const string Variables_WebReferenceGenericOutputParameter_MaxOccurs = "Max. Occurrences";

            public const string Variables_WebReferenceGenericOutputParameter_Nillable = "Nillable";

            public const string Variables_WebReferenceGenericOutputParameter_OriginalNameSpace = "Original Namespace";

            public const string Variables_WebReferenceGenericOutputParameter_OriginalDescription = "Original Description";
            
            #endregion
            
            #region Variables.CustomActionOutput

            /// <summary>
            /// Custom action outputs repeat CustomObjectImplKey plus the audit texts, matching
            /// Variables_CustomActionInput one for one.
            /// </summary>
            public const string Variables_CustomActionOutput_CustomObjectImplKey = "CustomObjectImplKey";

            public const string Variables_CustomActionOutput_CreatedBy = "Created By";

            public const string Variables_CustomActionOutput_LastModifiedBy = "Last Modified By";

            public const string Variables_CustomActionOutput_LastModifiedDate = "Last Modified Date";

            public const string Variables_CustomActionOutput_LastMergedBy = "Last Merged By";

            public const string Variables_CustomActionOutput_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Variables.SerializableInputParameter

            /// <summary>
            /// Serializable inputs carry only audit texts here; their type triple is in the
            /// abstract group above.
            /// </summary>
            public const string Variables_SerializableInputParameter_CreatedBy = "Created By";

            public const string Variables_SerializableInputParameter_LastModifiedBy = "Last Modified By";

            public const string Variables_SerializableInputParameter_LastModifiedDate = "Last Modified Date";

            public const string Variables_SerializableInputParameter_LastMergedBy = "Last Merged By";

            public const string Variables_SerializableInputParameter_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Variables.ReferenceSerializableInputParameter

            /// <summary>
            /// "Hidden" is carried by six constants, including ReferenceEntity, ReferenceImage,
            /// both ReferenceWebBlock forms and AbstractMetadata.
            /// </summary>
            public const string Variables_ReferenceSerializableInputParameter_Hidden = "Hidden";

            public const string Variables_ReferenceSerializableInputParameter_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region Variables.AbstractURLSerializableInputParameter

            /// <summary>
            /// URL-serializable inputs repeat the five-member layout of the serializable group:
            /// triple, Description, PreviousTypeValue.
            /// </summary>
            public const string Variables_AbstractURLSerializableInputParameter_Type = "Data Type";

            public const string Variables_AbstractURLSerializableInputParameter_TypeDataType = "Data Type";

            public const string Variables_AbstractURLSerializableInputParameter_TypeRecordDefinition = "Record Definition";

            public const string Variables_AbstractURLSerializableInputParameter_Description = "Description";

            public const string Variables_AbstractURLSerializableInputParameter_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.URLSerializableInputParameter

            /// <summary>
            /// Audit texts for URL-serializable inputs.
            /// </summary>
            public const string Variables_URLSerializableInputParameter_CreatedBy = "Created By";

            public const string Variables_URLSerializableInputParameter_LastModifiedBy = "Last Modified By";

            public const string Variables_URLSerializableInputParameter_LastModifiedDate = "Last Modified Date";

            public const string Variables_URLSerializableInputParameter_LastMergedBy = "Last Merged By";

            public const string Variables_URLSerializableInputParameter_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Variables.AbstractConstantDBInputParameter

            /// <summary>
            /// Constant DB inputs use the same five-member layout as the URL-serializable group
            /// above.
            /// </summary>
            public const string Variables_AbstractConstantDBInputParameter_Type = "Data Type";

            public const string Variables_AbstractConstantDBInputParameter_TypeDataType = "Data Type";

            public const string Variables_AbstractConstantDBInputParameter_TypeRecordDefinition = "Record Definition";

            public const string Variables_AbstractConstantDBInputParameter_Description = "Description";

            public const string Variables_AbstractConstantDBInputParameter_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.ConstantDBInputParameter

            /// <summary>
            /// Audit texts for constant DB inputs.
            /// </summary>
            public const string Variables_ConstantDBInputParameter_CreatedBy = "Created By";

            public const string Variables_ConstantDBInputParameter_LastModifiedBy = "Last Modified By";

            public const string Variables_ConstantDBInputParameter_LastModifiedDate = "Last Modified Date";

            public const string Variables_ConstantDBInputParameter_LastMergedBy = "Last Merged By";

            public const string Variables_ConstantDBInputParameter_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Variables.AbstractActivityOutput

            /// <summary>
            /// Activity outputs use the standard type triple; ActivityInput two members below
            /// carries a text that shares no word with "Input" alone.
            /// </summary>
            public const string Variables_AbstractActivityOutput_Type = "Data Type";

            public const string Variables_AbstractActivityOutput_TypeDataType = "Data Type";

            public const string Variables_AbstractActivityOutput_TypeRecordDefinition = "Record Definition";

            /// <summary>
            /// The text "Is Close Activity Input" adds the words "Is Close" that the member name
            /// lacks.
            /// </summary>
            public const string Variables_AbstractActivityOutput_ActivityInput = "Is Close Activity Input";

            public const string Variables_AbstractActivityOutput_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.ActivityOutput

            /// <summary>
            /// Audit texts for activity outputs.
            /// </summary>
            public const string Variables_ActivityOutput_CreatedBy = "Created By";

            public const string Variables_ActivityOutput_LastModifiedBy = "Last Modified By";

            public const string Variables_ActivityOutput_LastModifiedDate = "Last Modified Date";

            public const string Variables_ActivityOutput_LastMergedBy = "Last Merged By";

            public const string Variables_ActivityOutput_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Variables.ReferenceActivityOutput

            /// <summary>
            /// "OriginalKey" again; its group holds nothing else.
            /// </summary>
            public const string Variables_ReferenceActivityOutput_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region Variables.ProcessInput

            /// <summary>
            /// Process inputs carry only audit texts.
            /// </summary>
            public const string Variables_ProcessInput_CreatedBy = "Created By";

            public const string Variables_ProcessInput_LastModifiedBy = "Last Modified By";

            public const string Variables_ProcessInput_LastModifiedDate = "Last Modified Date";

            public const string Variables_ProcessInput_LastMergedBy = "Last Merged By";

            public const string Variables_ProcessInput_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Variables.ReferenceProcessInput

            /// <summary>
            /// Single OriginalKey member for reference process inputs.
            /// </summary>
            public const string Variables_ReferenceProcessInput_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region Variables.AbstractProcessOutput

            /// <summary>
            /// Process outputs use the standard triple and close with PreviousTypeValue.
            /// </summary>
            public const string Variables_AbstractProcessOutput_Type = "Data Type";

            public const string Variables_AbstractProcessOutput_TypeDataType = "Data Type";

            public const string Variables_AbstractProcessOutput_TypeRecordDefinition = "Record Definition";

            public const string Variables_AbstractProcessOutput_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.ProcessOutput

            /// <summary>
            /// Audit texts for process outputs.
            /// </summary>
            public const string Variables_ProcessOutput_CreatedBy = "Created By";

            public const string Variables_ProcessOutput_LastModifiedBy = "Last Modified By";

            public const string Variables_ProcessOutput_LastModifiedDate = "Last Modified Date";

            public const string Variables_ProcessOutput_LastMergedBy = "Last Merged By";

            public const string Variables_ProcessOutput_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Variables.ReferenceProcessOutput

            /// <summary>
            /// Single OriginalKey member.
            /// </summary>
            public const string Variables_ReferenceProcessOutput_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region Variables.AbstractSerializableOutputParameter

            /// <summary>
            /// Serializable outputs use the standard triple.
            /// </summary>
            public const string Variables_AbstractSerializableOutputParameter_Type = "Data Type";

            public const string Variables_AbstractSerializableOutputParameter_TypeDataType = "Data Type";

            public const string Variables_AbstractSerializableOutputParameter_TypeRecordDefinition = "Record Definition";

            public const string Variables_AbstractSerializableOutputParameter_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.SerializableOutputParameter

            /// <summary>
            /// Audit texts for serializable outputs.
            /// </summary>
            public const string Variables_SerializableOutputParameter_CreatedBy = "Created By";

            public const string Variables_SerializableOutputParameter_LastModifiedBy = "Last Modified By";

            public const string Variables_SerializableOutputParameter_LastModifiedDate = "Last Modified Date";

            public const string Variables_SerializableOutputParameter_LastMergedBy = "Last Merged By";

            public const string Variables_SerializableOutputParameter_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Variables.ReferenceSerializableOutputParameter

            /// <summary>
            /// Single OriginalKey member.
            /// </summary>
            public const string Variables_ReferenceSerializableOutputParameter_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region Variables.LocalVariable

            /// <summary>
            /// Local variables combine the standard triple, Description, the audit texts and
            /// PreviousTypeValue in one group; every value also appears elsewhere.
            /// </summary>
            public const string Variables_LocalVariable_Type = "Data Type";

            public const string Variables_LocalVariable_TypeDataType = "Data Type";

            public const string Variables_LocalVariable_TypeRecordDefinition = "Record Definition";

            public const string Variables_LocalVariable_Description = "Description";

            public const string Variables_LocalVariable_CreatedBy = "Created By";

            public const string Variables_LocalVariable_LastModifiedBy = "Last Modified By";

            public const string Variables_LocalVariable_LastModifiedDate = "Last Modified Date";

            public const string Variables_LocalVariable_LastMergedBy = "Last Merged By";

            public const string Variables_LocalVariable_LastMergedDate = "Last Merged Date";

            public const string Variables_LocalVariable_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Variables.SimpleQueryParameter

            /// <summary>
            /// "Is Search Parameter" exists only here.
            /// </summary>
            public const string Variables_SimpleQueryParameter_IsSearchParam = "Is Search Parameter";
            
            #endregion
            
            #region Variables.AdvancedQueryParameter

            /// <summary>
            /// "Expand Inline" exists only here.
            /// </summary>
            public const string Variables_AdvancedQueryParameter_ExpandInline = "Expand Inline";
            
            #endregion
            
            #region DataSetImplicitParameter

            /// <summary>
            /// The implicit data set parameter mixes styles: Value and TestValue read "Value" and
            /// "Test Value", while InferredName is identifier-like. Its type pair uses "Type", not
            /// "Data Type".
            /// </summary>
            public const string DataSetImplicitParameter_Value = "Value";

            public const string DataSetImplicitParameter_InferredName = "InferredName";

            /// <summary>
            /// "Type" here is one word, so it neither equals nor is a prefix of "Data Type"; "Data
            /// Type".EndsWith(DataSetImplicitParameter_Type) is true, though.
            /// </summary>
            public const string DataSetImplicitParameter_Type = "Type";

            public const string DataSetImplicitParameter_TypeDataType = "Type";

            public const string DataSetImplicitParameter_TypeRecordDefinition = "Record Definition";

            public const string DataSetImplicitParameter_TestValue = "Test Value";

            public const string DataSetImplicitParameter_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region AbstractAttribute

            /// <summary>
            /// Length, Decimals, Is Mandatory, Default Value and Description form the basic
            /// attribute texts. Only Length and Decimals are unique to this group.
            /// </summary>
            public const string AbstractAttribute_Length = "Length";

            public const string AbstractAttribute_Decimals = "Decimals";

            public const string AbstractAttribute_IsMandatory = "Is Mandatory";

            public const string AbstractAttribute_DefaultValue = "Default Value";

            public const string AbstractAttribute_Description = "Description";
            
            #endregion
            
            #region AbstractEntityAttribute

            /// <summary>
            /// "Label" is carried by many members, from structure attributes to process nodes and
            /// If/Switch nodes, so it never identifies an owner.
            /// </summary>
            public const string AbstractEntityAttribute_Label = "Label";

            public const string AbstractEntityAttribute_Type = "Data Type";

            public const string AbstractEntityAttribute_TypeDataType = "Data Type";

            public const string AbstractEntityAttribute_TypeRecordDefinition = "Record Definition";

            public const string AbstractEntityAttribute_IsAutoNumber = "Is AutoNumber";

            public const string AbstractEntityAttribute_DeleteRule = "Delete Rule";

            /// <summary>
            /// Member named DatabaseName but text "Original Name", the same text as the many
            /// reference OriginalName members, so this attribute property compares equal to them.
            /// </summary>
            public const string AbstractEntityAttribute_DatabaseName = "Original Name";

            /// <summary>
            /// "Original Type" starts with "Original " like the reference name texts, so a prefix
            /// test on "Original " catches it as well.
            /// </summary>
            public const string AbstractEntityAttribute_OriginalType = "Original Type";

            public const string AbstractEntityAttribute_Name = "Name";

            public const string AbstractEntityAttribute_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region EntityAttribute

            /// <summary>
            /// Audit texts for entity attributes.
            /// </summary>
            public const string EntityAttribute_CreatedBy = "Created By";

            public const string EntityAttribute_LastModifiedBy = "Last Modified By";

            public const string EntityAttribute_LastModifiedDate = "Last Modified Date";

            public const string EntityAttribute_LastMergedBy = "Last Merged By";

            public const string EntityAttribute_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region MetaEntityAttribute

            /// <summary>
            /// Meta entity attributes use the standard triple plus Name and PreviousTypeValue.
            /// </summary>
            public const string MetaEntityAttribute_Type = "Data Type";

            public const string MetaEntityAttribute_TypeDataType = "Data Type";

            public const string MetaEntityAttribute_TypeRecordDefinition = "Record Definition";

            public const string MetaEntityAttribute_Name = "Name";

            public const string MetaEntityAttribute_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region CustomEntityAttribute

            /// <summary>
            /// Shared CustomObjectImplKey text.
            /// </summary>
            public const string CustomEntityAttribute_CustomObjectImplKey = "CustomObjectImplKey";
            
            #endregion
            
            #region ReferenceEntityAttribute

            /// <summary>
            /// Shared OriginalKey text.
            /// </summary>
            public const string ReferenceEntityAttribute_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region AbstractStructureAttribute

            /// <summary>
            /// Structure attributes add "Name in JSON" to the standard triple; its capital letters
            /// must match under ordinal comparison.
            /// </summary>
            public const string AbstractStructureAttribute_Label = "Label";

            public const string AbstractStructureAttribute_Type = "Data Type";

            public const string AbstractStructureAttribute_TypeDataType = "Data Type";

            public const string AbstractStructureAttribute_TypeRecordDefinition = "Record Definition";

            public const string AbstractStructureAttribute_NameInJSON = "Name in JSON";

            public const string AbstractStructureAttribute_Name = "Name";

            public const string AbstractStructureAttribute_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region SystemActionStructureAttribute

            /// <summary>
            /// Audit texts for system action structure attributes; they repeat in
            /// AbstractReferenceableStructureAttribute below.
            /// </summary>
            public const string SystemActionStructureAttribute_CreatedBy = "Created By";

            public const string SystemActionStructureAttribute_LastModifiedBy = "Last Modified By";

            public const string SystemActionStructureAttribute_LastModifiedDate = "Last Modified Date";

            public const string SystemActionStructureAttribute_LastMergedBy = "Last Merged By";

            public const string SystemActionStructureAttribute_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region AbstractReferenceableStructureAttribute

            public const string AbstractReferenceableStructureAttribute_CreatedBy = "Created By";

            public const string AbstractReferenceableStructureAttribute_LastModifiedBy = "Last Modified By";

            public const string AbstractReferenceableStructureAttribute_LastModifiedDate = "Last Modified Date";

            public const string AbstractReferenceableStructureAttribute_LastMergedBy = "Last Merged By";

            public const string AbstractReferenceableStructureAttribute_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region WebReferenceStructureAttribute

            /// <summary>
            /// Web reference structure attributes carry the same metadata texts as web reference
            /// parameters, minus "Original Namespace".
            /// </summary>
            public const string WebReferenceStructureAttribute_OriginalName = "Original Name";

            public const string WebReferenceStructureAttribute_DefaultValueBehavior = "Send Default Value";

            public const string WebReferenceStructureAttribute_OriginalDefaultValue = "Original Default Value";

            public const string WebReferenceStructureAttribute_MinOccurs = "Min. Occurrences";

            public const string WebReferenceStructureAttribute_MaxOccurs = "Max. Occurrences";

            public const string WebReferenceStructureAttribute_Nillable = "Nillable";

            /// <summary>
            /// "Original Description" matches the other web reference description texts.
            /// </summary>
            public const string WebReferenceStructureAttribute_OriginalDescription = "Original Description";
            
            #endregion
            
            #region CustomStructureAttribute

            /// <summary>
            /// Shared CustomObjectImplKey.
            /// </summary>
            public const string CustomStructureAttribute_CustomObjectImplKey = "CustomObjectImplKey";
            
            #endregion
            
            #region ReferenceStructureAttribute

            /// <summary>
            /// Shared OriginalKey.
            /// </summary>
            public const string ReferenceStructureAttribute_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region AbstractNamedRecord

            /// <summary>
            /// Description for named records.
            /// </summary>
            public const string AbstractNamedRecord_Description = "Description";
            
            #endregion
            
            #region AnonymousStructureAttribute

            /// <summary>
            /// Anonymous structure attributes add CustomName and CustomNameIsSuffix to the standard
            /// triple. Both texts are identifier-like, and "CustomName" is a prefix of
            /// "CustomNameIsSuffix", so only equality separates them.
            /// </summary>
            public const string AnonymousStructureAttribute_Type = "Data Type";

            public const string AnonymousStructureAttribute_TypeDataType = "Data Type";

            public const string AnonymousStructureAttribute_TypeRecordDefinition = "Record Definition";

            public const string AnonymousStructureAttribute_Name = "Name";

            /// <summary>
            /// The CustomName/CustomNameIsSuffix pair recurs in more than a dozen groups below,
            /// from Timer and DataSource to the execute nodes and block instances, with the same
            /// two texts.
            /// </summary>
            public const string AnonymousStructureAttribute_CustomName = "CustomName";

            public const string AnonymousStructureAttribute_CustomNameIsSuffix = "CustomNameIsSuffix";

            public const string AnonymousStructureAttribute_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region AbstractEntity

            /// <summary>
            /// Readable entity flags; "Is Static Entity" and "Is Multi-tenant" both start with "Is
            /// ", like many flags, so a prefix of "Is " is not a useful filter.
            /// </summary>
            public const string AbstractEntity_IsStaticEntity = "Is Static Entity";

            public const string AbstractEntity_UpdateBehavior = "Update Behavior";

            public const string AbstractEntity_ExposeProcessEvents = "Expose Process Events";

            public const string AbstractEntity_IsMultitenant = "Is Multi-tenant";

            /// <summary>
            /// "Show Tenant Identifier" is a suffix of
            /// ReferenceEntity_OriginalShowTenantIdentifier's "Original Show Tenant Identifier";
            /// EndsWith matches both, equality matches one.
            /// </summary>
            public const string AbstractEntity_ShowTenantIdentifier = "Show Tenant Identifier";

            public const string AbstractEntity_UseTranslations = "Use Translations";

            public const string AbstractEntity_ExposeReadOnly = "Expose Read Only";

            /// <summary>
            /// PrettyName carries "Label" and PrettyNamePlural carries "Label (plural)", so "Label
            /// (plural)".StartsWith("Label") is true. The singular text also equals
            /// AbstractEntityAttribute_Label and many other Label constants.
            /// </summary>
            public const string AbstractEntity_PrettyName = "Label";

            public const string AbstractEntity_PrettyNamePlural = "Label (plural)";

            /// <summary>
            /// Identifier-like "IsClientEntity" in a group of readable flags.
            /// </summary>
            public const string AbstractEntity_IsClientEntity = "IsClientEntity";

            /// <summary>
            /// "Is Restricted In Queries" exists only here.
            /// </summary>
            public const string AbstractEntity_IsRestrictedInQueries = "Is Restricted In Queries";            
            #endregion
            
            #region AbstractReferenceableEntity

            /// <summary>
            /// The four key-attribute texts, "Identifier Attribute", "Label Attribute", "Order By
            /// Attribute" and "Is Active Attribute", each end with " Attribute" and recur unchanged
            /// in ReferenceEntity. None equals the bare "Attribute".
            /// </summary>
            public const string AbstractReferenceableEntity_Identifier = "Identifier Attribute";

            public const string AbstractReferenceableEntity_Label = "Label Attribute";

            public const string AbstractReferenceableEntity_OrderBy = "Order By Attribute";

            public const string AbstractReferenceableEntity_IsActive = "Is Active Attribute";

            public const string AbstractReferenceableEntity_CreatedBy = "Created By";

            public const string AbstractReferenceableEntity_LastModifiedBy = "Last Modified By";

            public const string AbstractReferenceableEntity_LastModifiedDate = "Last Modified Date";

            public const string AbstractReferenceableEntity_LastMergedBy = "Last Merged By";

            public const string AbstractReferenceableEntity_LastMergedDate = "Last Merged Date";

            /// <summary>
            /// "Public" is shared by many groups: images, resources, scripts, themes, roles, flows
            /// and screens.
            /// </summary>
            public const string AbstractReferenceableEntity_Public = "Public";            
            #endregion
            
            #region AbstractCoreEntity

            /// <summary>
            /// Core entities carry only Name.
            /// </summary>
            public const string AbstractCoreEntity_Name = "Name";
            
            #endregion
            
            #region CustomEntity

            /// <summary>
            /// Custom entities pair Name with CustomObjectImplKey; their Folder member sits near
            /// the end.
            /// </summary>
            public const string CustomEntity_Name = "Name";

            public const string CustomEntity_CustomObjectImplKey = "CustomObjectImplKey";
            
            #endregion
            
            #region Entity

            /// <summary>
            /// TableNameOverride, ViewNameOverride and HighestIdEverUsed are all identifier-like
            /// with no readable counterpart.
            /// </summary>
            public const string Entity_TableNameOverride = "TableNameOverride";

            public const string Entity_ViewNameOverride = "ViewNameOverride";

            public const string Entity_HighestIdEverUsed = "HighestIdEverUsed";
            
            #endregion
            
            #region MetaEntity

            /// <summary>
            /// "Identifier" here is one word, unlike AbstractReferenceableEntity_Identifier's
            /// "Identifier Attribute". AbstractStaticRecord_Name also reads "Identifier", so a
            /// member named Name can carry this text too.
            /// </summary>
            public const string MetaEntity_Identifier = "Identifier";

            /// <summary>
            /// SkipCompoundTypes and SkipEntityActions are identifier-like and share the prefix
            /// "Skip".
            /// </summary>
            public const string MetaEntity_SkipCompoundTypes = "SkipCompoundTypes";

            public const string MetaEntity_SkipEntityActions = "SkipEntityActions";

            public const string MetaEntity_Name = "Name";
            
            #endregion
            
            #region ReferenceEntity

            /// <summary>
            /// Reference entities repeat the four key-attribute texts, then add Hidden, tenant,
            /// database and source code flags, and end with the full reference quartet.
            /// </summary>
            public const string ReferenceEntity_Identifier = "Identifier Attribute";

            public const string ReferenceEntity_Label = "Label Attribute";

            public const string ReferenceEntity_OrderBy = "Order By Attribute";

            public const string ReferenceEntity_IsActive = "Is Active Attribute";

            public const string ReferenceEntity_Hidden = "Hidden";

            /// <summary>
            /// "Original Show Tenant Identifier" ends with the text of
            /// AbstractEntity_ShowTenantIdentifier.
            /// </summary>
            public const string ReferenceEntity_OriginalShowTenantIdentifier = "Original Show Tenant Identifier";

            /// <summary>
            /// "Logical Database" and "Supports Nulls" exist only on reference entities.
            /// </summary>
            public const string ReferenceEntity_LogicalDatabase = "Logical Database";

            public const string ReferenceEntity_SupportsNulls = "Supports Nulls";

            /// <summary>
            /// The text "Has No Associated Source Code" shares no word with the member's
            /// "Excluded".
            /// </summary>
            public const string ReferenceEntity_SourceCodeExcluded = "Has No Associated Source Code";

            public const string ReferenceEntity_Name = "Name";

            public const string ReferenceEntity_CreatedBy = "Created By";

            public const string ReferenceEntity_LastModifiedBy = "Last Modified By";

            public const string ReferenceEntity_LastModifiedDate = "Last Modified Date";

            public const string ReferenceEntity_LastMergedBy = "Last Merged By";

            public const string ReferenceEntity_LastMergedDate = "Last Merged Date";

            /// <summary>
            /// Reference quartet begins: identifier-like OriginalKey, readable "Original Name",
            /// then two identifier-like hashes.
            /// </summary>
            public const string ReferenceEntity_OriginalKey = "OriginalKey";

            public const string ReferenceEntity_OriginalName = "Original Name";

            public const string ReferenceEntity_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceEntity_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region AbstractStaticRecord

            /// <summary>
            /// A member named Name whose text is "Identifier", equal to MetaEntity_Identifier's
            /// text.
            /// </summary>
            public const string AbstractStaticRecord_Name = "Identifier";
            
            #endregion
            
            #region AbstractReferenceableStaticRecord

            /// <summary>
            /// Image member with text "Icon", as in most such groups.
            /// </summary>
            public const string AbstractReferenceableStaticRecord_Image = "Icon";

            public const string AbstractReferenceableStaticRecord_CreatedBy = "Created By";

            public const string AbstractReferenceableStaticRecord_LastModifiedBy = "Last Modified By";

            public const string AbstractReferenceableStaticRecord_LastModifiedDate = "Last Modified Date";

            public const string AbstractReferenceableStaticRecord_LastMergedBy = "Last Merged By";

            public const string AbstractReferenceableStaticRecord_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region ReferenceStaticRecord

            /// <summary>
            /// Reference static records repeat "Icon" and add OriginalKey.
            /// </summary>
            public const string ReferenceStaticRecord_Image = "Icon";

            public const string ReferenceStaticRecord_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region EventFilter

            /// <summary>
            /// EventFilter pairs "Attribute" with "Value", two of the most widely shared texts.
            /// </summary>
            public const string EventFilter_Attribute = "Attribute";

            public const string EventFilter_Value = "Value";
            
            #endregion
            
            #region AbstractStaticRecordAttributeValue

            /// <summary>
            /// Static and sample record values all read "Value", and the attribute members of the
            /// seven record-value groups below all read "Attribute".
            /// </summary>
            public const string AbstractStaticRecordAttributeValue_Value = "Value";
            
            #endregion
            
            #region AbstractSampleRecordAttributeValue

            public const string AbstractSampleRecordAttributeValue_Value = "Value";
            
            #endregion
            
            #region StaticRecordAttributeValue

            /// <summary>
            /// "Attribute" for static record values; the custom, meta and reference variants below
            /// carry the same text.
            /// </summary>
            public const string StaticRecordAttributeValue_Attribute = "Attribute";
            
            #endregion
            
            #region CustomStaticRecordAttributeValue

            public const string CustomStaticRecordAttributeValue_Attribute = "Attribute";
            
            #endregion
            
            #region MetaStaticRecordAttributeValue

            public const string MetaStaticRecordAttributeValue_Attribute = "Attribute";
            
            #endregion
            
            #region ReferenceStaticRecordAttributeValue

            public const string ReferenceStaticRecordAttributeValue_Attribute = "Attribute";
            
            #endregion
            
            #region SampleRecordAttributeValue

            /// <summary>
            /// Sample record values repeat "Attribute"; the reference sample group below does too.
            /// </summary>
            public const string SampleRecordAttributeValue_Attribute = "Attribute";
            
            #endregion
            
            #region ReferenceSampleRecordAttributeValue

            public const string ReferenceSampleRecordAttributeValue_Attribute = "Attribute";
            
            #endregion
            
            #region AbstractDatabaseView

            /// <summary>
            /// Database views carry Description and Name; the referenceable form adds audit texts
            /// and "Public".
            /// </summary>
            public const string AbstractDatabaseView_Description = "Description";

            public const string AbstractDatabaseView_Name = "Name";
            
            #endregion
            
            #region AbstractReferenceableDatabaseView

            /// <summary>
            /// Audit texts for referenceable database views.
            /// </summary>
            public const string AbstractReferenceableDatabaseView_CreatedBy = "Created By";

            public const string AbstractReferenceableDatabaseView_LastModifiedBy = "Last Modified By";

            public const string AbstractReferenceableDatabaseView_LastModifiedDate = "Last Modified Date";

            public const string AbstractReferenceableDatabaseView_LastMergedBy = "Last Merged By";

            public const string AbstractReferenceableDatabaseView_LastMergedDate = "Last Merged Date";

            public const string AbstractReferenceableDatabaseView_Public = "Public";
            
            #endregion
            
            #region ReferenceDatabaseView

            /// <summary>
            /// Reference database views end with the full reference quartet.
            /// </summary>
            public const string ReferenceDatabaseView_CreatedBy = "Created By";

            public const string ReferenceDatabaseView_LastModifiedBy = "Last Modified By";

            public const string ReferenceDatabaseView_LastModifiedDate = "Last Modified Date";

            public const string ReferenceDatabaseView_LastMergedBy = "Last Merged By";

            public const string ReferenceDatabaseView_LastMergedDate = "Last Merged Date";

            public const string ReferenceDatabaseView_OriginalKey = "OriginalKey";

            public const string ReferenceDatabaseView_OriginalName = "Original Name";

            public const string ReferenceDatabaseView_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceDatabaseView_CompatibilitySignatureHash = "CompatibilitySignatureHash";
            
            #endregion
            
            #region SystemStructure

            /// <summary>
            /// System structures carry only Name.
            /// </summary>
            public const string SystemStructure_Name = "Name";
            
            #endregion
            
            #region SystemActionStructure

            /// <summary>
            /// System action structures add the audit texts to Name.
            /// </summary>
            public const string SystemActionStructure_Name = "Name";

            public const string SystemActionStructure_CreatedBy = "Created By";

            public const string SystemActionStructure_LastModifiedBy = "Last Modified By";

            public const string SystemActionStructure_LastModifiedDate = "Last Modified Date";

            public const string SystemActionStructure_LastMergedBy = "Last Merged By";

            public const string SystemActionStructure_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region AbstractReferenceableStructure

            /// <summary>
            /// Referenceable structures carry audit texts and "Public".
            /// </summary>
            public const string AbstractReferenceableStructure_CreatedBy = "Created By";

            public const string AbstractReferenceableStructure_LastModifiedBy = "Last Modified By";

            public const string AbstractReferenceableStructure_LastModifiedDate = "Last Modified Date";

            public const string AbstractReferenceableStructure_LastMergedBy = "Last Merged By";

            public const string AbstractReferenceableStructure_LastMergedDate = "Last Merged Date";

            public const string AbstractReferenceableStructure_Public = "Public";
            
            #endregion
            
            #region Structure

            /// <summary>
            /// Plain structures carry Name.
            /// </summary>
            public const string Structure_Name = "Name";
            
            #endregion
            
            #region WebReferenceStructure

            /// <summary>
            /// "Original Name", "Original WSDL Name", "Original Namespace" and "Original
            /// Description" share the "Original " prefix; "WSDL" is in capitals and must match
            /// exactly.
            /// </summary>
            public const string WebReferenceStructure_OriginalName = "Original Name";

            public const string WebReferenceStructure_OriginalWSDLName = "Original WSDL Name";

            public const string WebReferenceStructure_OriginalNamespace = "Original Namespace";

            /// <summary>
            /// Identifier-like "ChoiceIdentifierName" amid readable texts.
            /// </summary>
            public const string WebReferenceStructure_ChoiceIdentifierName = "ChoiceIdentifierName";

            public const string WebReferenceStructure_OriginalDescription = "Original Description";

            public const string WebReferenceStructure_Name = "Name";
            
            #endregion
            
            #region CustomStructure

            /// <summary>
            /// Custom structures pair Name with CustomObjectImplKey.
            /// </summary>
            public const string CustomStructure_Name = "Name";

            public const string CustomStructure_CustomObjectImplKey = "CustomObjectImplKey";
            
            #endregion
            
            #region ReferenceStructure

            /// <summary>
            /// Reference structures carry Name, audit texts and the reference quartet.
            /// </summary>
            public const string ReferenceStructure_Name = "Name";

            public const string ReferenceStructure_CreatedBy = "Created By";

            public const string ReferenceStructure_LastModifiedBy = "Last Modified By";

            public const string ReferenceStructure_LastModifiedDate = "Last Modified Date";

            public const string ReferenceStructure_LastMergedBy = "Last Merged By";

            public const string ReferenceStructure_LastMergedDate = "Last Merged Date";

            public const string ReferenceStructure_OriginalKey = "OriginalKey";

            public const string ReferenceStructure_OriginalName = "Original Name";

            public const string ReferenceStructure_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceStructure_CompatibilitySignatureHash = "CompatibilitySignatureHash";
            
            #endregion
            
            #region AbstractEntityIndex

            /// <summary>
            /// "Unique" exists only on entity indexes.
            /// </summary>
            public const string AbstractEntityIndex_Unique = "Unique";

            public const string AbstractEntityIndex_Description = "Description";

            public const string AbstractEntityIndex_Name = "Name";
            
            #endregion
            
            #region EntityIndex

            public const string EntityIndex_AutoGenerated = "AutoGenerated";

            public const string EntityIndex_CreatedBy = "Created By";

            public const string EntityIndex_LastModifiedBy = "Last Modified By";

            public const string EntityIndex_LastModifiedDate = "Last Modified Date";

            public const string EntityIndex_LastMergedBy = "Last Merged By";

            public const string EntityIndex_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region ReferenceEntityIndex

            /// <summary>
            /// Shared OriginalKey.
            /// </summary>
            public const string ReferenceEntityIndex_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region EntityIndexAttribute

            /// <summary>
            /// Index attributes read "Attribute", as do their reference form.
            /// </summary>
            public const string EntityIndexAttribute_Attribute = "Attribute";
            
            #endregion
            
            #region ReferenceEntityIndexAttribute

            public const string ReferenceEntityIndexAttribute_Attribute = "Attribute";
            
            #endregion
            
            #region ReferenceExtensionContent

            /// <summary>
            /// Reference extension content carries audit texts and the reference quartet.
            /// </summary>
            public const string ReferenceExtensionContent_CreatedBy = "Created By";

            public const string ReferenceExtensionContent_LastModifiedBy = "Last Modified By";

            public const string ReferenceExtensionContent_LastModifiedDate = "Last Modified Date";

            public const string ReferenceExtensionContent_LastMergedBy = "Last Merged By";

            public const string ReferenceExtensionContent_LastMergedDate = "Last Merged Date";

            public const string ReferenceExtensionContent_OriginalKey = "OriginalKey";

            public const string ReferenceExtensionContent_OriginalName = "Original Name";

            public const string ReferenceExtensionContent_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceExtensionContent_CompatibilitySignatureHash = "CompatibilitySignatureHash";
            
            #endregion
            
            #region Reference

            /// <summary>
            /// ReferenceKey, ReferenceKind and ReferenceHash are identifier-like and share the
            /// prefix "Reference", so StartsWith("Reference") matches all three.
            /// </summary>
            public const string Reference_ReferenceKey = "ReferenceKey";

            public const string Reference_ReferenceKind = "ReferenceKind";

            public const string Reference_ReferenceHash = "ReferenceHash";

            /// <summary>
            /// Icon text for a member named Image.
            /// </summary>
            public const string Reference_Image = "Icon";

            /// <summary>
            /// Same "jQuery Version" text as ESpace_JQueryVersion.
            /// </summary>
            public const string Reference_JQueryVersion = "jQuery Version";

            /// <summary>
            /// EspaceType is identifier-like while ReferenceType, two members below, reads "Module
            /// Type", so the two type members of one group use different styles.
            /// </summary>
            public const string Reference_EspaceType = "EspaceType";

            public const string Reference_ReferenceType = "Module Type";

            /// <summary>
            /// "Is Mobile Plugin" exists only here.
            /// </summary>
            public const string Reference_IsMobilePlugin = "Is Mobile Plugin";

            /// <summary>
            /// Same identifier-like text as ESpace_CreatedByTool.
            /// </summary>
            public const string Reference_CreatedByTool = "CreatedByTool";

            public const string Reference_Description = "Description";

            public const string Reference_Name = "Name";

            public const string Reference_CreatedBy = "Created By";

            public const string Reference_LastModifiedBy = "Last Modified By";

            public const string Reference_LastModifiedDate = "Last Modified Date";

            public const string Reference_LastMergedBy = "Last Merged By";

            public const string Reference_LastMergedDate = "Last Merged Date";            
            #endregion
            
            #region WebReference

            /// <summary>
            /// "URL" in capitals is carried by seven constants, including
            /// AbstractWebReferenceExternalData, both WebExternalSite groups, the two image widgets
            /// and TutorialWidgets_Link.
            /// </summary>
            public const string WebReference_URL = "URL";

            /// <summary>
            /// UsesOldStyleEnums and UsesOldStyleChoice are identifier-like and share the prefix
            /// "UsesOldStyle".
            /// </summary>
            public const string WebReference_UsesOldStyleEnums = "UsesOldStyleEnums";

            public const string WebReference_UsesOldStyleChoice = "UsesOldStyleChoice";

            /// <summary>
            /// "Prefix" exists only here.
            /// </summary>
            public const string WebReference_Prefix = "Prefix";

            public const string WebReference_OriginalName = "Original Name";

            /// <summary>
            /// "Integrated Authentication" is carried by five constants, across WebReference,
            /// WebService, Flows_WebFlow, ReferenceWebFlow and Nodes_WebScreen.
            /// </summary>
            public const string WebReference_IntegratedAuthentication = "Integrated Authentication";

            /// <summary>
            /// "WSDL" and "Endpoint" are single-word texts unique to web references.
            /// </summary>
            public const string WebReference_WSDL = "WSDL";

            public const string WebReference_Endpoint = "Endpoint";

            public const string WebReference_Description = "Description";

            public const string WebReference_OriginalDescription = "Original Description";

            public const string WebReference_Name = "Name";

            public const string WebReference_CreatedBy = "Created By";

            public const string WebReference_LastModifiedBy = "Last Modified By";

            public const string WebReference_LastModifiedDate = "Last Modified Date";

            public const string WebReference_LastMergedBy = "Last Merged By";

            public const string WebReference_LastMergedDate = "Last Merged Date";            
            #endregion
            
            #region AbstractWebReferenceExternalData

            public const string AbstractWebReferenceExternalData_URL = "URL";

            /// <summary>
            /// Member named Data with text "Content"; "Content" is also the final word of "File
            /// Content", "Image Content" and "Resource Content".
            /// </summary>
            public const string AbstractWebReferenceExternalData_Data = "Content";
            
            #endregion
            
            #region WebService

            /// <summary>
            /// "HTTP Security" is carried by five constants: WebService, Flows_WebFlow,
            /// ReferenceWebFlow, Nodes_WebScreen and ReferenceWebScreen.
            /// </summary>
            public const string WebService_HTTPSecurity = "HTTP Security";

            public const string WebService_IntegratedAuthentication = "Integrated Authentication";

            /// <summary>
            /// Text "Internal Access Only" adds "Only" to the member name; Flows_WebFlow and
            /// ReferenceWebFlow carry it too.
            /// </summary>
            public const string WebService_InternalAccess = "Internal Access Only";

            public const string WebService_Description = "Description";

            public const string WebService_Name = "Name";

            public const string WebService_CreatedBy = "Created By";

            public const string WebService_LastModifiedBy = "Last Modified By";

            public const string WebService_LastModifiedDate = "Last Modified Date";

            public const string WebService_LastMergedBy = "Last Merged By";

            public const string WebService_LastMergedDate = "Last Merged Date";            
            #endregion
            
            #region CustomProperty

            /// <summary>
            /// Custom properties use identifier-like PropertyName and ValueExpression next to
            /// readable "Value". The Previous member's text repeats "Value" twice, as
            /// "PreviousValueValue", because it wraps the member name Value between "Previous" and
            /// "Value".
            /// </summary>
            public const string CustomProperty_PropertyName = "PropertyName";

            public const string CustomProperty_Value = "Value";

            public const string CustomProperty_ValueExpression = "ValueExpression";

            public const string CustomProperty_PreviousValueValue = "PreviousValueValue";
            
            #endregion
            
            #region ReferenceCustomProperty

            /// <summary>
            /// The reference form carries the same four texts in the same order, so each member
            /// here compares equal to its CustomProperty namesake.
            /// </summary>
            public const string ReferenceCustomProperty_PropertyName = "PropertyName";

            public const string ReferenceCustomProperty_Value = "Value";

            public const string ReferenceCustomProperty_ValueExpression = "ValueExpression";

            public const string ReferenceCustomProperty_PreviousValueValue = "PreviousValueValue";
            
            #endregion
            
            #region CustomClient

            /// <summary>
            /// Custom clients carry "Icon", Description, Name, CustomObjectImplKey and the audit
            /// texts; CustomService below repeats all nine.
            /// </summary>
            public const string CustomClient_Image = "Icon";

            public const string CustomClient_Description = "Description";

            public const string CustomClient_Name = "Name";

            public const string CustomClient_CustomObjectImplKey = "CustomObjectImplKey";

            public const string CustomClient_CreatedBy = "Created By";

            public const string CustomClient_LastModifiedBy = "Last Modified By";

            public const string CustomClient_LastModifiedDate = "Last Modified Date";

            public const string CustomClient_LastMergedBy = "Last Merged By";

            public const string CustomClient_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region CustomService

            /// <summary>
            /// Same nine texts as CustomClient.
            /// </summary>
            public const string CustomService_Image = "Icon";

            public const string CustomService_Description = "Description";

            public const string CustomService_Name = "Name";

            public const string CustomService_CustomObjectImplKey = "CustomObjectImplKey";

            public const string CustomService_CreatedBy = "Created By";

            public const string CustomService_LastModifiedBy = "Last Modified By";

            public const string CustomService_LastModifiedDate = "Last Modified Date";

            public const string CustomService_LastMergedBy = "Last Merged By";

            public const string CustomService_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region CustomAction

            /// <summary>
            /// "Cache in Minutes" is carried by seven constants, among them the user action, web
            /// reference method, query, web screen and both web block groups.
            /// WebWidgets_Image_Cache reads just "Cache", which is a prefix of it.
            /// </summary>
            public const string CustomAction_Cache = "Cache in Minutes";

            public const string CustomAction_Description = "Description";

            public const string CustomAction_Name = "Name";

            public const string CustomAction_CustomObjectImplKey = "CustomObjectImplKey";

            public const string CustomAction_CreatedBy = "Created By";

            public const string CustomAction_LastModifiedBy = "Last Modified By";

            public const string CustomAction_LastModifiedDate = "Last Modified Date";

            public const string CustomAction_LastMergedBy = "Last Merged By";

            public const string CustomAction_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Timer

            /// <summary>
            /// "Action" is a single-word text shared with Nodes_AbstractExecuteAction_Action and
            /// TestFlows_TestStub_Action.
            /// </summary>
            public const string Timer_Action = "Action";

            /// <summary>
            /// "Schedule" exists only on timers.
            /// </summary>
            public const string Timer_Schedule = "Schedule";

            /// <summary>
            /// Unit is part of the text; WebReferenceMethod_Timeout reads "Timeout in Seconds", so
            /// both start with "Timeout in " but differ in the unit.
            /// </summary>
            public const string Timer_Timeout = "Timeout in Minutes";

            /// <summary>
            /// "Priority" is carried by five constants: this one and the SMSScreen, InteractiveSMS,
            /// QueueSMS and QueueBulkSMS groups.
            /// </summary>
            public const string Timer_Priority = "Priority";

            public const string Timer_IsMultitenant = "Is Multi-tenant";

            public const string Timer_Description = "Description";

            public const string Timer_Name = "Name";

            /// <summary>
            /// Identifier-like CustomName pair again; timers, unlike most groups that carry it,
            /// also carry Description.
            /// </summary>
            public const string Timer_CustomName = "CustomName";

            public const string Timer_CustomNameIsSuffix = "CustomNameIsSuffix";

            public const string Timer_CreatedBy = "Created By";

            public const string Timer_LastModifiedBy = "Last Modified By";

            public const string Timer_LastModifiedDate = "Last Modified Date";

            public const string Timer_LastMergedBy = "Last Merged By";

            public const string Timer_LastMergedDate = "Last Merged Date";

            /// <summary>
            /// Identifier-like partner of Timer_Action.
            /// </summary>
            public const string Timer_PreviousActionValue = "PreviousActionValue";
            
            #endregion
            
            #region AbstractRole

            /// <summary>
            /// "Is Persistent" exists only on roles.
            /// </summary>
            public const string AbstractRole_IsPersistent = "Is Persistent";

            public const string AbstractRole_Description = "Description";

            public const string AbstractRole_Name = "Name";
            
            #endregion
            
            #region Role

            /// <summary>
            /// Roles add "Public" after the audit texts.
            /// </summary>
            public const string Role_CreatedBy = "Created By";

            public const string Role_LastModifiedBy = "Last Modified By";

            public const string Role_LastModifiedDate = "Last Modified Date";

            public const string Role_LastMergedBy = "Last Merged By";

            public const string Role_LastMergedDate = "Last Merged Date";

            public const string Role_Public = "Public";
            
            #endregion
            
            #region ReferenceRole

            /// <summary>
            /// Reference roles carry audit texts and the reference quartet.
            /// </summary>
            public const string ReferenceRole_CreatedBy = "Created By";

            public const string ReferenceRole_LastModifiedBy = "Last Modified By";

            public const string ReferenceRole_LastModifiedDate = "Last Modified Date";

            public const string ReferenceRole_LastMergedBy = "Last Merged By";

            public const string ReferenceRole_LastMergedDate = "Last Merged Date";

            public const string ReferenceRole_OriginalKey = "OriginalKey";

            public const string ReferenceRole_OriginalName = "Original Name";

            public const string ReferenceRole_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceRole_CompatibilitySignatureHash = "CompatibilitySignatureHash";
            
            #endregion
            
            #region UserException

            /// <summary>
            /// User exceptions carry Name and audit texts; their Folder member sits under
            /// AbstractException near the end.
            /// </summary>
            public const string UserException_Name = "Name";

            public const string UserException_CreatedBy = "Created By";

            public const string UserException_LastModifiedBy = "Last Modified By";

            public const string UserException_LastModifiedDate = "Last Modified Date";

            public const string UserException_LastMergedBy = "Last Merged By";

            public const string UserException_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region RoleException

            /// <summary>
            /// "Role" is shared with Permission_Role.
            /// </summary>
            public const string RoleException_Role = "Role";
            
            #endregion
            
            #region AbstractQueryRecord

            /// <summary>
            /// "Entity / Structure" includes spaces around the slash. Record and RecordDataType
            /// both carry it, and QueryOrderByAttribute_QueryRecord also carries it, so three
            /// constants compare equal.
            /// </summary>
            public const string AbstractQueryRecord_Record = "Entity / Structure";

            public const string AbstractQueryRecord_RecordDataType = "Entity / Structure";

            /// <summary>
            /// Record definition text completes the pair, here named RecordRecordDefinition because
            /// the base member is Record.
            /// </summary>
            public const string AbstractQueryRecord_RecordRecordDefinition = "Record Definition";

            public const string AbstractQueryRecord_Name = "Name";

            public const string AbstractQueryRecord_CustomName = "CustomName";

            public const string AbstractQueryRecord_CustomNameIsSuffix = "CustomNameIsSuffix";

            public const string AbstractQueryRecord_CreatedBy = "Created By";

            public const string AbstractQueryRecord_LastModifiedBy = "Last Modified By";

            public const string AbstractQueryRecord_LastModifiedDate = "Last Modified Date";

            public const string AbstractQueryRecord_LastMergedBy = "Last Merged By";

            public const string AbstractQueryRecord_LastMergedDate = "Last Merged Date";

            /// <summary>
            /// Identifier-like partner of Record; unlike PreviousTypeValue, it names Record.
            /// </summary>
            public const string AbstractQueryRecord_PreviousRecordValue = "PreviousRecordValue";
            
            #endregion
            
            #region QueryCondition

            /// <summary>
            /// "Condition" is shared by JoinCondition, Filter, Nodes_If, the If widgets,
            /// ScriptNodes_Validate and TestNodes_Assert.
            /// </summary>
            public const string QueryCondition_Condition = "Condition";

            public const string QueryCondition_JoinType = "Join Type";

            /// <summary>
            /// "Previous Join Type" has spaces, unlike almost every other Previous text in the
            /// class, which is identifier-like. It ends with "Join Type", which equals
            /// QueryCondition_JoinType and JoinCondition_JoinType.
            /// </summary>
            public const string QueryCondition_PreviousJoinType = "Previous Join Type";

            /// <summary>
            /// LeftTable and RightTable are identifier-like, and their Previous partners below drop
            /// the trailing "Value" that most Previous texts have.
            /// </summary>
            public const string QueryCondition_LeftTable = "LeftTable";

            public const string QueryCondition_PreviousLeftTable = "PreviousLeftTable";

            public const string QueryCondition_RightTable = "RightTable";

            public const string QueryCondition_PreviousRightTable = "PreviousRightTable";

            public const string QueryCondition_CreatedBy = "Created By";

            public const string QueryCondition_LastModifiedBy = "Last Modified By";

            public const string QueryCondition_LastModifiedDate = "Last Modified Date";

            public const string QueryCondition_LastMergedBy = "Last Merged By";

            public const string QueryCondition_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region AbstractQueryOrderItem

            /// <summary>
            /// Order items carry only audit texts here.
            /// </summary>
            public const string AbstractQueryOrderItem_CreatedBy = "Created By";

            public const string AbstractQueryOrderItem_LastModifiedBy = "Last Modified By";

            public const string AbstractQueryOrderItem_LastModifiedDate = "Last Modified Date";

            public const string AbstractQueryOrderItem_LastMergedBy = "Last Merged By";

            public const string AbstractQueryOrderItem_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region QueryOrderByAttribute

            /// <summary>
            /// "Sort" differs from AttributeSort_Sort's "Sort Direction", of which it is a prefix.
            /// </summary>
            public const string QueryOrderByAttribute_Sort = "Sort";

            public const string QueryOrderByAttribute_QueryRecord = "Entity / Structure";

            public const string QueryOrderByAttribute_Attribute = "Attribute";

            public const string QueryOrderByAttribute_PreviousAttributeValue = "PreviousAttributeValue";
            
            #endregion
            
            #region QueryOrderByParameter

            /// <summary>
            /// "Parameter" is shared with Argument_Parameter.
            /// </summary>
            public const string QueryOrderByParameter_Parameter = "Parameter";
            
            #endregion
            
            #region DataTable

            /// <summary>
            /// Data tables use "Type" for the first two members of their triple, like
            /// DataSetImplicitParameter, not "Data Type".
            /// </summary>
            public const string DataTable_Type = "Type";

            public const string DataTable_TypeDataType = "Type";

            public const string DataTable_TypeRecordDefinition = "Record Definition";

            /// <summary>
            /// RootOperation and MasterSource are identifier-like; MasterSource has a Previous
            /// partner at the end of the group.
            /// </summary>
            public const string DataTable_RootOperation = "RootOperation";

            public const string DataTable_MasterSource = "MasterSource";

            public const string DataTable_CreatedBy = "Created By";

            public const string DataTable_LastModifiedBy = "Last Modified By";

            public const string DataTable_LastModifiedDate = "Last Modified Date";

            public const string DataTable_LastMergedBy = "Last Merged By";

            public const string DataTable_LastMergedDate = "Last Merged Date";

            public const string DataTable_PreviousTypeValue = "PreviousTypeValue";

            public const string DataTable_PreviousMasterSourceValue = "PreviousMasterSourceValue";
            
            #endregion
            
            #region AttributeReference

            /// <summary>
            /// "Attribute" is readable, while DisplayOrder and IsVisible are identifier-like; the
            /// group closes with PreviousAttributeValue.
            /// </summary>
            public const string AttributeReference_Attribute = "Attribute";

            public const string AttributeReference_DisplayOrder = "DisplayOrder";

            public const string AttributeReference_IsVisible = "IsVisible";

            public const string AttributeReference_PreviousAttributeValue = "PreviousAttributeValue";
            
            #endregion
            
            #region AbstractTableOperation

            /// <summary>
            /// The resulting type triple is identifier-like for its first two members
            /// ("ResultingType") and readable for the third ("Record Definition"), so one triple
            /// mixes both styles.
            /// </summary>
            public const string AbstractTableOperation_ResultingType = "ResultingType";

            public const string AbstractTableOperation_ResultingTypeDataType = "ResultingType";

            public const string AbstractTableOperation_ResultingTypeRecordDefinition = "Record Definition";

            public const string AbstractTableOperation_PreviousResultingTypeValue = "PreviousResultingTypeValue";
            
            #endregion
            
            #region DataSetOperations.AddSource

            /// <summary>
            /// "Source" and its Previous partner; "Source" is also the text of
            /// TutorialWidgets_Icon_Source.
            /// </summary>
            public const string DataSetOperations_AddSource_Source = "Source";

            public const string DataSetOperations_AddSource_PreviousSourceValue = "PreviousSourceValue";
            
            #endregion
            
            #region DataSetOperations.CombineSources

            /// <summary>
            /// Combined sources carry only Name.
            /// </summary>
            public const string DataSetOperations_CombineSources_Name = "Name";
            
            #endregion
            
            #region DataSetOperations.GroupBy

            /// <summary>
            /// Identifier-like "SourceOperation", the same text as DataSource_SourceOperation.
            /// </summary>
            public const string DataSetOperations_GroupBy_SourceOperation = "SourceOperation";
            
            #endregion
            
            #region DataSource

            /// <summary>
            /// Data sources pair SourceOperation with Name and the CustomName pair.
            /// </summary>
            public const string DataSource_SourceOperation = "SourceOperation";

            public const string DataSource_Name = "Name";

            public const string DataSource_CustomName = "CustomName";

            public const string DataSource_CustomNameIsSuffix = "CustomNameIsSuffix";
            
            #endregion
            
            #region JoinCondition

            /// <summary>
            /// Join conditions use readable "Left Source" and "Right Source", while QueryCondition
            /// uses identifier-like "LeftTable" and "RightTable", so the two join groups differ in
            /// both words and style.
            /// </summary>
            public const string JoinCondition_Condition = "Condition";

            public const string JoinCondition_LeftSource = "Left Source";

            public const string JoinCondition_RightSource = "Right Source";

            /// <summary>
            /// Same "Join Type" text as QueryCondition_JoinType.
            /// </summary>
            public const string JoinCondition_JoinType = "Join Type";

            public const string JoinCondition_PreviousLeftSourceValue = "PreviousLeftSourceValue";

            public const string JoinCondition_PreviousRightSourceValue = "PreviousRightSourceValue";
            
            #endregion
            
            #region Filter

            /// <summary>
            /// Filters carry only Condition.
            /// </summary>
            public const string Filter_Condition = "Condition";
            
            #endregion
            
            #region AttributeSort

            /// <summary>
            /// Member named OriginalAttribute with text "Attribute"; GroupByAttribute and
            /// AggregateAttribute do the same.
            /// </summary>
            public const string AttributeSort_OriginalAttribute = "Attribute";

            /// <summary>
            /// "Sort Direction" starts with QueryOrderByAttribute_Sort's "Sort".
            /// </summary>
            public const string AttributeSort_Sort = "Sort Direction";

            /// <summary>
            /// Identifier-like "IsDynamic".
            /// </summary>
            public const string AttributeSort_IsDynamic = "IsDynamic";
            
            #endregion
            
            #region CalculatedAttribute

            /// <summary>
            /// Calculated attributes pair "Value" with the standard type triple and Name.
            /// </summary>
            public const string CalculatedAttribute_Value = "Value";

            public const string CalculatedAttribute_Type = "Data Type";

            public const string CalculatedAttribute_TypeDataType = "Data Type";

            public const string CalculatedAttribute_TypeRecordDefinition = "Record Definition";

            public const string CalculatedAttribute_Name = "Name";

            public const string CalculatedAttribute_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region GroupByAttribute

            /// <summary>
            /// Group-by attributes: Attribute, Name and the CustomName pair.
            /// </summary>
            public const string GroupByAttribute_OriginalAttribute = "Attribute";

            public const string GroupByAttribute_Name = "Name";

            public const string GroupByAttribute_CustomName = "CustomName";

            public const string GroupByAttribute_CustomNameIsSuffix = "CustomNameIsSuffix";
            
            #endregion
            
            #region AggregateAttribute

            /// <summary>
            /// Aggregates add "Aggregation Type" and the standard triple to the group-by texts.
            /// </summary>
            public const string AggregateAttribute_OriginalAttribute = "Attribute";

            public const string AggregateAttribute_AggregationType = "Aggregation Type";

            public const string AggregateAttribute_Type = "Data Type";

            public const string AggregateAttribute_TypeDataType = "Data Type";

            public const string AggregateAttribute_TypeRecordDefinition = "Record Definition";

            public const string AggregateAttribute_Name = "Name";

            public const string AggregateAttribute_CustomName = "CustomName";

            public const string AggregateAttribute_CustomNameIsSuffix = "CustomNameIsSuffix";

            public const string AggregateAttribute_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region AbstractImage

            /// <summary>
            /// Image dimensions "Width" and "Height" are shared with many widgets, so these two
            /// texts say nothing about which element they belong to.
            /// </summary>
            public const string AbstractImage_Width = "Width";

            public const string AbstractImage_Height = "Height";

            /// <summary>
            /// "Runtime Path" is carried by three constants: AbstractImage, AbstractResource and
            /// AbstractScript.
            /// </summary>
            public const string AbstractImage_RuntimePath = "Runtime Path";

            /// <summary>
            /// "Original Filename" is one word "Filename", unlike "File Name" in the download and
            /// attachment groups.
            /// </summary>
            public const string AbstractImage_OriginalFilename = "Original Filename";

            /// <summary>
            /// "Original Format" has a space; AbstractLocalizedImage_OriginalFormat carries
            /// "OriginalFormat" without one, so the two compare unequal.
            /// </summary>
            public const string AbstractImage_OriginalFormat = "Original Format";

            /// <summary>
            /// Member named Binary with text "Image Content"; AbstractLocalizedImage_Binary carries
            /// the same text, and AbstractResource_Binary carries "Resource Content".
            /// </summary>
            public const string AbstractImage_Binary = "Image Content";

            public const string AbstractImage_Description = "Description";

            public const string AbstractImage_Name = "Name";
            
            #endregion
            
            #region Image

            /// <summary>
            /// Images add "Public" after the audit texts.
            /// </summary>
            public const string Image_CreatedBy = "Created By";

            public const string Image_LastModifiedBy = "Last Modified By";

            public const string Image_LastModifiedDate = "Last Modified Date";

            public const string Image_LastMergedBy = "Last Merged By";

            public const string Image_LastMergedDate = "Last Merged Date";

            public const string Image_Public = "Public";
            
            #endregion
            
            #region ReferenceImage

            /// <summary>
            /// Reference images start with Hidden and end with the reference quartet.
            /// </summary>
            public const string ReferenceImage_Hidden = "Hidden";

            public const string ReferenceImage_CreatedBy = "Created By";

            public const string ReferenceImage_LastModifiedBy = "Last Modified By";

            public const string ReferenceImage_LastModifiedDate = "Last Modified Date";

            public const string ReferenceImage_LastMergedBy = "Last Merged By";

            public const string ReferenceImage_LastMergedDate = "Last Merged Date";

            public const string ReferenceImage_OriginalKey = "OriginalKey";

            public const string ReferenceImage_OriginalName = "Original Name";

            public const string ReferenceImage_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceImage_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region Locale

            /// <summary>
            /// "Culture" exists only on locales.
            /// </summary>
            public const string Locale_Culture = "Culture";
            
            #endregion
            
            #region AbstractLocalizedImage

            /// <summary>
            /// Identifier-like "OriginalFormat", the unspaced counterpart of
            /// AbstractImage_OriginalFormat.
            /// </summary>
            public const string AbstractLocalizedImage_OriginalFormat = "OriginalFormat";

            public const string AbstractLocalizedImage_Binary = "Image Content";
            
            #endregion
            
            #region LocalizedImage

            /// <summary>
            /// "Locale" is shared with ReferenceLocalizedImage_Locale.
            /// </summary>
            public const string LocalizedImage_Locale = "Locale";
            
            #endregion
            
            #region ReferenceLocalizedImage

            public const string ReferenceLocalizedImage_Locale = "Locale";

            public const string ReferenceLocalizedImage_OriginalKey = "OriginalKey";
            
            #endregion
            
            #region AbstractResource

            /// <summary>
            /// "Deploy Action" exists only here.
            /// </summary>
            public const string AbstractResource_DeployAction = "Deploy Action";

            /// <summary>
            /// Member named Path with text "Target Directory".
            /// </summary>
            public const string AbstractResource_Path = "Target Directory";

            public const string AbstractResource_Binary = "Resource Content";

            /// <summary>
            /// Same "Runtime Path" as images and scripts.
            /// </summary>
            public const string AbstractResource_RuntimePath = "Runtime Path";

            public const string AbstractResource_Description = "Description";
            
            #endregion
            
            #region Resource

            /// <summary>
            /// Resources add "Public" after Name and the audit texts.
            /// </summary>
            public const string Resource_Name = "Name";

            public const string Resource_CreatedBy = "Created By";

            public const string Resource_LastModifiedBy = "Last Modified By";

            public const string Resource_LastModifiedDate = "Last Modified Date";

            public const string Resource_LastMergedBy = "Last Merged By";

            public const string Resource_LastMergedDate = "Last Merged Date";

            public const string Resource_Public = "Public";
            
            #endregion
            
            #region ReferenceResource

            /// <summary>
            /// Reference resources carry Name, audit texts and the reference quartet.
            /// </summary>
            public const string ReferenceResource_Name = "Name";

            public const string ReferenceResource_CreatedBy = "Created By";

            public const string ReferenceResource_LastModifiedBy = "Last Modified By";

            public const string ReferenceResource_LastModifiedDate = "Last Modified Date";

            public const string ReferenceResource_LastMergedBy = "Last Merged By";

            public const string ReferenceResource_LastMergedDate = "Last Merged Date";

            public const string ReferenceResource_OriginalKey = "OriginalKey";

            public const string ReferenceResource_OriginalName = "Original Name";

            public const string ReferenceResource_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceResource_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region AbstractScriptDependency

            /// <summary>
            /// Member named Dependency with text "Required Script";
            /// ViewDataSourceDependency_Dependency reads "Dependency", so members of the same name
            /// differ in text.
            /// </summary>
            public const string AbstractScriptDependency_Dependency = "Required Script";

            public const string AbstractScriptDependency_PreviousDependencyValue = "PreviousDependencyValue";
            
            #endregion
            
            #region AbstractScript

            /// <summary>
            /// Scripts share "Runtime Path" with images and resources.
            /// </summary>
            public const string AbstractScript_RuntimePath = "Runtime Path";

            public const string AbstractScript_Description = "Description";
            
            #endregion
            
            #region Script

            /// <summary>
            /// Same identifier-like "HasSyntaxErrors" as EspaceConfigurations and the JavaScript
            /// node.
            /// </summary>
            public const string Script_HasSyntaxErrors = "HasSyntaxErrors";

            public const string Script_Name = "Name";

            public const string Script_CreatedBy = "Created By";

            public const string Script_LastModifiedBy = "Last Modified By";

            public const string Script_LastModifiedDate = "Last Modified Date";

            public const string Script_LastMergedBy = "Last Merged By";

            public const string Script_LastMergedDate = "Last Merged Date";

            public const string Script_Public = "Public";            
            #endregion
            
            #region ReferenceScript

            /// <summary>
            /// Reference scripts carry Name, audit texts and the reference quartet.
            /// </summary>
            public const string ReferenceScript_Name = "Name";

            public const string ReferenceScript_CreatedBy = "Created By";

            public const string ReferenceScript_LastModifiedBy = "Last Modified By";

            public const string ReferenceScript_LastModifiedDate = "Last Modified Date";

            public const string ReferenceScript_LastMergedBy = "Last Merged By";

            public const string ReferenceScript_LastMergedDate = "Last Merged Date";

            public const string ReferenceScript_OriginalKey = "OriginalKey";

            public const string ReferenceScript_OriginalName = "Original Name";

            public const string ReferenceScript_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceScript_CompatibilitySignatureHash = "CompatibilitySignatureHash";
            
            #endregion
            
            #region SMSPattern

            /// <summary>
            /// "Pattern" is shared with SMSPatternToken_Pattern.
            /// </summary>
            public const string SMSPattern_Pattern = "Pattern";

            public const string SMSPattern_Destination = "Destination";

            public const string SMSPattern_PreviousDestinationValue = "PreviousDestinationValue";
            
            #endregion
            
            #region SMSPatternToken

            public const string SMSPatternToken_Pattern = "Pattern";

            /// <summary>
            /// PatternType and HasSpaceBefore are identifier-like.
            /// </summary>
            public const string SMSPatternToken_PatternType = "PatternType";

            public const string SMSPatternToken_HasSpaceBefore = "HasSpaceBefore";
            
            #endregion
            
            #region AbstractFlow

            /// <summary>
            /// Identifier-like and unique to this group.
            /// </summary>
            public const string AbstractFlow_UserReadOnlySessionsInScreens = "UserReadOnlySessionsInScreens";
            
            #endregion
            
            #region Flows.AbstractActionFlow

            /// <summary>
            /// Action flows carry only audit texts.
            /// </summary>
            public const string Flows_AbstractActionFlow_CreatedBy = "Created By";

            public const string Flows_AbstractActionFlow_LastModifiedBy = "Last Modified By";

            public const string Flows_AbstractActionFlow_LastModifiedDate = "Last Modified Date";

            public const string Flows_AbstractActionFlow_LastMergedBy = "Last Merged By";

            public const string Flows_AbstractActionFlow_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Flows.AbstractScreenFlow

            /// <summary>
            /// Screen flows carry Description, Name and audit texts.
            /// </summary>
            public const string Flows_AbstractScreenFlow_Description = "Description";

            public const string Flows_AbstractScreenFlow_Name = "Name";

            public const string Flows_AbstractScreenFlow_CreatedBy = "Created By";

            public const string Flows_AbstractScreenFlow_LastModifiedBy = "Last Modified By";

            public const string Flows_AbstractScreenFlow_LastModifiedDate = "Last Modified Date";

            public const string Flows_AbstractScreenFlow_LastMergedBy = "Last Merged By";

            public const string Flows_AbstractScreenFlow_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Flows.OnSubmitAction

            /// <summary>
            /// Submit actions carry only Description.
            /// </summary>
            public const string Flows_OnSubmitAction_Description = "Description";
            
            #endregion
            
            #region Flows.AbstractScreenActionFlow

            public const string Flows_AbstractScreenActionFlow_Description = "Description";

            public const string Flows_AbstractScreenActionFlow_Name = "Name";
            
            #endregion
            
            #region Flows.AbstractExceptionHandlingFlow

            public const string Flows_AbstractExceptionHandlingFlow_Description = "Description";

            public const string Flows_AbstractExceptionHandlingFlow_Name = "Name";
            
            #endregion
            
            #region Flows.ServerFlowExceptionHandlingFlow

            public const string Flows_ServerFlowExceptionHandlingFlow_Public = "Public";
            
            #endregion
            
            #region Flows.WebScreenAction

            /// <summary>
            /// "Is Called By Ajax" exists only here.
            /// </summary>
            public const string Flows_WebScreenAction_IsCalledByAjax = "Is Called By Ajax";
            
            #endregion
            
            #region Flows.AbstractUserAction

            /// <summary>
            /// Member named IsFunction with text "Function". AbstractReferenceAction_IsFunction and
            /// BuiltinScriptAction_IsFunction read "Is Function", so members of one name carry two
            /// different texts.
            /// </summary>
            public const string Flows_AbstractUserAction_IsFunction = "Function";

            public const string Flows_AbstractUserAction_Image = "Icon";

            /// <summary>
            /// Same "Cache in Minutes" as the other cached elements.
            /// </summary>
            public const string Flows_AbstractUserAction_Cache = "Cache in Minutes";

            public const string Flows_AbstractUserAction_Description = "Description";

            public const string Flows_AbstractUserAction_Name = "Name";

            public const string Flows_AbstractUserAction_Public = "Public";
            
            #endregion
            
            #region Flows.WebServiceMethod

            public const string Flows_WebServiceMethod_Description = "Description";

            public const string Flows_WebServiceMethod_Name = "Name";
            
            #endregion
            
            #region Flows.AbstractServiceAPIMethod

            /// <summary>
            /// Service API methods carry "Icon" here and Description, Name and Public in the group
            /// below.
            /// </summary>
            public const string Flows_AbstractServiceAPIMethod_Image = "Icon";
            
            #endregion
            
            #region Flows.ServiceAPIMethod

            public const string Flows_ServiceAPIMethod_Description = "Description";

            public const string Flows_ServiceAPIMethod_Name = "Name";

            public const string Flows_ServiceAPIMethod_Public = "Public";
            
            #endregion
            
            #region Flows.AbstractCustomActionFlow

            /// <summary>
            /// Custom action flows pair Description and Name with CustomObjectImplKey.
            /// </summary>
            public const string Flows_AbstractCustomActionFlow_Description = "Description";

            public const string Flows_AbstractCustomActionFlow_Name = "Name";

            public const string Flows_AbstractCustomActionFlow_CustomObjectImplKey = "CustomObjectImplKey";
            
            #endregion
            
            #region Flows.WebFlow

            /// <summary>
            /// "Theme" is shared with NRFlows_WebFlow_Theme; each pairs with PreviousThemeValue.
            /// </summary>
            public const string Flows_WebFlow_Theme = "Theme";

            public const string Flows_WebFlow_HTTPSecurity = "HTTP Security";

            public const string Flows_WebFlow_IntegratedAuthentication = "Integrated Authentication";

            public const string Flows_WebFlow_InternalAccess = "Internal Access Only";

            public const string Flows_WebFlow_PreviousThemeValue = "PreviousThemeValue";
            
            #endregion
            
            #region Flows.Process

            /// <summary>
            /// Process texts include "Label", "Detail", "Event Trigger" and "Launch On". Of the
            /// four, only "Launch On" is unique to processes.
            /// </summary>
            public const string Flows_Process_Label = "Label";

            /// <summary>
            /// Member named InboxDetail with text "Detail"; ProcessNodes_HumanActivity_InboxLabel
            /// and ReferenceHumanActivity_InboxLabel carry the same "Detail".
            /// </summary>
            public const string Flows_Process_InboxDetail = "Detail";

            /// <summary>
            /// "Event Trigger" is carried by four constants: processes, human activities, wait
            /// activities and conditional starts.
            /// </summary>
            public const string Flows_Process_EventTrigger = "Event Trigger";

            /// <summary>
            /// EventProvider and EventProviderDataType both read "Launch On"; the matching pairs in
            /// the activity groups read "Close On" or "Start On", so the member names are the same
            /// while the texts differ by group.
            /// </summary>
            public const string Flows_Process_EventProvider = "Launch On";

            public const string Flows_Process_EventProviderDataType = "Launch On";

            public const string Flows_Process_EventProviderRecordDefinition = "Record Definition";

            /// <summary>
            /// "Expose Process Entity" is shared with ReferenceProcess_ExposeEntity.
            /// </summary>
            public const string Flows_Process_ExposeEntity = "Expose Process Entity";

            public const string Flows_Process_Image = "Icon";

            public const string Flows_Process_Description = "Description";

            public const string Flows_Process_Name = "Name";

            public const string Flows_Process_CreatedBy = "Created By";

            public const string Flows_Process_LastModifiedBy = "Last Modified By";

            public const string Flows_Process_LastModifiedDate = "Last Modified Date";

            public const string Flows_Process_LastMergedBy = "Last Merged By";

            public const string Flows_Process_LastMergedDate = "Last Merged Date";

            public const string Flows_Process_Public = "Public";

            /// <summary>
            /// Identifier-like partner of EventProvider, shared in text with the activity and
            /// conditional start groups.
            /// </summary>
            public const string Flows_Process_PreviousEventProviderValue = "PreviousEventProviderValue";
            
            #endregion
            
            #region Flows.AbstractSystemAction

            /// <summary>
            /// System actions carry only Description.
            /// </summary>
            public const string Flows_AbstractSystemAction_Description = "Description";
            
            #endregion
            
            #region NRFlows.AbstractClientActionFlow

            /// <summary>
            /// Client actions read "Function" like the server user action, not "Is Function".
            /// </summary>
            public const string NRFlows_AbstractClientActionFlow_IsFunction = "Function";

            public const string NRFlows_AbstractClientActionFlow_Image = "Icon";

            /// <summary>
            /// "Is Async" is carried by five constants and is a prefix of "Is Async Override",
            /// which three constants carry. StartsWith("Is Async") matches all eight, while
            /// equality matches five.
            /// </summary>
            public const string NRFlows_AbstractClientActionFlow_IsAsync = "Is Async";

            public const string NRFlows_AbstractClientActionFlow_IsAsyncOverride = "Is Async Override";

            public const string NRFlows_AbstractClientActionFlow_Description = "Description";

            public const string NRFlows_AbstractClientActionFlow_Name = "Name";

            public const string NRFlows_AbstractClientActionFlow_Public = "Public";
            
            #endregion
            
            #region NRFlows.AbstractClientScreenActionFlow

            public const string NRFlows_AbstractClientScreenActionFlow_IsAsync = "Is Async";

            public const string NRFlows_AbstractClientScreenActionFlow_IsAsyncOverride = "Is Async Override";
            
            #endregion
            
            #region NRFlows.DataScreenActionFlow

            /// <summary>
            /// Same "Server Request Timeout" as ESpace_Timeout.
            /// </summary>
            public const string NRFlows_DataScreenActionFlow_Timeout = "Server Request Timeout";

            /// <summary>
            /// "Fetch" is shared with NRNodes_WebScreenDataSet_Fetch.
            /// </summary>
            public const string NRFlows_DataScreenActionFlow_Fetch = "Fetch";
            
            #endregion
            
            #region NRFlows.AbstractClientExceptionHandlingFlow

            public const string NRFlows_AbstractClientExceptionHandlingFlow_IsAsync = "Is Async";

            public const string NRFlows_AbstractClientExceptionHandlingFlow_IsAsyncOverride = "Is Async Override";
            
            #endregion
            
            #region NRFlows.FlowExceptionHandlingFlow

            /// <summary>
            /// Exception handling flows carry Public here.
            /// </summary>
            public const string NRFlows_FlowExceptionHandlingFlow_Public = "Public";
            
            #endregion
            
            #region NRFlows.WebFlow

            /// <summary>
            /// Same "Theme" text as Flows_WebFlow_Theme.
            /// </summary>
            public const string NRFlows_WebFlow_Theme = "Theme";

            public const string NRFlows_WebFlow_PreviousThemeValue = "PreviousThemeValue";
            
            #endregion
            
            #region ReferenceProcess

            /// <summary>
            /// Reference processes repeat the process texts that a reference keeps, then add the
            /// reference quartet.
            /// </summary>
            public const string ReferenceProcess_Label = "Label";

            public const string ReferenceProcess_ExposeEntity = "Expose Process Entity";

            public const string ReferenceProcess_Image = "Icon";

            public const string ReferenceProcess_Description = "Description";

            public const string ReferenceProcess_Name = "Name";

            public const string ReferenceProcess_CreatedBy = "Created By";

            public const string ReferenceProcess_LastModifiedBy = "Last Modified By";

            public const string ReferenceProcess_LastModifiedDate = "Last Modified Date";

            public const string ReferenceProcess_LastMergedBy = "Last Merged By";

            public const string ReferenceProcess_LastMergedDate = "Last Merged Date";

            public const string ReferenceProcess_OriginalKey = "OriginalKey";

            public const string ReferenceProcess_OriginalName = "Original Name";

            public const string ReferenceProcess_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceProcess_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region ReferenceWebFlow

            /// <summary>
            /// Reference web flows keep the three access texts, "HTTP Security", "Integrated
            /// Authentication" and "Internal Access Only", matching Flows_WebFlow.
            /// </summary>
            public const string ReferenceWebFlow_HTTPSecurity = "HTTP Security";

            public const string ReferenceWebFlow_IntegratedAuthentication = "Integrated Authentication";

            public const string ReferenceWebFlow_InternalAccess = "Internal Access Only";

            public const string ReferenceWebFlow_Description = "Description";

            public const string ReferenceWebFlow_Name = "Name";

            public const string ReferenceWebFlow_CreatedBy = "Created By";

            public const string ReferenceWebFlow_LastModifiedBy = "Last Modified By";

            public const string ReferenceWebFlow_LastModifiedDate = "Last Modified Date";

            public const string ReferenceWebFlow_LastMergedBy = "Last Merged By";

            public const string ReferenceWebFlow_LastMergedDate = "Last Merged Date";

            public const string ReferenceWebFlow_OriginalKey = "OriginalKey";

            public const string ReferenceWebFlow_OriginalName = "Original Name";

            public const string ReferenceWebFlow_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceWebFlow_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region AbstractReferenceAction

            /// <summary>
            /// "Is Function" with a space and "Is", unlike the "Function" of user actions.
            /// </summary>
            public const string AbstractReferenceAction_IsFunction = "Is Function";

            public const string AbstractReferenceAction_Image = "Icon";

            public const string AbstractReferenceAction_Description = "Description";

            public const string AbstractReferenceAction_Name = "Name";

            public const string AbstractReferenceAction_CreatedBy = "Created By";

            public const string AbstractReferenceAction_LastModifiedBy = "Last Modified By";

            public const string AbstractReferenceAction_LastModifiedDate = "Last Modified Date";

            public const string AbstractReferenceAction_LastMergedBy = "Last Merged By";

            public const string AbstractReferenceAction_LastMergedDate = "Last Merged Date";

            public const string AbstractReferenceAction_OriginalKey = "OriginalKey";

            public const string AbstractReferenceAction_OriginalName = "Original Name";

            public const string AbstractReferenceAction_FullSignatureHash = "FullSignatureHash";

            public const string AbstractReferenceAction_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region ReferenceServiceAPIMethod

            /// <summary>
            /// Reference service API methods carry Icon, Description, Name, audit texts and the
            /// reference quartet.
            /// </summary>
            public const string ReferenceServiceAPIMethod_Image = "Icon";

            public const string ReferenceServiceAPIMethod_Description = "Description";

            public const string ReferenceServiceAPIMethod_Name = "Name";

            public const string ReferenceServiceAPIMethod_CreatedBy = "Created By";

            public const string ReferenceServiceAPIMethod_LastModifiedBy = "Last Modified By";

            public const string ReferenceServiceAPIMethod_LastModifiedDate = "Last Modified Date";

            public const string ReferenceServiceAPIMethod_LastMergedBy = "Last Merged By";

            public const string ReferenceServiceAPIMethod_LastMergedDate = "Last Merged Date";

            public const string ReferenceServiceAPIMethod_OriginalKey = "OriginalKey";

            public const string ReferenceServiceAPIMethod_OriginalName = "Original Name";

            public const string ReferenceServiceAPIMethod_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceServiceAPIMethod_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region AbstractReferenceClientAction

            /// <summary>
            /// One of the five "Is Async" constants.
            /// </summary>
            public const string AbstractReferenceClientAction_IsAsync = "Is Async";
            
            #endregion
            
            #region WebReferenceMethod

            /// <summary>
            /// Web reference methods start with "Original Name" and "Timeout in Seconds", the only
            /// constant whose unit is seconds.
            /// </summary>
            public const string WebReferenceMethod_OriginalName = "Original Name";

            public const string WebReferenceMethod_Timeout = "Timeout in Seconds";

            public const string WebReferenceMethod_Cache = "Cache in Minutes";

            /// <summary>
            /// "Original WSDL Name" is shared with WebReferenceStructure_OriginalWSDLName.
            /// </summary>
            public const string WebReferenceMethod_OriginalWSDLName = "Original WSDL Name";

            /// <summary>
            /// "Function" again, not "Is Function".
            /// </summary>
            public const string WebReferenceMethod_IsFunction = "Function";

            public const string WebReferenceMethod_Description = "Description";

            public const string WebReferenceMethod_OriginalDescription = "Original Description";

            public const string WebReferenceMethod_Name = "Name";

            public const string WebReferenceMethod_CreatedBy = "Created By";

            public const string WebReferenceMethod_LastModifiedBy = "Last Modified By";

            public const string WebReferenceMethod_LastModifiedDate = "Last Modified Date";

            public const string WebReferenceMethod_LastMergedBy = "Last Merged By";

            public const string WebReferenceMethod_LastMergedDate = "Last Merged Date";            
            #endregion
            
            #region AbstractObjectExpression

            /// <summary>
            /// Expression type triple uses identifier-like "ExpressionType" twice and readable
            /// "Record Definition" once.
            /// </summary>
            public const string AbstractObjectExpression_ExpressionType = "ExpressionType";

            public const string AbstractObjectExpression_ExpressionTypeDataType = "ExpressionType";

            public const string AbstractObjectExpression_ExpressionTypeRecordDefinition = "Record Definition";

            public const string AbstractObjectExpression_PreviousExpressionTypeValue = "PreviousExpressionTypeValue";
            
            #endregion
            
            #region RecordLiteralField

            /// <summary>
            /// Record literal fields pair "Attribute" and "Value" and close with
            /// PreviousAttributeValue.
            /// </summary>
            public const string RecordLiteralField_Attribute = "Attribute";

            public const string RecordLiteralField_Value = "Value";

            public const string RecordLiteralField_PreviousAttributeValue = "PreviousAttributeValue";
            
            #endregion
            
            #region ListLiteralItem

            /// <summary>
            /// List literal items carry only Value.
            /// </summary>
            public const string ListLiteralItem_Value = "Value";
            
            #endregion
            
            #region ReferenceExpression

            /// <summary>
            /// "Text" is shared with the comment, text widget and tutorial texts.
            /// </summary>
            public const string ReferenceExpression_Text = "Text";
            
            #endregion
            
            #region Assignment

            /// <summary>
            /// Assignments pair "Variable" with "Value".
            /// </summary>
            public const string Assignment_Variable = "Variable";

            public const string Assignment_Value = "Value";
            
            #endregion
            
            #region Argument

            /// <summary>
            /// Arguments carry readable "Parameter" and "Value", then two identifier-like triples
            /// for the concrete parameter and lambda types. Each triple ends with "Record
            /// Definition".
            /// </summary>
            public const string Argument_Parameter = "Parameter";

            public const string Argument_Value = "Value";

            /// <summary>
            /// ConcreteParameterType and its DataType member both carry "ConcreteParameterType".
            /// The lambda triple below follows the same shape with "ConcreteLambdaParameterType".
            /// </summary>
            public const string Argument_ConcreteParameterType = "ConcreteParameterType";

            public const string Argument_ConcreteParameterTypeDataType = "ConcreteParameterType";

            public const string Argument_ConcreteParameterTypeRecordDefinition = "Record Definition";

            public const string Argument_ConcreteLambdaParameterType = "ConcreteLambdaParameterType";

            public const string Argument_ConcreteLambdaParameterTypeDataType = "ConcreteLambdaParameterType";

            public const string Argument_ConcreteLambdaParameterTypeRecordDefinition = "Record Definition";

            /// <summary>
            /// Three Previous members follow, each "Previous" plus the partner member name plus
            /// "Value".
            /// </summary>
            public const string Argument_PreviousParameterValue = "PreviousParameterValue";

            public const string Argument_PreviousConcreteParameterTypeValue = "PreviousConcreteParameterTypeValue";

            public const string Argument_PreviousConcreteLambdaParameterTypeValue = "PreviousConcreteLambdaParameterTypeValue";
            
            #endregion
            
            #region TypeConversion

            /// <summary>
            /// Type conversions are almost entirely identifier-like; only the two RecordDefinition
            /// members read "Record Definition".
            /// </summary>
            public const string TypeConversion_IsListConversion = "IsListConversion";

            public const string TypeConversion_UseImplicitConversion = "UseImplicitConversion";

            /// <summary>
            /// SourceElementType and TargetElementType triples mirror each other; the texts differ
            /// only in the words "Source" and "Target".
            /// </summary>
            public const string TypeConversion_SourceElementType = "SourceElementType";

            public const string TypeConversion_SourceElementTypeDataType = "SourceElementType";

            public const string TypeConversion_SourceElementTypeRecordDefinition = "Record Definition";

            public const string TypeConversion_TargetElementType = "TargetElementType";

            public const string TypeConversion_TargetElementTypeDataType = "TargetElementType";

            public const string TypeConversion_TargetElementTypeRecordDefinition = "Record Definition";

            public const string TypeConversion_PreviousSourceElementTypeValue = "PreviousSourceElementTypeValue";

            public const string TypeConversion_PreviousTargetElementTypeValue = "PreviousTargetElementTypeValue";
            
            #endregion
            
            #region AttributeMapping

            /// <summary>
            /// "IsMandatory" without a space; compare the spaced "Is Mandatory" of other groups,
            /// which is a different string under ordinal comparison.
            /// </summary>
            public const string AttributeMapping_IsMandatory = "IsMandatory";
            
            #endregion
            
            #region AttributeMappingTarget

            /// <summary>
            /// "Attribute Mapping Target" is the only Value member in the class with this text.
            /// </summary>
            public const string AttributeMappingTarget_Value = "Attribute Mapping Target";
            
            #endregion
            
            #region AttributeMappingSource

            /// <summary>
            /// Attribute mapping sources read "Value".
            /// </summary>
            public const string AttributeMappingSource_Value = "Value";
            
            #endregion
            
            #region ReferenceArgument

            /// <summary>
            /// Reference arguments mix identifier-like SerializedMergeId, DefaultValue and
            /// ParameterName with readable "Value".
            /// </summary>
            public const string ReferenceArgument_SerializedMergeId = "SerializedMergeId";

            public const string ReferenceArgument_Value = "Value";

            public const string ReferenceArgument_DefaultValue = "DefaultValue";

            public const string ReferenceArgument_ParameterName = "ParameterName";
            
            #endregion
            
            #region ReferenceParameterArgument

            /// <summary>
            /// ReferenceParameter and its Previous partner are identifier-like, while Variable
            /// reads "Variable".
            /// </summary>
            public const string ReferenceParameterArgument_ReferenceParameter = "ReferenceParameter";

            public const string ReferenceParameterArgument_Variable = "Variable";

            public const string ReferenceParameterArgument_PreviousReferenceParameterValue = "PreviousReferenceParameterValue";
            
            #endregion
            
            #region CustomEventHandler

            /// <summary>
            /// "Event" and "Handler" are shared with ExtendedEvent, whose EventName member also
            /// reads "Event".
            /// </summary>
            public const string CustomEventHandler_Event = "Event";

            public const string CustomEventHandler_Handler = "Handler";

            public const string CustomEventHandler_PreviousEventValue = "PreviousEventValue";

            public const string CustomEventHandler_PreviousHandlerValue = "PreviousHandlerValue";
            
            #endregion
            
            #region SwitchCondition

            /// <summary>
            /// Switch conditions pair "Link" with "Value".
            /// </summary>
            public const string SwitchCondition_Link = "Link";

            public const string SwitchCondition_Value = "Value";
            
            #endregion
            
            #region AbstractExtendedProperty

            /// <summary>
            /// Member named AttributeName with text "Property".
            /// </summary>
            public const string AbstractExtendedProperty_AttributeName = "Property";

            public const string AbstractExtendedProperty_Value = "Value";
            
            #endregion
            
            #region ExtendedEvent

            /// <summary>
            /// Member named EventName with text "Event"; the widget event handlers' EventName
            /// members read "EventName", so the same member name maps to two texts.
            /// </summary>
            public const string ExtendedEvent_EventName = "Event";

            public const string ExtendedEvent_Handler = "Handler";

            public const string ExtendedEvent_PreviousHandlerValue = "PreviousHandlerValue";
            
            #endregion
            
            #region Permission

            /// <summary>
            /// Same "Role" as RoleException_Role.
            /// </summary>
            public const string Permission_Role = "Role";
            
            #endregion
            
            #region AbstractLink

            /// <summary>
            /// Member named TargetNode with text "Target"; "Target" is also carried by the pointer
            /// and highlight texts.
            /// </summary>
            public const string AbstractLink_TargetNode = "Target";
            
            #endregion
            
            #region ViewDataSourceDependency

            /// <summary>
            /// "Dependency" here, unlike AbstractScriptDependency_Dependency's "Required Script".
            /// </summary>
            public const string ViewDataSourceDependency_Dependency = "Dependency";
            
            #endregion
            
            #region Links.Navigation

            /// <summary>
            /// "Status" equals the unprefixed tail constant Status.
            /// </summary>
            public const string Links_Navigation_Status = "Status";
            
            #endregion
            
            #region Links.Named

            public const string Links_Named_Name = "Name";
            
            #endregion
            
            #region Links.Comment

            public const string Links_Comment_Label = "Label";
            
            #endregion
            
            #region Links.Condition

            /// <summary>
            /// "Index" and "Label" for condition links; both texts are shared widely.
            /// </summary>
            public const string Links_Condition_Index = "Index";

            public const string Links_Condition_Label = "Label";
            
            #endregion
            
            #region AbstractNode

            /// <summary>
            /// Members X and Y carry "Horizontal Position" and "Vertical Position".
            /// ScriptNodes_Pointer_TargetX and TargetY carry the bare "X" and "Y", so the axis
            /// members use two naming styles.
            /// </summary>
            public const string AbstractNode_X = "Horizontal Position";

            public const string AbstractNode_Y = "Vertical Position";

            /// <summary>
            /// Identifier-like "IsDisabled", shared with AbstractType_IsDisabled.
            /// </summary>
            public const string AbstractNode_IsDisabled = "IsDisabled";
            
            #endregion
            
            #region Nodes.AbstractContentNode

            /// <summary>
            /// Content nodes carry only Name.
            /// </summary>
            public const string Nodes_AbstractContentNode_Name = "Name";
            
            #endregion
            
            #region Nodes.AbstractWebContentNode

            /// <summary>
            /// Web content nodes carry only audit texts.
            /// </summary>
            public const string Nodes_AbstractWebContentNode_CreatedBy = "Created By";

            public const string Nodes_AbstractWebContentNode_LastModifiedBy = "Last Modified By";

            public const string Nodes_AbstractWebContentNode_LastModifiedDate = "Last Modified Date";

            public const string Nodes_AbstractWebContentNode_LastMergedBy = "Last Merged By";

            public const string Nodes_AbstractWebContentNode_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Nodes.AbstractSMSContentNode

            /// <summary>
            /// SMS content nodes add "Encoding", "Phone Slot", the billing texts and "Max. Length"
            /// before the usual Description and audit texts.
            /// </summary>
            public const string Nodes_AbstractSMSContentNode_Encoding = "Encoding";

            public const string Nodes_AbstractSMSContentNode_PhoneSlot = "Phone Slot";

            public const string Nodes_AbstractSMSContentNode_BillingDescription = "Billing Description";

            public const string Nodes_AbstractSMSContentNode_BillingCode = "Billing Code";

            /// <summary>
            /// "Max. Length" with a period is shared with WebWidgets_Input_MaxLength and
            /// WebWidgets_InputPassword_MaxLength.
            /// </summary>
            public const string Nodes_AbstractSMSContentNode_MaxLength = "Max. Length";

            public const string Nodes_AbstractSMSContentNode_Description = "Description";

            public const string Nodes_AbstractSMSContentNode_CreatedBy = "Created By";

            public const string Nodes_AbstractSMSContentNode_LastModifiedBy = "Last Modified By";

            public const string Nodes_AbstractSMSContentNode_LastModifiedDate = "Last Modified Date";

            public const string Nodes_AbstractSMSContentNode_LastMergedBy = "Last Merged By";

            public const string Nodes_AbstractSMSContentNode_LastMergedDate = "Last Merged Date";
            
            #endregion
            
            #region Nodes.AbstractQueueSMSContentNode

            /// <summary>
            /// "Large Account" is shared with Nodes_InteractiveSMS_LargeAccount; both pair with
            /// PreviousLargeAccountValue.
            /// </summary>
            public const string Nodes_AbstractQueueSMSContentNode_LargeAccount = "Large Account";

            public const string Nodes_AbstractQueueSMSContentNode_PreviousLargeAccountValue = "PreviousLargeAccountValue";
            
            #endregion
            
            #region Nodes.AbstractQuery

            /// <summary>
            /// Query Timeout reads bare "Timeout", like the wait activity groups, not "Server
            /// Request Timeout".
            /// </summary>
            public const string Nodes_AbstractQuery_Timeout = "Timeout";

            public const string Nodes_AbstractQuery_Cache = "Cache in Minutes";

            /// <summary>
            /// "Max. Records" is carried by three constants and is a suffix of "Test Max. Records".
            /// EndsWith("Max. Records") matches all four, and equality matches three.
            /// </summary>
            public const string Nodes_AbstractQuery_MaxRecords = "Max. Records";

            public const string Nodes_AbstractQuery_TestMaxRecords = "Test Max. Records";

            /// <summary>
            /// Query type pair uses "Type", not "Data Type".
            /// </summary>
            public const string Nodes_AbstractQuery_Type = "Type";

            public const string Nodes_AbstractQuery_TypeDataType = "Type";

            public const string Nodes_AbstractQuery_TypeRecordDefinition = "Record Definition";

            public const string Nodes_AbstractQuery_Description = "Description";

            public const string Nodes_AbstractQuery_Name = "Name";

            public const string Nodes_AbstractQuery_CreatedBy = "Created By";

            public const string Nodes_AbstractQuery_LastModifiedBy = "Last Modified By";

            public const string Nodes_AbstractQuery_LastModifiedDate = "Last Modified Date";

            public const string Nodes_AbstractQuery_LastMergedBy = "Last Merged By";

            public const string Nodes_AbstractQuery_LastMergedDate = "Last Merged Date";            
            #endregion
            
            #region Nodes.AdvancedQuery

            /// <summary>
            /// Member named SQL with text "Statement"; the tail constant ExecutedSQL reads
            /// "Executed SQL", so the text "SQL" appears only there.
            /// </summary>
            public const string Nodes_AdvancedQuery_SQL = "Statement";
            
            #endregion
            
            #region Nodes.AbstractDataSet

            /// <summary>
            /// Identifier-like "IsClientSide" next to readable "Start Index".
            /// </summary>
            public const string Nodes_AbstractDataSet_IsClientSide = "IsClientSide";

            /// <summary>
            /// "Start Index" is carried by six constants: this one, ForEach, RefreshQuery and the
            /// record list widgets of the web and SMS groups.
            /// </summary>
            public const string Nodes_AbstractDataSet_StartIndex = "Start Index";
            
            #endregion
            
            #region Nodes.ApplicationPhone

            /// <summary>
            /// Application phones carry Description and Name.
            /// </summary>
            public const string Nodes_ApplicationPhone_Description = "Description";

            public const string Nodes_ApplicationPhone_Name = "Name";
            
            #endregion
            
            #region Nodes.WebEntry

            /// <summary>
            /// "Is Default" is carried by three constants: WebEntry, AbstractSubmitWidget and
            /// AbstractReferenceSubmitWidget.
            /// </summary>
            public const string Nodes_WebEntry_IsDefault = "Is Default";

            public const string Nodes_WebEntry_Description = "Description";

            public const string Nodes_WebEntry_Name = "Name";
            
            #endregion
            
            #region Nodes.GoToWebDestination

            /// <summary>
            /// "Destination" is one of the most repeated texts, used by go-to nodes, web and SMS
            /// destinations, submit and Ajax events, client events and
            /// HumanActivity_ActivityScreen. Most of them pair with "PreviousDestinationValue".
            /// </summary>
            public const string Nodes_GoToWebDestination_Destination = "Destination";

            public const string Nodes_GoToWebDestination_PreviousDestinationValue = "PreviousDestinationValue";
            
            #endregion
            
            #region Nodes.GoToSMSDestination

            public const string Nodes_GoToSMSDestination_Destination = "Destination";

            public const string Nodes_GoToSMSDestination_PreviousDestinationValue = "PreviousDestinationValue";
            
            #endregion
            
            #region Nodes.WebDestination

            public const string Nodes_WebDestination_Destination = "Destination";

            /// <summary>
            /// "Transition" is shared with NRWebWidgetEvents_EventHandler_Transition.
            /// </summary>
            public const string Nodes_WebDestination_Transition = "Transition";

            public const string Nodes_WebDestination_PreviousDestinationValue = "PreviousDestinationValue";
            
            #endregion
            
            #region Nodes.SMSDestination

            public const string Nodes_SMSDestination_Destination = "Destination";

            public const string Nodes_SMSDestination_PreviousDestinationValue = "PreviousDestinationValue";
            
            #endregion
            
            #region Nodes.Download

            /// <summary>
            /// Download texts: "File Content" and "File Name" are shared with the attachment and
            /// Excel nodes, and "Mime-Type" includes a hyphen.
            /// </summary>
            public const string Nodes_Download_Content = "File Content";

            public const string Nodes_Download_Filename = "File Name";

            public const string Nodes_Download_MimeType = "Mime-Type";

            /// <summary>
            /// "Save to Disk" has a lower-case "to".
            /// </summary>
            public const string Nodes_Download_SaveToDisk = "Save to Disk";
            
            #endregion
            
            #region Nodes.WebExternalSite

            /// <summary>
            /// Member named FixedURL with text "URL".
            /// </summary>
            public const string Nodes_WebExternalSite_FixedURL = "URL";

            /// <summary>
            /// "Is Frequent Destination" is carried by four constants: WebExternalSite,
            /// WaitForMessage, WebScreen and SMSScreen.
            /// </summary>
            public const string Nodes_WebExternalSite_IsFrequentDestination = "Is Frequent Destination";

            public const string Nodes_WebExternalSite_Description = "Description";

            public const string Nodes_WebExternalSite_Name = "Name";

            public const string Nodes_WebExternalSite_CreatedBy = "Created By";

            public const string Nodes_WebExternalSite_LastModifiedBy = "Last Modified By";

            public const string Nodes_WebExternalSite_LastModifiedDate = "Last Modified Date";

            public const string Nodes_WebExternalSite_LastMergedBy = "Last Merged By";

            public const string Nodes_WebExternalSite_LastMergedDate = "Last Merged Date";            
            #endregion
            
            #region Nodes.Outcome

            /// <summary>
            /// Member named LinkOutcome with text "Connector"; its Previous partner keeps the
            /// member name instead.
            /// </summary>
            public const string Nodes_Outcome_LinkOutcome = "Connector";

            public const string Nodes_Outcome_PreviousLinkOutcomeValue = "PreviousLinkOutcomeValue";
            
            #endregion
            
            #region Nodes.AbstractExecuteAction

            /// <summary>
            /// Execute action nodes carry Action, Name, the CustomName pair and
            /// PreviousActionValue. PreviousActionValue also ends Timer and TestFlows_TestStub, so
            /// those three compare equal.
            /// </summary>
            public const string Nodes_AbstractExecuteAction_Action = "Action";

            public const string Nodes_AbstractExecuteAction_Name = "Name";

            public const string Nodes_AbstractExecuteAction_CustomName = "CustomName";

            public const string Nodes_AbstractExecuteAction_CustomNameIsSuffix = "CustomNameIsSuffix";

            public const string Nodes_AbstractExecuteAction_PreviousActionValue = "PreviousActionValue";
            
            #endregion
            
            #region Nodes.ExecuteAction

            /// <summary>
            /// "Animation Effect" is shared with Nodes_AjaxRefresh_AnimationEffect.
            /// </summary>
            public const string Nodes_ExecuteAction_AnimationEffect = "Animation Effect";

            public const string Nodes_ExecuteAction_Timeout = "Server Request Timeout";
            
            #endregion
            
            #region Nodes.SendEmail

            /// <summary>
            /// Member names CC and BCC are in capitals, while the texts are "Cc" and "Bcc". Ordinal
            /// comparison with "CC" fails.
            /// </summary>
            public const string Nodes_SendEmail_From = "From";

            public const string Nodes_SendEmail_To = "To";

            public const string Nodes_SendEmail_CC = "Cc";

            public const string Nodes_SendEmail_BCC = "Bcc";

            /// <summary>
            /// Member named StoreContent with text "Log Content".
            /// </summary>
            public const string Nodes_SendEmail_StoreContent = "Log Content";

            /// <summary>
            /// Member named EmailScreen with text "Email", which AbstractTheme_EmailLayout also
            /// carries.
            /// </summary>
            public const string Nodes_SendEmail_EmailScreen = "Email";

            public const string Nodes_SendEmail_Name = "Name";

            public const string Nodes_SendEmail_CustomName = "CustomName";

            public const string Nodes_SendEmail_CustomNameIsSuffix = "CustomNameIsSuffix";

            public const string Nodes_SendEmail_PreviousEmailScreenValue = "PreviousEmailScreenValue";
            
            #endregion
            
            #region Nodes.AttachEmailContent

            /// <summary>
            /// Attachment nodes repeat "File Name", "File Content" and "Mime-Type" from the
            /// download node.
            /// </summary>
            public const string Nodes_AttachEmailContent_Filename = "File Name";

            public const string Nodes_AttachEmailContent_Content = "File Content";

            public const string Nodes_AttachEmailContent_MimeType = "Mime-Type";

            public const string Nodes_AttachEmailContent_Name = "Name";
            
            #endregion
            
            #region Nodes.If

            /// <summary>
            /// If nodes pair "Label" with "Condition".
            /// </summary>
            public const string Nodes_If_Label = "Label";

            public const string Nodes_If_Condition = "Condition";
            
            #endregion
            
            #region Nodes.Switch

            public const string Nodes_Switch_Label = "Label";
            
            #endregion
            
            #region Nodes.ForEach

            /// <summary>
            /// ForEach texts: "Record List" is shared with RecordListToExcel, and the member named
            /// Maximum reads "Maximum Iterations".
            /// </summary>
            public const string Nodes_ForEach_Label = "Label";

            public const string Nodes_ForEach_RecordList = "Record List";

            public const string Nodes_ForEach_StartIndex = "Start Index";

            public const string Nodes_ForEach_Maximum = "Maximum Iterations";
            
            #endregion
            
            #region Nodes.Assign

            public const string Nodes_Assign_Label = "Label";
            
            #endregion
            
            #region Nodes.QueueInteractiveSMS

            /// <summary>
            /// "MSISDN" in capitals is shared with Nodes_QueueSMS_MSISDN and is a prefix of "MSISDN
            /// List" and "MSISDN Attribute".
            /// </summary>
            public const string Nodes_QueueInteractiveSMS_MSISDN = "MSISDN";

            public const string Nodes_QueueInteractiveSMS_InteractiveSMS = "Interactive SMS";

            public const string Nodes_QueueInteractiveSMS_Name = "Name";

            public const string Nodes_QueueInteractiveSMS_CustomName = "CustomName";

            public const string Nodes_QueueInteractiveSMS_CustomNameIsSuffix = "CustomNameIsSuffix";

            public const string Nodes_QueueInteractiveSMS_PreviousInteractiveSMSValue = "PreviousInteractiveSMSValue";
            
            #endregion
            
            #region Nodes.RaiseError

            /// <summary>
            /// Member named Message with text "Exception Message".
            /// </summary>
            public const string Nodes_RaiseError_Message = "Exception Message";

            public const string Nodes_RaiseError_Exception = "Exception";
            
            #endregion
            
            #region Nodes.ErrorHandler

            /// <summary>
            /// "Exception" is shared with RaiseError_Exception.
            /// </summary>
            public const string Nodes_ErrorHandler_Exception = "Exception";

            /// <summary>
            /// "Abort Transaction" and "Log Error" exist only on error handlers.
            /// </summary>
            public const string Nodes_ErrorHandler_AbortTransaction = "Abort Transaction";

            public const string Nodes_ErrorHandler_LogError = "Log Error";

            public const string Nodes_ErrorHandler_Name = "Name";

            public const string Nodes_ErrorHandler_CustomName = "CustomName";

            public const string Nodes_ErrorHandler_CustomNameIsSuffix = "CustomNameIsSuffix";
            
            #endregion
            
            #region Nodes.AjaxRefresh

            /// <summary>
            /// "Widget or Web Block" has a lower-case "or".
            /// </summary>
            public const string Nodes_AjaxRefresh_WidgetOrWebBlock = "Widget or Web Block";

            public const string Nodes_AjaxRefresh_RowNumber = "Row Number";

            public const string Nodes_AjaxRefresh_AnimationEffect = "Animation Effect";

            public const string Nodes_AjaxRefresh_PreviousWidgetOrWebBlockValue = "PreviousWidgetOrWebBlockValue";
            
            #endregion
            
            #region Nodes.RefreshQuery

            /// <summary>
            /// Member named Target with text "Data Source".
            /// </summary>
            public const string Nodes_RefreshQuery_Target = "Data Source";

            public const string Nodes_RefreshQuery_MaxRecords = "Max. Records";

            public const string Nodes_RefreshQuery_StartIndex = "Start Index";

            public const string Nodes_RefreshQuery_PreviousTargetValue = "PreviousTargetValue";
            
            #endregion
            
            #region Nodes.RecordListToExcel

            /// <summary>
            /// Excel export nodes carry "Record List", Description and Name.
            /// </summary>
            public const string Nodes_RecordListToExcel_RecordList = "Record List";

            public const string Nodes_RecordListToExcel_Description = "Description";

            public const string Nodes_RecordListToExcel_Name = "Name";
            
            #endregion
            
            #region Nodes.ExcelToRecordList

            /// <summary>
            /// All three members of this type triple carry "Record Definition", so none of them
            /// uses "Data Type" or "Type".
            /// </summary>
            public const string Nodes_ExcelToRecordList_Type = "Record Definition";

            public const string Nodes_ExcelToRecordList_TypeDataType = "Record Definition";

            public const string Nodes_ExcelToRecordList_TypeRecordDefinition = "Record Definition";

            public const string Nodes_ExcelToRecordList_File = "File Content";

            /// <summary>
            /// "Sheet Name" exists only here.
            /// </summary>
            public const string Nodes_ExcelToRecordList_SheetName = "Sheet Name";

            public const string Nodes_ExcelToRecordList_Description = "Description";

            public const string Nodes_ExcelToRecordList_Name = "Name";

            public const string Nodes_ExcelToRecordList_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Nodes.JSONSerialize

            /// <summary>
            /// Member named Record with text "Data".
            /// </summary>
            public const string Nodes_JSONSerialize_Record = "Data";

            /// <summary>
            /// "Serialize Default Values" is plural and uses "Serialize", unlike "Send Default
            /// Value" in the web reference groups.
            /// </summary>
            public const string Nodes_JSONSerialize_SendDefaultValue = "Serialize Default Values";

            /// <summary>
            /// "Date Format" is shared with Nodes_JSONDeserialize_DateFormat.
            /// </summary>
            public const string Nodes_JSONSerialize_DateFormat = "Date Format";

            public const string Nodes_JSONSerialize_Description = "Description";

            public const string Nodes_JSONSerialize_Name = "Name";
            
            #endregion
            
            #region Nodes.JSONDeserialize

            /// <summary>
            /// "JSON String" in capitals; JSON deserialize also uses the standard type triple.
            /// </summary>
            public const string Nodes_JSONDeserialize_JSON = "JSON String";

            public const string Nodes_JSONDeserialize_Type = "Data Type";

            public const string Nodes_JSONDeserialize_TypeDataType = "Data Type";

            public const string Nodes_JSONDeserialize_TypeRecordDefinition = "Record Definition";

            public const string Nodes_JSONDeserialize_DateFormat = "Date Format";

            public const string Nodes_JSONDeserialize_Description = "Description";

            public const string Nodes_JSONDeserialize_Name = "Name";

            public const string Nodes_JSONDeserialize_PreviousTypeValue = "PreviousTypeValue";
            
            #endregion
            
            #region Nodes.Comment

            /// <summary>
            /// Comment nodes carry "Text", "Is Reminder" and audit texts; the web widget and
            /// tutorial comment groups repeat these and add "Design Mode".
            /// </summary>
            public const string Nodes_Comment_Text = "Text";

            public const string Nodes_Comment_IsReminder = "Is Reminder";

            public const string Nodes_Comment_CreatedBy = "Created By";

            public const string Nodes_Comment_LastModifiedBy = "Last Modified By";

            public const string Nodes_Comment_LastModifiedDate = "Last Modified Date";

            public const string Nodes_Comment_LastMergedBy = "Last Merged By";

            public const string Nodes_Comment_LastMergedDate = "Last Merged Date";            
            #endregion
            
            #region Nodes.WaitForMessage

            /// <summary>
            /// Wait-for-message nodes carry "Is Frequent Destination", Description, Name and audit
            /// texts.
            /// </summary>
            public const string Nodes_WaitForMessage_IsFrequentDestination = "Is Frequent Destination";

            public const string Nodes_WaitForMessage_Description = "Description";

            public const string Nodes_WaitForMessage_Name = "Name";

            public const string Nodes_WaitForMessage_CreatedBy = "Created By";

            public const string Nodes_WaitForMessage_LastModifiedBy = "Last Modified By";

            public const string Nodes_WaitForMessage_LastModifiedDate = "Last Modified Date";

            public const string Nodes_WaitForMessage_LastMergedBy = "Last Merged By";

            public const string Nodes_WaitForMessage_LastMergedDate = "Last Merged Date";            
            #endregion
            
            #region Nodes.WebScreen

            /// <summary>
            /// Web screen texts; "Title" is shared with several screen, link and task groups.
            /// </summary>
            public const string Nodes_WebScreen_Title = "Title";

            public const string Nodes_WebScreen_Image = "Icon";

            public const string Nodes_WebScreen_HTTPSecurity = "HTTP Security";

            public const string Nodes_WebScreen_IntegratedAuthentication = "Integrated Authentication";

            public const string Nodes_WebScreen_Cache = "Cache in Minutes";

            public const string Nodes_WebScreen_IsFrequentDestination = "Is Frequent Destination";

            public const string Nodes_WebScreen_Description = "Description";

            public const string Nodes_WebScreen_Public = "Public";            
            #endregion
            
            #region Nodes.EmailScreen

            /// <summary>
            /// "Subject" is shared with NRNodes_EmailScreen_Subject.
            /// </summary>
            public const string Nodes_EmailScreen_Subject = "Subject";

            public const string Nodes_EmailScreen_Description = "Description";            
            #endregion
            
            #region Nodes.WebBlock

            /// <summary>
            /// Web block texts are repeated by ReferenceWebBlock. Each pair, such as "Has
            /// Notification" or "Include Runtime JavaScript", compares equal across the two groups.
            /// </summary>
            public const string Nodes_WebBlock_Image = "Icon";

            /// <summary>
            /// Identifier-like "IsNotAjaxSelfRefreshable", shared with ReferenceWebBlock.
            /// </summary>
            public const string Nodes_WebBlock_IsNotAjaxSelfRefreshable = "IsNotAjaxSelfRefreshable";

            public const string Nodes_WebBlock_IncludeRuntimeJavascript = "Include Runtime JavaScript";

            public const string Nodes_WebBlock_Cache = "Cache in Minutes";

            public const string Nodes_WebBlock_HasValidationBehavior = "Has Validation Behavior";

            /// <summary>
            /// Member named CallsNotifyWidget with text "Has Notification".
            /// </summary>
            public const string Nodes_WebBlock_CallsNotifyWidget = "Has Notification";

            /// <summary>
            /// The text "Has Inputs" shares no word with the member name; ReferenceWebBlock carries
            /// the same pair.
            /// </summary>
            public const string Nodes_WebBlock_ContainsInvalidEmailWidgets = "Has Inputs";

            public const string Nodes_WebBlock_Description = "Description";

            public const string Nodes_WebBlock_Public = "Public";            
            #endregion
            
            #region Nodes.SMSScreen

            /// <summary>
            /// SMS screens carry "Is Frequent Destination", "Delivery Report" and "Priority".
            /// </summary>
            public const string Nodes_SMSScreen_IsFrequentDestination = "Is Frequent Destination";

            /// <summary>
            /// "Delivery Report" is carried by four constants and is a suffix of
            /// ESpace_DefaultDeliveryReport's "Default Delivery Report".
            /// </summary>
            public const string Nodes_SMSScreen_DeliveryReport = "Delivery Report";

            public const string Nodes_SMSScreen_Priority = "Priority";            
            #endregion
            
            #region Nodes.InteractiveSMS

            /// <summary>
            /// Interactive SMS texts add "Large Account" and its Previous partner.
            /// </summary>
            public const string Nodes_InteractiveSMS_Priority = "Priority";

            public const string Nodes_InteractiveSMS_DeliveryReport = "Delivery Report";

            public const string Nodes_InteractiveSMS_LargeAccount = "Large Account";

            public const string Nodes_InteractiveSMS_PreviousLargeAccountValue = "PreviousLargeAccountValue";            
            #endregion
            
            #region Nodes.QueueSMS

            /// <summary>
            /// Queued SMS texts reuse "MSISDN", "Delivery Report" and "Priority".
            /// </summary>
            public const string Nodes_QueueSMS_MSISDN = "MSISDN";

            public const string Nodes_QueueSMS_DeliveryReport = "Delivery Report";

            public const string Nodes_QueueSMS_Priority = "Priority";            
            #endregion
            
            #region Nodes.QueueBulkSMS

            /// <summary>
            /// Bulk SMS mixes readable "MSISDN List" and "MSISDN Attribute" with identifier-like
            /// MSISDNAttributeParent and PreviousMSISDNAttributeValue.
            /// </summary>
            public const string Nodes_QueueBulkSMS_MSISDNList = "MSISDN List";

            public const string Nodes_QueueBulkSMS_MSISDNAttributeParent = "MSISDNAttributeParent";

            public const string Nodes_QueueBulkSMS_MSISDNAttribute = "MSISDN Attribute";

            public const string Nodes_QueueBulkSMS_DeliveryReport = "Delivery Report";

            public const string Nodes_QueueBulkSMS_Priority = "Priority";

            public const string Nodes_QueueBulkSMS_PreviousMSISDNAttributeValue = "PreviousMSISDNAttributeValue";
            
            #endregion
            
            #region NRNodes.AbstractContentNode

            /// <summary>
            /// New-runtime content nodes carry only Name.
            /// </summary>
            public const string NRNodes_AbstractContentNode_Name = "Name";
            
            #endregion
            
            #region NRNodes.JavascriptNode

            /// <summary>
            /// JavascriptSource and JsSource both carry "JavaScript", equal to JavaScript_Value.
            /// </summary>
            public const string NRNodes_JavascriptNode_JavascriptSource = "JavaScript";

            public const string NRNodes_JavascriptNode_JsSource = "JavaScript";

            public const string NRNodes_JavascriptNode_HasSyntaxErrors = "HasSyntaxErrors";

            /// <summary>
            /// Identifier-like "IsAsyncJS", unequal to the readable "Is Async".
            /// </summary>
            public const string NRNodes_JavascriptNode_IsAsyncJS = "IsAsyncJS";

            public const string NRNodes_JavascriptNode_Description = "Description";

            public const string NRNodes_JavascriptNode_Name = "Name";

            public const string NRNodes_JavascriptNode_CreatedBy = "Created By";

            public const string NRNodes_JavascriptNode_LastModifiedBy = "Last Modified By";

            public const string NRNodes_JavascriptNode_LastModifiedDate = "Last Modified Date";

            public const string NRNodes_JavascriptNode_LastMergedBy = "Last Merged By";

            public const string NRNodes_JavascriptNode_LastMergedDate = "Last Merged Date";            
            #endregion
            
            #region NRNodes.FeedbackMessage

            /// <summary>
            /// Feedback messages carry "Label", "Message" and "Type"; "Message" is shared with
            /// ScriptFlows_TaskValidations_Message.
            /// </summary>
            public const string NRNodes_FeedbackMessage_Label = "Label";

            public const string NRNodes_FeedbackMessage_Message = "Message";

            public const string NRNodes_FeedbackMessage_Type = "Type";            
            #endregion
            
            #region NRNodes.TriggerEvent

            /// <summary>
            /// Trigger event nodes carry "Event", Description, Name, the CustomName pair and
            /// PreviousEventValue.
            /// </summary>
            public const string NRNodes_TriggerEvent_Event = "Event";

            public const string NRNodes_TriggerEvent_Description = "Description";

            public const string NRNodes_TriggerEvent_Name = "Name";

            public const string NRNodes_TriggerEvent_CustomName = "CustomName";

            public const string NRNodes_TriggerEvent_CustomNameIsSuffix = "CustomNameIsSuffix";

            public const string NRNodes_TriggerEvent_PreviousEventValue = "PreviousEventValue";            
            #endregion
            
            #region NRNodes.AbstractWebContentNode

            /// <summary>
            /// Audit texts for new-runtime web content nodes.
            /// </summary>
            public const string NRNodes_AbstractWebContentNode_CreatedBy = "Created By";

            public const string NRNodes_AbstractWebContentNode_LastModifiedBy = "Last Modified By";

            public const string NRNodes_AbstractWebContentNode_LastModifiedDate = "Last Modified Date";

            public const string NRNodes_AbstractWebContentNode_LastMergedBy = "Last Merged By";

            public const string NRNodes_AbstractWebContentNode_LastMergedDate = "Last Merged Date";            
            #endregion
            
            #region NRNodes.WebScreen

            /// <summary>
            /// Title and TitleExpression both read "Title", so two members of one group compare
            /// equal.
            /// </summary>
            public const string NRNodes_WebScreen_Title = "Title";

            public const string NRNodes_WebScreen_TitleExpression = "Title";

            public const string NRNodes_WebScreen_Image = "Icon";

            /// <summary>
            /// "Custom URL", "Page Name" and "URL Structure"; the last two are shared with
            /// NewRuntime_ReferenceWebScreen.
            /// </summary>
            public const string NRNodes_WebScreen_CustomURL = "Custom URL";

            public const string NRNodes_WebScreen_PageName = "Page Name";

            public const string NRNodes_WebScreen_URLStructure = "URL Structure";

            public const string NRNodes_WebScreen_Description = "Description";

            public const string NRNodes_WebScreen_Public = "Public";            
            #endregion
            
            #region NRNodes.WebBlock

            /// <summary>
            /// New-runtime blocks carry "Icon", "Has Screen Destination", Description and Public.
            /// </summary>
            public const string NRNodes_WebBlock_Image = "Icon";

            /// <summary>
            /// "Has Screen Destination" is shared with
            /// NewRuntime_ReferenceWebBlock_HasScreenDestination.
            /// </summary>
            public const string NRNodes_WebBlock_HasScreenDestination = "Has Screen Destination";

            public const string NRNodes_WebBlock_Description = "Description";

            public const string NRNodes_WebBlock_Public = "Public";            
            #endregion
            
            #region NRNodes.EmailScreen

            /// <summary>
            /// New-runtime email screens carry "Subject" and Description.
            /// </summary>
            public const string NRNodes_EmailScreen_Subject = "Subject";

            public const string NRNodes_EmailScreen_Description = "Description";            
            #endregion
            
            #region NRNodes.SendEmail

            /// <summary>
            /// New-runtime send email repeats the Nodes_SendEmail texts one for one and adds
            /// "Attachments".
            /// </summary>
            public const string NRNodes_SendEmail_From = "From";

            public const string NRNodes_SendEmail_To = "To";

            public const string NRNodes_SendEmail_CC = "Cc";

            public const string NRNodes_SendEmail_BCC = "Bcc";

            public const string NRNodes_SendEmail_StoreContent = "Log Content";

            public const string NRNodes_SendEmail_EmailScreen = "Email";

            /// <summary>
            /// "Attachments" exists only in this group.
            /// </summary>
            public const string NRNodes_SendEmail_Attachments = "Attachments";

            public const string NRNodes_SendEmail_Name = "Name";

            public const string NRNodes_SendEmail_CustomName = "CustomName";

            public const string NRNodes_SendEmail_CustomNameIsSuffix = "CustomNameIsSuffix";

            public const string NRNodes_SendEmail_PreviousEmailScreenValue = "PreviousEmailScreenValue";            
            #endregion
            
            #region NRNodes.WebExternalSite

            /// <summary>
            /// New-runtime external sites carry "URL", Description and Name.
            /// </summary>
            public const string NRNodes_WebExternalSite_FixedURL = "URL";

            public const string NRNodes_WebExternalSite_Description = "Description";

            public const string NRNodes_WebExternalSite_Name = "Name";            
            #endregion
            
            #region NRNodes.WebScreenDataSet

            /// <summary>
            /// Same "Fetch" as the data screen action flow.
            /// </summary>
            public const string NRNodes_WebScreenDataSet_Fetch = "Fetch";
            
            #endregion
            
            #region NRNodes.Download

            /// <summary>
            /// New-runtime downloads keep only "File Content" and "File Name".
            /// </summary>
            public const string NRNodes_Download_Content = "File Content";

            public const string NRNodes_Download_Filename = "File Name";
            
            #endregion
            
            #region RecordListToExcelAttribute

            /// <summary>
            /// Readable "Attribute" and identifier-like "AttributeParent".
            /// </summary>
            public const string RecordListToExcelAttribute_Attribute = "Attribute";

            public const string RecordListToExcelAttribute_AttributeParent = "AttributeParent";
            
            #endregion
            
            #region ProcessNodes.AbstractProcessActivity

            /// <summary>
            /// Audit texts for process activities.
            /// </summary>
            public const string ProcessNodes_AbstractProcessActivity_CreatedBy = "Created By";

            public const string ProcessNodes_AbstractProcessActivity_LastModifiedBy = "Last Modified By";

            public const string ProcessNodes_AbstractProcessActivity_LastModifiedDate = "Last Modified Date";

            public const string ProcessNodes_AbstractProcessActivity_LastMergedBy = "Last Merged By";

            public const string ProcessNodes_AbstractProcessActivity_LastMergedDate = "Last Merged Date";            
            #endregion
            
            #region ProcessNodes.AbstractNamedProcessActivity

            /// <summary>
            /// Named process activities carry "Label" and Description.
            /// </summary>
            public const string ProcessNodes_AbstractNamedProcessActivity_Label = "Label";

            public const string ProcessNodes_AbstractNamedProcessActivity_Description = "Description";            
            #endregion
            
            #region ProcessNodes.End

            /// <summary>
            /// "Terminate Process" exists only here.
            /// </summary>
            public const string ProcessNodes_End_TerminateProcess = "Terminate Process";
            
            #endregion
            
            #region ProcessNodes.Activity

            /// <summary>
            /// Member named ActivationInstant with text "Start Date", also carried by
            /// HumanActivity_ActivationInstant.
            /// </summary>
            public const string ProcessNodes_Activity_ActivationInstant = "Start Date";

            public const string ProcessNodes_Activity_Name = "Name";
            
            #endregion
            
            #region ProcessNodes.Decision

            public const string ProcessNodes_Decision_Name = "Name";
            
            #endregion
            
            #region ProcessNodes.HumanActivity

            /// <summary>
            /// Human activity texts: "User", "Event Trigger", "Close On", "Destination", "Detail",
            /// "Instructions", "Due Date", "Allow Skip" and "Start Date". All but "User" and "Due
            /// Date" are shared with other groups.
            /// </summary>
            public const string ProcessNodes_HumanActivity_User = "User";

            public const string ProcessNodes_HumanActivity_EventTrigger = "Event Trigger";

            /// <summary>
            /// EventProvider and its DataType member read "Close On", as in WaitActivity; the
            /// process and conditional start groups read "Launch On" and "Start On".
            /// </summary>
            public const string ProcessNodes_HumanActivity_EventProvider = "Close On";

            public const string ProcessNodes_HumanActivity_EventProviderDataType = "Close On";

            public const string ProcessNodes_HumanActivity_EventProviderRecordDefinition = "Record Definition";

            /// <summary>
            /// Member named ActivityScreen with text "Destination".
            /// </summary>
            public const string ProcessNodes_HumanActivity_ActivityScreen = "Destination";

            public const string ProcessNodes_HumanActivity_InboxLabel = "Detail";

            public const string ProcessNodes_HumanActivity_InboxInstructions = "Instructions";

            public const string ProcessNodes_HumanActivity_DueDate = "Due Date";

            /// <summary>
            /// Member named Skippable with text "Allow Skip"; four constants carry it.
            /// </summary>
            public const string ProcessNodes_HumanActivity_Skippable = "Allow Skip";

            public const string ProcessNodes_HumanActivity_ActivationInstant = "Start Date";

            public const string ProcessNodes_HumanActivity_Name = "Name";

            public const string ProcessNodes_HumanActivity_Public = "Public";

            public const string ProcessNodes_HumanActivity_PreviousEventProviderValue = "PreviousEventProviderValue";

            public const string ProcessNodes_HumanActivity_PreviousActivityScreenValue = "PreviousActivityScreenValue";            
            #endregion
            
            #region ProcessNodes.WaitActivity

            /// <summary>
            /// Wait activities reuse "Event Trigger", "Close On", "Timeout" and "Allow Skip".
            /// </summary>
            public const string ProcessNodes_WaitActivity_EventTrigger = "Event Trigger";

            public const string ProcessNodes_WaitActivity_EventProvider = "Close On";

            public const string ProcessNodes_WaitActivity_EventProviderDataType = "Close On";

            public const string ProcessNodes_WaitActivity_EventProviderRecordDefinition = "Record Definition";

            public const string ProcessNodes_WaitActivity_Timeout = "Timeout";

            public const string ProcessNodes_WaitActivity_Skippable = "Allow Skip";

            public const string ProcessNodes_WaitActivity_Name = "Name";

            public const string ProcessNodes_WaitActivity_Public = "Public";

            public const string ProcessNodes_WaitActivity_PreviousEventProviderValue = "PreviousEventProviderValue";            
            #endregion
            
            #region ProcessNodes.ExecuteProcess

            /// <summary>
            /// ExecuteProcess carries "Process", Name, the CustomName pair and
            /// PreviousProcessValue.
            /// </summary>
            public const string ProcessNodes_ExecuteProcess_Process = "Process";

            public const string ProcessNodes_ExecuteProcess_Name = "Name";

            public const string ProcessNodes_ExecuteProcess_CustomName = "CustomName";

            public const string ProcessNodes_ExecuteProcess_CustomNameIsSuffix = "CustomNameIsSuffix";

            public const string ProcessNodes_ExecuteProcess_PreviousProcessValue = "PreviousProcessValue";
            
            #endregion
            
            #region ProcessNodes.ConditionalStart

            /// <summary>
            /// Conditional starts use "Start On" for EventProvider and its DataType member.
            /// </summary>
            public const string ProcessNodes_ConditionalStart_EventTrigger = "Event Trigger";

            public const string ProcessNodes_ConditionalStart_EventProvider = "Start On";

            public const string ProcessNodes_ConditionalStart_EventProviderDataType = "Start On";

            public const string ProcessNodes_ConditionalStart_EventProviderRecordDefinition = "Record Definition";

            public const string ProcessNodes_ConditionalStart_Name = "Name";

            public const string ProcessNodes_ConditionalStart_Public = "Public";

            public const string ProcessNodes_ConditionalStart_PreviousEventProviderValue = "PreviousEventProviderValue";            
            #endregion
            
            #region ProcessNodes.SendEmailActivity

            /// <summary>
            /// Send-email activities repeat the From/To/Cc/Bcc, "Log Content" and "Email" texts of
            /// the email nodes.
            /// </summary>
            public const string ProcessNodes_SendEmailActivity_From = "From";

            public const string ProcessNodes_SendEmailActivity_To = "To";

            public const string ProcessNodes_SendEmailActivity_CC = "Cc";

            public const string ProcessNodes_SendEmailActivity_BCC = "Bcc";

            public const string ProcessNodes_SendEmailActivity_StoreContent = "Log Content";

            public const string ProcessNodes_SendEmailActivity_EmailScreen = "Email";

            public const string ProcessNodes_SendEmailActivity_Name = "Name";

            public const string ProcessNodes_SendEmailActivity_PreviousEmailScreenValue = "PreviousEmailScreenValue";            
            #endregion
            
            #region AbstractReferenceActivity

            /// <summary>
            /// Reference activities carry Label, Description, Name, audit texts and the reference
            /// quartet.
            /// </summary>
            public const string AbstractReferenceActivity_Label = "Label";

            public const string AbstractReferenceActivity_Description = "Description";

            public const string AbstractReferenceActivity_Name = "Name";

            public const string AbstractReferenceActivity_CreatedBy = "Created By";

            public const string AbstractReferenceActivity_LastModifiedBy = "Last Modified By";

            public const string AbstractReferenceActivity_LastModifiedDate = "Last Modified Date";

            public const string AbstractReferenceActivity_LastMergedBy = "Last Merged By";

            public const string AbstractReferenceActivity_LastMergedDate = "Last Merged Date";

            public const string AbstractReferenceActivity_OriginalKey = "OriginalKey";

            public const string AbstractReferenceActivity_OriginalName = "Original Name";

            public const string AbstractReferenceActivity_FullSignatureHash = "FullSignatureHash";

            public const string AbstractReferenceActivity_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region ReferenceHumanActivity

            /// <summary>
            /// Reference human activities keep "Detail", "Instructions" and "Allow Skip".
            /// </summary>
            public const string ReferenceHumanActivity_InboxLabel = "Detail";

            public const string ReferenceHumanActivity_InboxInstructions = "Instructions";

            public const string ReferenceHumanActivity_Skippable = "Allow Skip";            
            #endregion
            
            #region ReferenceWaitActivity

            /// <summary>
            /// Reference wait activities keep "Timeout" and "Allow Skip".
            /// </summary>
            public const string ReferenceWaitActivity_Timeout = "Timeout";

            public const string ReferenceWaitActivity_Skippable = "Allow Skip";            
            #endregion
            
            #region ReferenceWebScreen

            /// <summary>
            /// Reference web screens carry "HTTP Security" and "Icon" before the usual texts and
            /// quartet.
            /// </summary>
            public const string ReferenceWebScreen_HTTPSecurity = "HTTP Security";

            public const string ReferenceWebScreen_Image = "Icon";

            public const string ReferenceWebScreen_Description = "Description";

            public const string ReferenceWebScreen_Name = "Name";

            public const string ReferenceWebScreen_CreatedBy = "Created By";

            public const string ReferenceWebScreen_LastModifiedBy = "Last Modified By";

            public const string ReferenceWebScreen_LastModifiedDate = "Last Modified Date";

            public const string ReferenceWebScreen_LastMergedBy = "Last Merged By";

            public const string ReferenceWebScreen_LastMergedDate = "Last Merged Date";

            public const string ReferenceWebScreen_OriginalKey = "OriginalKey";

            public const string ReferenceWebScreen_OriginalName = "Original Name";

            public const string ReferenceWebScreen_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceWebScreen_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region NewRuntime.ReferenceWebScreen

            /// <summary>
            /// New-runtime reference screens carry "Page Name" and "URL Structure" with the usual
            /// reference texts.
            /// </summary>
            public const string NewRuntime_ReferenceWebScreen_Image = "Icon";

            public const string NewRuntime_ReferenceWebScreen_PageName = "Page Name";

            public const string NewRuntime_ReferenceWebScreen_URLStructure = "URL Structure";

            public const string NewRuntime_ReferenceWebScreen_Description = "Description";

            public const string NewRuntime_ReferenceWebScreen_Name = "Name";

            public const string NewRuntime_ReferenceWebScreen_CreatedBy = "Created By";

            public const string NewRuntime_ReferenceWebScreen_LastModifiedBy = "Last Modified By";

            public const string NewRuntime_ReferenceWebScreen_LastModifiedDate = "Last Modified Date";

            public const string NewRuntime_ReferenceWebScreen_LastMergedBy = "Last Merged By";

            public const string NewRuntime_ReferenceWebScreen_LastMergedDate = "Last Merged Date";

            public const string NewRuntime_ReferenceWebScreen_OriginalKey = "OriginalKey";

            public const string NewRuntime_ReferenceWebScreen_OriginalName = "Original Name";

            public const string NewRuntime_ReferenceWebScreen_FullSignatureHash = "FullSignatureHash";

            public const string NewRuntime_ReferenceWebScreen_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region AbstractReferenceFlowExceptionHandlingFlow

            /// <summary>
            /// "Handles All Errors" exists only here.
            /// </summary>
            public const string AbstractReferenceFlowExceptionHandlingFlow_HandlesAllErrors = "Handles All Errors";

            public const string AbstractReferenceFlowExceptionHandlingFlow_Description = "Description";

            public const string AbstractReferenceFlowExceptionHandlingFlow_Name = "Name";

            public const string AbstractReferenceFlowExceptionHandlingFlow_CreatedBy = "Created By";

            public const string AbstractReferenceFlowExceptionHandlingFlow_LastModifiedBy = "Last Modified By";

            public const string AbstractReferenceFlowExceptionHandlingFlow_LastModifiedDate = "Last Modified Date";

            public const string AbstractReferenceFlowExceptionHandlingFlow_LastMergedBy = "Last Merged By";

            public const string AbstractReferenceFlowExceptionHandlingFlow_LastMergedDate = "Last Merged Date";

            public const string AbstractReferenceFlowExceptionHandlingFlow_OriginalKey = "OriginalKey";

            public const string AbstractReferenceFlowExceptionHandlingFlow_OriginalName = "Original Name";

            public const string AbstractReferenceFlowExceptionHandlingFlow_FullSignatureHash = "FullSignatureHash";

            public const string AbstractReferenceFlowExceptionHandlingFlow_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region NewRuntime.ReferenceFlowExceptionHandlingFlow

            /// <summary>
            /// One of the five "Is Async" constants.
            /// </summary>
            public const string NewRuntime_ReferenceFlowExceptionHandlingFlow_IsAsync = "Is Async";
            
            #endregion
            
            #region ReferenceWebBlock

            /// <summary>
            /// Reference web blocks repeat the web block texts, then add Hidden and the reference
            /// quartet.
            /// </summary>
            public const string ReferenceWebBlock_Cache = "Cache in Minutes";

            public const string ReferenceWebBlock_HasValidationBehavior = "Has Validation Behavior";

            public const string ReferenceWebBlock_Image = "Icon";

            public const string ReferenceWebBlock_CallsNotifyWidget = "Has Notification";

            public const string ReferenceWebBlock_ContainsInvalidEmailWidgets = "Has Inputs";

            public const string ReferenceWebBlock_Hidden = "Hidden";

            public const string ReferenceWebBlock_IsNotAjaxSelfRefreshable = "IsNotAjaxSelfRefreshable";

            public const string ReferenceWebBlock_IncludeRuntimeJavascript = "Include Runtime JavaScript";

            public const string ReferenceWebBlock_Description = "Description";

            public const string ReferenceWebBlock_Name = "Name";

            public const string ReferenceWebBlock_CreatedBy = "Created By";

            public const string ReferenceWebBlock_LastModifiedBy = "Last Modified By";

            public const string ReferenceWebBlock_LastModifiedDate = "Last Modified Date";

            public const string ReferenceWebBlock_LastMergedBy = "Last Merged By";

            public const string ReferenceWebBlock_LastMergedDate = "Last Merged Date";

            public const string ReferenceWebBlock_OriginalKey = "OriginalKey";

            public const string ReferenceWebBlock_OriginalName = "Original Name";

            public const string ReferenceWebBlock_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceWebBlock_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region NewRuntime.ReferenceWebBlock

            /// <summary>
            /// New-runtime reference blocks add "Has Screen Destination" and Hidden to the usual
            /// reference texts.
            /// </summary>
            public const string NewRuntime_ReferenceWebBlock_Image = "Icon";

            public const string NewRuntime_ReferenceWebBlock_Hidden = "Hidden";

            public const string NewRuntime_ReferenceWebBlock_HasScreenDestination = "Has Screen Destination";

            public const string NewRuntime_ReferenceWebBlock_Description = "Description";

            public const string NewRuntime_ReferenceWebBlock_Name = "Name";

            public const string NewRuntime_ReferenceWebBlock_CreatedBy = "Created By";

            public const string NewRuntime_ReferenceWebBlock_LastModifiedBy = "Last Modified By";

            public const string NewRuntime_ReferenceWebBlock_LastModifiedDate = "Last Modified Date";

            public const string NewRuntime_ReferenceWebBlock_LastMergedBy = "Last Merged By";

            public const string NewRuntime_ReferenceWebBlock_LastMergedDate = "Last Merged Date";

            public const string NewRuntime_ReferenceWebBlock_OriginalKey = "OriginalKey";

            public const string NewRuntime_ReferenceWebBlock_OriginalName = "Original Name";

            public const string NewRuntime_ReferenceWebBlock_FullSignatureHash = "FullSignatureHash";

            public const string NewRuntime_ReferenceWebBlock_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region WebWidgetEvents.AbstractSubmitWidgetOnClickEvent

            /// <summary>
            /// Submit widget click events carry "Destination" and PreviousDestinationValue; Ajax
            /// and client events repeat the pair.
            /// </summary>
            public const string WebWidgetEvents_AbstractSubmitWidgetOnClickEvent_Destination = "Destination";

            public const string WebWidgetEvents_AbstractSubmitWidgetOnClickEvent_PreviousDestinationValue = "PreviousDestinationValue";
            
            #endregion
            
            #region WebWidgetEvents.AbstractAjaxEvent

            public const string WebWidgetEvents_AbstractAjaxEvent_Destination = "Destination";

            public const string WebWidgetEvents_AbstractAjaxEvent_PreviousDestinationValue = "PreviousDestinationValue";
            
            #endregion
            
            #region WebWidgetEvents.EventHandler

            /// <summary>
            /// Identifier-like "EventName", unlike ExtendedEvent_EventName's "Event".
            /// </summary>
            public const string WebWidgetEvents_EventHandler_EventName = "EventName";
            
            #endregion
            
            #region WebWidgetEvents.LinkOnClick

            /// <summary>
            /// Link and button click events share "Method", "Validation" and "Confirmation
            /// Message".
            /// </summary>
            public const string WebWidgetEvents_LinkOnClick_Method = "Method";

            public const string WebWidgetEvents_LinkOnClick_Validation = "Validation";

            public const string WebWidgetEvents_LinkOnClick_ConfirmationMessage = "Confirmation Message";
            
            #endregion
            
            #region WebWidgetEvents.ButtonOnClick

            public const string WebWidgetEvents_ButtonOnClick_Method = "Method";

            public const string WebWidgetEvents_ButtonOnClick_Validation = "Validation";

            public const string WebWidgetEvents_ButtonOnClick_ConfirmationMessage = "Confirmation Message";
            
            #endregion
            
            #region NREvents.AbstractClientSideEvent

            /// <summary>
            /// Client events carry "Destination" and its Previous partner.
            /// </summary>
            public const string NREvents_AbstractClientSideEvent_Destination = "Destination";

            public const string NREvents_AbstractClientSideEvent_PreviousDestinationValue = "PreviousDestinationValue";
            
            #endregion
            
            #region NREvents.AbstractLifecycleEvent

            /// <summary>
            /// "Scalability Warning" exists only here.
            /// </summary>
            public const string NREvents_AbstractLifecycleEvent_ScalabilityWarning = "Scalability Warning";
            
            #endregion
            
            #region NRWebWidgetEvents.EventHandler

            /// <summary>
            /// New-runtime event handlers read "Built-in Validations", with a hyphen and plural,
            /// for their Validation member, while WebWidgetEvents use "Validation".
            /// </summary>
            public const string NRWebWidgetEvents_EventHandler_EventName = "EventName";

            public const string NRWebWidgetEvents_EventHandler_Validation = "Built-in Validations";

            public const string NRWebWidgetEvents_EventHandler_Transition = "Transition";            
            #endregion
            
            #region AbstractWidget

            /// <summary>
            /// "Custom Style" exists only here.
            /// </summary>
            public const string AbstractWidget_CustomStyle = "Custom Style";
            
            #endregion
            
            #region WebWidgets.CustomPlaceholderWidget

            /// <summary>
            /// Identifier-like "TemplateName", shared with the NR and reference placeholder widget
            /// groups.
            /// </summary>
            public const string WebWidgets_CustomPlaceholderWidget_TemplateName = "TemplateName";
            
            #endregion
            
            #region WebWidgets.CustomWidget

            /// <summary>
            /// Custom widgets carry Name and CustomObjectImplKey, then the layout texts.
            /// </summary>
            public const string WebWidgets_CustomWidget_Name = "Name";

            public const string WebWidgets_CustomWidget_CustomObjectImplKey = "CustomObjectImplKey";

            /// <summary>
            /// Layout texts recur across many widget groups: readable "Width", "Margin Left" and
            /// "Margin Top", then identifier-like "EffectiveWidth" and "EffectiveMarginLeft". No
            /// EffectiveMarginTop exists, so the readable and identifier-like sets are not
            /// one-to-one.
            /// </summary>
            public const string WebWidgets_CustomWidget_Width = "Width";

            public const string WebWidgets_CustomWidget_MarginLeft = "Margin Left";

            public const string WebWidgets_CustomWidget_MarginTop = "Margin Top";

            public const string WebWidgets_CustomWidget_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_CustomWidget_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.AbstractTopLevelWidgetWithParentEditRecord

            /// <summary>
            /// Member named ParentEditRecord with text "Validation Parent", shared with
            /// WebWidgets_WebBlockInstance_ParentEditRecord.
            /// </summary>
            public const string WebWidgets_AbstractTopLevelWidgetWithParentEditRecord_ParentEditRecord = "Validation Parent";

            /// <summary>
            /// "Style Classes" is one of the most shared widget texts; it differs from "Custom
            /// Style" and "Label Style".
            /// </summary>
            public const string WebWidgets_AbstractTopLevelWidgetWithParentEditRecord_Style = "Style Classes";

            /// <summary>
            /// "Visible" and "Enabled" are single-word texts; "Visible" recurs in EmailLink and the
            /// NR custom widget groups.
            /// </summary>
            public const string WebWidgets_AbstractTopLevelWidgetWithParentEditRecord_Visible = "Visible";

            public const string WebWidgets_AbstractTopLevelWidgetWithParentEditRecord_Enabled = "Enabled";            
            #endregion
            
            #region WebWidgets.AbstractInput

            /// <summary>
            /// Inputs carry "Variable", "Mandatory", Name and the layout texts; "Mandatory" is also
            /// shared with ComboBox and AbstractMetadata.
            /// </summary>
            public const string WebWidgets_AbstractInput_Variable = "Variable";

            public const string WebWidgets_AbstractInput_Mandatory = "Mandatory";

            public const string WebWidgets_AbstractInput_Name = "Name";

            public const string WebWidgets_AbstractInput_Width = "Width";

            public const string WebWidgets_AbstractInput_MarginLeft = "Margin Left";

            public const string WebWidgets_AbstractInput_MarginTop = "Margin Top";

            public const string WebWidgets_AbstractInput_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_AbstractInput_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.AbstractSubmitWidget

            /// <summary>
            /// Submit widgets carry "Is Default" and Name.
            /// </summary>
            public const string WebWidgets_AbstractSubmitWidget_IsDefault = "Is Default";

            public const string WebWidgets_AbstractSubmitWidget_Name = "Name";            
            #endregion
            
            #region WebWidgets.AbstractTable

            /// <summary>
            /// Tables add "Cell Height" and "Cell Spacing" to the layout texts.
            /// </summary>
            public const string WebWidgets_AbstractTable_CellHeight = "Cell Height";

            public const string WebWidgets_AbstractTable_CellSpacing = "Cell Spacing";

            public const string WebWidgets_AbstractTable_Width = "Width";

            public const string WebWidgets_AbstractTable_MarginLeft = "Margin Left";

            public const string WebWidgets_AbstractTable_MarginTop = "Margin Top";

            public const string WebWidgets_AbstractTable_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_AbstractTable_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.AbstractSingleRecordTable

            /// <summary>
            /// "Display Columns" and "Label Width" are readable. Their Effective partners,
            /// EffectiveCaptionWidth and EffectiveValueWidth, are identifier-like and keep the
            /// member names.
            /// </summary>
            public const string WebWidgets_AbstractSingleRecordTable_DisplayColumns = "Display Columns";

            /// <summary>
            /// Member named CaptionWidth with text "Label Width".
            /// </summary>
            public const string WebWidgets_AbstractSingleRecordTable_CaptionWidth = "Label Width";

            public const string WebWidgets_AbstractSingleRecordTable_EffectiveCaptionWidth = "EffectiveCaptionWidth";

            public const string WebWidgets_AbstractSingleRecordTable_ValueWidth = "Vaue Width";

            public const string WebWidgets_AbstractSingleRecordTable_EffectiveValueWidth = "EffectiveValueWidth";

            public const string WebWidgets_AbstractSingleRecordTable_Name = "Name";            
            #endregion
            
            #region WebWidgets.AbstractSingleRecordRow

            /// <summary>
            /// Single record rows carry "Style Classes" and Name.
            /// </summary>
            public const string WebWidgets_AbstractSingleRecordRow_Style = "Style Classes";

            public const string WebWidgets_AbstractSingleRecordRow_Name = "Name";            
            #endregion
            
            #region WebWidgets.AbstractCell

            /// <summary>
            /// Cells carry "Height", "Vertical Alignment", "Style Classes" and Name.
            /// </summary>
            public const string WebWidgets_AbstractCell_Height = "Height";

            public const string WebWidgets_AbstractCell_VerticalAlignment = "Vertical Alignment";

            public const string WebWidgets_AbstractCell_Style = "Style Classes";

            public const string WebWidgets_AbstractCell_Name = "Name";            
            #endregion
            
            #region WebWidgets.AbstractCellWithColumnSpan

            /// <summary>
            /// "Column Span" and "Row Span" are shared with their reference groups.
            /// </summary>
            public const string WebWidgets_AbstractCellWithColumnSpan_ColumnSpan = "Column Span";
            
            #endregion
            
            #region WebWidgets.AbstractTableRecordsCell

            public const string WebWidgets_AbstractTableRecordsCell_Width = "Width";
            
            #endregion
            
            #region WebWidgets.AbstractCellWithColumnAndRowSpan

            public const string WebWidgets_AbstractCellWithColumnAndRowSpan_RowSpan = "Row Span";
            
            #endregion
            
            #region WebWidgets.AbstractSingleRecordCell

            /// <summary>
            /// "Type" on single record cells.
            /// </summary>
            public const string WebWidgets_AbstractSingleRecordCell_Type = "Type";
            
            #endregion
            
            #region WebWidgets.Text

            /// <summary>
            /// Text widgets carry "Text" for their Value member, then Style and Name.
            /// </summary>
            public const string WebWidgets_Text_Value = "Text";

            public const string WebWidgets_Text_Style = "Style Classes";

            public const string WebWidgets_Text_Name = "Name";            
            #endregion
            
            #region WebWidgets.Comment

            /// <summary>
            /// Web widget comments add "Design Mode" to the comment node texts.
            /// </summary>
            public const string WebWidgets_Comment_Text = "Text";

            public const string WebWidgets_Comment_IsReminder = "Is Reminder";

            public const string WebWidgets_Comment_DesignMode = "Design Mode";

            public const string WebWidgets_Comment_CreatedBy = "Created By";

            public const string WebWidgets_Comment_LastModifiedBy = "Last Modified By";

            public const string WebWidgets_Comment_LastModifiedDate = "Last Modified Date";

            public const string WebWidgets_Comment_LastMergedBy = "Last Merged By";

            public const string WebWidgets_Comment_LastMergedDate = "Last Merged Date";            
            #endregion
            
            #region WebWidgets.AbstractContainer

            /// <summary>
            /// Containers carry "Align", "Style Classes", "Display", Name, layout texts and
            /// "Height".
            /// </summary>
            public const string WebWidgets_AbstractContainer_Align = "Align";

            public const string WebWidgets_AbstractContainer_Style = "Style Classes";

            public const string WebWidgets_AbstractContainer_Display = "Display";

            public const string WebWidgets_AbstractContainer_Name = "Name";

            public const string WebWidgets_AbstractContainer_Width = "Width";

            public const string WebWidgets_AbstractContainer_MarginLeft = "Margin Left";

            public const string WebWidgets_AbstractContainer_MarginTop = "Margin Top";

            public const string WebWidgets_AbstractContainer_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_AbstractContainer_EffectiveMarginLeft = "EffectiveMarginLeft";

            public const string WebWidgets_AbstractContainer_Height = "Height";            
            #endregion
            
            #region WebWidgets.InlineExpression

            /// <summary>
            /// The inline expression's Value member reads "Value", while the SMS and tutorial
            /// inline expressions read "Expression".
            /// </summary>
            public const string WebWidgets_InlineExpression_Value = "Value";

            public const string WebWidgets_InlineExpression_Example = "Example";

            public const string WebWidgets_InlineExpression_Style = "Style Classes";

            /// <summary>
            /// "Escape Content" exists only here.
            /// </summary>
            public const string WebWidgets_InlineExpression_EscapeContent = "Escape Content";

            public const string WebWidgets_InlineExpression_Name = "Name";            
            #endregion
            
            #region WebWidgets.If

            /// <summary>
            /// If widgets carry "Condition", "Design Mode" and Name.
            /// </summary>
            public const string WebWidgets_If_Condition = "Condition";

            public const string WebWidgets_If_DesignMode = "Design Mode";

            public const string WebWidgets_If_Name = "Name";            
            #endregion
            
            #region WebWidgets.EditRecord

            /// <summary>
            /// "Source Record" is shared with ShowRecord and SMS ShowRecord.
            /// </summary>
            public const string WebWidgets_EditRecord_SourceRecord = "Source Record";

            /// <summary>
            /// All three members of this type triple read "Record Definition". The MasterEntity
            /// triple below uses identifier-like "MasterEntity" twice and "Record Definition" once.
            /// </summary>
            public const string WebWidgets_EditRecord_Type = "Record Definition";

            public const string WebWidgets_EditRecord_TypeDataType = "Record Definition";

            public const string WebWidgets_EditRecord_TypeRecordDefinition = "Record Definition";

            public const string WebWidgets_EditRecord_MasterEntity = "MasterEntity";

            public const string WebWidgets_EditRecord_MasterEntityDataType = "MasterEntity";

            public const string WebWidgets_EditRecord_MasterEntityRecordDefinition = "Record Definition";

            public const string WebWidgets_EditRecord_Style = "Style Classes";

            /// <summary>
            /// Member named DefaultCaptionStyle with text "Label Style", and DefaultValueStyle with
            /// "Value Style"; ShowRecord and the reference groups repeat both.
            /// </summary>
            public const string WebWidgets_EditRecord_DefaultCaptionStyle = "Label Style";

            public const string WebWidgets_EditRecord_DefaultValueStyle = "Value Style";            
            #endregion
            
            #region WebWidgets.ShowRecord

            /// <summary>
            /// ShowRecord reuses "Source Record", styles and both triples; its type triple uses
            /// "Type", not "Record Definition".
            /// </summary>
            public const string WebWidgets_ShowRecord_SourceRecord = "Source Record";

            public const string WebWidgets_ShowRecord_Style = "Style Classes";

            public const string WebWidgets_ShowRecord_DefaultCaptionStyle = "Label Style";

            public const string WebWidgets_ShowRecord_DefaultValueStyle = "Value Style";

            public const string WebWidgets_ShowRecord_Type = "Type";

            public const string WebWidgets_ShowRecord_TypeDataType = "Type";

            public const string WebWidgets_ShowRecord_TypeRecordDefinition = "Record Definition";

            public const string WebWidgets_ShowRecord_MasterEntity = "MasterEntity";

            public const string WebWidgets_ShowRecord_MasterEntityDataType = "MasterEntity";

            public const string WebWidgets_ShowRecord_MasterEntityRecordDefinition = "Record Definition";            
            #endregion
            
            #region WebWidgets.TableRecords

            /// <summary>
            /// "Source Record List" is carried by five constants, across the table, list, combo and
            /// list box widgets and SMS ListRecords.
            /// </summary>
            public const string WebWidgets_TableRecords_SourceRecordList = "Source Record List";

            public const string WebWidgets_TableRecords_Type = "Type";

            public const string WebWidgets_TableRecords_TypeDataType = "Type";

            public const string WebWidgets_TableRecords_TypeRecordDefinition = "Record Definition";

            public const string WebWidgets_TableRecords_MasterEntity = "MasterEntity";

            public const string WebWidgets_TableRecords_MasterEntityDataType = "MasterEntity";

            public const string WebWidgets_TableRecords_MasterEntityRecordDefinition = "Record Definition";

            /// <summary>
            /// "Empty Message" is a prefix of ListRecords' "Empty Message Style".
            /// </summary>
            public const string WebWidgets_TableRecords_EmptyMessage = "Empty Message";

            /// <summary>
            /// "Line Count" recurs in the list, SMS and reference record groups.
            /// </summary>
            public const string WebWidgets_TableRecords_LineCount = "Line Count";

            public const string WebWidgets_TableRecords_StartIndex = "Start Index";

            public const string WebWidgets_TableRecords_ShowHeader = "Show Header";

            public const string WebWidgets_TableRecords_Style = "Style Classes";

            /// <summary>
            /// "Header Style", "Odd Line Style" and "Even Line Style" all end with " Style", like
            /// "Label Style" and "Value Style".
            /// </summary>
            public const string WebWidgets_TableRecords_HeaderStyle = "Header Style";

            public const string WebWidgets_TableRecords_OddLineStyle = "Odd Line Style";

            public const string WebWidgets_TableRecords_EvenLineStyle = "Even Line Style";

            public const string WebWidgets_TableRecords_DesignMode = "Design Mode";

            public const string WebWidgets_TableRecords_Name = "Name";            
            #endregion
            
            #region WebWidgets.ListRecords

            /// <summary>
            /// List records add "Line Separator" and "Empty Message Style" to the table record
            /// texts.
            /// </summary>
            public const string WebWidgets_ListRecords_SourceRecordList = "Source Record List";

            public const string WebWidgets_ListRecords_Type = "Type";

            public const string WebWidgets_ListRecords_TypeDataType = "Type";

            public const string WebWidgets_ListRecords_TypeRecordDefinition = "Record Definition";

            public const string WebWidgets_ListRecords_MasterEntity = "MasterEntity";

            public const string WebWidgets_ListRecords_MasterEntityDataType = "MasterEntity";

            public const string WebWidgets_ListRecords_MasterEntityRecordDefinition = "Record Definition";

            public const string WebWidgets_ListRecords_EmptyMessage = "Empty Message";

            public const string WebWidgets_ListRecords_LineSeparator = "Line Separator";

            public const string WebWidgets_ListRecords_LineCount = "Line Count";

            public const string WebWidgets_ListRecords_StartIndex = "Start Index";

            public const string WebWidgets_ListRecords_Style = "Style Classes";

            public const string WebWidgets_ListRecords_EmptyMessageStyle = "Empty Message Style";

            public const string WebWidgets_ListRecords_DesignMode = "Design Mode";

            public const string WebWidgets_ListRecords_Name = "Name";            
            #endregion
            
            #region WebWidgets.Input

            /// <summary>
            /// "Null Value" exists only here.
            /// </summary>
            public const string WebWidgets_Input_NullValue = "Null Value";

            public const string WebWidgets_Input_MaxLength = "Max. Length";

            /// <summary>
            /// Member named Height with text "Text Lines", shared with
            /// WebWidgets_ReferenceInput_Height; other Height members read "Height".
            /// </summary>
            public const string WebWidgets_Input_Height = "Text Lines";

            public const string WebWidgets_Input_Type = "Type";

            /// <summary>
            /// "Prompt" is shared with the reference input group.
            /// </summary>
            public const string WebWidgets_Input_Prompt = "Prompt";            
            #endregion
            
            #region WebWidgets.InputPassword

            /// <summary>
            /// "Password Type" and "Max. Length" for password inputs.
            /// </summary>
            public const string WebWidgets_InputPassword_PasswordType = "Password Type";

            public const string WebWidgets_InputPassword_MaxLength = "Max. Length";            
            #endregion
            
            #region WebWidgets.CheckBox

            /// <summary>
            /// Check boxes carry "Variable", Name and the layout texts.
            /// </summary>
            public const string WebWidgets_CheckBox_Variable = "Variable";

            public const string WebWidgets_CheckBox_Name = "Name";

            public const string WebWidgets_CheckBox_Width = "Width";

            public const string WebWidgets_CheckBox_MarginLeft = "Margin Left";

            public const string WebWidgets_CheckBox_MarginTop = "Margin Top";

            public const string WebWidgets_CheckBox_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_CheckBox_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.RadioButton

            public const string WebWidgets_RadioButton_Variable = "Variable";

            /// <summary>
            /// Member named SelectedValue with text "Value".
            /// </summary>
            public const string WebWidgets_RadioButton_SelectedValue = "Value";

            public const string WebWidgets_RadioButton_Name = "Name";

            public const string WebWidgets_RadioButton_Width = "Width";

            public const string WebWidgets_RadioButton_MarginLeft = "Margin Left";

            public const string WebWidgets_RadioButton_MarginTop = "Margin Top";

            public const string WebWidgets_RadioButton_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_RadioButton_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.ComboBox

            /// <summary>
            /// ComboBox texts mix readable and identifier-like forms: SourceAttributeRecord and
            /// SourceIdentifierAttributeRecord keep identifier-like texts, while "Source Entity",
            /// "Source Attribute" and "Source Identifier Attribute" are readable.
            /// </summary>
            public const string WebWidgets_ComboBox_Variable = "Variable";

            public const string WebWidgets_ComboBox_Mandatory = "Mandatory";

            public const string WebWidgets_ComboBox_SourceRecordList = "Source Record List";

            /// <summary>
            /// Member named SourceAttributeParent with text "Source Entity";
            /// WebWidgets_ListBox_SourceAttributeParent keeps the identifier-like
            /// "SourceAttributeParent".
            /// </summary>
            public const string WebWidgets_ComboBox_SourceAttributeParent = "Source Entity";

            public const string WebWidgets_ComboBox_SourceAttribute = "Source Attribute";

            public const string WebWidgets_ComboBox_SourceAttributeRecord = "SourceAttributeRecord";

            public const string WebWidgets_ComboBox_SourceAttributeRecordDataType = "SourceAttributeRecord";

            public const string WebWidgets_ComboBox_SourceAttributeRecordRecordDefinition = "Record Definition";

            public const string WebWidgets_ComboBox_SourceIdentifierAttributeRecord = "SourceIdentifierAttributeRecord";

            public const string WebWidgets_ComboBox_SourceIdentifierAttributeRecordDataType = "SourceIdentifierAttributeRecord";

            public const string WebWidgets_ComboBox_SourceIdentifierAttributeRecordRecordDefinition = "Record Definition";

            /// <summary>
            /// Identifier-like "SourceIdentifierAttributeParent" next to readable "Source
            /// Identifier Attribute".
            /// </summary>
            public const string WebWidgets_ComboBox_SourceIdentifierAttributeParent = "SourceIdentifierAttributeParent";

            public const string WebWidgets_ComboBox_SourceIdentifierAttribute = "Source Identifier Attribute";

            /// <summary>
            /// "Special Variable" exists only here.
            /// </summary>
            public const string WebWidgets_ComboBox_SpecialVariable = "Special Variable";

            public const string WebWidgets_ComboBox_Name = "Name";

            public const string WebWidgets_ComboBox_Width = "Width";

            public const string WebWidgets_ComboBox_MarginLeft = "Margin Left";

            public const string WebWidgets_ComboBox_MarginTop = "Margin Top";

            public const string WebWidgets_ComboBox_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_ComboBox_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.ListBox

            /// <summary>
            /// List boxes keep identifier-like parent texts, SourceAttributeParent and
            /// SelectionAttributeParent, and readable attribute and "Selection Mode" texts.
            /// </summary>
            public const string WebWidgets_ListBox_SourceRecordList = "Source Record List";

            public const string WebWidgets_ListBox_SourceAttributeParent = "SourceAttributeParent";

            public const string WebWidgets_ListBox_SourceAttribute = "Source Attribute";

            public const string WebWidgets_ListBox_SelectionMode = "Selection Mode";

            public const string WebWidgets_ListBox_SelectionAttributeParent = "SelectionAttributeParent";

            public const string WebWidgets_ListBox_SelectionAttribute = "Selection Attribute";

            public const string WebWidgets_ListBox_Name = "Name";

            public const string WebWidgets_ListBox_Width = "Width";

            public const string WebWidgets_ListBox_MarginLeft = "Margin Left";

            public const string WebWidgets_ListBox_MarginTop = "Margin Top";

            public const string WebWidgets_ListBox_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_ListBox_EffectiveMarginLeft = "EffectiveMarginLeft";

            public const string WebWidgets_ListBox_Height = "Height";            
            #endregion
            
            #region WebWidgets.InputFilename

            /// <summary>
            /// File inputs carry Name and the layout texts.
            /// </summary>
            public const string WebWidgets_InputFilename_Name = "Name";

            public const string WebWidgets_InputFilename_Width = "Width";

            public const string WebWidgets_InputFilename_MarginLeft = "Margin Left";

            public const string WebWidgets_InputFilename_MarginTop = "Margin Top";

            public const string WebWidgets_InputFilename_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_InputFilename_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.Button

            /// <summary>
            /// Buttons carry "Label", "Example", layout texts and "Height".
            /// </summary>
            public const string WebWidgets_Button_Label = "Label";

            public const string WebWidgets_Button_Example = "Example";

            public const string WebWidgets_Button_Width = "Width";

            public const string WebWidgets_Button_MarginLeft = "Margin Left";

            public const string WebWidgets_Button_MarginTop = "Margin Top";

            public const string WebWidgets_Button_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_Button_EffectiveMarginLeft = "EffectiveMarginLeft";

            public const string WebWidgets_Button_Height = "Height";            
            #endregion
            
            #region WebWidgets.Link

            /// <summary>
            /// Links carry only "Title".
            /// </summary>
            public const string WebWidgets_Link_Title = "Title";
            
            #endregion
            
            #region WebWidgets.EmailLink

            /// <summary>
            /// Email links carry "Style Classes", "Visible" and Name.
            /// </summary>
            public const string WebWidgets_EmailLink_Style = "Style Classes";

            public const string WebWidgets_EmailLink_Visible = "Visible";

            public const string WebWidgets_EmailLink_Name = "Name";            
            #endregion
            
            #region WebWidgets.Image

            /// <summary>
            /// Image widgets carry "Label", "Image", "Type", "URL", "Filename", "Cache",
            /// "Attribute", "Entity Identifier", dimensions, style and layout texts.
            /// </summary>
            public const string WebWidgets_Image_Label = "Label";

            public const string WebWidgets_Image_ActualImage = "Image";

            public const string WebWidgets_Image_Type = "Type";

            public const string WebWidgets_Image_URL = "URL";

            /// <summary>
            /// "Filename" is one word, unlike "File Name".
            /// </summary>
            public const string WebWidgets_Image_Filename = "Filename";

            /// <summary>
            /// "Cache" alone, a prefix of "Cache in Minutes".
            /// </summary>
            public const string WebWidgets_Image_Cache = "Cache";

            public const string WebWidgets_Image_Attribute = "Attribute";

            public const string WebWidgets_Image_EntityIdentifier = "Entity Identifier";

            public const string WebWidgets_Image_Width = "Width";

            public const string WebWidgets_Image_Height = "Height";

            public const string WebWidgets_Image_Style = "Style Classes";

            public const string WebWidgets_Image_Name = "Name";

            public const string WebWidgets_Image_MarginLeft = "Margin Left";

            public const string WebWidgets_Image_MarginTop = "Margin Top";

            public const string WebWidgets_Image_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_Image_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.Placeholder

            /// <summary>
            /// Placeholders carry "Align", "Style Classes", "Is Ajax Refreshed", Description, Name,
            /// layout texts and "Height".
            /// </summary>
            public const string WebWidgets_Placeholder_Align = "Align";

            public const string WebWidgets_Placeholder_Style = "Style Classes";

            /// <summary>
            /// Member named ThisOrAncestorIsAjaxRefreshed with text "Is Ajax Refreshed".
            /// </summary>
            public const string WebWidgets_Placeholder_ThisOrAncestorIsAjaxRefreshed = "Is Ajax Refreshed";

            public const string WebWidgets_Placeholder_Description = "Description";

            public const string WebWidgets_Placeholder_Name = "Name";

            public const string WebWidgets_Placeholder_Width = "Width";

            public const string WebWidgets_Placeholder_MarginLeft = "Margin Left";

            public const string WebWidgets_Placeholder_MarginTop = "Margin Top";

            public const string WebWidgets_Placeholder_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_Placeholder_EffectiveMarginLeft = "EffectiveMarginLeft";

            public const string WebWidgets_Placeholder_Height = "Height";            
            #endregion
            
            #region WebWidgets.PlaceholderArgument

            /// <summary>
            /// "Placeholder" is shared by four PlaceholderArgument groups.
            /// </summary>
            public const string WebWidgets_PlaceholderArgument_Placeholder = "Placeholder";
            
            #endregion
            
            #region WebWidgets.AbstractWebBlockInstance

            /// <summary>
            /// "Source Web Block", shared with the reference block instance.
            /// </summary>
            public const string WebWidgets_AbstractWebBlockInstance_SourceWebBlock = "Source Web Block";

            public const string WebWidgets_AbstractWebBlockInstance_DesignMode = "Design Mode";

            public const string WebWidgets_AbstractWebBlockInstance_Name = "Name";

            public const string WebWidgets_AbstractWebBlockInstance_CustomName = "CustomName";

            public const string WebWidgets_AbstractWebBlockInstance_CustomNameIsSuffix = "CustomNameIsSuffix";            
            #endregion
            
            #region WebWidgets.WebBlockInstance

            /// <summary>
            /// Same "Validation Parent" as the top-level widget group.
            /// </summary>
            public const string WebWidgets_WebBlockInstance_ParentEditRecord = "Validation Parent";
            
            #endregion
            
            #region WebWidgets.Table

            /// <summary>
            /// Tables carry "Align", "Style Classes", Name and "Height".
            /// </summary>
            public const string WebWidgets_Table_Align = "Align";

            public const string WebWidgets_Table_Style = "Style Classes";

            public const string WebWidgets_Table_Name = "Name";

            public const string WebWidgets_Table_Height = "Height";            
            #endregion
            
            #region WebWidgets.TableRow

            public const string WebWidgets_TableRow_Style = "Style Classes";

            public const string WebWidgets_TableRow_Name = "Name";            
            #endregion
            
            #region WebWidgets.TableCell

            /// <summary>
            /// Table cells carry only "Width".
            /// </summary>
            public const string WebWidgets_TableCell_Width = "Width";
            
            #endregion
            
            #region NRWebWidgets.CustomPlaceholderWidget

            /// <summary>
            /// Same identifier-like "TemplateName" as WebWidgets_CustomPlaceholderWidget.
            /// </summary>
            public const string NRWebWidgets_CustomPlaceholderWidget_TemplateName = "TemplateName";
            
            #endregion
            
            #region NRWebWidgets.Placeholder

            /// <summary>
            /// NR placeholders repeat the web placeholder texts except "Is Ajax Refreshed".
            /// </summary>
            public const string NRWebWidgets_Placeholder_Align = "Align";

            public const string NRWebWidgets_Placeholder_Style = "Style Classes";

            public const string NRWebWidgets_Placeholder_Description = "Description";

            public const string NRWebWidgets_Placeholder_Name = "Name";

            public const string NRWebWidgets_Placeholder_Width = "Width";

            public const string NRWebWidgets_Placeholder_MarginLeft = "Margin Left";

            public const string NRWebWidgets_Placeholder_MarginTop = "Margin Top";

            public const string NRWebWidgets_Placeholder_EffectiveWidth = "EffectiveWidth";

            public const string NRWebWidgets_Placeholder_EffectiveMarginLeft = "EffectiveMarginLeft";

            public const string NRWebWidgets_Placeholder_Height = "Height";            
            #endregion
            
            #region NRWebWidgets.PlaceholderArgument

            public const string NRWebWidgets_PlaceholderArgument_Placeholder = "Placeholder";
            
            #endregion
            
            #region NRWebWidgets.CustomWidget

            /// <summary>
            /// NR custom widgets add "Visible" to the custom widget texts.
            /// </summary>
            public const string NRWebWidgets_CustomWidget_Visible = "Visible";

            public const string NRWebWidgets_CustomWidget_Name = "Name";

            public const string NRWebWidgets_CustomWidget_CustomObjectImplKey = "CustomObjectImplKey";

            public const string NRWebWidgets_CustomWidget_Width = "Width";

            public const string NRWebWidgets_CustomWidget_MarginLeft = "Margin Left";

            public const string NRWebWidgets_CustomWidget_MarginTop = "Margin Top";

            public const string NRWebWidgets_CustomWidget_EffectiveWidth = "EffectiveWidth";

            public const string NRWebWidgets_CustomWidget_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region NRWebWidgets.Text

            /// <summary>
            /// NR text widgets repeat "Text", "Style Classes" and Name.
            /// </summary>
            public const string NRWebWidgets_Text_Value = "Text";

            public const string NRWebWidgets_Text_Style = "Style Classes";

            public const string NRWebWidgets_Text_Name = "Name";            
            #endregion
            
            #region NRWebWidgets.WebBlockInstance

            /// <summary>
            /// "Source Block", unlike the WebWidgets "Source Web Block".
            /// </summary>
            public const string NRWebWidgets_WebBlockInstance_SourceWebBlock = "Source Block";

            public const string NRWebWidgets_WebBlockInstance_DesignMode = "Design Mode";

            public const string NRWebWidgets_WebBlockInstance_Name = "Name";

            public const string NRWebWidgets_WebBlockInstance_CustomName = "CustomName";

            public const string NRWebWidgets_WebBlockInstance_CustomNameIsSuffix = "CustomNameIsSuffix";            
            #endregion
            
            #region NRWebWidgets.If

            /// <summary>
            /// NR If widgets add "Animate" to "Condition", "Design Mode" and Name.
            /// </summary>
            public const string NRWebWidgets_If_Condition = "Condition";

            public const string NRWebWidgets_If_Animate = "Animate";

            public const string NRWebWidgets_If_DesignMode = "Design Mode";

            public const string NRWebWidgets_If_Name = "Name";            
            #endregion
            
            #region SMSWidgets.Text

            /// <summary>
            /// SMS text widgets carry "Text" and Name.
            /// </summary>
            public const string SMSWidgets_Text_Value = "Text";

            public const string SMSWidgets_Text_Name = "Name";            
            #endregion
            
            #region SMSWidgets.Paragraph

            public const string SMSWidgets_Paragraph_Name = "Name";            
            #endregion
            
            #region SMSWidgets.InlineExpression

            /// <summary>
            /// The SMS inline expression's Value member reads "Expression", not "Value".
            /// </summary>
            public const string SMSWidgets_InlineExpression_Value = "Expression";

            public const string SMSWidgets_InlineExpression_Example = "Example";

            public const string SMSWidgets_InlineExpression_Name = "Name";            
            #endregion
            
            #region SMSWidgets.If

            /// <summary>
            /// SMS If widgets carry "Condition" and "Design Mode".
            /// </summary>
            public const string SMSWidgets_If_Condition = "Condition";

            public const string SMSWidgets_If_DesignMode = "Design Mode";            
            #endregion
            
            #region SMSWidgets.ShowRecord

            /// <summary>
            /// SMS ShowRecord repeats "Source Record", the "Type" triple and the MasterEntity
            /// triple.
            /// </summary>
            public const string SMSWidgets_ShowRecord_SourceRecord = "Source Record";

            public const string SMSWidgets_ShowRecord_Type = "Type";

            public const string SMSWidgets_ShowRecord_TypeDataType = "Type";

            public const string SMSWidgets_ShowRecord_TypeRecordDefinition = "Record Definition";

            public const string SMSWidgets_ShowRecord_MasterEntity = "MasterEntity";

            public const string SMSWidgets_ShowRecord_MasterEntityDataType = "MasterEntity";

            public const string SMSWidgets_ShowRecord_MasterEntityRecordDefinition = "Record Definition";

            public const string SMSWidgets_ShowRecord_Name = "Name";            
            #endregion
            
            #region SMSWidgets.ListRecords

            /// <summary>
            /// SMS ListRecords repeat the list record texts without style members.
            /// </summary>
            public const string SMSWidgets_ListRecords_SourceRecordList = "Source Record List";

            public const string SMSWidgets_ListRecords_Type = "Type";

            public const string SMSWidgets_ListRecords_TypeDataType = "Type";

            public const string SMSWidgets_ListRecords_TypeRecordDefinition = "Record Definition";

            public const string SMSWidgets_ListRecords_EmptyMessage = "Empty Message";

            public const string SMSWidgets_ListRecords_LineSeparator = "Line Separator";

            public const string SMSWidgets_ListRecords_LineCount = "Line Count";

            public const string SMSWidgets_ListRecords_StartIndex = "Start Index";

            public const string SMSWidgets_ListRecords_MasterEntity = "MasterEntity";

            public const string SMSWidgets_ListRecords_MasterEntityDataType = "MasterEntity";

            public const string SMSWidgets_ListRecords_MasterEntityRecordDefinition = "Record Definition";

            public const string SMSWidgets_ListRecords_Name = "Name";            
            #endregion
            
            #region AbstractSpecialListEntry

            /// <summary>
            /// Special list entries pair "Value" with a member named Label whose text is "Option".
            /// </summary>
            public const string AbstractSpecialListEntry_Value = "Value";

            public const string AbstractSpecialListEntry_Label = "Option";
            
            #endregion
            
            #region AbstractType

            /// <summary>
            /// Identifier-like "UniqueId" and "IsDisabled".
            /// </summary>
            public const string AbstractType_UniqueId = "UniqueId";

            public const string AbstractType_IsDisabled = "IsDisabled";
            
            #endregion
            
            #region ListType

            /// <summary>
            /// List types use identifier-like "ElementType" twice and "Record Definition" once.
            /// </summary>
            public const string ListType_ElementType = "ElementType";

            public const string ListType_ElementTypeDataType = "ElementType";

            public const string ListType_ElementTypeRecordDefinition = "Record Definition";

            public const string ListType_PreviousElementTypeValue = "PreviousElementTypeValue";
            
            #endregion
            
            #region AbstractGenericType

            /// <summary>
            /// Identifier-like "GenericIndex".
            /// </summary>
            public const string AbstractGenericType_GenericIndex = "GenericIndex";
            
            #endregion
            
            #region Flows.EntityDiagram

            /// <summary>
            /// Entity diagrams carry Description, Name and audit texts.
            /// </summary>
            public const string Flows_EntityDiagram_Description = "Description";

            public const string Flows_EntityDiagram_Name = "Name";

            public const string Flows_EntityDiagram_CreatedBy = "Created By";

            public const string Flows_EntityDiagram_LastModifiedBy = "Last Modified By";

            public const string Flows_EntityDiagram_LastModifiedDate = "Last Modified Date";

            public const string Flows_EntityDiagram_LastMergedBy = "Last Merged By";

            public const string Flows_EntityDiagram_LastMergedDate = "Last Merged Date";            
            #endregion
            
            #region Nodes.DiagramEntity

            /// <summary>
            /// Diagram entities carry "Entity" twice and "Record Definition" once.
            /// </summary>
            public const string Nodes_DiagramEntity_Entity = "Entity";

            public const string Nodes_DiagramEntity_EntityDataType = "Entity";

            public const string Nodes_DiagramEntity_EntityRecordDefinition = "Record Definition";            
            #endregion
            
            #region Links.Relationship

            /// <summary>
            /// Relationship links carry "Attribute".
            /// </summary>
            public const string Links_Relationship_Attribute = "Attribute";
            
            #endregion
            
            #region ScriptFlows.UserScriptAction

            /// <summary>
            /// Script actions read "Function" and "Icon", with identifier-like "HasValidations",
            /// shared with ScriptFlows_AbstractTaskValidations.
            /// </summary>
            public const string ScriptFlows_UserScriptAction_IsFunction = "Function";

            public const string ScriptFlows_UserScriptAction_Image = "Icon";

            public const string ScriptFlows_UserScriptAction_HasValidations = "HasValidations";

            public const string ScriptFlows_UserScriptAction_Description = "Description";

            public const string ScriptFlows_UserScriptAction_Name = "Name";            
            #endregion
            
            #region ScriptFlows.AbstractTutorial

            /// <summary>
            /// "Tutorial Window Start Position" exists only here.
            /// </summary>
            public const string ScriptFlows_AbstractTutorial_TutorialWindowPosition = "Tutorial Window Start Position";

            /// <summary>
            /// Ends with lower-case "modules"; ordinal comparison distinguishes "Modules".
            /// </summary>
            public const string ScriptFlows_AbstractTutorial_UsesMultipleESpaces = "Uses Multiple modules";

            /// <summary>
            /// Identifier-like "WindowTitle", unlike the readable "Title" of screens.
            /// </summary>
            public const string ScriptFlows_AbstractTutorial_WindowTitle = "WindowTitle";

            public const string ScriptFlows_AbstractTutorial_Description = "Description";

            public const string ScriptFlows_AbstractTutorial_Name = "Name";            
            #endregion
            
            #region ScriptFlows.TutorialBlock

            public const string ScriptFlows_TutorialBlock_Name = "Name";
            
            #endregion
            
            #region ScriptFlows.Tutorial

            public const string ScriptFlows_Tutorial_TutorialType = "Tutorial Type ";

            /// <summary>
            /// Tutorials carry many readable texts; "Open in Browser" has a lower-case "in".
            /// </summary>
            public const string ScriptFlows_Tutorial_OpenInBrowser = "Open in Browser";

            /// <summary>
            /// Contains an apostrophe in "To's".
            /// </summary>
            public const string ScriptFlows_Tutorial_TutorialColumn = "Column in How To's List";

            public const string ScriptFlows_Tutorial_Category = "Category";

            public const string ScriptFlows_Tutorial_Keywords = "Keywords";

            /// <summary>
            /// "Is ReadOnly" with a space after "Is" only, unlike AbstractMetadata_ReadOnly's
            /// "ReadOnly".
            /// </summary>
            public const string ScriptFlows_Tutorial_IsReadOnlyTutorial = "Is ReadOnly";

            public const string ScriptFlows_Tutorial_PDFResourceName = "PDFResourceName";

            public const string ScriptFlows_Tutorial_ForumTopic = "Forum Topic ";

            /// <summary>
            /// "Component Id" and "Help Id" both end with " Id".
            /// </summary>
            public const string ScriptFlows_Tutorial_ComponentId = "Component Id";

            public const string ScriptFlows_Tutorial_HelpTopicId = "Help Id";

            /// <summary>
            /// Baseline texts: "Type", "Resource Name", "eSpace Name" with a lower-case "e",
            /// "Initial Object", "Solution Name" and "Solution Resource Name".
            /// </summary>
            public const string ScriptFlows_Tutorial_BaselineType = "Type";

            /// <summary>
            /// "Resource Name" is shared with TutorialWidgets_PDFLink_ResourceName.
            /// </summary>
            public const string ScriptFlows_Tutorial_BaselineResourceName = "Resource Name";

            public const string ScriptFlows_Tutorial_BaselineESpaceName = "eSpace Name";

            public const string ScriptFlows_Tutorial_BaselineESpaceInitialObject = "Initial Object";

            public const string ScriptFlows_Tutorial_BaselineSolutionName = "Solution Name";

            public const string ScriptFlows_Tutorial_BaselineSolutionResourceName = "Solution Resource Name";            
            #endregion
            
            #region ScriptFlows.AbstractTaskValidations

            public const string ScriptFlows_AbstractTaskValidations_HasValidations = "HasValidations";
            
            #endregion
            
            #region ScriptFlows.TaskValidations

            /// <summary>
            /// "Message" is shared with NRNodes_FeedbackMessage_Message.
            /// </summary>
            public const string ScriptFlows_TaskValidations_Message = "Message";
            
            #endregion
            
            #region ScriptActionCallback

            /// <summary>
            /// "Script Action" is shared with ScriptNodes_ExecuteScriptAction_ScriptAction; both
            /// pair with PreviousScriptActionValue.
            /// </summary>
            public const string ScriptActionCallback_ScriptAction = "Script Action";

            public const string ScriptActionCallback_PreviousScriptActionValue = "PreviousScriptActionValue";
            
            #endregion
            
            #region ScriptNodes.ExecuteScriptAction

            /// <summary>
            /// Execute-script nodes add Name and the CustomName pair.
            /// </summary>
            public const string ScriptNodes_ExecuteScriptAction_ScriptAction = "Script Action";

            public const string ScriptNodes_ExecuteScriptAction_Name = "Name";

            public const string ScriptNodes_ExecuteScriptAction_CustomName = "CustomName";

            public const string ScriptNodes_ExecuteScriptAction_CustomNameIsSuffix = "CustomNameIsSuffix";

            public const string ScriptNodes_ExecuteScriptAction_PreviousScriptActionValue = "PreviousScriptActionValue";
            
            #endregion
            
            #region ScriptNodes.Validate

            /// <summary>
            /// Validate nodes carry "Label" and "Condition".
            /// </summary>
            public const string ScriptNodes_Validate_Label = "Label";

            public const string ScriptNodes_Validate_Condition = "Condition";
            
            #endregion
            
            #region ScriptNodes.AbstractPointer

            public const string ScriptNodes_AbstractPointer_Label = "Label";
            
            #endregion
            
            #region ScriptNodes.Pointer

            /// <summary>
            /// Pointer texts: "Target", "Location", "Text Position", "Folder Name", "X", "Y",
            /// "Custom Object Kind", "Property Value", "Show at" and "Hide at". "Folder Name" is
            /// distinct from the widespread "Folder".
            /// </summary>
            public const string ScriptNodes_Pointer_Target = "Target";

            public const string ScriptNodes_Pointer_Location = "Location";

            public const string ScriptNodes_Pointer_TextPosition = "Text Position";

            public const string ScriptNodes_Pointer_FolderName = "Folder Name";

            /// <summary>
            /// Bare "X" and "Y", unlike AbstractNode's position texts.
            /// </summary>
            public const string ScriptNodes_Pointer_TargetX = "X";

            public const string ScriptNodes_Pointer_TargetY = "Y";

            public const string ScriptNodes_Pointer_CustomObjectKindName = "Custom Object Kind";

            public const string ScriptNodes_Pointer_PropertyValue = "Property Value";

            /// <summary>
            /// "Show at" and "Hide at" end with a lower-case "at".
            /// </summary>
            public const string ScriptNodes_Pointer_ShowAt = "Show at";

            public const string ScriptNodes_Pointer_HideAt = "Hide at";            
            #endregion
            
            #region ScriptNodes.DragDropPointer

            /// <summary>
            /// Drag-drop pointers reuse the pointer texts for both ends. DragSourceTarget and
            /// DropTargetTarget both read "Target", so texts alone cannot tell source from target.
            /// </summary>
            public const string ScriptNodes_DragDropPointer_DragSourceTarget = "Target";

            public const string ScriptNodes_DragDropPointer_DragSourceLocation = "Location";

            public const string ScriptNodes_DragDropPointer_DragSourceTextPosition = "Text Position";

            public const string ScriptNodes_DragDropPointer_DragSourceCustomObjectKindName = "Custom Object Kind";

            public const string ScriptNodes_DragDropPointer_DragSourceFolderName = "Folder Name";

            public const string ScriptNodes_DragDropPointer_DropTargetTarget = "Target";

            public const string ScriptNodes_DragDropPointer_DropTargetLocation = "Location";

            public const string ScriptNodes_DragDropPointer_DropTargetTextPosition = "Text Position";

            public const string ScriptNodes_DragDropPointer_DropTargetFolderName = "Folder Name";

            public const string ScriptNodes_DragDropPointer_DropTargetX = "X";

            public const string ScriptNodes_DragDropPointer_DropTargetY = "Y";            
            #endregion
            
            #region ScriptNodes.Task

            /// <summary>
            /// Tasks carry "Title", "Auto Advance", "Show in Task List" and "Show as Information
            /// Task"; the last two share the prefix "Show ".
            /// </summary>
            public const string ScriptNodes_Task_Title = "Title";

            public const string ScriptNodes_Task_AutoAdvance = "Auto Advance";

            public const string ScriptNodes_Task_ShowInTaskList = "Show in Task List";

            public const string ScriptNodes_Task_ShowAsInfoTask = "Show as Information Task";            
            #endregion
            
            #region ScriptNodes.ExecuteTutorialBlock

            /// <summary>
            /// "Tutorial Block" and its Previous partner.
            /// </summary>
            public const string ScriptNodes_ExecuteTutorialBlock_TutorialBlock = "Tutorial Block";

            public const string ScriptNodes_ExecuteTutorialBlock_PreviousTutorialBlockValue = "PreviousTutorialBlockValue";
            
            #endregion
            
            #region BuiltinScriptAction

            /// <summary>
            /// Builtin script actions read "Is Function" and identifier-like IsPointer and callback
            /// predicate texts; the three callback texts share the prefix "CallbackPredicate".
            /// </summary>
            public const string BuiltinScriptAction_IsFunction = "Is Function";

            public const string BuiltinScriptAction_IsPointer = "IsPointer";

            public const string BuiltinScriptAction_CallbackPredicateName = "CallbackPredicateName";

            public const string BuiltinScriptAction_CallbackPredicateInputName = "CallbackPredicateInputName";

            public const string BuiltinScriptAction_CallbackPredicateOutputName = "CallbackPredicateOutputName";

            public const string BuiltinScriptAction_Description = "Description";

            public const string BuiltinScriptAction_Name = "Name";            
            #endregion
            
            #region TutorialWidgets.Text

            /// <summary>
            /// Tutorial text widgets carry "Text" and "Style Classes".
            /// </summary>
            public const string TutorialWidgets_Text_Value = "Text";

            public const string TutorialWidgets_Text_Style = "Style Classes";            
            #endregion
            
            #region TutorialWidgets.InlineExpression

            /// <summary>
            /// The tutorial inline expression's Value member reads "Expression", as in SMS.
            /// </summary>
            public const string TutorialWidgets_InlineExpression_Value = "Expression";

            public const string TutorialWidgets_InlineExpression_Style = "Style Classes";

            public const string TutorialWidgets_InlineExpression_Example = "Example";            
            #endregion
            
            #region TutorialWidgets.If

            /// <summary>
            /// Tutorial If widgets carry "Condition" and "Design Mode".
            /// </summary>
            public const string TutorialWidgets_If_Condition = "Condition";

            public const string TutorialWidgets_If_DesignMode = "Design Mode";            
            #endregion
            
            #region TutorialWidgets.SubTask

            public const string TutorialWidgets_SubTask_Name = "Name";            
            #endregion
            
            #region TutorialWidgets.ToolTipContainer

            /// <summary>
            /// "ToolTip", with two capitals, is shared with HighlightContainer_ToolTip.
            /// </summary>
            public const string TutorialWidgets_ToolTipContainer_ToolTip = "ToolTip";            
            #endregion
            
            #region TutorialWidgets.HighlightContainer

            /// <summary>
            /// Highlight containers reuse the pointer texts "Target", "Location", "Text Position"
            /// and "Folder Name".
            /// </summary>
            public const string TutorialWidgets_HighlightContainer_Target = "Target";

            public const string TutorialWidgets_HighlightContainer_ToolTip = "ToolTip";

            public const string TutorialWidgets_HighlightContainer_Location = "Location";

            public const string TutorialWidgets_HighlightContainer_TextPosition = "Text Position";

            public const string TutorialWidgets_HighlightContainer_FolderName = "Folder Name";            
            #endregion
            
            #region TutorialWidgets.Icon

            /// <summary>
            /// "Source" and "Custom Label".
            /// </summary>
            public const string TutorialWidgets_Icon_Source = "Source";

            public const string TutorialWidgets_Icon_CustomLabel = "Custom Label";            
            #endregion
            
            #region TutorialWidgets.Comment

            /// <summary>
            /// Tutorial comments repeat the web widget comment texts.
            /// </summary>
            public const string TutorialWidgets_Comment_Text = "Text";

            public const string TutorialWidgets_Comment_IsReminder = "Is Reminder";

            public const string TutorialWidgets_Comment_DesignMode = "Design Mode";

            public const string TutorialWidgets_Comment_CreatedBy = "Created By";

            public const string TutorialWidgets_Comment_LastModifiedBy = "Last Modified By";

            public const string TutorialWidgets_Comment_LastModifiedDate = "Last Modified Date";

            public const string TutorialWidgets_Comment_LastMergedBy = "Last Merged By";

            public const string TutorialWidgets_Comment_LastMergedDate = "Last Merged Date";            
            #endregion
            
            #region TutorialWidgets.AbstractLink

            /// <summary>
            /// Tutorial links carry "Value"; PDF, URL and tutorial links add "Resource Name", "URL"
            /// and "Tutorial".
            /// </summary>
            public const string TutorialWidgets_AbstractLink_Value = "Value";
            
            #endregion
            
            #region TutorialWidgets.PDFLink

            public const string TutorialWidgets_PDFLink_ResourceName = "Resource Name";
            
            #endregion
            
            #region TutorialWidgets.Link

            public const string TutorialWidgets_Link_URL = "URL";
            
            #endregion
            
            #region TutorialWidgets.TutorialLink

            public const string TutorialWidgets_TutorialLink_Tutorial = "Tutorial";
            
            #endregion
            
            #region TutorialWidgets.Image

            /// <summary>
            /// Tutorial images carry "Image", dimensions and PreviousActualImageValue.
            /// </summary>
            public const string TutorialWidgets_Image_ActualImage = "Image";

            public const string TutorialWidgets_Image_Width = "Width";

            public const string TutorialWidgets_Image_Height = "Height";

            public const string TutorialWidgets_Image_PreviousActualImageValue = "PreviousActualImageValue";            
            #endregion
            
            #region AbstractThemeValues

            /// <summary>
            /// Theme values are identifier-like. "PropertyName" is shared with the CustomProperty
            /// groups, and "PropertyDisplayName" echoes this class's name only in its member.
            /// </summary>
            public const string AbstractThemeValues_PropertyName = "PropertyName";

            public const string AbstractThemeValues_PropertyValue = "PropertyValue";

            public const string AbstractThemeValues_PropertyDisplayName = "PropertyDisplayName";
            
            #endregion
            
            #region AbstractTheme

            /// <summary>
            /// Theme texts: "Mobile", "Base Theme", grid settings, layouts, web blocks and images,
            /// then eleven Previous partners.
            /// </summary>
            public const string AbstractTheme_Mobile = "Mobile";

            public const string AbstractTheme_BaseTheme = "Base Theme";

            /// <summary>
            /// Member named UseGrid with text "Grid Type".
            /// </summary>
            public const string AbstractTheme_UseGrid = "Grid Type";

            public const string AbstractTheme_GridColumns = "Columns";

            public const string AbstractTheme_ColumnWidth = "Column Width";

            /// <summary>
            /// GutterWidth and GutterPercentage both read "Gutter Width", as do their NewRuntime
            /// counterparts, so four constants compare equal.
            /// </summary>
            public const string AbstractTheme_GutterWidth = "Gutter Width";

            /// <summary>
            /// Member named GridWidth with text "Total Width".
            /// </summary>
            public const string AbstractTheme_GridWidth = "Total Width";

            public const string AbstractTheme_GutterPercentage = "Gutter Width";

            /// <summary>
            /// "Min. Width" and "Max. Width" include periods.
            /// </summary>
            public const string AbstractTheme_MinWidth = "Min. Width";

            public const string AbstractTheme_MaxWidth = "Max. Width";

            /// <summary>
            /// Member named NormalPageLayout with text "Layout"; the info balloon and pop-up
            /// layouts read "Info Balloon" and "Pop-up Editor".
            /// </summary>
            public const string AbstractTheme_NormalPageLayout = "Layout";

            public const string AbstractTheme_InfoBalloonPageLayout = "Info Balloon";

            public const string AbstractTheme_PopupEditorPageLayout = "Pop-up Editor";

            /// <summary>
            /// "Email", shared with Nodes_SendEmail_EmailScreen.
            /// </summary>
            public const string AbstractTheme_EmailLayout = "Email";

            /// <summary>
            /// Header, Menu and Footer web blocks read just "Header", "Menu" and "Footer".
            /// </summary>
            public const string AbstractTheme_HeaderWebBlock = "Header";

            public const string AbstractTheme_MenuWebBlock = "Menu";

            public const string AbstractTheme_FooterWebBlock = "Footer";

            /// <summary>
            /// "True Image", "False Image" and "Info Balloon Image"; the last starts with "Info
            /// Balloon", the text of InfoBalloonPageLayout.
            /// </summary>
            public const string AbstractTheme_TrueImage = "True Image";

            public const string AbstractTheme_FalseImage = "False Image";

            public const string AbstractTheme_InfoBalloonImage = "Info Balloon Image";

            public const string AbstractTheme_Description = "Description";

            public const string AbstractTheme_Name = "Name";

            /// <summary>
            /// Eleven Previous partners follow, one per reference-valued theme property above, each
            /// "Previous" plus the member name plus "Value".
            /// </summary>
            public const string AbstractTheme_PreviousBaseThemeValue = "PreviousBaseThemeValue";

            public const string AbstractTheme_PreviousNormalPageLayoutValue = "PreviousNormalPageLayoutValue";

            public const string AbstractTheme_PreviousInfoBalloonPageLayoutValue = "PreviousInfoBalloonPageLayoutValue";

            public const string AbstractTheme_PreviousPopupEditorPageLayoutValue = "PreviousPopupEditorPageLayoutValue";

            public const string AbstractTheme_PreviousEmailLayoutValue = "PreviousEmailLayoutValue";

            public const string AbstractTheme_PreviousHeaderWebBlockValue = "PreviousHeaderWebBlockValue";

            public const string AbstractTheme_PreviousMenuWebBlockValue = "PreviousMenuWebBlockValue";

            public const string AbstractTheme_PreviousFooterWebBlockValue = "PreviousFooterWebBlockValue";

            public const string AbstractTheme_PreviousTrueImageValue = "PreviousTrueImageValue";

            public const string AbstractTheme_PreviousFalseImageValue = "PreviousFalseImageValue";

            public const string AbstractTheme_PreviousInfoBalloonImageValue = "PreviousInfoBalloonImageValue";            
            #endregion
            
            #region Theme

            /// <summary>
            /// Member named ErrorHandlingFlow with text "Exception Handling Flow".
            /// </summary>
            public const string Theme_ErrorHandlingFlow = "Exception Handling Flow";

            /// <summary>
            /// "OnException Handler" is shared with ReferenceTheme_OnExceptionHandler.
            /// </summary>
            public const string Theme_OnExceptionHandler = "OnException Handler";

            public const string Theme_CreatedBy = "Created By";

            public const string Theme_LastModifiedBy = "Last Modified By";

            public const string Theme_LastModifiedDate = "Last Modified Date";

            public const string Theme_LastMergedBy = "Last Merged By";

            public const string Theme_LastMergedDate = "Last Merged Date";

            public const string Theme_Public = "Public";

            /// <summary>
            /// Two Previous partners close the theme group.
            /// </summary>
            public const string Theme_PreviousErrorHandlingFlowValue = "PreviousErrorHandlingFlowValue";

            public const string Theme_PreviousOnExceptionHandlerValue = "PreviousOnExceptionHandlerValue";            
            #endregion
            
            #region ReferenceTheme

            /// <summary>
            /// "Has Exception Handling" exists only here.
            /// </summary>
            public const string ReferenceTheme_HasErrorHandling = "Has Exception Handling";

            public const string ReferenceTheme_OnExceptionHandler = "OnException Handler";

            public const string ReferenceTheme_CreatedBy = "Created By";

            public const string ReferenceTheme_LastModifiedBy = "Last Modified By";

            public const string ReferenceTheme_LastModifiedDate = "Last Modified Date";

            public const string ReferenceTheme_LastMergedBy = "Last Merged By";

            public const string ReferenceTheme_LastMergedDate = "Last Merged Date";

            public const string ReferenceTheme_OriginalKey = "OriginalKey";

            public const string ReferenceTheme_OriginalName = "Original Name";

            public const string ReferenceTheme_FullSignatureHash = "FullSignatureHash";

            public const string ReferenceTheme_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region AbstractExternalAttributeValue

            /// <summary>
            /// External attribute values pair "Attribute" with "Index".
            /// </summary>
            public const string AbstractExternalAttributeValue_Attribute = "Attribute";

            public const string AbstractExternalAttributeValue_Index = "Index";
            
            #endregion
            
            #region TestAttributeValue

            /// <summary>
            /// The sixth constant carrying "Test Value".
            /// </summary>
            public const string TestAttributeValue_TestValue = "Test Value";
            
            #endregion
            
            #region ExpectedRecordAttributeValue

            /// <summary>
            /// Expected record values read "Value".
            /// </summary>
            public const string ExpectedRecordAttributeValue_Value = "Value";
            
            #endregion
            
            #region TestFlows.AbstractTestFlow

            /// <summary>
            /// Test flows carry Description.
            /// </summary>
            public const string TestFlows_AbstractTestFlow_Description = "Description";
            
            #endregion
            
            #region TestFlows.AbstractTestCase

            /// <summary>
            /// Identifier-like "TransitiveClosureCompilationHash".
            /// </summary>
            public const string TestFlows_AbstractTestCase_TransitiveClosureCompilationHash = "TransitiveClosureCompilationHash";

            public const string TestFlows_AbstractTestCase_Name = "Name";
            
            #endregion
            
            #region TestFlows.TestStub

            /// <summary>
            /// Test stubs carry "Action" and PreviousActionValue, equal to the Timer and
            /// execute-action pairs.
            /// </summary>
            public const string TestFlows_TestStub_Action = "Action";

            public const string TestFlows_TestStub_PreviousActionValue = "PreviousActionValue";
            
            #endregion
            
            #region TestNodes.AbstractAssert

            /// <summary>
            /// Asserts carry "Label"; Assert adds "Condition".
            /// </summary>
            public const string TestNodes_AbstractAssert_Label = "Label";
            
            #endregion
            
            #region TestNodes.Assert

            public const string TestNodes_Assert_Condition = "Condition";
            
            #endregion
            
            #region TestNodes.DataAssert

            /// <summary>
            /// "Obtained Records" and "Ignore Extra Records" both end with " Records".
            /// </summary>
            public const string TestNodes_DataAssert_Obtained = "Obtained Records";

            /// <summary>
            /// Identifier-like "RecordDefinition" twice, then the spaced "Record Definition"; the
            /// two differ only by the space.
            /// </summary>
            public const string TestNodes_DataAssert_RecordDefinition = "RecordDefinition";

            public const string TestNodes_DataAssert_RecordDefinitionDataType = "RecordDefinition";

            public const string TestNodes_DataAssert_RecordDefinitionRecordDefinition = "Record Definition";

            public const string TestNodes_DataAssert_IgnoreExtraRecords = "Ignore Extra Records";            
            #endregion
            
            #region TestNodes.ExecuteQuery

            /// <summary>
            /// ExecuteQuery carries "Query", "Max. Records", the "Type" triple, Name and the
            /// CustomName pair.
            /// </summary>
            public const string TestNodes_ExecuteQuery_Query = "Query";

            public const string TestNodes_ExecuteQuery_MaxRecords = "Max. Records";

            public const string TestNodes_ExecuteQuery_Type = "Type";

            public const string TestNodes_ExecuteQuery_TypeDataType = "Type";

            public const string TestNodes_ExecuteQuery_TypeRecordDefinition = "Record Definition";

            public const string TestNodes_ExecuteQuery_Name = "Name";

            public const string TestNodes_ExecuteQuery_CustomName = "CustomName";

            public const string TestNodes_ExecuteQuery_CustomNameIsSuffix = "CustomNameIsSuffix";            
            #endregion
            
            #region NewRuntime.AbstractTheme

            /// <summary>
            /// The NewRuntime theme group reuses the AbstractTheme texts for the members both
            /// groups have. Each such pair, from "Base Theme" to "Footer", compares equal.
            /// </summary>
            public const string NewRuntime_AbstractTheme_BaseTheme = "Base Theme";

            public const string NewRuntime_AbstractTheme_UseGrid = "Grid Type";

            public const string NewRuntime_AbstractTheme_GridColumns = "Columns";

            public const string NewRuntime_AbstractTheme_ColumnWidth = "Column Width";

            public const string NewRuntime_AbstractTheme_GutterWidth = "Gutter Width";

            public const string NewRuntime_AbstractTheme_GridWidth = "Total Width";

            public const string NewRuntime_AbstractTheme_GutterPercentage = "Gutter Width";

            public const string NewRuntime_AbstractTheme_MinWidth = "Min. Width";

            public const string NewRuntime_AbstractTheme_MaxWidth = "Max. Width";

            public const string NewRuntime_AbstractTheme_NormalPageLayout = "Layout";

            public const string NewRuntime_AbstractTheme_HeaderWebBlock = "Header";

            public const string NewRuntime_AbstractTheme_MenuWebBlock = "Menu";

            public const string NewRuntime_AbstractTheme_FooterWebBlock = "Footer";

            public const string NewRuntime_AbstractTheme_Description = "Description";

            public const string NewRuntime_AbstractTheme_Name = "Name";

            /// <summary>
            /// Five Previous partners, equal in text to their AbstractTheme namesakes.
            /// </summary>
            public const string NewRuntime_AbstractTheme_PreviousBaseThemeValue = "PreviousBaseThemeValue";

            public const string NewRuntime_AbstractTheme_PreviousNormalPageLayoutValue = "PreviousNormalPageLayoutValue";

            public const string NewRuntime_AbstractTheme_PreviousHeaderWebBlockValue = "PreviousHeaderWebBlockValue";

            public const string NewRuntime_AbstractTheme_PreviousMenuWebBlockValue = "PreviousMenuWebBlockValue";

            public const string NewRuntime_AbstractTheme_PreviousFooterWebBlockValue = "PreviousFooterWebBlockValue";            
            #endregion
            
            #region NewRuntime.Theme

            /// <summary>
            /// New-runtime themes carry audit texts and Public.
            /// </summary>
            public const string NewRuntime_Theme_CreatedBy = "Created By";

            public const string NewRuntime_Theme_LastModifiedBy = "Last Modified By";

            public const string NewRuntime_Theme_LastModifiedDate = "Last Modified Date";

            public const string NewRuntime_Theme_LastMergedBy = "Last Merged By";

            public const string NewRuntime_Theme_LastMergedDate = "Last Merged Date";

            public const string NewRuntime_Theme_Public = "Public";            
            #endregion
            
            #region NewRuntime.ReferenceTheme

            /// <summary>
            /// New-runtime reference themes carry audit texts and the reference quartet.
            /// </summary>
            public const string NewRuntime_ReferenceTheme_CreatedBy = "Created By";

            public const string NewRuntime_ReferenceTheme_LastModifiedBy = "Last Modified By";

            public const string NewRuntime_ReferenceTheme_LastModifiedDate = "Last Modified Date";

            public const string NewRuntime_ReferenceTheme_LastMergedBy = "Last Merged By";

            public const string NewRuntime_ReferenceTheme_LastMergedDate = "Last Merged Date";

            public const string NewRuntime_ReferenceTheme_OriginalKey = "OriginalKey";

            public const string NewRuntime_ReferenceTheme_OriginalName = "Original Name";

            public const string NewRuntime_ReferenceTheme_FullSignatureHash = "FullSignatureHash";

            public const string NewRuntime_ReferenceTheme_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region NewRuntime.ReferenceWebFlow

            /// <summary>
            /// New-runtime reference flows carry Description, Name, audit texts and the reference
            /// quartet.
            /// </summary>
            public const string NewRuntime_ReferenceWebFlow_Description = "Description";

            public const string NewRuntime_ReferenceWebFlow_Name = "Name";

            public const string NewRuntime_ReferenceWebFlow_CreatedBy = "Created By";

            public const string NewRuntime_ReferenceWebFlow_LastModifiedBy = "Last Modified By";

            public const string NewRuntime_ReferenceWebFlow_LastModifiedDate = "Last Modified Date";

            public const string NewRuntime_ReferenceWebFlow_LastMergedBy = "Last Merged By";

            public const string NewRuntime_ReferenceWebFlow_LastMergedDate = "Last Merged Date";

            public const string NewRuntime_ReferenceWebFlow_OriginalKey = "OriginalKey";

            public const string NewRuntime_ReferenceWebFlow_OriginalName = "Original Name";

            public const string NewRuntime_ReferenceWebFlow_FullSignatureHash = "FullSignatureHash";

            public const string NewRuntime_ReferenceWebFlow_CompatibilitySignatureHash = "CompatibilitySignatureHash";            
            #endregion
            
            #region AbstractMetadata

            /// <summary>
            /// Metadata texts are identifier-like; "Hidden", "Mandatory" and "Category" also appear
            /// as readable texts elsewhere, and the strings are identical because they contain no
            /// spaces.
            /// </summary>
            public const string AbstractMetadata_MetadataName = "MetadataName";

            public const string AbstractMetadata_Hidden = "Hidden";

            public const string AbstractMetadata_Mandatory = "Mandatory";

            public const string AbstractMetadata_ManagedBy = "ManagedBy";

            public const string AbstractMetadata_Category = "Category";

            public const string AbstractMetadata_ReadOnly = "ReadOnly";
            
            #endregion
            
            #region BinaryMetadata

            /// <summary>
            /// "MetadataValue" is carried by all five typed metadata groups, so those constants
            /// compare equal.
            /// </summary>
            public const string BinaryMetadata_MetadataValue = "MetadataValue";
            
            #endregion
            
            #region TextMetadata

            public const string TextMetadata_MetadataValue = "MetadataValue";
            
            #endregion
            
            #region BooleanMetadata

            public const string BooleanMetadata_MetadataValue = "MetadataValue";
            
            #endregion
            
            #region NumericMetadata

            public const string NumericMetadata_MetadataValue = "MetadataValue";
            
            #endregion
            
            #region DateTimeMetadata

            public const string DateTimeMetadata_MetadataValue = "MetadataValue";
            
            #endregion
            
            #region WebWidgets.ReferenceCustomPlaceholderWidget

            /// <summary>
            /// Same "TemplateName" as the other placeholder widgets.
            /// </summary>
            public const string WebWidgets_ReferenceCustomPlaceholderWidget_TemplateName = "TemplateName";
            
            #endregion
            
            #region WebWidgets.ReferenceCustomWidget

            /// <summary>
            /// Reference custom widgets repeat the custom widget layout texts.
            /// </summary>
            public const string WebWidgets_ReferenceCustomWidget_CustomObjectImplKey = "CustomObjectImplKey";

            public const string WebWidgets_ReferenceCustomWidget_Width = "Width";

            public const string WebWidgets_ReferenceCustomWidget_MarginLeft = "Margin Left";

            public const string WebWidgets_ReferenceCustomWidget_MarginTop = "Margin Top";

            public const string WebWidgets_ReferenceCustomWidget_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_ReferenceCustomWidget_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord

            /// <summary>
            /// Reference top-level widgets carry "Style Classes" and "Visible".
            /// </summary>
            public const string WebWidgets_AbstractReferenceTopLevelWidgetWithParentEditRecord_Style = "Style Classes";

            public const string WebWidgets_AbstractReferenceTopLevelWidgetWithParentEditRecord_Visible = "Visible";            
            #endregion
            
            #region WebWidgets.AbstractReferenceInput

            /// <summary>
            /// Reference inputs carry "Mandatory" and layout texts.
            /// </summary>
            public const string WebWidgets_AbstractReferenceInput_Mandatory = "Mandatory";

            public const string WebWidgets_AbstractReferenceInput_Width = "Width";

            public const string WebWidgets_AbstractReferenceInput_MarginLeft = "Margin Left";

            public const string WebWidgets_AbstractReferenceInput_MarginTop = "Margin Top";

            public const string WebWidgets_AbstractReferenceInput_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_AbstractReferenceInput_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.AbstractReferenceSubmitWidget

            public const string WebWidgets_AbstractReferenceSubmitWidget_IsDefault = "Is Default";            
            #endregion
            
            #region WebWidgets.AbstractReferenceTable

            /// <summary>
            /// Reference tables repeat the table texts.
            /// </summary>
            public const string WebWidgets_AbstractReferenceTable_CellHeight = "Cell Height";

            public const string WebWidgets_AbstractReferenceTable_CellSpacing = "Cell Spacing";

            public const string WebWidgets_AbstractReferenceTable_Width = "Width";

            public const string WebWidgets_AbstractReferenceTable_MarginLeft = "Margin Left";

            public const string WebWidgets_AbstractReferenceTable_MarginTop = "Margin Top";

            public const string WebWidgets_AbstractReferenceTable_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_AbstractReferenceTable_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.AbstractReferenceSingleRecordTable

            /// <summary>
            /// Reference single record tables repeat the single record table texts.
            /// </summary>
            public const string WebWidgets_AbstractReferenceSingleRecordTable_DisplayColumns = "Display Columns";

            public const string WebWidgets_AbstractReferenceSingleRecordTable_CaptionWidth = "Label Width";

            public const string WebWidgets_AbstractReferenceSingleRecordTable_EffectiveCaptionWidth = "EffectiveCaptionWidth";

            public const string WebWidgets_AbstractReferenceSingleRecordTable_ValueWidth = "Vaue Width";

            public const string WebWidgets_AbstractReferenceSingleRecordTable_EffectiveValueWidth = "EffectiveValueWidth";            
            #endregion
            
            #region WebWidgets.AbstractReferenceSingleRecordRow

            public const string WebWidgets_AbstractReferenceSingleRecordRow_Style = "Style Classes";            
            #endregion
            
            #region WebWidgets.AbstractReferenceCell

            /// <summary>
            /// Reference cells repeat "Height", "Vertical Alignment" and "Style Classes".
            /// </summary>
            public const string WebWidgets_AbstractReferenceCell_Height = "Height";

            public const string WebWidgets_AbstractReferenceCell_VerticalAlignment = "Vertical Alignment";

            public const string WebWidgets_AbstractReferenceCell_Style = "Style Classes";            
            #endregion
            
            #region WebWidgets.AbstractReferenceCellWithColumnSpan

            public const string WebWidgets_AbstractReferenceCellWithColumnSpan_ColumnSpan = "Column Span";
            
            #endregion
            
            #region WebWidgets.AbstractReferenceTableRecordsCell

            public const string WebWidgets_AbstractReferenceTableRecordsCell_Width = "Width";
            
            #endregion
            
            #region WebWidgets.AbstractReferenceCellWithColumnAndRowSpan

            public const string WebWidgets_AbstractReferenceCellWithColumnAndRowSpan_RowSpan = "Row Span";
            
            #endregion
            
            #region WebWidgets.AbstractReferenceSingleRecordCell

            public const string WebWidgets_AbstractReferenceSingleRecordCell_Type = "Type";
            
            #endregion
            
            #region WebWidgets.ReferenceText

            /// <summary>
            /// Reference text widgets carry "Text" and "Style Classes".
            /// </summary>
            public const string WebWidgets_ReferenceText_Value = "Text";

            public const string WebWidgets_ReferenceText_Style = "Style Classes";            
            #endregion
            
            #region WebWidgets.AbstractReferenceContainer

            /// <summary>
            /// Reference containers repeat the container texts except Name.
            /// </summary>
            public const string WebWidgets_AbstractReferenceContainer_Align = "Align";

            public const string WebWidgets_AbstractReferenceContainer_Style = "Style Classes";

            public const string WebWidgets_AbstractReferenceContainer_Display = "Display";

            public const string WebWidgets_AbstractReferenceContainer_Width = "Width";

            public const string WebWidgets_AbstractReferenceContainer_MarginLeft = "Margin Left";

            public const string WebWidgets_AbstractReferenceContainer_MarginTop = "Margin Top";

            public const string WebWidgets_AbstractReferenceContainer_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_AbstractReferenceContainer_EffectiveMarginLeft = "EffectiveMarginLeft";

            public const string WebWidgets_AbstractReferenceContainer_Height = "Height";            
            #endregion
            
            #region WebWidgets.ReferenceInlineExpression

            /// <summary>
            /// Reference inline expressions keep "Value", "Example" and "Style Classes".
            /// </summary>
            public const string WebWidgets_ReferenceInlineExpression_Value = "Value";

            public const string WebWidgets_ReferenceInlineExpression_Example = "Example";

            public const string WebWidgets_ReferenceInlineExpression_Style = "Style Classes";            
            #endregion
            
            #region WebWidgets.ReferenceIf

            public const string WebWidgets_ReferenceIf_DesignMode = "Design Mode";            
            #endregion
            
            #region WebWidgets.ReferenceEditRecord

            /// <summary>
            /// Reference EditRecord and ShowRecord groups both carry "Style Classes", "Label Style"
            /// and "Value Style".
            /// </summary>
            public const string WebWidgets_ReferenceEditRecord_Style = "Style Classes";

            public const string WebWidgets_ReferenceEditRecord_DefaultCaptionStyle = "Label Style";

            public const string WebWidgets_ReferenceEditRecord_DefaultValueStyle = "Value Style";            
            #endregion
            
            #region WebWidgets.ReferenceShowRecord

            public const string WebWidgets_ReferenceShowRecord_Style = "Style Classes";

            public const string WebWidgets_ReferenceShowRecord_DefaultCaptionStyle = "Label Style";

            public const string WebWidgets_ReferenceShowRecord_DefaultValueStyle = "Value Style";            
            #endregion
            
            #region WebWidgets.ReferenceTableRecords

            /// <summary>
            /// Reference table records keep the line and style texts.
            /// </summary>
            public const string WebWidgets_ReferenceTableRecords_LineCount = "Line Count";

            public const string WebWidgets_ReferenceTableRecords_ShowHeader = "Show Header";

            public const string WebWidgets_ReferenceTableRecords_Style = "Style Classes";

            public const string WebWidgets_ReferenceTableRecords_HeaderStyle = "Header Style";

            public const string WebWidgets_ReferenceTableRecords_OddLineStyle = "Odd Line Style";

            public const string WebWidgets_ReferenceTableRecords_EvenLineStyle = "Even Line Style";

            public const string WebWidgets_ReferenceTableRecords_DesignMode = "Design Mode";            
            #endregion
            
            #region WebWidgets.ReferenceListRecords

            /// <summary>
            /// Reference list records keep "Line Separator", "Line Count", "Style Classes" and
            /// "Design Mode".
            /// </summary>
            public const string WebWidgets_ReferenceListRecords_LineSeparator = "Line Separator";

            public const string WebWidgets_ReferenceListRecords_LineCount = "Line Count";

            public const string WebWidgets_ReferenceListRecords_Style = "Style Classes";

            public const string WebWidgets_ReferenceListRecords_DesignMode = "Design Mode";            
            #endregion
            
            #region WebWidgets.ReferenceInput

            /// <summary>
            /// Same "Text Lines" for a Height member as WebWidgets_Input_Height.
            /// </summary>
            public const string WebWidgets_ReferenceInput_Height = "Text Lines";

            public const string WebWidgets_ReferenceInput_Prompt = "Prompt";            
            #endregion
            
            #region WebWidgets.ReferenceCheckBox

            /// <summary>
            /// Reference check boxes carry the layout texts.
            /// </summary>
            public const string WebWidgets_ReferenceCheckBox_Width = "Width";

            public const string WebWidgets_ReferenceCheckBox_MarginLeft = "Margin Left";

            public const string WebWidgets_ReferenceCheckBox_MarginTop = "Margin Top";

            public const string WebWidgets_ReferenceCheckBox_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_ReferenceCheckBox_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.ReferenceRadioButton

            public const string WebWidgets_ReferenceRadioButton_Width = "Width";

            public const string WebWidgets_ReferenceRadioButton_MarginLeft = "Margin Left";

            public const string WebWidgets_ReferenceRadioButton_MarginTop = "Margin Top";

            public const string WebWidgets_ReferenceRadioButton_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_ReferenceRadioButton_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.ReferenceComboBox

            /// <summary>
            /// Reference combo boxes carry "Mandatory" and layout texts.
            /// </summary>
            public const string WebWidgets_ReferenceComboBox_Mandatory = "Mandatory";

            public const string WebWidgets_ReferenceComboBox_Width = "Width";

            public const string WebWidgets_ReferenceComboBox_MarginLeft = "Margin Left";

            public const string WebWidgets_ReferenceComboBox_MarginTop = "Margin Top";

            public const string WebWidgets_ReferenceComboBox_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_ReferenceComboBox_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.ReferenceListBox

            /// <summary>
            /// Reference list boxes carry "Selection Mode", layout texts and "Height".
            /// </summary>
            public const string WebWidgets_ReferenceListBox_SelectionMode = "Selection Mode";

            public const string WebWidgets_ReferenceListBox_Width = "Width";

            public const string WebWidgets_ReferenceListBox_MarginLeft = "Margin Left";

            public const string WebWidgets_ReferenceListBox_MarginTop = "Margin Top";

            public const string WebWidgets_ReferenceListBox_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_ReferenceListBox_EffectiveMarginLeft = "EffectiveMarginLeft";

            public const string WebWidgets_ReferenceListBox_Height = "Height";            
            #endregion
            
            #region WebWidgets.ReferenceInputFilename

            public const string WebWidgets_ReferenceInputFilename_Width = "Width";

            public const string WebWidgets_ReferenceInputFilename_MarginLeft = "Margin Left";

            public const string WebWidgets_ReferenceInputFilename_MarginTop = "Margin Top";

            public const string WebWidgets_ReferenceInputFilename_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_ReferenceInputFilename_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.ReferenceButton

            /// <summary>
            /// Reference buttons repeat the button texts.
            /// </summary>
            public const string WebWidgets_ReferenceButton_Label = "Label";

            public const string WebWidgets_ReferenceButton_Example = "Example";

            public const string WebWidgets_ReferenceButton_Width = "Width";

            public const string WebWidgets_ReferenceButton_MarginLeft = "Margin Left";

            public const string WebWidgets_ReferenceButton_MarginTop = "Margin Top";

            public const string WebWidgets_ReferenceButton_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_ReferenceButton_EffectiveMarginLeft = "EffectiveMarginLeft";

            public const string WebWidgets_ReferenceButton_Height = "Height";            
            #endregion
            
            #region WebWidgets.ReferenceEmailLink

            public const string WebWidgets_ReferenceEmailLink_Style = "Style Classes";            
            #endregion
            
            #region WebWidgets.ReferenceImage

            /// <summary>
            /// Reference images keep "Image", "Type", "URL", dimensions, style and layout texts.
            /// </summary>
            public const string WebWidgets_ReferenceImage_ActualImage = "Image";

            public const string WebWidgets_ReferenceImage_Type = "Type";

            public const string WebWidgets_ReferenceImage_URL = "URL";

            public const string WebWidgets_ReferenceImage_Width = "Width";

            public const string WebWidgets_ReferenceImage_Height = "Height";

            public const string WebWidgets_ReferenceImage_Style = "Style Classes";

            public const string WebWidgets_ReferenceImage_MarginLeft = "Margin Left";

            public const string WebWidgets_ReferenceImage_MarginTop = "Margin Top";

            public const string WebWidgets_ReferenceImage_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_ReferenceImage_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region WebWidgets.ReferencePlaceholder

            /// <summary>
            /// Reference placeholders repeat the placeholder texts and add OriginalKey.
            /// </summary>
            public const string WebWidgets_ReferencePlaceholder_Align = "Align";

            public const string WebWidgets_ReferencePlaceholder_Style = "Style Classes";

            public const string WebWidgets_ReferencePlaceholder_ThisOrAncestorIsAjaxRefreshed = "Is Ajax Refreshed";

            public const string WebWidgets_ReferencePlaceholder_Description = "Description";

            public const string WebWidgets_ReferencePlaceholder_Name = "Name";

            public const string WebWidgets_ReferencePlaceholder_Width = "Width";

            public const string WebWidgets_ReferencePlaceholder_MarginLeft = "Margin Left";

            public const string WebWidgets_ReferencePlaceholder_MarginTop = "Margin Top";

            public const string WebWidgets_ReferencePlaceholder_EffectiveWidth = "EffectiveWidth";

            public const string WebWidgets_ReferencePlaceholder_EffectiveMarginLeft = "EffectiveMarginLeft";

            public const string WebWidgets_ReferencePlaceholder_Height = "Height";

            public const string WebWidgets_ReferencePlaceholder_OriginalKey = "OriginalKey";            
            #endregion
            
            #region WebWidgets.ReferencePlaceholderArgument

            /// <summary>
            /// Reference placeholder arguments carry "Placeholder" and PreviousPlaceholderValue.
            /// </summary>
            public const string WebWidgets_ReferencePlaceholderArgument_Placeholder = "Placeholder";

            public const string WebWidgets_ReferencePlaceholderArgument_PreviousPlaceholderValue = "PreviousPlaceholderValue";            
            #endregion
            
            #region WebWidgets.AbstractReferenceWebBlockInstance

            /// <summary>
            /// Same "Source Web Block" as WebWidgets_AbstractWebBlockInstance_SourceWebBlock.
            /// </summary>
            public const string WebWidgets_AbstractReferenceWebBlockInstance_SourceWebBlock = "Source Web Block";

            public const string WebWidgets_AbstractReferenceWebBlockInstance_DesignMode = "Design Mode";

            public const string WebWidgets_AbstractReferenceWebBlockInstance_PreviousSourceWebBlockValue = "PreviousSourceWebBlockValue";            
            #endregion
            
            #region WebWidgets.ReferenceTable

            /// <summary>
            /// Reference tables carry "Align", "Style Classes" and "Height".
            /// </summary>
            public const string WebWidgets_ReferenceTable_Align = "Align";

            public const string WebWidgets_ReferenceTable_Style = "Style Classes";

            public const string WebWidgets_ReferenceTable_Height = "Height";            
            #endregion
            
            #region WebWidgets.ReferenceTableRow

            public const string WebWidgets_ReferenceTableRow_Style = "Style Classes";            
            #endregion
            
            #region WebWidgets.ReferenceTableCell

            public const string WebWidgets_ReferenceTableCell_Width = "Width";
            
            #endregion
            
            #region NRWebWidgets.ReferenceCustomPlaceholderWidget

            /// <summary>
            /// Same "TemplateName" as the other placeholder widgets.
            /// </summary>
            public const string NRWebWidgets_ReferenceCustomPlaceholderWidget_TemplateName = "TemplateName";
            
            #endregion
            
            #region NRWebWidgets.ReferencePlaceholder

            /// <summary>
            /// NR reference placeholders repeat the NR placeholder texts and add OriginalKey.
            /// </summary>
            public const string NRWebWidgets_ReferencePlaceholder_Align = "Align";

            public const string NRWebWidgets_ReferencePlaceholder_Style = "Style Classes";

            public const string NRWebWidgets_ReferencePlaceholder_Description = "Description";

            public const string NRWebWidgets_ReferencePlaceholder_Name = "Name";

            public const string NRWebWidgets_ReferencePlaceholder_Width = "Width";

            public const string NRWebWidgets_ReferencePlaceholder_MarginLeft = "Margin Left";

            public const string NRWebWidgets_ReferencePlaceholder_MarginTop = "Margin Top";

            public const string NRWebWidgets_ReferencePlaceholder_EffectiveWidth = "EffectiveWidth";

            public const string NRWebWidgets_ReferencePlaceholder_EffectiveMarginLeft = "EffectiveMarginLeft";

            public const string NRWebWidgets_ReferencePlaceholder_Height = "Height";

            public const string NRWebWidgets_ReferencePlaceholder_OriginalKey = "OriginalKey";            
            #endregion
            
            #region NRWebWidgets.ReferencePlaceholderArgument

            public const string NRWebWidgets_ReferencePlaceholderArgument_Placeholder = "Placeholder";

            public const string NRWebWidgets_ReferencePlaceholderArgument_PreviousPlaceholderValue = "PreviousPlaceholderValue";            
            #endregion
            
            #region NRWebWidgets.ReferenceCustomWidget

            /// <summary>
            /// NR reference custom widgets add "Visible" to the custom widget texts.
            /// </summary>
            public const string NRWebWidgets_ReferenceCustomWidget_Visible = "Visible";

            public const string NRWebWidgets_ReferenceCustomWidget_CustomObjectImplKey = "CustomObjectImplKey";

            public const string NRWebWidgets_ReferenceCustomWidget_Width = "Width";

            public const string NRWebWidgets_ReferenceCustomWidget_MarginLeft = "Margin Left";

            public const string NRWebWidgets_ReferenceCustomWidget_MarginTop = "Margin Top";

            public const string NRWebWidgets_ReferenceCustomWidget_EffectiveWidth = "EffectiveWidth";

            public const string NRWebWidgets_ReferenceCustomWidget_EffectiveMarginLeft = "EffectiveMarginLeft";            
            #endregion
            
            #region NRWebWidgets.ReferenceText

            public const string NRWebWidgets_ReferenceText_Value = "Text";

            public const string NRWebWidgets_ReferenceText_Style = "Style Classes";            
            #endregion
            
            #region NRWebWidgets.ReferenceWebBlockInstance

            /// <summary>
            /// "Source Block", the NR form.
            /// </summary>
            public const string NRWebWidgets_ReferenceWebBlockInstance_SourceWebBlock = "Source Block";

            public const string NRWebWidgets_ReferenceWebBlockInstance_DesignMode = "Design Mode";

            public const string NRWebWidgets_ReferenceWebBlockInstance_PreviousSourceWebBlockValue = "PreviousSourceWebBlockValue";            
            #endregion
            
            #region NRWebWidgets.ReferenceIf

            /// <summary>
            /// NR reference If widgets carry "Condition" and "Design Mode".
            /// </summary>
            public const string NRWebWidgets_ReferenceIf_Condition = "Condition";

            public const string NRWebWidgets_ReferenceIf_DesignMode = "Design Mode";            
            #endregion
            
            #region TestCaseFolder

            /// <summary>
            /// From here to the last region, every member ends in _Folder and carries the one text
            /// "Folder". Most reopen region labels already used above. Folder names are unique
            /// members, so a duplicate name fails to compile even though the value is the same.
            /// </summary>
            public const string TestCaseFolder_Folder = "Folder";
            
            #endregion
            
            #region Variables.JSInputParameter

            public const string Variables_JSInputParameter_Folder = "Folder";
            
            #endregion
            
            #region Variables.JSOutputParameter

            public const string Variables_JSOutputParameter_Folder = "Folder";
            
            #endregion
            
            #region Variables.SiteProperty

            public const string Variables_SiteProperty_Folder = "Folder";
            
            #endregion
            
            #region Variables.SessionVariable

            public const string Variables_SessionVariable_Folder = "Folder";
            
            #endregion
            
            #region Variables.ClientVariable

            public const string Variables_ClientVariable_Folder = "Folder";
            
            #endregion
            
            #region CustomEntity

            public const string CustomEntity_Folder = "Folder";
            
            #endregion
            
            #region Entity

            public const string Entity_Folder = "Folder";
            
            #endregion
            
            #region SyntheticEntity

            /// <summary>
            /// SyntheticEntity appears only in this region.
            /// </summary>
            public const string SyntheticEntity_Folder = "Folder";
            
            #endregion
            
            #region MetaEntity

            public const string MetaEntity_Folder = "Folder";
            
            #endregion
            
            #region ReferenceEntity

            public const string ReferenceEntity_Folder = "Folder";
            
            #endregion
            
            #region AbstractStaticRecord

            public const string AbstractStaticRecord_Folder = "Folder";
            
            #endregion
            
            #region AbstractDatabaseView

            public const string AbstractDatabaseView_Folder = "Folder";
            
            #endregion
            
            #region AbstractStructure

            /// <summary>
            /// AbstractStructure appears only here; the other structure groups above carry no
            /// Folder member.
            /// </summary>
            public const string AbstractStructure_Folder = "Folder";
            
            #endregion
            
            #region Reference

            public const string Reference_Folder = "Folder";
            
            #endregion
            
            #region WebReference

            public const string WebReference_Folder = "Folder";
            
            #endregion
            
            #region WebService

            public const string WebService_Folder = "Folder";
            
            #endregion
            
            #region CustomClient

            public const string CustomClient_Folder = "Folder";
            
            #endregion
            
            #region CustomService

            public const string CustomService_Folder = "Folder";
            
            #endregion
            
            #region Timer

            public const string Timer_Folder = "Folder";
            
            #endregion
            
            #region AbstractRole

            public const string AbstractRole_Folder = "Folder";
            
            #endregion
            
            #region AbstractException

            /// <summary>
            /// AbstractException appears only in this region.
            /// </summary>
            public const string AbstractException_Folder = "Folder";
            
            #endregion
            
            #region AbstractImage

            public const string AbstractImage_Folder = "Folder";
            
            #endregion
            
            #region Locale

            public const string Locale_Folder = "Folder";
            
            #endregion
            
            #region AbstractResource

            public const string AbstractResource_Folder = "Folder";
            
            #endregion
            
            #region AbstractScript

            public const string AbstractScript_Folder = "Folder";
            
            #endregion
            
            #region Flows.AbstractScreenFlow

            public const string Flows_AbstractScreenFlow_Folder = "Folder";
            
            #endregion
            
            #region Flows.UserAction

            /// <summary>
            /// Flows.UserAction appears only here.
            /// </summary>
            public const string Flows_UserAction_Folder = "Folder";
            
            #endregion
            
            #region Flows.AbstractServiceAPIMethod

            public const string Flows_AbstractServiceAPIMethod_Folder = "Folder";
            
            #endregion
            
            #region Flows.Process

            public const string Flows_Process_Folder = "Folder";
            
            #endregion
            
            #region Flows.AbstractSystemServerAction

            public const string Flows_AbstractSystemServerAction_Folder = "Folder";
            
            #endregion
            
            #region NRFlows.ClientActionFlow

            public const string NRFlows_ClientActionFlow_Folder = "Folder";
            
            #endregion
            
            #region NRFlows.AbstractSystemClientAction

            public const string NRFlows_AbstractSystemClientAction_Folder = "Folder";
            
            #endregion
            
            #region ReferenceProcess

            public const string ReferenceProcess_Folder = "Folder";
            
            #endregion
            
            #region ReferenceWebFlow

            public const string ReferenceWebFlow_Folder = "Folder";
            
            #endregion
            
            #region ReferenceServiceAPIMethod

            public const string ReferenceServiceAPIMethod_Folder = "Folder";
            
            #endregion
            
            #region ReferenceAction

            public const string ReferenceAction_Folder = "Folder";
            
            #endregion
            
            #region ReferenceClientAction

            public const string ReferenceClientAction_Folder = "Folder";
            
            #endregion
            
            #region Flows.EntityDiagram

            public const string Flows_EntityDiagram_Folder = "Folder";
            
            #endregion
            
            #region ScriptFlows.UserScriptAction

            public const string ScriptFlows_UserScriptAction_Folder = "Folder";
            
            #endregion
            
            #region ScriptFlows.TutorialBlock

            public const string ScriptFlows_TutorialBlock_Folder = "Folder";
            
            #endregion
            
            #region ScriptFlows.Tutorial

            public const string ScriptFlows_Tutorial_Folder = "Folder";
            
            #endregion
            
            #region ScriptFlows.ContextualTutorial

            public const string ScriptFlows_ContextualTutorial_Folder = "Folder";
            
            #endregion
            
            #region BuiltinScriptAction

            public const string BuiltinScriptAction_Folder = "Folder";
            
            #endregion
            
            #region AbstractTheme

            public const string AbstractTheme_Folder = "Folder";
            
            #endregion
            
            #region TestFlows.TestCase

            public const string TestFlows_TestCase_Folder = "Folder";
            
            #endregion
            
            #region TestFlows.TestStub

            public const string TestFlows_TestStub_Folder = "Folder";
            
            #endregion
            
            #region NewRuntime.AbstractTheme

            public const string NewRuntime_AbstractTheme_Folder = "Folder";
            
            #endregion
            
            #region NewRuntime.ReferenceWebFlow

            /// <summary>
            /// Last of the Folder members, all of which compare equal to each other.
            /// </summary>
            public const string NewRuntime_ReferenceWebFlow_Folder = "Folder";
            
            #endregion
            
            /// <summary>
            /// The tail constants have no region and no type prefix. "Status" equals
            /// Links_Navigation_Status's text.
            /// </summary>
            public const string Status = "Status";

            /// <summary>
            /// "Last Run" is a prefix of "Last Run Duration", so only equality separates LastRun
            /// from LastRunDuration.
            /// </summary>
            public const string LastRun = "Last Run";

            public const string LastRunDuration = "Last Run Duration";

            /// <summary>
            /// "Created By", equal to every audit CreatedBy constant above.
            /// </summary>
            public const string CreatedBy = "Created By";

            /// <summary>
            /// "Last Modified" is a prefix of both "Last Modified By" and "Last Modified Date", but
            /// equals neither.
            /// </summary>
            public const string LastModified = "Last Modified";

            /// <summary>
            /// "Last Merge" is a prefix of "Last Merged By" and "Last Merged Date", but equals
            /// neither.
            /// </summary>
            public const string LastMerge = "Last Merge";

            /// <summary>
            /// "Infrastructure Activation Code" exists only here.
            /// </summary>
            public const string ActivationCode = "Infrastructure Activation Code";

            public const string Product = "Product";

            /// <summary>
            /// Member named IsOpenSource with text "Open Source".
            /// </summary>
            public const string IsOpenSource = "Open Source";

            /// <summary>
            /// "Executed SQL" is the only text in the class containing "SQL".
            /// </summary>
            public const string ExecutedSQL = "Executed SQL";

            public const string IsAutoGenerated = "Is AutoGenerated";

            /// <summary>
            /// "Runs on" ends with a lower-case "on"; ordinal comparison treats "Runs On" as
            /// different text.
            /// </summary>
            public const string RunsOn = "Runs on";
        }
    }
}
