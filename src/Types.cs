// The program's own types that src/Module1.cs uses.
using System;
using Microsoft.VisualC.MFC;

[AttributeUsage(AttributeTargets.All)]
internal sealed class NativeTypeNameAttribute : Attribute
{
    internal NativeTypeNameAttribute(string name)
    {
    }
}

/// <summary>The main dialog: the sensor tree beside the temperature and humidity charts.</summary>
internal unsafe struct CAppForPo4851Dlg
{
    internal void** vfptr;
    internal HWND__* m_hWnd;
    internal CWinFormsControl_ZedGraphControl m_wndUpTemperatureCtl;
    internal CWinFormsControl_ZedGraphControl m_wndDownHumidityCtl;
    internal CTreeCtrl m_wndTree;
    internal CWnd m_wndSplitter;
    internal HICON__* m_hIcon;
    internal CWinFormsControlSite* m_pUpTemperatureCtrl;
    internal CWinFormsControlSite* m_pDownHumidityCtrl;
    internal int m_lLeftEdge;
    internal int m_bFlagsRefresh;
    internal int m_bDown;
    internal int m_nDis;
    internal int m_nCountUpTemperatureCtl;
    internal int m_nCountDownHumidityCtl;
    internal PointPairListArray m_anArrayUpTemperatureCtlType;
    internal PointPairListArray m_anArrayDownHumidityCtlType;
    internal int m_bFlagsWiFiSensor;
    internal gcroot_NetworkStream m_link;
}

internal unsafe struct CAboutDlg
{
    internal void** vfptr;
    internal HWND__* m_hWnd;
}

internal struct CRow_DB_WiFiSensor
{
}

/// <summary>One chart's point lists: a gcroot&lt;PointPairList&gt; per sensor.</summary>
internal unsafe struct PointPairListArray
{
    internal void* m_pData;
    internal int m_nCount;
}

/// <summary>gcroot&lt;NetworkStream&gt;: the sensor link.</summary>
internal struct gcroot_NetworkStream
{
    internal int handle;
}
