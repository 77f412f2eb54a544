/*
 * Describes the Email screen node type: fixed tag and display names, icon, runtime kind, feature
 * and software-unit class. It also provides factories for loading, merging and creation inside a
 * parent. Placement is limited to web flows.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.ModelFeatures;

namespace ServiceStudio.Model {
	public static partial class NRNodes {
		public sealed partial class EmailScreen : AbstractWebContentNode, BridaNia.Model.UI.IEmail, ServiceStudio.PluginAPI.Model.UI.IEmailScreen {
			public sealed partial class Kind : AbstractWebContentNodeKind<EmailScreen.Kind> {
				private static readonly Icon _icon;
				public override string TagName {
					get {
						return "NRNodes.EmailScreen";
					}
				}
				public override string DisplayName {
					get {
						return "Email";
					}
				}
				public override Icon Icon {
					get {
						return _icon;
					}
				}
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
					return new EmailScreen(key);
				}
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
					return new EmailScreen(key);
				}
				public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
					// Creating in a parent passes null as the second constructor argument, whereas
					// loading and merging build the node from a key.
					return new EmailScreen(parent, null);
				}
				/// <summary>
				/// Requires the base rules and an exact match with the web flow kind. Other flow
				/// kinds are rejected even when the base accepts them.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
					return BaseIsAllowedInKind(parentKind)
					    && (parentKind == NRFlows.WebFlow.Kind.Instance);
				}
				public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind {
					get {
						return BridaNia.MetaModel.Enumerations.RuntimeKind.EmailScreen;
					}
				}
				/// <summary>
				/// An Email counts as a software unit but not as a compilation unit, so the two
				/// flags differ for this kind.
				/// </summary>
				public override bool IsCompilationUnit {
					get {
						return false;
					}
				}
				public override bool IsSoftwareUnit {
					get {
						return true;
					}
				}
				public override string DocName {
					get {
						return "Email";
					}
				}
				/// <summary>
				/// This kind also reports DocSummary as true, which the Download kind does not set.
				/// </summary>
				public override bool DocSummary {
					get {
						return true;
					}
				}
				public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature {
					get {
						return ModelFeatures.ModelFeatures.ReactiveEmail;
					}
				}
				public override SoftwareUnitClass SoftwareUnitClass {
					get {
						return SoftwareUnitClass.Email;
					}
				}
			}
		}
	}
}
