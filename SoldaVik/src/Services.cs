/*
 * Bundles the dependencies handed to an updater manager. The full constructor chains to the
 * one-argument constructor for the task-scheduler environment and then sets the rest. The
 * one-argument form alone leaves every other property null, which is how register and unregister
 * runs are built and what ComputeComponentPaths checks through Settings.
 */
using SoldaVik.Logging;
using SoldaVik.Security;
using SoldaVik.UpdatesService;

namespace SoldaVik
{
    internal class Services
    {
        public IFileSystemEnvironment FileSystemEnvironment { get; }

        public IUpdatesServiceCommunicationsProvider CommunicationsProvider { get; }
        
        public ISecurityOperationsProvider SecurityOpsProvider { get; }

        public IParser Parser { get; }

        public IProcessEnvironment ProcessEnvironment { get; }

        public ISettings Settings { get; }

        public ILogger Logger { get; }

        public ITaskSchedulerEnvironment TaskSchedulerEnvironment { get; }

        /// <summary>
        /// taskSchedulerEnvironment is optional and stays null if omitted.
        /// </summary>
        public Services(IFileSystemEnvironment fileSystemEnvironment, IUpdatesServiceCommunicationsProvider communicationsProvider, ISecurityOperationsProvider securityOperationsProvider, IParser parser, IProcessEnvironment processEnvironment, ISettings settings, ILogger logger, ITaskSchedulerEnvironment taskSchedulerEnvironment = null)
            :this(taskSchedulerEnvironment)
        {
            FileSystemEnvironment = fileSystemEnvironment;
            CommunicationsProvider = communicationsProvider;
            SecurityOpsProvider = securityOperationsProvider;
            Parser = parser;
            ProcessEnvironment = processEnvironment;
            Settings = settings;
            Logger = logger;
        }

        public Services(ITaskSchedulerEnvironment taskSchedulerEnvironment)
        {            
            TaskSchedulerEnvironment = taskSchedulerEnvironment;
        }
    }
}
