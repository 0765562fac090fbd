// The program's own windows, dialogs and controls: message maps, constructors and handlers that
// src/Module1.cs calls, the mail body display and attachment writer, and Main.
internal partial class Module1
{
    internal static unsafe CMailItemsBody* gMailItemsBody;

    internal static unsafe OstRepair* gOstRepair;

    // The selected row of the mail list, and its data: the address of the mail's body text.
    internal static int gCurrentSelected;

    internal static ulong gSelectedItem;

    // Not 0 while a body display thread runs.
    internal static long gDisplayMailBody;

    // Message maps. 1 WM_CREATE, 0x10 WM_CLOSE, 0x14 WM_ERASEBKGND, 0x19 WM_CTLCOLOR, 0x20
    // WM_SETCURSOR, 0x4E WM_NOTIFY (NM_CLICK is -2), 0x111 WM_COMMAND (BN_CLICKED 0 from IDOK 1),
    // 0x113 WM_TIMER, 0x318 WM_PRINTCLIENT, 0xBC00 + 0x19 WM_CTLCOLOR reflected to the control.
    internal static unsafe AFX_MSGMAP* bhw() => cpt(nameof(bhw));

    internal static unsafe AFX_MSGMAP* bqd() => cpt(nameof(bqd));

    internal static unsafe AFX_MSGMAP* bjv() => cpt(nameof(bjv), cpu(0x111, 0, 1, (void*)(delegate*<CBrowseOstFile*, void>)&bjz));

    internal static unsafe AFX_MSGMAP* bzy() => cpt(nameof(bzy), cpu(0x111, 0, 1, (void*)(delegate*<CRegister*, void>)&caa));

    internal static unsafe AFX_MSGMAP* buz() => cpt(nameof(buz), cpu(0x4E, unchecked((uint)-2), 0, (void*)(delegate*<COstSaving*, tagNMHDR*, long*, void>)&bva));

    internal static unsafe AFX_MSGMAP* bll() => cpt(nameof(bll), cpu(0x113, 0, 0, (void*)(delegate*<CLeftView*, ulong, void>)&bmg));

    internal static unsafe AFX_MSGMAP* bnh() => cpt(nameof(bnh), cpu(1, 0, 0, (void*)(delegate*<CMailItemsBody*, tagCREATESTRUCTW*, int>)&bnk), cpu(0x19, 0, 0, (void*)(delegate*<CMailItemsBody*, CDC*, CWnd*, uint, HBRUSH__*>)&bni));

    internal static unsafe AFX_MSGMAP* boz() => cpt(nameof(boz), cpu(0x10, 0, 0, (void*)(delegate*<CMainFrame*, void>)&bpq));

    internal static unsafe AFX_MSGMAP* brb() => cpt(nameof(brb), cpu(1, 0, 0, (void*)(delegate*<OstRepair*, tagCREATESTRUCTW*, int>)&bru), cpu(0x113, 0, 0, (void*)(delegate*<OstRepair*, ulong, void>)&brt));

    internal static unsafe AFX_MSGMAP* bya() => cpt(nameof(bya), cpu(0x19, 0, 0, (void*)(delegate*<COstToPstRepairView*, CDC*, CWnd*, uint, HBRUSH__*>)&byj), cpu(0x4E, unchecked((uint)-2), 0, (void*)(delegate*<COstToPstRepairView*, tagNMHDR*, long*, void>)&byl));

    internal static unsafe AFX_MSGMAP* cay() => cpt(nameof(cay), cpu(0x14, 0, 0, (void*)(delegate*<CSplashScreenEx*, CDC*, int>)&caz), cpu(0x318, 0, 0, (void*)(delegate*<CSplashScreenEx*, ulong, long, long>)&cbb));

    internal static unsafe AFX_MSGMAP* ccx() => cpt(nameof(ccx), cpu(0xBC19, 0, 0, (void*)(delegate*<CTransparentStatic*, CDC*, uint, HBRUSH__*>)&ccz), cpu(0x14, 0, 0, (void*)(delegate*<CTransparentStatic*, CDC*, int>)&cda));

