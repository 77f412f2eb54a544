#pragma warning disable 1591

using System;

namespace ServiceStudio.FeatureManagement.FeatureManagement {
    /// <summary>
    /// Requests Soap interface
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://AppCatalogBO/FeatureManagement/", ConfigurationName="FeatureManagement.FeatureManagementSoap")]
    public interface FeatureManagementSoap {
        [System.ServiceModel.OperationContractAttribute(Action="http://AppCatalogBO/FeatureManagement/GetFeatureList", ReplyAction="*")]
        GetFeatureListResponse GetFeatureList(GetFeatureListRequest request);
    }
}
