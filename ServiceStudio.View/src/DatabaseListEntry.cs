/*
 * Holds one database row built from a string or int id, or from a catalog or REST record, and
 * converts back to either record type. The catalog conversion parses the stored string id back
 * into an int.
 */
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.Communication.ServiceCenter;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.View
{
    /// <summary>
    /// The Id is held as a string so it can come from either catalog (int) or REST (string)
    /// sources.
    /// </summary>
    public class DatabaseListEntry 
    {
        public string Id { get; private set; }
        /// <summary>
        /// Name is the only publicly settable field. Equality and hashing use it, so renaming an
        /// entry held in a hashed collection changes its hash.
        /// </summary>
        public string Name { get; set; }        
        public string Description { get; private set; }

        public DatabaseListEntry(string id, string name, string description)
        {            
            Id = id;
            Name = name;
            Description = description;
        }

        public DatabaseListEntry(int id, string name, string description)
        {
            Id = id.ToString();
            Name = name;
            Description = description;
        }

        /// <summary>
        /// Chains to the int constructor, so the catalog id is stored as its decimal text, for
        /// example 42 becomes "42".
        /// </summary>
        public DatabaseListEntry(DatabaseCatalogInfo catalogInfo) : this(catalogInfo.Id, catalogInfo.Name, catalogInfo.Description)
        {
        }

        public DatabaseListEntry(DatabaseInfo databaseInfo) : this(databaseInfo.Id, databaseInfo.Name, databaseInfo.Description)
        {
        }

        public override bool Equals(object obj)
        {
            var other = obj as DatabaseListEntry;
            // Equality compares Name only, and the hash likewise uses Name only.
            return other != null && other.Name == Name;
        }

        public override int GetHashCode()
        {
            return Name.SafeGetHashCode();
        }

        public DatabaseCatalogInfo ToCatalogInfo()
        {
            // int.Parse throws when Id is null or not an integer, such as a non-numeric id taken
            // from a REST record.
            DatabaseCatalogInfo dbInfo = new DatabaseCatalogInfo
            {
                Id = int.Parse(Id),
                Name = Name,
                Description = Description
            };
            return dbInfo;
        }

        public DatabaseInfo ToDatabaseInfo()
        {
            // A null Id becomes an empty string, so this record never carries a null id.
            DatabaseInfo dbInfo = new DatabaseInfo
            {
                Id = Id ?? string.Empty,
                Name = Name,
                Description = Description
            };
            return dbInfo;
        }
    }
}
