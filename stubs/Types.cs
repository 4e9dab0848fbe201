// Stand-in for the Win32, MFC, ATL and C++ runtime types that src/Module1.cs uses: plain native structs
// laid out with only the members the program reads. Windows and MFC are not on this machine.
using Microsoft.VisualC.MFC;

internal struct HWND__ { }
internal struct HICON__ { }
internal struct HBRUSH__ { }
internal struct _TREEITEM { }

internal unsafe struct tagMSG
{
    internal HWND__* hwnd;
    internal uint message;
    internal nuint wParam;
    internal nint lParam;
}

/// <summary>gcroot&lt;PointPairList&gt;: the GC handle's 32-bit slot.</summary>
internal struct gcroot_PointPairList { internal int handle; }

/// <summary>gcroot&lt;LineItem&gt;: the GC handle's 32-bit slot.</summary>
internal struct gcroot_LineItem { internal int handle; }

/// <summary>CArray&lt;CRow_DB_WiFiSensor*&gt;.</summary>
internal unsafe struct CArray_CRow_DB_WiFiSensorPtr { internal void* m_pData; internal int m_nSize; }

/// <summary>CArray&lt;char*&gt;.</summary>
internal unsafe struct CArray_charPtr { internal void* m_pData; internal int m_nSize; }

/// <summary>CArray&lt;int&gt;.</summary>
internal unsafe struct CArray_int { internal void* m_pData; internal int m_nSize; }

/// <summary>CWinFormsControl&lt;ZedGraphControl&gt;: a CWnd with the site of its managed control.</summary>
internal unsafe struct CWinFormsControl_ZedGraphControl
{
    internal void** vfptr;
    internal HWND__* m_hWnd;
    internal CWinFormsControlSite* m_pWFControl;
}

namespace std
{
    /// <summary>std::string.</summary>
    internal unsafe struct basic_string { internal sbyte* _Bx; internal uint _Mysize; }
}

namespace ATL
{
    /// <summary>CStringT&lt;char&gt;.</summary>
    internal unsafe struct CStringT { internal char* m_pszData; }

    /// <summary>CSimpleStringT&lt;char&gt;.</summary>
    internal unsafe struct CSimpleStringT { internal char* m_pszData; }
}

namespace Microsoft.VisualC.MFC
{
    internal unsafe struct CWnd { internal void** vfptr; internal HWND__* m_hWnd; }
    internal unsafe struct CDialogEx { internal void** vfptr; internal HWND__* m_hWnd; }
    internal unsafe struct CTreeCtrl { internal void** vfptr; internal HWND__* m_hWnd; }
    internal unsafe struct CDataExchange { internal int m_bSaveAndValidate; internal CWnd* m_pDlgWnd; }
    internal struct CPoint { internal int x, y; }
    internal struct CRect { internal int left, top, right, bottom; }
    internal struct CDC { }
    internal struct CCmdUI { }

    /// <summary>A message map: entries up to the one whose nMessage is 0.</summary>
    internal unsafe struct AFX_MSGMAP { internal AFX_MSGMAP_ENTRY* lpEntries; }

    /// <summary>One entry: the message and its handler, (a, uint wParam, int lParam) -> int.</summary>
    internal unsafe struct AFX_MSGMAP_ENTRY { internal uint nMessage; internal void* pfn; }

    internal struct CWinFormsControlSite { internal int m_gcControl; }
}
