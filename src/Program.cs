// The start and the dialogs' own members that src/Module1.cs calls: the dialogs' constructors and
// templates, the main dialog's message map, OnInitDialog, its handlers and the sensor link's threads.
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using Microsoft.VisualC.MFC;
using ZedGraph;

internal partial class Module1
{
    /// <summary>
    /// Built on the first Construct of its dialog type and shared by every instance.
    /// </summary>
    private static unsafe void** dialogVtbl;
    private static unsafe void** aboutVtbl;
    private static unsafe AFX_MSGMAP* messageMap;

    /// <summary>
    /// Item 1042 is the 4-wide strip at x 200 between the 200-wide tree and the chart items, with
    /// 1017 above 1018, each half the height.
    /// </summary>
    internal static readonly DLGTEMPLATE IDD_APPFORPO4851_DIALOG = new DLGTEMPLATE
    {
        cx = 800,
        cy = 600,
        caption = "Temperature and Humidity",
        items = new[]
        {
            (1041, "tree", 0, 0, 200, 600, ""),
            (1042, "static", 200, 0, 4, 600, ""),
            (1017, "static", 204, 0, 596, 300, ""),
            (1018, "static", 204, 300, 596, 300, ""),
        },
    };

    internal static readonly DLGTEMPLATE IDD_ABOUTBOX = new DLGTEMPLATE
    {
        cx = 250,
        cy = 100,
        caption = "About",
        items = new[] { (-1, "static", 20, 20, 210, 20, "Version 1.0"), (1, "button", 160, 60, 75, 25, "OK") },
    };

    /// <summary>
    /// Main returns 0 however the dialog ends; DoModal's code is not used.
    /// </summary>
    [STAThread]
    internal static unsafe int Main()
    {
        CAppForPo4851Dlg dlg;
        Construct(&dlg);
        DoModal((CWnd*)&dlg, IDD_APPFORPO4851_DIALOG);
        return 0;
    }

    /// <summary>CAppForPo4851Dlg::CAppForPo4851Dlg.</summary>
    internal static unsafe void Construct(CAppForPo4851Dlg* a)
    {
        if (dialogVtbl == null)
        {
            dialogVtbl = (void**)@new((nuint)(5 * sizeof(void*)));
            // The slot order is what the callers index: 0 by the base OnInitDialog, 1 by DoModal,
            // 2 by PreFilterMessage, 3 by DialogForm.WndProc and 4 by WindowProc.
            dialogVtbl[0] = (delegate*<CAppForPo4851Dlg*, CDataExchange*, void>)&DoDataExchange;
            dialogVtbl[1] = (delegate*<CAppForPo4851Dlg*, int>)&OnInitDialog;
            dialogVtbl[2] = (delegate*<CAppForPo4851Dlg*, tagMSG*, int>)&PreTranslateMessage;
            dialogVtbl[3] = (delegate*<CAppForPo4851Dlg*, uint, uint, int, int>)&WindowProc;
            dialogVtbl[4] = (delegate*<CAppForPo4851Dlg*, AFX_MSGMAP*>)&GetMessageMap;
        }

        *a = default;
        // Set after zeroing, which would otherwise wipe it. The zeroing also leaves m_hWnd null,
        // so DialogForm hands messages to the Form until DoModal sets it.
        a->vfptr = dialogVtbl;
        // The splitter's right edge.
        a->m_lLeftEdge = 204;
    }

    /// <summary>CAboutDlg::CAboutDlg.</summary>
    internal static unsafe void Construct(CAboutDlg* a)
    {
        if (aboutVtbl == null)
        {
            aboutVtbl = (void**)@new((nuint)(5 * sizeof(void*)));
            aboutVtbl[0] = (delegate*<CAboutDlg*, CDataExchange*, void>)&DoDataExchange;
            // The About box uses the base members: its PreTranslateMessage ends it on Enter or
            // Escape, and its empty map sends every message to Default.
            aboutVtbl[1] = (delegate*<CWnd*, int>)&OnInitDialog;
            aboutVtbl[2] = (delegate*<CDialogEx*, tagMSG*, int>)&PreTranslateMessage;
            aboutVtbl[3] = (delegate*<CWnd*, uint, uint, int, int>)&WindowProc;
            aboutVtbl[4] = (delegate*<CWnd*, AFX_MSGMAP*>)&GetMessageMap;
        }

        *a = default;
        a->vfptr = aboutVtbl;
    }

    /// <summary>CAppForPo4851Dlg::GetThisMessageMap: ON_WM_SIZE and ON_WM_TIMER.</summary>
    internal static unsafe AFX_MSGMAP* GetThisMessageMap()
    {
        // 5 is WM_SIZE and 0x113 is WM_TIMER. MessageMap adds the zero entry that ends
        // WindowProc's scan, so any other message goes to Default. Handlers get the CWnd* as the
        // dialog pointer; both structs start with vfptr and m_hWnd.
        return (messageMap != null) ? messageMap : (messageMap = MessageMap(
            new AFX_MSGMAP_ENTRY { nMessage = 5, pfn = (delegate*<CAppForPo4851Dlg*, uint, int, int>)&OnSize },
            new AFX_MSGMAP_ENTRY { nMessage = 0x113, pfn = (delegate*<CAppForPo4851Dlg*, uint, int, int>)&OnTimer }));
    }

