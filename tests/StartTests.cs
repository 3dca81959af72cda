/*
 * Checks that the start run with no arguments returns 1 and prints usage text, redirecting console
 * output meanwhile and restoring it even on failure.
 */
using System;
using System.IO;
using Xunit;

namespace Security.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartWithoutFileAnswersWithUsage()
        {
            var saved = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Assert.Equal(1, ExportModule.Program.Main(new string[0]));
            }
            finally
            {
                Console.SetOut(saved);
            }
            Assert.Contains("Usage:", output.ToString());
        }
    }
}
