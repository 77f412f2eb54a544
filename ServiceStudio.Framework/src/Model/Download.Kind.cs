namespace ServiceStudio.Model
{
	using System.Drawing;
	using System.Xml.XPath;
	using C5;
	using BridaNia.Internal.Db;
	using BridaNia.MetaModel.Enumerations;
	using BridaNia.Model;
	using BridaNia.Model.Implementation;
	using BridaNia.RuntimeCommon;
	using BridaNia.ObjectKeys;
	using ServiceStudio.Commands;
	using ServiceStudio.CopyPaste;
	using ServiceStudio.Import;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Scope;
	using ServiceStudio.Serialization;
	using ServiceStudio.ModelFeatures;
	using ServiceStudio.Telemetry;
	using ServiceStudio.PluginAPI.DragDrop;
	using BridaNia.Model.Logic.Nodes;
	using ServiceStudio.ExpressionParser;
	using BridaNia.Model.Logic.Aggregates;
	using ServiceStudio.Undo;
	using BridaNia.Model.Logic;

	public static partial class Nodes
	{
		public sealed partial class Download : AbstractTerminalNode
		{
			/// <summary>
			/// Specifies the metadata for the properties of this entity.
			/// </summary>
			public new sealed partial class Kind : AbstractTerminalNodeKind<Kind>
			{
				private static readonly Icon _icon;
				/// <summary>
				/// Specifies the TagName of this instance.
				/// </summary>
				public override string TagName
				{
					get
					{
						return "Nodes.Download";
					}
				}

				/// <summary>
				/// Specifies the displayed name of the this instance of <see cref="ObjectKind"/>.
				/// </summary>
				public override string DisplayName
				{
					get
					{
						return "Download";
					}
				}

				/// <summary>
				/// Icon to be displayed in discover
				/// </summary>
				public override Icon Icon
				{
					get
					{
						return _icon;
					}
				}
				
				/// <summary>
				/// Specifies if this instance of an <see cref="ObjectKind"/> is an advanced object
				/// </summary>
				public override bool IsAdvanced
				{
					get
					{
						// Marked as advanced, unlike the diagram entity kind.
						return true;
					}
				}

				/// <summary>
				/// Creates a new instance of this entity.
				/// </summary>
				/// <param name="key">A key to be associated to the new instance.</param>
				/// <returns>Returns an instance of <see cref="Download"/>.</returns>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					return new Download(key);
				}

				/// <summary>
				/// Creates a new instance on git merge logic of this entity.
				/// </summary>
				/// <param name="key">A key to be associated to the new instance.</param>
				/// <returns>Returns an instance of <see cref="Download"/>.</returns>
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new Download(key);
				}

				public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
				{
					return new Download(parent);
				}

				/// <summary>
				/// Specifies if <see cref="ObjectKind"/> is allowed under the provided <paramref name="parentKind"/>.
				/// </summary>
				/// <param name="parentKind">Specifies the parent Kind.</param>
				/// <returns>Returns true if it is a valid child of the specified parent Kind or false, otherwise.</returns>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					// Download is allowed only in web preparation and web screen action flows, and
					// the base rule must also pass.
					return this.BaseIsAllowedInKind(parentKind) && ((parentKind == Flows.WebPreparation.Kind.Instance) || (parentKind == Flows.WebScreenAction.Kind.Instance));
				}

				/// <summary>
				/// Returns the <see cref="RuntimeKind"/>
				/// </summary>
				public override RuntimeKind RuntimeKind
				{
					get
					{
						return BridaNia.MetaModel.Enumerations.RuntimeKind.DownloadNode;
					}
				}
				
				/// <summary>
				/// Specifies the Id in the online help system
				/// </summary>
				public override int HelpId
				{
					get
					{
						// Links this kind to its entry in the online help system; the value must
						// match that entry.
						return 7007;
					}
				}
				
				/// <summary>
				/// Specifies if this <see cref="ObjectKind"/> represents a structure that can be converted to a Forge or legacy SOAP web service.
				/// </summary>
				public override bool IsSoftwareUnit { get { return true; } }

				/// <summary>
				/// Specifies the name of the documentation element of this <see cref="AbstractNodeKind"/>
				/// </summary>
				public override string DocName
				{
					get
					{
						// The documentation element name matches the display name.
						return "Download";
					}
				}

				/// <summary>
				/// Specifies the software unit class of this kind.
				/// </summary>
				public override SoftwareUnitClass SoftwareUnitClass
				{
					get
					{
						return SoftwareUnitClass.Download;
					}
				}
			}
		}
	}
}
