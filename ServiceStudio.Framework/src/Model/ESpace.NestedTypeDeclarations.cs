#region Imports

using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.WeakReferences;
using System.Xml.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using BridaNia.RuntimeCommon;
using ServiceStudio.ExpressionParser;
using ServiceStudio.PluginAPI;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using ServiceStudio.Undo;
#endregion

namespace ServiceStudio.Model {
    public sealed partial class ESpace : AbstractObject, IModule, IEspace {

        private static partial class Upgrader {

            private static partial class SecureInfo {
            }

            private static partial class SessionVariableExceptionMessage
            {
            }

            private static partial class SetGlobalErrorHandlerOldRuntime
            {
            }

            private static partial class ESpaceUpgrader10x
            {
                private sealed partial class ExpressionElementIterationInfoUpgrader : RecursiveVisitor
                {

                }
            }
        }

        internal sealed partial class VersionsManager
        {
            partial class VersionOperation : Operation
            {

            }
        }
    }
}
