using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using newApp.Controllers;
using newApp.Models;
using Xunit;

namespace newApp.Tests {
	/// <summary>
	/// The site's jobs through its controllers, made by the dependency resolver that MvcApplication
	/// sets up, on a new SQLite file made from App_Data/schema.sql.
	/// </summary>
	public class AdTests {
		static AdTests() {
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			AppDomain.CurrentDomain.SetData("DataDirectory", folder);
			MvcApplication.CreateTables(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
			MvcApplication.Join(new RouteCollection());
		}

		[DatabaseFact]
		public void PostedAdsAreListedOnTheirCategoryPages() {
			PostFive("Listed");
			Assert.Contains(Listed<car>(c => c.car()), a => a.adTitle == "Listed" && a.year == 2010 && a.url.StartsWith("../pics/") && a.url.EndsWith(".png"));
			Assert.Contains(Listed<cell>(c => c.cellPhone()), a => a.adTitle == "Listed" && a.price == 5);
			Assert.Contains(Listed<cloth>(c => c.cloth()), a => a.adTitle == "Listed" && a.price == 5);
			Assert.Contains(Listed<electonic>(c => c.electro()), a => a.adTitle == "Listed" && a.price == 5);
			Assert.Contains(Listed<book>(c => c.book()), a => a.adTitle == "Listed" && a.price == 5);
		}

		/// <summary>An upload is stored under a new name, keeping the extension of a picture only.</summary>
		[DatabaseFact]
		public void UploadsAreStoredUnderANewNameWithAPictureExtensionOnly() {
			foreach (string name in new[] { "x.aspx", "a.png" }) {
				HomeController home = Home("title", name, "year", "2010");
				Picture picture = ((Request)home.Request).Picture;
				picture.Name = name;
				home.saveCar();
				string stored = Path.GetFileName(picture.SavedAs);
				Assert.NotEqual(name, stored);
				Assert.Equal(name == "a.png" ? ".png" : "", Path.GetExtension(stored));
				Assert.Equal("../pics/" + stored, Listed<car>(c => c.car()).Single(a => a.adTitle == name).url);
			}
		}

		[DatabaseFact]
		public void UpdatingAnAdChangesIt() {
			Home("title", "Old", "year", "2010").saveCar();
			int id = Listed<car>(c => c.car()).Single(a => a.adTitle == "Old").cid;
			Home("id", id.ToString(), "title", "New", "year", "2012").updateCar(null);
			car updated = Listed<car>(c => c.car()).Single(a => a.cid == id);
			Assert.Equal("New", updated.adTitle);
			Assert.Equal(2012, updated.year);
			Home().saveCell(new cell { adTitle = "Old", name = "Ann" });
			int cellId = Listed<cell>(c => c.cellPhone()).Single(a => a.adTitle == "Old").Id;
			Home("id", cellId.ToString(), "adTitle", "New", "name", "Bea", "price", "6").updateCell(null);
			Assert.Equal("Bea", Listed<cell>(c => c.cellPhone()).Single(a => a.Id == cellId).name);
		}

		[DatabaseFact]
		public void SearchFindsExactTitlesAcrossTheKinds() {
			PostFive("Found");
			List<object> found = (List<object>)Home("search1", "Found").Search().Data;
			Assert.Equal(new[] { typeof(book), typeof(electonic), typeof(car), typeof(cloth), typeof(cell) }, found.Select(o => o.GetType()));
			Assert.Empty((List<object>)Home("search1", "Foun").Search().Data);
		}

		/// <summary>A delete is a POST; a GET request finds no delete action.</summary>
		[DatabaseFact]
		public void DeletingACarRemovesIt() {
			Home("title", "Gone", "year", "2010").saveCar();
			int id = Listed<car>(c => c.car()).Single(a => a.adTitle == "Gone").cid;
			HomeController get = Home("id", id.ToString());
			((Request)get.Request).Method = "GET";
			Assert.Null(new ReflectedControllerDescriptor(typeof(HomeController)).FindAction(get.ControllerContext, "dcar"));
			Assert.NotNull(new ReflectedControllerDescriptor(typeof(HomeController)).FindAction(Home("id", id.ToString()).ControllerContext, "dcar"));
			Home().dcar(id);
			Assert.DoesNotContain(Listed<car>(c => c.car()), a => a.cid == id);
		}

		[DatabaseFact]
		public void EditRequestsUpdateAMatchingAdAndGoToIndexForAnUnknownIdAndToPostAddForAnotherTitle() {
			PostFive("Edited");
			var edits = new (int id, Func<HomeController, ActionResult> edit, Func<int, double?> price)[] {
				(Listed<cell>(c => c.cellPhone()).Last().Id, h => h.sCell(), id => Listed<cell>(c => c.cellPhone()).Single(a => a.Id == id).price),
				(Listed<cloth>(c => c.cloth()).Last().Id, h => h.sCloth(), id => Listed<cloth>(c => c.cloth()).Single(a => a.Id == id).price),
				(Listed<electonic>(c => c.electro()).Last().Id, h => h.sElect(), id => Listed<electonic>(c => c.electro()).Single(a => a.Id == id).price),
				(Listed<book>(c => c.book()).Last().bid, h => h.sBook(), id => Listed<book>(c => c.book()).Single(a => a.bid == id).price),
			};
			foreach (var (id, edit, price) in edits) {
				Assert.Equal("Index", ((ViewResult)edit(Home("id", "0", "title", "Edited"))).ViewName);
				Assert.Equal("PostAdd", ((RedirectToRouteResult)edit(Home("id", id.ToString(), "title", "Other", "price", "7"))).RouteValues["action"]);
				Assert.Equal(5, price(id));
				Assert.Equal("Index", ((ViewResult)edit(Home("id", id.ToString(), "title", "Edited", "price", "7"))).ViewName);
				Assert.Equal(7, price(id));
			}
		}

		static void PostFive(string title) {
			string[] form = { "title", title, "year", "2010", "price", "5" };
			Home(form).saveCar();
			Home(form).saveCell(new cell { adTitle = title });
			Home(form).saveCloth();
			Home(form).saveElectro();
			Home(form).saveBook();
		}

		static IEnumerable<T> Listed<T>(Func<categoryController, ActionResult> page) {
			return (IEnumerable<T>)((ViewResult)page(Made<categoryController>())).ViewData.Values.Single();
		}

		static HomeController Home(params string[] form) {
			HomeController home = Made<HomeController>();
			home.ControllerContext = new ControllerContext(new Http(form), new RouteData(), home);
			return home;
		}

		static T Made<T>() {
			return (T)DependencyResolver.Current.GetService(typeof(T));
		}

		/// <summary>A request with form fields, one uploaded picture (a.png unless named otherwise), and ~/pics in the temp folder.</summary>
		class Http : HttpContextBase {
			readonly Request request = new Request();
			public Http(string[] form) {
				for (int i = 0; i < form.Length; i += 2) request.Fields[form[i]] = form[i + 1];
			}
			public override HttpRequestBase Request => request;
			public override HttpServerUtilityBase Server => new Server();
		}

		class Request : HttpRequestBase {
			public readonly NameValueCollection Fields = new NameValueCollection();
			public override string this[string key] => Fields[key];
			public string Method = "POST";
			public override string HttpMethod => Method;
			public override NameValueCollection Headers => new NameValueCollection();
			public override NameValueCollection Form => Fields;
			public override NameValueCollection QueryString => new NameValueCollection();
			public readonly Picture Picture = new Picture();
			public override HttpFileCollectionBase Files => new Files(Picture);
		}

		class Files : HttpFileCollectionBase {
			readonly Picture picture;
			public Files(Picture picture) { this.picture = picture; }
			public override HttpPostedFileBase this[int index] => picture;
		}

		class Picture : HttpPostedFileBase {
			public string Name = "a.png";
			public string SavedAs;
			public override string FileName => Name;
			public override void SaveAs(string filename) { SavedAs = filename; }
		}

		class Server : HttpServerUtilityBase {
			public override string MapPath(string path) => Path.GetTempPath();
		}
	}

	/// <summary>
	/// A test on the site's SQLite database: the SQLite packages carry a native library for x86_64
	/// only, so elsewhere (Arm) it is skipped.
	/// </summary>
	public sealed class DatabaseFactAttribute : FactAttribute {
		public DatabaseFactAttribute() {
			if (RuntimeInformation.ProcessArchitecture != Architecture.X64) {
				Skip = "SQLite.Interop.dll ships for x86_64 only; this machine is " + RuntimeInformation.ProcessArchitecture;
			}
		}
	}
}
