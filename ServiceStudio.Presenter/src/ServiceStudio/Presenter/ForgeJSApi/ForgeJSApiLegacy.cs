using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter.Forge;
using ServiceStudio.Presenter.ForgeJSApi.Enum;
using ServiceStudio.Presenter.ForgeJSApi.Json;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ServiceStudio.Presenter.ForgeJSApi
{
    public class ForgeJSApiLegacy
    {
        private readonly Func<IServerPagePresenter> _getServerPagePresenter;
        private readonly Action<string, string> _executeScript;

        private PackageOrchestrator _packageOrchestrator => _getServerPagePresenterRef.PackageOrchestrator;
        private IServerPagePresenter _presenter;
        private IServerPagePresenter _getServerPagePresenterRef
        {
            get
            {
                return _presenter ?? (_presenter = _getServerPagePresenter());
            }
        }

        public ForgeJSApiLegacy(Func<IServerPagePresenter> getServerPagePresenter, Action<string, string> executeScript)
        {
            _getServerPagePresenter = getServerPagePresenter;
            _executeScript = executeScript;
        }

        private void InvokeAsyncPublic(Func<string> jsCall, string callbackName)
        {
            Task.Run(() =>
            {
                // Get the information
                string data = ServiceStudio.Runtime.SafeExecute(ExceptionType.Forge, ex => ex.Message, jsCall, _getServerPagePresenterRef.As<ITopLevelPresenter>().GetPresenterContext());

                // Return to Javascript the call result - do it only if the calling was a callback invokation
                if (callbackName != null)
                {
                    _executeScript(callbackName, data);
                }
            });
        }


        /// <summary>
        /// This method is invoked from Javascript and calls the getEnvironmentInfo
        /// </summary>
        public void GetEnvironmentInfo(string callbackName)
        {
            InvokeAsyncPublic(GetEnvironmentInfoInternal, callbackName);
        }

        /// <summary>
        ///  This method is invoked from Javascript to get the user crdentials
        /// </summary>
        public void GetUserCredentials(string callbackName)
        {
            InvokeAsyncPublic(GetUserCredentialsInternal, callbackName);
        }

        /// <summary>
        /// This method is invoked from Javascript to get the forge user username
        /// </summary>
        public void GetForgeUserCredentials(string callbackName)
        {
            InvokeAsyncPublic(GetForgeUserCredentialsInternal, callbackName);
        }


        /// <summary>
        /// This method is invoked from Javascript to Install Application
        /// </summary>
        public void InstallApplication(string applicationDataInstall)
        {
            InvokeAsyncPublic(() => {
                if (!ServiceStudio.Runtime.Instance.RunningUnitTests)
                    _getServerPagePresenterRef.GetOwnerAggregatorWindow().ShowServerTab();

                var applicationDataInstallObject = ApplicationDataInstall.Parse(applicationDataInstall);

                if (applicationDataInstallObject != null)
                    _packageOrchestrator.QueueApplicationDependencies(applicationDataInstallObject, ApplicationInstallationSource.FromForge);
                else if (ServiceStudio.Runtime.Instance.RunningUnitTests)
                    throw new Exception("Use for testing");

                return null;
            }, null);
        }


        /// <summary>
        ///  This method is invoked from Javascript to Back To Server Tab
        /// </summary>
        public void BackToApplicationList()
        {
            InvokeAsyncPublic(BackToServerTabInternal, null);
        }

        /// <summary>
        /// This method is invoked from Javascript to Get Application Status
        /// </summary>
        public void GetApplicationStatus(string appKey, float version, string callbackName)
        {
            InvokeAsyncPublic(()=> 
            {
                return _packageOrchestrator.GetApplicationStatus(ObjectKey.Parse(appKey), (decimal)version).ToString();
            }, callbackName);
        }


        /// <summary>
        /// This method is invoked from Javascript to Check Dependency Status
        /// </summary>
        public void GetDependencyStatus(string applicationData, string callbackName)
        {
            InvokeAsyncPublic(() => 
            {
                var applicationDataObject = ApplicationData.Parse(applicationData);
                return JsonConvert.SerializeObject(_packageOrchestrator.CheckDependencyStatus(applicationDataObject));

            }, callbackName);
        }

        public string GetForgeURL()
        {
            return StringUtils.F(ForgeUrls.WebForgeAddress, OpenForgeFrom.ForgeTab);
        }

        /// <summary>
        ///  This method is invoked from Javascript to Get Definition Syncronization state
        /// </summary>
        public void DoSynchronization(string sync, string callbackName)
        {
            InvokeAsyncPublic(() =>
            {
                return _packageOrchestrator.DoSynchronization(Synchronization.Parse(sync)).ToJSon();
            }, callbackName);
        }


        // Internal

        /// <summary>
        /// Private method that calls the GetEnvironmentInfoInternal()
        /// </summary>
        private string GetEnvironmentInfoInternal()
        {
            string hostname, luvInfo, serviceStudioInfo, serverInfo, osStack, environmentMode, activationCode;
            DatabaseProviderKey dataProvider;
            _packageOrchestrator.GetEnvironmentInfo(out hostname, out luvInfo, out serverInfo, out serviceStudioInfo, out osStack, out dataProvider, out environmentMode, out activationCode);

            var environmentInfo = new EnvironmentInfo()
            {
                Hostname = hostname,
                DBStack = dataProvider == null ? string.Empty : dataProvider.Serialize(),
                LUV_Info = luvInfo,
                Server_Info = serverInfo,
                OSStack = osStack,
                SS_Info = serviceStudioInfo,
                ActivationCode = activationCode,
                EnvironmentMode = environmentMode,
                SupportedCapabilities = _packageOrchestrator.GetSupportedCapabilitiesLegacy().ToArray(),
                SupportedCapabilitiesFullInfo = _packageOrchestrator.GetSupportedCapabilitiesFullInfo().ToArray()
            };

            return environmentInfo.ToJSon();
        }


        /// <summary>
        /// Private method that calls the GetUserCredentialsInternal()
        /// </summary>
        private string GetUserCredentialsInternal()
        {
            string username, password;
            _packageOrchestrator.GetUserCredentials(out username, out password);

            var userCredentials = new UserCredentials()
            {
                Username = username,
                Password = password
            };

            return userCredentials.ToJSon();
        }

        /// <summary>
        /// Private method that calls the GetForgeUserCredentialsInternal()
        /// </summary>
        private string GetForgeUserCredentialsInternal()
        {
            string username, password;
            _packageOrchestrator.GetForgeUserCredentials(out username, out password);

            var userCredentials = new UserCredentials()
            {
                Username = username,
                Password = password
            };

            return userCredentials.ToJSon();
        }

        /// <summary>
        /// Private method that returns to the server tab
        /// </summary>
        private string BackToServerTabInternal()
        {
            if (!ServiceStudio.Runtime.Instance.RunningUnitTests)
                _getServerPagePresenterRef.GetOwnerAggregatorWindow().ShowServerTab();

            return null;
        }
    }
}
