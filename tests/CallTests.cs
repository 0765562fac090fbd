/*
 * Checks single calls of the program one fact at a time: the Base64 character table, time spans
 * and the current time, reference counting in the dispatch wrappers, variants and C strings,
 * mapping failure codes to exceptions, file, message box and brush calls, and ending the process.
 * Each fact builds its inputs on the stack or in fixed buffers and passes their addresses, so
 * those pointers are valid only inside that fact or fixed block. The last fact runs the test
 * assembly again as a child process, whose Main gets one argument and ends through
 * ProcessTermination.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class CallTests
{
    [Fact]
    public void Base64AlphabetAndItsEdges()
    {
        // Letters, digits, '+' and '/' map to 0..63, '=' maps to -2 and anything else maps to -1.
        // '@', '[', '`', '{' and ':' sit just outside the A-Z, a-z and 0-9 ranges, so they test
        // each range's ends.
        foreach ((char c, int value) in new[] { ('A', 0), ('Z', 25), ('a', 26), ('z', 51), ('0', 52), ('9', 61), ('+', 62), ('/', 63), ('=', -2), ('@', -1), ('[', -1), ('`', -1), ('{', -1), (':', -1) })
        {
            Assert.Equal(value, Module1.cvt_ascii((byte)c));
        }
    }

    [Fact]
    public void TimeSpanInSecondsAndNowSince1970()
    {
        CTimeSpan span;
        // 1 day, 2 hours, 3 minutes and -4 seconds: (26*60+3)*60 = 93780, minus 4 gives 93776
        // seconds, so a negative part is subtracted.
        Assert.Equal(((1 * 24 + 2) * 60 + 3) * 60 - 4, Module1.boe(&span, 1, 2, 3, -4)->m_timeSpan);
        CTime now;
        // Two seconds of slack either way, since the clock can tick between the two reads.
        Assert.InRange(Module1.bog(&now)->m_time - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -2, 2);
    }

    [Fact]
    public void DispatchWrappersHoldAndReleaseTheirObjects()
    {
        IDispatch a = new IDispatch { refs = 1 }, b = new IDispatch { refs = 1 };
        IRDOFolder folder, other;
        Module1.cdr(&folder, &a);
        Module1.cdr(&other, &b);
        // Assigning other into folder takes a from 1 to 0 and b from 1 to 2, so the wrappers took
        // a and b without adding references of their own.
        Module1.cfn(&folder, &other);
        Assert.Equal((0, 2), (a.refs, b.refs));
        // Destroying both wrappers releases b twice, bringing it back to 0.
        Module1.cfi(&folder);
        Module1.cfi(&other);
        Assert.Equal(0, b.refs);
        IDispatch c = new IDispatch { refs = 1 };
        IRDOItems items, empty;
        Module1.cdt(&items, &c);
        // Made with no object, empty holds nothing. Across assigning it over items and then
        // destroying items, c is released exactly once.
        Module1.cdt(&empty);
        Module1.cfo(&items, &empty);
        Module1.cfl(&items);
        Assert.Equal(0, c.refs);
    }

    [Fact]
    public void VariantsAndStrings()
    {
        COleVariant v;
        // A new variant starts as VT_EMPTY (0).
        Assert.Equal(0, Module1.boo(&v)->v.vt);
        fixed (char* text = "text")
        {
            // With vt 8 the variant owns a BSTR made by W2BSTR, which bon must clear; afterwards
            // vt reads 0.
            v.v = new tagVARIANT { vt = 8, bstrVal = Module1.W2BSTR(text) };
            Assert.Equal("text", Marshal.PtrToStringBSTR((IntPtr)v.v.bstrVal));
            ATL.CStringT s = new ATL.CStringT { m_pszData = text };
            // bmn compares the string's text with the given text. "texu" differs from "text" only
            // in its last character, and the result turns false.
            Assert.True(Module1.bmn(&s, text));
            fixed (char* next = "texu")
            {
                Assert.False(Module1.bmn(&s, next));
            }
        }
        Module1.bon(&v);
        Assert.Equal(0, v.v.vt);
        sbyte* str = (sbyte*)Marshal.StringToHGlobalAnsi("find me");
        fixed (byte* me = "me\0"u8, none = "you\0"u8)
        {
            // 'm' and "me" first occur at offset 5 of "find me", so both searches return str + 5.
            // A character or substring that is absent gives null.
            Assert.True(Module1.strchr(str, 'm') == str + 5 && Module1.strchr(str, 'x') == null);
            Assert.True(Module1.strstr(str, (sbyte*)me) == str + 5 && Module1.strstr(str, (sbyte*)none) == null);
        }
    }

    [Fact]
    public void OutOfMemoryAndOtherHresultsThrowTheirExceptions()
    {
        // E_OUTOFMEMORY (0x8007000E) becomes OutOfMemoryException. Any other failure, here E_FAIL,
        // becomes a COMException that carries the same code.
        Assert.Throws<OutOfMemoryException>(() => Module1.boq(unchecked((int)0x8007000E)));
        Assert.Equal(unchecked((int)0x80004005), Assert.Throws<COMException>(() => Module1.boq(unchecked((int)0x80004005))).ErrorCode);
    }

    [Fact]
    public void SystemCalls()
    {
        string path = Path.GetTempFileName();
        fixed (char* p = path, text = "text", caption = "caption")
        {
            // The first delete removes the temporary file and returns 1. The second finds no file
            // and returns 0.
            Assert.Equal(1, Module1.DeleteFile(p));
            Assert.False(File.Exists(path));
            Assert.Equal(0, Module1.DeleteFile(p));
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            // The message boxes write "caption: text" lines to the console, so output is captured
            // and then compared.
            Console.SetOut(output);
            // MB_YESNO (4) answers IDYES (6); MB_ABORTRETRYIGNORE (2) IDABORT (3).
            Assert.Equal(6, Module1.MessageBox(null, text, caption, 4));
            // bib answers like MessageBox: with abort/retry/ignore buttons it returns IDABORT (3).
            Assert.Equal(3, Module1.bib(null, text, caption, 2));
            Console.SetOut(stdout);
            Assert.Equal("caption: text" + Environment.NewLine + "caption: text" + Environment.NewLine, output.ToString());
        }
        tagLOGBRUSH brush;
        // The white stock brush (0) fills a 16-byte LOGBRUSH (two uints and a ulong) with solid
        // style 0 and colour 0xFFFFFF. The null brush (5) gives style BS_NULL (1).
        Assert.Equal(16, Module1.GetObject(Module1.GetStockObject(0), 16, &brush));
        Assert.Equal((0u, 0xFFFFFFu), (brush.lbStyle, brush.lbColor));
        Module1.GetObject(Module1.GetStockObject(5), 16, &brush);
        Assert.Equal(1u, brush.lbStyle);
    }

    [Fact]
    public void ProcessTerminationEndsAtOnceWithCodeZero()
    {
        // Runs this test assembly under dotnet with one argument. Main returns 1 if
        // ProcessTermination comes back, so exit code 0 together with no "handler" line shows the
        // child ended at once and skipped its ProcessExit handler.
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        start.ArgumentList.Add(typeof(CallTests).Assembly.Location);
        start.ArgumentList.Add("end");
        using Process process = Process.Start(start);
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
        Assert.DoesNotContain("handler", output);
    }
}
