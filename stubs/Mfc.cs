// Stand-in for MFC: window objects, message maps and dispatch, the message loop, dialogs, the
// device context, documents, runtime classes, accessibility, CTime, COleVariant, the dispatch
// driver and CStringW. Nothing is drawn: windows live in a table keyed by the CWnd pointer,
// which is also the window's handle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ATL
{
    // CStringW: its text.
    internal unsafe struct CStringT
    {
        internal char* m_pszData;
    }
}

internal unsafe struct AFX_MSGMAP_ENTRY
{
    internal uint nMessage, nCode, nID;
    internal void* pfn;
}

// Its entries end with one whose pfn is null.
internal unsafe struct AFX_MSGMAP
{
    internal AFX_MSGMAP_ENTRY* lpEntries;
}

internal unsafe struct CRuntimeClass
{
    internal char* m_lpszClassName;
}

internal unsafe struct CWinApp
{
    internal CWnd* m_pMainWnd;
}

internal unsafe struct CDC
{
    internal ulong m_hDC;
    internal int m_nBkMode;
    internal char* m_lpszText;
}

internal struct CDocument
{
    internal int m_bModified;
}

internal struct CTime
{
    internal long m_time;
}

internal struct CTimeSpan
{
    internal long m_timeSpan;
}

internal struct COleVariant
{
    internal tagVARIANT v;
}

internal unsafe struct COleDispatchDriver
{
    internal IDispatch* m_lpDispatch;
    internal int m_bAutoRelease;
}

// A tree item: its state bits.
internal struct _TREEITEM
{
    internal uint state;
}

internal struct CObject { }
internal struct CArchive { }
internal struct CDumpContext { }
internal struct CDataExchange { }
internal struct CSyncObject { }
internal struct CWnd { }
internal struct CDialog { }
internal struct CView { }
internal struct CCtrlView { }
internal struct CTreeView { }
internal struct CTreeCtrl { }
internal struct CListCtrl { }
internal struct CFormView { }
internal struct CFrameWnd { }

internal partial class Module1
{
    // A window's state, in the table below.
    internal unsafe class Wnd
    {
        internal AFX_MSGMAP* map;
        internal nint parent;
        internal uint style;
        internal int x, y, cx, cy, result, seq;
        internal string cls, text;
    }

    // The windows, by CWnd pointer (their handle); and how many were made.
    internal static Dictionary<nint, Wnd> cpx = new Dictionary<nint, Wnd>();

    private static int cqi;

    // A list control's rows, by CListCtrl pointer: each row's text and data.
    internal static Dictionary<nint, List<(string text, long data)>> cpy = new Dictionary<nint, List<(string text, long data)>>();

    // The device contexts, by handle; and message maps and runtime classes, by name.
    private static Dictionary<ulong, nint> cpz = new Dictionary<ulong, nint>();

    private static Dictionary<string, nint> cqg = new Dictionary<string, nint>();

    // Posted messages: window, message, wParam, lParam.
    private static Queue<(nint, uint, ulong, long)> cqa = new Queue<(nint, uint, ulong, long)>();

    // The application object, as AfxGetApp answers it.
    private static unsafe CWinApp* cqb;

    internal static unsafe AFX_MSGMAP_ENTRY cpu(uint nMessage, uint nCode, uint nID, void* pfn) => new AFX_MSGMAP_ENTRY { nMessage = nMessage, nCode = nCode, nID = nID, pfn = pfn };

    // Builds the map named once; its entries end with a null pfn.
    internal static unsafe AFX_MSGMAP* cpt(string name, params AFX_MSGMAP_ENTRY[] entries)
    {
        if (!cqg.TryGetValue(name, out nint map))
        {
            AFX_MSGMAP_ENTRY* e = (AFX_MSGMAP_ENTRY*)NativeMemory.AllocZeroed((nuint)(entries.Length + 1), (nuint)sizeof(AFX_MSGMAP_ENTRY));
            entries.CopyTo(new Span<AFX_MSGMAP_ENTRY>(e, entries.Length));
            cqg[name] = map = (nint)NativeMemory.Alloc((nuint)sizeof(AFX_MSGMAP));
            ((AFX_MSGMAP*)map)->lpEntries = e;
        }
        return (AFX_MSGMAP*)map;
    }

