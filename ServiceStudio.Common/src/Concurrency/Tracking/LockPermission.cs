/*
 * Lists the permission kinds recorded per tracked lock; Exclusive is 0.
 */
namespace ServiceStudio.Common.Concurrency.Tracking;

public enum LockPermission {
	Exclusive,
	Read,
	Write,
	UpgradeableRead,
	None
}
