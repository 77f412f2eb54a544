using static global::ServiceStudio.Model.Nodes;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using System;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// And ABQ query requires that the query be persisted, which means, it needs to be located under a Module. If the
    /// ExecuteQuery node is inside a TestCase, it is not possible to have the correct representation because the Query string
    /// would not be known, therefore a descriptor is added.
    /// </summary>
    public class ExecuteQueryQueryPropertyDescriptor : ModelObjectPropertyDescriptor<TestNodes.ExecuteQuery, AbstractQuery>
    {
        public ExecuteQueryQueryPropertyDescriptor(PropertyDescriptorInfo info, Func<TestNodes.ExecuteQuery, PropertyMetadata> metadataGetter,
            Func<TestNodes.ExecuteQuery, AbstractQuery> propertyGetter, Action<TestNodes.ExecuteQuery, AbstractQuery> propertySetter) : base(info, metadataGetter, propertyGetter, propertySetter)
        {
        }

        public override AbstractObject GetPredefinedValuesRoot(TestNodes.ExecuteQuery obj)
        {
            return obj.OwnerESpace;
        }

        /// <summary>
        /// Queries that sit inside a test case or a test stub are not valid targets.
        /// </summary>
        protected override bool InnerIsValid(TestNodes.ExecuteQuery obj, AbstractQuery value)
        {
            // Check if the query is inside a TestCase
            return !(value.Parent is TestFlows.AbstractTestCase) && !(value.Parent is TestFlows.TestStub);
        }

        /// <summary>
        /// No dropdown is offered; the query is set by other means.
        /// </summary>
        protected override bool HasPredefinedValuesIgnoringProviders(TestNodes.ExecuteQuery obj)
        {
            return false;
        }

        protected override string InnerGetStringRepresentation(TestNodes.ExecuteQuery obj, AbstractQuery propValue,
            global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            if (propValue == null)
            {
                return base.InnerGetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
            }
            else
            {
                string result  = string.Empty;
                // Builds a backslash-separated path from the top folder down to the query, e.g.
                // "Folder\Sub\Query"; for a query that is not under an ESpace the walk stops at
                // the root.
                for(AbstractObject path = propValue; path != null && !(path is ESpace); path = path.GetParent())
                {
                    if (StringUtils.IsEmpty(result))
                    {
                        result = path.DisplayName;
                    }
                    else
                    {
                        result = path.DisplayName + '\\' + result;
                    }
                }
                return result;
            }
        }
    }
}