    internal static unsafe AFX_MSGMAP* cdg() => cpt(nameof(cdg), cpu(0x20, 0, 0, (void*)(delegate*<CURLLinkButton*, CWnd*, uint, uint, int>)&cdk), cpu(0xBC19, 0, 0, (void*)(delegate*<CURLLinkButton*, CDC*, uint, HBRUSH__*>)&cdp));

    internal static unsafe CLeftView* blm(CLeftView* self)
    {
        cpl((CWnd*)self);
        return self;
    }

    internal static unsafe CMailItemsBody* bnc(CMailItemsBody* self)
    {
        cpl((CWnd*)self);
        return self;
    }

    internal static unsafe OstRepair* bqw(OstRepair* self)
    {
        cpl((CWnd*)self);
        return self;
    }

    internal static unsafe COstToPstRepairView* byb(COstToPstRepairView* self)
    {
        cpl((CWnd*)self);
        return self;
    }

    internal static unsafe CMainFrame* bpa(CMainFrame* self)
    {
        cpl((CWnd*)self);
        return self;
    }

    internal static unsafe void bkd(CBrowseOstFile* self) => coq((CDialog*)self);

    internal static unsafe void bps(CMainFrame* self) => cpm((CFrameWnd*)self);

    internal static unsafe void cal(CSplashDlg* self) => cpn((CWnd*)self, null);

    // Paints the splash: its window text, drawn without a background (1 = TRANSPARENT).
    internal static unsafe void caw(CSplashScreenEx* self, CDC* pDC)
    {
        cot(pDC, 1);
        ATL.CStringT text;
        cpq((CWnd*)self, &text);
        cpr(pDC, 0, 0, &text);
        cps(&text);
    }

    // The body pane shows the text at data; row -1 (none) clears it.
    internal static unsafe void byv(COstToPstRepairView* self, int nItem, ulong data) => SetWindowTextW((HWND__*)gMailItemsBody, (nItem != -1) ? (char*)data : null);

    internal static unsafe long brq(OstRepair* self, pst_file* pf, pst_item_attach* attach, _iobuf* f) => bsw(self, attach->data, 1, attach->size, f);

    // In place of WinMain and InitInstance: the app, its document, the main frame and its four
    // panes, shown; then the message loop.
    internal static unsafe int Main()
    {
        COstToPstRepairApp* app = (COstToPstRepairApp*)@new((ulong)sizeof(CWinApp));
        cpp((CWinApp*)app);
        COstToPstRepairDoc* doc = (COstToPstRepairDoc*)@new((ulong)sizeof(CDocument));
        bwq(doc);
        CMainFrame* frame = (CMainFrame*)bou();
        tagCREATESTRUCTW cs = default;
        bpf(frame, &cs);
        cpk((CWnd*)frame, &cs, boy(frame));
        ((CWinApp*)app)->m_pMainWnd = (CWnd*)frame;
        CLeftView* tree = (CLeftView*)blg();
        COstToPstRepairView* view = (COstToPstRepairView*)bxv();
        CMailItemsBody* body = (CMailItemsBody*)bmy();
        OstRepair* repair = (OstRepair*)bqt();
        tagCREATESTRUCTW treeCs = new tagCREATESTRUCTW { hwndParent = (HWND__*)frame }, viewCs = treeCs, bodyCs = treeCs, repairCs = treeCs;
        blp(tree, &treeCs);
        byf(view, &viewCs);
        coo((CView*)body, &bodyCs);
        coo((CView*)repair, &repairCs);
        cpk((CWnd*)tree, &treeCs, blk(tree));
        cpk((CWnd*)view, &viewCs, bxz(view));
        cpk((CWnd*)body, &bodyCs, bng(body));
        cpk((CWnd*)repair, &repairCs, bra(repair));
        brh(repair);
        // 5 is SW_SHOW.
        ShowWindow((HWND__*)frame, 5);
        cpo((CWinApp*)app);
        bvr(app);
        return 0;
    }
}
