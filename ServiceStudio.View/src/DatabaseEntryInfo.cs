using BridaNia.Communication.ServiceCenter;

namespace ServiceStudio.View
{
    /// <summary>
    /// Represents a database entry to be used to bind to the GUI.
    /// </summary>
    public class DatabaseEntryInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// The numeric Id is the form that DatabaseCatalogInfo uses.
        /// </summary>
        public DatabaseEntryInfo(int id, string name, string description)
        {
            Id = id;
            Name = name;
            Description = description;
        }

        /// <summary>
        /// Converts the <see cref="DatabaseEntryInfo"/> to its <see cref="DatabaseCatalogInfo"/> representation.
        /// </summary>
        public DatabaseCatalogInfo ToCatalogInfo()
        {
            return new DatabaseCatalogInfo
            {
                Id = Id,
                Name = Name,
                Description = Description
            };
        }
    }
}
