/*
 * Runs the built program under mono, once per test, against a fresh studenti.csv of the test's own
 * rows, and checks its printed output at fixed positions. Pokreni writes the CSV, starts the
 * process in that folder, fails the test on a nonzero exit code and splits the output into lines.
 * Each fact then takes a slice of those lines, so a change in the number or order of report
 * sections shifts every later position.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Linq___1.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Climbs from the test output folder to the program's Debug net48 build, so the program
        /// must be built before the tests run.
        /// </summary>
        static readonly string exe = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../src/bin/Debug/net48/Linq___1.exe"));

        // Runs the built program as a user does, in a folder of its own holding these students
        // under the header line, and returns the lines it prints.
        static string[] Pokreni(params string[] studenti)
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllLines(Path.Combine(folder, "studenti.csv"), new[] { "godina,ime,indeks,mesto" }.Concat(studenti));
            var start = new ProcessStartInfo("mono", exe)
            {
                WorkingDirectory = folder,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var p = Process.Start(start))
            {
                // Standard error is read asynchronously while standard output is read to the end,
                // so a full error pipe cannot block the child while the test waits on the other
                // stream.
                var greske = p.StandardError.ReadToEndAsync();
                string izlaz = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, greske.Result);
                // Splitting on '\n' and trimming '\r' handles both line endings, and output ending
                // in a newline leaves a final empty string.
                return izlaz.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            }
        }

        [Fact]
        public void Spisak()
        {
            var linije = Pokreni("2019,Marko,12,Kragujevac", "2018,Ana,7,Beograd");
            Assert.Equal(new[]
            {
                "upisan = 2019, Indeks = 12, ime = Marko, mesto  = Kragujevac ",
                "upisan = 2018, Indeks = 7, ime = Ana, mesto  = Beograd ",
            }, linije.Take(2));
        }

        [Fact]
        public void GodinaIIme()
        {
            var linije = Pokreni("2019,Marko,12,Kragujevac", "2018,Ana,7,Beograd");
            Assert.Equal(new[] { "2019 Marko", "2018 Ana" }, linije.Skip(2).Take(2));
        }

        [Fact]
        public void Gradovi()
        {
            var linije = Pokreni("2019,Marko,12,Kragujevac", "2018,Ana,7,Beograd");
            Assert.Equal(new[] { "Kragujevac", "Beograd" }, linije.Skip(4).Take(2));
        }

        [Fact]
        public void BrojIzKragujevca()
        {
            var linije = Pokreni("2019,Marko,12,Kragujevac ", "2018,Ana,7,kragujevac", "2020,Ivan,3,Kragujevac");
            // BrojPoGradu groups "Kragujevac " with "Kragujevac", so here the expected 2 of three
            // rows means the lowercase spelling is the row left out.
            Assert.Equal("2", linije[9]);
        }

        [Fact]
        public void PoGodiniPaPoIndeksu()
        {
            // Year 2018 comes first, then within 2019 index 3 precedes 12, which shows a numeric
            // sort; a text sort would put "12" first.
            var linije = Pokreni("2019,Marko,12,Nis", "2018,Ana,7,Beograd", "2019,Jovan,3,Nis");
            Assert.Equal(new[]
            {
                "upisan = 2018, Indeks = 7, ime = Ana, mesto  = Beograd ",
                "upisan = 2019, Indeks = 3, ime = Jovan, mesto  = Nis ",
                "upisan = 2019, Indeks = 12, ime = Marko, mesto  = Nis ",
            }, linije.Skip(10).Take(3));
        }

        [Fact]
        public void BrojPoGradu()
        {
            var linije = Pokreni("2019,Marko,12,Kragujevac", "2018,Ana,7,Beograd", "2019,Jovan,3,Kragujevac ");
            Assert.Equal(new[] { "Kragujevac : 2", "Beograd : 1" }, linije.Skip(13).Take(2));
        }

        // The report reads the sample rows of stubs/SqlServer/studije.sql through the SQL Server
        // stand-in; the one student of the CSV takes the first six lines.
        [Fact]
        public void IzvestajOIspitima()
        {
            var linije = Pokreni("2019,Marko,12,Kragujevac");
            Assert.Equal("Marko Markovic".PadRight(25) + " : 2, 8.5", linije[6]);
            // Sorted before comparing, since the test does not fix the order of the two grades.
            Assert.Equal(new[] { "8", "9" }, linije.Skip(7).Take(2).OrderBy(o => o));
            // A student with no exams prints a count of 0 and nothing after the comma.
            Assert.Equal(new[] { "Ana Antic".PadRight(25) + " : 0, ", "Jovan Jovanovic".PadRight(25) + " : 1, 10", "10", "" }, linije.Skip(9));
        }
    }
}
