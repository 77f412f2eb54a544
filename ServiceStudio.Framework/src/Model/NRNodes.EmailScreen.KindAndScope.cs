/*
 * Describes how an email screen node behaves in the model: its kind metadata, import rules,
 * creation from a referring object, and scope lookup. Kind lists the node's properties and child
 * collections, refuses imports of widgets that WidgetIsBlockedInReactiveEmails rejects for the
 * owning eSpace, and builds new email screens inside a web flow named "Emails". The scope cache
 * extends the base web content entries with the screen's input parameters, while the scope entry
 * adds only a typed owner accessor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using C5;
using GoldParser;
using JetBrains.Annotations;
using Newtonsoft.Json;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.Import;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.Serialization;
using ServiceStudio.Framework.DependencyInjection;

using Encoding = System.Text.Encoding;
using File = System.IO.File;
using Image = System.Drawing.Image;
using Path = System.IO.Path;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using BridaNia.RuntimeCommon;
#region NamespacesAlias

using NRFlows = ServiceStudio.Model.NRFlows;

#endregion

namespace ServiceStudio.Model {
	public static partial class NRNodes {
		public sealed partial class EmailScreen {
			public sealed partial class Kind : AbstractWebContentNodeKind<Kind> {
				/// <summary>
				/// Runs once before Kind is first used, so every instance shares one loaded icon.
				/// </summary>
				static Kind() {
					_icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/EmailScreen.ico");
				}

				/// <summary>
				/// The order of these yields is the order in which the properties are exposed; Name
				/// reuses the shared descriptor and metadata from AbstractContentNode.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
					get {
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.NamePropertyDescriptor, AbstractContentNode.NamePropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
						yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SubjectPropertyDescriptor, SubjectPropertyMetadata);
					}
				}

				/// <summary>
				/// Email screens expose no runtime properties, so callers always get an empty
				/// sequence.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

				/// <summary>
				/// Yields the child collections in a fixed order; InputParameters is listed last,
				/// after links, locals, metadata, style sheets and widgets.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children {
					get {
						yield return LinksCollectionMetadata;
						yield return AbstractContentNode.LocalVariablesCollectionMetadata;
						yield return AbstractContentNode.MetadataCollectionMetadata;
						yield return StyleSheetCollectionMetadata;
						yield return WidgetsCollectionMetadata;
						yield return InputParametersCollectionMetadata;
					}
				}

				/// <inheritdoc/>
				public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, [NotNull] Func<string, IImportAdditionalData> childAdditionalDataGetter) {
					// The child kind itself is checked first, before any custom-object data is
					// read.
					if (WidgetIsBlockedInReactiveEmails(childKind, self.OwnerESpace)) {
						return false;
					}

					// A null result skips the descriptor check, but a non-null value of another
					// type makes this cast throw.
					var additionalData = (CustomObjectAdditionalData)childAdditionalDataGetter("CustomObject");
					if (additionalData != null) {
						var customObjectDescriptor = additionalData.CustomObjectDescriptor;
						// Even when the kind passes, a custom object whose descriptor is blocked
						// for this eSpace is still refused.
						if (customObjectDescriptor != null && WidgetIsBlockedInReactiveEmails(customObjectDescriptor, self.OwnerESpace)) {
							return false;
						}
					}

					// Only imports that clear both email checks reach the base kind's rules.
					return base.AllowImportOf(self, childKind, childAdditionalDataGetter);
				}

				public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, [CanBeNull] IPresenter targetPresenter) {
					// Reuses the first web flow named "Emails"; when none exists, a new WebFlow
					// with that name is constructed for the referer's eSpace.
					var emailsWebFlow = referer.OwnerESpace.NRWebFlows.FirstOrDefault(flow => flow.Name == "Emails") ?? new NRFlows.WebFlow(referer.OwnerESpace, "Emails");
					// If the referer's name starts with its kind's display name after FixName,
					// null is passed so the service chooses the name; any other name is carried
					// over to the new screen.
					var emailName = referer.Name.StartsWith(referer.AbstractObjectKind.GetDisplayName(referer).FixName(HasExtendedName)) ? null : referer.Name;
					// Single() throws unless exactly one ICreateEmailService is registered.
					var newWebscreen = AutoRegistryDependency.Get<ICreateEmailService>().Single().CreateEmailScreen(emailsWebFlow, targetPresenter, emailName);
					// A null screen returns straight away, so no layout is done on the flow.
					if (newWebscreen == null) return null;
					// Lays out only the new screen within the flow before it is returned.
					FlowArrange.ArrangeNodesInFlow(emailsWebFlow, newWebscreen.ToEnumerable());
					return newWebscreen;
				}
			}

			private class EmailScreenScopeCache : AbstractWebContentNode.AbstractWebContentNodeScopeCache {
				/// <summary>
				/// The cast holds because the constructor only accepts an EmailScreen.
				/// </summary>
				private EmailScreen Owner => (EmailScreen)owner;

				public EmailScreenScopeCache(EmailScreen owner) : base(owner) {
				}

				protected override void AddEntries() {
					base.AddEntries();
					// Input parameters are added after the base entries, and only when AvoidEntry
					// returns false for their collection.
					if (!AvoidEntry(InputParametersCollectionMetadata)) {
						Owner.InputParameters.Apply(obj => Add(obj));
					}
				}
			}

			private class EmailScreenScopeEntry : AbstractWebContentNode.AbstractWebContentNodeScopeEntry {
				private EmailScreen Owner => (EmailScreen)OwnerObject;

				public EmailScreenScopeEntry(ScopeEntry parent, AbstractObject context, EmailScreen owner) : base(parent, context, owner) {
				}
			}
		}
	}
}
