/*
 * Declares parts of the script-flow model: an empty TaskValidations part and a Tutorial kind whose
 * three overrides give constant answers for its tree folder, extended-name flag and software unit
 * class.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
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
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

// ReSharper disable CheckNamespace

namespace ServiceStudio.Model
{
    using static ScriptNodes;
    
    public static partial class ScriptFlows
    {
        public sealed partial class TaskValidations : AbstractTaskValidations
        {
            
        }

        public sealed partial class Tutorial : AbstractTutorial
        {
            public new sealed partial class Kind: AbstractTutorialKind<Kind>
            {

                /// <summary>
                /// The folder name is a literal, so every tutorial kind reports the same folder
                /// regardless of instance state.
                /// </summary>
                protected override string ESpaceTreeFolder { get { return "Tutorials"; } }
                /// <summary>
                /// Answers true with no condition, turning the extended-name behaviour on for all
                /// tutorial kinds.
                /// </summary>
                public override bool HasExtendedName { get { return true; } }
                
                /// <summary>
                /// Classifies tutorial kinds as tutorials, with no per-instance variation.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.Tutorial;
                    }
                }
            }
        }
    }
}
