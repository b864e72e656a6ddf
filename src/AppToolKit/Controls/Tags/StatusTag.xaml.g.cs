namespace Bridario.MobileApp.Client.AppToolKit.Controls.Tags {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class StatusTag : global::Xamarin.Forms.ContentView {
        
        public static readonly global::Xamarin.Forms.BindableProperty PromoStatusProperty = global::Xamarin.Forms.BindableProperty.Create("PromoStatus", typeof(global::Bridario.MobileApp.Client.Core.DTOs.PromoDTOs.PromoStatus), typeof(StatusTag), Bridario.MobileApp.Client.Core.DTOs.PromoDTOs.PromoStatus.None, global::Xamarin.Forms.BindingMode.OneWay);
        
        public static readonly global::Xamarin.Forms.BindableProperty ClientDemandStatusProperty = global::Xamarin.Forms.BindableProperty.Create("ClientDemandStatus", typeof(global::Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO.Demandtatus), typeof(StatusTag), Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO.Demandtatus.None, global::Xamarin.Forms.BindingMode.OneWay);
        
        public static readonly global::Xamarin.Forms.BindableProperty ProfileConfStatusProperty = global::Xamarin.Forms.BindableProperty.Create("ProfileConfStatus", typeof(global::Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate.ProfileConfStatus), typeof(StatusTag), Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate.ProfileConfStatus.None, global::Xamarin.Forms.BindingMode.OneWay);
        
        public StatusTag() {
            this.InitializeComponent();
        }
        
        public Bridario.MobileApp.Client.Core.DTOs.PromoDTOs.PromoStatus PromoStatus {
            get {
                return ((Bridario.MobileApp.Client.Core.DTOs.PromoDTOs.PromoStatus)(this.GetValue(PromoStatusProperty)));
            }
            set {
                this.SetValue(PromoStatusProperty, value);
            }
        }
        
        public Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO.Demandtatus ClientDemandStatus {
            get {
                return ((Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO.Demandtatus)(this.GetValue(ClientDemandStatusProperty)));
            }
            set {
                this.SetValue(ClientDemandStatusProperty, value);
            }
        }
        
        public Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate.ProfileConfStatus ProfileConfStatus {
            get {
                return ((Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate.ProfileConfStatus)(this.GetValue(ProfileConfStatusProperty)));
            }
            set {
                this.SetValue(ProfileConfStatusProperty, value);
            }
        }
        
        protected override void OnPropertyChanged(string propertyName = null) {
            base.OnPropertyChanged(propertyName);
            try {
                if (propertyName == PromoStatusProperty.PropertyName) {
                    switch (this.PromoStatus) {
                        case Bridario.MobileApp.Client.Core.DTOs.PromoDTOs.PromoStatus.Pending:
                            this.tagFrame.BackgroundColor = AppToolKit.Utils.Colors.Warrning;
                            this.tagText.Text = AppToolKit.Services.AppServices.LanguageServices.Instance.Resources["Pending"];
                            break;
                        case Bridario.MobileApp.Client.Core.DTOs.PromoDTOs.PromoStatus.Accepted:
                            this.tagFrame.BackgroundColor = AppToolKit.Utils.Colors.Sucess;
                            this.tagText.Text = AppToolKit.Services.AppServices.LanguageServices.Instance.Resources["Accepted"];
                            break;
                        case Bridario.MobileApp.Client.Core.DTOs.PromoDTOs.PromoStatus.Refused:
                            this.tagFrame.BackgroundColor = AppToolKit.Utils.Colors.Error;
                            this.tagText.Text = AppToolKit.Services.AppServices.LanguageServices.Instance.Resources["Refused"];
                            break;
                        case Bridario.MobileApp.Client.Core.DTOs.PromoDTOs.PromoStatus.Banned:
                            this.tagFrame.BackgroundColor = AppToolKit.Utils.Colors.TextColor;
                            this.tagText.Text = AppToolKit.Services.AppServices.LanguageServices.Instance.Resources["Banned"];
                            break;
                    }
                    return;
                }
                if (propertyName == ClientDemandStatusProperty.PropertyName) {
                    switch (this.ClientDemandStatus) {
                        case Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO.Demandtatus.Pending:
                            this.tagFrame.BackgroundColor = AppToolKit.Utils.Colors.Warrning;
                            this.tagText.Text = AppToolKit.Services.AppServices.LanguageServices.Instance.Resources["Pending"];
                            break;
                        case Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO.Demandtatus.Accepted:
                            this.tagFrame.BackgroundColor = AppToolKit.Utils.Colors.Sucess;
                            this.tagText.Text = AppToolKit.Services.AppServices.LanguageServices.Instance.Resources["Accepted"];
                            break;
                        case Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO.Demandtatus.Refused:
                            this.tagFrame.BackgroundColor = AppToolKit.Utils.Colors.Error;
                            this.tagText.Text = AppToolKit.Services.AppServices.LanguageServices.Instance.Resources["Refused"];
                            break;
                        case Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO.Demandtatus.Banned:
                            this.tagFrame.BackgroundColor = AppToolKit.Utils.Colors.TextColor;
                            this.tagText.Text = AppToolKit.Services.AppServices.LanguageServices.Instance.Resources["Banned"];
                            break;
                    }
                    return;
                }
                if (propertyName == ProfileConfStatusProperty.PropertyName) {
                    switch (this.ProfileConfStatus) {
                        case Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate.ProfileConfStatus.InProcess:
                            this.tagFrame.BackgroundColor = AppToolKit.Utils.Colors.Warrning;
                            this.tagText.Text = AppToolKit.Services.AppServices.LanguageServices.Instance.Resources["InProcess"];
                            break;
                        case Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate.ProfileConfStatus.NotConfirmed:
                            this.tagFrame.BackgroundColor = AppToolKit.Utils.Colors.Error;
                            this.tagText.Text = AppToolKit.Services.AppServices.LanguageServices.Instance.Resources["NotConfirmed"];
                            break;
                        case Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate.ProfileConfStatus.Confirmed:
                            this.tagFrame.BackgroundColor = AppToolKit.Utils.Colors.Sucess;
                            this.tagText.Text = AppToolKit.Services.AppServices.LanguageServices.Instance.Resources["Confirmed"];
                            break;
                    }
                    return;
                }
            }
            catch (global::System.Exception ex) {
                AppToolKit.Services.AppServices.TrackServices.TrackException(ex, "StatusTag", "OnPropertyChanged");
            }
        }
    }
}
