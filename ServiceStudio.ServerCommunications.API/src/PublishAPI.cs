/*
 * Data types for publishing to the server and the conversions between them and the ServiceCenter
 * communication types. ToPublishOptions copies every PublishOptions property into the
 * ServiceCenter options before a request, and ToPublishResult turns the ServiceCenter reply into
 * this API's PublishResult.
 */
using System;
using System.Collections.Generic;
using BridaNia.Communication;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

namespace ServiceStudio.ServerCommunications.API {
	public struct PublishedVersionComparison : IPublishVersionComparison
	{
		public VersionComparisonResult Result { get; set; }
		public int LastServerVersion { get; set; }
		public string LastUploadUser { get; set; }
		public DateTime LastUploadDateTime { get; set; }
	}

	public class PublishInfo
    {
		public string PublishId { get; set; }
		public string Fragments { get; set; }
		public DateTime UploadDate { get; set; }
		public string UploadUser { get; set; }
		public int ServerVersionCompareTo { get; set; }
		public int CatalogId { get; set; }
	}

	/// <summary>
	/// A struct, so each assignment or argument pass copies all settings; the nullable CatalogId
	/// and LastCheckedServerVersion can be left unset instead of zero.
	/// </summary>
	public struct PublishOptions
	{
		public ObjectKey ApplicationKey { get; set; }
		public int? CatalogId { get; set; }
		public bool ReplaceExisting { get; set; }
		public string CommitMessage { get; set; }

		public bool CheckServerVersion { get; set; }
		public int? LastCheckedServerVersion { get; set; }

		public bool AbortOnNewBrokenReferences { get; set; }
		public string PublishId { get; set; }
		public bool ReuseTables { get; set; }

		public IEnumerable<ObjectKey> LastCheckedBrokenReferences { get; set; }
	public IDictionary<string, string> CompilerSettingsOverride { get; set; }
	}

	public class PublishResult : IPublishRequestResult
	{
		public bool HasErrors {get; set;}

		public IEnumerable<IMessage> Messages {get; set;}

		public int ESpaceId {get; set;}
		public int VersionId {get; set;}
		public IPublishVersionComparison VersionComparison {get; set;}
		
		public bool NeedsCatalog {get; set;}
		public bool NeedsReplace { get; set; }

		public string Key { get; set; }

		/// <summary>
		/// Starts true, and ToPublishResult does not assign it, so converted results keep true.
		/// </summary>
		public bool NeedsVersionId { get; set; } = true;
    }

	public static class PublishServiceExtensions
	{
		/// <summary>
		/// Property-by-property copy; the sequence and dictionary references are passed on as they
		/// are, not duplicated.
		/// </summary>
		public static BridaNia.Communication.ServiceCenter.PublishOptions ToPublishOptions(this PublishOptions publishOptions) {
			return new BridaNia.Communication.ServiceCenter.PublishOptions
			{
				AbortOnNewBrokenReferences = publishOptions.AbortOnNewBrokenReferences,
				ApplicationKey = publishOptions.ApplicationKey,
				CatalogId = publishOptions.CatalogId,
				CheckServerVersion = publishOptions.CheckServerVersion,
				CommitMessage = publishOptions.CommitMessage,
				CompilerSettingsOverride = publishOptions.CompilerSettingsOverride,
				LastCheckedBrokenReferences = publishOptions.LastCheckedBrokenReferences,
				LastCheckedServerVersion = publishOptions.LastCheckedServerVersion,
				PublishId = publishOptions.PublishId,
				ReplaceExisting = publishOptions.ReplaceExisting,
				ReuseTables = publishOptions.ReuseTables
			};
		}

		/// <summary>
		/// Only six properties are copied; ESpaceId and Key keep their defaults of 0 and null, and
		/// NeedsVersionId stays true.
		/// </summary>
		public static PublishResult ToPublishResult(this BridaNia.Communication.ServiceCenter.PublishResult publishResult) {
			return new PublishResult
			{
				HasErrors = publishResult.HasErrors,
				Messages = publishResult.Messages,
				NeedsCatalog = publishResult.NeedsCatalog,
				NeedsReplace = publishResult.NeedsReplace,
				VersionComparison = publishResult.VersionComparison,
				VersionId = publishResult.VersionId
			};
		}
	}
}
