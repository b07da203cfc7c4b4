/*
 * Serves one listing page per ad category: each action asks the injected IAdPost service for that
 * category's items, puts the list in ViewBag, and renders the view named after the action.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using newApp.Models;
namespace newApp.Controllers
{
    public class categoryController : Controller
    {
        /// <summary>
        /// Set only by the constructor; every action calls through it.
        /// </summary>
        private IAdPost adPost;
        /// <summary>
        /// Whatever creates this controller must supply an IAdPost.
        /// </summary>
        public categoryController(IAdPost postService)
        {
            adPost = postService;
        }
        public ActionResult cellPhone()
        {
            List<cell> cells = new List<cell>();
            cells = adPost.getCell();
            ViewBag.cell = cells;
            return View();
        }
        public ActionResult car()
        {
            List<car> cars = new List<car>();
            cars = adPost.getcar();
            ViewBag.car = cars;
            return View();
        }
        public ActionResult book()
        {
            List<book> books = new List<book>();
            books = adPost.getbook();
            ViewBag.book = books;
            return View();
        }
        public ActionResult cloth()
        {
            List<cloth> clothes = new List<cloth>();
            clothes = adPost.getcloth();
            ViewBag.cloth = clothes;
            return View();
        }
        public ActionResult electro()
        {
            List<electonic> electronics = new List<electonic>();
            electronics = adPost.getelectro();
            // The key is electro, not electronics, so the view must read ViewBag.electro.
            ViewBag.electro = electronics;
            return View();
        }
    }
}
