// Stand-in for the FreshMvvm package, which no registry here serves: only the members NewApp calls.
using System;
using FreshMvvm.PluginInterfaces;
using Xamarin.Forms;

namespace FreshMvvm
{
    /// <summary>
    /// A NavigationPage with the given page at its root.
    /// </summary>
    public class FreshNavigationContainer : NavigationPage, IFreshNavigation
    {
        public FreshNavigationContainer(Page page) : base(page)
        {
        }
    }

    /// <summary>
    /// Finds a page model's page by name: X.ViewModels.FooPageModel is shown by X.Pages.FooPage.
    /// </summary>
    public static class FreshPageModelResolver
    {
        /// <summary>
        /// Creates the page model and its page, in the model's assembly, and binds the page to the model.
        /// </summary>
        public static Page ResolvePageModel<T>() where T : class, new()
        {
            Type modelType = typeof(T);
            string name = modelType.Name;
            if (!name.EndsWith("Model", StringComparison.Ordinal))
            {
                throw new InvalidOperationException(modelType.FullName + ": a page model's name ends in Model.");
            }
            string pageName = modelType.Namespace?.Replace("ViewModels", "Pages") + "." + name.Substring(0, name.Length - 5);
            Type pageType = modelType.Assembly.GetType(pageName);
            if (pageType == null || !typeof(Page).IsAssignableFrom(pageType))
            {
                throw new InvalidOperationException("No page " + pageName + " for " + modelType.FullName + ".");
            }
            var page = (Page)Activator.CreateInstance(pageType);
            page.BindingContext = new T();
            return page;
        }
    }
}

namespace FreshMvvm.PluginInterfaces
{
    /// <summary>
    /// What a navigation container is; FreshNavigationContainer is the one there is.
    /// </summary>
    public interface IFreshNavigation
    {
    }
}
