/*
 * Plain record for one CSV student row, printable through ToString.
 */
using System;

namespace Linq___1
{
    public class Student
    {
        public int godina;
        public String ime;
        public int indeks;
        public String mesto;

        public override string ToString()
        {
            // The format indices put godina first in the output, although indeks is passed first.
            return String.Format("upisan = {1}, Indeks = {0}, ime = {2}, mesto  = {3} ", indeks, godina, ime, mesto);
        }
    }
}
