/*
 * Lets a ListView page in more items, in a way that needs no view code. Attaching subscribes to
 * the list's item and binding context events and detaching unsubscribes from both, so the behavior
 * follows the list's view model for as long as it is attached.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace Tordevo.App.Behaviors
{
    /// <summary>
    /// Runs LoadMoreCommand when the list's last item appears. The behavior takes the list's
    /// BindingContext, so the command binds to the page's view model.
    /// </summary>
    public class ListViewInfiniteScroll : Behavior<ListView>
    {
        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(ListViewInfiniteScroll));

        private ListView _listView;

        public ICommand LoadMoreCommand
        {
            get => (ICommand)GetValue(LoadMoreCommandProperty);
            set => SetValue(LoadMoreCommandProperty, value);
        }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            _listView = bindable;
            // A behavior does not inherit its list's BindingContext, so it is copied here and
            // again on each change.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += ListView_BindingContextChanged;
            bindable.ItemAppearing += ListView_ItemAppearing;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            // Unsubscribing lets the list drop its reference to the behavior.
            bindable.BindingContextChanged -= ListView_BindingContextChanged;
            bindable.ItemAppearing -= ListView_ItemAppearing;
            _listView = null;
            base.OnDetachingFrom(bindable);
        }

        private void ListView_BindingContextChanged(object sender, System.EventArgs e)
        {
            BindingContext = _listView.BindingContext;
        }

        private void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // ItemsSource must be an IList; in a list of 20 items, only the item at index 19
            // fires, matched by reference. An empty list or a command that cannot run does
            // nothing.
            if (_listView.ItemsSource is IList items && items.Count > 0 && e.Item == items[items.Count - 1]
                && LoadMoreCommand != null && LoadMoreCommand.CanExecute(null))
            {
                LoadMoreCommand.Execute(null);
            }
        }
    }
}
