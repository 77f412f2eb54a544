/*
 * Maps rows of the SQLite "Servers" table: a string primary key, Hostname, plus a JsonData text
 * value.
 */
using SQLite;

namespace ServiceStudio.Plugins.Templates.Common.TemplatesStorage;

[Table("Servers")]
internal class ServerDocument
{
    [PrimaryKey]
    public string? Hostname { get; set; }

    public string? JsonData { get; set; }
}
