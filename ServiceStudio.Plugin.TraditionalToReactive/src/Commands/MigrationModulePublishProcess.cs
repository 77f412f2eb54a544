/*
 * Publishes the module bytes held by the base class through a publish service, sending status text
 * to an optional callback before upload and before compile. InnerStart wraps the bytes in a
 * ModuleVersion, starts the publish with the given catalog id, and returns null with NeedsCatalog
 * set when the server asks for a catalog. CheckPublish sends status checks to the same service,
 * and the OnCheckProcessUnknownFinish hook sets UnknownStateExhausted.
 */
using BridaNia.Communication;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications.Pipeline;
using System;
using System.Threading;

namespace ServiceStudio.Commands {
    internal sealed class MigrationModulePublishProcess : BaseEspace1CPProcess {

        private IPublishService publishService;
        private int catalogId;
        /// <summary>
        /// May be null; the null-conditional calls below then skip status updates.
        /// </summary>
        private Action<string> setStatusMessage;

        private const string PublishingToServerStatus  = "Publishing to the server...";
        private const string CompilingDeployingStatus  = "Compiling and deploying...";

        public MigrationModulePublishProcess(
            ProcessOrchestrationMessageHandler messageHandler,
            byte[] eSpaceBytes,
            IPublishService publishService,
            int catalogId,
            Action<string> setStatusMessage) : base(messageHandler, eSpaceBytes) {

            this.publishService = publishService;
            this.catalogId = catalogId;
            this.setStatusMessage = setStatusMessage;
        }

        public bool NeedsCatalog { get; private set; }
        public bool UnknownStateExhausted { get; private set; }

        protected override void OnBeforeUpload()  => setStatusMessage?.Invoke(PublishingToServerStatus);
        protected override void OnBeforeCompile() => setStatusMessage?.Invoke(CompilingDeployingStatus);

        protected override void OnCheckProcessUnknownFinish(AbstractEspace1CPProcess.Step step) =>
            UnknownStateExhausted = true;

        protected override IPublishRequestResult InnerStart(CancellationToken cancellationToken) {

            var moduleVersion = new ModuleVersion(ESpaceBytes);
            var options = new PublishOptions {
                CommitMessage    = "Auto-published by Service Studio for Traditional to Reactive conversion",
                CheckServerVersion = false,
                CatalogId        = this.catalogId
            };

            var result = publishService.Start1CP(moduleVersion, options);

            // Comparing to true makes a null result fall through, so Start1CP's null is returned
            // unchanged rather than setting NeedsCatalog.
            if (result?.NeedsCatalog == true) {
                NeedsCatalog = true;
                return null;
            }

            return result;
        }

        protected override CheckPublishResult CheckPublish(IPublishRequestResult publishRequestResult)
            => this.publishService.CheckPublish(publishRequestResult);
    }
}
