/*
 * Collects flat static helpers for an MFC desktop program. Most window, view, dialog and document
 * handlers forward to other Module1 routines. Factory methods allocate and construct views and
 * free the memory if construction throws. Other helpers cover COM dispatch-wrapper constructors
 * and destructors, a Base64 character decoder, and time, file and process tasks. Some handlers
 * store their window in globals such as gOstRepair and gMailItemsBody, which WriteAttachmentBody
 * and ThDisplayMailBody later read, so those windows must be created first. The tail supports
 * mixed-mode module startup and shutdown: a GCHandle message slot naming the failing load step, a
 * reference-counted lock, one-shot unload handling and exit-callback tables.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using ATL;
using CrtImplementationDetails;

internal partial class Module1
{
    internal static unsafe CRuntimeClass* bho() => cjo();

    internal static unsafe AFX_MSGMAP* bhv(CActivate* self) => bhw();

    /// <summary>
    /// Widens the resource id through ushort before calling the ulong overload, so only the low 16
    /// bits survive; for example 0x12345 becomes 0x2345.
    /// </summary>
    internal static unsafe int bia(CDialog* self, uint nIDTemplate, CWnd* pParentWnd) => bia(self, (ulong)(ushort)nIDTemplate, pParentWnd);

    internal static unsafe int bib(CWnd* self, char* lpszText, char* lpszCaption, uint nType) => cin(self, lpszText, lpszCaption, nType);

    /// <summary>
    /// These four overrides are intentionally empty, so serialization, validity checks, dumps and
    /// data exchange do nothing for these objects.
    /// </summary>
    internal static unsafe void bii(CObject* self, CArchive* ar)
    {
    }

    internal static unsafe void bij(CObject* self)
    {
    }

    internal static unsafe void bik(CObject* self, CDumpContext* dc)
    {
    }

    internal static unsafe void bil(CWnd* self, CDataExchange* pDX)
    {
    }

    /// <summary>
    /// Maps one Base64 alphabet character to its 6-bit value. Each range test adds a byte offset
    /// and relies on byte wrap-around, so a single unsigned compare checks both ends of the range.
    /// Values outside the alphabet return -1, and the '=' padding character returns -2 so callers
    /// can tell padding from bad input.
    /// </summary>
    internal static int cvt_ascii(byte alpha)
    {
        // Adding 191 wraps 'A'..'Z' (65..90) onto 0..25, and 'A' maps to 0.
        if ((byte)(alpha + 191) <= 25)
        {
            return alpha - 65;
        }
        // Lowercase letters land at 26..51; for 'a' (97), 97+191 wraps to 32 and fails the first
        // test, 97+159 wraps to 0 and passes, and 97-71 gives 26.
        if ((byte)(alpha + 159) <= 25)
        {
            return alpha - 71;
        }
        // Digits '0'..'9' (48..57) map to 52..61 through alpha+4.
        if ((byte)(alpha + 208) <= 9)
        {
            return alpha + 4;
        }
        if (alpha == 43)
        {
            return 62;
        }
        if (alpha == 47)
        {
            return 63;
        }
        return (alpha != 61) ? (-1) : (-2);
    }

    internal static unsafe CRuntimeClass* bjo() => cjo();

    internal static unsafe AFX_MSGMAP* bju(CBrowseOstFile* self) => bjv();

    internal static unsafe void bjz(CBrowseOstFile* self) => bkd(self);

    internal static unsafe int GetObject(void* h, int c, void* pv) => GetObjectW(h, c, pv);

    internal static unsafe CRuntimeClass* bkl() => ckv();

    internal static unsafe void bkw(void* p)
    {
        delete(p);
    }

    internal static unsafe void bla(CExplorer_html_data* self) => cjk((CWnd*)self);

    internal static unsafe CRuntimeClass* blb() => ckw();

    internal static unsafe void ble() => _atexit_m(&blf);

    /// <summary>
    /// Allocates 392 bytes and runs the blm constructor on them. A null allocation yields a null
    /// result without throwing.
    /// </summary>
    internal static unsafe CObject* blg()
    {
        CLeftView* ptr = (CLeftView*)@new(392uL);
        bool flag = false;
        CLeftView* result;
        try
        {
            // flag becomes true only after the constructor returns normally. If blm throws, the
            // finally block sees flag false and frees the raw block through bkw, so no half-built
            // object leaks.
            if (ptr != null)
            {
                result = blm(ptr);
                flag = true;
            }
            else
            {
                result = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor(&bkw, ptr);
            }
        }
        return (CObject*)result;
    }

    internal static unsafe CRuntimeClass* blh() => cls();

    internal static unsafe AFX_MSGMAP* blk(CLeftView* self) => bll();

    internal static unsafe int blp(CLeftView* self, tagCREATESTRUCTW* cs) => clq((CTreeView*)self, cs);

    /// <summary>
    /// Reads every state bit of the item, clears bit 0x1000, sets bit 0x2000 and writes the full
    /// word back with an all-bits mask. The second call then sets bit 16 under mask 16. blt below
    /// is the mirror image.
    /// </summary>
    internal static unsafe void bls(CLeftView* self, _TREEITEM* hItem)
    {
        uint state = cli((CTreeCtrl*)self, hItem, uint.MaxValue) & 0xFFFFEFFF | 0x2000;
        clh((CTreeCtrl*)self, hItem, 8, 0, 0, 0, state, uint.MaxValue, 0L);
        clh((CTreeCtrl*)self, hItem, 8, 0, 0, 0, 16u, 16u, 0L);
    }

    internal static unsafe void blt(CLeftView* self, _TREEITEM* hItem)
    {
        // Does the reverse of bls: clears 0x2000, sets 0x1000, then clears bit 16 because the
        // value is 0 under mask 16.
        uint state = cli((CTreeCtrl*)self, hItem, uint.MaxValue) & 0xFFFFDFFF | 0x1000;
        clh((CTreeCtrl*)self, hItem, 8, 0, 0, 0, state, uint.MaxValue, 0L);
        clh((CTreeCtrl*)self, hItem, 8, 0, 0, 0, 0u, 16u, 0L);
    }

    internal static unsafe void bmg(CLeftView* self, ulong nIDEvent) => cki((CWnd*)self);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool bmn(ATL.CStringT* str1, char* psz2) => cld(str1, psz2) == 0;

    internal static unsafe void bmv(CTreeView* self) => clp((CCtrlView*)self);

    /// <summary>
    /// Follows the same allocate, construct and unwind-free pattern as blg, with a 3312-byte block
    /// and the bnc constructor.
    /// </summary>
    internal static unsafe CObject* bmy()
    {
        CMailItemsBody* ptr = (CMailItemsBody*)@new(3312uL);
        bool flag = false;
        CMailItemsBody* result;
        try
        {
            if (ptr != null)
            {
                result = bnc(ptr);
                flag = true;
            }
            else
            {
                result = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor(&bkw, ptr);
            }
        }
        return (CObject*)result;
    }

    internal static unsafe CRuntimeClass* bmz() => cmt();

    internal static unsafe AFX_MSGMAP* bng(CMailItemsBody* self) => bnh();

    /// <summary>
    /// Lets cmo run the default colour handling for its side effects on pDC, then discards its
    /// brush and returns stock object 0 instead.
    /// </summary>
    internal static unsafe HBRUSH__* bni(CMailItemsBody* self, CDC* pDC, CWnd* pWnd, uint nCtlColor)
    {
        cmo((CWnd*)self, pDC, pWnd, nCtlColor);
        return (HBRUSH__*)GetStockObject(0);
    }

    /// <summary>
    /// Publishes this view in gMailItemsBody only after base creation succeeds. A -1 from cml is
    /// passed on and the global stays unchanged.
    /// </summary>
    internal static unsafe int bnk(CMailItemsBody* self, tagCREATESTRUCTW* lpCreateStruct)
    {
        if (cml((CFormView*)self, lpCreateStruct) == -1)
        {
            return -1;
        }
        gMailItemsBody = self;
        return 0;
    }

    internal static unsafe int bnw(CFormView* self, int xLeft, int yTop, tagVARIANT* pvarChild) => clv((CWnd*)self, xLeft, yTop, pvarChild);

    internal static unsafe int bnx(CFormView* self, int* pxLeft, int* pyTop, int* pcxWidth, int* pcyHeight, tagVARIANT varChild) => clw((CWnd*)self, varChild, pxLeft, pyTop, pcxWidth, pcyHeight);

    internal static unsafe int bny(CFormView* self, tagVARIANT varChild, char** pszName) => clx((CWnd*)self, varChild, pszName);

    internal static unsafe int bnz(CFormView* self, tagVARIANT varChild, IDispatch** ppdispChild) => cly((CWnd*)self, varChild, ppdispChild);

    /// <summary>
    /// Stores the child count from clz through the caller's pointer and always returns 0.
    /// </summary>
    internal static unsafe int boa(CFormView* self, int* pcountChildren)
    {
        *pcountChildren = clz((CWnd*)self);
        return 0;
    }

    /// <summary>
    /// Stores the span as total seconds in the first 8 bytes. The first multiply uses 24L, so the
    /// whole expression runs in 64-bit and large day counts don't overflow int. For example, 1 day,
    /// 2 h, 3 min and 4 s gives ((24+2)*60+3)*60+4 = 93784.
    /// </summary>
    internal static unsafe CTimeSpan* boe(CTimeSpan* self, int lDays, int nHours, int nMins, int nSecs)
    {
        *(long*)self = ((lDays * 24L + nHours) * 60 + nMins) * 60 + nSecs;
        return self;
    }

    /// <summary>
    /// Fills the time with the current time from _time64, given no output pointer.
    /// </summary>
    internal static unsafe CTime* bog(CTime* self)
    {
        *(long*)self = _time64(0L);
        return self;
    }

    internal static unsafe int boh(CListCtrl* self, int nItem, char* lpszItem) => boh(self, 1u, nItem, lpszItem, 0u, 0u, 0, 0L);

    /// <summary>
    /// Releases whatever the variant holds through VariantClear. boo below initializes a variant;
    /// pair it with this method.
    /// </summary>
    internal static unsafe void bon(COleVariant* self)
    {
        VariantClear((tagVARIANT*)self);
    }

    internal static unsafe COleVariant* boo(COleVariant* self)
    {
        AfxVariantInit((tagVARIANT*)self);
        return self;
    }

    /// <summary>
    /// The one HRESULT value compared here is raised as an MFC memory exception; every other hr
    /// becomes an OLE exception that carries it.
    /// </summary>
    internal static void boq(int hr)
    {
        if (hr == -2147024882)
        {
            AfxThrowMemoryException();
        }
        AfxThrowOleException(hr);
    }

    /// <summary>
    /// Uses the same allocate, construct and unwind-free pattern with a 2544-byte block and the bpa
    /// constructor.
    /// </summary>
    internal static unsafe CObject* bou()
    {
        CMainFrame* ptr = (CMainFrame*)@new(2544uL);
        bool flag = false;
        CMainFrame* result;
        try
        {
            if (ptr != null)
            {
                result = bpa(ptr);
                flag = true;
            }
            else
            {
                result = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor(&bkw, ptr);
            }
        }
        return (CObject*)result;
    }

    internal static unsafe CRuntimeClass* bov() => cno();

    internal static unsafe AFX_MSGMAP* boy(CMainFrame* self) => boz();

    /// <summary>
    /// Turns any nonzero result from cna into exactly 1.
    /// </summary>
    internal static unsafe int bpf(CMainFrame* self, tagCREATESTRUCTW* cs) => (cna((CFrameWnd*)self, cs) != 0) ? 1 : 0;

    internal static unsafe void bpq(CMainFrame* self) => bps(self);

    internal static unsafe CRuntimeClass* bpw() => cjo();

    internal static unsafe AFX_MSGMAP* bqc(COstAboutUs* self) => bqd();

    internal static unsafe void bqp() => _atexit_m(&bqq);

    /// <summary>
    /// Uses the same pattern with a 360-byte block and the bqw constructor.
    /// </summary>
    internal static unsafe CObject* bqt()
    {
        OstRepair* ptr = (OstRepair*)@new(360uL);
        bool flag = false;
        OstRepair* result;
        try
        {
            if (ptr != null)
            {
                result = bqw(ptr);
                flag = true;
            }
            else
            {
                result = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor(&bkw, ptr);
            }
        }
        return (CObject*)result;
    }

    internal static unsafe CRuntimeClass* bqu() => cmt();

    internal static unsafe void bqz(OstRepair* self, CDataExchange* pDX)
    {
    }

    internal static unsafe AFX_MSGMAP* bra(OstRepair* self) => brb();

    /// <summary>
    /// Calls base initialization first, then stores this view in gOstRepair. WriteAttachmentBody
    /// depends on that global, so it must not run before this method.
    /// </summary>
    internal static unsafe void brh(OstRepair* self)
    {
        cmn((CFormView*)self);
        gOstRepair = self;
    }

    internal static unsafe void bro(fe* self)
    {
    }

    /// <summary>
    /// A free function that reaches the instance method brq through the gOstRepair global instead
    /// of taking a view pointer.
    /// </summary>
    internal static unsafe void WriteAttachmentBody(pst_file* pf, pst_item_attach* attach, _iobuf* f)
    {
        brq(gOstRepair, pf, attach, f);
    }

    internal static unsafe void brt(OstRepair* self, ulong nIDEvent) => cki((CWnd*)self);

    internal static unsafe int bru(OstRepair* self, tagCREATESTRUCTW* lpCreateStruct)
    {
        if (cml((CFormView*)self, lpCreateStruct) == -1)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Returns the number of whole elements fwrite wrote, not bytes. A null buffer writes nothing
    /// and returns 0.
    /// </summary>
    internal static unsafe long bsw(OstRepair* self, void* ptr, long size, long nmemb, _iobuf* stream)
    {
        return (ptr != null) ? ((long)fwrite(ptr, (ulong)size, (ulong)nmemb, stream)) : 0L;
    }

    internal static unsafe sbyte* strchr(sbyte* _Str, int _Ch) => cyw(_Str, _Ch);

    internal static unsafe sbyte* strstr(sbyte* _Str, sbyte* _SubStr) => cyx(_Str, _SubStr);

    /// <summary>
    /// Always reports 1, whatever the arguments are.
    /// </summary>
    internal static unsafe int bue(CSyncObject* self, int arg, int* pArg) => 1;

    internal static unsafe CRuntimeClass* bus() => cjo();

    internal static unsafe AFX_MSGMAP* buy(COstSaving* self) => buz();

    /// <summary>
    /// Marks the notification as handled with result 0 and does nothing else.
    /// </summary>
    internal static unsafe void bva(COstSaving* self, tagNMHDR* pNMHDR, long* pResult)
    {
        *pResult = 0L;
    }

    internal static unsafe int DeleteFile(char* lpFileName) => DeleteFileW(lpFileName);

    internal static unsafe void bvr(COstToPstRepairApp* self) => coh((CWinApp*)self);

    internal static unsafe void bvw(CAboutDlg* self) => cjb((CDialog*)self);

    internal static unsafe void bvx(CAboutDlg* self, CDataExchange* pDX)
    {
    }

    /// <summary>
    /// Opens the current process by its id with access right 1 and ends it with exit code 0. If
    /// OpenProcess fails, the method simply returns.
    /// </summary>
    internal static unsafe void ProcessTermination()
    {
        void* process = OpenProcess(1u, 0, (uint)_getpid());
        if (process != null)
        {
            TerminateProcess(process, 0u);
        }
    }

    /// <summary>
    /// These three overrides return fixed values: 5000, null and 0.
    /// </summary>
    internal static unsafe uint bwa(CWinApp* self) => 5000u;

    internal static unsafe void* bwb(CWinApp* self) => null;

    internal static unsafe uint bwc(CWinApp* self) => 0u;

    internal static unsafe int MessageBox(HWND__* hWnd, char* lpText, char* lpCaption, uint uType) => MessageBoxW(hWnd, lpText, lpCaption, uType);

    internal static unsafe CRuntimeClass* bwk() => con();

    /// <summary>
    /// Turns any nonzero result from cok into exactly 1.
    /// </summary>
    internal static unsafe int bwq(COstToPstRepairDoc* self) => (cok((CDocument*)self) != 0) ? 1 : 0;

    internal static unsafe void bwr(COstToPstRepairDoc* self, CArchive* ar)
    {
    }

    internal static unsafe void bws(CDocument* self)
    {
    }

    internal static unsafe void bwt(CDocument* self)
    {
    }

    internal static unsafe void bwu(CDocument* self)
    {
    }

    internal static unsafe void bwv(CDocument* self)
    {
    }

    internal static unsafe void bww(CDocument* self)
    {
    }

    internal static unsafe void bxf(CDocument* self)
    {
    }

    internal static unsafe void bxr() => _atexit_m(&bxs);

    /// <summary>
    /// Uses the same allocate, construct and unwind-free pattern with a 2416-byte block and the byb
    /// constructor.
    /// </summary>
    internal static unsafe CObject* bxv()
    {
        COstToPstRepairView* ptr = (COstToPstRepairView*)@new(2416uL);
        bool flag = false;
        COstToPstRepairView* result;
        try
        {
            if (ptr != null)
            {
                result = byb(ptr);
                flag = true;
            }
            else
            {
                result = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor(&bkw, ptr);
            }
        }
        return (CObject*)result;
    }

    internal static unsafe CRuntimeClass* bxw() => cmt();

    internal static unsafe AFX_MSGMAP* bxz(COstToPstRepairView* self) => bya();

    internal static unsafe int byf(COstToPstRepairView* self, tagCREATESTRUCTW* cs) => coo((CView*)self, cs);

    internal static unsafe void byh(COstToPstRepairView* self)
    {
    }

    internal static unsafe void byi(COstToPstRepairView* self)
    {
    }

    /// <summary>
    /// Like bni, keeps cmo's side effects on pDC but returns stock object 0 as the brush.
    /// </summary>
    internal static unsafe HBRUSH__* byj(COstToPstRepairView* self, CDC* pDC, CWnd* pWnd, uint nCtlColor)
    {
        cmo((CWnd*)self, pDC, pWnd, nCtlColor);
        return (HBRUSH__*)GetStockObject(0);
    }

    internal static unsafe void byl(COstToPstRepairView* self, tagNMHDR* pNMHDR, long* pResult)
    {
        *pResult = 0L;
    }

    internal static unsafe void bym(COstToPstRepairView* self)
    {
    }

    /// <summary>
    /// Thread entry point. It takes the view from pParam and the selection from globals
    /// gCurrentSelected and gSelectedItem, so they must be set before the thread starts. It resets
    /// gDisplayMailBody to 0 only after byv returns, and always returns 1.
    /// </summary>
    internal static unsafe uint ThDisplayMailBody(void* pParam)
    {
        byv((COstToPstRepairView*)pParam, gCurrentSelected, gSelectedItem);
        gDisplayMailBody = 0L;
        return 1u;
    }

    /// <summary>
    /// Sets the time to 0.
    /// </summary>
    internal static unsafe CTime* bod(CTime* self)
    {
        *(long*)self = 0L;
        return self;
    }

    /// <summary>
    /// Calls bzi with 4u and puts dwData in the last argument; the other fields are zero.
    /// </summary>
    internal static unsafe int bzh(CListCtrl* self, int nItem, ulong dwData) => bzi(self, nItem, 0, 4u, 0L, 0, 0u, 0u, (long)dwData);

    internal static unsafe pst_file* bzk(pst_file* self)
    {
        bkn((CFile64*)self);
        return self;
    }

    internal static unsafe void bzl(pst_file* self) => bkp((CFile64*)self);

    internal static unsafe CRuntimeClass* bzr() => cjo();

    internal static unsafe AFX_MSGMAP* bzx(CRegister* self) => bzy();

    internal static unsafe void caa(CRegister* self) => coq((CDialog*)self);

    internal static unsafe CRuntimeClass* cac() => cjo();

    internal static unsafe void cah(CSplashDlg* self, CDataExchange* pDX)
    {
    }

    /// <summary>
    /// Runs base initialization through ciw, then cal, and returns 1.
    /// </summary>
    internal static unsafe int caj(CSplashDlg* self)
    {
        ciw((CDialog*)self);
        cal(self);
        return 1;
    }

    internal static unsafe CRuntimeClass* cam() => ckw();

    internal static unsafe AFX_MSGMAP* cax(CSplashScreenEx* self) => cay();

    internal static unsafe int caz(CSplashScreenEx* self, CDC* pDC) => 1;

    /// <summary>
    /// Wraps the raw wParam as a CDC via cov, paints through caw and reports 1.
    /// </summary>
    internal static unsafe long cbb(CSplashScreenEx* self, ulong wParam, long lParam)
    {
        CDC* pDC = cov(wParam);
        caw(self, pDC);
        return 1L;
    }

    internal static unsafe void ccl() => _atexit_m(&ccm);

    internal static unsafe CRuntimeClass* ccr() => coy();

    internal static unsafe AFX_MSGMAP* ccw(CTransparentStatic* self) => ccx();

    /// <summary>
    /// Calls cot with 1 on the control's DC and returns stock object 5 as the brush. cdp below does
    /// the same.
    /// </summary>
    internal static unsafe HBRUSH__* ccz(CTransparentStatic* self, CDC* pDC, uint nCtlColor)
    {
        cot(pDC, 1);
        return (HBRUSH__*)GetStockObject(5);
    }

    internal static unsafe int cda(CTransparentStatic* self, CDC* pDC) => (int)cki((CWnd*)self);

    internal static unsafe AFX_MSGMAP* cdf(CURLLinkButton* self) => cdg();

    /// <summary>
    /// Only hit-test value 1, with a loaded cursor in bac, gets the custom cursor and returns 1.
    /// All other cases fall back to cki.
    /// </summary>
    internal static unsafe int cdk(CURLLinkButton* self, CWnd* pWnd, uint nHitTest, uint message)
    {
        if (nHitTest == 1 && bac != null)
        {
            SetCursor(bac);
            return 1;
        }
        return (int)cki((CWnd*)self);
    }

    internal static unsafe void cdo(CURLLinkButton* self)
    {
        clm((CWnd*)self, 1u, 11u, 0u);
        cpd((CWnd*)self);
    }

    internal static unsafe HBRUSH__* cdp(CURLLinkButton* self, CDC* pDC, uint nCtlColor)
    {
        cot(pDC, 1);
        return (HBRUSH__*)GetStockObject(5);
    }

    /// <summary>
    /// These constructors set up COleDispatchDriver wrappers through cph. The overloads that take
    /// pDispatch pass it with a third argument of 1. The cfh to cfm methods destroy them through
    /// cnv, and cfn and cfo assign one wrapper to another through cpf and return the target.
    /// </summary>
    internal static unsafe IRDOSession* cdq(IRDOSession* self)
    {
        cph((COleDispatchDriver*)self);
        return self;
    }

    internal static unsafe IRDOFolder* cdr(IRDOFolder* self)
    {
        cph((COleDispatchDriver*)self);
        return self;
    }

    internal static unsafe IRDOFolder* cdr(IRDOFolder* self, IDispatch* pDispatch)
    {
        cph((COleDispatchDriver*)self, pDispatch, 1);
        return self;
    }

    internal static unsafe IRDOMail* cds(IRDOMail* self)
    {
        cph((COleDispatchDriver*)self);
        return self;
    }

    internal static unsafe IRDOItems* cdt(IRDOItems* self)
    {
        cph((COleDispatchDriver*)self);
        return self;
    }

    internal static unsafe IRDOItems* cdt(IRDOItems* self, IDispatch* pDispatch)
    {
        cph((COleDispatchDriver*)self, pDispatch, 1);
        return self;
    }

    internal static unsafe IRDOFolders* cdu(IRDOFolders* self)
    {
        cph((COleDispatchDriver*)self);
        return self;
    }

    internal static unsafe IRDOContactItem* cdv(IRDOContactItem* self, IDispatch* pDispatch)
    {
        cph((COleDispatchDriver*)self, pDispatch, 1);
        return self;
    }

    internal static unsafe CRuntimeClass* cdw() => ckw();

    internal static unsafe void cfh(IRDOSession* self) => cnv((COleDispatchDriver*)self);

    internal static unsafe void cfi(IRDOFolder* self) => cnv((COleDispatchDriver*)self);

    internal static unsafe void cfj(IRDOFolders* self) => cnv((COleDispatchDriver*)self);

    internal static unsafe void cfk(IRDOMail* self) => cnv((COleDispatchDriver*)self);

    internal static unsafe void cfl(IRDOItems* self) => cnv((COleDispatchDriver*)self);

    internal static unsafe void cfm(IRDOContactItem* self) => cnv((COleDispatchDriver*)self);

    internal static unsafe IRDOFolder* cfn(IRDOFolder* self, IRDOFolder* other)
    {
        cpf((COleDispatchDriver*)self, (COleDispatchDriver*)other);
        return self;
    }

    internal static unsafe IRDOItems* cfo(IRDOItems* self, IRDOItems* other)
    {
        cpf((COleDispatchDriver*)self, (COleDispatchDriver*)other);
        return self;
    }

    /// <summary>
    /// The returned BSTR is a new allocation from SysAllocString, and the caller must free it with
    /// SysFreeString.
    /// </summary>
    internal static unsafe char* W2BSTR(char* lp) => SysAllocString(lp);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool cgf()
    {
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }
        if (__native_vcclrit_reason != uint.MaxValue)
        {
            return true;
        }
        return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
    }

    /// <summary>
    /// Both error helpers below always throw and never return.
    /// </summary>
    internal static void cgg(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void cgh(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    internal static void cgh(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    internal static void cgi(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [SecuritySafeCritical]
    internal static unsafe int cgm(void* cookie)
    {
        // Does no work and always returns 0.
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool cgp()
    {
        // True when the first startup check passes and bgs is clear, or when the second passes,
        // bgv is clear and native startup hasn't begun.
        return (cgn() && !bgs) || (cgo() && !bgv && __native_startup_state == __enative_startup_state.__uninitialized);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool cgq()
    {
        return bgu;
    }

    /// <summary>
    /// These reset helpers set flags, counters and progress states back to idle or zero, one field
    /// each.
    /// </summary>
    internal static void cgs()
    {
        bgq = 0;
    }

    internal static void cgt()
    {
        bgo = 0;
    }

    internal static void cgu()
    {
        bgf = false;
    }

    internal static void cgv()
    {
        bgd = Progress.State.Idle;
    }

    internal static void cgw()
    {
        bgl = Progress.State.Idle;
    }

    internal static void cgx()
    {
        bgt = Progress.State.Idle;
    }

    internal static void cgy()
    {
        bgi = Progress.State.Idle;
    }

    [SecurityCritical]
    internal static unsafe void cha(LanguageSupport* self)
    {
        // Sets the failure message before the next step, so if cgr throws, chn reports this text
        // through chs.
        chr((gcroot*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        cgr();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void che(LanguageSupport* self)
    {
        // Updates the failure message first, then registers chj as the unload handler.
        chr((gcroot*)self, "The C++ module failed to load during registration for the unload events.\n");
        cgi(chj);
    }

    [SecurityCritical]
    internal static void chg()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs the exit callbacks and clears bgs and bgv. CRT teardown through _cexit, and the reset
    /// to uninitialized, happen only when bgz is set.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int chh(void* cookie)
    {
        _exit_callback();
        bgs = false;
        if (bgz)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            bgz = false;
        }
        bgv = false;
        return 0;
    }

    [PrePrepareMethod]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void chj(object source, EventArgs arguments)
    {
        // Acts only when bgq is nonzero. The exchange lets only the first caller that turns bgo
        // from 0 to 1 go on, so repeated unload events run shutdown once.
        if (bgq != 0 && Interlocked.Exchange(ref bgo, 1) == 0)
        {
            // chi runs only for the caller whose decrement takes bgw to zero, and always after
            // chg.
            bool flag = Interlocked.Decrement(ref bgw) == 0;
            chg();
            if (flag)
            {
                chi();
            }
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void chk(LanguageSupport* self, Exception innerException)
    {
        // The failure-path version of chj's shutdown. Any exception it raises is wrapped together
        // with the original load failure and thrown as a nested-failure exception.
        try
        {
            bool flag = Interlocked.Decrement(ref bgw) == 0;
            chg();
            if (flag)
            {
                chi();
            }
        }
        catch (Exception nestedException)
        {
            cgg(innerException, nestedException);
        }
        catch
        {
            cgg(innerException, null);
        }
    }

    [SecurityCritical]
    internal static unsafe LanguageSupport* chl(LanguageSupport* self)
    {
        cho((gcroot*)self);
        return self;
    }

    [SecurityCritical]
    internal static unsafe void chm(LanguageSupport* self)
    {
        chq((gcroot*)self);
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void chn(LanguageSupport* self)
    {
        // flag records whether bgw was incremented, so chk decrements only a count that this call
        // raised.
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // Default failure message; later steps overwrite it to name themselves.
            chr((gcroot*)self, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The empty try with the increment in the finally, inside a constrained region, keeps
            // the increment from being cut off partway, so flag and bgw stay consistent.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref bgw);
                flag = true;
            }
            chf(self);
        }
        catch (Exception innerException)
        {
            if (flag)
            {
                chk(self, innerException);
            }
            // Rethrows as a module-load exception using whatever message the failing step last
            // stored.
            cgh(chs((gcroot*)self), innerException);
        }
        catch
        {
            if (flag)
            {
                chk(self, null);
            }
            cgh(chs((gcroot*)self), null);
        }
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe gcroot* cho(gcroot* self)
    {
        *(long*)self = ((IntPtr)GCHandle.Alloc(null)).ToInt64();
        return self;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void chq(gcroot* self)
    {
        // Frees the handle and zeroes the slot, so a second chq call would read a zero handle.
        GCHandle.FromIntPtr(new IntPtr(*(long*)self)).Free();
        *(long*)self = 0L;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe gcroot* chr(gcroot* self, string t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)self));
        handle.Target = t;
        return self;
    }

    [SecuritySafeCritical]
    internal static unsafe string chs(gcroot* self)
    {
        // Reads the handle's target back as a string, such as the message chr last stored.
        return (string)GCHandle.FromIntPtr(new IntPtr(*(long*)self)).Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ValueType chu()
    {
        // Returns the handle stored in bhk boxed as a GCHandle, or null when none is stored.
        if (bhk != null)
        {
            return GCHandle.FromIntPtr(new IntPtr(bhk));
        }
        return null;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void chv(object value)
    {
        bhk = null;
        chw(value);
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool chz()
    {
        return chx() != null;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void cia()
    {
        // Reference-counted setup: the first call creates the lock object and zeroes bhj, and
        // every call then increments bhj. Each cia call needs a matching cib.
        if (!chz())
        {
            chv(new object());
            bhj = 0;
        }
        bhj++;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void cib()
    {
        // When the count drops to zero, the lock object is released through chy.
        bhj--;
        if (bhj == 0)
        {
            chy();
        }
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void cic()
    {
        // cic and cid must be paired on the same thread, since they wrap Monitor.Enter and
        // Monitor.Exit on the shared lock object.
        Monitor.Enter(chx());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void cid()
    {
        Monitor.Exit(chx());
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool cie()
    {
        // Locks only if the lock object exists, and reports whether it did, so the caller knows
        // whether to call cif.
        bool result = false;
        if (chz())
        {
            cic();
            result = true;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool cif()
    {
        bool result = false;
        if (chz())
        {
            cid();
            result = true;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool cig()
    {
        // Takes a reference and reports whether the lock object now exists.
        cia();
        return chz();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void cih()
    {
        cib();
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        int result = 0;
        // Allocates 256 bytes, which gives 32 slots of 8-byte function pointers as recorded in
        // bhg. The pointer is stored encoded, and begin equals end, so the exit list starts empty.
        // Returns 0 if the lock was unavailable.
        if (cig())
        {
            bhh = (delegate*<void>*)EncodePointer(Marshal.AllocHGlobal(256).ToPointer());
            bhi = bhh;
            bhg = 32uL;
            result = 1;
        }
        return result;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        // Builds the same 32-slot encoded table for app-domain exit callbacks, but always returns
        // 1, even when cig fails and nothing is allocated.
        if (cig())
        {
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(Marshal.AllocHGlobal(256).ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32uL;
        }
        return 1;
    }

    [DebuggerStepThrough]
    internal static ModuleHandle cii()
    {
        // Identifies this module through the ThisModule type's Module property.
        return typeof(ThisModule).Module.ModuleHandle;
    }
}
