// Stand-in for the BottomBar.XamarinForms package, which no registry here serves: only the members NewApp calls.
using Xamarin.Forms;

namespace BottomBar.XamarinForms
{
    /// <summary>
    /// A TabbedPage whose bar takes the TabColor of the selected child, where one is set.
    /// </summary>
    public class BottomBarPage : TabbedPage
    {
        public static readonly BindableProperty FixedModeProperty = BindableProperty.Create(nameof(FixedMode), typeof(bool), typeof(BottomBarPage), false);

        /// <summary>
        /// Tabs keep one width and always show their titles; read by a platform renderer.
        /// </summary>
        public bool FixedMode
        {
            get { return (bool)GetValue(FixedModeProperty); }
            set { SetValue(FixedModeProperty, value); }
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            ApplyTabColor();
        }

        internal void ApplyTabColor()
        {
            Color color = CurrentPage == null ? Color.Default : BottomBarPageExtensions.GetTabColor(CurrentPage);
            if (!color.IsDefault)
            {
                BarBackgroundColor = color;
            }
        }
    }

    /// <summary>
    /// The attached TabColor of a BottomBarPage's child.
    /// </summary>
    public static class BottomBarPageExtensions
    {
        public static readonly BindableProperty TabColorProperty = BindableProperty.CreateAttached("TabColor", typeof(Color), typeof(BottomBarPageExtensions), Color.Default, propertyChanged: OnTabColorChanged);

        public static Color GetTabColor(BindableObject view)
        {
            return (Color)view.GetValue(TabColorProperty);
        }

        public static void SetTabColor(BindableObject view, Color value)
        {
            view.SetValue(TabColorProperty, value);
        }

        static void OnTabColorChanged(BindableObject view, object oldValue, object newValue)
        {
            if ((view as Element)?.Parent is BottomBarPage page && page.CurrentPage == view)
            {
                page.ApplyTabColor();
            }
        }
    }
}
