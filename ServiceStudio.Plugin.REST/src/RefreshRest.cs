/*
 * Compares the REST actions that existed before a refresh with the methods the refresh produced,
 * and builds a list from the result. SetActionsBeforeRefresh must run before
 * SetMethodsDifferenceAfterRefresh. That method matches each new method by path and HTTP verb, and
 * it consumes the old entry it matches. New methods get state None and are preselected for import
 * only when they matched. Old actions left unmatched are appended as Removed.
 * GetMethodsAfterRefresh returns that list, or null before the difference is computed.
 */
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.ModelDefinition;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Plugin.REST.RESTMethod;

namespace ServiceStudio.Plugin.REST
{
    public class RefreshRest
    {
        private List<MethodDefinition> actionsBeforeRefresh;
        private List<RESTMethod> methodsAfterRefresh;
        private readonly bool isTest;

        public RefreshRest(bool isTest)
        {
            actionsBeforeRefresh = null;
            methodsAfterRefresh = null;
            this.isTest = isTest;
        }

        /// <summary>
        /// Cuts everything from the first '?', so "/users?id=1" becomes "/users". A path without
        /// '?' is left unchanged.
        /// </summary>
        public static void RemoveQueryStringFromUrl(ref string urlPath)
        {
            int indexOf = urlPath.IndexOf('?');
            if (indexOf != -1)
            {
                urlPath = urlPath.Remove(indexOf);
            }
        }

        internal void SetActionsBeforeRefresh(List<ICustomAction> actionsList)
        {
            actionsBeforeRefresh = new List<MethodDefinition>();

            foreach (ICustomAction action in actionsList)
            {
                string urlPath = RestActionDescriptor.URLPathProperty.GetValue(action);
                RemoveQueryStringFromUrl(ref urlPath);
                actionsBeforeRefresh.Add(new MethodDefinition(action.Name, urlPath, RestActionDescriptor.HTTPMethodProperty.GetValue(action)));
            }
        }

        public List<RESTMethod> GetMethodsAfterRefresh()
        {
            return methodsAfterRefresh;
        }

        internal void SetMethodsDifferenceAfterRefresh(IEnumerable<RESTMethod> newMethods)
        {
            methodsAfterRefresh = new List<RESTMethod>();

            foreach (RESTMethod method in newMethods)
            {
                MethodState methodState;
                bool isInExistingMethods = false;
                // Compares the old path, stripped of its query, to method.Path as given. Only the
                // first match is taken and removed, so two new methods with the same path and verb
                // consume at most one old action.
                MethodDefinition actionDefinition = actionsBeforeRefresh.FirstOrDefault(x => x.UrlPath == method.Path && x.HTTPMethod == method.HTTPMethod);
                if (actionDefinition != null)
                {
                    actionsBeforeRefresh.Remove(actionDefinition);
                    isInExistingMethods = true;
                }
                // State is None for every new method, whether or not it matched an old action.
                methodState = MethodState.None;
                RESTMethod newRestMethod = new RESTMethod
                {
                    Id = method.Id,
                    Name = method.Name,
                    Path = method.Path,
                    State = methodState,
                    ToImport = isInExistingMethods
                };
                methodsAfterRefresh.Add(newRestMethod);
            }
            // Entries still in actionsBeforeRefresh had no counterpart among the new methods.
            foreach (MethodDefinition methodDefinition in actionsBeforeRefresh)
            {
                RESTMethod methodsAfterRefresh = new RESTMethod
                {
                    Name = methodDefinition.Name,
                    Path = methodDefinition.UrlPath,
                    State = MethodState.Removed,
                    ToImport = false
                };
                this.methodsAfterRefresh.Add(methodsAfterRefresh);
            }
            //for testing purpose
            if (isTest)
            {
                // In test mode, every None entry is preselected for import, including ones that
                // matched no existing action.
                ChangeCheckInNewMethods();
            }
        }

        private void ChangeCheckInNewMethods()
        {
            foreach (var item in methodsAfterRefresh.Where(m => m.State == MethodState.None))
            {
                item.ToImport = true;
            }
        }
    }
}
