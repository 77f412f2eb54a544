// ServiceStudio.Properties.Strings: texts the presenters show, read from Strings.resx beside this file (embedded as "ServiceStudio.Properties.Strings"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Properties
{
    /// <summary>
    /// Every string member is a computed property that calls Get on each read, so values follow
    /// changes to Culture and nothing is stored here besides the manager.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Stays null until ResourceManager is first read; after that the same instance serves
        /// every lookup.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// The base name comes from the type's full name, so renaming Strings or moving it to
        /// another namespace changes which embedded resource is searched, and GetString would then
        /// throw because no resource set matches.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(Strings).FullName, typeof(Strings).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// With Culture null the lookup uses the current UI culture and falls back through parent
        /// cultures to the neutral resources; a name found in none of them yields null rather than
        /// an exception.
        /// </summary>
        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// The key is the property's own name taken with nameof, so renaming a property renames the
        /// key it asks for, and the resx entry must match that name character for character.
        /// </summary>
        public static string ActiveWidgetsActionPublishToLifeTime => Get(nameof(ActiveWidgetsActionPublishToLifeTime));
        public static string AddNewStructureCommand => Get(nameof(AddNewStructureCommand));
        public static string ApplyPatch => Get(nameof(ApplyPatch));
        public static string Ascending => Get(nameof(Ascending));
        public static string Code_TooltipAdded => Get(nameof(Code_TooltipAdded));
        public static string Code_TooltipConflict => Get(nameof(Code_TooltipConflict));
        public static string Code_TooltipModified => Get(nameof(Code_TooltipModified));
        public static string Code_TooltipRemoved => Get(nameof(Code_TooltipRemoved));
        public static string Command_ContextMerge => Get(nameof(Command_ContextMerge));
        public static string CompareCommandLineHelp => Get(nameof(CompareCommandLineHelp));
        public static string CompareToModelHelp => Get(nameof(CompareToModelHelp));
        public static string ComparisonOnEmptySource => Get(nameof(ComparisonOnEmptySource));
        public static string DataSetFilterBy => Get(nameof(DataSetFilterBy));
        public static string DataSetMainSource => Get(nameof(DataSetMainSource));
        public static string DataSetOrder => Get(nameof(DataSetOrder));
        public static string DataSetSource_AggregatedAttribute => Get(nameof(DataSetSource_AggregatedAttribute));
        public static string DeleteCommand => Get(nameof(DeleteCommand));
        public static string Descending => Get(nameof(Descending));
        public static string Generic_Retry => Get(nameof(Generic_Retry));
        public static string ImplicitParameter => Get(nameof(ImplicitParameter));
        public static string Join => Get(nameof(Join));
        public static string MergeBranchCommandLineHelp => Get(nameof(MergeBranchCommandLineHelp));
        public static string MergeCommandLineHelp => Get(nameof(MergeCommandLineHelp));
        public static string MergeGeneratingFiles => Get(nameof(MergeGeneratingFiles));
        public static string MergeScreenCodeConflictsCaption => Get(nameof(MergeScreenCodeConflictsCaption));
        /// <summary>
        /// The singular, plural and plural-postfix texts are separate entries, and nothing here
        /// picks between them by count.
        /// </summary>
        public static string MergeScreenConflictSemanticPlural => Get(nameof(MergeScreenConflictSemanticPlural));
        public static string MergeScreenConflictSemanticPluralPostFix => Get(nameof(MergeScreenConflictSemanticPluralPostFix));
        public static string MergeScreenConflictSemanticSingular => Get(nameof(MergeScreenConflictSemanticSingular));
        public static string MergeScreenConflictsCaption => Get(nameof(MergeScreenConflictsCaption));
        public static string MergeScreenConflictsCaptionS => Get(nameof(MergeScreenConflictsCaptionS));
        public static string MergeScreenForeignVersionFilterCondition => Get(nameof(MergeScreenForeignVersionFilterCondition));
        public static string MergeScreenLocalVersionFilterCondition => Get(nameof(MergeScreenLocalVersionFilterCondition));
        public static string MergedVersionFilterCondition => Get(nameof(MergedVersionFilterCondition));
        public static string NewAggregatorDiffWindow => Get(nameof(NewAggregatorDiffWindow));
        public static string NewAggregatorTouchingWindow => Get(nameof(NewAggregatorTouchingWindow));
        /// <summary>
        /// These three keys are spelled exactly as the property names, so the resx entries must
        /// carry the same spelling for the lookup to find them.
        /// </summary>
        public static string OpenServiceCenterCommnds_ActiveApplicationInfo => Get(nameof(OpenServiceCenterCommnds_ActiveApplicationInfo));
        public static string OpenServiceCenterCommnds_DefaultString => Get(nameof(OpenServiceCenterCommnds_DefaultString));
        public static string OpenServiceCenterCommnds_EmptyString => Get(nameof(OpenServiceCenterCommnds_EmptyString));
        public static string PWA_Error_Title => Get(nameof(PWA_Error_Title));
        public static string PWA_NoPublishedError_Message => Get(nameof(PWA_NoPublishedError_Message));
        public static string PWA_NoPublishedError_Title => Get(nameof(PWA_NoPublishedError_Title));
        public static string ReadingSourceCode => Get(nameof(ReadingSourceCode));
        public static string RecordEditorTitle => Get(nameof(RecordEditorTitle));
        public static string SearchPateLeft_SearchModulesEnvironments => Get(nameof(SearchPateLeft_SearchModulesEnvironments));
        public static string StructuralCompareCommandLineHelp => Get(nameof(StructuralCompareCommandLineHelp));
        public static string StructuralMergeCommandLineHelp => Get(nameof(StructuralMergeCommandLineHelp));
        /// <summary>
        /// Icons has no manager of its own: its members call the outer Get, so they read from the
        /// same Strings resources and the same Culture.
        /// </summary>
        public static class Icons
        {
            /// <summary>
            /// nameof gives just "VariableComparison" without the Icons prefix, so this reads a
            /// top-level key of that name; an outer property with the same name would return the
            /// same text.
            /// </summary>
            public static string VariableComparison => Get(nameof(VariableComparison));
        }
    }
}
