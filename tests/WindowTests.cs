/*
 * Creates windows of the program's classes with their message maps, sends them messages, and
 * checks colours, cursors, painting, centring, dialog results, notifications, timers and
 * accessibility answers. Make allocates each window and creates it through cpk. Send passes the
 * window's address as its handle, so a window's address serves as its HWND throughout. Window
 * state that tests read back is kept in cpx, keyed by that address, and device contexts are
 * fetched by number through cov.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class WindowTests
{
    // A window of the given class, created through the stand-in with the class's message map.
    internal static T* Make<T>(AFX_MSGMAP* map, CWnd* parent = null, string text = null, int x = 0, int y = 0, int cx = 0, int cy = 0) where T : unmanaged
    {
        // cpk must return 1, or the test fails right here.
        T* w = (T*)Module1.@new(16);
        fixed (char* name = text)
        {
            // The parent's address is passed as its HWND.
            tagCREATESTRUCTW cs = new tagCREATESTRUCTW { hwndParent = (HWND__*)parent, lpszName = name, x = x, y = y, cx = cx, cy = cy };
            Assert.Equal(1, Module1.cpk((CWnd*)w, &cs, map));
        }
        return w;
    }

    static long Send(void* w, uint message, ulong wParam, long lParam) => Module1.SendMessageW((HWND__*)w, message, wParam, lParam);

    [Fact]
    public void BodyPaneWhoseBaseCreationFailsIsNotMade()
    {
        CMainFrame* frame = Make<CMainFrame>(Module1.boy(null));
        Module1.DestroyWindow((HWND__*)frame);
        CMailItemsBody* body = (CMailItemsBody*)Module1.bmy();
        tagCREATESTRUCTW cs = new tagCREATESTRUCTW { hwndParent = (HWND__*)frame };
        Module1.gMailItemsBody = null;
        // The frame is destroyed first, so creating the body under it fails. cpk returns 0,
        // gMailItemsBody stays null, and cpx keeps no entry for the body.
        Assert.Equal(0, Module1.cpk((CWnd*)body, &cs, Module1.bng(body)));
        Assert.True(Module1.gMailItemsBody == null);
        Assert.False(Module1.cpx.ContainsKey((nint)body));
    }

    [Fact]
    public void ColoursWhiteForPanesTransparentForLabelAndLink()
    {
        // WM_CTLCOLOREDIT (0x133) to the panes; the reflected WM_CTLCOLOR (0xBC19) to the controls.
        Assert.Equal((long)Module1.GetStockObject(0), Send(Make<CMailItemsBody>(Module1.bng(null)), 0x133, 7, 0));
        Assert.Equal((long)Module1.GetStockObject(0), Send(Make<COstToPstRepairView>(Module1.bxz(null)), 0x133, 7, 0));
        Assert.Equal((long)Module1.GetStockObject(5), Send(Make<CTransparentStatic>(Module1.ccw(null)), 0xBC19, 8, 6));
        // The control also sets transparent background mode (1) on DC 8; the link button does the
        // same on DC 9.
        Assert.Equal(1, Module1.cov(8)->m_nBkMode);
        Assert.Equal((long)Module1.GetStockObject(5), Send(Make<CURLLinkButton>(Module1.cdf(null)), 0xBC19, 9, 6));
        Assert.Equal(1, Module1.cov(9)->m_nBkMode);
    }

    [Fact]
    public void LinkButtonSetsTheHandOverItsClientAreaAndIsOwnerDrawn()
    {
        CURLLinkButton* link = Make<CURLLinkButton>(Module1.cdf(null));
        Module1.SetCursor(null);
        // WM_SETCURSOR (0x20), hit-test HTCAPTION (2) then HTCLIENT (1).
        Assert.Equal(0, Send(link, 0x20, 0, 2));
        // Over the caption the link returns 0 and leaves the cursor unset. Over the client area it
        // sets the cursor held in bac and returns 1.
        Assert.True(Module1.SetCursor(null) == null);
        Assert.Equal(1, Send(link, 0x20, 0, 1));
        Assert.True(Module1.SetCursor(null) == Module1.bac && Module1.bac != null);
        Module1.cdo(link);
        // BS_OWNERDRAW (11) in the button style's low bits.
        Assert.Equal(11u, Module1.cpx[(nint)link].style & 15);
    }

    [Fact]
    public void SplashPaintsItsTextOnlyOnPrintClientAndIsCentered()
    {
        CSplashScreenEx* splash = Make<CSplashScreenEx>(Module1.cax(null), text: "Splash");
        // WM_ERASEBKGND (0x14), then WM_PRINTCLIENT (0x318) with a DC.
        Assert.Equal(1, Send(splash, 0x14, 10, 0));
        // Erasing returns 1 but draws no text. Only WM_PRINTCLIENT draws "Splash" into DC 10 with
        // a transparent background.
        Assert.True(Module1.cov(10)->m_lpszText == null);
        Assert.Equal(1, Send(splash, 0x318, 10, 0));
        Assert.Equal("Splash", new string(Module1.cov(10)->m_lpszText));
        Assert.Equal(1, Module1.cov(10)->m_nBkMode);
        CSplashDlg* dialog = Make<CSplashDlg>(null, cx: 200, cy: 100);
        Assert.Equal(1, Module1.caj(dialog));
        // A 200 by 100 dialog with no parent ends at (412, 334): (1024-200)/2 = 412 and
        // (768-100)/2 = 334, which centres it in a 1024 by 768 area.
        Assert.Equal((412, 334), (Module1.cpx[(nint)dialog].x, Module1.cpx[(nint)dialog].y));
    }

    [Fact]
    public void DialogsEndWithOkAndNotificationsAndTimersAreHandled()
    {
        // WM_COMMAND (0x111) from IDOK (1), BN_CLICKED (0).
        CRegister* register = Make<CRegister>(Module1.bzx(null));
        CBrowseOstFile* browse = Make<CBrowseOstFile>(Module1.bju(null));
        Send(register, 0x111, 1, 0);
        Send(browse, 0x111, 1, 0);
        // Both dialogs record IDOK (1) as their result.
        Assert.Equal(1, Module1.cpx[(nint)register].result);
        Assert.Equal(1, Module1.cpx[(nint)browse].result);
        // WM_NOTIFY (0x4E) NM_CLICK (-2), and WM_TIMER (0x113).
        tagNMHDR click = new tagNMHDR { code = unchecked((uint)-2) };
        // The click notifications and timer ticks are handled and answered with 0.
        Assert.Equal(0, Send(Make<COstSaving>(Module1.buy(null)), 0x4E, 0, (long)&click));
        Assert.Equal(0, Send(Make<COstToPstRepairView>(Module1.bxz(null)), 0x4E, 0, (long)&click));
        Assert.Equal(0, Send(Make<CLeftView>(Module1.blk(null)), 0x113, 1, 0));
        Assert.Equal(0, Send(Make<OstRepair>(Module1.bra(null)), 0x113, 1, 0));
    }

    [Fact]
    public void FormViewAnswersAccessibilityFromItsChildWindows()
    {
        CFormView* view = Make<CFormView>(null, x: 0, y: 0, cx: 100, cy: 100);
        Make<CWnd>(null, (CWnd*)view, "first", 10, 10, 20, 20);
        Make<CWnd>(null, (CWnd*)view, "second", 50, 10, 20, 20);
        int count;
        Assert.Equal(0, Module1.boa(view, &count));
        // The view counts its two child windows.
        Assert.Equal(2, count);
        tagVARIANT v;
        Module1.bnw(view, 55, 15, &v);
        // (55, 15) falls in the second child (50..70, 10..30), so the answer is VT_I4 (3) with
        // child id 2. (90, 90) is inside the view but in no child, so the id is 0, the view
        // itself.
        Assert.Equal((3, 2), (v.vt, v.lVal));
        Module1.bnw(view, 90, 90, &v);
        Assert.Equal((3, 0), (v.vt, v.lVal));
        // (200, 15) is outside the view, so the call returns 1 and leaves the variant VT_EMPTY
        // (0).
        Assert.Equal(1, Module1.bnw(view, 200, 15, &v));
        Assert.Equal(0, v.vt);
        int x, y, cx, cy;
        v = new tagVARIANT { vt = 3, lVal = 2 };
        Module1.bnx(view, &x, &y, &cx, &cy, v);
        // Child 2's location comes back as the rectangle it was created with.
        Assert.Equal((50, 10, 20, 20), (x, y, cx, cy));
        char* name;
        Module1.bny(view, v, &name);
        Assert.Equal("second", new string(name));
        IDispatch* child = (IDispatch*)1;
        // The child pointer is preset to 1 to prove it gets written: the call returns 1 and sets
        // it to null, since a child window is given no object of its own.
        Assert.Equal(1, Module1.bnz(view, v, &child));
        Assert.True(child == null);
    }
}