    private static unsafe CRuntimeClass* cpw(string name)
    {
        if (!cqg.TryGetValue(name, out nint rc))
        {
            cqg[name] = rc = (nint)NativeMemory.Alloc((nuint)sizeof(CRuntimeClass));
            ((CRuntimeClass*)rc)->m_lpszClassName = (char*)Marshal.StringToHGlobalUni(name);
        }
        return (CRuntimeClass*)rc;
    }

    internal static unsafe CRuntimeClass* cjo() => cpw("CDialog");

    internal static unsafe CRuntimeClass* ckv() => cpw("CHtmlView");

    internal static unsafe CRuntimeClass* ckw() => cpw("CWnd");

    internal static unsafe CRuntimeClass* cls() => cpw("CTreeView");

    internal static unsafe CRuntimeClass* cmt() => cpw("CFormView");

    internal static unsafe CRuntimeClass* cno() => cpw("CFrameWnd");

    internal static unsafe CRuntimeClass* con() => cpw("CDocument");

    internal static unsafe CRuntimeClass* coy() => cpw("CStatic");

    // CWinApp's constructor.
    internal static unsafe void cpp(CWinApp* self)
    {
        self->m_pMainWnd = null;
        cqb = self;
    }

    internal static unsafe void coh(CWinApp* self) => cqb = null;

    // CWnd's constructor: a new object has no window yet, whatever stood at its address before.
    internal static unsafe void cpl(CWnd* self) => cpx.Remove((nint)self);

    // CWnd::CreateEx with the class's message map: 1, or 0 when WM_CREATE answers -1.
    internal static unsafe int cpk(CWnd* self, tagCREATESTRUCTW* cs, AFX_MSGMAP* map)
    {
        cpx[(nint)self] = new Wnd { seq = ++cqi, map = map, parent = (nint)cs->hwndParent, style = cs->style, x = cs->x, y = cs->y, cx = cs->cx, cy = cs->cy, cls = new string(cs->lpszClass), text = new string(cs->lpszName) };
        if (SendMessageW((HWND__*)self, 1, 0, (long)cs) == -1)
        {
            cpx.Remove((nint)self);
            return 0;
        }
        return 1;
    }

    internal static unsafe int bia(CDialog* self, ulong lpszTemplateName, CWnd* pParentWnd)
    {
        // The dialog's own message map is reached by a virtual call that this stand-in has not:
        // a dialog made here gets none.
        tagCREATESTRUCTW cs = new tagCREATESTRUCTW { hwndParent = (HWND__*)pParentWnd };
        return cpk((CWnd*)self, &cs, null);
    }

    // A window's children, in creation order.
    internal static List<nint> cqe(nint parent) => cpx.Where(w => w.Value.parent == parent).OrderBy(w => w.Value.seq).Select(w => w.Key).ToList();

    internal static unsafe int DestroyWindow(HWND__* hWnd)
    {
        if (!cpx.ContainsKey((nint)hWnd))
        {
            return 0;
        }
        foreach (nint child in cqe((nint)hWnd))
        {
            DestroyWindow((HWND__*)child);
        }
        cpx.Remove((nint)hWnd);
        // The main window gone, the message loop ends (MFC's WM_NCDESTROY).
        if (cqb != null && cqb->m_pMainWnd == (CWnd*)hWnd)
        {
            PostQuitMessage(0);
        }
        return 1;
    }

    // Prints the window and its children, a line each, indented by depth.
    internal static unsafe int ShowWindow(HWND__* hWnd, int nCmdShow)
    {
        cqd((nint)hWnd, "");
        return 0;
    }

    private static void cqd(nint hWnd, string indent)
    {
        Console.WriteLine((indent + cpx[hWnd].cls + " " + cpx[hWnd].text).TrimEnd());
        foreach (nint child in cqe(hWnd))
        {
            cqd(child, indent + "  ");
        }
    }

    internal static unsafe int SetWindowTextW(HWND__* hWnd, char* lpString)
    {
        cpx[(nint)hWnd].text = new string(lpString);
        return 1;
    }

    // CWnd::GetWindowText into a CStringW, and the CStringW's destructor.
    internal static unsafe void cpq(CWnd* self, ATL.CStringT* rString) => rString->m_pszData = (char*)Marshal.StringToHGlobalUni(cpx[(nint)self].text);

    internal static unsafe void cps(ATL.CStringT* self) => Marshal.FreeHGlobal((nint)self->m_pszData);

