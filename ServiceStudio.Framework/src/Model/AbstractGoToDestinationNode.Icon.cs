// A member cut from AbstractGoToDestinationNode.cs: an Icon override of another design, which composes the destination's icon into the
// node's icon with an image API that exists nowhere (Icon.OverlayIcon, Icon.Resize, IDestinationWithUrl.GetDestinationIcon; the
// built Icon carries an image file and an overlay file only, see Icon.WithOverlay). Left out of the build.
namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public abstract partial class AbstractGoToDestinationNode
        {
		    public override Icon Icon {
		        get {
                    // Without a destination the plain icon is shown. Otherwise the destination's
                    // icon is shrunk to 12 and overlaid at offset 4,4.
                    if ( GetDestination() == null || IsDisconnected( GetDestination()) ) return base.Icon;
		            return base.Icon.OverlayIcon( GetDestination().GetDestinationIcon().Resize( 12 ), 4, 4  );
		        }
		    }
        }
    }
}
