using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    partial class Variables
    {

        /// <summary>
        /// Sealed, and only the tag and display name are overridden here; parents, properties and
        /// creators all come from the base output kind.
        /// </summary>
        public sealed partial class ReferenceProcessOutput : AbstractProcessOutput
        {

            #region Kind class

            /// <summary>
            /// Class that holds all information of the ReferenceProcessOutput object kind
            /// </summary>
            public sealed partial class Kind : AbstractProcessOutputKind<Kind>
            {
                #region Instance Overrides

                /// <summary>
                /// Tag name of the element in the source code file.
                /// </summary>
                public override string TagName
                {
                    get
                    {
                        // Must stay stable, because saved files refer to the element by this tag.
                        return "Variables.ReferenceProcessOutput";
                    }
                }

                /// <summary>
                /// Display name of the element in the user interface
                /// </summary>
                public override string DisplayName
                {
                    get
                    {
                        return "Output Parameter";
                    }
                }

                #endregion
            }

            #endregion
        }
    }
}
