/*
 * Pairs a feature's string identifier with a Guid; both values are fixed at construction and never
 * checked.
 */
using System;

namespace ServiceStudio.Common.FeatureManagement
{
    public class FeatureUuidMapping
    {
        public FeatureUuidMapping(string id, Guid uuid)
        {
            Id = id;
            Uuid = uuid;
        }

        public string Id { get; }
        public Guid Uuid { get; }
    }
}
