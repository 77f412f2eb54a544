using BridaNia.GuidedTour.Framework.Model;
using System;

namespace ServiceStudio.PluginAPI.GuidedTour {
    /// <summary>
    /// Unit to deal with the Guided Tours.s
    /// </summary>
    public abstract class GuidedTourOperator : IDiscoverable {

        ///<summary> Property that indicates the guided Tour type </summary>
        public abstract GuidedTourType GuidedTourType {get; }

        ///<summary> Method to create Guided Tour </summary>
        public abstract IGuidedTour CreateGuidedTour(IWorkspace workspace, GuidedTourParameters tourParameters);

        ///<summary> Constructor to register the GuidedTourOperator </summary>
        public GuidedTourOperator() {
            // Registers the operator with PluginProvider when it is constructed.
            PluginProvider.RegisterGuidedTourOperator(this);
        }

        /// <summary>
        /// Returns if the GuidedTour can be started.
        /// The default implementation only verifies if the GuidedTour is running.
        /// Optionally, extensions of GuidedTourOperator can override this method for extra validations.
        /// </summary>
        /// <param name="workspace">Current workspace</param>
        /// <param name="tourParameters">Parameters used to determine the initial instance state</param>
        /// <returns></returns>
        public virtual bool CanStartGuidedTour(IWorkspace workspace, GuidedTourParameters tourParameters) {
            // workspace must not be null, because it is dereferenced directly.
            return !workspace.IsGuidedTourRunning();
        }
    }

    /// <summary>
    /// Base class for Guided Tour Operator. This adds singleton style access to the Guided Tour Operator.
    /// </summary>
    /// <typeparam name="ConcreteType">Type of the GuidedTourOperator</typeparam>
    public abstract class GuidedTourOperator<ConcreteType> : GuidedTourOperator where ConcreteType : GuidedTourOperator<ConcreteType>, new() {

        /// <summary> Singleton Instance </summary>
        public static readonly ConcreteType Instance = new ConcreteType();
    }
}
