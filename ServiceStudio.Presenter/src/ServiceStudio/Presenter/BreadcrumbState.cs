using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter {

    /// <summary>
    /// Keeps the state of the breadcrumb: the model path being shown and how the user navigates it.
    /// </summary>
    public class BreadcrumbState
    {
        
         // This represents the model of the path in which we are actually working
        private AbstractObject model = null; // null means no model to plot
        /// <summary>
        /// This sets the index of the first element that hasnt been accessed starting from right.
        /// </summary>
        private int tailStart = 0;
        /// <summary>
        /// This value indicates to which index just was navigated. It is null if the user is not navigating (clicking on breadcrumbs).
        /// </summary>
        private int? navigationIndex = default(int?);
        // This stores the last known generation of the previous parts of the breadcrumb
        private Pair<AbstractObject, long>[] lastKnownPathGenerations = null;
        
        /// <summary>
        /// This is a callback to update the view, for example in the updateditem you must update the items, the highlights and call refresh.
        /// </summary>
        private Action<IEnumerable<string>> updateView;
        /// <summary>
        /// This is a callback to open a new model in the canvas and forces the user inside.
        /// </summary>
        private Action<AbstractObject> openView;

        /// <summary>
        /// Create a new BreadcrumbState.
        /// </summary>
        /// <param name="updateView">This is a callback to update the view, for example in the updateditem you must update the items, the highlights and call refresh.</param>
        /// <param name="openView">This is a callback to open a new model in the canvas and forces the user inside.</param>
        public BreadcrumbState(Action<IEnumerable<string>> updateView, Action<AbstractObject> openView) {
            this.updateView = updateView;
            this.openView = openView;
        }

        /// <summary>
        /// Return the index of the first element that user hasnt accessed, 
        /// since the last request of refresh and while the breadcumb is not being navigated by the user.
        /// This means that this value only updates after the user stops using the breadcumb and it is still valid.
        /// </summary>
        public int TailStart { get { return this.tailStart; } }

        /// <summary>
        /// Return true if the path has a tail that has unloaded items.
        /// </summary>
        /// <remarks>
        /// This assumes that the breadcrumb is in the same path it was updated with.
        /// </remarks>
        public bool HasUnloadedTail(){
            // Only an unloaded model counts as an unloaded tail; with no model there is nothing to
            // load, so this is false.
            return this.model != null && !this.model.IsLoaded;
        }

        /// <summary>
        /// True when any object in the last recorded path has a view generation newer than the one
        /// recorded for it; false before the first refresh or after a clear.
        /// </summary>
        public bool HasLastGenerations(){
            if (lastKnownPathGenerations != null)
                return lastKnownPathGenerations.Any(api => api.First.ViewGeneration > api.Second);
            return false;
        }

        /// <summary>
        /// Updates the item that breadcrumb is displaying
        /// </summary>
        public void Update(AbstractObject value){
            // While NavigateTo is running the shown model is kept, so navigating does not replace
            // the path with the object being opened.
            if (!this.navigationIndex.HasValue)
                this.model = value;
                
            // A null model, whether passed in or already kept, empties the breadcrumb instead of
            // refreshing it.
            if (this.model == null) {
                this.ClearModelPath();
                return;
            }
            this.RefreshModelPath();
        }

        public void NavigateTo(int index){
           // Stored one past the clicked index, so a refresh during the open sets TailStart to the
           // count of items up to and including the clicked one; clicking index 1 gives a tail
           // start of 2.
           this.navigationIndex = index + 1;
            // Skip(1) matches the path shown by GetPath, so index 0 is the first visible item; the
            // model must be non-null and the index in range, or this throws.
            AbstractObject temp = this.model.GetObjectsInPath().Skip(1).ElementAt(index);
            if (temp.IsUserVisible)
                openView(temp);
            // Reset afterwards so later updates replace the model again; if openView throws, this
            // line is not reached and the index stays set.
            this.navigationIndex = null;
        }

        public string GetCurrentPathItem()
        {
            return GetPath().LastOrDefault();
        }

        public void RefreshGenerations()
        {
            // Re-snapshots generations and redraws only when some item changed, so unchanged paths
            // cause no view update.
            if (this.HasLastGenerations()) {
                this.lastKnownPathGenerations = this.model.GetObjectsInPath().Skip(1).Select(m => Pair.Create(m, m.ViewGeneration)).ToArray();
                updateView(this.model.GetPath().Skip(1));
            }
        }

        private void RefreshModelPath()
        {
            var path = GetPath();

            lastKnownPathGenerations = this.model.GetObjectsInPath().Skip(1).Select(m => Pair.Create(m, m.ViewGeneration)).ToArray();
            // Outside navigation the tail starts after the last item, meaning every shown item
            // counts as accessed.
            tailStart = navigationIndex ?? path.Length;
            updateView(path);
        }

        private void ClearModelPath(){
            tailStart = 0;
            this.lastKnownPathGenerations = null;
            updateView(new string[0]);
        }

        private string[] GetPath(){
            if (model == null)
                return new string[0];
            return model.GetPath().Skip(1).ToArray();
        }
    }
}