    // CWnd::CenterWindow over a 1024x768 screen.
    internal static unsafe void cpn(CWnd* self, CWnd* pAlternateOwner)
    {
        Wnd w = cpx[(nint)self];
        w.x = (1024 - w.cx) / 2;
        w.y = (768 - w.cy) / 2;
    }

    // CFrameWnd::OnClose.
    internal static unsafe void cpm(CFrameWnd* self) => DestroyWindow((HWND__*)self);

    internal static void PostQuitMessage(int nExitCode) => cqa.Enqueue((0, 0x12, (ulong)nExitCode, 0));

    // CWinApp::Run: the message loop, to WM_QUIT (0x12). Nobody works the window here: when
    // nothing is left to do, the main window is closed (WM_CLOSE, 0x10) as a user would, and
    // with no main window left the loop quits.
    internal static unsafe int cpo(CWinApp* self)
    {
        for (;;)
        {
            if (cqa.Count == 0)
            {
                cqa.Enqueue(cpx.ContainsKey((nint)self->m_pMainWnd) ? ((nint)self->m_pMainWnd, 0x10u, 0uL, 0L) : (0, 0x12u, 0uL, 0L));
            }
            (nint hWnd, uint message, ulong wParam, long lParam) = cqa.Dequeue();
            if (message == 0x12)
            {
                return (int)wParam;
            }
            SendMessageW((HWND__*)hWnd, message, wParam, lParam);
        }
    }

    private static unsafe void* cqf(nint hWnd, uint message, uint code, uint id)
    {
        if (!cpx.TryGetValue(hWnd, out Wnd w) || w.map == null)
        {
            return null;
        }
        for (AFX_MSGMAP_ENTRY* e = w.map->lpEntries; e->pfn != null; e++)
        {
            if (e->nMessage == message && e->nCode == code && e->nID == id)
            {
                return e->pfn;
            }
        }
        return null;
    }

    // Dispatch through the window's message map, by the handler's shape; unmapped: CWnd::Default.
    internal static unsafe long SendMessageW(HWND__* hWnd, uint message, ulong wParam, long lParam)
    {
        CWnd* self = (CWnd*)hWnd;
        // WM_CTLCOLORMSGBOX..WM_CTLCOLORSTATIC (0x132..0x138) share WM_CTLCOLOR's (0x19) entry.
        uint key = (message - 0x132 <= 6) ? 0x19 : message;
        // WM_NOTIFY (0x4E) by its code; WM_COMMAND (0x111) by id (low word) and code (high word).
        uint code = (key == 0x4E) ? ((tagNMHDR*)lParam)->code : (key == 0x111) ? (uint)(wParam >> 16) & 0xFFFF : 0;
        void* f = cqf((nint)hWnd, key, code, (key == 0x111) ? (uint)wParam & 0xFFFF : 0);
        if (f == null)
        {
            return cki(self);
        }
        long result = 0;
        switch (key)
        {
            case 0x1: // WM_CREATE
                return ((delegate*<CWnd*, tagCREATESTRUCTW*, int>)f)(self, (tagCREATESTRUCTW*)lParam);
            case 0x113: // WM_TIMER
                ((delegate*<CWnd*, ulong, void>)f)(self, wParam);
                return 0;
            case 0x19:
                return (long)((delegate*<CWnd*, CDC*, CWnd*, uint, HBRUSH__*>)f)(self, cov(wParam), (CWnd*)lParam, message - 0x132);
            case 0xBC19: // WM_CTLCOLOR reflected to the control: lParam is its nCtlColor
                return (long)((delegate*<CWnd*, CDC*, uint, HBRUSH__*>)f)(self, cov(wParam), (uint)lParam);
            case 0x14: // WM_ERASEBKGND
                return ((delegate*<CWnd*, CDC*, int>)f)(self, cov(wParam));
            case 0x318: // WM_PRINTCLIENT
                return ((delegate*<CWnd*, ulong, long, long>)f)(self, wParam, lParam);
            case 0x20: // WM_SETCURSOR: the hit-test code in lParam's low word, the message in its high
                return ((delegate*<CWnd*, CWnd*, uint, uint, int>)f)(self, (CWnd*)wParam, (uint)lParam & 0xFFFF, (uint)(lParam >> 16) & 0xFFFF);
            case 0x4E:
                ((delegate*<CWnd*, tagNMHDR*, long*, void>)f)(self, (tagNMHDR*)lParam, &result);
                return result;
            default: // WM_CLOSE, WM_COMMAND
                ((delegate*<CWnd*, void>)f)(self);
                return 0;
        }
    }

