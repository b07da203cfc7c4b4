using System.Web.Mvc;
using System.Web.WebPages.Razor;

namespace newApp
{
    /// <summary>
    /// MVC's Razor host without the System.Web.Helpers import, an assembly Mono does not have;
    /// Views/Web.config names it.
    /// </summary>
    public class RazorHostFactory : MvcWebRazorHostFactory
    {
        public override WebPageRazorHost CreateHost(string virtualPath, string physicalPath)
        {
            WebPageRazorHost host = base.CreateHost(virtualPath, physicalPath);
            host.NamespaceImports.Remove("System.Web.Helpers");
            return host;
        }
    }
}
