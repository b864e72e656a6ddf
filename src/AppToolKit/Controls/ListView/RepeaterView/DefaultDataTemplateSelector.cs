/*
 * Template selector that ignores the item and container and always returns DefaultDataTemplate, so
 * every item uses one template.
 */
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ListView.RepeaterView
{
    public class DefaultDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return DefaultDataTemplate;
        }
    }
}
