/*
 * Abstract journey: a Guid identity plus an expiry rule that each subclass defines.
 */
using System;
using System.Xml.Serialization;

namespace ServiceStudio.UserSettings
{
    /// <summary>
    /// Lets XmlSerializer write and read a DataIntegrationJourney wherever an AbstractJourney is
    /// declared.
    /// </summary>
    [XmlInclude(typeof(DataIntegrationJourney))]
    public abstract class AbstractJourney
    {
        public abstract bool IsExpired { get; }

        public Guid Id { get; set; }
    }
}
