/*
 * Holds what a host needs to open a plugin's HTML dialog: a required descriptor and URI, an
 * optional context dictionary, callbacks for close and events, and the initial title, size and
 * resizability. The constructor rejects a null descriptor and a null or empty URI. The callbacks
 * and initial settings are left for the caller to set afterwards.
 */
using ServiceStudio.PluginAPI.Descriptors;
using System;
using System.Collections.Generic;


namespace ServiceStudio.PluginAPI.Commands
{
	public class CustomDialogContext
	{
		public string OnCloseCommandNameOverride = null;
		public Action<bool> OnCloseCommand = null;
		public Func<Dictionary<string, object>, Dictionary<string, object>> OnEventCommand = null;

        /// <summary>
        /// Always returns true, so no dialog built from this class can be non-modal.
        /// </summary>
        public bool IsModal
        {
            get
            {
                return true;
            }
        }

		public CustomObjectDescriptor ObjDescriptor { get; set; }
		public string HtmlUri { get; set; }
        public Dictionary<string, object> Context { get; set; }

        public CustomDialogContext(CustomObjectDescriptor objDescriptor, string htmlUri, Dictionary<string, object> context)
        {
            if (objDescriptor == null)
            {
                throw new ArgumentNullException("objDescriptor");
            }
            if (string.IsNullOrEmpty(htmlUri))
            {
                throw new ArgumentNullException("htmlUri");
            }
            this.ObjDescriptor = objDescriptor;
            this.HtmlUri = htmlUri;
            this.Context = context;
        }

        public string InitialTitle { get; set; }
        public int InitialWidth { get; set; }
        public int InitialHeight { get; set; }
        public bool Resizable { get; set; }
    }
}
