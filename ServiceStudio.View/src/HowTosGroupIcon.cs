/*
 * Icon kinds, Learn or Documentation, for a group of how-to items.
 */
namespace ServiceStudio.View {

	public enum HowTosGroupIcon {
		Learn,
		Documentation
	}
}
