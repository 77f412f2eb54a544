/*
 * Provides the Add Locale command for an ESpace, which applies to older-runtime modules always and
 * to new-runtime modules only when the multilingual client-side feature can be used. Running it
 * first makes sure the Service Center reference carries a SetCurrentLocale client action, then
 * asks the user to pick a locale and selects the new locale if one comes back. The client action
 * is added before the picker opens, so it remains even when the user cancels.
 */
using System;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Signatures;
using static ServiceStudio.Model.Variables;
using ServiceStudio.ModelFeatures;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.ModelFeatures;

namespace ServiceStudio.Presenter.Commands
{
    public static class LocaleCommands
    {
        public sealed class AddLocale : NewESpaceChildCommand<AddLocale>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                get { return Model.Locale.Kind.Instance; }
            }

            /// <summary>
            /// The check short-circuits, so an ESpace that is not on the new runtime never reaches
            /// the aggregator's feature check.
            /// </summary>
            protected override bool InnerAppliesTo(ESpace target, IPresenter targetPresenter)
            {
                return (!target.IsNewRuntime || ModelFeaturesExtensions.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.MultilingualClientSide, Runtime.Instance.GetAggregator(target)));
            }

            protected override CommandResult InnerExecute(Model.ESpace target, IPresenter targetPresenter)
            {
                Model.ESpace eSpace = target;
                IPresenter presenter = targetPresenter;

                AddLocaleClientActionSetCurrentLocale(eSpace, presenter);

                // The picker gets the aggregator's presenter, not the command's target presenter.
                // A null result means no locale was created, and the command then returns null
                // instead of a selection.
                Locale locale = LocalePickerProvider.PickLocale(BridaNia.Internal.Resources.Commands.AddLocale, PresenterExtensions.AsPresenter(PresenterExtensions.Aggregator(presenter)), target, null);
                if (locale != null)
                    return CommandResult.SelectNew(locale);

                return null;
            }

            protected override string GetDisplayName(ESpace target, IPresenter targetPresenter)
            {
                // Appends an ellipsis to the base name, so a base name X is shown as "X...".
                return base.GetDisplayName(target, targetPresenter) + "...";
            }

            protected override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }

            /// <summary>
            /// Returns without changes for older runtimes, for modules with no Service Center
            /// reference, or when the reference already holds an action whose OriginalKey matches
            /// the SetCurrentLocale fixed key, so running the command again adds no duplicate.
            /// </summary>
            private void AddLocaleClientActionSetCurrentLocale(Model.ESpace eSpace, IPresenter presenter)
            {
                if (!eSpace.IsNewRuntime)
                    return;

                Reference currentReference = eSpace.ServiceCenterReference;
                if (currentReference == null)
                    return;

                // SingleOrDefault throws if the list holds more than one matching action, so this
                // key must stay unique within the reference's client actions.
                if (currentReference.ReferenceClientActions.SingleOrDefault(actionReference => actionReference.OriginalKey.Equals(FixedKeys.ClientSide_SetCurrentLocale)) != null)
                    return;

                var clientAction = new ReferenceClientAction(currentReference, BridaNia.Internal.Resources.Base.Model_ClientSide_SetCurrentLocale, FixedKeys.ClientSide_SetCurrentLocale)
                {
                    OriginalName = BridaNia.Internal.Resources.Base.Model_ClientSide_SetCurrentLocale,
                    Description = BridaNia.Internal.Resources.Base.Model_ClientSide_SetCurrentLocale_Description,
                    IsFunction = false,
                    CompatibilitySignatureHash = new Guid("c9f271c6-78f8-4790-9930-c8c7875d5dbf"),
                };

                // The locale input is a mandatory Text parameter, constructed with the new client
                // action as its owner.
                var localeParameter = new ReferenceGenericInputParameter(clientAction, BridaNia.Internal.Resources.Command.SetCurrentLocale_LocaleInputName, FixedKeys.ClientSide_SetCurrentLocale_Locale)
                {
                    Description = BridaNia.Internal.Resources.Base.Model_ClientSide_SetCurrentLocale_Locale_Description,
                    Type = ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, eSpace),
                    IsMandatory = true,
                };

                currentReference.ReferenceClientActions.Add(clientAction);

                // The new action is passed to the aggregator's StartStarsAnimation only after it
                // has been added to the reference.
                presenter.Aggregator.StartStarsAnimation(clientAction);
            }
        }
    }
}
