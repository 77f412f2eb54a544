/*
 * Lists, for the Tutorial kind, each property's descriptor paired with its metadata, as a lazily
 * produced sequence in one fixed order. The sequence opens with one property named on AbstractFlow
 * and continues with five named on AbstractTutorial. It ends with seventeen named without a
 * qualifier. Nothing is cached between calls: each enumeration runs the iterator from the top and
 * yields the same 23 pairs. Reordering, adding or removing a line therefore directly changes the
 * order every consumer receives.
 */
using System.Collections.Generic;
using System.Collections;
using BridaNia.RuntimeCommon;

using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;

using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Properties;

using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public sealed partial class Tutorial
        {
            public sealed partial class Kind
            {
                /// <summary>
                /// <para>Enumerates the properties of the given type in the given order.</para>
                /// </summary>
                public IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesInOrder()
                {
                    // Because this is an iterator, no pair is created until a caller enumerates. A
                    // caller that stops early never reaches the later pairs.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    // Name, Description, TutorialWindowPosition, UsesMultipleESpaces and
                    // WindowTitle are all taken from AbstractTutorial. They are grouped together,
                    // before any of the unqualified properties.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTutorial.NamePropertyDescriptor, AbstractTutorial.NamePropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTutorial.DescriptionPropertyDescriptor, AbstractTutorial.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTutorial.TutorialWindowPositionPropertyDescriptor, AbstractTutorial.TutorialWindowPositionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTutorial.UsesMultipleESpacesPropertyDescriptor, AbstractTutorial.UsesMultipleESpacesPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractTutorial.WindowTitlePropertyDescriptor, AbstractTutorial.WindowTitlePropertyMetadata);

                    // A pair's position in this sequence is the only order information the method
                    // carries. Inserting a pair shifts every later one by one place. For example,
                    // TutorialType is currently seventh (index 6) and Folder is last (index 22).
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TutorialTypePropertyDescriptor, TutorialTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OpenInBrowserPropertyDescriptor, OpenInBrowserPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TutorialColumnPropertyDescriptor, TutorialColumnPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CategoryPropertyDescriptor, CategoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(KeywordsPropertyDescriptor, KeywordsPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsReadOnlyTutorialPropertyDescriptor, IsReadOnlyTutorialPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PDFResourceNamePropertyDescriptor, PDFResourceNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ForumTopicPropertyDescriptor, ForumTopicPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ComponentIdPropertyDescriptor, ComponentIdPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HelpTopicIdPropertyDescriptor, HelpTopicIdPropertyMetadata);
                    // The Baseline properties run in sequence. BaselineType comes first, then the
                    // resource name, the eSpace name and eSpace initial object, and finally the
                    // solution name and solution resource name.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BaselineTypePropertyDescriptor, BaselineTypePropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BaselineResourceNamePropertyDescriptor, BaselineResourceNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BaselineESpaceNamePropertyDescriptor, BaselineESpaceNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BaselineESpaceInitialObjectPropertyDescriptor, BaselineESpaceInitialObjectPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BaselineSolutionNamePropertyDescriptor, BaselineSolutionNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BaselineSolutionResourceNamePropertyDescriptor, BaselineSolutionResourceNamePropertyMetadata);

                    // Folder is the final pair; once it is yielded, the iterator finishes and
                    // enumeration ends.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }
        }
    }
}
