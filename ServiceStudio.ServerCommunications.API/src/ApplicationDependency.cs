/*
 * Holds an application's key, names, icon, kind, database name and access flags. ToApplicationInfo
 * in ApplicationInfo.cs turns it into an ApplicationInfo.
 */
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.ServerCommunications.API
{
    public class ApplicationDependency 
    {
        public ObjectKey Key { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public SegmentationKind? ApplicationKind { get; set; }
        public byte[] Icon { get; set; }
        public decimal ForgeBaseVersion { get; set; }
        public string FrontOfficeESpaceName { get; set; }
        public string BackOfficeESpaceName { get; set; }
        /// <summary>
        /// ToApplicationInfo does not copy DatabaseName or HasFullControl, so these two values
        /// exist only on this type.
        /// </summary>
        public string DatabaseName { get; set; }
        public bool HasFullControl { get; set; }
        public bool IsIsolated { get; set; }
    }
}
