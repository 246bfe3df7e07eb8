// Stands in for Xamarin.Forms.Extended.InfiniteScrolling's InfiniteScrollBehavior: loads more when a ListView's last item appears.
using System;
using System.Collections;

namespace Xamarin.Forms.Extended
{
    /// <summary>
    /// When the ListView shows its last item, asks an ItemsSource that is both an IList and an
    /// IInfiniteScrollLoader to load more, keeping IsLoadingMore true meanwhile; it mirrors the
    /// list's BindingContext so that binding reaches the page's model.
    /// </summary>
    public class InfiniteScrollBehavior : Behavior<ListView>
    {
        /// <summary>True while the list loads more; bound to the page's model (OneWayToSource, as in the package).</summary>
        public static readonly BindableProperty IsLoadingMoreProperty = BindableProperty.Create(
            nameof(IsLoadingMore), typeof(bool), typeof(InfiniteScrollBehavior), false, BindingMode.OneWayToSource);

        ListView listView;

        public bool IsLoadingMore
        {
            get => (bool)GetValue(IsLoadingMoreProperty);
            private set => SetValue(IsLoadingMoreProperty, value);
        }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            listView = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnListViewBindingContextChanged;
            bindable.ItemAppearing += OnItemAppearing;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.BindingContextChanged -= OnListViewBindingContextChanged;
            bindable.ItemAppearing -= OnItemAppearing;
            listView = null;
            base.OnDetachingFrom(bindable);
        }

        void OnListViewBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = listView?.BindingContext;
        }

        async void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (IsLoadingMore || !(listView?.ItemsSource is IList items) || !(items is IInfiniteScrollLoader loader))
                return;
            if (items.Count == 0 || !Equals(items[items.Count - 1], e.Item) || !loader.CanLoadMore)
                return;
            IsLoadingMore = true;
            try
            {
                await loader.LoadMoreAsync();
            }
            finally
            {
                IsLoadingMore = false;
            }
        }
    }
}
