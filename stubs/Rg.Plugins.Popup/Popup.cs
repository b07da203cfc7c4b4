// Stand-in for the Rg.Plugins.Popup package, which no registry here serves: only the members NewApp calls.
using System;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// A page shown modally over the current one.
    /// </summary>
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(ScaleAnimation), typeof(PopupPage));

        public PopupPage()
        {
            // The dimmed backdrop over the page below.
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.5);
        }

        public ScaleAnimation Animation
        {
            get { return (ScaleAnimation)GetValue(AnimationProperty); }
            set { SetValue(AnimationProperty, value); }
        }
    }
}

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>
    /// Where popup content comes from or goes to.
    /// </summary>
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }

    /// <summary>
    /// How a popup's content scales and moves in and out; kept for the page, which is shown at once.
    /// </summary>
    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
        public uint DurationIn { get; set; } = 200;
        public uint DurationOut { get; set; } = 200;
        public Easing EasingIn { get; set; } = Easing.SinOut;
        public Easing EasingOut { get; set; } = Easing.SinIn;
        public bool HasBackgroundAnimation { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// Pushes popup pages onto the app's modal stack and pops them off it.
    /// </summary>
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return Push(Application.Current.MainPage.Navigation, page, animate);
        }

        /// <summary>
        /// Closes the popup on top of the app's modal stack.
        /// </summary>
        public static Task PopAsync(bool animate = true)
        {
            return Pop(Application.Current.MainPage.Navigation, animate);
        }

        internal static Task Push(INavigation navigation, PopupPage page, bool animate)
        {
            return navigation.PushModalAsync(page, animate);
        }

        internal static Task Pop(INavigation navigation, bool animate)
        {
            if (!(navigation.ModalStack.LastOrDefault() is PopupPage))
            {
                throw new InvalidOperationException("No popup page is on top of the modal stack.");
            }
            return navigation.PopModalAsync(animate);
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    /// <summary>
    /// Popup pushing and popping on a given navigation.
    /// </summary>
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            return Services.PopupNavigation.Push(navigation, page, animate);
        }

        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
        {
            return Services.PopupNavigation.Pop(navigation, animate);
        }
    }
}
