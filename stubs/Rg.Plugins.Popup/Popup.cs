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
    /// A page shown modally over the current one, its content animated in and out by Animation.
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
    /// Scales and fades a popup's content in from ScaleIn and out to ScaleOut, moving it from
    /// PositionIn and to PositionOut; fades the backdrop too if HasBackgroundAnimation.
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

        /// <summary>
        /// Puts the content where appearing starts, before the page is shown on an area of this size.
        /// </summary>
        internal void Prepare(PopupPage page, Size area)
        {
            View content = page.Content;
            if (content != null)
            {
                Point from = Offset(PositionIn, area);
                content.Scale = ScaleIn;
                content.Opacity = 0;
                content.TranslationX = from.X;
                content.TranslationY = from.Y;
            }
        }

        internal Task AppearAsync(PopupPage page)
        {
            View content = page.Content;
            if (content == null)
            {
                return Task.CompletedTask;
            }
            return Task.WhenAll(
                content.ScaleTo(1, DurationIn, EasingIn),
                content.FadeTo(1, DurationIn, EasingIn),
                content.TranslateTo(0, 0, DurationIn, EasingIn),
                FadeBackdrop(page, 0, 1, DurationIn, EasingIn));
        }

        internal async Task DisappearAsync(PopupPage page)
        {
            View content = page.Content;
            if (content == null)
            {
                return;
            }
            Point to = Offset(PositionOut, new Size(page.Width, page.Height));
            await Task.WhenAll(
                content.ScaleTo(ScaleOut, DurationOut, EasingOut),
                content.FadeTo(0, DurationOut, EasingOut),
                content.TranslateTo(to.X, to.Y, DurationOut, EasingOut),
                FadeBackdrop(page, 1, 0, DurationOut, EasingOut));
            // Back at rest, so the page shows whole if it is pushed again.
            content.Scale = 1;
            content.Opacity = 1;
            content.TranslationX = 0;
            content.TranslationY = 0;
        }

        static Point Offset(MoveAnimationOptions position, Size area)
        {
            switch (position)
            {
                case MoveAnimationOptions.Left: return new Point(-area.Width, 0);
                case MoveAnimationOptions.Right: return new Point(area.Width, 0);
                case MoveAnimationOptions.Top: return new Point(0, -area.Height);
                case MoveAnimationOptions.Bottom: return new Point(0, area.Height);
                default: return Point.Zero;
            }
        }

        Task FadeBackdrop(PopupPage page, double from, double to, uint length, Easing easing)
        {
            Color color = page.BackgroundColor;
            if (!HasBackgroundAnimation || color.IsDefault)
            {
                return Task.CompletedTask;
            }
            var done = new TaskCompletionSource<bool>();
            page.Animate("PopupBackdrop", v => page.BackgroundColor = color.MultiplyAlpha(v), from, to, 16, length, easing, (v, cancelled) =>
            {
                page.BackgroundColor = color;
                done.TrySetResult(cancelled);
            });
            return done.Task;
        }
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

        internal static async Task Push(INavigation navigation, PopupPage page, bool animate)
        {
            ScaleAnimation animation = animate ? page.Animation : null;
            Page main = Application.Current?.MainPage;
            animation?.Prepare(page, main == null ? Size.Zero : new Size(main.Width, main.Height));
            await navigation.PushModalAsync(page, false);
            if (animation != null)
            {
                await animation.AppearAsync(page);
            }
        }

        internal static async Task Pop(INavigation navigation, bool animate)
        {
            var page = navigation.ModalStack.LastOrDefault() as PopupPage;
            if (page == null)
            {
                throw new InvalidOperationException("No popup page is on top of the modal stack.");
            }
            if (animate && page.Animation != null)
            {
                await page.Animation.DisappearAsync(page);
            }
            await navigation.PopModalAsync(false);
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
