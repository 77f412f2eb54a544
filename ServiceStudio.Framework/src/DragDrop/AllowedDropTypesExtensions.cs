/*
 * Tests whether a drop type flag overlaps a set of allowed drop types; the tested flag must be
 * nonzero.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.UserSettings;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.DragDrop
{
	public static class AllowedDropTypesExtensions
	{
		public static bool IsSetIn(this AllowedDropTypes dropTypeToTest, AllowedDropTypes allowedDropTypes)
		{
			(dropTypeToTest != 0).MustBeTrue();
			return (dropTypeToTest & allowedDropTypes) != 0;
		}
	}
}
