// Left out of the build (see ServiceStudio.Framework.csproj): CreateInstanceInParent(IParent<AbstractReferenceNRWebWidget>)
// of NRWebWidgets.ReferencePlaceholderArgument.Kind, of another design: no base kind declares it and no constructor of
// ReferencePlaceholderArgument takes that parent. Moved here unchanged from ReferencePlaceholderArgument.Kind.cs.
namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferencePlaceholderArgument
        {
            public sealed partial class Kind
            {
                /// <summary>
                /// Reference Instantiation.
                /// </summary>
                public override AbstractReferenceNRWebWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceNRWebWidget> parent)
                {
                    // Unlike the key-based paths, this places a new argument directly under a
                    // parent that holds reference web widgets.
                    return new ReferencePlaceholderArgument(parent);
                }
            }
        }
    }
}
