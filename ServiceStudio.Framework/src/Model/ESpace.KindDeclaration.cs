using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        public sealed partial class Kind : AbstractObjectKind<Kind>
        {
        }
    }
}
