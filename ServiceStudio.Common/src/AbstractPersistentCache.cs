/*
 * Keeps one object of type T in memory and persists it as JSON in a file at a fixed path. The
 * constructor loads that file, and the cache ends up as a fresh new T() when it is missing,
 * disabled or unreadable. Code that changes cache sets isDirty under lockObject. Save then writes
 * only when isDirty is set, unless it is given an alternative path. The same serializer settings
 * are built for every file load, file save and in-memory byte export, so all three use one JSON
 * shape.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace ServiceStudio.Common
{
	public abstract class AbstractPersistentCache<T> where T : class, new()
	{
		protected readonly string cacheId;
		protected readonly string path;
		protected T cache;
		/// <summary>
		/// Only a Save to the main path that finishes without an exception clears this flag.
		/// </summary>
		protected bool isDirty;
		protected readonly object lockObject = new();

		/// <summary>
		/// Loading happens here, so any override of IsDisabled or GetConverters runs before the
		/// derived constructor body has set its own fields.
		/// </summary>
		public AbstractPersistentCache(string cacheId, string path)
		{
			this.cacheId = cacheId;
			this.path = path;
			TryLoad(path);
		}

		protected virtual bool IsDisabled => false;
		protected abstract void LogException(Exception e);
		protected virtual void OnAfterSave(string alternativePath = null) { }

		public bool IsModified
		{
			get
			{
				lock (lockObject)
				{
					return isDirty;
				}
			}
		}

		public virtual void Save(string alternativePath = null)
		{
			if (IsDisabled) {
				return;
			}

			lock (lockObject)
			{
				// A save to an alternative path always writes, even when nothing changed, and
				// leaves isDirty as it was.
				if (!isDirty && alternativePath == null) {
					return;
				}

				try
				{
					using (var file = File.Create(alternativePath ?? path))
					{
						var serializer = JsonSerializer.Create(GetSettings());

						using (var sw = new StreamWriter(file))
						using (var writer = new JsonTextWriter(sw))
						{
							serializer.Serialize(writer, cache);
							writer.Flush();
							// The hook runs after the JSON has been flushed but while the file is
							// still open.
							OnAfterSave(alternativePath);
							if (alternativePath == null)
							{
								isDirty = false;
							}
						}
					}
				}
				catch (Exception e)
				{
					// Failures are only logged; isDirty stays set, so a later Save tries again.
					LogException(e);
				}
			}
		}

		public byte[] GetCacheContent()
		{
			try
			{
				using (var file = new MemoryStream())
				{
					var serializer = JsonSerializer.Create(GetSettings());

					using (var sw = new StreamWriter(file))
					using (var writer = new JsonTextWriter(sw))
					{
						serializer.Serialize(writer, cache);
						writer.Flush();
						// The bytes are taken after Flush so they include everything the JSON
						// writer had buffered.
						return file.ToArray();
					}
				}
			}
			catch (Exception e)
			{
				LogException(e);
				return Array.Empty<byte>();
			}
		}

		[System.Diagnostics.DebuggerNonUserCode]
		public void TryLoad(string path) {
			try
			{
				if (IsDisabled || !File.Exists(path))
				{
					return;
				}

				using (var file = File.OpenRead(path))
				{
					var serializer = JsonSerializer.Create(GetSettings());

					using (var sr = new StreamReader(file))
					using (var reader = new JsonTextReader(sr))
					{
						try
						{
							// A reader error with the message below leaves cache null for the
							// finally block to replace. Any other parse error reaches the outer
							// catch, which logs it and keeps whatever cache already held.
							cache = serializer.Deserialize<T>(reader);
						}
						catch (JsonReaderException jre) when (jre.Message.StartsWith("Unexpected character encountered while parsing value"))
						{
							// if there is no content, just initialize the object bellow
							cache = null;
						}
					}
				}
			}
			catch (FileLoadException e)
			{
				// A load failure throws away any partially loaded value, so the finally block
				// starts from an empty T.
				LogException(e);
				cache = null;
			}
			catch (Exception e)
			{
				LogException(e);
			}
			finally
			{
				// Whichever path was taken, cache is never null once loading ends.
				cache ??= new T();
			}
		}

		private JsonSerializerSettings GetSettings()
		{
			// TypeNameHandling.Objects writes a $type for each object, so derived types inside T
			// come back as themselves. PreserveReferencesHandling writes $id and $ref markers, so
			// an object that is shared is stored once.
			return new JsonSerializerSettings
			{
				TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
				TypeNameHandling = TypeNameHandling.Objects,
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				PreserveReferencesHandling = PreserveReferencesHandling.Objects,
				Converters = GetConverters()
			};
		}

		/// <summary>
		/// Override this to add converters; a new list is asked for each time settings are built.
		/// </summary>
		protected virtual IList<JsonConverter> GetConverters()
		{
			return new List<JsonConverter>();
		}

		private class TypeNameConverter : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				return typeName.Contains("AbstractPersistentCache`1")
					? typeof(AbstractPersistentCache<T>)
					: Type.GetType(typeName);
			}
		}
	}
}
