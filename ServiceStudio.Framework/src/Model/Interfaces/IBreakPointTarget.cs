
namespace ServiceStudio.Model.Interfaces
{
}
