/*
 * Prints an encrypted query string built from the current time and the first argument, or a
 * default when it is missing or empty.
 */
using System;

namespace MiRenderOption
{
    class Program
    {
        static void Main(string[] args)
        {
            string enTime = OrgDesCodeClass.GetTimeData();

            string enContent = "?name1=value2&name3=value4&name5=value6&name7=value8&name9=value0" ;
            if ( args.Length != 0 && args[0].Length > 0 )
            {
                enContent = args[0];
            }

            string enRDAT = OrgDesCodeClass.OrgEncryptText( enContent, enTime );

            // TIME repeats the date string that seeded the middle key, so OrgDecryptText can
            // reverse RDAT.
            Console.Write("PVER=2&TIME={0}&RDAT={1}", enTime, enRDAT);
            
        }
    }
}
