/*
 * Gives every theme of the owning eSpace as the candidates that a theme's name is compared with
 * for a same-type clash.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model.NameClashing {
    using ServiceStudio.Model.NewRuntime;

	/// <summary>
	/// Name clashing in I5 themes 
	/// </summary>
	/// <date>2012.02.17</date>
    /// <process>Model ESpace</process>
	public sealed class AbstractThemeNewRuntimeHandler : UniqueObjectNameOfSameTypeAbstractHandler< AbstractThemeNewRuntimeHandler, AbstractTheme  > {

		/// <summary>
		/// The search starts at OwnerESpace, not at parent, so themes are compared across the whole
		/// eSpace.
		/// </summary>
		protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(AbstractTheme clashAgainst, AbstractObject parent) {
			return clashAgainst.OwnerESpace.GetAllChildrenOfType<AbstractTheme>().Cast<AbstractObject>();
		}
    }

}
