// Stand-in for the C runtime the native code links, handed on to libc where libc does the work.
using System.Runtime.InteropServices;

// libc's FILE.
internal struct _iobuf
{
}

internal partial class Module1
{
    [DllImport("libc")]
    internal static extern unsafe ulong fwrite(void* ptr, ulong size, ulong count, _iobuf* stream);

    [DllImport("libc")]
    internal static extern unsafe int fclose(_iobuf* stream);

    [DllImport("libc")]
    private static extern unsafe int fflush(_iobuf* stream);

    [DllImport("libc", EntryPoint = "strchr")]
    internal static extern unsafe sbyte* cyw(sbyte* _Str, int _Ch);

    [DllImport("libc", EntryPoint = "strstr")]
    internal static extern unsafe sbyte* cyx(sbyte* _Str, sbyte* _SubStr);

    // Called with 0 for a null pointer: only the result is wanted.
    [DllImport("libc", EntryPoint = "time")]
    internal static extern long _time64(long timer);

    [DllImport("libc", EntryPoint = "getpid")]
    internal static extern int _getpid();

    internal static unsafe void _cexit() => fflush(null);

    internal static unsafe void* @new(ulong size) => NativeMemory.Alloc((nuint)size);

    internal static unsafe void delete(void* p) => NativeMemory.Free(p);

    internal static unsafe void ___CxxCallUnwindDelDtor(delegate*<void*, void> dtor, void* p) => dtor(p);
}