    // CWnd::Default: no window procedure stands behind a window here, so it answers 0.
    internal static unsafe long cki(CWnd* self) => 0L;

    internal static unsafe HBRUSH__* cmo(CWnd* self, CDC* pDC, CWnd* pWnd, uint nCtlColor) => (HBRUSH__*)cki(self);

    internal static unsafe int cin(CWnd* self, char* lpszText, char* lpszCaption, uint nType) => MessageBoxW((HWND__*)self, lpszText, lpszCaption, nType);

    internal static unsafe void cjk(CWnd* self) => DestroyWindow((HWND__*)self);

    internal static unsafe void clp(CCtrlView* self) => cjk((CWnd*)self);

    internal static unsafe void cjb(CDialog* self) => cjk((CWnd*)self);

    internal static unsafe int clm(CWnd* self, uint dwRemove, uint dwAdd, uint nFlags)
    {
        Wnd w = cpx[(nint)self];
        uint old = w.style;
        w.style = (old & ~dwRemove) | dwAdd;
        return (w.style != old) ? 1 : 0;
    }

    // MFC's PreSubclassWindow does nothing.
    internal static unsafe void cpd(CWnd* self)
    {
    }

    // CFormView::OnCreate. A child whose parent window is gone cannot be made: in this stand-in
    // the default WM_CREATE handling answers -1 for it.
    internal static unsafe int cml(CFormView* self, tagCREATESTRUCTW* lpCreateStruct) => (lpCreateStruct->hwndParent != null && !cpx.ContainsKey((nint)lpCreateStruct->hwndParent)) ? -1 : 0;

    // CFormView::OnInitialUpdate: no data exchange and nothing drawn here.
    internal static unsafe void cmn(CFormView* self)
    {
    }

    // PreCreateWindow: the window class, when none is named yet; 1.
    private static unsafe int cpv(tagCREATESTRUCTW* cs, string windowClass)
    {
        if (cs->lpszClass == null)
        {
            cs->lpszClass = (char*)Marshal.StringToHGlobalUni(windowClass);
        }
        return 1;
    }

    internal static unsafe int clq(CTreeView* self, tagCREATESTRUCTW* cs) => cpv(cs, "SysTreeView32");

    internal static unsafe int cna(CFrameWnd* self, tagCREATESTRUCTW* cs) => cpv(cs, "AfxFrameOrView");

    internal static unsafe int coo(CView* self, tagCREATESTRUCTW* cs) => cpv(cs, "AfxFrameOrView");

    internal static unsafe int ciw(CDialog* self) => 1;

    // CDialog::OnOK: ends the dialog with IDOK (1).
    internal static unsafe void coq(CDialog* self) => cpx[(nint)self].result = 1;

    internal static unsafe int cok(CDocument* self)
    {
        self->m_bModified = 0;
        return 1;
    }

    internal static unsafe CDC* cov(ulong hDC)
    {
        if (!cpz.TryGetValue(hDC, out nint dc))
        {
            cpz[hDC] = dc = (nint)NativeMemory.AllocZeroed((nuint)sizeof(CDC));
            // OPAQUE (2) is a new DC's background mode.
            *(CDC*)dc = new CDC { m_hDC = hDC, m_nBkMode = 2 };
        }
        return (CDC*)dc;
    }

    internal static unsafe int cot(CDC* self, int nBkMode)
    {
        int old = self->m_nBkMode;
        self->m_nBkMode = nBkMode;
        return old;
    }

    // CDC::TextOut: the DC keeps the text drawn on it.
    internal static unsafe int cpr(CDC* self, int x, int y, ATL.CStringT* str)
    {
        Marshal.FreeHGlobal((nint)self->m_lpszText);
        self->m_lpszText = (char*)Marshal.StringToHGlobalUni(new string(str->m_pszData));
        return 1;
    }

    // Accessibility, from the window table: the window itself is child 0 (CHILDID_SELF).
    internal static unsafe int clz(CWnd* self) => cqe((nint)self).Count;

    private static unsafe Wnd cqh(CWnd* self, tagVARIANT varChild) => cpx[(varChild.lVal == 0) ? (nint)self : cqe((nint)self)[varChild.lVal - 1]];

