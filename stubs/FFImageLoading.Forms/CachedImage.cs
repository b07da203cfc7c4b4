// Stand-in for the FFImageLoading.Forms package, which no registry here serves: only the members NewApp calls.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// An Image showing its Source. CacheDuration becomes the cache validity of a URI source; the
    /// placeholder, downsampling and retry settings are kept for a platform loader to read.
    /// </summary>
    public class CachedImage : Image
    {
        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty DownsampleHeightProperty = BindableProperty.Create(nameof(DownsampleHeight), typeof(double), typeof(CachedImage), 0d);
        public static readonly BindableProperty DownsampleUseDipUnitsProperty = BindableProperty.Create(nameof(DownsampleUseDipUnits), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty RetryCountProperty = BindableProperty.Create(nameof(RetryCount), typeof(int), typeof(CachedImage), 0);
        public static readonly BindableProperty RetryDelayProperty = BindableProperty.Create(nameof(RetryDelay), typeof(int), typeof(CachedImage), 0);
        public static readonly BindableProperty CacheDurationProperty = BindableProperty.Create(nameof(CacheDuration), typeof(TimeSpan), typeof(CachedImage), TimeSpan.FromDays(1));

        public ImageSource LoadingPlaceholder
        {
            get { return (ImageSource)GetValue(LoadingPlaceholderProperty); }
            set { SetValue(LoadingPlaceholderProperty, value); }
        }

        public ImageSource ErrorPlaceholder
        {
            get { return (ImageSource)GetValue(ErrorPlaceholderProperty); }
            set { SetValue(ErrorPlaceholderProperty, value); }
        }

        public double DownsampleHeight
        {
            get { return (double)GetValue(DownsampleHeightProperty); }
            set { SetValue(DownsampleHeightProperty, value); }
        }

        public bool DownsampleUseDipUnits
        {
            get { return (bool)GetValue(DownsampleUseDipUnitsProperty); }
            set { SetValue(DownsampleUseDipUnitsProperty, value); }
        }

        public int RetryCount
        {
            get { return (int)GetValue(RetryCountProperty); }
            set { SetValue(RetryCountProperty, value); }
        }

        /// <summary>
        /// Milliseconds between retries.
        /// </summary>
        public int RetryDelay
        {
            get { return (int)GetValue(RetryDelayProperty); }
            set { SetValue(RetryDelayProperty, value); }
        }

        public TimeSpan CacheDuration
        {
            get { return (TimeSpan)GetValue(CacheDurationProperty); }
            set { SetValue(CacheDurationProperty, value); }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if ((propertyName == SourceProperty.PropertyName || propertyName == CacheDurationProperty.PropertyName) && Source is UriImageSource uri)
            {
                uri.CachingEnabled = true;
                uri.CacheValidity = CacheDuration;
            }
        }
    }
}

namespace FFImageLoading.Forms.Platform
{
    /// <summary>
    /// What a platform project calls before Forms.Init; this stand-in has no renderer to register,
    /// so Init only records that it ran.
    /// </summary>
    public static class CachedImageRenderer
    {
        public static bool Initialized { get; private set; }

        public static void Init()
        {
            Initialized = true;
        }
    }
}
