/*
 * Implements the ad persistence contract with Entity Framework, opening a fresh context in every
 * method and disposing it before returning, so no tracked state is shared between calls. Inserts
 * add the given entity and save it. Updates load the stored row by key, copy the editable fields
 * from the argument onto it and save, so the argument itself is never attached. Loads return every
 * row of one table, and the search probes each category table for an exact title match.
 */
using newApp.Controllers;
using newApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace newApp.Models
{
public class addPost : IAdPost
{
   
    /// <summary>
    /// The key comes from s.cid. If no stored car has it, Find returns null and the first
    /// assignment throws a NullReferenceException before anything is saved. Only the properties
    /// copied below can change, and SaveChanges updates those whose values differ.
    /// </summary>
    public void upCar(car s)
    {
        using (var Db = new Database1Entities4())
        {
            car car = Db.cars.Find(s.cid);
            car.adTitle = s.adTitle;
            car.cat = s.cat;
            car.city = s.city;
            car.condition = s.condition;
            car.contact = s.contact;
            car.email = s.email;
            car.make = s.make;
            car.milage = s.milage;
            car.model = s.model;
            car.sname = s.sname;
            car.type = s.type;
            car.url = s.url;
            car.VIN = s.VIN;
            car.year = s.year;
            Db.SaveChanges();
        }

    }
    /// <summary>
    /// Same find-copy-save pattern, keyed by Id; every cloth field except the key is copied.
    /// </summary>
    public void upCloth(cloth s)
    {
        using(var Db = new Database1Entities4())
        {
            cloth cl = Db.clothes.Find(s.Id);
            cl.adTitle = s.adTitle;
            cl.city = s.city;
            cl.price = s.price;
            cl.num = s.num;
            cl.email = s.email;
            cl.name = s.name;
            cl.sname = s.sname;
            cl.type = s.type;
            cl.url = s.url;
            Db.SaveChanges();
        }
    }
    /// <summary>
    /// Same find-copy-save pattern, looked up by Id; a missing key throws as in upCar.
    /// </summary>
    public void upCell(cell s)
    {
        using (var Db = new Database1Entities4())
        {
            cell ce = Db.cells.Find(s.Id);
            ce.adTitle = s.adTitle;
            ce.city = s.city;
            ce.price = s.price;
            ce.num = s.num;
            ce.email = s.email;
            ce.name = s.name;
            ce.sname = s.sname;
            ce.type = s.type;
            ce.url = s.url;
            Db.SaveChanges();
        }
    }
    /// <summary>
    /// Looked up by bid; besides the shared fields it also copies disc.
    /// </summary>
    public void upBook(book s)
    {
        using (var Db = new Database1Entities4())
        {
            book bo = Db.books.Find(s.bid);
            bo.adTitle = s.adTitle;
            bo.city = s.city;
            bo.price = s.price;
            bo.num = s.num;
            bo.email = s.email;
            bo.name = s.name;
            bo.sname = s.sname;
            bo.type = s.type;
            bo.disc = s.disc;
            bo.url = s.url;
            Db.SaveChanges();
        }
    }
    /// <summary>
    /// Copies every electonic field except the key; unlike cloth and cell there is no type to carry
    /// over.
    /// </summary>
    public void upElectro(electonic s)
    {
        using (var Db = new Database1Entities4())
        {
            electonic ele = Db.electonics.Find(s.Id);
            ele.adTitle = s.adTitle;
            ele.city = s.city;
            ele.price = s.price;
            ele.num = s.num;
            ele.email = s.email;
            ele.name = s.name;
            ele.sname = s.sname;
            ele.url = s.url;
            Db.SaveChanges();
        }
    }
    /// <summary>
    /// Add marks s as new and SaveChanges inserts it within this short-lived context; the other
    /// save methods follow the same two steps for their own tables.
    /// </summary>
    public void saveCar(car s)
    {
        using (var Db = new Database1Entities4())
        {
            Db.cars.Add(s);
            Db.SaveChanges();
        }
    }
    public void saveCell(cell s)
    {
        using (var Db = new Database1Entities4())
        {
            Db.cells.Add(s);
            Db.SaveChanges();
        }
    }
    public void saveBook(book s)
    {
        using (var Db = new Database1Entities4())
        {
            Db.books.Add(s);
            Db.SaveChanges();
        }
    }
    public void saveCloth(cloth s)
    {
        using (var Db = new Database1Entities4())
        {
            Db.clothes.Add(s);
            Db.SaveChanges();
        }
    }
    public void saveElect(electonic s)
    {
        using (var Db = new Database1Entities4())
        {
            Db.electonics.Add(s);
            Db.SaveChanges();
        }
    }

    /// <summary>
    /// Materializes the whole table with ToList, then copies the entities into a separate list that
    /// is returned after the context is disposed, so they are no longer tracked.
    /// </summary>
    public List<cell> getCell()
    {
        List<cell> cells = new List<cell>();
        using (var Db = new Database1Entities4())
        {
            List<cell> list = Db.cells.ToList();
            foreach (var item in list)
            {
                cells.Add(item);
            }
        }
        return cells;
    }
    /// <summary>
    /// Same load-all pattern for cars, and likewise for books, clothes and electronics below; an
    /// empty table yields an empty list, never null.
    /// </summary>
    public List<car> getcar()
    {
        List<car> cars = new List<car>();

        using (var Db = new Database1Entities4())
        {

            List<car> list = Db.cars.ToList();

            foreach (var item in list)
            {

                cars.Add(item);
            }
        }
        return cars;
    }
    public List<book> getbook()
    {

        List<book> Books = new List<book>();

        using (var Db = new Database1Entities4())
        {

            List<book> list = Db.books.ToList();

            foreach (var item in list)
            {

                Books.Add(item);
            }
        }
        return Books;
    }
    public List<cloth> getcloth()
    {
        List<cloth> clothes = new List<cloth>();

        using (var Db = new Database1Entities4())
        {

            List<cloth> list = Db.clothes.ToList();

            foreach (var item in list)
            {

                clothes.Add(item);
            }
        }
            return clothes;
    }
    public List<electonic> getelectro()
    {
        List<electonic> elec = new List<electonic>();
        using (var Db = new Database1Entities4())
        {
            List<electonic> list = Db.electonics.ToList();

            foreach (var item in list)
            {

                elec.Add(item);
            }
        }
        return elec;
    }
     /// <summary>
     /// Checks the five tables in a fixed order (books, electronics, cars, clothes, cells), adding
     /// at most one ad from each: the first whose adTitle equals s exactly. Searching "Bike" when
     /// one book and two cars carry that title returns [book, car].
     /// </summary>
     public List<object> Search(string s)
    {
        List<object> objects = new List<object>(); ;
        var Db = new Database1Entities4();
        try
        {
            // Any then First runs two queries per table; First is only called after Any reported a
            // match.
            bool book = Db.books.Any(x => x.adTitle.Equals(s));

            if (book)
            {
                var bo = Db.books.First(x => x.adTitle.Equals(s));
                
                objects.Add(bo);
            }
            bool ele = Db.electonics.Any(x => x.adTitle.Equals(s));
            if (ele)
            {
                var el = Db.electonics.First(x => x.adTitle.Equals(s));
               
                objects.Add(el);
            }
            bool car = Db.cars.Any(x => x.adTitle.Equals(s));
            if (car)
            {
                var ca = Db.cars.First(x => x.adTitle.Equals(s));
                
                objects.Add(ca);
            }
            bool cloth = Db.clothes.Any(x => x.adTitle.Equals(s));
            if (cloth)
            {
                var cl = Db.clothes.First(x => x.adTitle.Equals(s));
               
                objects.Add(cl);
            }
            bool cell = Db.cells.Any(x => x.adTitle.Equals(s));
            if (cell)
            {
                var ce = Db.cells.First(x => x.adTitle.Equals(s));
               
                objects.Add(ce);
            }
                
        }finally
        {
            // Disposed in finally so the connection is released even when a query throws; the
            // exception still reaches the caller.
            if (Db != null) Db.Dispose();
        }
        return objects;

    }
 
   
}
}
