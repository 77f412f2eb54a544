/*
 * Extension helpers that decide when the strong-dependency model feature applies. A public element
 * outside a library eSpace reports a strong-dependency usage through the supplied callback. A
 * strong-dependency property becomes read-only when the server for the object's eSpace cannot use
 * that feature and the property's current value is false. Calls and built-in functions count as
 * eSpace-related when their name is one of three fixed names.
 */
using System;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model.PropertyDescriptors;
using Runtime = ServiceStudio.Runtime;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Framework.ModelFeatures.Extensions
{
    public static class ModelFeaturesExtensions
    {
        public static void AddStrongDependencyUsageIfNeeded(this ITopLevelReferenceableElement element, PropertyDescriptor propertyDescriptor, Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            // Elements in a library eSpace, and elements that are not public, never report the
            // usage.
            if (!element.OwnerESpace.IsLibraryEspace && element.Public)
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.StrongDependency, propertyDescriptor);
            }
        }

        public static bool IsReadOnlyInPropertiesWithStrongDependencies(this PropertyDescriptor prop, AbstractObject obj)
        {
            // The cast requires the property value to be a bool. When the feature is unsupported,
            // a property that is already true stays editable, while a false one is locked.
            return prop.ModelFeature == ServiceStudio.ModelFeatures.ModelFeatures.StrongDependency &&
                   !ServiceStudio.ModelFeatures.ModelFeatures.CanBeUsedInServerAndServiceStudio(ServiceStudio.ModelFeatures.ModelFeatures.StrongDependency, Runtime.Instance.GetServerCommunicationsProvider(obj.OwnerESpace)) &&
                   !(bool) prop.GetValue(obj);
        }

        public static bool IsEspaceRelatedBuiltinFunction(this CallFunction callFunction)
        {
            // Only calls referenced by name can qualify, and the check uses the displayed name
            // text; every other kind of reference returns false.
            return callFunction.Reference is ExpressionElementReferenceByName elementAsName && IsEspaceRelatedBuiltinFunction(elementAsName.DisplayValue);
        }
        
        public static bool IsEspaceRelatedBuiltinFunction(this ServiceStudio.Scope.BuiltinFunction builtinFunction)
        {
            return IsEspaceRelatedBuiltinFunction(builtinFunction.Name);
        }
        
        private static bool IsEspaceRelatedBuiltinFunction(string builtinFunctionName)
        {
            // The match uses IsOneOf against exactly these three names; any other built-in
            // function is not eSpace-related.
            return builtinFunctionName.IsOneOf("GetEntryEspaceName", "GetEntryEspaceId", "GetOwnerEspaceIdentifier");
        }
    }
}
