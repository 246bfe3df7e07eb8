// Stands in for Xamarin.Forms.Extended.InfiniteScrolling's InfiniteScrollCollection<T>: a list that loads its next page on request.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Forms.Extended
{
    public interface IInfiniteScrollLoader
    {
        bool CanLoadMore { get; }

        Task LoadMoreAsync();
    }

    public class InfiniteScrollCollection<T> : ObservableCollection<T>, IInfiniteScrollLoader
    {
        public InfiniteScrollCollection() { }

        public InfiniteScrollCollection(IEnumerable<T> items) : base(items) { }

        public Func<Task<IEnumerable<T>>> OnLoadMore { get; set; }

        public Func<bool> OnCanLoadMore { get; set; }

        public bool IsLoadingMore { get; private set; }

        public bool CanLoadMore => OnCanLoadMore?.Invoke() ?? true;

        /// <summary>Asks OnLoadMore for the next items and appends them, unless a load is running or OnCanLoadMore says no.</summary>
        public async Task LoadMoreAsync()
        {
            if (IsLoadingMore || OnLoadMore == null || !CanLoadMore)
                return;
            IsLoadingMore = true;
            try
            {
                var items = await OnLoadMore();
                if (items != null)
                    AddRange(items);
            }
            finally
            {
                IsLoadingMore = false;
            }
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                Add(item);
        }
    }
}
