/*
 * Loads student rows from a CSV file into a list and runs LINQ to Objects queries over it,
 * printing each result, then queries the STUDIJE database through LINQ to SQL. The two parts share
 * no data. Each query is lazy and runs when its foreach enumerates it, and at that point the
 * database queries run as SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Linq___1
{
    class Program
    {
        public class GodinaIIme
        {
            public GodinaIIme(int godina, string ime)
            {
                this.godina = godina;
                this.ime = ime;
            }
            public int godina;
            public String ime;
        }
        static void Main(string[] args)
        {
            List<Student> studenti = new List<Student>();

            using (StreamReader sr = new StreamReader("studenti.csv"))
            {
                // Discards the header row, so an empty file yields an empty list.
                sr.ReadLine();
                while(!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    // Fields are read as godina, ime, indeks, mesto, and a row with fewer than
                    // four fields or a non-numeric number throws.
                    string[] items = line.Split(',');
                    int upisan = Int32.Parse(items[0]);
                    string ime = items[1];
                    int indeks = Int32.Parse(items[2]);
                    string mesto = items[3];
                    Student student = new Student
                    {
                        godina = upisan,
                        ime = ime,
                        indeks = indeks,
                        mesto = mesto,
                    };
                    studenti.Add(student);
                }
            }
            
            foreach(var student in studenti)
            {
                Console.WriteLine(student);
            }

            var query = studenti.Select(st => new GodinaIIme(st.godina, st.ime));
            foreach(var st in query)
            {
                Console.WriteLine(st.godina + " " + st.ime);
            }

            var gradovi = studenti.Select(s => s.mesto);
            foreach(var mesto in gradovi)
            {
                Console.WriteLine(mesto);
            }

            var brojIzKragujevca = studenti.Where(s => s.mesto.Trim().Equals("Kragujevac")).Count();
            Console.WriteLine(brojIzKragujevca);

            // Sorts by godina, then by indeks, so (2019,5),(2018,9),(2019,2) becomes 2018/9,
            // 2019/2, 2019/5.
            var sortedByGodIndeks = studenti.OrderBy(s => s.godina)
                .ThenBy(s => s.indeks);

            foreach(var student in sortedByGodIndeks)
            {
                Console.WriteLine(student);
            }

            // Grouping on the trimmed place keeps "Kragujevac" and "Kragujevac " in one group.
            var broj_po_gradu = studenti.GroupBy(student => student.mesto.Trim())
                                        .Select(grupa => new { mesto = grupa.Key, br = grupa.Count() });
            foreach(var broj in broj_po_gradu)
            {
                Console.WriteLine(broj.mesto + " : " + broj.br);
            }

            StudijeDataContext dc = new StudijeDataContext();
            var studTable = dc.Studentis;
            // Grades of 5 or below, and null grades, drop out of the counts and means.
            var prijaveTable = dc.Prijaves.Where(p => p.Ocena > 5);

            // Joins on the composite key of Indeks plus Upisan, and both anonymous key types need
            // matching member names and types, which is why .Value is taken from the nullable
            // columns. Multiplying by 1.0 makes the mean fractional, so grades 8 and 9 give 8.5.
            var query2 = studTable.GroupJoin(prijaveTable,
                s => new { s.Indeks, s.Upisan },
                p => new { Indeks = p.Indeks.Value, Upisan = p.Upisan.Value },
                (s, grupaPrijava) => new { s.Indeks, s.Upisan, s.Imes, brojIspita = grupaPrijava.Count(), prosek = grupaPrijava.Average(p => p.Ocena * 1.0), ispiti = grupaPrijava });

            foreach(var student in query2)
            {
                Console.WriteLine(student.Imes + " : " + student.brojIspita + ", " + student.prosek);
                foreach(var ispit in student.ispiti)
                {
                    Console.WriteLine(ispit.Ocena);
                }
            }
        }
    }
}
