/*
 * Holds the stored settings of a tutorial model object and, once per type, builds the metadata
 * that lets generic model code read and write them. Each setting has a private field, a pair of
 * static delegates that read and write that field directly, a PropertyMetadata object naming it,
 * and a typed property descriptor. The descriptor combines a display description, a default-value
 * callback, the metadata and accessor lambdas that go through the public properties. The AppliesTo
 * link gets delegates and a CollectionMetadata instead of a descriptor. All of this is assigned
 * once in the static constructor and cannot be reassigned afterwards.
 */
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Plugins;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public sealed partial class Tutorial : AbstractTutorial, IObjectWithModelFolder
        {
			#region Class Fields

			/// <summary>
			/// Starts as Generic, so a new tutorial has a defined type before anything sets it.
			/// Descriptor code reads it through the TutorialType property, not this field.
			/// </summary>
			private BridaNia.Model.Implementation.Enumerations.TutorialType _tutorialType = BridaNia.Model.Implementation.Enumerations.TutorialType.Generic;

			/// <summary>
			/// False by default. This matches the constant false that
			/// OpenInBrowserPropertyDescriptor reports as its default, so a fresh object already
			/// holds its default.
			/// </summary>
			private bool _openInBrowser = false;

			/// <summary>
			/// Starts at Column_A. The descriptor's default comes from TutorialColumnDefaultValue,
			/// not from this initializer, so changing one does not change the other.
			/// </summary>
			private BridaNia.Model.Implementation.Enumerations.TutorialColumn _tutorialColumn = BridaNia.Model.Implementation.Enumerations.TutorialColumn.Column_A;

			/// <summary>
			/// Null means no category has been set. The Category descriptor's default callback also
			/// returns null, so a fresh object matches its default.
			/// </summary>
			private string _category = null;

			/// <summary>
			/// Free text with a null default. Its descriptor is the only one in this file typed
			/// MultilineText rather than Text.
			/// </summary>
			private string _keywords = null;

			/// <summary>
			/// False by default, which matches the constant false in
			/// IsReadOnlyTutorialPropertyDescriptor. Changing one without the other would make new
			/// objects differ from their reported default.
			/// </summary>
			private bool _isReadOnlyTutorial = false;

			/// <summary>
			/// Null until set. It is exposed through the PDFResourceName property and its
			/// descriptor, whose default is also null.
			/// </summary>
			private string _pdfResourceName = null;

			/// <summary>
			/// Null until set, matching the null default its descriptor reports.
			/// </summary>
			private string _forumTopic = null;

			/// <summary>
			/// Nullable so that "not set" (null) is kept apart from any real integer, including 0.
			/// The NullableIntegerPropertyDescriptor passes int? through unchanged.
			/// </summary>
			private System.Nullable<int> _componentId = null;

			/// <summary>
			/// Same nullable pattern as _componentId: null means unset, and the descriptor's
			/// default is null too.
			/// </summary>
			private System.Nullable<int> _helpTopicId = null;

			/// <summary>
			/// Starts as FullTextAndVideo. The descriptor's default comes from
			/// BaselineTypeDefaultValue, so this initializer and that value must be kept in step by
			/// hand.
			/// </summary>
			private BridaNia.Model.Implementation.Enumerations.BaselineType _baselineType = BridaNia.Model.Implementation.Enumerations.BaselineType.FullTextAndVideo;

			/// <summary>
			/// First of the five baseline strings. Each defaults to null, and each descriptor
			/// places it in the "Baseline" slot together with BaselineType.
			/// </summary>
			private string _baselineResourceName = null;

			/// <summary>
			/// Baseline string, null until set, read and written through BaselineESpaceName.
			/// </summary>
			private string _baselineESpaceName = null;

			/// <summary>
			/// Baseline string, null until set, read and written through
			/// BaselineESpaceInitialObject.
			/// </summary>
			private string _baselineESpaceInitialObject = null;

			/// <summary>
			/// Baseline string, null until set, read and written through BaselineSolutionName.
			/// </summary>
			private string _baselineSolutionName = null;

			/// <summary>
			/// Baseline string, null until set, read and written through
			/// BaselineSolutionResourceName.
			/// </summary>
			private string _baselineSolutionResourceName = null;

			/// <summary>
			/// Reference to the containing model folder, null until assigned. Unlike the scalar
			/// fields, it is exposed through a ModelObjectPropertyDescriptor.
			/// </summary>
			private AbstractModelFolder _folder = null;

			/// <summary>
			/// Link object held for the tutorial. It has getter and setter delegates and a
			/// CollectionMetadata but no property descriptor.
			/// </summary>
			private AppliesTo _appliesTo = null;

			#endregion

            /// <summary>
            /// Static field accessors: one compiled delegate per field, assigned once in the static
            /// constructor. Callers that hold a Tutorial can read a field without reflection and
            /// without going through the public property.
            /// </summary>
            private static readonly Func<Tutorial, BridaNia.Model.Implementation.Enumerations.TutorialType> _tutorialTypeGetter;
            private static readonly Func<Tutorial, bool> _openInBrowserGetter;
            private static readonly Func<Tutorial, BridaNia.Model.Implementation.Enumerations.TutorialColumn> _tutorialColumnGetter;
            private static readonly Func<Tutorial, string> _categoryGetter;
            private static readonly Func<Tutorial, string> _keywordsGetter;
            private static readonly Func<Tutorial, bool> _isReadOnlyTutorialGetter;
            private static readonly Func<Tutorial, string> _pdfResourceNameGetter;
            private static readonly Func<Tutorial, string> _forumTopicGetter;
            private static readonly Func<Tutorial, int?> _componentIdGetter;
            private static readonly Func<Tutorial, int?> _helpTopicIdGetter;
            private static readonly Func<Tutorial, BridaNia.Model.Implementation.Enumerations.BaselineType> _baselineTypeGetter;
            private static readonly Func<Tutorial, string> _baselineResourceNameGetter;
            private static readonly Func<Tutorial, string> _baselineESpaceNameGetter;
            private static readonly Func<Tutorial, string> _baselineESpaceInitialObjectGetter;
            private static readonly Func<Tutorial, string> _baselineSolutionNameGetter;
            private static readonly Func<Tutorial, string> _baselineSolutionResourceNameGetter;
            private static readonly Func<Tutorial, AbstractModelFolder> _folderGetter;
            private static readonly Func<Tutorial, AppliesTo> _appliesToGetter;
            /// <summary>
            /// Setter counterparts to the getters above. Each writes the field directly, so
            /// whatever the matching public property setter does is skipped when these are used.
            /// </summary>
            private static readonly Action<Tutorial, BridaNia.Model.Implementation.Enumerations.TutorialType> _tutorialTypeSetter;
            private static readonly Action<Tutorial, bool> _openInBrowserSetter;
            private static readonly Action<Tutorial, BridaNia.Model.Implementation.Enumerations.TutorialColumn> _tutorialColumnSetter;
            private static readonly Action<Tutorial, string> _categorySetter;
            private static readonly Action<Tutorial, string> _keywordsSetter;
            private static readonly Action<Tutorial, bool> _isReadOnlyTutorialSetter;
            private static readonly Action<Tutorial, string> _pdfResourceNameSetter;
            private static readonly Action<Tutorial, string> _forumTopicSetter;
            private static readonly Action<Tutorial, int?> _componentIdSetter;
            private static readonly Action<Tutorial, int?> _helpTopicIdSetter;
            private static readonly Action<Tutorial, BridaNia.Model.Implementation.Enumerations.BaselineType> _baselineTypeSetter;
            private static readonly Action<Tutorial, string> _baselineResourceNameSetter;
            private static readonly Action<Tutorial, string> _baselineESpaceNameSetter;
            private static readonly Action<Tutorial, string> _baselineESpaceInitialObjectSetter;
            private static readonly Action<Tutorial, string> _baselineSolutionNameSetter;
            private static readonly Action<Tutorial, string> _baselineSolutionResourceNameSetter;
            private static readonly Action<Tutorial, AbstractModelFolder> _folderSetter;
            private static readonly Action<Tutorial, AppliesTo> _appliesToSetter;
            /// <summary>
            /// Describes how AppliesTo objects are gathered into the Tutorials collection. It is
            /// built with the other metadata in the static constructor.
            /// </summary>
            public static readonly CollectionMetadata AppliesToCollectionMetadata;
            /// <summary>
            /// Public descriptors, one per stored scalar or folder setting, all built in the static
            /// constructor. Each one's accessor lambdas call the instance property, so reads and
            /// writes through a descriptor follow the property's own logic, not the raw field.
            /// </summary>
            public static readonly EnumPropertyDescriptor<Tutorial, BridaNia.Model.Implementation.Enumerations.TutorialType> TutorialTypePropertyDescriptor;
            public static readonly BooleanPropertyDescriptor<Tutorial> OpenInBrowserPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<Tutorial, BridaNia.Model.Implementation.Enumerations.TutorialColumn> TutorialColumnPropertyDescriptor;
            public static readonly StringPropertyDescriptor<Tutorial> CategoryPropertyDescriptor;
            public static readonly StringPropertyDescriptor<Tutorial> KeywordsPropertyDescriptor;
            public static readonly BooleanPropertyDescriptor<Tutorial> IsReadOnlyTutorialPropertyDescriptor;
            public static readonly StringPropertyDescriptor<Tutorial> PDFResourceNamePropertyDescriptor;
            public static readonly StringPropertyDescriptor<Tutorial> ForumTopicPropertyDescriptor;
            public static readonly NullableIntegerPropertyDescriptor<Tutorial> ComponentIdPropertyDescriptor;
            public static readonly NullableIntegerPropertyDescriptor<Tutorial> HelpTopicIdPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<Tutorial, BridaNia.Model.Implementation.Enumerations.BaselineType> BaselineTypePropertyDescriptor;
            public static readonly StringPropertyDescriptor<Tutorial> BaselineResourceNamePropertyDescriptor;
            public static readonly StringPropertyDescriptor<Tutorial> BaselineESpaceNamePropertyDescriptor;
            public static readonly StringPropertyDescriptor<Tutorial> BaselineESpaceInitialObjectPropertyDescriptor;
            public static readonly StringPropertyDescriptor<Tutorial> BaselineSolutionNamePropertyDescriptor;
            public static readonly StringPropertyDescriptor<Tutorial> BaselineSolutionResourceNamePropertyDescriptor;
            public static readonly ModelObjectPropertyDescriptor<Tutorial, AbstractModelFolder> FolderPropertyDescriptor;
            /// <summary>
            /// Runs once before first use of the type, so every delegate, metadata object and
            /// descriptor exists before any instance code or outside caller can read them. The
            /// descriptor lambdas read the metadata fields only when they are invoked, so the
            /// metadata and descriptor regions do not depend on each other's order.
            /// </summary>
            static Tutorial()
            {
                #region Property Tutorial Type

                // The getter and setter pairs below all follow this shape: a lambda that takes the
                // instance and returns or assigns exactly one private field, with no checks and no
                // notifications.
                _tutorialTypeGetter = (Tutorial obj) => obj._tutorialType;

                _tutorialTypeSetter = (Tutorial obj, BridaNia.Model.Implementation.Enumerations.TutorialType val) => obj._tutorialType = val;

                #endregion

                #region Property OpenInBrowser

                _openInBrowserGetter = (Tutorial obj) => obj._openInBrowser;

                _openInBrowserSetter = (Tutorial obj, bool val) => obj._openInBrowser = val;

                #endregion

                #region Property TutorialColumn

                _tutorialColumnGetter = (Tutorial obj) => obj._tutorialColumn;

                _tutorialColumnSetter = (Tutorial obj, BridaNia.Model.Implementation.Enumerations.TutorialColumn val) => obj._tutorialColumn = val;

                #endregion

                #region Property Category

                _categoryGetter = (Tutorial obj) => obj._category;

                _categorySetter = (Tutorial obj, string val) => obj._category = val;

                #endregion

                #region Property Keywords

                _keywordsGetter = (Tutorial obj) => obj._keywords;

                _keywordsSetter = (Tutorial obj, string val) => obj._keywords = val;

                #endregion

                #region Property IsReadOnlyTutorial

                _isReadOnlyTutorialGetter = (Tutorial obj) => obj._isReadOnlyTutorial;

                _isReadOnlyTutorialSetter = (Tutorial obj, bool val) => obj._isReadOnlyTutorial = val;

                #endregion

                #region Property PDFResourceName

                _pdfResourceNameGetter = (Tutorial obj) => obj._pdfResourceName;

                _pdfResourceNameSetter = (Tutorial obj, string val) => obj._pdfResourceName = val;

                #endregion

                #region Property ForumTopic

                _forumTopicGetter = (Tutorial obj) => obj._forumTopic;

                _forumTopicSetter = (Tutorial obj, string val) => obj._forumTopic = val;

                #endregion

                #region Property ComponentId

                _componentIdGetter = (Tutorial obj) => obj._componentId;

                _componentIdSetter = (Tutorial obj, int? val) => obj._componentId = val;

                #endregion

                #region Property HelpTopicId

                _helpTopicIdGetter = (Tutorial obj) => obj._helpTopicId;

                _helpTopicIdSetter = (Tutorial obj, int? val) => obj._helpTopicId = val;

                #endregion

                #region Property BaselineType

                _baselineTypeGetter = (Tutorial obj) => obj._baselineType;

                _baselineTypeSetter = (Tutorial obj, BridaNia.Model.Implementation.Enumerations.BaselineType val) => obj._baselineType = val;

                #endregion

                #region Property BaselineResourceName

                _baselineResourceNameGetter = (Tutorial obj) => obj._baselineResourceName;

                _baselineResourceNameSetter = (Tutorial obj, string val) => obj._baselineResourceName = val;

                #endregion

                #region Property BaselineESpaceName

                _baselineESpaceNameGetter = (Tutorial obj) => obj._baselineESpaceName;

                _baselineESpaceNameSetter = (Tutorial obj, string val) => obj._baselineESpaceName = val;

                #endregion

                #region Property BaselineESpaceInitialObject

                _baselineESpaceInitialObjectGetter = (Tutorial obj) => obj._baselineESpaceInitialObject;

                _baselineESpaceInitialObjectSetter = (Tutorial obj, string val) => obj._baselineESpaceInitialObject = val;

                #endregion

                #region Property BaselineSolutionName

                _baselineSolutionNameGetter = (Tutorial obj) => obj._baselineSolutionName;

                _baselineSolutionNameSetter = (Tutorial obj, string val) => obj._baselineSolutionName = val;

                #endregion

                #region Property BaselineSolutionResourceName

                _baselineSolutionResourceNameGetter = (Tutorial obj) => obj._baselineSolutionResourceName;

                _baselineSolutionResourceNameSetter = (Tutorial obj, string val) => obj._baselineSolutionResourceName = val;

                #endregion

                #region Property Folder

                // Parameter types are inferred from the declared Func and Action fields, so this
                // pair is equivalent to the explicitly typed lambdas above.
                _folderGetter = obj => obj._folder;

                _folderSetter = (obj, val) => obj._folder = val;

                #endregion
                #region Property Metadata

                // Every PropertyMetadata here takes a property name, a second name, and a fixed
                // row of flags ending in null. For the scalar properties only the name changes,
                // apart from OpenInBrowser and Folder below.
                TutorialTypePropertyMetadata = new PropertyMetadata("TutorialType", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                // Differs from its neighbours only in the second argument, which repeats the
                // property name instead of being null.
                OpenInBrowserPropertyMetadata = new PropertyMetadata("OpenInBrowser", "OpenInBrowser", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                TutorialColumnPropertyMetadata = new PropertyMetadata("TutorialColumn", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                CategoryPropertyMetadata = new PropertyMetadata("Category", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                KeywordsPropertyMetadata = new PropertyMetadata("Keywords", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                IsReadOnlyTutorialPropertyMetadata = new PropertyMetadata("IsReadOnlyTutorial", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                PDFResourceNamePropertyMetadata = new PropertyMetadata("PDFResourceName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                ForumTopicPropertyMetadata = new PropertyMetadata("ForumTopic", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                ComponentIdPropertyMetadata = new PropertyMetadata("ComponentId", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                HelpTopicIdPropertyMetadata = new PropertyMetadata("HelpTopicId", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                BaselineTypePropertyMetadata = new PropertyMetadata("BaselineType", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                BaselineResourceNamePropertyMetadata = new PropertyMetadata("BaselineResourceName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                BaselineESpaceNamePropertyMetadata = new PropertyMetadata("BaselineESpaceName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                BaselineESpaceInitialObjectPropertyMetadata = new PropertyMetadata("BaselineESpaceInitialObject", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                BaselineSolutionNamePropertyMetadata = new PropertyMetadata("BaselineSolutionName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                BaselineSolutionResourceNamePropertyMetadata = new PropertyMetadata("BaselineSolutionResourceName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                // Folder's metadata differs from the scalar entries: the second argument repeats
                // the name, and both the third argument and the last boolean are true, while the
                // scalar entries have false there.
                FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                #endregion

                #region Property AppliesTo

                // Assigned after the metadata region. This is harmless because nothing in the
                // static constructor reads these delegates, and all of it finishes before the type
                // is usable.
                _appliesToGetter = (Tutorial obj) => obj._appliesTo;

                _appliesToSetter = (Tutorial obj, AppliesTo val) => obj._appliesTo = val;

                #endregion

                #region Property CollectionMetadata AppliesTo

                // Ties AppliesTo to CollectionIndex.Tutorials under the name "Tutorials", with
                // typeof(AppliesTo.Kind) passed as the kind type. The other flags are positional
                // and are passed as literals.
                AppliesToCollectionMetadata = new CollectionMetadata(CollectionIndex.Tutorials, null, false, false, true, true, true, true, false, null, "Tutorials", false, typeof(AppliesTo.Kind), false, false, false, false, false, false, false, false, false, false);

                #endregion

                #region Properties Descriptors

                #region Property TutorialType

                // Typed Enumerated. The default comes from an instance member,
                // TutorialTypeDefaultValue, read through a cast of the untyped obj passed to the
                // callback. The metadata lambda ignores its argument and returns the shared static
                // metadata.
                TutorialTypePropertyDescriptor = new EnumPropertyDescriptor<Tutorial, BridaNia.Model.Implementation.Enumerations.TutorialType>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumerated, "TutorialType", "Tutorial Type ", null, null, false, false, false, true, true, false, false,

                    (obj) => ((Tutorial)obj).TutorialTypeDefaultValue, null),

                    (Tutorial o) => TutorialTypePropertyMetadata,

                    (Tutorial obj) => obj.TutorialType,

                    (Tutorial obj, BridaNia.Model.Implementation.Enumerations.TutorialType val) => obj.TutorialType = val);

                #endregion

                #region Property OpenInBrowser

                // Boolean descriptor whose default is the constant false. Get and set go through
                // the OpenInBrowser property, and the display name is "Open in Browser".
                OpenInBrowserPropertyDescriptor = new BooleanPropertyDescriptor<Tutorial>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "OpenInBrowser", "Open in Browser", null, null, false, false, false, true, true, false, false,

                    (obj) => false, null),

                    (Tutorial o) => OpenInBrowserPropertyMetadata,

                    (Tutorial obj) => obj.OpenInBrowser,

                    (Tutorial obj, bool val) => obj.OpenInBrowser = val);

                #endregion

                #region Property TutorialColumn

                // Same enum pattern as TutorialType. The default comes from
                // TutorialColumnDefaultValue on the instance, and the display name "Column in How
                // To's List" is the one shown for this property.
                TutorialColumnPropertyDescriptor = new EnumPropertyDescriptor<Tutorial, BridaNia.Model.Implementation.Enumerations.TutorialColumn>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumerated, "TutorialColumn", "Column in How To's List", null, null, false, false, false, true, true, false, false,

                    (obj) => ((Tutorial)obj).TutorialColumnDefaultValue, null),

                    (Tutorial o) => TutorialColumnPropertyMetadata,

                    (Tutorial obj) => obj.TutorialColumn,

                    (Tutorial obj, BridaNia.Model.Implementation.Enumerations.TutorialColumn val) => obj.TutorialColumn = val);

                #endregion

                #region Property Category

                // String descriptors take one more trailing boolean after the setter, passed as
                // false here and in every other StringPropertyDescriptor in this file. The default
                // callback returns null, matching _category.
                CategoryPropertyDescriptor = new StringPropertyDescriptor<Tutorial>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Category", "Category", null, null, false, false, false, true, true, false, false,

                    (obj) => null, null),

                    (Tutorial o) => CategoryPropertyMetadata,

                    (Tutorial obj) => obj.Category,

                    (Tutorial obj, string val) => obj.Category = val, false);

                #endregion

                #region Property Keywords

                // Uses PropertyType.MultilineText. Its eleventh boolean in PropertyDescriptorInfo
                // is true, while the other scalar descriptors pass false there; the other
                // arguments follow the Category pattern.
                KeywordsPropertyDescriptor = new StringPropertyDescriptor<Tutorial>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.MultilineText, "Keywords", "Keywords", null, null, false, false, false, true, true, true, false,

                    (obj) => null, null),

                    (Tutorial o) => KeywordsPropertyMetadata,

                    (Tutorial obj) => obj.Keywords,

                    (Tutorial obj, string val) => obj.Keywords = val, false);

                #endregion

                #region Property IsReadOnlyTutorial

                // Boolean descriptor with constant default false, displayed as "Is ReadOnly". It
                // reads and writes through IsReadOnlyTutorial.
                IsReadOnlyTutorialPropertyDescriptor = new BooleanPropertyDescriptor<Tutorial>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IsReadOnlyTutorial", "Is ReadOnly", null, null, false, false, false, true, true, false, false,

                    (obj) => false, null),

                    (Tutorial o) => IsReadOnlyTutorialPropertyMetadata,

                    (Tutorial obj) => obj.IsReadOnlyTutorial,

                    (Tutorial obj, bool val) => obj.IsReadOnlyTutorial = val);

                #endregion

                #region Property PDFResourceName

                // Plain Text descriptor. Its internal name and display name are both
                // "PDFResourceName", and its default is null.
                PDFResourceNamePropertyDescriptor = new StringPropertyDescriptor<Tutorial>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "PDFResourceName", "PDFResourceName", null, null, false, false, false, true, true, false, false,

                    (obj) => null, null),

                    (Tutorial o) => PDFResourceNamePropertyMetadata,

                    (Tutorial obj) => obj.PDFResourceName,

                    (Tutorial obj, string val) => obj.PDFResourceName = val, false);

                #endregion

                #region Property ForumTopic

                // Text descriptor with a null default. It reads and writes through the ForumTopic
                // property.
                ForumTopicPropertyDescriptor = new StringPropertyDescriptor<Tutorial>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "ForumTopic", "Forum Topic ", null, null, false, false, false, true, true, false, false,

                    (obj) => null, null),

                    (Tutorial o) => ForumTopicPropertyMetadata,

                    (Tutorial obj) => obj.ForumTopic,

                    (Tutorial obj, string val) => obj.ForumTopic = val, false);

                #endregion

                #region Property ComponentId

                // Declared as PropertyType.Integer but built as a
                // NullableIntegerPropertyDescriptor, so null can be read and written. The default
                // null matches _componentId.
                ComponentIdPropertyDescriptor = new NullableIntegerPropertyDescriptor<Tutorial>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Integer, "ComponentId", "Component Id", null, null, false, false, false, true, true, false, false,

                    (obj) => null, null),

                    (Tutorial o) => ComponentIdPropertyMetadata,

                    (Tutorial obj) => obj.ComponentId,

                    (Tutorial obj, int? val) => obj.ComponentId = val);

                #endregion

                #region Property HelpTopicId

                // Same nullable integer shape as ComponentId, displayed as "Help Id". Its default
                // is null.
                HelpTopicIdPropertyDescriptor = new NullableIntegerPropertyDescriptor<Tutorial>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Integer, "HelpTopicId", "Help Id", null, null, false, false, false, true, true, false, false,

                    (obj) => null, null),

                    (Tutorial o) => HelpTopicIdPropertyMetadata,

                    (Tutorial obj) => obj.HelpTopicId,

                    (Tutorial obj, int? val) => obj.HelpTopicId = val);

                #endregion

                #region Property BaselineType

                // First descriptor with "Baseline" in the fifth argument, which is null for every
                // non-baseline descriptor. Its default comes from BaselineTypeDefaultValue on the
                // instance.
                BaselineTypePropertyDescriptor = new EnumPropertyDescriptor<Tutorial, BridaNia.Model.Implementation.Enumerations.BaselineType>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumerated, "BaselineType", "Type", null, "Baseline", false, false, false, true, true, false, false,

                    (obj) => ((Tutorial)obj).BaselineTypeDefaultValue, null),

                    (Tutorial o) => BaselineTypePropertyMetadata,

                    (Tutorial obj) => obj.BaselineType,

                    (Tutorial obj, BridaNia.Model.Implementation.Enumerations.BaselineType val) => obj.BaselineType = val);

                #endregion

                #region Property BaselineResourceName

                // Text descriptor in the "Baseline" slot, displayed as "Resource Name", with a
                // null default.
                BaselineResourceNamePropertyDescriptor = new StringPropertyDescriptor<Tutorial>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "BaselineResourceName", "Resource Name", null, "Baseline", false, false, false, true, true, false, false,

                    (obj) => null, null),

                    (Tutorial o) => BaselineResourceNamePropertyMetadata,

                    (Tutorial obj) => obj.BaselineResourceName,

                    (Tutorial obj, string val) => obj.BaselineResourceName = val, false);

                #endregion

                #region Property BaselineESpaceName

                // Text descriptor in the "Baseline" slot, displayed as "eSpace Name", with a null
                // default.
                BaselineESpaceNamePropertyDescriptor = new StringPropertyDescriptor<Tutorial>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "BaselineESpaceName", "eSpace Name", null, "Baseline", false, false, false, true, true, false, false,

                    (obj) => null, null),

                    (Tutorial o) => BaselineESpaceNamePropertyMetadata,

                    (Tutorial obj) => obj.BaselineESpaceName,

                    (Tutorial obj, string val) => obj.BaselineESpaceName = val, false);

                #endregion

                #region Property BaselineESpaceInitialObject

                // Text descriptor in the "Baseline" slot, displayed as "Initial Object", with a
                // null default.
                BaselineESpaceInitialObjectPropertyDescriptor = new StringPropertyDescriptor<Tutorial>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "BaselineESpaceInitialObject", "Initial Object", null, "Baseline", false, false, false, true, true, false, false,

                    (obj) => null, null),

                    (Tutorial o) => BaselineESpaceInitialObjectPropertyMetadata,

                    (Tutorial obj) => obj.BaselineESpaceInitialObject,

                    (Tutorial obj, string val) => obj.BaselineESpaceInitialObject = val, false);

                #endregion

                #region Property BaselineSolutionName

                // Text descriptor in the "Baseline" slot, displayed as "Solution Name", with a
                // null default.
                BaselineSolutionNamePropertyDescriptor = new StringPropertyDescriptor<Tutorial>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "BaselineSolutionName", "Solution Name", null, "Baseline", false, false, false, true, true, false, false,

                    (obj) => null, null),

                    (Tutorial o) => BaselineSolutionNamePropertyMetadata,

                    (Tutorial obj) => obj.BaselineSolutionName,

                    (Tutorial obj, string val) => obj.BaselineSolutionName = val, false);

                #endregion

                #region Property BaselineSolutionResourceName

                // Last of the six "Baseline" descriptors, displayed as "Solution Resource Name",
                // with a null default.
                BaselineSolutionResourceNamePropertyDescriptor = new StringPropertyDescriptor<Tutorial>(

                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "BaselineSolutionResourceName", "Solution Resource Name", null, "Baseline", false, false, false, true, true, false, false,

                    (obj) => null, null),

                    (Tutorial o) => BaselineSolutionResourceNamePropertyMetadata,

                    (Tutorial obj) => obj.BaselineSolutionResourceName,

                    (Tutorial obj, string val) => obj.BaselineSolutionResourceName = val, false);

                #endregion

                #region Property Folder

                // Typed Folder and built as a ModelObjectPropertyDescriptor over
                // AbstractModelFolder. Its ninth and tenth booleans are false where every scalar
                // descriptor passes true, and its eleventh is true. The default callback returns
                // null, and get and set go through the Folder property.
                FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<Tutorial, AbstractModelFolder>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Folder, "Folder", "Folder", null, null, false, false, false, false, false, true, false,
                    (obj) => null, null),
                    (Tutorial o) => FolderPropertyMetadata,
                    obj => obj.Folder,
                    (obj, val) => obj.Folder = val);

                #endregion
                #endregion
            }
        }
    }
}
