/*
 * Shows one app document: the document's content is rendered by a DocumentView added to the page,
 * and the page title is a localized string chosen from the document's type.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages.SharedViews;
using Bridario.MobileApp.Client.Core.AggregateModels.AppAggregateModels;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.AppDocDTOs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.SharedPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentPage : ContentPage
    {
        /// <summary>
        /// appDoc must not be null, because its Type is read below.
        /// </summary>
        public DocumentPage(GetAppDocsResponse appDoc)
        {
            InitializeComponent();


            // This must follow InitializeComponent, which creates the XAML-declared container;
            // before that call, container is null.
            container.Children.Add(new DocumentView(appDoc));

            switch (appDoc.Type)
            {
                case DocumentType.About:
                    pageTitleLabel.Text = LanguageServices.Instance.Resources["About_us"];
                    break;
                case DocumentType.Terms:
                    pageTitleLabel.Text = LanguageServices.Instance.Resources["Terme_condition"];
                    break;
                case DocumentType.Privacy:
                    pageTitleLabel.Text = LanguageServices.Instance.Resources["Privacy_policy"];
                    break;
                // A document with type None gets the help/FAQ title.
                case DocumentType.None:
                    pageTitleLabel.Text = LanguageServices.Instance.Resources["Help_FAQ"];
                    break;
                // Any other type keeps the title set in the XAML.
                default:
                    break;
            }
        }
    }
}
