/*
 * Declares CustomTabItem, a TabItem subclass that adds no members.
 */
namespace ServiceStudio.WPFExtensions {
	using System.Windows.Controls;
	using System.Windows;
	using BridaNia.RuntimeCommon;

	public class CustomTabItem : TabItem {
	}
}
