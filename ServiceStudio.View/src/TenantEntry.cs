/*
 * Mutable value type pairing a tenant's display name and numeric id with a checked flag.
 */
namespace ServiceStudio.View;

public struct TenantEntry {

	public string DisplayName;
	public int TenantId;
	public bool IsChecked;

	public TenantEntry(string displayName, int tenantId, bool isChecked) {
		DisplayName = displayName;
		TenantId = tenantId;
		IsChecked = isChecked;
	}

}
