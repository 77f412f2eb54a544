/*
 * Maps rows of the SQLite "Bundles" table: a string primary key, ComposedKey, plus a JsonData text
 * value.
 */
using SQLite;

namespace ServiceStudio.Plugins.Templates.Common.TemplatesStorage;

[Table("Bundles")]
internal class BundleDocument
{
    [PrimaryKey]
    public string? ComposedKey { get; set; }

    public string? JsonData { get; set; }
}
