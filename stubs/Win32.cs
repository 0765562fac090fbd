// Stand-in for the Win32 and OLE calls the program makes (user32, gdi32, kernel32, oleaut32):
// handles, brushes, cursors, message boxes, files, processes, pointer encoding, BSTRs and VARIANTs.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

internal struct HWND__
{
}

internal struct HBRUSH__
{
}

internal struct HICON__
{
}

internal unsafe struct tagCREATESTRUCTW
{
    internal HWND__* hwndParent;
    internal int cy, cx, y, x;
    internal uint style;
    internal char* lpszName;
    internal char* lpszClass;
}

internal struct tagNMHDR
{
    internal ulong hwndFrom;
    internal ulong idFrom;
    internal uint code;
}

[StructLayout(LayoutKind.Explicit, Size = 24)]
internal unsafe struct tagVARIANT
{
    [FieldOffset(0)] internal ushort vt;
    [FieldOffset(8)] internal int lVal;
    [FieldOffset(8)] internal char* bstrVal;
}

internal struct tagLOGBRUSH
{
    internal uint lbStyle;
    internal uint lbColor;
    internal ulong lbHatch;
}

// A COM object reduced to its reference count.
internal struct IDispatch
{
    internal int refs;
}

internal partial class Module1
{
    // XORed into every encoded pointer; chosen at random once a process.
    private static readonly long cpi = Random.Shared.NextInt64();

    private static unsafe HICON__* cpj;

    internal static unsafe void* EncodePointer(void* p) => (void*)((long)p ^ cpi);

    internal static unsafe void* DecodePointer(void* p) => (void*)((long)p ^ cpi);

    // A stock object's handle is its index plus one, so no stock object is null.
    internal static unsafe void* GetStockObject(int i) => (void*)(i + 1);

    internal static unsafe int GetObjectW(void* h, int c, void* pv)
    {
        // Stock objects 0 (WHITE_BRUSH) and 5 (NULL_BRUSH) are brushes: BS_SOLID (0) white, and
        // BS_NULL (1).
        if ((h != GetStockObject(0) && h != GetStockObject(5)) || c < sizeof(tagLOGBRUSH))
        {
            return 0;
        }
        *(tagLOGBRUSH*)pv = (h == GetStockObject(0)) ? new tagLOGBRUSH { lbColor = 0xFFFFFF } : new tagLOGBRUSH { lbStyle = 1 };
        return sizeof(tagLOGBRUSH);
    }

    // A cursor's handle is its resource number.
    internal static unsafe HICON__* LoadCursorW(void* hInstance, char* lpCursorName) => (HICON__*)lpCursorName;

    internal static unsafe HICON__* SetCursor(HICON__* hCursor)
    {
        HICON__* old = cpj;
        cpj = hCursor;
        return old;
    }

    internal static unsafe int MessageBoxW(HWND__* hWnd, char* lpText, char* lpCaption, uint uType)
    {
        Console.WriteLine(new string(lpCaption) + ": " + new string(lpText));
        // The box's first button answers, by its buttons (uType & 15): OK, OK/Cancel,
        // Abort/Retry/Ignore, Yes/No/Cancel, Yes/No, Retry/Cancel, Cancel/Try/Continue; IDOK 1,
        // IDCANCEL 2, IDABORT 3, IDRETRY 4, IDYES 6.
        return new[] { 1, 1, 3, 6, 6, 4, 2 }[uType & 15];
    }

    internal static unsafe int DeleteFileW(char* lpFileName)
    {
        string path = new string(lpFileName);
        if (!File.Exists(path))
        {
            return 0;
        }
        File.Delete(path);
        return 1;
    }

    // A process's handle is its id.
    internal static unsafe void* OpenProcess(uint dwDesiredAccess, int bInheritHandle, uint dwProcessId)
    {
        try
        {
            return Process.GetProcessById((int)dwProcessId).HasExited ? null : (void*)dwProcessId;
        }
        catch (ArgumentException)
        {
            return null;
        }
    }

    [DllImport("libc")]
    private static extern void _exit(int status);

    internal static unsafe int TerminateProcess(void* hProcess, uint uExitCode)
    {
        if ((int)hProcess == Environment.ProcessId)
        {
            _exit((int)uExitCode);
        }
        Process.GetProcessById((int)hProcess).Kill();
        return 1;
    }

    internal static unsafe char* SysAllocString(char* psz) => (char*)Marshal.StringToBSTR(new string(psz));

    internal static unsafe int VariantClear(tagVARIANT* pvarg)
    {
        // VT_BSTR (8) owns its string.
        if (pvarg->vt == 8)
        {
            Marshal.FreeBSTR((IntPtr)pvarg->bstrVal);
        }
        *pvarg = default;
        return 0;
    }

    internal static unsafe int AddRef(IDispatch* p) => ++p->refs;

    internal static unsafe int Release(IDispatch* p) => --p->refs;
}
