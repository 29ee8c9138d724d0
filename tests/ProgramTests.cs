/*
 * Integration tests that run the program's entry point with command-line switches. They check
 * console output and the lines the program appends to a shared temp log. Each test begins by
 * uninstalling under the default and SYVOMEX brands, so install and uninstall cases start from the
 * same state.
 */
using System;
using System.IO;
using System.Linq;
using TelmeTia;
using Xunit;

public class ProgramTests
{
    static readonly string LogFile = Path.GetTempPath() + "MellenixVirtualPrinterInstallerLog.txt";

    public ProgramTests()
    {
        // xUnit builds a new instance for each test, so this cleanup runs before every test.
        Run("/u");
        Run("/u", "/brand=SYVOMEX");
    }

    // Runs the program's entry point; returns what it printed and the lines it appended to the log.
    static (string Output, string[] Log) Run(params string[] args)
    {
        // Appending nothing creates the log if it is missing, so ReadAllLines cannot fail. The
        // counted lines are then skipped, so only this run's lines come back.
        File.AppendAllText(LogFile, "");
        int logged = File.ReadAllLines(LogFile).Length;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // args is wrapped in an object array so Main receives it as a single string[] parameter.
        typeof(SpoolerHelper).Assembly.EntryPoint.Invoke(null, new object[] { args });
        return (output.ToString(), File.ReadAllLines(LogFile).Skip(logged).ToArray());
    }

    [Fact]
    public void GetPrinterDirectoryPrintsTheDriversFolder()
    {
        var (output, log) = Run("/GetPrinterDirectory");
        Assert.True(Directory.Exists(output.Trim().Substring("/GetPrinterDirectory=".Length)));
        Assert.EndsWith(" /GetPrinterDirectory", log[0]);
        Assert.EndsWith(" Installazione virtual printer MelleNixVirtualPrinter non eseguita.", log[1]);
    }

    [Theory]
    [InlineData("Installazione virtual printer EvleTecDossierVirtualPrinter completata", "/i", "/brand=SYVOMEX")]
    [InlineData("Installazione virtual printer EvleTecDossierVirtualPrinter non eseguita.", "/brand=SYVOMEX", "/i")]
    public void BrandSyvomexGivenLastRenamesThePrinter(string expected, params string[] args)
    {
        // The two cases assert that order matters: /i before the brand completes, brand first
        // reports not performed. Both log the renamed printer.
        Assert.Contains(expected, Run(args).Log.Last());
    }

    [Fact]
    public void InstallThenUninstall()
    {
        Assert.Contains("Installazione virtual printer MelleNixVirtualPrinter completata", Run("/i", "/brand=OTHER").Log.Last());
        // The printer from the previous step still exists, so this second install is expected to
        // fail at AddPrinter.
        Assert.Contains("MelleNixVirtualPrinter non riuscita: AddPrinter ", Run("/i").Log.Last());
        Assert.Contains("Disinstallazione virtual printer MelleNixVirtualPrinter completata", Run("/u").Log.Last());
        Assert.Contains("Disinstallazione virtual printer MelleNixVirtualPrinter non riuscita: OpenPrinter ", Run("/i", "/u").Log.Last());
    }
}
