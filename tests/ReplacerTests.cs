/*
 * Runs each built replacer program as a separate dotnet process against a throwaway folder and
 * checks its effect on disk. AssertReplaces seeds samplefile.xx with Sample and writes every other
 * file with its own name as content. It then answers the program's prompt and asserts a zero exit
 * code, the expected message, and that exactly the replaced names now hold Sample's bytes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace CodTexNMLReplacer.Tests
{
    public class ReplacerTests
    {
        /// <summary>
        /// Differs from every seeded file's text, so a replaced file and a kept one cannot compare
        /// equal by accident.
        /// </summary>
        static readonly byte[] Sample = Encoding.ASCII.GetBytes("replacement texture");

        // Starts the built program as a user does, in a fresh folder holding samplefile.xx and the
        // named files (each holding its own name), answers its wait for Enter and reads the files.
        static void AssertReplaces(string program, string[] replaced, string[] kept)
        {
            // Each call gets its own folder, and finally deletes it recursively even when an
            // assertion throws.
            var dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                File.WriteAllBytes(Path.Combine(dir, "samplefile.xx"), Sample);
                foreach (var name in replaced.Concat(kept))
                    File.WriteAllText(Path.Combine(dir, name), name);
                var start = new ProcessStartInfo("dotnet")
                {
                    WorkingDirectory = dir,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                };
                // The program's dll is looked up beside the test assembly and launched through
                // dotnet.
                start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program + ".dll"));
                using var process = Process.Start(start);
                // Output is read to its end before WaitForExit, so a full redirected pipe cannot
                // stall the child while the test waits.
                process.StandardInput.WriteLine();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                Assert.Equal(0, process.ExitCode);
                Assert.Contains("Done ! Bitches !!!", output);
                // The source file itself must come out unchanged.
                Assert.Equal(Sample, File.ReadAllBytes(Path.Combine(dir, "samplefile.xx")));
                foreach (var name in replaced)
                    Assert.Equal(Sample, File.ReadAllBytes(Path.Combine(dir, name)));
                foreach (var name in kept)
                    Assert.Equal(name, File.ReadAllText(Path.Combine(dir, name)));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void NormalMapReplacerReplacesMatchingNamesOnly()
        {
            AssertReplaces("CodTexNMLReplacer",
                new[] { "rock~1.iwi", "wall_nml.iwi", "gun_n.iwi", "gun_nml_n.iwi" },
                new[] { "wall_NML.iwi", "wall_c.iwi" });
        }

        [Fact]
        public void SightReplacerReplacesMatchingNamesOnly()
        {
            AssertReplaces("CodTexSightReplacer",
                new[]
                {
                    "weapon_attach_optic_reflex.iwi", "weapon_attach_optic_holo.iwi",
                    "weapon_attach_optic_acog.iwi", "mtl_optic_holo_reticle.iwi",
                    "weapon_eotech.iwi", "weapon_reflex_reddot.iwi",
                    "weapon_eotech_weapon_reflex_reddot.iwi",
                },
                new[] { "WEAPON_EOTECH.iwi", "weapon_attach_optic_thermal.iwi" });
        }
    }
}
