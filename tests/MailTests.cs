/*
 * Checks the mail views: toggling a tree item's check, inserting list rows and setting their data,
 * the thread that shows the selected mail's body, and writing attachment bytes to a C stream.
 * fopen is imported straight from libc so the test and WriteAttachmentBody work on the same FILE
 * stream, which is closed before the file is read back.
 */
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class MailTests
{
    [DllImport("libc")]
    static extern _iobuf* fopen(string path, string mode);

    [Fact]
    public void TreeItemChecksUnchecksAndKeepsOtherBits()
    {
        // 0x40 stands for an unrelated bit that must survive every toggle.
        _TREEITEM item = new _TREEITEM { state = 0x40 };
        Module1.bls(null, &item);
        // Checked (state image 2: 0x2000) and bold (16).
        Assert.Equal(0x2050u, item.state);
        Module1.blt(null, &item);
        // Unchecking sets state image 1 (0x1000) and clears bold (16), leaving 0x40. Checking
        // again restores 0x2050.
        Assert.Equal(0x1040u, item.state);
        Module1.bls(null, &item);
        Assert.Equal(0x2050u, item.state);
    }

    [Fact]
    public void ListRowsAreInsertedAtTheirIndexAndTakeData()
    {
        CListCtrl* list = (CListCtrl*)Module1.@new(1);
        fixed (char* a = "a", b = "b", c = "c")
        {
            Module1.boh(list, 0, a);
            // Index 5 is past the end, so c lands at 1 after a. Inserting b at 1 then pushes c to
            // 2, and each asserted call returns the index the row got.
            Assert.Equal(1, Module1.boh(list, 5, c));
            Assert.Equal(1, Module1.boh(list, 1, b));
        }
        // Row 2 exists and takes data 99. Row 3 does not exist, so bzh returns 0 and changes
        // nothing.
        Assert.Equal(1, Module1.bzh(list, 2, 99));
        Assert.Equal(0, Module1.bzh(list, 3, 99));
        Assert.Equal(new[] { ("a", 0L), ("b", 0L), ("c", 99L) }, Module1.cpy[(nint)list]);
    }

    [Fact]
    public void DisplayThreadShowsTheSelectedMailsBodyOrClearsIt()
    {
        COstToPstRepairView* view = (COstToPstRepairView*)Module1.bxv();
        CMailItemsBody* body = (CMailItemsBody*)Module1.bmy();
        tagCREATESTRUCTW cs = default;
        Module1.coo((CView*)body, &cs);
        // The body pane is created with its own message map, so the thread has a window to write
        // into. The selected item is read as a UTF-16 string.
        Module1.cpk((CWnd*)body, &cs, Module1.bng(body));
        Module1.gCurrentSelected = 0;
        Module1.gSelectedItem = (ulong)Marshal.StringToHGlobalUni("Body text");
        Module1.gDisplayMailBody = 1;
        // With a selection (0) and the display flag set, the thread returns 1, puts the text into
        // the pane and clears the flag.
        Assert.Equal(1u, Module1.ThDisplayMailBody(view));
        Assert.Equal("Body text", Module1.cpx[(nint)body].text);
        Assert.Equal(0, Module1.gDisplayMailBody);
        // -1 means no selection, and the pane's text is emptied.
        Module1.gCurrentSelected = -1;
        Module1.ThDisplayMailBody(view);
        Assert.Equal("", Module1.cpx[(nint)body].text);
    }

    [Fact]
    public void AttachmentBytesAreAllWrittenAndAnEmptyOneWritesNothing()
    {
        Module1.brh((OstRepair*)Module1.bqt());
        string path = Path.GetTempFileName();
        byte[] bytes = { 1, 0, 2, 255, 3 };
        fixed (byte* data = bytes)
        {
            pst_item_attach attach = new pst_item_attach { size = bytes.Length, data = data }, none = default;
            _iobuf* f = fopen(path, "wb");
            // An attachment of size 0 with no data writes nothing, so the file holds only the five
            // bytes, including 0 and 255.
            Module1.WriteAttachmentBody(null, &none, f);
            Module1.WriteAttachmentBody(null, &attach, f);
            Module1.fclose(f);
        }
        Assert.Equal(bytes, File.ReadAllBytes(path));
        File.Delete(path);
    }
}
