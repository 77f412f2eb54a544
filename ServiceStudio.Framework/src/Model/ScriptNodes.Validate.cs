using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.Undo;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Properties;
using System.Xml.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model {
    public static partial class ScriptNodes {
        
        
        // Flow Statements
        public sealed partial class Validate : AbstractNode, IObjectWithWritableLabel {

            #region PropertyDescriptors

                /// <summary>
                /// Gets the list with the Xml property descriptors.
                /// </summary>
                public new static IEnumerable<PropertyDescriptor> PropertyDescriptors {
                    // Lazy iterator: the descriptor list is rebuilt on each enumeration, so every
                    // caller sees the same two entries in this fixed order, the condition first
                    // and the label second.
                    get { 
                    yield return ConditionPropertyDescriptor;
                    yield return LabelPropertyDescriptor;
                     }
                }
            #endregion

            #region Collections

                /// <summary>
                /// Gets the list wich contains the metadata of all the collections.
                /// </summary>
                public new static IEnumerable<CollectionMetadata> CollectionMetadata {
                    get { 
                    // Text resources are taken from AbstractObject explicitly. Unlike the entries
                    // that follow, they are not declared on this node type, so they come first
                    // from the shared base.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    // The condition is exposed both as a property descriptor and as a collection.
                    // Dropping either list entry hides it from whichever consumer reads only that
                    // list.
                    yield return ConditionCollectionMetadata;
                     }
                }
            #endregion

        }
        
        public sealed partial class ClearPointers : AbstractNode {

            #region Declaration

            /// <summary>
            /// Represents the kind of a ClearPointers instance.
            /// </summary>
            public sealed new partial class Kind : AbstractNodeKind<Kind> {
            }
            #endregion

        }

        /// <summary>
        /// Drag &amp; Drop Pointer script flow statement.
        /// </summary>
        public sealed partial class DragDropPointer : AbstractPointer {

            #region Declaration

            /// <summary>
            /// Represents the kind of a DragDropPointer instance.
            /// </summary>
            public sealed new partial class Kind : AbstractPointerKind<Kind> {
            }
            #endregion

        }

        /// <summary>
        /// Represents an execute script action statement.
        /// </summary>
        public sealed partial class ExecuteScriptAction : AbstractNode, IReferedInScope, IObjectWithWritableName, IObjectWithCalculatedName, IObjectWithPropertiesReferedByName {

            #region Declaration

            /// <summary>
            /// Represents the kind of a ExecuteScriptAction instance.
            /// </summary>
            public sealed new partial class Kind : AbstractNodeKind<Kind> {
            }
            #endregion

        }
    }
}
