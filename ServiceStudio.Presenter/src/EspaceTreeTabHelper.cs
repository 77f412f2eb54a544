/*
 * Lists, enables and picks icons for the eSpace tree tabs, all keyed by tab name strings.
 * GetOrderedTabNames builds the names once from the string fields of
 * ModelFrameworkConstants.ESpaceTreeTabs and caches them. IsTabEnabled checks a name against the
 * current eSpace's kind, and GetTabIcon maps a name, segmentation kind and theme to an icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model;
using static ServiceStudio.Model.ScriptFlows;
using ServiceStudio.Presenter;

internal static class EspaceTreeTabHelper
{
	/// <summary>
	/// Null until the first call to GetOrderedTabNames fills it; every later call returns this same
	/// array.
	/// </summary>
	private static string[] _values;

	public static IEnumerable<string> GetOrderedTabNames()
	{
		string[] result;
		string[] array = _values;
		if (array == null)
		{
			// Reads every public field's value as a string, drops "TestCases" and "GraphQL", and
			// sorts by ESpaceTreeTabsOrder.GetOrder; a field that is not a string makes the cast
			// throw.
			result = (_values = (from x in from x in typeof(ModelFrameworkConstants.ESpaceTreeTabs).GetFields()
				select (string)x.GetValue(null)
				where (x != "TestCases" && x != "GraphQL")
				select x).OrderBy((string x) => ESpaceTreeTabsOrder.GetOrder(x)).ToArray());
		}
		else
		{
			result = array;
		}
		return result;
	}

	/// <summary>
	/// Screens is off for library eSpaces, Services is off for service eSpaces, and Tests follows
	/// AllowTests; any other name, even an unknown one, is enabled.
	/// </summary>
	public static bool IsTabEnabled(string item, ESpace currentESpace)
	{
		if (!(item == "Screens"))
		{
			if (item == "Services")
			{
				return !currentESpace.IsServiceEspace;
			}
			if (item == "Tests")
			{
				return currentESpace.AllowTests;
			}
			return true;
		}
		return !currentESpace.IsLibraryEspace;
	}

	/// <summary>
	/// tabType matters only for "Logic"; IsDark picks the "-dark" variant for every tab except
	/// Tutorial.
	/// </summary>
	public static ServiceStudio.Model.Icon GetTabIcon(string tabName, SegmentationKind tabType, bool IsDark)
	{
		if (tabName == "Screens")
		{
			if (!IsDark)
			{
				return ModelExtensions.ToIcon("folder-screens");
			}
			return ModelExtensions.ToIcon("folder-screens-dark");
		}
		if (tabName == "Logic")
		{
			switch (tabType)
			{
			case SegmentationKind.Processes:
				if (!IsDark)
				{
					return ModelExtensions.ToIcon("folder-processes");
				}
				return ModelExtensions.ToIcon("folder-processes-dark");
			case SegmentationKind.Decisions:
				if (!IsDark)
				{
					return ModelExtensions.ToIcon("folder-decisions");
				}
				return ModelExtensions.ToIcon("folder-decisions-dark");
			// These three kinds share the extensions icon, and any kind not named here falls to
			// the generic logic icon.
			case SegmentationKind.Extensions:
			case SegmentationKind.Integrations:
			case SegmentationKind.ExternalLibraries:
				if (!IsDark)
				{
					return ModelExtensions.ToIcon("folder-extensions");
				}
				return ModelExtensions.ToIcon("folder-extensions-dark");
			default:
				if (!IsDark)
				{
					return ModelExtensions.ToIcon("folder-espacelogic");
				}
				return ModelExtensions.ToIcon("folder-espacelogic-dark");
			}
		}
		if (tabName == "Data")
		{
			if (!IsDark)
			{
				return ModelExtensions.ToIcon("folder-espacedata");
			}
			return ModelExtensions.ToIcon("folder-espacedata-dark");
		}
		if (tabName == "Other")
		{
			if (!IsDark)
			{
				return ModelExtensions.ToIcon("folder-other");
			}
			return ModelExtensions.ToIcon("folder-other-dark");
		}
		if (tabName == "Tutorial")
		{
			return ((AbstractObjectKind)AbstractTutorialKind<ServiceStudio.Model.ScriptFlows.Tutorial.Kind>.Instance).Icon;
		}
		// Any name besides these six, such as "Services" or "Tests", ends here and throws.
		throw new InvalidOperationException("Invalid eSpace tree tab name " + tabName);
	}
}
