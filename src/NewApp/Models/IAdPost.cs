/*
 * Persistence contract for ads in five categories: for each, an insert, an update by key and a
 * load-all, plus one title search spanning every category.
 */
using System;
using System.Collections.Generic;

namespace newApp.Models
{
    public interface IAdPost
   {
    void saveCar(car s);
    void saveBook(book s);
    void saveElect(electonic s);
    void saveCell(cell s);
    void saveCloth(cloth s);
    void upCar(car s);
    void upBook(book s);
    void upElectro(electonic s);
    void upCell(cell s);
    void upCloth(cloth s);
    List<Object> Search(string s);
    List<cell> getCell();
    List<car> getcar();
    List<book> getbook();
    List<cloth> getcloth();
    List<electonic> getelectro();
    }
}
