/*
 * Stream-based storage at a settable path, with callback reads, writes and an existence check.
 */
using System;
using System.IO;

public interface IStorage {
	string StoragePath { get; set; }

	void Dispose();

	void Read(Action<Stream> reader);

	T Read<T>(Func<Stream, T> reader);

	void Write(Action<Stream> writer);

	bool FilePathExists();
}
