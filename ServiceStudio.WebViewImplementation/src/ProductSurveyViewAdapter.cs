/*
 * Presents a product survey component as IProductSurveyView by forwarding the ExpandProductSurvey
 * event and the ProductSurveyURL property to Component cast as IProductSurveyViewModule; the
 * adapter keeps no copy of either, so each read returns the component's current value.
 */
using System.Diagnostics.CodeAnalysis;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
	internal class ProductSurveyViewAdapter: ViewAdapter<IProductSurveyViewModuleReact>, IProductSurveyView
	{
		public ProductSurveyViewAdapter(ProductSurveyView view): base(view)
		{}
		
		public ProductSurveyViewAdapter(IProductSurveyViewModuleReact module, string? viewName = null): base(module, viewName)
		{}
		
		public IProductSurveyView View
		{
			get
			{
				return this;
			}
		}
		
		public event ProductSurveyViewExpandProductSurveyEventHandler? ExpandProductSurvey
		{
			add
			{
				((IProductSurveyViewModule)Component).ExpandProductSurvey += value;
			}
			remove
			{
				((IProductSurveyViewModule)Component).ExpandProductSurvey -= value;
			}
		}

		public string ProductSurveyURL
		{
			get
			{
				return ((IProductSurveyViewModule)Component).ProductSurveyURL;
			}
			set
			{
				((IProductSurveyViewModule)Component).ProductSurveyURL = value;
			}
		}

		/// <summary>
		/// Explicit IWebView member that returns the base ViewName as is; the null-forgiving
		/// operator only affects the compiler.
		/// </summary>
		string IWebView.ViewName
		{
			get
			{
				return ViewName!;
			}
		}
	}
}
