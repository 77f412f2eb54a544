using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ServiceStudio.Attributes;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Import;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model.Implementation;

// ReSharper disable CheckNamespace

namespace ServiceStudio.Model
{
    using ScriptNodes;
    using XmlElements = ScriptFlows.Xml.Elements;
    public static partial class ScriptFlows
    {
        /// <summary>
        /// Tutorial task validations, with nothing added beyond the inherited ones.
        /// </summary>
        public sealed partial class TaskValidations : AbstractTaskValidations
        {
            
        }

        public sealed partial class Tutorial : AbstractTutorial
        {
            /// <summary>
            /// Describes the tutorial element: its tag, display name, where it may be placed, where
            /// it appears in the tree, and its editable properties in order.
            /// </summary>
            public new sealed partial class Kind: AbstractTutorialKind<Kind>
            {
                /// <summary>
                /// Tag used to identify tutorial elements when the model is saved and loaded;
                /// renaming it would stop existing tutorials from being recognised under this tag.
                /// </summary>
                public override string TagName
                {
                    get { return "ScriptFlows.Tutorial"; }
                }

                public override string DisplayName
                {
                    get { return "Tutorial"; }
                }
                /// <summary>
                /// Tutorials are always left out of generated documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }
                /// <summary>
                /// The loader and the merge path both build the tutorial from the given key, so the
                /// two ways of creating one stay consistent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new Tutorial(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new Tutorial(key); }

                /// <summary>
                /// Tutorials are grouped under their own folder in the application tree.
                /// </summary>
                protected override string ESpaceTreeFolder { get { return "Tutorials"; } }

                /// <summary>
                /// A tutorial may sit only directly under an application: the base rule must pass
                /// and the parent kind must be exactly ESpace.Kind.Instance, so any other parent,
                /// including a folder, is refused.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && parentKind == ESpace.Kind.Instance;
                }
                public override bool HasExtendedName { get { return true; } }
                
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.Tutorial;
                    }
                }

                /// <summary>
                /// The yield order is the order the properties are listed for editing, so inserting
                /// or moving a pair changes how they appear. Each descriptor is paired with its own
                /// metadata.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The explicit type arguments keep this first pair typed as the base
                        // PropertyDescriptor and PropertyMetadata, matching the element type of
                        // the sequence.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor,
                                                                         UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create(TutorialWindowPositionPropertyDescriptor, TutorialWindowPositionPropertyMetadata);
                        yield return Pair.Create(UsesMultipleESpacesPropertyDescriptor, UsesMultipleESpacesPropertyMetadata);
                        yield return Pair.Create(WindowTitlePropertyDescriptor, WindowTitlePropertyMetadata);
                        yield return Pair.Create(TutorialTypePropertyDescriptor, TutorialTypePropertyMetadata);
                        yield return Pair.Create(OpenInBrowserPropertyDescriptor, OpenInBrowserPropertyMetadata);
                        yield return Pair.Create(TutorialColumnPropertyDescriptor, TutorialColumnPropertyMetadata);
                        yield return Pair.Create(CategoryPropertyDescriptor, CategoryPropertyMetadata);
                        yield return Pair.Create(KeywordsPropertyDescriptor, KeywordsPropertyMetadata);
                        yield return Pair.Create(IsReadOnlyTutorialPropertyDescriptor, IsReadOnlyTutorialPropertyMetadata);
                        yield return Pair.Create(PDFResourceNamePropertyDescriptor, PDFResourceNamePropertyMetadata);
                        yield return Pair.Create(ForumTopicPropertyDescriptor, ForumTopicPropertyMetadata);
                        yield return Pair.Create(ComponentIdPropertyDescriptor, ComponentIdPropertyMetadata);
                        yield return Pair.Create(HelpTopicIdPropertyDescriptor, HelpTopicIdPropertyMetadata);
                        yield return Pair.Create(BaselineTypePropertyDescriptor, BaselineTypePropertyMetadata);
                        yield return Pair.Create(BaselineResourceNamePropertyDescriptor, BaselineResourceNamePropertyMetadata);
                        yield return Pair.Create(BaselineESpaceNamePropertyDescriptor, BaselineESpaceNamePropertyMetadata);
                        yield return Pair.Create(BaselineESpaceInitialObjectPropertyDescriptor, BaselineESpaceInitialObjectPropertyMetadata);
                        yield return Pair.Create(BaselineSolutionNamePropertyDescriptor, BaselineSolutionNamePropertyMetadata);
                        yield return Pair.Create(BaselineSolutionResourceNamePropertyDescriptor, BaselineSolutionResourceNamePropertyMetadata);
                        // Folder comes last, after all the baseline settings.
                        yield return Pair.Create(FolderPropertyDescriptor, FolderPropertyMetadata);
                    }
                }

                /// <summary>
                /// Tutorials expose no runtime properties, so this yields an empty sequence rather
                /// than null and callers can enumerate it directly.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }	
            }
        }
    }
}
