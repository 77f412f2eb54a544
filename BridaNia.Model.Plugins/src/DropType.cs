/*
 * Enumerates kinds of drop operation, such as Move, Copy and Replace.
 */
namespace BridaNia.Model.Plugins
{
    public enum DropType
    {
        Open,
        Move,
        Copy,
        Create,
        LinkCreate,
        LinkUpdate,
        Replace,
        ForceDropOnContent
    }
}
