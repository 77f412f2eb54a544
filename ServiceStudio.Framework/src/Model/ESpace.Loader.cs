using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using ServiceStudio.Common.Observability;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.Model
{
	partial class ESpace
	{
		#region Parser Related Code
		private partial class SignatureDeserializer : Loader<GlobalCompoundKey>
		{
			private readonly Func<IEnumerable<ObjectKey>, IEnumerable<ReferenceInfo>> loadSignatureInfo;
			private readonly Action<ObjectKey, int> telemetryReporter;
			private readonly Action<int, int>? progressReporter;
			private readonly ILogger? logger;
			// The keys given in this module to the elements of referenced modules, by their original keys.
			private readonly Dictionary<GlobalObjectKey, ObjectKey> originalKeysToKeysMappings;
			// Objects loaded by the current signature load, set up once it is over.
			private readonly ISSCollection<AbstractObject> recentlyLoadedObject;
			// Objects referred to but not (yet) found in a signature, with the referers waiting for them.
			private readonly Dictionary<ObjectKey, (AbstractObject Obj, GlobalCompoundKey CompoundKey, Queue<IReferer> Referers)> referedButNotLoadedObjects;
			// Objects whose referred module element is not available, with the key of that element.
			private readonly List<(AbstractObject, ObjectKey)> unavailableObjects;
			// The reference whose signature is being read.
			private Reference referenceBeingLoaded;

			public SignatureDeserializer(ESpace ownerESpace, 
				Func<IEnumerable<ObjectKey>, IEnumerable<ReferenceInfo>> loadSignatureInfo, 
				Action<ObjectKey, int> telemetryReporter,
				Action<int, int>? progressReporter = null,
				ILogger? logger = null)
			{
				// Each loader starts with empty key mappings, loaded-object sets and
				// pending-reference tables, so objects from one signature load never leak into
				// another.
				originalKeysToKeysMappings = new Dictionary<GlobalObjectKey, ObjectKey>();
				loadedObjects = Collections.CreateSSCollection(Array.Empty<AbstractObject>());
				recentlyLoadedObject = Collections.CreateSSCollection(Array.Empty<AbstractObject>());
				referedButNotLoadedObjects = new Dictionary<ObjectKey, (AbstractObject, GlobalCompoundKey, Queue<IReferer>)>();
				unavailableObjects = new List<(AbstractObject, ObjectKey)>();
				this.ownerESpace = ownerESpace;
				this.loadSignatureInfo = loadSignatureInfo;
				this.telemetryReporter = telemetryReporter;
				this.progressReporter = progressReporter;
				this.logger = logger;
			}


			/// <summary>
			/// Signatures from referenced modules can hold objects this version does not know; they
			/// are skipped instead of failing the whole load.
			/// </summary>
			protected override bool SkipUnknownObjects { get => true; }
		}
		#endregion
	}
}
