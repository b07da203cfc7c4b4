using System.Collections.ObjectModel;

namespace NewApp.Expandable
{
    /// <summary>
    /// Binding context of DorreroSideMenu: its rows, each opened or closed by a tap.
    /// </summary>
    public class MainListView
    {
        public ObservableCollection<Product> Products { get; } = new ObservableCollection<Product>
        {
            new Product { Title = "Ürünler" }
        };

        /// <summary>
        /// Toggles the product's IsVisible; Product does not notify, so its row is replaced to
        /// redraw it. A product not in Products (or null) is ignored.
        /// </summary>
        public void ShoworHiddenProducts(Product product)
        {
            int index = Products.IndexOf(product);
            if (index < 0)
                return;
            product.IsVisible = !product.IsVisible;
            Products[index] = product;
        }
    }
}
