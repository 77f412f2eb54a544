/*
 * Describes a module version sent to or read from the server, given either as a module binary or
 * as a stored version id. Every constructor sets Kind to NormalModule.
 */
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.ServerCommunications.API
{
	public class ModuleVersion
	{
		public ModuleKind Kind;
		public int VersionId;
		public byte[] Binary;
		public bool IsPartial;


		public ModuleVersion(byte[] oml) : this(oml, false) { }
		public ModuleVersion(byte[] oml, bool isPartial)
		{
			Kind = ModuleKind.NormalModule;
			// VersionId stays 0 when a binary is given.
			Binary = oml;
			IsPartial = isPartial;
		}

		public ModuleVersion(int eSpaceVersionId)
		{
			Kind = ModuleKind.NormalModule;
			// Binary stays null and IsPartial stays false when only an id is given.
			VersionId = eSpaceVersionId;
		}
	}
}
