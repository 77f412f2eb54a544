/*
 * Result of CheckAgainstServerVersion: a catalog id, a version comparison, a fragments string and
 * a publish id.
 */
using BridaNia.Communication;

namespace ServiceStudio.ServerCommunications.API
{
    public struct PublishedVersionResult
    {
        public int CatalogId;
        public IPublishVersionComparison VersionComparison;
        public string Fragments;
        public string PublishId;
    }
}
