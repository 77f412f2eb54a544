/*
 * Declares a disposable reader-writer lock that also has an exclusive-operation mode, entered,
 * tried and exited.
 */
using System;
using BridaNia.Model.Concurrency;

namespace ServiceStudio.Common.Concurrency;
public interface IModelLock : ITransferableReaderWriterLock, IDisposable
{
	void EnterExclusiveOperation();

	bool TryEnterExclusiveOperation();

	void ExitExclusiveOperation();
}
