/*
 * Runs a publish of a byte payload as a fixed sequence (upload, dependency association,
 * compilation, deployment) and leaves each step's work to a subclass. Execute calls these steps in
 * that order and passes the version id from Upload to every later step. It returns false as soon
 * as a step's messages contain an error or a status poll fails. After Compile, and after Deploy
 * unless CheckDeployProcess is false, it polls the matching check method through
 * CheckProcessCycle. Each step is timed in one performance log manager, and virtual hooks let
 * subclasses number steps and react around them.
 */
using BridaNia.Common;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Threading;

namespace BridaNia.Pipeline
{
    public abstract class AbstractEspace1CPProcess
    {

        public enum Step { Upload, Compile, Deploy };

        /// <summary>
        /// Matches the signatures of CheckCompilation and CheckDeploy, so CheckProcessCycle can
        /// poll either one.
        /// </summary>
        private delegate bool? CheckProcessServiceFunc(int versionId, out IEnumerable<IMessage> msgs);

        /// <summary>
        /// Shared by Execute and CheckProcessCycle to judge each step's messages and pass them on.
        /// </summary>
        private ProcessOrchestrationMessageHandler messageHandler;

        protected abstract PerformanceLogManager CreatePerformanceLogManager();

        [STAttribute(Throws = "java.io.IOException")]
        protected abstract bool Upload(Action beforeUpload, Action afterUpload, out bool uploadSkipped, out int versionId, ProcessOrchestrationMessageHandler messageHandler);

        [STAttribute(Throws = "java.io.IOException")]
        protected abstract IEnumerable<IMessage> AssociateDependencies(int versionId);

        [STAttribute(Throws = "java.io.IOException")]
        protected abstract IEnumerable<IMessage> Compile(int versionId);

        [STAttribute(Throws = "java.io.IOException")]
        protected abstract IEnumerable<IMessage> Deploy(int versionId);

        [STAttribute(Throws = "java.io.IOException")]
        protected abstract bool? CheckCompilation(int versionId, out IEnumerable<IMessage> msgs);

        [STAttribute(Throws = "java.io.IOException")]
        protected abstract bool? CheckDeploy(int versionId, out IEnumerable<IMessage> msgs);

        /// <summary>
        /// Number given to the Upload step; with the default 1, Upload is step 1, Compile 2 and
        /// Deploy 3.
        /// </summary>
        protected virtual int InitialStep { get { return 1; } }

        /// <summary>
        /// Default does nothing; dependency association is never reported as a step.
        /// </summary>
        protected virtual void AddStep(int stepNum, Step step) { }

        protected virtual void OnBeforeAssociateDependencies() { }
        protected virtual void OnBeforeCompile() { }
        /// <summary>
        /// Called when polling gives up with the state still unknown, just before the cycle returns
        /// false.
        /// </summary>
        protected virtual void OnCheckProcessUnknownFinish(Step step) {}

        /// <summary>
        /// When false, Deploy's messages are still checked but its state is not polled.
        /// </summary>
        protected virtual bool CheckDeployProcess { get { return true; } }
        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        protected byte[] ESpaceBytes { get; private set; }

        protected virtual void AfterPublish(PerformanceLogManager logMngr, bool uploadSkipped) {}

        /// <summary>
        /// A null (unknown) answer counts toward MaxUnknownProcessStateRetries, with a 250 ms sleep
        /// after each call. True ends polling at once. Example: five unknown answers in a row
        /// trigger OnCheckProcessUnknownFinish and a false result after about 1.25 s of sleeping.
        /// </summary>
        private bool CheckProcessCycle(int versionId, CheckProcessServiceFunc serviceFunc, Step step)
        {
            bool? result = null;
            int currRetry = 0;
            IEnumerable<IMessage> msgs;
            do
            {
                // The service can return Unknown which means the process information was not read from ET.

                result = serviceFunc(versionId, out msgs);
                if (result == null)
                { 
                    currRetry++;
                }
                else if (result == true)
                {
                    break;
                }
                Thread.Sleep(ServerProcessOrchestrationConstants.MilisecondsBeetweenProcessChecking);

                if (result != null && result == true)
                { 
                    break;
                }
            }
            // Repeat while we do not know the process state or the process is in an error state. 
            while (currRetry < ServerProcessOrchestrationConstants.MaxUnknownProcessStateRetries);

            if (result == null)
            {
                OnCheckProcessUnknownFinish(step);
                return false;
            }

            // Only the last call's messages are judged, with any message whose text is exactly
            // "True" (bool.TrueString) skipped so the status reply itself is not treated as
            // output.
            return messageHandler.ProcessMessages(msgs, bool.TrueString);
        }

        public AbstractEspace1CPProcess(ProcessOrchestrationMessageHandler messageHandler, byte[] eSpaceBytes)
        {
            this.messageHandler = messageHandler;
            ESpaceBytes = eSpaceBytes;
        }

        public bool Execute(out int versionId)
        {
            using (var logMngr = CreatePerformanceLogManager())
            {
                logMngr.Start("1CP - end-to-end");

                int stepNum = InitialStep;
                bool uploadSkipped;

                AddStep(stepNum++, Step.Upload);
                // Upload gets callbacks to start and end its own timing section, so the subclass
                // decides which work is timed.
                var ret = Upload(delegate { logMngr.Start("1CP step - Upload"); }, () => logMngr.End(), out uploadSkipped,
                                out versionId, messageHandler);
                // A failed upload returns before any later step; versionId then holds whatever
                // Upload set.
                if (!ret)
                {
                    return false;
                }

                // Associate dependencies
                OnBeforeAssociateDependencies();
                logMngr.Start("1CP step - AssociateDependencies");
                var collectedMsgs = AssociateDependencies(versionId);
                logMngr.End();
                
                if (!messageHandler.ProcessMessages(collectedMsgs))
                {
                    return false;
                }
                
                // Compile 
                OnBeforeCompile();
                // This timing section stays open through the compilation poll, so it measures the
                // wait as well.
                logMngr.Start("1CP step - Compile");
                AddStep(stepNum++, Step.Compile);
                collectedMsgs = Compile(versionId);

                if (!messageHandler.ProcessMessages(collectedMsgs))
                {
                    return false;
                }
                // Any early return leaves through the using block, so logMngr is still disposed.
                if (!CheckProcessCycle(versionId, CheckCompilation, Step.Compile))
                {
                    return false;
                }
                logMngr.End();

                // Publish                
                logMngr.Start("1CP step - Publish");
                // stepNum is not incremented here because Deploy is the last numbered step.
                AddStep(stepNum, Step.Deploy);
                collectedMsgs = Deploy(versionId);                

                if (!messageHandler.ProcessMessages(collectedMsgs))
                {
                    return false;
                }

                if (CheckDeployProcess && !CheckProcessCycle(versionId, CheckDeploy, Step.Deploy))
                {
                    return false;
                }

                logMngr.End();
                // Runs only after every step has passed, and receives the upload's skipped flag.
                AfterPublish(logMngr, uploadSkipped);

                return true;
            }
        }

        /// <summary>
        /// Same as Execute(out int) but drops the version id.
        /// </summary>
        public bool Execute()
        {
            int versionId;
            return Execute(out versionId);
        }

    }
}
