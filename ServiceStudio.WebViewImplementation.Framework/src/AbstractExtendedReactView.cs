/*
 * Declares the abstract contract for extended React views on top of ReactView: layout-ready
 * signalling, sizing to content, a grayed-out state, a contextual dispatcher and frame id that can
 * be inherited, explicit loading and custom telemetry.
 */
using Avalonia.Controls;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ReactViewControl;
using ServiceStudio.Telemetry.Data;
using System;
using ContextualDispatcher;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public abstract class AbstractExtendedReactView : ReactView
    {
        public abstract event Action LayoutReady;
        public abstract SizeToContent AdjustSizeToContent { get; set; }
        public abstract bool IsGrayedOut { get; set; }
        public abstract bool IsLayoutReady { get; protected set; }
        public abstract IContextualDispatcher ContextualDispatcher { get; }
        public abstract Guid ContextualDispatcherFrameId { get; }
        public abstract void Load();

        /// <summary>
        /// Forwards to the base view's MainModule, so holders of this type reach the module passed
        /// to the constructor.
        /// </summary>
        public IViewModule MainModule => base.MainModule;
        public abstract TelemetryParameters GetCustomTelemetry();
        public abstract void SetInheritedContextualDispatcher(IContextualDispatcher dispatcher, Guid contextualDispatcherFrameId);
        protected AbstractExtendedReactView(IViewModule mainModule) : base(mainModule)
        {
        } 
    }
}
