/*
 * Tests the command-line front end in two ways. In process, it feeds a script of typed commands to
 * Program.Run and compares every line written back. Out of process, it starts the built program
 * and checks that a call made before any connection is opened answers -1. The dictionary
 * collection keeps these tests from running in parallel with the other dictionary tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using Melradex.DataModel.DataDictionary;
using Xunit;
using static Melradex.DataDictionary.Tests.DictionaryDatabase;

namespace Melradex.DataDictionary.Tests
{
    [Collection("dictionary")]
    public class ProgramTests
    {
        [Fact]
        public void TypedCommandsAreDispatchedToTheFacadeByName()
        {
            // Seven input lines produce nine expected lines. So the blank line writes nothing, the
            // item list writes its return value and then one row per array, the quoted text
            // reaches the method as one argument, and an unknown method or DBMS type writes one
            // error line without ending the run.
            var input = new StringReader(
                $"OpenConnection {Server} {Database} {User} {Password} POSTGRESQL\n\n" +
                "GetDDItemListEX\n" +
                "GetAttrEnumDataByEnumText 6 \"Flow Transmitter\" ENUMINDEX\n" +
                "GetLastError\n" +
                "NoSuchMethod 1\n" +
                "OpenConnection localhost db user password ORACLE\n");
            var output = new StringWriter();

            Program.Run(input, output);

            // TrimEnd drops only the trailing newline, so the empty answer of GetLastError still
            // counts as its own line in the middle.
            Assert.Equal(new[]
            {
                "1",
                "1",
                "[0] Loop | Component | Component Spec",
                "[1] 1 | 2 | 3",
                "[2] Instrument loop | Instrument | Instrument specification",
                "FT",
                "",
                "error: No service facade method named 'NoSuchMethod'",
                "error: Unknown DBMS type 'ORACLE': expected SQLSERVER or POSTGRESQL"
            }, output.ToString().TrimEnd('\n').Split('\n'));
        }

        [Fact]
        public void ACallBeforeOpenConnectionFails()
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Melradex.DataDictionary.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            using (var program = Process.Start(start))
            {
                // Standard error is drained in the background before writing, so a full error pipe
                // cannot block the program while standard output is read to its end.
                var errors = program.StandardError.ReadToEndAsync();
                program.StandardInput.WriteLine("GetItemAttrListByIDEX 2");
                // Closing standard input ends the program's script, which lets ReadToEnd return.
                program.StandardInput.Close();
                Assert.Equal("-1", program.StandardOutput.ReadToEnd().Trim());
                program.WaitForExit();
                errors.Wait();
            }
        }
    }
}
