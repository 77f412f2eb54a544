/*
 * A widget whose master entity and element type can be read and set.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ICompositeWidget : IWidget
    {
        AbstractEntity MasterEntity { get; set; }
        AbstractType ElementType { get; set; }
    }
}
