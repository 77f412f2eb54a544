#region Using Directives

using BridaNia.Communication;

using ServiceStudio.ServerCommunications.API;

using System.Threading;

#endregion

namespace ServiceStudio.ServerCommunications.Pipeline
{
    /// <summary>
    /// This class implements abstract method <c>InnerExecute</c> and defines two new differently abstract methods.
    /// Calls method <c>InnerStart</c> and <c>CheckPublish</c>
    /// </summary>
    public abstract class BaseEspace1CPProcess : AbstractEspace1CPProcess
    {
        #region Private Members
        /// <summary>
        /// Setting this through PublishRequestResult also copies its VersionId into VersionID.
        /// </summary>
        private IPublishRequestResult publishRequestResult; 
        #endregion
        #region Protected methods        

        /// <summary>
        /// Starts the process and return the publish result.
        /// </summary>
        /// <param name="cancellationToken">Infromation if process should be canceled</param>
        /// <returns>result of the publish operation </returns>
        protected abstract IPublishRequestResult InnerStart(CancellationToken cancellationToken);

        /// <summary>
        /// Checks the status of the process pointed by <c>publishRequestResult</c>
        /// </summary>
        protected abstract CheckPublishResult CheckPublish(IPublishRequestResult publishRequestResult);

        #endregion
        #region Public methods

        public IPublishRequestResult PublishRequestResult { get => publishRequestResult;
            private set
            {
                publishRequestResult = value;
                if (value == null) return;
                VersionID = publishRequestResult.VersionId;
            }
        }


        /// <summary>
        /// Calls <c>InnerStart</c> method and processes the resulting messages using the messageHandler.
        /// </summary>
        /// <param name="cancellationToken">Infromation if process should be canceled</param>
        /// <returns>the publish result returned by <c>InnerStart</c></returns>
        protected IPublishRequestResult Start(CancellationToken cancellationToken)
        {
            // InnerStart may return null; messages are processed only when some are present, and
            // null is passed on to the caller.
            var publishResult = InnerStart(cancellationToken);
            if (publishResult?.Messages != null)
            {
                messageHandler.ProcessMessages(publishResult.Messages, messagesToIgnore);
            }
            return publishResult;
        }

        protected override void OnNewMessage(IMessage msg)
        {
            // A "to_deploy" message moves the step to Deploy once, so the deploy rule in
            // CheckProcessCycle applies to the polls that follow.
            if (CurrentStep != Step.Deploy && msg.Id == "to_deploy")
            {
                AddStep(Step.Deploy);
            }
            base.OnNewMessage(msg);
        }
        #endregion

        public BaseEspace1CPProcess(ProcessOrchestrationMessageHandler messageHandler, byte[] eSpaceBytes) : base(messageHandler, eSpaceBytes)
        {
        }

        /// <summary>
        /// Implementation of the abstract method, calls <c>Start</c> and stores the result in "PublishRequestResult", if
        /// succeds calls <c>CheckProcessCycle</c>, calls <c>OnAfterPublish()</c>.
        /// </summary>
        protected override bool InnerExecute(CancellationToken token)
        {
            // The order is Upload, then Compile. Deploy is entered only through a "to_deploy"
            // message during polling.
            OnBeforeUpload();
            AddStep(Step.Upload);
            var newPubResult = Start(token);
            // Stored before any check, so VersionID is set even when the upload then fails.
            PublishRequestResult = newPubResult;

            if (PublishRequestResult == null || token.IsCancellationRequested) return false;
            // On upload errors the method stops here, and neither OnBeforeCompile nor polling
            // runs.
            if (PublishRequestResult.HasErrors) return false;
            OnBeforeCompile();

            AddStep(Step.Compile);
            if (!CheckProcessCycle(PublishRequestResult, CheckPublish, token))
            {
                return false;
            }

            OnAfterPublish();
            return true;
        }

    }
}
