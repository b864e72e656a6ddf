/*
 * Builds one subcategory card in code from a category, a starting check state and a command, and
 * leaves the decision to check it to that command. The constructor fills the card, then applies
 * isChecked through Enable or Disable. A tap only forwards the card to the command, which can read
 * Category and IsEnable and call Enable or Disable back. All four inputs are fixed at
 * construction.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.CheckItem.ServiceCategoriesCheckItem
{
    /// <summary>
    /// Subcategory card of the category chooser. A tap runs the tapped command with the item
    /// itself; the command decides and calls Enable()/Disable(). In visit-only mode the card is
    /// a plain link and never shows as checked.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChildCategoryCheckItem : ContentView
    {
        private readonly Command tappedCommand;
        private readonly bool isOnlyVisit;

        /// <summary>
        /// tappedCommand and isOnlyVisit are stored before Enable or Disable runs, because Enable
        /// reads isOnlyVisit.
        /// </summary>
        public ChildCategoryCheckItem(ServiceCategory category, bool isChecked, Command tappedCommand, bool isOnlyVisit)
        {
            InitializeComponent();

            Category = category;
            this.tappedCommand = tappedCommand;
            this.isOnlyVisit = isOnlyVisit;

            InitCategory();

            if (isChecked)
                Enable();
            else
                Disable();
        }

        public ServiceCategory Category { get; }

        public bool IsEnable { get; private set; }

        public void Enable()
        {
            // IsEnable turns true even in visit-only mode, so a command reading it sees the card
            // as chosen although no check is drawn.
            IsEnable = true;

            if (!isOnlyVisit)
            {
                catFrame.SetDynamicResource(Frame.BorderColorProperty, "PrimaryColor");
                checkImage.IsVisible = true;
            }
        }

        public void Disable()
        {
            IsEnable = false;
            // Disable clears the look in both modes, unlike Enable.
            catFrame.BorderColor = Color.Transparent;
            checkImage.IsVisible = false;
        }

        private void InitCategory()
        {
            try
            {
                // A null category leaves the icon and name unset.
                if (Category == null)
                    return;

                catImage.Source = Category.IconURI;

                var lang = LanguageServices.Instance.CurrentThreadLangage?.Name ?? string.Empty;
                if (lang.Contains("tn"))
                    catNameLabel.Text = Category.Name_AR;
                else if (lang.Contains("fr"))
                    catNameLabel.Text = Category.Name_FR;
                else
                    catNameLabel.Text = Category.Name;
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(ChildCategoryCheckItem), nameof(InitCategory));
            }
        }

        private void Category_Tapped(object sender, EventArgs e)
        {
            // The card itself does not change here, so without a command, or when CanExecute
            // fails, a tap has no visible effect.
            if (tappedCommand != null && tappedCommand.CanExecute(this))
                tappedCommand.Execute(this);
        }
    }
}
