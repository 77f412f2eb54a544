/*
 * Records client entity selection metrics: whether all attributes or the password were selected at
 * submit time or at any point, and per-entity counts of attributes available and selected.
 */
namespace ServiceStudio.View
{
    public struct ClientEntityMetricParameters
    {
        public bool submittedWithAllAttributesSelected { get; set; }

        public bool submittedWithPasswordSelected { get; set; }

        public bool hasAllAttributesSelectedSometime { get; set; }

        public bool hasPasswordSelectedSometime { get; set; }

        public ClientEntityEntitySelection[] selection { get; set; }
    }

    public struct ClientEntityEntitySelection
    {
        public string name { get; set; }

        /// <summary>
        /// The counts are stored as doubles.
        /// </summary>
        public double attributesAvailable { get; set; }

        public double attributesSelected { get; set; }
    }
}
