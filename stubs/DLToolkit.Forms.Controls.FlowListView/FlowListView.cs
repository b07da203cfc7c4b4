// Stand-in for the DLToolkit.Forms.Controls.FlowListView package, which no registry here serves: only the members NewApp calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    /// <summary>
    /// A ListView laying FlowItemsSource out FlowColumnCount items to a row, each item shown by
    /// FlowColumnTemplate in a column of the row's Grid. Tapping an item sets FlowLastTappedItem,
    /// raises FlowItemTapped and executes FlowItemTappedCommand.
    /// </summary>
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowColumnCountProperty = BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1, propertyChanged: OnLayoutChanged);
        public static readonly BindableProperty FlowItemsSourceProperty = BindableProperty.Create(nameof(FlowItemsSource), typeof(IEnumerable), typeof(FlowListView), propertyChanged: OnItemsSourceChanged);
        public static readonly BindableProperty FlowColumnTemplateProperty = BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView), propertyChanged: OnLayoutChanged);
        public static readonly BindableProperty FlowItemTappedCommandProperty = BindableProperty.Create(nameof(FlowItemTappedCommand), typeof(ICommand), typeof(FlowListView));
        public static readonly BindableProperty FlowLastTappedItemProperty = BindableProperty.Create(nameof(FlowLastTappedItem), typeof(object), typeof(FlowListView), defaultBindingMode: BindingMode.TwoWay);

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

        public FlowListView()
        {
            // The rows are only containers: a tap picks an item, not a row.
            SelectionMode = ListViewSelectionMode.None;
            ItemTemplate = new DataTemplate(() =>
            {
                var cell = new ViewCell();
                cell.BindingContextChanged += (sender, e) => cell.View = CreateRow(cell.BindingContext as object[]);
                return cell;
            });
        }

        public int FlowColumnCount
        {
            get { return (int)GetValue(FlowColumnCountProperty); }
            set { SetValue(FlowColumnCountProperty, value); }
        }

        public IEnumerable FlowItemsSource
        {
            get { return (IEnumerable)GetValue(FlowItemsSourceProperty); }
            set { SetValue(FlowItemsSourceProperty, value); }
        }

        public DataTemplate FlowColumnTemplate
        {
            get { return (DataTemplate)GetValue(FlowColumnTemplateProperty); }
            set { SetValue(FlowColumnTemplateProperty, value); }
        }

        public ICommand FlowItemTappedCommand
        {
            get { return (ICommand)GetValue(FlowItemTappedCommandProperty); }
            set { SetValue(FlowItemTappedCommandProperty, value); }
        }

        public object FlowLastTappedItem
        {
            get { return GetValue(FlowLastTappedItemProperty); }
            set { SetValue(FlowLastTappedItemProperty, value); }
        }

        void OnFlowItemTapped(object item)
        {
            FlowLastTappedItem = item;
            int index = FlowItemsSource?.Cast<object>().ToList().IndexOf(item) ?? -1;
            FlowItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
            ICommand command = FlowItemTappedCommand;
            if (command != null && command.CanExecute(item))
            {
                command.Execute(item);
            }
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (FlowListView)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
            {
                oldItems.CollectionChanged -= list.OnItemsChanged;
            }
            if (newValue is INotifyCollectionChanged newItems)
            {
                newItems.CollectionChanged += list.OnItemsChanged;
            }
            list.Relayout();
        }

        static void OnLayoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((FlowListView)bindable).Relayout();
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Relayout();
        }

        /// <summary>
        /// Cuts FlowItemsSource into rows of FlowColumnCount items, the ListView's own items.
        /// </summary>
        void Relayout()
        {
            int columns = Math.Max(1, FlowColumnCount);
            List<object> items = FlowItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var rows = new List<object[]>();
            for (int i = 0; i < items.Count; i += columns)
            {
                rows.Add(items.Skip(i).Take(columns).ToArray());
            }
            ItemsSource = rows;
        }

        View CreateRow(object[] row)
        {
            var grid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            for (int c = 0; c < Math.Max(1, FlowColumnCount); c++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }
            for (int c = 0; row != null && FlowColumnTemplate != null && c < row.Length; c++)
            {
                object item = row[c];
                object content = FlowColumnTemplate.CreateContent();
                View view = content as View ?? ((ViewCell)content).View;
                view.BindingContext = item;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (sender, e) => OnFlowItemTapped(item);
                view.GestureRecognizers.Add(tap);
                grid.Children.Add(view, c, 0);
            }
            return grid;
        }
    }
}
