using ServiceStudio.DebuggerInterface;

namespace ServiceStudio.Model.Interfaces
{
}
