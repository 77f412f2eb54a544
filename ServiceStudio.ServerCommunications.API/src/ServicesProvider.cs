/*
 * Groups the server service interfaces that callers reach through one provider object. Each
 * interface has a settable property. The protected copy constructor copies all ten references, so
 * a derived Clone can build a provider that shares the same service instances as its source.
 */
using System;

namespace ServiceStudio.ServerCommunications.API
{
    public abstract class ServicesProvider :
        ICloneable
    {
        public abstract object Clone();

        protected ServicesProvider()
        { }

        /// <summary>
        /// Only references are copied. Replacing a property on the copy does not affect the source,
        /// but calls on a shared service reach the same object.
        /// </summary>
        protected ServicesProvider(ServicesProvider cloneFrom)
        {
            // A null cloneFrom throws NullReferenceException on this first access.
            ServerCommonService = cloneFrom.ServerCommonService;
            ApplicationManagementService = cloneFrom.ApplicationManagementService;
            DataService = cloneFrom.DataService;
            DebuggerService = cloneFrom.DebuggerService;
            DownloadService = cloneFrom.DownloadService;
            LicensingService = cloneFrom.LicensingService;
            PersonalTestAreaService = cloneFrom.PersonalTestAreaService;
            PublishService = cloneFrom.PublishService;
            ReferencesService = cloneFrom.ReferencesService;
            TemplatesService = cloneFrom.TemplatesService;
        }

        #region Servers

        public IServerCommonService ServerCommonService { get; set; }

        public IApplicationManagementService ApplicationManagementService { get; set; }

        public IDataService DataService { get; set; }

        public IDebuggerService DebuggerService { get; set; }

        public IDownloadService DownloadService { get; set; }

        public ILicensingService LicensingService { get; set; }

        public IPersonalTestAreaService PersonalTestAreaService { get; set; }

        public IPublishService PublishService { get; set; }

        public IReferencesService ReferencesService { get; set; }

        public ITemplatesService TemplatesService { get; set; }

        #endregion
    }
}