    /// <summary>CAppForPo4851Dlg::OnInitDialog: the charts, the sensor tree and a curve per sensor on
    /// each chart, the sensor link and its two threads, and the timers.</summary>
    internal static unsafe int OnInitDialog(CAppForPo4851Dlg* a)
    {
        // Runs slot 0, DoDataExchange, before any control field below is read; Construct left them
        // all null.
        OnInitDialog((CWnd*)a);
        a->m_pUpTemperatureCtrl = a->m_wndUpTemperatureCtl.m_pWFControl;
        a->m_pDownHumidityCtrl = a->m_wndDownHumidityCtl.m_pWFControl;
        InitTemperatureChart(a, GetControl(&a->m_wndUpTemperatureCtl));
        InitHumidityChart(a, GetControl(&a->m_wndDownHumidityCtl));

        // int.Parse throws on a missing or non-numeric setting, and nothing here catches it, so
        // DoModal fails before the window shows.
        var settings = ConfigurationManager.AppSettings;
        int count = int.Parse(settings["SensorCount"]);
        // Nonzero selects the 13-byte reading without a sensor number, which is always plotted on
        // sensor 0.
        a->m_bFlagsWiFiSensor = int.Parse(settings["WiFiSensor"]);
        // Each chart gets count zeroed gcroot slots; a count of 0 leaves only the root item and no
        // curves.
        a->m_anArrayUpTemperatureCtlType = new PointPairListArray { m_pData = @new((nuint)(count * sizeof(gcroot_PointPairList))), m_nCount = count };
        a->m_anArrayDownHumidityCtlType = new PointPairListArray { m_pData = @new((nuint)(count * sizeof(gcroot_PointPairList))), m_nCount = count };
        a->m_nCountUpTemperatureCtl = count;
        a->m_nCountDownHumidityCtl = count;

        _TREEITEM* root;
        fixed (char* text = "Sensors")
        {
            root = InsertItem(&a->m_wndTree, text, null);
        }

        var colors = new ColorSymbolRotator();
        for (int i = 0; i < count; i++)
        {
            // Sensor 1 is "01" and sensor 10 is "10"; the name is both the tree text and the curve
            // label.
            string name = (i + 1).ToString("00");
            fixed (char* text = name)
            {
                // Mask 4 (TVIF_PARAM) stores the zero-based i as item data, so "01" carries 0.
                SetItem(&a->m_wndTree, InsertItem(&a->m_wndTree, text, root), 4, null, 0, 0, 0, 0, i);
            }

            var color = colors.NextColor;
            var temperatures = new PointPairList();
            var humidities = new PointPairList();
            GetTemperaturePane(a).AddCurve(name, temperatures, color, SymbolType.None);
            GetHumidityPane(a).AddCurve(name, humidities, color, SymbolType.None);
            // The slots hold the very lists the curves plot, so points added later show on the
            // charts.
            Assign(&((gcroot_PointPairList*)a->m_anArrayUpTemperatureCtlType.m_pData)[i], temperatures);
            Assign(&((gcroot_PointPairList*)a->m_anArrayDownHumidityCtlType.m_pData)[i], humidities);
        }

        try
        {
            // The constructor connects before returning. Only SocketException is caught, so a
            // malformed SensorPort still throws.
            var client = new TcpClient(settings["SensorHost"], int.Parse(settings["SensorPort"]));
            Assign(&a->m_link, client.GetStream());
            // Both background threads get the dialog pointer and read m_link, which is set just
            // above.
            AfxBeginThread((delegate*<void*, uint>)&ThreadCheckReceiveData, a);
            AfxBeginThread((delegate*<void*, uint>)&ThreadSendTimer, a);
        }
        catch (SocketException)
        {
            // No sensor answers: the window opens without readings.
        }

        StartTimers(a);
        return 1;
    }

    /// <summary>CAppForPo4851Dlg::OnSize: lays the charts out in the new client area.</summary>
    internal static unsafe int OnSize(CAppForPo4851Dlg* a, uint wParam, int lParam)
    {
        Default((CWnd*)a);
        // Width is in lParam's low 16 bits and height in the high 16: 1000 by 700 gives right 1000
        // and bottom 700.
        var rcClient = new CRect { right = lParam & 0xFFFF, bottom = lParam >> 16 };
        LayoutCharts(a, &rcClient);
        return 0;
    }

