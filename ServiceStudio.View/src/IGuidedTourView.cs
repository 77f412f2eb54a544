/*
 * Declares a guided tour view that is both the module contract and a web view. It has a ready
 * event and a method that adds a step view with its substep views. The method takes int step and
 * substep numbers and a manual-advance flag.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.View
{
    public interface IGuidedTourView : IGuidedTourViewModule, IWebView
    {
        event Action OnViewReady;
        /// <summary>
        /// Steps and substeps are numbered with ints here.
        /// </summary>
        void AddStepView(IViewHost stepView, int stepNumber, IEnumerable<IViewHost> substepViews, int substepNumber, bool disableManualAdvance);
    }
}
