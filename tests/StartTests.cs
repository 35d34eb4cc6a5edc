/*
 * Runs the example program as its own dotnet process on the repository's example input. It checks
 * the exit code and key output lines for content registration, skin application, spawning, state
 * machines and material scrolling outside the test host.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Pyke.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheReadmeExamplePlaysInItsOwnProcess()
        {
            string repository = AppContext.BaseDirectory;
            // Climbs parent directories from the test binaries until it reaches the one holding
            // Pyke.slnx, taken as the repository root.
            while (!File.Exists(Path.Combine(repository, "Pyke.slnx")))
            {
                repository = Path.GetDirectoryName(repository.TrimEnd(Path.DirectorySeparatorChar));
            }
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                ArgumentList = { Path.Combine(AppContext.BaseDirectory, "Example.dll"), Path.Combine(repository, "example", "example.txt") }
            };

            using (Process example = Process.Start(start))
            {
                // Output is read to the end before waiting for exit, so a full pipe cannot stall
                // the child while the test waits.
                string output = example.StandardOutput.ReadToEnd();
                example.WaitForExit();

                Assert.Equal(0, example.ExitCode);
                Assert.Contains("survivor PYKE_NAME: body PykeBody, display PykeDisplay", output);
                Assert.Contains("skin PROJECT applied to PykeBody: active Skin03, Skin03Blade, 12 hidden", output);
                Assert.Contains("spawned PykeBody on team Monster at (0, 0, 10)", output);
                Assert.Contains("states: Body Pyke.CharacterMain, Weapon EntityStates.Idle", output);
                // An offset of -3 at this line's rate of -1.5 per unit of time means two units of
                // scrolling.
                Assert.Contains("material matEWaterLine2 offset (-3, 0)", output);
            }
        }
    }
}
