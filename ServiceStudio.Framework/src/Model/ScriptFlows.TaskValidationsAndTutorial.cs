/*
 * Defines two nested model classes of ScriptFlows. TaskValidations builds one static, lock-guarded
 * descriptor list for all its instances: the inherited descriptors followed by its own Message
 * descriptor, reordered once by CustomizePropertiesOrder. Tutorial gives each of its properties a
 * private setter. Each setter normalises string input, does nothing if the value is unchanged, and
 * otherwise takes the object's write lock, records the change through
 * Operations.CreateChangeField, assigns the field and raises OnPropertyUpdate. Folder also moves
 * the referer link from the old folder to the new one. Tutorial lists its descriptors after the
 * base ones, looks them up by name, dispatches visitors and adds mandatory-field checks on top of
 * the base validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Internal.Db;
using ServiceStudio;
using ServiceStudio.CopyPaste;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;
using System.Diagnostics;
using System.ComponentModel;
using ServiceStudio.Verify;
using ServiceStudio.Properties;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using ServiceStudio.Serialization;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using System.Xml.Serialization;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public sealed partial class TaskValidations : AbstractTaskValidations
        {
            /// <summary>
            /// Static caches shared by every TaskValidations instance, filled lazily the first time
            /// the descriptor properties are read rather than at type load.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;

            /// <summary>
            /// Lazily creates the descriptors specific to this class, which here is only
            /// MessagePropertyDescriptor. It has no lock of its own; PropertyCollection reads it
            /// inside its lock on first build, so that path is serialised.
            /// </summary>
            protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // A null cache means the list has not been built yet. After the first build
                    // the same list instance is returned on every call.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>()
                              {
                                   MessagePropertyDescriptor
                              }
                        ;
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Returns the full descriptor list: inherited entries, then the specific ones,
            /// reordered by CustomizePropertiesOrder. It is built once and reused by all instances.
            /// </summary>
            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object lets only one thread build and publish the shared
                    // list. Every read takes this lock, including reads after the list is cached.
                    lock (typeof (TaskValidations))
                    {
                        if (inheritedProperties == null)
                        {
                            // If inheritedProperties has not been assigned by the time of the
                            // first build, it is created empty. AddRange then has a valid source,
                            // and the combined list holds only the specific descriptors.
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            // Inherited descriptors go in first and specific ones after, so
                            // CustomizePropertiesOrder receives them in that order before any
                            // rearranging.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // Reordering runs once, just before the list is cached. Callers get
                            // the customised order and never see the unsorted one.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Maps an object from a foreign tree to its local counterpart by delegating to
            /// MatchTree.ForeignToLocal, and returns that result unchanged.
            /// </summary>
            private AbstractObject CopyMatchTree(AbstractObject obj)
            {
                return MatchTree.ForeignToLocal(obj);
            }

        }

        public sealed partial class Tutorial : AbstractTutorial
        {
            /// <summary>
            /// Per-instance cache for the Properties sequence. It stays null until Properties is
            /// first read, and is then reused for this object.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            
            /// <summary>
            /// Answers with the single shared instance exposed by
            /// AbstractTutorialKind&lt;Kind&gt;.Instance, not a new kind object per tutorial.
            /// </summary>
            public sealed override AbstractTutorialKind AbstractTutorialKind
            {
                get
                {
                    return AbstractTutorialKind<Kind>.Instance;
                }
            }

            /// <summary>
            /// Setter pattern used by every Tutorial property. The current value is compared first,
            /// so assigning the same value takes no lock, records no change and raises no update
            /// notification.
            /// </summary>
            private void SetTutorialType(TutorialType value, SetReason reason)
            {
                if (_tutorialType != value)
                {
                    // The write lock covers recording, assigning and notifying together. The
                    // finally block releases it even if one of those steps throws.
                    EnterWriteLock();
                    try
                    {
                        // The change is recorded before the field is overwritten. At this moment
                        // the getter delegate passed in still returns the previous value.
                        Operations.CreateChangeField<Tutorial, TutorialType>   ( this, _tutorialTypeGetter, _tutorialTypeSetter, TutorialTypePropertyDescriptor.PropertyCSharpType);
                        _tutorialType = value;
                        // Notification comes after assignment, so anything reacting to the update
                        // reads the new value through the getter.
                        OnPropertyUpdate(TutorialTypePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// Same compare, lock, record, assign, notify sequence as SetTutorialType, here for the
            /// bool OpenInBrowser field.
            /// </summary>
            private void SetOpenInBrowser(bool value, SetReason reason)
            {
                if (_openInBrowser != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, bool>   ( this, _openInBrowserGetter, _openInBrowserSetter, OpenInBrowserPropertyDescriptor.PropertyCSharpType);
                        _openInBrowser = value;
                        OnPropertyUpdate(OpenInBrowserPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// Same sequence for the TutorialColumn field. Equal enum values short-circuit before
            /// any lock is taken.
            /// </summary>
            private void SetTutorialColumn(TutorialColumn value, SetReason reason)
            {
                if (_tutorialColumn != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, TutorialColumn>   ( this, _tutorialColumnGetter, _tutorialColumnSetter, TutorialColumnPropertyDescriptor.PropertyCSharpType);
                        _tutorialColumn = value;
                        OnPropertyUpdate(TutorialColumnPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// The input is normalised before the comparison. An input that normalises to the text
            /// already stored counts as no change, so it records nothing and raises no update.
            /// </summary>
            private void SetCategory(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_category != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, string>   ( this, _categoryGetter, _categorySetter, CategoryPropertyDescriptor.PropertyCSharpType);
                        _category = value;
                        OnPropertyUpdate(CategoryPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// Keywords goes through FixEmptyStringAndNormalizeNewLines, while the other string
            /// setters here use FixEmptyStringAndRemoveNewLines. Its stored text is therefore
            /// shaped differently from Category and the other string fields.
            /// </summary>
            private void SetKeywords(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
                if (_keywords != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, string>   ( this, _keywordsGetter, _keywordsSetter, KeywordsPropertyDescriptor.PropertyCSharpType);
                        _keywords = value;
                        OnPropertyUpdate(KeywordsPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// Same sequence for the IsReadOnlyTutorial flag. Setting it to its current value is a
            /// no-op.
            /// </summary>
            private void SetIsReadOnlyTutorial(bool value, SetReason reason)
            {
                if (_isReadOnlyTutorial != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, bool>   ( this, _isReadOnlyTutorialGetter, _isReadOnlyTutorialSetter, IsReadOnlyTutorialPropertyDescriptor.PropertyCSharpType);
                        _isReadOnlyTutorial = value;
                        OnPropertyUpdate(IsReadOnlyTutorialPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// Normalises with FixEmptyStringAndRemoveNewLines before comparing, as Category does,
            /// then follows the usual record, assign, notify sequence.
            /// </summary>
            private void SetPDFResourceName(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_pdfResourceName != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, string>   ( this, _pdfResourceNameGetter, _pdfResourceNameSetter, PDFResourceNamePropertyDescriptor.PropertyCSharpType);
                        _pdfResourceName = value;
                        OnPropertyUpdate(PDFResourceNamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// ForumTopic uses the same normalise-then-compare rule as the other single-line string
            /// fields.
            /// </summary>
            private void SetForumTopic(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_forumTopic != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, string>   ( this, _forumTopicGetter, _forumTopicSetter, ForumTopicPropertyDescriptor.PropertyCSharpType);
                        _forumTopic = value;
                        OnPropertyUpdate(ForumTopicPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// The comparison uses lifted nullable inequality. Null to null is no change, while
            /// null to 0 or 0 to null is a change. For example, if the stored value is null and
            /// value is 0, the change is recorded and the notification raised.
            /// </summary>
            private void SetComponentId(int? value, SetReason reason)
            {
                if (_componentId != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, int?>   ( this, _componentIdGetter, _componentIdSetter, ComponentIdPropertyDescriptor.PropertyCSharpType);
                        _componentId = value;
                        OnPropertyUpdate(ComponentIdPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// Same nullable comparison as SetComponentId. Clearing an id that is already null does
            /// nothing.
            /// </summary>
            private void SetHelpTopicId(int? value, SetReason reason)
            {
                if (_helpTopicId != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, int?>   ( this, _helpTopicIdGetter, _helpTopicIdSetter, HelpTopicIdPropertyDescriptor.PropertyCSharpType);
                        _helpTopicId = value;
                        OnPropertyUpdate(HelpTopicIdPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// Same sequence for the BaselineType enum field.
            /// </summary>
            private void SetBaselineType(BaselineType value, SetReason reason)
            {
                if (_baselineType != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, BaselineType>   ( this, _baselineTypeGetter, _baselineTypeSetter, BaselineTypePropertyDescriptor.PropertyCSharpType);
                        _baselineType = value;
                        OnPropertyUpdate(BaselineTypePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// String setter for BaselineResourceName. It is normalised before comparing, so text
            /// that normalises to the current value triggers nothing.
            /// </summary>
            private void SetBaselineResourceName(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_baselineResourceName != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, string>   ( this, _baselineResourceNameGetter, _baselineResourceNameSetter, BaselineResourceNamePropertyDescriptor.PropertyCSharpType);
                        _baselineResourceName = value;
                        OnPropertyUpdate(BaselineResourceNamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// Same normalise, compare, lock, record, assign, notify sequence for
            /// BaselineESpaceName.
            /// </summary>
            private void SetBaselineESpaceName(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_baselineESpaceName != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, string>   ( this, _baselineESpaceNameGetter, _baselineESpaceNameSetter, BaselineESpaceNamePropertyDescriptor.PropertyCSharpType);
                        _baselineESpaceName = value;
                        OnPropertyUpdate(BaselineESpaceNamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// Same sequence for BaselineESpaceInitialObject.
            /// </summary>
            private void SetBaselineESpaceInitialObject(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_baselineESpaceInitialObject != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, string>   ( this, _baselineESpaceInitialObjectGetter, _baselineESpaceInitialObjectSetter, BaselineESpaceInitialObjectPropertyDescriptor.PropertyCSharpType);
                        _baselineESpaceInitialObject = value;
                        OnPropertyUpdate(BaselineESpaceInitialObjectPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// Same sequence for BaselineSolutionName.
            /// </summary>
            private void SetBaselineSolutionName(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_baselineSolutionName != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, string>   ( this, _baselineSolutionNameGetter, _baselineSolutionNameSetter, BaselineSolutionNamePropertyDescriptor.PropertyCSharpType);
                        _baselineSolutionName = value;
                        OnPropertyUpdate(BaselineSolutionNamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// Same sequence for BaselineSolutionResourceName, the last of the string setters.
            /// </summary>
            private void SetBaselineSolutionResourceName(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_baselineSolutionResourceName != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<Tutorial, string>   ( this, _baselineSolutionResourceNameGetter, _baselineSolutionResourceNameSetter, BaselineSolutionResourceNamePropertyDescriptor.PropertyCSharpType);
                        _baselineSolutionResourceName = value;
                        OnPropertyUpdate(BaselineSolutionResourceNamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// The inequality check runs on the value as passed in, before any validation. The
            /// steps inside the lock then work with whatever value remains after validation.
            /// </summary>
            private void SetFolder(AbstractModelFolder value, SetReason reason)
            {
                if (_folder != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // ValidateFolderChange runs only for PropertyChanged, which is the reason
                        // the public Folder setter passes. It takes the value by ref, so it can
                        // change what is assigned below; other reasons skip it.
                        if (reason == SetReason.PropertyChanged)
                        {
                            ValidateFolderChange(ref value);
                        }
                        // The old folder is kept so that, once the new folder is assigned and
                        // linked, this tutorial can be removed from the old folder's referers.
                        AbstractModelFolder prevValue = _folder;;
                        Operations.CreateChangeField<Tutorial, AbstractModelFolder>   ( this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                        // A null new folder gets no AddReferer call, and a null previous folder
                        // gets no RemoveReferer call. This covers assigning a first folder and
                        // clearing one.
                        _folder = value;if (_folder != null)
                        {
                            _folder.AddReferer(this);
                        }
                        if (prevValue != null)
                        {
                            prevValue.RemoveReferer(this);
                        }
                        // Notification comes after both referer links are updated, so listeners
                        // see the folders already consistent with the new value.
                        OnPropertyUpdate(FolderPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();    
                    }
                }
            }
            
            /// <summary>
            /// Reads return the raw field. Writes go through SetFolder with PropertyChanged, which
            /// is the path that runs ValidateFolderChange.
            /// </summary>
            public AbstractModelFolder Folder
            {
                get
                {
                    return _folder;
                }
                set
                {
                    SetFolder(value, SetReason.PropertyChanged);
                }
            }  
            
            /// <summary>
            /// Like every property below, the getter returns the stored field as is, and the setter
            /// passes PropertyChanged to the matching private setter, which applies normalisation
            /// and the no-change check.
            /// </summary>
            public string BaselineSolutionResourceName
            {
                get
                {
                    return _baselineSolutionResourceName;
                }
                set
                {
                    SetBaselineSolutionResourceName(value, SetReason.PropertyChanged);
                }
            }  
            
            public string BaselineSolutionName
            {
                get
                {
                    return _baselineSolutionName;
                }
                set
                {
                    SetBaselineSolutionName(value, SetReason.PropertyChanged);
                }
            }  
            
            public string BaselineESpaceInitialObject
            {
                get
                {
                    return _baselineESpaceInitialObject;
                }
                set
                {
                    SetBaselineESpaceInitialObject(value, SetReason.PropertyChanged);
                }
            }  
            
            public string BaselineESpaceName
            {
                get
                {
                    return _baselineESpaceName;
                }
                set
                {
                    SetBaselineESpaceName(value, SetReason.PropertyChanged);
                }
            }  
            
            /// <summary>
            /// The value read back can differ from the value last assigned, because the setter
            /// stores the normalised form of the string.
            /// </summary>
            public string BaselineResourceName
            {
                get
                {
                    return _baselineResourceName;
                }
                set
                {
                    SetBaselineResourceName(value, SetReason.PropertyChanged);
                }
            }  
            
            public BaselineType BaselineType
            {
                get
                {
                    return _baselineType;
                }
                set
                {
                    SetBaselineType(value, SetReason.PropertyChanged);
                }
            }  
            
            /// <summary>
            /// Nullable id: null is a valid stored value, and the setter treats null and 0 as
            /// different.
            /// </summary>
            public int? HelpTopicId
            {
                get
                {
                    return _helpTopicId;
                }
                set
                {
                    SetHelpTopicId(value, SetReason.PropertyChanged);
                }
            }  
            
            public int? ComponentId
            {
                get
                {
                    return _componentId;
                }
                set
                {
                    SetComponentId(value, SetReason.PropertyChanged);
                }
            }  
            
            public string ForumTopic
            {
                get
                {
                    return _forumTopic;
                }
                set
                {
                    SetForumTopic(value, SetReason.PropertyChanged);
                }
            }  
            
            public string PDFResourceName
            {
                get
                {
                    return _pdfResourceName;
                }
                set
                {
                    SetPDFResourceName(value, SetReason.PropertyChanged);
                }
            }  
            
            public bool IsReadOnlyTutorial
            {
                get
                {
                    return _isReadOnlyTutorial;
                }
                set
                {
                    SetIsReadOnlyTutorial(value, SetReason.PropertyChanged);
                }
            }  
            
            /// <summary>
            /// The value read back is the form produced by FixEmptyStringAndNormalizeNewLines, not
            /// necessarily the text that was assigned.
            /// </summary>
            public string Keywords
            {
                get
                {
                    return _keywords;
                }
                set
                {
                    SetKeywords(value, SetReason.PropertyChanged);
                }
            }  
            
            public string Category
            {
                get
                {
                    return _category;
                }
                set
                {
                    SetCategory(value, SetReason.PropertyChanged);
                }
            }  
            
            public TutorialColumn TutorialColumn
            {
                get
                {
                    return _tutorialColumn;
                }
                set
                {
                    SetTutorialColumn(value, SetReason.PropertyChanged);
                }
            }  
            
            public bool OpenInBrowser
            {
                get
                {
                    return _openInBrowser;
                }
                set
                {
                    SetOpenInBrowser(value, SetReason.PropertyChanged);
                }
            }  
            
            /// <summary>
            /// Enum-typed property: assigning the current value raises no update.
            /// </summary>
            public TutorialType TutorialType
            {
                get
                {
                    return _tutorialType;
                }
                set
                {
                    SetTutorialType(value, SetReason.PropertyChanged);
                }
            }  
            
            /// <summary>
            /// Casts the result of GetParent to ESpace. A null parent gives null, while a parent of
            /// another type makes the explicit cast throw InvalidCastException.
            /// </summary>
            public ESpace Parent 
            { 
                get 
                { 
                    return (ESpace) GetParent();
                } 
            } 
            
            /// <summary>
            /// Hands the action this tutorial, typed as Tutorial, together with its ESpace parent.
            /// Parent's cast runs here, so its failure rules apply to this call.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute<Tutorial>(Parent, this);
            }
            
            /// <summary>
            /// Double dispatch: the call resolves to the visitor's Visit overload for Tutorial.
            /// DebuggerNonUserCode makes the debugger step over this method.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            
            /// <summary>
            /// Returns whatever the visitor's OnEnter overload for Tutorial yields, so the caller
            /// gets the visitor's decision for this node.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            
            /// <summary>
            /// Exit counterpart of CallOnEnterOfVisitor, calling the visitor's OnExit overload for
            /// Tutorial.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }   
            
            /// <summary>
            /// Base descriptors come first, followed by the 17 Tutorial descriptors in the order
            /// listed. ToArray materialises the Concat once, so later reads return the same array
            /// instead of re-running the query. The cache is per instance, unlike the static one in
            /// TaskValidations.
            /// </summary>
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[]
                        {
                            TutorialTypePropertyDescriptor,
                            OpenInBrowserPropertyDescriptor,
                            TutorialColumnPropertyDescriptor,
                            CategoryPropertyDescriptor,
                            KeywordsPropertyDescriptor,
                            IsReadOnlyTutorialPropertyDescriptor,
                            PDFResourceNamePropertyDescriptor,
                            ForumTopicPropertyDescriptor,
                            ComponentIdPropertyDescriptor,
                            HelpTopicIdPropertyDescriptor,
                            BaselineTypePropertyDescriptor,
                            BaselineResourceNamePropertyDescriptor,
                            BaselineESpaceNamePropertyDescriptor,
                            BaselineESpaceInitialObjectPropertyDescriptor,
                            BaselineSolutionNamePropertyDescriptor,
                            BaselineSolutionResourceNamePropertyDescriptor,
                            FolderPropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }   
            
            /// <summary>
            /// Checks the names one by one in the same order as Properties, and the first match is
            /// returned. Any name that matches none of the 17 is passed to the base lookup.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // String equality here is ordinal and case-sensitive. A name in a different case
                // does not match any of these descriptors and goes to the base lookup.
                if (name == TutorialTypePropertyDescriptor.Name)
                {
                    return TutorialTypePropertyDescriptor;
                }
                if (name == OpenInBrowserPropertyDescriptor.Name)
                {
                    return OpenInBrowserPropertyDescriptor;
                }
                if (name == TutorialColumnPropertyDescriptor.Name)
                {
                    return TutorialColumnPropertyDescriptor;
                }
                if (name == CategoryPropertyDescriptor.Name)
                {
                    return CategoryPropertyDescriptor;
                }
                if (name == KeywordsPropertyDescriptor.Name)
                {
                    return KeywordsPropertyDescriptor;
                }
                if (name == IsReadOnlyTutorialPropertyDescriptor.Name)
                {
                    return IsReadOnlyTutorialPropertyDescriptor;
                }
                if (name == PDFResourceNamePropertyDescriptor.Name)
                {
                    return PDFResourceNamePropertyDescriptor;
                }
                if (name == ForumTopicPropertyDescriptor.Name)
                {
                    return ForumTopicPropertyDescriptor;
                }
                if (name == ComponentIdPropertyDescriptor.Name)
                {
                    return ComponentIdPropertyDescriptor;
                }
                if (name == HelpTopicIdPropertyDescriptor.Name)
                {
                    return HelpTopicIdPropertyDescriptor;
                }
                if (name == BaselineTypePropertyDescriptor.Name)
                {
                    return BaselineTypePropertyDescriptor;
                }
                if (name == BaselineResourceNamePropertyDescriptor.Name)
                {
                    return BaselineResourceNamePropertyDescriptor;
                }
                if (name == BaselineESpaceNamePropertyDescriptor.Name)
                {
                    return BaselineESpaceNamePropertyDescriptor;
                }
                if (name == BaselineESpaceInitialObjectPropertyDescriptor.Name)
                {
                    return BaselineESpaceInitialObjectPropertyDescriptor;
                }
                if (name == BaselineSolutionNamePropertyDescriptor.Name)
                {
                    return BaselineSolutionNamePropertyDescriptor;
                }
                if (name == BaselineSolutionResourceNamePropertyDescriptor.Name)
                {
                    return BaselineSolutionResourceNamePropertyDescriptor;
                }
                if (name == FolderPropertyDescriptor.Name)
                {
                    return FolderPropertyDescriptor;
                }
                // Names belonging to inherited properties are resolved only by the base class.
                return base.GetPropertyByName(name);
            }
            
            /// <summary>
            /// Runs the base validation first, then checks 10 of the 17 Tutorial properties for
            /// mandatory values. TutorialType, OpenInBrowser, TutorialColumn, Keywords,
            /// IsReadOnlyTutorial, BaselineType and Folder are not checked here.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // The checks run in sequence and each reports through addMessage. A single pass
                // can therefore add several messages, one per missing field, after those from the
                // base class.
                CategoryPropertyDescriptor.ValidateMandatory(this, addMessage);
                PDFResourceNamePropertyDescriptor.ValidateMandatory(this, addMessage);
                ForumTopicPropertyDescriptor.ValidateMandatory(this, addMessage);
                ComponentIdPropertyDescriptor.ValidateMandatory(this, addMessage);
                HelpTopicIdPropertyDescriptor.ValidateMandatory(this, addMessage);
                BaselineResourceNamePropertyDescriptor.ValidateMandatory(this, addMessage);
                BaselineESpaceNamePropertyDescriptor.ValidateMandatory(this, addMessage);
                BaselineESpaceInitialObjectPropertyDescriptor.ValidateMandatory(this, addMessage);
                BaselineSolutionNamePropertyDescriptor.ValidateMandatory(this, addMessage);
                BaselineSolutionResourceNamePropertyDescriptor.ValidateMandatory(this, addMessage);
            }              
            
        }
        
    }
}
