/*
 * Extends the tracked lock wrapper to the exclusive-operation calls, recording them with the
 * default Exclusive permission. Each call is forwarded to the inner lock first. The try variant
 * records a tentative entry only when the inner call succeeds.
 */
using BridaNia.Model.Concurrency;

namespace ServiceStudio.Common.Concurrency.Tracking;

public class TrackedModelLock : TrackedTransferableReaderWriterLock, IModelLock {

	private readonly IModelLock innerLock;

	public TrackedModelLock(IModelLock innerLock, string lockId): base(innerLock, lockId) {
		this.innerLock = innerLock;
	}

	public void EnterExclusiveOperation() {
		innerLock.EnterExclusiveOperation();
		TrackEnterLock();
	}

	public bool TryEnterExclusiveOperation() {
		var result = innerLock.TryEnterExclusiveOperation();
		if (result) {
			TrackEnterLock(wasTentativeAcquisition: true);
		}
		return result;
	}

	public void ExitExclusiveOperation() {
		innerLock.ExitExclusiveOperation();
		TrackExitLock();
	}
}
