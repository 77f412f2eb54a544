using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.NewRuntime;

namespace ServiceStudio.Model.NameClashing {
	/// <summary>
	/// Name clashing in I5 themes 
	/// </summary>
	/// <date>2012.02.17</date>
    /// <process>Model ESpace</process>
	public sealed class AbstractThemeNewRuntimeHandler : UniqueObjectNameOfSameTypeAbstractHandler< AbstractThemeNewRuntimeHandler, AbstractTheme  > {

		/// <summary>
		/// Themes are unique across all themes anywhere in the module.
		/// </summary>
		protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(AbstractTheme clashAgainst, AbstractObject parent) {
			return clashAgainst.OwnerESpace.GetAllChildrenOfType<AbstractTheme>().Cast<AbstractObject>();
		}
    }

}
