/*
 * Maps rows of the SQLite "SchemaInfo" table: an integer primary key Id and a SchemaHash string.
 */
using SQLite;

namespace ServiceStudio.Plugins.Templates.Common.TemplatesStorage;

[Table("SchemaInfo")]
internal class SchemaInfoEntity
{
    [PrimaryKey]
    public int Id { get; set; }

    public string? SchemaHash { get; set; }
}
