/*
 * Covers starting and stopping the module: Main building its frame and panes, the start stages,
 * the managed exit list, and unloading the domain. The tests share static state, so parallel runs
 * are turned off, and the exit-list test puts the list's pointers back when it is done. This
 * assembly's Main also serves as the child process for the termination test.
 */
using System;
using System.IO;
using System.Linq;
using CrtImplementationDetails;
using Xunit;

// The program's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public unsafe class StartTests
{
    /// <summary>
    /// Each exit function appends its letter, so the log records the order they ran in.
    /// </summary>
    static string log = "";

    static void A() => log += "a";

    static void B() => log += "b";

    static void C() => log += "c";

    // With an argument: ends the process through ProcessTermination, which runs no exit handler.
    public static int Main(string[] args)
    {
        // Any single argument starts the termination path. Without one, the return value 1 would
        // show that ProcessTermination came back.
        if (args.Length == 1)
        {
            // If this handler ran, "handler" would appear in the child's output.
            AppDomain.CurrentDomain.ProcessExit += (s, a) => Console.WriteLine("handler");
            Module1.ProcessTermination();
        }
        return 1;
    }

    [Fact]
    public void MainShowsTheFrameAndItsPanesThenClosesThem()
    {
        TextWriter stdout = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // Both are cleared first, so the assertion below proves that Main set them.
        Module1.gMailItemsBody = null;
        Module1.gOstRepair = null;
        int code = Module1.Main();
        Console.SetOut(stdout);
        Assert.Equal(0, code);
        // Expected: the frame's class on one line, then its four child panes indented under it: a
        // tree view and three frame-or-view windows.
        Assert.Equal(new[] { "AfxFrameOrView", "  SysTreeView32", "  AfxFrameOrView", "  AfxFrameOrView", "  AfxFrameOrView" }, output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        Assert.True(Module1.gMailItemsBody != null && Module1.gOstRepair != null);
        // Both pointers stay set after Main returns, but neither is still a key of cpx, so both
        // windows were closed.
        Assert.False(Module1.cpx.ContainsKey((nint)Module1.gMailItemsBody) || Module1.cpx.ContainsKey((nint)Module1.gOstRepair));
    }

    [Fact]
    public void ModuleStartRanEveryStage()
    {
        // All four stage states are Completed; Distinct folds them into one value.
        Assert.Equal(new[] { Progress.State.Completed }, new[] { Module1.bgd, Module1.bgl, Module1.bgt, Module1.bgi }.Distinct());
        Assert.Equal(1, Module1.bgq);
        Assert.True(Module1.bgu && Module1.bgs && Module1.bgv && Module1.bgf);
        Assert.NotNull(Module1.chx());
    }

    [Fact]
    public void ExitListRunsEveryFunctionLastFirstOnceAndIsFreed()
    {
        // The exit list's start, end and size are saved here and restored in finally, because the
        // test frees the list.
        delegate*<void>* begin = Module1.bhh, end = Module1.bhi;
        ulong size = Module1.bhg;
        try
        {
            log = "";
            Module1._initatexit_m();
            Assert.Equal(0, Module1._atexit_m(&A));
            for (int i = 0; i < 32; i++)
            {
                Module1._atexit_m(&B);
            }
            Module1._atexit_m(&C);
            Module1._exit_callback();
            // Functions run last-registered first: c, then the 32 b calls, then a.
            Assert.Equal("c" + new string('b', 32) + "a", log);
            // Once run, the list is freed and its pointers are null. A later registration then
            // fails with -1, and a second callback runs nothing, so the log stays at 34 letters.
            Assert.True(Module1.bhh == null && Module1.bhi == null);
            Assert.Equal(-1, Module1._atexit_m(&A));
            Module1._exit_callback();
            Assert.Equal(34, log.Length);
        }
        finally
        {
            Module1.bhh = begin;
            Module1.bhi = end;
            Module1.bhg = size;
        }
    }

    [Fact]
    public void UnloadTwiceRunsTheExitCallbacksOnce()
    {
        log = "";
        Module1._atexit_m(&A);
        // The second unload finds the module already shut down and runs no callback again.
        Module1.chj(null, EventArgs.Empty);
        Module1.chj(null, EventArgs.Empty);
        Assert.Equal("a", log);
        // Unloading resets the start flags, the count and the native startup state.
        Assert.False(Module1.bgs || Module1.bgv);
        Assert.Equal(0, Module1.bgq);
        Assert.Equal(__enative_startup_state.__uninitialized, Module1.__native_startup_state);
        // The module loads again, as the initializer loads it.
        LanguageSupport languageSupport;
        Module1.chl(&languageSupport);
        Module1.chn(&languageSupport);
        Module1.chm(&languageSupport);
        // After these three calls in this order, the count is back to 1, ready for later tests.
        Assert.Equal(1, Module1.bgq);
    }
}
