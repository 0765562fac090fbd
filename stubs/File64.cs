// Stand-in for the mail-store reader's file types: the PST file (a CFile64 first) and an attachment.
internal unsafe struct CFile64
{
    internal _iobuf* m_pFile;
}

internal struct pst_file
{
    internal CFile64 file;
}

internal unsafe struct pst_item_attach
{
    internal long size;
    internal byte* data;
}

internal partial class Module1
{
    // No file open.
    internal static unsafe void bkn(CFile64* self) => self->m_pFile = null;

    internal static unsafe void bkp(CFile64* self)
    {
        if (self->m_pFile != null)
        {
            fclose(self->m_pFile);
            self->m_pFile = null;
        }
    }
}
