/*
 * Checks a set of template objects and can pair each template's key with a preset key, then builds
 * instances through a caller-supplied delegate. The constructor requires at least one template,
 * all templates from the same eSpace, and, when keys are given, exactly one key per template.
 * CreateInstance looks up the template's key and hands the matching key, or null, to the delegate
 * along with the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Model {
	internal partial class TemplateInstantiationHelper {
		/// <summary>
		/// Creates the instance of a template under the given parent, with the preset key or null.
		/// </summary>
		internal delegate AbstractObject CreateInstanceDelegate(AbstractObject parent, ObjectKey key);

		internal CreateInstanceDelegate createInstance;

		readonly Dictionary<ObjectKey, ObjectKey> templateKeyToInstanceKey;

		public TemplateInstantiationHelper(IEnumerable<AbstractObject> templateObjects,
										   IEnumerable<ObjectKey> newObjectsKeys,
										   CreateInstanceDelegate createInstance) {
			if (templateObjects.IsEmpty())
				throw new ArgumentException("There must be at least one template object");

			if (!templateObjects.Select(t => t.OwnerESpace).Distinct().IsSingle())
				throw new ArgumentException("All template objects must be from the same eSpace");

			if (newObjectsKeys is not null) {
				if (newObjectsKeys.Count() != templateObjects.Count())
					throw new ArgumentException($"The number of keys ({newObjectsKeys.Count()}) must be equal to the " +
												$"number of template objects ({templateObjects.Count()})");
			
				// Keys are paired by position, so the first template gets the first key;
				// ToDictionary throws if two templates share a key.
				templateKeyToInstanceKey = templateObjects.ZipWith(newObjectsKeys).ToDictionary(kvp => kvp.First.Key, kvp => kvp.Second);
			}

			this.createInstance = createInstance;
		}

		public T CreateInstance<T>(T template, AbstractObject parent) where T : IObject {
			ObjectKey instanceKey = null;

			// With no keys given the map is null, and a template missing from the map also leaves
			// instanceKey null.
			templateKeyToInstanceKey?.TryGetValue(template.AsAbstractObject.Key, out instanceKey);
			
			// The cast through object lets any delegate result be cast to T, and throws at run
			// time if the created object is not a T.
			return (T)(object) createInstance(parent, instanceKey);
		}
	}
	
}
