using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using newApp.Models;

namespace newApp
{
    /// <summary>
    /// The site's start: the database tables, the routes and the controllers' IAdPost.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            CreateTables(Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", "schema.sql"));
            Join(RouteTable.Routes);
        }

        /// <summary>
        /// Runs the schema on the Database1Entities4 database, which makes the file where there is none.
        /// </summary>
        public static void CreateTables(string schemaPath)
        {
            using (Database1Entities4 db = new Database1Entities4())
            {
                db.Database.ExecuteSqlCommand(File.ReadAllText(schemaPath));
            }
        }

        /// <summary>
        /// Maps {controller}/{action}/{id} and has MVC make each controller that takes an IAdPost with an addPost.
        /// </summary>
        public static void Join(RouteCollection routes)
        {
            routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = UrlParameter.Optional });
            DependencyResolver.SetResolver(
                type => type.GetConstructor(new[] { typeof(IAdPost) }) == null ? null : Activator.CreateInstance(type, new addPost()),
                type => new object[0]);
        }
    }
}
