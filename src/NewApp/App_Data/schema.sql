-- The site's tables, as Models/Database1.ssdl describes them. Global.asax.cs runs this at each start;
-- it creates the tables a new database lacks.
CREATE TABLE IF NOT EXISTS books (bid INTEGER PRIMARY KEY, name TEXT, adTitle TEXT, sname TEXT, email TEXT, num TEXT, url TEXT, type TEXT, city TEXT, price REAL, disc TEXT);
CREATE TABLE IF NOT EXISTS cars (cid INTEGER PRIMARY KEY, adTitle TEXT, sname TEXT, email TEXT, contact TEXT, url TEXT, type TEXT, city TEXT, make TEXT, model TEXT, year INTEGER NOT NULL, milage TEXT, condition TEXT, VIN TEXT, cat TEXT);
CREATE TABLE IF NOT EXISTS cells (Id INTEGER PRIMARY KEY, name TEXT, adTitle TEXT, sname TEXT, email TEXT, num TEXT, url TEXT, type TEXT, city TEXT, price REAL);
CREATE TABLE IF NOT EXISTS clothes (Id INTEGER PRIMARY KEY, name TEXT, adTitle TEXT, sname TEXT, email TEXT, num TEXT, url TEXT, type TEXT, city TEXT, price REAL);
CREATE TABLE IF NOT EXISTS electonics (Id INTEGER PRIMARY KEY, adTitle TEXT, name TEXT, sname TEXT, email TEXT, num TEXT, url TEXT, price REAL, city TEXT);
