/*
 * Builds a description of a model as plain lists: a Model holds ModelClass entries in the order
 * they were added, and each ModelClass keeps its properties, collections and runtime properties in
 * three separate lists. The overloaded Add methods fill those lists, and the compiler picks the
 * overload from the argument's static type. Nothing is checked, so duplicates and nulls are kept
 * as given.
 */
using System.Collections;
using System.Collections.Generic;

namespace BridaNia.Model.Checker {
    /// <summary>
    /// The model checker's description of a model: its classes, each with its properties, collections
    /// and runtime properties (the code generator builds one in ModelDefinition.GetCurrentModel).
    /// </summary>
    public class Model : IEnumerable<ModelClass> {
        private readonly List<ModelClass> classes = new List<ModelClass>();

        public void Add(ModelClass modelClass) {
            classes.Add(modelClass);
        }

        /// <summary>
        /// This returns the list's own enumerator, so adding a class while a foreach over the model
        /// is running throws InvalidOperationException on the next step.
        /// </summary>
        public IEnumerator<ModelClass> GetEnumerator() {
            return classes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    public class ModelClass {
        private readonly List<ModelProperty> properties = new List<ModelProperty>();
        private readonly List<ModelCollection> collections = new List<ModelCollection>();
        private readonly List<ModelRuntimeProperty> runtimeProperties = new List<ModelRuntimeProperty>();

        public string Name { get; set; }
        public string ModelFeature { get; set; }

        /// <summary>
        /// Each of these returns the backing list itself typed as IEnumerable, not a copy, so later
        /// Add calls show up for callers already holding it.
        /// </summary>
        public IEnumerable<ModelProperty> Properties => properties;
        public IEnumerable<ModelCollection> Collections => collections;
        public IEnumerable<ModelRuntimeProperty> RuntimeProperties => runtimeProperties;

        public void Add(ModelProperty property) {
            properties.Add(property);
        }

        public void Add(ModelCollection collection) {
            collections.Add(collection);
        }

        public void Add(ModelRuntimeProperty runtimeProperty) {
            runtimeProperties.Add(runtimeProperty);
        }
    }

    public class ModelProperty {
        public string Name { get; set; }
        public string Type { get; set; }
        public string ModelFeature { get; set; }
    }

    public class ModelCollection {
        public string Name { get; set; }
        public string ElementType { get; set; }
        public string ModelFeature { get; set; }
    }

    public class ModelRuntimeProperty {
        public string Name { get; set; }
        public string Type { get; set; }
    }
}
