-- The STUDIJE database in PostgreSQL, behind the SQL Server stand-in: the tables of the mapping in
-- src/StudijeDataContext.cs, and a few sample rows.
CREATE SCHEMA dbo;

CREATE TABLE dbo."Studenti"
(
    "Indeks" smallint NOT NULL,
    "Upisan" smallint NOT NULL,
    "Imes" char(25),
    "Mesto" char(30),
    "Datr" timestamp,
    "Ssmer" smallint,
    PRIMARY KEY ("Indeks", "Upisan")
);

CREATE TABLE dbo."Prijave"
(
    "Spred" smallint,
    "Indeks" smallint,
    "Upisan" smallint,
    "Snast" smallint,
    "Datump" timestamp NOT NULL,
    "Ocena" smallint
);

INSERT INTO dbo."Studenti" VALUES
    (1, 2019, 'Marko Markovic', 'Kragujevac', '2000-05-01', 1),
    (1, 2020, 'Ana Antic', 'Beograd', NULL, 2),
    (2, 2019, 'Jovan Jovanovic', 'Nis', '2001-03-15', 1);

INSERT INTO dbo."Prijave" VALUES
    (1, 1, 2019, 1, '2021-01-20', 8),
    (2, 1, 2019, 1, '2021-02-10', 9),
    (3, 1, 2019, 2, '2021-06-15', 5),
    (1, 1, 2020, 1, '2021-01-20', 5),
    (1, 2, 2019, 1, '2021-01-20', 10);
