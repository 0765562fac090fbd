using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using CrtImplementationDetails;

// The C++/CLI module start-up and shut-down that src/Module1.cs holds in part.
namespace CrtImplementationDetails
{
    // The GCHandle of the failure message, kept at *(long*)self.
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct gcroot
    {
    }

    internal struct LanguageSupport
    {
        internal gcroot h;
    }

    internal class ThisModule
    {
    }

    internal class Progress
    {
        internal enum State { Idle, Started, Completed }
    }

    internal class ModuleLoadException : Exception
    {
        internal ModuleLoadException(string message) : base(message)
        {
        }

        internal ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        internal Exception NestedException;

        internal ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            NestedException = nestedException;
        }
    }

    internal class ModuleUninitializer
    {
        internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        private readonly List<EventHandler> handlers = new List<EventHandler>();

        private ModuleUninitializer()
        {
            AppDomain.CurrentDomain.ProcessExit += Unload;
            AppDomain.CurrentDomain.DomainUnload += Unload;
        }

        internal void AddHandler(EventHandler handler)
        {
            lock (handlers)
            {
                handlers.Add(handler);
            }
        }

        // Last added first, each once: a handler is taken off the list before it runs.
        private void Unload(object source, EventArgs arguments)
        {
            for (EventHandler handler; (handler = Take()) != null;)
            {
                handler(source, arguments);
            }
        }

        private EventHandler Take()
        {
            lock (handlers)
            {
                if (handlers.Count == 0)
                {
                    return null;
                }
                EventHandler handler = handlers[^1];
                handlers.RemoveAt(handlers.Count - 1);
                return handler;
            }
        }
    }
}

internal enum __enative_startup_state { __uninitialized, __initializing, __initialized }

// The static objects' class; bro is its destructor.
internal struct fe
{
}

internal partial class Module1
{
    // uint.MaxValue: no DllMain ran.
    internal static uint __native_dllmain_reason = uint.MaxValue;

    internal static uint __native_vcclrit_reason = uint.MaxValue;

    internal static __enative_startup_state __native_startup_state;

    // Module initialized; exit callbacks ran; domains initialized.
    internal static int bgq, bgo, bgw;

    // Process-level native start done; this domain's start done; this module started the native
    // runtime (so _cexit at exit); default domain initialized; unload handler registered.
    internal static bool bgs, bgv, bgz, bgu, bgf;

    // The four stages of chf: default domain, native, this domain, unload registration.
    internal static Progress.State bgd, bgl, bgt, bgi;

    // The GCHandle of the lock object, and the lock's uses.
    internal static unsafe void* bhk;

    internal static int bhj;

    // The module exit list: encoded begin and end, and capacity; then this domain's.
    internal static unsafe delegate*<void>* bhh, bhi;

    internal static ulong bhg;

    internal static unsafe delegate*<void>* __onexitbegin_app_domain, __onexitend_app_domain;

    internal static ulong __exit_list_size_app_domain;

    // The link button's cursor.
    internal static unsafe HICON__* bac;

    // The static objects that blf, bqq, bxs and ccm destroy, in native memory as C++ statics are.
    private static unsafe readonly fe* bld = (fe*)@new(1), bqo = (fe*)@new(1), bxq = (fe*)@new(1), cck = (fe*)@new(1);

    // The module's initializer.
    static unsafe Module1()
    {
        LanguageSupport languageSupport;
        chl(&languageSupport);
        try
        {
            chn(&languageSupport);
        }
        finally
        {
            chm(&languageSupport);
        }
    }

    [SecurityCritical]
    internal static unsafe void chf(LanguageSupport* self)
    {
        bgd = Progress.State.Started;
        cha(self);
        bgd = Progress.State.Completed;
        bgl = Progress.State.Started;
        if (cgp())
        {
            chr((gcroot*)self, "The C++ module failed to load during native initialization.\n");
            __native_startup_state = __enative_startup_state.__initializing;
            __native_startup_state = __enative_startup_state.__initialized;
            bgs = true;
            bgz = true;
        }
        bgl = Progress.State.Completed;
        bgt = Progress.State.Started;
        chr((gcroot*)self, "The C++ module failed to load during appdomain initialization.\n");
        _initatexit_app_domain();
        ble();
        bqp();
        bxr();
        ccl();
        // 32649 is IDC_HAND, the pointing hand.
        bac = LoadCursorW(null, (char*)32649);
        bgv = true;
        bgt = Progress.State.Completed;
        bgi = Progress.State.Started;
        che(self);
        bgf = true;
        bgi = Progress.State.Completed;
        bgq = 1;
    }

    internal static void cgr()
    {
        _initatexit_m();
        bgu = true;
    }

    // The last domain is gone: the native side ends, and the module reads as not started.
    internal static unsafe void chi()
    {
        chh(null);
        cgs();
        cgt();
        cgu();
        cgv();
        cgw();
        cgx();
        cgy();
    }

    internal static bool cgn() => AppDomain.CurrentDomain.IsDefaultAppDomain();

    internal static bool cgo() => __native_dllmain_reason != uint.MaxValue;

    internal static unsafe void chw(object value) => bhk = (void*)GCHandle.ToIntPtr(GCHandle.Alloc(value));

    internal static object chx() => (chu() is GCHandle handle) ? handle.Target : null;

    internal static unsafe void chy()
    {
        GCHandle.FromIntPtr((IntPtr)bhk).Free();
        bhk = null;
    }

    internal static unsafe int _atexit_m(delegate*<void> func)
    {
        int result = -1;
        bool locked = cie();
        try
        {
            if (bhh != null)
            {
                delegate*<void>* begin = (delegate*<void>*)DecodePointer(bhh);
                ulong count = (ulong)((delegate*<void>*)DecodePointer(bhi) - begin);
                // A full list grows to twice its capacity.
                if (count == bhg)
                {
                    bhg *= 2;
                    begin = (delegate*<void>*)Marshal.ReAllocHGlobal((IntPtr)begin, (nint)(bhg * 8)).ToPointer();
                    bhh = (delegate*<void>*)EncodePointer(begin);
                }
                begin[count] = (delegate*<void>)EncodePointer(func);
                bhi = (delegate*<void>*)EncodePointer(begin + count + 1);
                result = 0;
            }
        }
        finally
        {
            if (locked)
            {
                cif();
            }
        }
        return result;
    }

    internal static unsafe void _exit_callback() => cij(ref bhh, ref bhi);

    internal static unsafe void _app_exit_callback() => cij(ref __onexitbegin_app_domain, ref __onexitend_app_domain);

    // Runs an exit list's functions, decoded, last first; then frees the list and releases the
    // lock use its start took.
    private static unsafe void cij(ref delegate*<void>* begin, ref delegate*<void>* end)
    {
        if (begin == null)
        {
            return;
        }
        delegate*<void>* first = (delegate*<void>*)DecodePointer(begin);
        for (delegate*<void>* p = (delegate*<void>*)DecodePointer(end); --p >= first;)
        {
            ((delegate*<void>)DecodePointer(*p))();
        }
        Marshal.FreeHGlobal((IntPtr)first);
        begin = null;
        end = null;
        cih();
    }

    internal static unsafe void blf() => bro(bld);

    internal static unsafe void bqq() => bro(bqo);

    internal static unsafe void bxs() => bro(bxq);

    internal static unsafe void ccm() => bro(cck);
}
