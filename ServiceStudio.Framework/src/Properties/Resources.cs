// ServiceStudio.Properties.Resources: the strings of the assembly, read from Resources.resx beside this file (embedded
// as "ServiceStudio.Properties.Resources"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Properties
{
    public static partial class Resources
    {
        /// <summary>
        /// Holds the one ResourceManager that every string lookup in this class goes through; it
        /// stays null until the ResourceManager property is first read, and is reused after that.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// The base name is the class's full name, which must equal the embedded resource's name,
        /// and the lookup searches only this class's own assembly, where Resources.resx is compiled
        /// in; if no matching resource set is found, GetString throws
        /// MissingManifestResourceException instead of returning text.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(Resources).FullName, typeof(Resources).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Every property below goes through this method, and nothing is cached here, so a change
        /// to Culture takes effect on the next read; a name with no entry in the resource set gives
        /// null rather than an exception.
        /// </summary>
        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// Each property passes nameof of itself, so the key looked up is the property's own name;
        /// renaming a property therefore changes its key, and the resx needs an entry with the new
        /// name or the property returns null.
        /// </summary>
        public static string TestInvalidName => Get(nameof(TestInvalidName));
        public static string TestMoreThanMaxCharacters => Get(nameof(TestMoreThanMaxCharacters));
        public static string TestMustNotBeEmpty => Get(nameof(TestMustNotBeEmpty));
        public static string TestMustNotBeNegative => Get(nameof(TestMustNotBeNegative));
        /// <summary>
        /// The PropertyDescr_, Collection_ and DescCollection_ strings follow the same pattern:
        /// each key is the exact property name, underscores included.
        /// </summary>
        public static string PropertyDescr_WebWidgetInputPasswordPasswordType => Get(nameof(PropertyDescr_WebWidgetInputPasswordPasswordType));
        public static string PropertyDescr_WebWidgetLinkTitle => Get(nameof(PropertyDescr_WebWidgetLinkTitle));
        public static string PropertyInvalidParent_EditRecordWidget => Get(nameof(PropertyInvalidParent_EditRecordWidget));
        public static string Collection_WebWidgetLinkChildWidgets => Get(nameof(Collection_WebWidgetLinkChildWidgets));
        public static string DescCollection_WebWidgetLinkOnClick => Get(nameof(DescCollection_WebWidgetLinkOnClick));
        public static string ChildWidgetFromSystemUnitError => Get(nameof(ChildWidgetFromSystemUnitError));
        public static string TitleExprWhenClause => Get(nameof(TitleExprWhenClause));
        public static string DBTypeProperty_Name => Get(nameof(DBTypeProperty_Name));
        public static string PreviousTypeProperty_Name => Get(nameof(PreviousTypeProperty_Name));
        public static string InputProperty_Name => Get(nameof(InputProperty_Name));
        public static string DescriptionProperty_Name => Get(nameof(DescriptionProperty_Name));
        /// <summary>
        /// The key keeps the spelling "Propery" exactly as it stands; changing the spelling here
        /// without changing the matching resx entry would make the property return null.
        /// </summary>
        public static string WidgetFolderNameProperyHint => Get(nameof(WidgetFolderNameProperyHint));
        public static string TutorialPointerTextPositionPropertyHint => Get(nameof(TutorialPointerTextPositionPropertyHint));
        public static string TutorialPointerTargetXPropertyHint => Get(nameof(TutorialPointerTargetXPropertyHint));
        public static string TutorialPointerTargetYPropertyHint => Get(nameof(TutorialPointerTargetYPropertyHint));
        public static string TutorialPointerLocationPropertyHint => Get(nameof(TutorialPointerLocationPropertyHint));
        public static string TutorialPointerShowAtPropertyHint => Get(nameof(TutorialPointerShowAtPropertyHint));
        public static string TutorialPointerHideAtPropertyHint => Get(nameof(TutorialPointerHideAtPropertyHint));
        public static string PointerCustomObjectKindNameProperyHint => Get(nameof(PointerCustomObjectKindNameProperyHint));
        public static string PointerPropertyValueProperyHint => Get(nameof(PointerPropertyValueProperyHint));
        public static string Pointer_Target_MetadataDescription => Get(nameof(Pointer_Target_MetadataDescription));
        /// <summary>
        /// These PointerLocation_ strings are plain lookups with one key each; adding a location
        /// means adding both a property and a resx entry with the same name.
        /// </summary>
        public static string PointerLocation_Bottom => Get(nameof(PointerLocation_Bottom));
        public static string PointerLocation_BottomLeft => Get(nameof(PointerLocation_BottomLeft));
        public static string PointerLocation_BottomRight => Get(nameof(PointerLocation_BottomRight));
        public static string PointerLocation_Center => Get(nameof(PointerLocation_Center));
        public static string PointerLocation_Left => Get(nameof(PointerLocation_Left));
        public static string PointerLocation_Right => Get(nameof(PointerLocation_Right));
        public static string PointerLocation_Top => Get(nameof(PointerLocation_Top));
        public static string PointerLocation_TopLeft => Get(nameof(PointerLocation_TopLeft));
        public static string PointerLocation_TopRight => Get(nameof(PointerLocation_TopRight));
        public static string PointerLocation_LocationCenterBottom => Get(nameof(PointerLocation_LocationCenterBottom));
        public static string PointerLocation_LocationCenterLeft => Get(nameof(PointerLocation_LocationCenterLeft));
        public static string PointerLocation_LocationCenterRight => Get(nameof(PointerLocation_LocationCenterRight));
        public static string PointerLocation_LocationCenterTop => Get(nameof(PointerLocation_LocationCenterTop));
        public static string PointerLocation_SpecifyLocation => Get(nameof(PointerLocation_SpecifyLocation));
        /// <summary>
        /// The ValueDescription entries are separate keys from the short location names above them,
        /// so each one needs its own resource entry.
        /// </summary>
        public static string PointerLocation_BottomLeftValueDescription => Get(nameof(PointerLocation_BottomLeftValueDescription));
        public static string PointerLocation_BottomRightValueDescription => Get(nameof(PointerLocation_BottomRightValueDescription));
        public static string PointerLocation_TopLeftValueDescription => Get(nameof(PointerLocation_TopLeftValueDescription));
        public static string PointerLocation_TopRightValueDescription => Get(nameof(PointerLocation_TopRightValueDescription));
        /// <summary>
        /// Like every other member here, these read the string anew on each access and follow the
        /// current Culture.
        /// </summary>
        public static string ElementProperty_IsAsyncDescription => Get(nameof(ElementProperty_IsAsyncDescription));
        public static string ElementProperty_IsAsyncOverrideDescription => Get(nameof(ElementProperty_IsAsyncOverrideDescription));
    }
}
