using BridaNia.Communication.Rest;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace ServiceStudio.Plugin.REST.Utils
{
    internal static class FaviconUtils 
    {
		private const int FaviconRequestTimeoutInSeconds = 5;
		private const string ImageMediaTypePrefix = "image/";
		private const string searchIconUri = "http://www.google.com/images/icons/product/search-32.gif";
		private static TimeSpan faviconRequestTimeout = TimeSpan.FromSeconds(FaviconRequestTimeoutInSeconds); // The default HTTP request timeout

		/// <summary>
		/// Returns null when the base URI is missing, relative, or no icon is found.
		/// </summary>
		public static byte[] GetIcon(IRestService restService, Uri baseUri)
		{
		    byte[] favicon;

		    if (baseUri != null && baseUri.IsAbsoluteUri && TryGetFavicon(restService, baseUri, out favicon))
		        return favicon; // We got an icon

		    return null;
		}

		/// <summary>
		/// Builds candidate icon URIs, fetches them all at once and keeps the first non-empty image
		/// body.
		/// </summary>
		public static bool TryGetFavicon(IRestService restService, Uri serviceUri, out byte[] favicon)
		{
		    // We only support exactly 2 heuristics: file in the same folder (site with icon at root) and the 
		    // most typical configuration where an image folder is used with the same name
		    List<Uri> tryUris = new List<Uri>();

		    Uri specificFaviconUri = GetSpecificFaviconUri(serviceUri);

		    // Support specific links (i.e. Google)
		    if (specificFaviconUri != null)
		    {
		        tryUris.Add(specificFaviconUri); 
		    }
		    else
		    {
		        if (Uri.TryCreate(serviceUri, "favicon.ico", out specificFaviconUri))
		            tryUris.Add(specificFaviconUri);

		        if (Uri.TryCreate(serviceUri, "../favicon.ico", out specificFaviconUri))
		            tryUris.Add(specificFaviconUri);

		        if (Uri.TryCreate(serviceUri, "../../favicon.ico", out specificFaviconUri))
		            tryUris.Add(specificFaviconUri);

		        if (Uri.TryCreate(serviceUri, "../../img/favicon.ico", out specificFaviconUri))
		            tryUris.Add(specificFaviconUri);

		        if (Uri.TryCreate(serviceUri, "../img/favicon.ico", out specificFaviconUri))
		            tryUris.Add(specificFaviconUri);

				// A leading slash always resolves to the host root.
				if (Uri.TryCreate(serviceUri, "/favicon.ico", out specificFaviconUri))
				{
					tryUris.Add(specificFaviconUri);

					// Some domains point to different domains in their icon, let's try both
					// For example an API host may have its favicon on the "www" host of the same domain
					if (specificFaviconUri.Host != null)
					{
						string[] domainParts = specificFaviconUri.Host.Split('.');

						// We do not support the redirect if from http://something.com (it would yield www.something.com that doesn't resolve) so it's more than 2 parts required
						if (domainParts.Length > 2)
						{
							UriBuilder uriBuilder = new UriBuilder(specificFaviconUri);
							uriBuilder.Host = "www." + domainParts.Skip(1).StrCat(".");
							tryUris.Add(uriBuilder.Uri);
						}
					}
				}
			}

			// Relative candidates often resolve to the same URI, such as the root favicon;
			// removing duplicates avoids repeat requests.
			var distinctTryUris = tryUris.Distinct().ToList();

		    if (distinctTryUris.Count > 0)
		    {
		        // We're using a dumb heuristic and trying to send several HTTP requests, for all the icon paths we try to guess exist.
		        // We exploit the fact that the origin has multiple CPUs by issuing all the requests at once (if we knew the
		        // correct path we could run sequentially).
		        favicon = HttpUtils.TryGetBinaryParallel(restService, distinctTryUris, faviconRequestTimeout,
		                                                 response => FilterFaviconResponse(response, ImageMediaTypePrefix)); // The favicon might have a size. Doesn't look at extension but on content -type. The W3C standard for icons has icon/x-icon content type.

		        // An empty body counts as failure, so callers can rely on a true result meaning
		        // non-empty bytes.
		        return favicon != null && favicon.Length > 0;
		    }
		    else
		    {
		        favicon = null;
		        return false;
		    }
		}

		/// <summary>
		/// Accepts only responses whose Content-Type starts with the given prefix, e.g.
		/// "image/x-icon" or "image/png"; a missing or empty type fails.
		/// </summary>
		private static bool FilterFaviconResponse(HttpResponseMessage response, string expectedMediaType)
		{
			string mediaType = response.Content?.Headers.ContentType?.MediaType;

			// Get icon from content-type header
			return mediaType != null && !mediaType.IsEmpty() && mediaType.StartsWith(expectedMediaType);
		}

		private static Uri GetSpecificFaviconUri(Uri serviceUri)
		{
			// Special case to Google Services
			string metadataLocation = null;

			// Any googleapis.com host uses a fixed icon instead of guessing paths.
			if (serviceUri.Host.ToLowerInvariant().Contains(".googleapis.com"))
			{
				// For this we need to check which is the service

				if (serviceUri.Segments.Length > 1)
				{
					// The first path segment names the service: "/drive/v3/files" gives "drive".
					// Unknown names fall back to the search icon.
					if(!googleIcons.TryGetValue(serviceUri.Segments[1].ToLowerInvariant().Trim('/'), out metadataLocation))
					   metadataLocation = searchIconUri;
				}
				else
				{
					metadataLocation = searchIconUri;
				}
			}

			if(!string.IsNullOrEmpty(metadataLocation))
				return new Uri(metadataLocation);
			else
				return null;
		}

		/// <summary>
		/// Keys are matched against a lower-cased segment, so a key with capitals such as
		/// "plusDomains" never matches.
		/// </summary>
		static readonly Dictionary<string, string> googleIcons = new Dictionary<string, string>
		{
			{ "adexchangebuyer",        "https://www.google.com/images/icons/product/doubleclick-32.gif" },
			{ "adexchangeseller",       "https://www.google.com/images/icons/product/doubleclick-32.gif" },
			{ "adsense",                "https://www.google.com/images/icons/product/adsense-32.png" },
			{ "adsensehost",            "https://www.google.com/images/icons/product/adsense-32.png" },
			{ "analytics",              "https://www.google.com/images/icons/product/analytics-32.png" },
			{ "androidpublisher",       "https://www.google.com/images/icons/product/android-32.png" },
			{ "blogger",                "https://www.google.com/images/icons/product/blogger-32.png" },
			{ "books",                  "https://www.google.com/images/icons/product/ebooks-32.png" },
			{ "coordinate",             "https://www.google.com/images/icons/product/maps-32.png" },
			{ "calendar",               "https://www.google.com/images/icons/product/calendar-32.png" },
			{ "compute",                "https://www.google.com/images/icons/product/compute_engine-32.png" },
			{ "dfareporting",           "https://www.google.com/images/icons/product/doubleclick-32.gif" },
			{ "discovery",              "https://www.google.com/images/icons/feature/filing_cabinet_search-g32.png" },
			{ "drive",                  "https://ssl.gstatic.com/docs/doclist/images/drive_icon_32.png" },
			{ "gmail",                  "https://www.google.com/images/icons/product/googlemail-32.png" },
			{ "language",               "https://www.google.com/images/icons/product/translate-32.png" },
			{ "maps",                   "https://www.google.com/images/icons/product/maps-32.png" },
			{ "mapsengine",             "https://www.google.com/images/icons/product/maps_engine-32.png" },
			{ "pagespeedonline",        "https://www.google.com/images/icons/product/pagespeed-32.png" },
			{ "plus",                   "https://www.google.com/images/icons/product/gplus-32.png" },
			{ "plusDomains",            "https://www.google.com/images/icons/product/gplus-32.png" },
			{ "prediction",             "https://www.google.com/images/icons/feature/predictionapi-32.png" },
			{ "storage",                "https://www.google.com/images/icons/product/cloud_storage-32.png" },
			{ "taskqueue",              "https://www.google.com/images/icons/product/app_engine-32.png" },
			{ "tasks",                  "https://www.google.com/images/icons/product/tasks-32.png" },
			{ "translate",              "https://www.google.com/images/icons/product/translate-32.png" },
			{ "webfonts",               "https://www.google.com/images/icons/feature/font_api-32.gif" },
			{ "webmasters",             "https://www.google.com/images/icons/product/webmaster_tools-32.png" },
			{ "youtube",                "https://www.google.com/images/icons/product/youtube-32.png" }
		};
    }
}
