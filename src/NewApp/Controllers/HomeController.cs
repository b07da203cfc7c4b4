/*
 * Handles ad posting for cars, cells, clothes, electronics and books. Each save action reads the
 * form fields from Request and stores the first uploaded picture in ~/pics under a name from
 * PictureName, then hands the built entity to the injected IAdPost. Each update action loads the
 * stored row through a new Database1Entities4 context, copies the posted values onto it and passes
 * that row to IAdPost. The sCell, sCloth, sElect and sBook actions first check a posted id and
 * title against the stored ad, then pass the same request on to the matching update action. Search
 * returns IAdPost's results as JSON, and dcar deletes a car directly through the context.
 */
using newApp.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace newApp.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// Set once by the constructor; every save and update action hands its entity to this
        /// service.
        /// </summary>
        IAdPost adPost; 
        /// <summary>
        /// With no parameterless constructor, the controller can only be created by a factory or
        /// dependency resolver that supplies an IAdPost.
        /// </summary>
        public HomeController(IAdPost postService) {
            this.adPost = postService;
        }
        public ActionResult Index()
        {
            return View();
        }
        public ActionResult delCar()
        { return View(); }

        public ActionResult About()
        {
            return View();
        }
        /// <summary>
        /// Only POST requests reach this action. Request[...] looks in the query string, form,
        /// cookies and server variables in turn, and yields null for a key found in none of them.
        /// </summary>
        [HttpPost]
        public ActionResult saveCar()
        {
            
            car c = new car();
            c.adTitle = Request["title"];
            c.city = Request["city"];
            c.condition = Request["cond"];
            c.contact = Request["num"];
            c.email = Request["email"];
            c.make = Request["make"];
            c.milage = Request["milage"];
            c.model = Request["model"];
            // The seller name is read from the namee key here, while updateCar reads it from
            // sname.
            c.sname = Request["namee"];
            c.type = Request["type"];

            c.VIN = Request["vin"];
            // int.Parse throws when year is missing or not a whole number: "2015" gives 2015, but
            // "2015.5" or an empty field ends the request before anything is saved.
            c.year = int.Parse(Request["year"]);

            // The posted price text goes into cat unparsed, as a string.
            c.cat = Request["price"];
            // Expects at least one uploaded file; only the first is used.
            HttpPostedFileBase postedFile = Request.Files[0];
            string fileName = PictureName(postedFile);
            // MapPath turns ~/pics into the physical folder for SaveAs, while url keeps the
            // relative form ../pics/<name> for pages to link to.
            postedFile.SaveAs(Path.Combine(Server.MapPath("~/pics"), fileName));
            String imagePath = "../pics/" + fileName;
            c.url = imagePath;
            this.adPost.saveCar(c);

            // Renders the Index view directly instead of redirecting, so the browser stays on this
            // POST's URL.
            return View("Index");

        }
        /// <summary>
        /// Rebuilds the car from request fields into the scratch object c, then copies each field
        /// onto the stored row whose cid equals the posted id.
        /// </summary>
        [HttpPost]
        public ActionResult updateCar(car s)
        {
            car c = new car();
            int id = int.Parse(Request["id"]);        
            c.adTitle = Request["title"];
            c.city = Request["city"];
            c.condition = Request["cond"];
            c.contact = Request["num"];
            c.email = Request["email"];
            c.make = Request["make"];
            c.milage = Request["milage"];
            c.model = Request["model"];
            c.sname = Request["sname"];
            c.type = Request["type"];

            c.VIN = Request["vin"];
            c.year = int.Parse(Request["year"]);

            c.cat = Request["price"];
            // The picture is written before the row is looked up, so a failed lookup still leaves
            // the new file in ~/pics. url is always replaced, so every update must carry a file.
            HttpPostedFileBase postedFile = Request.Files[0];
            string fileName = PictureName(postedFile);
            postedFile.SaveAs(Path.Combine(Server.MapPath("~/pics"), fileName));
            String imagePath = "../pics/" + fileName;
            c.url = imagePath;
            // The row is loaded through a context created here, not through IAdPost, and that
            // loaded entity is what upCar receives.
            Database1Entities4 db = new Database1Entities4();
            // First throws InvalidOperationException when no car has this cid.
            var storedCar = db.cars.Where(x=>x.cid == id).First();
            storedCar.adTitle = c.adTitle;
            storedCar.cat = c.cat;
            storedCar.city = c.city;
            storedCar.condition = c.condition;
            storedCar.contact = c.contact;
            storedCar.email = c.email;
            storedCar.make = c.make;
            storedCar.milage = c.milage;
            storedCar.model = c.model;
            storedCar.sname = c.sname;
            storedCar.type = c.type;
            storedCar.url = c.url;
            storedCar.VIN = c.VIN;
            storedCar.year = c.year;
            this.adPost.upCar(storedCar);

            return View("Index");

        }
        /// <summary>
        /// Has no HttpPost attribute, so it answers any verb. Unlike upCell, it reads the title
        /// from the adTitle key and looks the row up with Find, which returns null for an unknown
        /// id, so the copying below would then throw.
        /// </summary>
        public ActionResult updateCell(cell s) {
                cell c = new cell();
                int id = int.Parse(Request["id"]);
                c.adTitle = Request["adTitle"];
                c.city = Request["city"];
                c.num = Request["num"];
                c.email = Request["email"];
                c.name = Request["name"];
                c.sname = Request["sname"];
                c.type = Request["type"];
                // Convert.ToInt32 turns a missing price (null) into 0 but throws on text such as
                // "12.50".
                c.price = Convert.ToInt32(Request["price"]);
                HttpPostedFileBase postedFile = Request.Files[0];
                string fileName = PictureName(postedFile);
                postedFile.SaveAs(Path.Combine(Server.MapPath("~/pics"), fileName));
                String imagePath = "../pics/" + fileName;
                c.url = imagePath;
                Database1Entities4 db = new Database1Entities4();
                var storedCell = db.cells.Find(id);
                storedCell.adTitle = c.adTitle;
                storedCell.city = c.city;
                storedCell.price = c.price;
                storedCell.num = c.num;
                storedCell.email = c.email;
                storedCell.name = c.name;
                storedCell.sname = c.sname;
                storedCell.type = c.type;
                storedCell.url = c.url;
                this.adPost.upCell(storedCell);
                return View("Index");
        }

        /// <summary>
        /// Unlike the other save actions, this one relies on model binding to fill u from the
        /// posted fields. It then overwrites price with the converted Request value and sets url
        /// from the saved picture.
        /// </summary>
        public ActionResult saveCell(cell u)
        {
            HttpPostedFileBase postedFile = Request.Files[0];
            u.price = Convert.ToInt32(Request["price"]);
            string fileName = PictureName(postedFile);
            postedFile.SaveAs(Path.Combine(Server.MapPath("~/pics"), fileName));
            String imagePath = "../pics/" + fileName;
            u.url = imagePath;
            this.adPost.saveCell(u);

            return View("Index");
        }
        public ActionResult saveCloth()
        {
            HttpPostedFileBase postedFile = Request.Files[0];
            cloth c = new cloth();
            c.adTitle = Request["title"];
            c.city = Request["city"];
            c.email = Request["email"];
            c.name = Request["name"];
            c.num = Request["num"];
            // double.Parse uses the server's current culture, so "12.50" reads as 12.5 only where
            // the dot is the decimal separator.
            c.price = double.Parse(Request["price"]);
            c.sname = Request["sname"];
            c.type = Request["type"];
            string fileName = PictureName(postedFile);
            postedFile.SaveAs(Path.Combine(Server.MapPath("~/pics"), fileName));
            String imagePath = "../pics/" + fileName;
            c.url = imagePath;

            this.adPost.saveCloth(c);
            return View("Index");
        }
        public ActionResult saveElectro()
        {
            HttpPostedFileBase postedFile = Request.Files[0];
            // No type field is read for electronics, unlike the cloth and book actions.
            electonic e = new electonic();
            e.adTitle = Request["title"];
            e.city = Request["city"];
            e.email = Request["email"];
            e.name = Request["name"];
            e.num = Request["num"];
            e.price = double.Parse(Request["price"]);
            e.sname = Request["sname"];
            string fileName = PictureName(postedFile);
            postedFile.SaveAs(Path.Combine(Server.MapPath("~/pics"), fileName));
            String imagePath = "../pics/" + fileName;
            e.url = imagePath;

            this.adPost.saveElect(e);
            return View("Index");
        }
        public ActionResult saveBook()
        {
            HttpPostedFileBase postedFile = Request.Files[0];
            book bb = new book();
            bb.adTitle = Request["title"];
            bb.city = Request["city"];
            bb.email = Request["email"];
            bb.name = Request["name"];
            bb.num = Request["num"];
            bb.price = double.Parse(Request["price"]);
            bb.sname = Request["sname"];
            bb.type = Request["type"];
            bb.disc = Request["disc"];
            string fileName = PictureName(postedFile);
            postedFile.SaveAs(Path.Combine(Server.MapPath("~/pics"), fileName));
            String imagePath = "../pics/" + fileName;
            bb.url = imagePath;
            this.adPost.saveBook(bb);
            return View("Index");
        }
        /// <summary>
        /// Guards an update by title: it loads the cell whose Id equals the posted id, and if its
        /// adTitle matches the posted title it runs upCell on this same request. upCell then reads
        /// the fields and file again.
        /// </summary>
        public ActionResult sCell()
        {
            Database1Entities4 db = new Database1Entities4();
            cell cel = new cell();
            string title = Request["title"];
            int id = int.Parse(Request["id"]);
            // Any failure inside, including First finding no matching row, is put in ViewBag.x for
            // the Index view, and nothing is updated.
            try
            {
                cel = db.cells.Where(m => m.Id == id).First();

            }
            catch (Exception ex)
            {
                ViewBag.x = ex;
                return View("Index");
            }
            string b = cel.adTitle;
            // string.Equals here is ordinal and case-sensitive, so "Phone" and "phone" don't
            // match; a null stored adTitle would throw instead.
            if (b.Equals(title))
            {
                return upCell();
            }
            else
            {
                // A mismatch sends the browser to PostAdd without saving anything.
                return RedirectToAction("PostAdd");
            }
        }

        /// <summary>
        /// Same title check as sCell, against clothes, continuing into upCloth on a match.
        /// </summary>
        public ActionResult sCloth()
        {
            Database1Entities4 db = new Database1Entities4();
            cloth cl = new cloth();
            string title = Request["title"];
            int id = int.Parse(Request["id"]);
            try
            {
                cl = db.clothes.Where(m => m.Id == id).First();

            }
            catch (Exception ex)
            {
                ViewBag.x = ex;
                return View("Index");
            }
            string b = cl.adTitle;
            if (b.Equals(title))
            {
                return upCloth();
            }
            else
            {
                return RedirectToAction("PostAdd");
            }
        }
        public ActionResult adCar()
        {
            return View();
        }
        public ActionResult adElectro()
        {
            return View();
        }
        public ActionResult adCell()
        {
            return View();
        }
        /// <summary>
        /// Same title check as sCell, against electronics, continuing into upElectro on a match.
        /// </summary>
        public ActionResult sElect()
        {
            Database1Entities4 db = new Database1Entities4();
            electonic ele = new electonic();
            string title = Request["title"];
            int id = int.Parse(Request["id"]);
            try
            {
                ele = db.electonics.Where(m => m.Id == id).First();

            }
            catch (Exception ex)
            {
                ViewBag.x = ex;
                return View("Index");
            }
            string b = ele.adTitle;
            if (b.Equals(title))
            {
                return upElectro();
            }
            else
            {
                return RedirectToAction("PostAdd");
            }
        }

        public ActionResult adCloth()
        {
            return View();
        }

        public ActionResult adBook()
        {
            return View();
        }
        public ActionResult upCar()
        {
            return View();
        }
        /// <summary>
        /// Reached directly or from sElect. It overwrites every copied field and the picture of the
        /// electronic with the posted id.
        /// </summary>
        public ActionResult upElectro()
        {
            HttpPostedFileBase postedFile = Request.Files[0];
            electonic e = new electonic();
            int id = int.Parse(Request["id"]);
            e.adTitle = Request["title"];
            e.city = Request["city"];
            e.email = Request["email"];
            e.name = Request["name"];
            e.num = Request["num"];
            e.price = double.Parse(Request["price"]);
            e.sname = Request["sname"];
            string fileName = PictureName(postedFile);
            postedFile.SaveAs(Path.Combine(Server.MapPath("~/pics"), fileName));
            String imagePath = "../pics/" + fileName;
            e.url = imagePath;
            Database1Entities4 db = new Database1Entities4();
            // First throws when no electronic has this Id, after the picture is already saved.
            var electro = db.electonics.Where(x => x.Id == id).First();
            electro.adTitle = e.adTitle;
            electro.city = e.city;
            electro.num = e.num;
            electro.email = e.email;
            electro.price = e.price;
            electro.name = e.name;
            electro.sname = e.sname;
            electro.url = e.url;

            this.adPost.upElectro(electro);
            return View("Index");

        }


        /// <summary>
        /// When called from sCell, it runs with the request sCell received, so that form must carry
        /// every field read here plus a file.
        /// </summary>
        public ActionResult upCell()
        {
            HttpPostedFileBase postedFile = Request.Files[0];
            cell c = new cell();
            int id = int.Parse(Request["id"]);
            c.adTitle = Request["title"];
            c.city = Request["city"];
            c.email = Request["email"];
            c.name = Request["name"];
            c.num = Request["num"];
            c.sname = Request["sname"];
            c.type = Request["type"];
            c.price = Convert.ToInt32(Request["price"]);
            string fileName = PictureName(postedFile);
            postedFile.SaveAs(Path.Combine(Server.MapPath("~/pics"), fileName));
            String imagePath = "../pics/" + fileName;
            c.url = imagePath;
            Database1Entities4 db = new Database1Entities4();
            // First throws when no cell has this Id; sCell's lookup has already ruled that out on
            // its path.
            var storedCell = db.cells.Where(x => x.Id == id).First();
            storedCell.adTitle = c.adTitle;
            storedCell.city = c.city;
            storedCell.num = c.num;
            storedCell.email = c.email;
            storedCell.price = c.price;
            storedCell.name = c.name;
            storedCell.sname = c.sname;
            storedCell.type = c.type;
            storedCell.url = c.url;

            this.adPost.upCell(storedCell);
            return View("Index");
        }
        /// <summary>
        /// Same title check as sCell, but books are keyed by bid rather than Id.
        /// </summary>
        public ActionResult sBook()
        {
            Database1Entities4 db = new Database1Entities4();
            book bb = new book();
            string title = Request["title"];
            int id = int.Parse(Request["id"]);
            try 
            { 
                bb = db.books.Where(m => m.bid == id).First();
 
            }
            catch(Exception ex)
            {
                ViewBag.x = ex; 
                return View("Index");
            }
                string b = bb.adTitle;
                if (b.Equals(title))
                {
                    return upBook();
                }
                else
                {
                    return RedirectToAction("PostAdd");
                }
            
        }

        /// <summary>
        /// Reached directly or from sCloth. It replaces the stored cloth's fields and picture with
        /// the posted ones.
        /// </summary>
        public ActionResult upCloth()
        {
            HttpPostedFileBase postedFile = Request.Files[0];
            cloth c = new cloth();
            int id = int.Parse(Request["id"]);
            c.adTitle = Request["title"];
            c.city = Request["city"];
            c.email = Request["email"];
            c.name = Request["name"];
            c.num = Request["num"];
            c.price = double.Parse(Request["price"]);
            c.sname = Request["sname"];
            c.type = Request["type"];
            string fileName = PictureName(postedFile);
            postedFile.SaveAs(Path.Combine(Server.MapPath("~/pics"), fileName));
            String imagePath = "../pics/" + fileName;
            c.url = imagePath;
            Database1Entities4 db = new Database1Entities4();
            var storedCloth = db.clothes.Where(x => x.Id == id).First();
            storedCloth.adTitle = c.adTitle;
            storedCloth.city = c.city;
            storedCloth.num = c.num;
            storedCloth.email = c.email;
            storedCloth.price = c.price;
            storedCloth.name = c.name;
            storedCloth.sname = c.sname;
            storedCloth.type = c.type;
            storedCloth.url = c.url;

            this.adPost.upCloth(storedCloth);
            return View("Index");
        }

        /// <summary>
        /// Reached directly or from sBook. Besides the shared fields, it also copies disc and type
        /// onto the stored book.
        /// </summary>
        public ActionResult upBook()
        {
            HttpPostedFileBase postedFile = Request.Files[0];
            book b = new book();
            int id = int.Parse(Request["id"]);
            b.adTitle = Request["title"];
            b.city = Request["city"];
            b.email = Request["email"];
            b.name = Request["name"];
            b.num = Request["num"];
            b.price = double.Parse(Request["price"]);
            b.sname = Request["sname"];
            b.type = Request["type"];
            b.disc = Request["disc"];
            string fileName = PictureName(postedFile);
            postedFile.SaveAs(Path.Combine(Server.MapPath("~/pics"), fileName));
            String imagePath = "../pics/" + fileName;
            b.url = imagePath;
            Database1Entities4 db = new Database1Entities4();
            // Books are matched on bid; First throws when none has the posted id.
            var storedBook = db.books.Where(x => x.bid == id).First();
            storedBook.adTitle = b.adTitle;
            storedBook.city = b.city;
            storedBook.num = b.num;
            storedBook.email = b.email;
            storedBook.disc = b.disc;
            storedBook.price = b.price;
            storedBook.name = b.name;
            storedBook.sname = b.sname;
            storedBook.type = b.type;
            storedBook.url = b.url;

            this.adPost.upBook(storedBook);
            return View("Index");
        }

        public ActionResult PostAdd()
        {
            return View();
        }


        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }
        /// <summary>
        /// Passes the s request value to the view through ViewBag.s.
        /// </summary>
        public ActionResult searchR()
        {
            string search1 = Request["s"];
            ViewBag.s = search1;
            return View();

        }
        /// <summary>
        /// The list is whatever IAdPost.Search returns for search1, which is null when the key is
        /// absent.
        /// </summary>
        public JsonResult Search()
        {
            string search1 = Request["search1"];

            List<Object> items = this.adPost.Search(search1);

            // AllowGet lets GET requests receive this JSON; JsonResult refuses GET without it.
            return Json(items, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// Deletes straight through the context rather than through IAdPost. The using block
        /// disposes the context after the view result is returned.
        /// </summary>
        [HttpPost]
        public ActionResult dcar(int id)
        {
            using (Database1Entities4 db = new Database1Entities4())
            {
                car c = new car();
                // Find returns null for an unknown id, and Remove then throws, so nothing is
                // deleted.
                c = db.cars.Find(id);
                db.cars.Remove(c);
                db.SaveChanges();
                return View("Index");
            }
        }

        /// <summary>
        /// The name an uploaded picture is stored under in ~/pics: a new one, not the client's, with
        /// the client's extension only if it is a picture's.
        /// </summary>
        static string PictureName(HttpPostedFileBase postedFile)
        {
            // GetExtension returns the part from the last dot: "Photo.JPG" gives ".JPG", lowered
            // to ".jpg", and a name with no dot gives "".
            string extension = Path.GetExtension(postedFile.FileName).ToLowerInvariant();
            // ToString("N") yields 32 hex digits without hyphens. So "Photo.JPG" becomes those
            // digits plus ".jpg", while "run.exe" or "notes" gets the bare digits. Each call makes
            // a new name, so two uploads with the same client name don't overwrite each other.
            return Guid.NewGuid().ToString("N") + (new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(extension) ? extension : "");
        }
    }
}
