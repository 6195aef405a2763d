-- The sample client's code tables in its database.
DROP TABLE IF EXISTS title;
DROP TABLE IF EXISTS country;
CREATE TABLE title (code varchar(10), descr varchar(60));
CREATE TABLE country (code varchar(10), descr varchar(60));
