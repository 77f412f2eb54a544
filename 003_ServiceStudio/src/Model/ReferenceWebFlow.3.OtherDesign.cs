// Left out of the build (see ServiceStudio.Framework.csproj): the IParent<ReferenceWebTemplate> entry of the base list
// of ReferenceWebFlow (ReferenceWebFlow.3.cs), of another design: ReferenceWebTemplate is declared nowhere and none of
// the IParent members for it exists. Moved here unchanged.
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceWebFlow : IParent<ReferenceWebTemplate>
    {
    }
}
