/*
 * Declares the program's window, dialog and mail-store types as field-less structs. Five of them
 * only reserve a fixed byte size, and the rest are empty. Each mail-store wrapper holds a single
 * dispatch driver.
 */
using System.Runtime.InteropServices;

// The program's own window, dialog and control classes; their state is the MFC stand-in's.
[StructLayout(LayoutKind.Sequential, Size = 392)]
internal struct CLeftView { }
[StructLayout(LayoutKind.Sequential, Size = 3312)]
internal struct CMailItemsBody { }
[StructLayout(LayoutKind.Sequential, Size = 2544)]
internal struct CMainFrame { }
[StructLayout(LayoutKind.Sequential, Size = 360)]
internal struct OstRepair { }
[StructLayout(LayoutKind.Sequential, Size = 2416)]
internal struct COstToPstRepairView { }
/// <summary>
/// The code reaches these through pointers cast to MFC base types, such as CWnd or CDialog. Main
/// sizes the app and document by CWinApp and CDocument.
/// </summary>
internal struct CActivate { }
internal struct CAboutDlg { }
internal struct CBrowseOstFile { }
internal struct CExplorer_html_data { }
internal struct COstAboutUs { }
internal struct COstSaving { }
internal struct COstToPstRepairApp { }
internal struct COstToPstRepairDoc { }
internal struct CRegister { }
internal struct CSplashDlg { }
internal struct CSplashScreenEx { }
internal struct CTransparentStatic { }
internal struct CURLLinkButton { }

// The mail store's COM objects, each behind a dispatch driver.
internal struct IRDOSession { COleDispatchDriver d; }
/// <summary>
/// When m_bAutoRelease is nonzero, cnv releases the driver's dispatch pointer. cpf copies one
/// driver into another with an AddRef.
/// </summary>
internal struct IRDOFolder { COleDispatchDriver d; }
internal struct IRDOFolders { COleDispatchDriver d; }
internal struct IRDOMail { COleDispatchDriver d; }
internal struct IRDOItems { COleDispatchDriver d; }
internal struct IRDOContactItem { COleDispatchDriver d; }