    internal static unsafe int clv(CWnd* self, int xLeft, int yTop, tagVARIANT* pvarChild)
    {
        *pvarChild = default;
        List<nint> children = cqe((nint)self);
        for (int i = children.Count; i >= 0; i--)
        {
            Wnd w = cpx[(i == 0) ? (nint)self : children[i - 1]];
            if (xLeft >= w.x && xLeft < w.x + w.cx && yTop >= w.y && yTop < w.y + w.cy)
            {
                pvarChild->vt = 3; // VT_I4
                pvarChild->lVal = i;
                return 0;
            }
        }
        return 1; // S_FALSE: outside, VT_EMPTY
    }

    internal static unsafe int clw(CWnd* self, tagVARIANT varChild, int* pxLeft, int* pyTop, int* pcxWidth, int* pcyHeight)
    {
        Wnd w = cqh(self, varChild);
        *pxLeft = w.x;
        *pyTop = w.y;
        *pcxWidth = w.cx;
        *pcyHeight = w.cy;
        return 0;
    }

    internal static unsafe int clx(CWnd* self, tagVARIANT varChild, char** pszName)
    {
        *pszName = (char*)Marshal.StringToBSTR(cqh(self, varChild).text);
        return 0;
    }

    // A child here is no accessible object of its own: null, S_FALSE (1).
    internal static unsafe int cly(CWnd* self, tagVARIANT varChild, IDispatch** ppdispChild)
    {
        *ppdispChild = null;
        return 1;
    }

    internal static unsafe uint cli(CTreeCtrl* self, _TREEITEM* hItem, uint nStateMask) => hItem->state & nStateMask;

    internal static unsafe int clh(CTreeCtrl* self, _TREEITEM* hItem, uint nMask, long lpszItem, int nImage, int nSelectedImage, uint nState, uint nStateMask, long lParam)
    {
        // TVIF_STATE (8): the masked state bits change.
        if ((nMask & 8) != 0)
        {
            hItem->state = (hItem->state & ~nStateMask) | (nState & nStateMask);
        }
        return 1;
    }

    // CListCtrl::InsertItem: LVIF_TEXT (1) the row's text, LVIF_PARAM (4) its data.
    internal static unsafe int boh(CListCtrl* self, uint nMask, int nItem, char* lpszItem, uint nState, uint nStateMask, int nImage, long lParam)
    {
        if (!cpy.TryGetValue((nint)self, out List<(string text, long data)> rows))
        {
            cpy[(nint)self] = rows = new List<(string text, long data)>();
        }
        nItem = Math.Clamp(nItem, 0, rows.Count);
        rows.Insert(nItem, (((nMask & 1) != 0) ? new string(lpszItem) : "", ((nMask & 4) != 0) ? lParam : 0));
        return nItem;
    }

    internal static unsafe int bzi(CListCtrl* self, int nItem, int nSubItem, uint nMask, long lpszItem, int nImage, uint nState, uint nStateMask, long lParam)
    {
        if (!cpy.TryGetValue((nint)self, out List<(string text, long data)> rows) || (uint)nItem >= (uint)rows.Count)
        {
            return 0;
        }
        if ((nMask & 4) != 0)
        {
            rows[nItem] = (rows[nItem].text, lParam);
        }
        return 1;
    }

    internal static unsafe int cld(ATL.CStringT* self, char* psz) => string.CompareOrdinal(new string(self->m_pszData), new string(psz));

    internal static unsafe void AfxVariantInit(tagVARIANT* pVar) => *pVar = default;

    internal static void AfxThrowMemoryException() => throw new OutOfMemoryException();

    internal static void AfxThrowOleException(int sc) => throw new COMException(null, sc);

    internal static unsafe void cph(COleDispatchDriver* self) => cph(self, null, 1);

    internal static unsafe void cph(COleDispatchDriver* self, IDispatch* lpDispatch, int bAutoRelease)
    {
        self->m_lpDispatch = lpDispatch;
        self->m_bAutoRelease = bAutoRelease;
    }

    internal static unsafe void cnv(COleDispatchDriver* self)
    {
        if (self->m_lpDispatch != null && self->m_bAutoRelease != 0)
        {
            Release(self->m_lpDispatch);
        }
        self->m_lpDispatch = null;
    }

    internal static unsafe void cpf(COleDispatchDriver* self, COleDispatchDriver* other)
    {
        if (self != other)
        {
            cnv(self);
            cph(self, other->m_lpDispatch, 1);
            if (self->m_lpDispatch != null)
            {
                AddRef(self->m_lpDispatch);
            }
        }
    }
}
