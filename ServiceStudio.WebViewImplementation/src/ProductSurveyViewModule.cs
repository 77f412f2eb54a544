/*
 * Connects the product survey script module to .NET. ProductSurveyView is the control: it builds a
 * ProductSurveyViewModule as its main module and forwards its event and URL to it. The module
 * supplies the script path, native object name, module name, event names and initial property
 * values to the ViewModuleContainer base, and its Properties object raises ExpandProductSurvey
 * when its method of that name is invoked. Both classes create their adapter lazily and reuse it.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
	public class ProductSurveyView: ExtendedReactView, IProductSurveyViewModule
	{
		public IProductSurveyView View
		{
			get
			{
				// Built on first read and cached, so every later read returns the same adapter and
				// the subscriptions made through it.
				view ??= new ProductSurveyViewAdapter(this);
				return view;
			}
		}
		
		private IProductSurveyView? view;
	
		public ProductSurveyView(): base(new ProductSurveyViewModule())
		{}
	
		protected ProductSurveyViewModule MainModule
		{
			get
			{
				return (ProductSurveyViewModule)base.MainModule;
			}
		}
		
		public event ProductSurveyViewExpandProductSurveyEventHandler? ExpandProductSurvey
		{
			add
			{
				MainModule.ExpandProductSurvey += value;
			}
			remove
			{
				MainModule.ExpandProductSurvey -= value;
			}
		}

		public string ProductSurveyURL
		{
			get
			{
				return MainModule.ProductSurveyURL;
			}
			set
			{
				MainModule.ProductSurveyURL = value;
			}
		}
	}
	
	/// <summary>
	/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
	/// </summary>
	public interface IProductSurveyViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IProductSurveyViewModule
	{
	}

	public class ProductSurveyViewModule: ViewModuleContainer, IProductSurveyViewModuleReact, IProductSurveyViewModule
	{
		public virtual IProductSurveyView View
		{
			get
			{
				return GetViewAdapter("");
			}
		}
		
		[SuppressMessage("Microsoft.Design", "CA1024", Justification="Follow the same strategy used in the HTMLView module")]
		internal IProductSurveyView GetViewAdapter(string? viewName)
		{
			// Only the first call creates the adapter, so its viewName sticks: if View is read
			// first the name is "", and a later GetViewAdapter("main") still returns that ""-named
			// adapter.
			view ??= new ProductSurveyViewAdapter(this, viewName);
			return view;
		}
	
		private IProductSurveyView? view;
		
		public event ProductSurveyViewExpandProductSurveyEventHandler? ExpandProductSurvey;

		public string ProductSurveyURL {get; set;}
		
		protected override string MainJsSource
		{
			get
			{
				return "/ServiceStudio.WebViewImplementation/Generated/ProductSurvey.view.js";
			}
		}
		
		protected override string NativeObjectName
		{
			get
			{
				return "ProductSurveyView";
			}
		}
		
		protected override string ModuleName
		{
			get
			{
				return "ProductSurvey.view";
			}
		}
		
		protected override object CreateNativeObject()
		{
			return new Properties(this);
		}
		
		protected override string[] Events
		{
			get
			{
				return new string[]{ "expandProductSurvey" };
			}
		}
		
		protected override KeyValuePair<string, object?>[] PropertiesValues
		{
			get
			{
				// Rebuilt on each read from the current ProductSurveyURL, which stays null until
				// assigned, under the key productSurveyURL.
				return new KeyValuePair<string, object?>[]{ new KeyValuePair<string, object?>("productSurveyURL", ProductSurveyURL) };
			}
		}
		
		private class Properties: IProperties
		{
			protected ProductSurveyViewModule Owner
			{
				get;
			}
		
			public Properties(ProductSurveyViewModule owner)
			{
				Owner = owner;
			}
		
			public void ExpandProductSurvey()
			{
				// With no subscribers the null-conditional call does nothing.
				Owner.ExpandProductSurvey?.Invoke();
			}
		}
	
		internal interface IProperties
		{
			void ExpandProductSurvey();
		}
	}
}
