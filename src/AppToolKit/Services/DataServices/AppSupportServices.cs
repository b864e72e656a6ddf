/*
 * Shows the sales agents' contacts in a bottom sheet. It loads the list through
 * AgentContactServices and sizes the sheet by how many contacts came back. It falls back to an
 * error toast when the list is null or any step throws.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.AppToolKit.Services.DataServices
{
    public static class AppSupportServices
    {
        #region METHODS

        public static async Task OpenSalesAgentContactListAsync(Controls.BottomSheet sheet)
        {
            try
            {
                var salesAgentContacts = await AgentContactServices.GetAllAgentContactsAsync().ConfigureAwait(true);

                if (salesAgentContacts != null)
                {
                    // One contact gets the extra-small height. Any other count, zero included,
                    // gets the small height, so an empty but non-null list still opens the sheet.
                    var sheetHeight = salesAgentContacts.Count() == 1 ? Utils.Dimensions.BOTTOM_SHEET_SIZE_EXTRA_SMALL : Utils.Dimensions.BOTTOM_SHEET_SIZE_SMALL;

                    await sheet.OpenSheetAsync(sheetHeight,
                        view: new Controls.Views.AgentContactsView() { AgentContactsList = salesAgentContacts },
                        isModuleScrollable: true).ConfigureAwait(true);
                }
                else
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"],
                                            infoType: Enums.InfoType.Error).ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                // The exception is tracked under the GetAgentsContactsCommand label, not under
                // this method's name.
                TrackServices.TrackException(ex, nameof(AppSupportServices), "GetAgentsContactsCommand");

                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"],
                                                      infoType: Enums.InfoType.Error).ConfigureAwait(true);
            }
        }

        #endregion
    }
}
