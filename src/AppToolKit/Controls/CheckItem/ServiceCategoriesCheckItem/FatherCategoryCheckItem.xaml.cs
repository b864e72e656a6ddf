/*
 * Shows a parent category in a column of parents, marks which one is open and counts its chosen
 * children on a badge. Category drives the icon and localized name. CountChildCategory and
 * ShowChildTotalCount both feed UpdateCount, which shows the badge only when both allow it.
 * Selection is only visual: SetSelected changes the border and font and keeps no flag. A tap
 * unmarks the other parents in the same layout, marks this one, then passes the item to
 * TappedCommand.
 */
using System;
using System.Linq;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.CheckItem.ServiceCategoriesCheckItem
{
    /// <summary>
    /// Parent category of the category chooser's left column. A tap marks it as the shown parent
    /// (its siblings are unmarked) and runs TappedCommand with the item itself;
    /// CountChildCategory shows how many of its subcategories are chosen when
    /// ShowChildTotalCount is on.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FatherCategoryCheckItem : ContentView
    {
        #region Properties

        public static readonly BindableProperty CategoryProperty =
            BindableProperty.Create(nameof(Category), typeof(ServiceCategory), typeof(FatherCategoryCheckItem), null,
                propertyChanged: (b, o, n) => ((FatherCategoryCheckItem)b).InitCategory());

        /// <summary>
        /// Changing the flag re-evaluates the badge against the current count, so the flag and the
        /// count may be set in either order.
        /// </summary>
        public static readonly BindableProperty ShowChildTotalCountProperty =
            BindableProperty.Create(nameof(ShowChildTotalCount), typeof(bool), typeof(FatherCategoryCheckItem), false,
                propertyChanged: (b, o, n) => ((FatherCategoryCheckItem)b).UpdateCount());

        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(Command), typeof(FatherCategoryCheckItem), null);

        /// <summary>
        /// A plain field, not bindable; the count reaches the item only through the
        /// CountChildCategory setter.
        /// </summary>
        private int countChildCategory;

        #endregion

        #region Constructor

        public FatherCategoryCheckItem()
        {
            InitializeComponent();
        }

        #endregion

        #region Public

        public ServiceCategory Category
        {
            get => (ServiceCategory)GetValue(CategoryProperty);
            set => SetValue(CategoryProperty, value);
        }

        public bool ShowChildTotalCount
        {
            get => (bool)GetValue(ShowChildTotalCountProperty);
            set => SetValue(ShowChildTotalCountProperty, value);
        }

        public Command TappedCommand
        {
            get => (Command)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        /// <summary>
        /// Number of chosen subcategories shown on the badge (0 hides it).
        /// </summary>
        public int CountChildCategory
        {
            get => countChildCategory;
            // Every write refreshes the badge, even for the same number; for example, 3 with
            // ShowChildTotalCount on shows "3". Negative counts also hide the badge, since only
            // counts above zero show it.
            set
            {
                countChildCategory = value;
                UpdateCount();
            }
        }

        #endregion

        #region Private Function

        private void InitCategory()
        {
            try
            {
                if (Category == null)
                    return;

                catImage.Source = Category.IconURI;

                // Substring match on the language name: "tn" wins over "fr", and an unknown or
                // missing language falls back to Name.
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
                TrackServices.TrackException(ex, nameof(FatherCategoryCheckItem), nameof(InitCategory));
            }
        }

        private void UpdateCount()
        {
            // The label text is updated even while the badge is hidden, so turning the flag on
            // shows the current count at once.
            countLabel.Text = countChildCategory.ToString();
            countFrame.IsVisible = ShowChildTotalCount && countChildCategory > 0;
        }

        /// <summary>
        /// No state is stored; only the border and the font record which parent is marked.
        /// </summary>
        private void SetSelected(bool value)
        {
            if (value)
            {
                iconFrame.SetDynamicResource(Frame.BorderColorProperty, "PrimaryColor");
                catNameLabel.FontFamily = "Poppins_Bold";
            }
            else
            {
                iconFrame.BorderColor = Color.Transparent;
                catNameLabel.FontFamily = "Poppins_Medium";
            }
        }

        private void Category_Tapped(object sender, EventArgs e)
        {
            // Only FatherCategoryCheckItem siblings in the same Layout<View> parent are unmarked;
            // in another container none are touched.
            if (Parent is Layout<View> layout)
            {
                foreach (var sibling in layout.Children.OfType<FatherCategoryCheckItem>().Where(c => c != this))
                    sibling.SetSelected(false);
            }

            SetSelected(true);

            // The item is marked before CanExecute is asked, so a refused command still leaves it
            // marked.
            if (TappedCommand != null && TappedCommand.CanExecute(this))
                TappedCommand.Execute(this);
        }

        #endregion
    }
}
