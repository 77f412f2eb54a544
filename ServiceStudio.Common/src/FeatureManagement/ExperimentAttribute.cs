/*
 * Marker attribute that takes a feature-toggle key; it exposes no members.
 */
using System;

namespace ServiceStudio.Common.FeatureManagement
{
    public class ExperimentAttribute : Attribute
    {
        public ExperimentAttribute(string featureToggleKey)
        { }
    }
}
