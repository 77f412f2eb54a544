/*
 * Contract for preparing a debug session: deciding whether one can start, resolving entry modules
 * and their URIs, reading assembly and fragment data, and creating the server debugger adapter.
 */
using BridaNia.DebuggerClient;
using BridaNia.Model;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace ServiceStudio.ServerCommunications.API
{
    public interface IDebuggerService
    {
        /// <summary>
        /// ConcurrentDictionary allows reads and updates from several threads without outside
        /// locking.
        /// </summary>
        ConcurrentDictionary<string, bool> DebuggableESpaces { get; }

        /// <summary>
        /// Server messages are reported through the addServerMessage callback rather than through
        /// the return value, and every implementation must assign the warnUser out value.
        /// </summary>
        bool CanStartDebugSession(IESpace eSpace, string entryESpaceName, bool inPTA, int debuggerVersion, Action<MessageDefinition> addServerMessage, out bool warnUser);

        AssemblyInfoForDebugger GetAssemblyInfo(IESpace eSpace, string entryESpaceName, bool inPTA);

        string GetHashsetFragments(ObjectKey eSpaceKey, out string statusCode, out string fragments);

        IEnumerable<string> GetEntryPointsESpaceNames(ObjectKey eSpaceKey, string eSpaceName, bool inPTA);

        /// <summary>
        /// A default CancellationToken is CancellationToken.None, so calls that omit it cannot be
        /// cancelled.
        /// </summary>
        IEnumerable<ESpaceInfoForDebugger> GetPossibleEntryESpaces(ObjectKey eSpaceKey, SegmentationKind activeESpaceKind, CancellationToken cancellationToken = default);

        Uri GetEntryPointUri(string eSpaceName, bool isMobileRuntime, bool inPTA, string entryPoint, bool forceRefresh, string extraParam, ObjectKey applicationKey = null, CancellationToken cancellationToken = default);

        ServerDebuggerAdapter CreateServerDebuggerAdapter(ObjectKey eSpaceKey, ObjectKey appKey, string eSpaceName, string entryESpaceName, ObjectKey entryESpaceKey, bool inPTA, string aggregatorId, CancellationToken cancellationToken = default);
    }
}
