/*
 * Lets the user choose which tenant is used to test queries on multi-tenant entities in the active
 * eSpace. After a server login, it fetches that eSpace's tenants as a slow operation and shows any
 * server error, with a follow-up action. It then builds a name-sorted list keyed by tenant id and
 * preselects the currently stored test tenant. A selection dialog's callback stores the chosen id
 * through the tenants manager. Every path returns null.
 */
using System.Collections.Generic;
using BridaNia.Communication;
using BridaNia.Communication.ServiceCenter;
using BridaNia.RuntimeCommon;
using System.Linq;
using System;
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter.Commands
{
    [Command(InteractionType.All, "Configure _Tenant to Test Queries...", ModelFeature = "ModelFeature_MultiTenant")]
    public sealed class SelectTestTenant : ServerCommand<SelectTestTenant, IAggregatorPresenter>
    {
        private const string TEST_TENANT_DIALOG_DESCRIPTION = "Select the tenant used to test queries with multi-tenant entities.";
        private const string TEST_TENANT_DIALOG_SELECTION_LABEL = "Tenant";
        private const string TEST_TENANT_DIALOG_ID = "Select Test Tenant Dialog";
        private const string TEST_TENANT_DIALOG_TITLE = "Configure Tenant to Test Queries";

        protected override bool InnerCanExecute(IAggregatorPresenter target)
        {
            // The command is enabled only while an eSpace is active, because every later step
            // reads it.
            return target.ActiveESpace != null;
        }

        protected override CommandResult InnerExecute(IAggregatorPresenter aggregator)
        {
            // A failed login ends the command without showing a dialog.
            if (!ServerOperations.Login(aggregator))
            {
                return null;
            }
            TestTenantsManager tenantsManager = aggregator.TenantsManager;

            MessageDefinition errorMessage = null;
            // The error is captured from the lambda's out parameter and checked once the slow
            // operation returns.
            IEnumerable<TenantInfo> tenants = Runtime.Instance.DoSlowOperation(aggregator, () => tenantsManager.GetTenantsFor(aggregator.ActiveESpace, out errorMessage));
            if (errorMessage != null)
            {
                ShowServerError(aggregator, errorMessage);
                return null;
            }

            // With no error and no tenants there is nothing to choose, so no dialog opens.
            if (tenants.IsEmpty())
            {
                return null;
            }

            int testTenantId = (int)tenantsManager.GetTestTenantFor(aggregator.ActiveESpace, out errorMessage);

            List<View.Item> items = GetTenantsList(tenants);
            // This is null when the stored test tenant is not among the fetched ones, for example
            // id 7 against keys "3" and "5".
            View.Item? selectedItem = FindTenantOnList(items, testTenantId);

            Action<View.Item> selected = delegate(View.Item item)
            {
                // Each key is a tenant id written as text, so it parses back to that id; for
                // example, "3" becomes 3.
                int selectedTenantId = int.Parse(item.key);
                tenantsManager.SetTestTenantFor(aggregator.ActiveESpace, selectedTenantId);
            };

            SelectItemDialogHelper.ShowSelectItemDialog(aggregator, TEST_TENANT_DIALOG_DESCRIPTION, TEST_TENANT_DIALOG_SELECTION_LABEL, TEST_TENANT_DIALOG_ID,
                TEST_TENANT_DIALOG_TITLE, items, selectedItem, selected);
            return null;
        }

        private void ShowServerError(IAggregatorPresenter aggregator, MessageDefinition message)
        {
            ShowMessageResult error = Runtime.Instance.ShowPlatformServerMessage(aggregator, message, aggregator.ActiveESpace);
            PresenterMessageId messageId = PresenterMessageId.Parse(message.Id);
            // Clicking the hyperlink runs Publish for the no-eSpace message and opens Service
            // Center for the no-tenants message; any other message or result does nothing more.
            if (messageId == PresenterMessageId.TestTenant_NoEspace && error == ShowMessageResult.ActionHyperlink)
            {
                AutoRegistryType<Publish>.Instance.Execute(aggregator, aggregator.Concrete());
            }
            else if (messageId == PresenterMessageId.TestTenant_NoTenants && error == ShowMessageResult.ActionHyperlink)
            {
                AutoRegistryType<ServiceCenterCommands.OpenServiceCenter>.Instance.Execute(aggregator, aggregator.Concrete());
            }
        }

        private List<View.Item> GetTenantsList(IEnumerable<TenantInfo> tenants)
        {
            return tenants.Select(tenant => new View.Item { key = tenant.TenantId.ToString(), name = tenant.Name }).OrderBy(it => it.name).ToList();
        }

        private View.Item? FindTenantOnList(List<View.Item> items, int testTenantId)
        {
            // Keys are compared as text, so the id must be formatted the same way as in
            // GetTenantsList.
            int index = items.FindIndex(_ => _.key.Equals(testTenantId.ToString()));
            return index == -1 ? null : items[index];
        }
    }
}
