/*
 * Describes a referenced module as returned by the server, with properties derived from its stored
 * fields and a Clone that makes a separate instance.
 */
using System;

using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Oml;

namespace ServiceStudio.ServerCommunications.API {
	[Serializable]
	public class ReferenceInfo : IReferenceInfo, ICloneable
	{
		public ObjectKey Key { get; set; }
		public string Name { get; set; }
		public string Kind { get; set; }
		public string Description { get; set; }
		public Guid SignatureHash { get; set; }
		public byte[] SignatureBinary { get; set; }
		public int Is_System { get; set; }
		public string JQueryVersion { get; set; }
		public byte[] Icon { get; set; }
		public SegmentationKind RuntimeKind { get; set; }
		public string ExtensibilityConfiguration { get; set; }
		public ObjectKey AppKey { get; set; }
		public bool IsOperationStatusOk { get; set; }
		/// <summary>
		/// Kind is the stored text; the getter parses it on each read through
		/// OmlAttrParser.GetEnum, and the setter writes the enum name back into Kind.
		/// </summary>
		public ReferenceKind ReferenceKind { get {
				return OmlAttrParser.GetEnum<ReferenceKind>(this.Kind);
			} set {
				this.Kind = value.ToString();
			}
		}
		/// <summary>
		/// Is_System counts as set when it is positive, and static entity references never count as
		/// system extensions.
		/// </summary>
		public bool IsSystemExtension { get { return this.ReferenceKind != ReferenceKind.StaticEntity && Is_System > 0; } }
		public bool IsMobilePlugin {
			get {
				// A null configuration gives false; otherwise the text must contain the token
				// plugin with its double quotes included.
				return SegmentationUtil.IsMobile(RuntimeKind) && (this.ExtensibilityConfiguration?.Contains("\"plugin\"") ?? false);
			}
		}

		/// <summary>
		/// Shallow copy: the SignatureBinary and Icon arrays are shared with the original, and
		/// ReferenceKind follows from the copied Kind.
		/// </summary>
		public object Clone() {
			return new ReferenceInfo
			{
				Key = Key,
				Name = Name, 
				Kind = Kind,
				Description = Description,
				SignatureHash = SignatureHash,
				SignatureBinary = SignatureBinary,
				Is_System = Is_System,
				JQueryVersion = JQueryVersion,
				Icon = Icon,
				RuntimeKind = RuntimeKind,
				ExtensibilityConfiguration = ExtensibilityConfiguration,
				AppKey = AppKey,
				IsOperationStatusOk = IsOperationStatusOk
			};
		}
	}
}
