/*
 * Picks the creator for a specification by priority: any external references first, then more than
 * one endpoint, then more than one method, else the plain RestClientCreator. For example, one
 * endpoint and three methods gives RestClientChooseMethodsCreator.
 */
using System.Linq;

namespace ServiceStudio.Plugin.REST.UI.RestClientCreators {
    static class RestClientCreatorFactory {
        public static IRestClientCreator CreateRestClientCreator(ISwaggerInfo swaggerInfo) {
            if (swaggerInfo.ExternalReferences != null && swaggerInfo.ExternalReferences.Any()) {
                return new RestClientWithExternalRefsCreator(swaggerInfo);
            }
            if (swaggerInfo.Endpoints is not null && swaggerInfo.Endpoints.Count() > 1) {
                return new RestClientWithEndpointsCreator(swaggerInfo);
            }
            if (swaggerInfo.Methods != null && swaggerInfo.Methods.Count() > 1) {
                return new RestClientChooseMethodsCreator();
            }
            return new RestClientCreator();
        }
    }
}
