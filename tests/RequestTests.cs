/*
 * Runs the program's entry point with a query argument, captures its console output, and checks
 * that the printed request line holds a time and hex data that decrypt back to the query; the
 * other tests check that the time string acts as key and must keep one exact form.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace MiRenderOption.Tests
{
    public class RequestTests
    {
        const string Sample = "?name1=value2&name3=value4&name5=value6&name7=value8&name9=value0";

        [Theory]
        [InlineData("?a=1&b=2", "?a=1&b=2", "")]
        [InlineData("", Sample, "")]
        [InlineData("?a=1&b=2", "?a=1&b=2", "th-TH")]
        public void PrintedRequestDecryptsBackToTheQuery(string argument, string query, string culture)
        {
            // Both values are restored in the finally block so that later tests do not inherit the
            // redirected console or the changed culture.
            TextWriter stdout = Console.Out;
            CultureInfo current = CultureInfo.CurrentCulture;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            try
            {
                typeof(OrgDesCodeClass).Assembly.EntryPoint.Invoke(null, new object[] { new[] { argument } });
            }
            finally
            {
                Console.SetOut(stdout);
                CultureInfo.CurrentCulture = current;
            }

            // The anchors require the output to be exactly this one line; group 1 captures the
            // time and group 2 the encrypted data.
            Match request = Regex.Match(output.ToString(), @"^PVER=2&TIME=(20\d\d/\d\d/\d\d-\d\d:\d\d:\d\d)&RDAT=([0-9a-f]+)$");
            Assert.True(request.Success, output.ToString());
            Assert.Equal(query, OrgDesCodeClass.OrgDecryptText(request.Groups[2].Value, request.Groups[1].Value));
        }

        [Fact]
        public void TimeIsPartOfTheKey()
        {
            // A time one second later must give different cipher text.
            Assert.NotEqual(OrgDesCodeClass.OrgEncryptText("?a=1", "2026/12/13-10:00:00"),
                            OrgDesCodeClass.OrgEncryptText("?a=1", "2026/12/13-10:00:01"));
        }

        [Fact]
        public void TimeInAnotherFormIsRefused()
        {
            Assert.Throws<FormatException>(() => OrgDesCodeClass.OrgEncryptText("?a=1", "2026-12-13 10:00:00"));
        }
    }
}
