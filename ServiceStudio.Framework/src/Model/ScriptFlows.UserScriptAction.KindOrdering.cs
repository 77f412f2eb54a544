/*
 * Gives the UserScriptAction kind a fixed order for its six collections and seven properties. Each
 * list is a lazy iterator that rebuilds the sequence on every enumeration. The collection list
 * begins with the same three AbstractFlow collections used by TutorialBlock, then appends the
 * action's parameter and variable collections. The property list likewise begins with the
 * AbstractFlow read-only-sessions property.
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
        public sealed partial class UserScriptAction
        {
            public sealed partial class Kind
            {
                public IEnumerable<CollectionMetadata> GetCollectionsInOrder()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    // Input parameters come before output parameters and local variables, placing
                    // them at indices 3, 4 and 5 after the three shared collections.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }

                /// <summary>
                /// <para>Enumerates the properties of the given type in the given order.</para>
                /// </summary>
                public IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesInOrder()
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    // IsFunction, Image and HasValidations sit between Description and Folder,
                    // which keeps Folder last at index 6.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsFunctionPropertyDescriptor, IsFunctionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HasValidationsPropertyDescriptor, HasValidationsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }
        }
    }
}