    /// <summary>CAppForPo4851Dlg::OnTimer: timer 200 redraws the charts when readings came, timer 1
    /// repaints the dialog.</summary>
    internal static unsafe int OnTimer(CAppForPo4851Dlg* a, uint wParam, int lParam)
    {
        // Id 200 redraws only if a reading set the flag since the last redraw; any other id but 1
        // does nothing.
        if (wParam == 200 && a->m_bFlagsRefresh != 0)
        {
            RefreshCharts(a);
            SetRefreshFlag(a, 0);
        }
        else if (wParam == 1)
        {
            dsr(a);
        }

        return 0;
    }

    /// <summary>CAppForPo4851Dlg::CheckReceiveData: plots each answer line that CheckReading passes on its
    /// sensor's lists, until the link ends.</summary>
    internal static unsafe void CheckReceiveData(CAppForPo4851Dlg* a)
    {
        NetworkStream stream = GetTarget(&a->m_link);
        // Only 16 bytes are stored, but length keeps counting, so a longer line fails the length
        // check.
        sbyte* line = stackalloc sbyte[16];
        int length = 0;

        try
        {
            // ReadByte returns -1 when the peer closes, which ends the loop and the method.
            for (int ch = stream.ReadByte(); ch >= 0; ch = stream.ReadByte())
            {
                if (length < 16)
                {
                    line[length] = (sbyte)ch;
                }

                length++;
                if (ch != 10)
                {
                    continue;
                }

                // Both lengths count CR LF: "01,+23.5,-05.1\r\n" is 16 bytes, and the WiFi
                // "+23.5,-05.1\r\n" is 13.
                int wanted = (a->m_bFlagsWiFiSensor != 0) ? 13 : 16;
                // CheckReading rewrites the buffer in place, turning ";" into "," and "," or ":"
                // into "." before the split.
                if (length == wanted && CheckReading(a, line, a->m_bFlagsWiFiSensor) != 0)
                {
                    // Drops CR LF, so "01,+23.5,-05.1" splits into "01", "+23.5" and "-05.1".
                    string[] fields = new string(line, 0, wanted - 2).Split(',');
                    // Field 0 is one-based: "02" plots on index 1.
                    int index = (a->m_bFlagsWiFiSensor != 0) ? 0 : int.Parse(fields[0]) - 1;
                    // A sensor with no tree item, such as 09 among three sensors, is dropped.
                    if (FindTreeItem(a, index) != null)
                    {
                        PointPairList temperatures = Deref(&((gcroot_PointPairList*)a->m_anArrayUpTemperatureCtlType.m_pData)[index]);
                        PointPairList humidities = Deref(&((gcroot_PointPairList*)a->m_anArrayDownHumidityCtlType.m_pData)[index]);
                        // X is the list's point count, which numbers readings 0, 1, 2 per sensor.
                        // Temperature is the second-to-last field and humidity the last, both read
                        // with "." as the decimal point whatever the locale.
                        temperatures.Add(temperatures.Count, double.Parse(fields[fields.Length - 2], CultureInfo.InvariantCulture));
                        humidities.Add(humidities.Count, double.Parse(fields[fields.Length - 1], CultureInfo.InvariantCulture));
                        SetRefreshFlag(a, 1);
                    }
                }

                length = 0;
            }
        }
        catch (IOException)
        {
            // The link ended.
        }
    }

    /// <summary>CAppForPo4851Dlg::SendTimer: every second one request per sensor, its number and CR LF,
    /// until the link ends.</summary>
    internal static unsafe void SendTimer(CAppForPo4851Dlg* a)
    {
        NetworkStream stream = GetTarget(&a->m_link);
        // Read once, so the requests cover the sensors configured at start.
        int count = a->m_nCountUpTemperatureCtl;

        try
        {
            while (true)
            {
                for (int i = 1; i <= count; i++)
                {
                    // Four ASCII bytes for sensors below 100, e.g. "03\r\n".
                    byte[] request = System.Text.Encoding.ASCII.GetBytes(i.ToString("00") + "\r\n");
                    stream.Write(request, 0, request.Length);
                }

                // The loop leaves only through an IOException when a write fails.
                Thread.Sleep(1000);
            }
        }
        catch (IOException)
        {
            // The link ended.
        }
    }

    /// <summary>CAppForPo4851Dlg::ShowAbout: the About box.</summary>
    internal static unsafe void ShowAbout(CAppForPo4851Dlg* a)
    {
        CAboutDlg dlg;
        Construct(&dlg);
        DoModal((CWnd*)&dlg, IDD_ABOUTBOX);
        Destruct(&dlg);
    }

    /// <summary>
    /// A normal GCHandle roots the stream while only this int slot refers to it; GetTarget rebuilds
    /// the handle from the same slot.
    /// </summary>
    internal static unsafe gcroot_NetworkStream* Assign(gcroot_NetworkStream* a, NetworkStream t)
    {
        *(int*)a = (int)(nint)GCHandle.Alloc(t);
        return a;
    }

    [SecuritySafeCritical]
    internal static unsafe NetworkStream GetTarget(gcroot_NetworkStream* a)
    {
        return (NetworkStream)((GCHandle)(nint)(*(int*)a)).Target;
    }
}
