using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class ProcessInput : AbstractProcessInput, BridaNia.Model.IInputParameter, BridaNia.Model.IInputParameterSignature
        {
            /// <summary>
            /// This kind describes the editable properties of a process input.
            /// </summary>
            public sealed partial class Kind : AbstractProcessInputKind<Kind>, IHasSiblingCreationCommandKind
            {

            }

        }

        public sealed partial class ProcessOutput : AbstractProcessOutput, BridaNia.Model.IOutputParameter, BridaNia.Model.IOutputParameterSignature
        {
            /// <summary>
            /// This kind describes the editable properties and the one child collection of a
            /// process output.
            /// </summary>
            public sealed partial class Kind : AbstractProcessOutputKind<Kind>, IHasSiblingCreationCommandKind
            {

            }

        }

        public sealed partial class ReferenceActivityOutput : AbstractActivityOutput, BridaNia.Model.Processes.IActivityOutputParameterSignature
        {
            /// <summary>
            /// This kind describes an activity output that refers to another element and carries an
            /// OriginalKey.
            /// </summary>
            public sealed partial class Kind : AbstractActivityOutputKind<Kind>
            {

            }

        }

        public sealed partial class ReferenceGenericInputParameter : AbstractGenericInputParameter, BridaNia.Model.IInputParameterSignature, IInputParameterWithTestValue
        {
            /// <summary>
            /// This kind describes a generic extension input parameter with a test value and test
            /// attribute values.
            /// </summary>
            public sealed partial class Kind : AbstractGenericInputParameterKind<Kind>
            {

            }

        }

    }

}
