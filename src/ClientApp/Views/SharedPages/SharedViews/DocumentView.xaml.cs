/*
 * Shows one app document's description in a label, choosing the Arabic, French or default text
 * from the current thread language. The constructor starts the async lookup without awaiting it,
 * so the label may be filled after construction returns.
 */
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.AppDocDTOs;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.SharedPages.SharedViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentView : ContentView
    {

        /// <summary>
        /// A null appDoc leaves the label empty; otherwise the text of the current language is shown.
        /// </summary>
        public DocumentView(GetAppDocsResponse appDoc)
        {
            InitializeComponent();

            Init(appDoc);
        }

        async void Init(GetAppDocsResponse appDoc)
        {

            if (appDoc != null)
            {
                var culture = LanguageServices.Instance.CurrentThreadLangage;
                // When no language is set yet, it is initialised here before its name is tested.
                if (culture == null)
                {
                    culture = await LanguageServices.Instance.InitCurrentThreadLanguageAsync();
                }


                // Case-sensitive substring tests in this order: a name containing both "tn" and
                // "fr" gets the Arabic text, and a name with neither falls back to Description.
                if (culture.Name.Contains("tn"))
                {
                    TermeLabel.Text = appDoc.Description_AR;
                }
                else if (culture.Name.Contains("fr"))
                {
                    TermeLabel.Text = appDoc.Description_FR;
                }
                else
                {
                    TermeLabel.Text = appDoc.Description;
                }
            }


        }



    }
}
