using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.TempListForTest
{
}
