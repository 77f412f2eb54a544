/*
 * Drives a staged publish of a module's bytes. A caller runs Execute, which hands control to the
 * subclass's InnerExecute, and subclasses use CheckProcessCycle to poll the server until the
 * process completes, stays in an unknown state or is cancelled. Every polled message goes through
 * OnNewMessage, which may move CurrentStep. The final batch is judged by the shared message
 * handler, and its verdict becomes the result. ESpaceID, VersionID and the current step are state
 * that subclasses set during a run.
 */
#region Using Directives

using BridaNia.Communication;

using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry.Data;

using System;
using System.Linq;
using System.Threading;
using BridaNia.RuntimeCommon;

#endregion

namespace ServiceStudio.ServerCommunications.Pipeline
{
    public abstract class AbstractEspace1CPProcess
    {
        #region Private Members
        /// <summary>
        /// Only AddStep changes this. CheckProcessCycle reads it to decide whether the Deploy stage
        /// needs polling and to report which stage ended in an unknown state.
        /// </summary>
        private Step currentStep;
        /// <summary>
        /// Message texts that subclasses want excluded when the handler judges a batch; null counts
        /// as an empty list.
        /// </summary>
        protected string[] messagesToIgnore;
        #endregion
        public enum Step
        {
            Upload,
            Compile,
            Deploy
        }

        #region Protected methods
        public const int DefaultCatalog = 1;

        protected abstract bool InnerExecute(CancellationToken token);

        protected virtual void OnAfterPublish() { }

        protected virtual void OnCheckProcessUnknownFinish(Step step) { }

        protected virtual void OnBeforeCompile() { }

        protected virtual void OnBeforeUpload() { }

        protected virtual void OnNewMessage(IMessage msg) { }

        protected virtual int InitialStep => 1;

        protected virtual void AddStep(Step step)
        {
            CurrentStep = step;
        }

        protected Step CurrentStep { get => currentStep; private set => currentStep = value; }

        protected virtual bool CheckDeployProcess => true;

        protected byte[] ESpaceBytes { get => eSpaceBytes; private set => eSpaceBytes = value; }

        private byte[] eSpaceBytes;

        #region Protected

        protected delegate CheckPublishResult CheckProcessServiceFunc(IPublishRequestResult publishRequestResult);

        /// <summary>
        /// Calls serviceFunc every 250 ms. A completed result stops the loop. A result with no
        /// messages, or with only a check_process message, counts as unknown. Anything else is
        /// still running, and the loop keeps polling with no limit until completion or
        /// cancellation. Cancellation is checked before each call and during each wait, and it
        /// makes the method return false.
        /// </summary>
        protected bool CheckProcessCycle(IPublishRequestResult publishRequestResult,
            CheckProcessServiceFunc serviceFunc, CancellationToken token)
        {
            var timesNotFinished = 0;
            bool? processInNextCycle;
            CheckPublishResult publishResult;
            while (true)
            {
                if (token.IsCancellationRequested) return false;
                publishResult = serviceFunc(publishRequestResult);
                if (publishResult.Completed)
                {
                    processInNextCycle = true;
                }
                else if (ServerProcessOrchestrationUtils.IsProcessInUnknownstate(publishResult.Messages))
                {
                    processInNextCycle = null; //process in unknown state and will end in next messages
                }
                else
                {
                    processInNextCycle = false;
                }
                publishResult.Messages?.Apply(OnNewMessage);
                // When the step is Deploy and CheckDeployProcess is false, the cycle is accepted
                // as finished without waiting for completion. BaseEspace1CPProcess sets the Deploy
                // step when a to_deploy message arrives.
                if (CurrentStep == Step.Deploy && !CheckDeployProcess)
                {
                    processInNextCycle = true;
                }

                if (!processInNextCycle.HasValue)
                {
                    timesNotFinished++;
                }
                else if (processInNextCycle.Value)
                {
                    break;
                }

                if (token.SafeWaitOne(TimeSpan.FromMilliseconds(250))) return false;
                if (processInNextCycle.HasValue && processInNextCycle.Value) break;
                // Unknown cycles are counted in total, not consecutively. The fifth one, after
                // about 1.25 s of waits, ends the loop with the state still unknown.
                if (timesNotFinished >= 5)
                {
                    break;
                }
            }
            if (processInNextCycle == null)
            {
                // Subclasses learn which step stalled, and the call counts as a failure.
                OnCheckProcessUnknownFinish(CurrentStep);
                return false;
            }
            // Judges only the last polled batch. The handler drops finish messages, and a message
            // whose text is "True" is skipped as well, so the result is true unless the remaining
            // messages contain an error.
            return messageHandler.ProcessMessages(publishResult.Messages ?? Array.Empty<IMessage>(), (messagesToIgnore ?? Array.Empty<string>()).Concat(new [] { bool.TrueString }).ToArray());
        }

        protected AbstractEspace1CPProcess(ProcessOrchestrationMessageHandler messageHandler, byte[] eSpaceBytes)
        {
            this.messageHandler = messageHandler;
            ESpaceBytes = eSpaceBytes;
        }

        #endregion
        #endregion
        #region Public methods
        public bool Execute(CancellationToken token)
        {
            return InnerExecute(token);
        }
        #endregion

        #region Public properties
        public int ESpaceID { get => eSpaceId; protected set => eSpaceId = value; }

        public int VersionID { get => versionId; protected set => versionId = value; }

        protected ProcessOrchestrationMessageHandler messageHandler;

        private int eSpaceId;
        private int versionId;
        #endregion
    }
}
