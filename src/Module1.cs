/*
 * Backs a dialog that plots temperature and humidity on two ZedGraph charts hosted through
 * WinForms control sites, beside a tree control and a splitter. DoDataExchange creates the chart
 * hosts and binds the tree and splitter. InitTemperatureChart and InitHumidityChart apply shared
 * pane styling, then per-chart titles and axis ranges, and lock zooming. LayoutCharts stacks the
 * charts in the client area, and StartTimers arms the periodic timers. CheckReading validates
 * fixed-width sensor text records in place. Other helpers renumber tree item data after inserts
 * and deletes, wrap bounds-checked CArray access, and keep managed curve objects reachable from
 * native structs by storing GCHandles in gcroot slots.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using ATL;
using Microsoft.VisualC.MFC;
using ZedGraph;

internal partial class Module1
{
    /// <summary>
    /// Forwards to Win32 GetWindow with the same direction code, so the result is null when no
    /// window lies in that direction.
    /// </summary>
    internal static unsafe HWND__* GetNextWindow(HWND__* hWnd, [NativeTypeName("uint")] uint nDirection)
    {
        return GetWindow(hWnd, nDirection);
    }

    /// <summary>
    /// True when Compare returns zero for str1 against str2's raw buffer. str2 is viewed through
    /// its CSimpleStringT base only to reach GetString.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Equal([NativeTypeName("const ATL::CStringT<char>*")] CStringT* str1, [NativeTypeName("const ATL::CStringT<char>*")] CStringT* str2)
    {
        return Compare(str1, GetString((CSimpleStringT*)str2)) == 0;
    }

    /// <summary>
    /// Returns _Val unchanged. The result points into the caller's buffer, so it lives only as long
    /// as that buffer.
    /// </summary>
    internal static unsafe sbyte* dpj([NativeTypeName("const char *")] sbyte* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Marks the whole client area of a's window for repainting; a nonzero bErase also erases the
    /// background. Unlike GetSafeHwnd, this reads a-&gt;m_hWnd without a null check, so a must be
    /// non-null.
    /// </summary>
    internal static unsafe void Invalidate(CWnd* a, int bErase)
    {
        InvalidateRect(a->m_hWnd, null, bErase);
    }

    /// <summary>
    /// Null-tolerant handle lookup: a null CWnd yields a null HWND instead of a dereference.
    /// </summary>
    internal static unsafe HWND__* GetSafeHwnd(CWnd* a)
    {
        return (a != null) ? a->m_hWnd : null;
    }

    /// <summary>
    /// Overload that compares against a raw character buffer; equality again means Compare returns
    /// zero.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Equal([NativeTypeName("const ATL::CStringT<char>*")] CStringT* str1, char* psz2)
    {
        return Compare(str1, psz2) == 0;
    }

    /// <summary>
    /// Hands p to delete, so the caller must not use p afterwards.
    /// </summary>
    internal static unsafe void dpn(void* p)
    {
        delete(p);
    }

    internal static unsafe void MouseMoveOnStatusBar(void* lParam, int nKind)
    {
    }

    /// <summary>
    /// lParam must point to a live CAppForPo4851Dlg for as long as CheckReceiveData runs. The
    /// function returns 0 once that routine returns.
    /// </summary>
    [return: NativeTypeName("UINT")]
    internal static unsafe uint ThreadCheckReceiveData(void* lParam)
    {
        CheckReceiveData((CAppForPo4851Dlg*)lParam);
        return 0;
    }

    /// <summary>
    /// Same contract as ThreadCheckReceiveData, but runs SendTimer on the dialog passed as lParam.
    /// </summary>
    [return: NativeTypeName("UINT")]
    internal static unsafe uint ThreadSendTimer(void* lParam)
    {
        SendTimer((CAppForPo4851Dlg*)lParam);
        return 0;
    }

    /// <summary>
    /// Runs the CDialogEx base destructor on the about dialog; there is no extra state of its own
    /// to release.
    /// </summary>
    internal static unsafe void Destruct(CAboutDlg* a)
    {
        Destruct((CDialogEx*)a);
    }

    internal static unsafe void DoDataExchange(CAboutDlg* a, CDataExchange* pDX)
    {
    }

    /// <summary>
    /// Creates each chart host on demand, then subclasses the tree and splitter dialog items.
    /// </summary>
    internal static unsafe void DoDataExchange(CAppForPo4851Dlg* a, CDataExchange* pDX)
    {
        CWinFormsControl_ZedGraphControl* upTemperatureCtl = &a->m_wndUpTemperatureCtl;

        // A host is created only when it has neither a window nor a control IUnknown. A repeated
        // data exchange therefore leaves an existing chart alone. A zero result from
        // CreateManagedControl aborts with a not-supported exception.
        if ((((CWnd*)upTemperatureCtl)->m_hWnd == null) && (GetControlUnknown((CWnd*)upTemperatureCtl) == null) && (CreateManagedControl(upTemperatureCtl, 0, 1017, (nint)pDX->m_pDlgWnd) == 0))
        {
            AfxThrowNotSupportedException();
        }

        CWinFormsControl_ZedGraphControl* downHumidityCtl = &a->m_wndDownHumidityCtl;

        if ((((CWnd*)downHumidityCtl)->m_hWnd == null) && (GetControlUnknown((CWnd*)downHumidityCtl) == null) && (CreateManagedControl(downHumidityCtl, 0, 1018, (nint)pDX->m_pDlgWnd) == 0))
        {
            AfxThrowNotSupportedException();
        }

        // DDX_Control attaches the dialog item to the MFC member, so later calls on m_wndTree and
        // m_wndSplitter act on those windows.
        DDX_Control(pDX, 1041, &a->m_wndTree);
        DDX_Control(pDX, 1042, &a->m_wndSplitter);
    }

    internal static unsafe AFX_MSGMAP* GetMessageMap(CAppForPo4851Dlg* a)
    {
        return GetThisMessageMap();
    }

    internal static unsafe HICON__* OnQueryDragIcon(CAppForPo4851Dlg* a)
    {
        return a->m_hIcon;
    }

    /// <summary>
    /// Passes the current message to the default window procedure with no extra handling.
    /// </summary>
    internal static unsafe void dqk(CAppForPo4851Dlg* a, [NativeTypeName("UINT")] uint nFlags, CPoint point)
    {
        Default((CWnd*)a);
    }

    [return: NativeTypeName("HBRUSH")]
    internal static unsafe HBRUSH__* OnCtlColor(CAppForPo4851Dlg* a, CDC* pDC, CWnd* pWnd, [NativeTypeName("UINT")] uint nCtlColor)
    {
        return OnCtlColor((CDialogEx*)a, pDC, pWnd, nCtlColor);
    }

    internal static unsafe void OnKillFocus(CAppForPo4851Dlg* a, CWnd* pNewWnd)
    {
        Default((CWnd*)a);
    }

    /// <summary>
    /// Returning nonzero tells MFC the message is handled and must not be dispatched. Every other
    /// path defers to the CDialogEx base.
    /// </summary>
    internal static unsafe int PreTranslateMessage(CAppForPo4851Dlg* a, tagMSG* pMsg)
    {
        uint message = pMsg->message;

        // 0x100 is WM_KEYDOWN, 0x104 is WM_SYSKEYDOWN and 0x20A is WM_MOUSEWHEEL. Mouse-wheel
        // messages are swallowed here, and system keys fall through to the base.
        if (message != 0x100)
        {
            if (message != 0x104)
            {
                if (message == 0x20A)
                {
                    return 0x1;
                }
            }
        }
        else
        {
            uint key = (uint)pMsg->wParam;

            // Enter (0x0D) and Escape (0x1B) key-downs are swallowed, so they never reach the base
            // class's dialog key handling.
            if (key == 0xD || key == 0x1B)
            {
                return 0x1;
            }

            // The 'A' key (0x41) triggers ShowAbout and is then still passed on.
            if (key == 0x41)
            {
                ShowAbout(a);
            }
        }

        return PreTranslateMessage((CDialogEx*)a, pMsg);
    }

    internal static unsafe void dqq(CAppForPo4851Dlg* a)
    {
        Default((CWnd*)a);
    }

    /// <summary>
    /// Invalidates the whole client area with erase, then UpdateWindow forces the paint immediately
    /// instead of waiting for the next queued WM_PAINT.
    /// </summary>
    internal static unsafe void dqr(CAppForPo4851Dlg* a)
    {
        InvalidateRect(a->m_hWnd, null, 1);
        UpdateWindow(a->m_hWnd);
    }

    /// <summary>
    /// Shared styling is applied first, then temperature titles and ranges, to the pane of the
    /// control passed in. Interaction settings are then applied to the control reached through
    /// m_pUpTemperatureCtrl.
    /// </summary>
    internal static unsafe void InitTemperatureChart(CAppForPo4851Dlg* a, ZedGraphControl pUpTemperatureCtl)
    {
        GraphPane myPane = pUpTemperatureCtl.GraphPane;
        InitChartPane(a, myPane);
        InitTemperaturePane(a, myPane);

        CWinFormsControlSite* controlSite = a->m_pUpTemperatureCtrl;
        ZedGraphControl graphControl = null;

        if (controlSite != null)
        {
            graphControl = (ZedGraphControl)GetControl(controlSite);
        }

        // graphControl comes from m_pUpTemperatureCtrl, so that site must already exist when this
        // runs.
        graphControl.IsShowContextMenu = false;
        graphControl.IsShowCursorValues = false;
        // A zero zoom step together with no zoom buttons leaves the chart fixed at the axis ranges
        // set in InitTemperaturePane and InitHumidityPane.
        graphControl.ZoomStepFraction = 0;
        graphControl.ZoomButtons = System.Windows.Forms.MouseButtons.None;
        graphControl.ZoomButtons2 = System.Windows.Forms.MouseButtons.None;
    }

    internal static void MouseMoveForZedGraph(object sender, System.Windows.Forms.MouseEventArgs e)
    {
    }

    /// <summary>
    /// Mirror of InitTemperatureChart for the lower chart. It uses InitHumidityPane and the
    /// m_pDownHumidityCtrl site, which must be non-null.
    /// </summary>
    internal static unsafe void InitHumidityChart(CAppForPo4851Dlg* a, ZedGraphControl pDownHumidityCtl)
    {
        GraphPane myPane = pDownHumidityCtl.GraphPane;
        InitChartPane(a, myPane);
        InitHumidityPane(a, myPane);

        CWinFormsControlSite* controlSite = a->m_pDownHumidityCtrl;
        ZedGraphControl graphControl = null;

        if (controlSite != null)
        {
            graphControl = (ZedGraphControl)GetControl(controlSite);
        }

        graphControl.IsShowContextMenu = false;
        graphControl.IsShowCursorValues = false;
        graphControl.ZoomStepFraction = 0;
        graphControl.ZoomButtons = System.Windows.Forms.MouseButtons.None;
        graphControl.ZoomButtons2 = System.Windows.Forms.MouseButtons.None;
    }

    /// <summary>
    /// Styling common to both charts: no secondary axes, no legend and no chart border, Y major
    /// gridlines on, every tick drawn inside the plot, and 20-point scale labels.
    /// </summary>
    internal static unsafe void InitChartPane(CAppForPo4851Dlg* a, GraphPane myPane)
    {
        myPane.Y2Axis.IsVisible = false;
        myPane.X2Axis.IsVisible = false;
        myPane.YAxis.MajorGrid.IsVisible = true;
        myPane.Legend.IsVisible = false;
        myPane.XAxis.MajorTic.IsInside = true;
        myPane.XAxis.MajorTic.IsOutside = false;
        myPane.XAxis.MajorTic.IsOpposite = false;
        myPane.XAxis.MinorTic.IsInside = true;
        myPane.XAxis.MinorTic.IsOutside = false;
        myPane.XAxis.MinorTic.IsOpposite = false;
        myPane.YAxis.MajorTic.IsInside = true;
        myPane.YAxis.MajorTic.IsOutside = false;
        myPane.YAxis.MajorTic.IsOpposite = false;
        myPane.YAxis.MinorTic.IsInside = true;
        myPane.YAxis.MinorTic.IsOutside = false;
        myPane.YAxis.MinorTic.IsOpposite = false;
        myPane.XAxis.Scale.FontSpec.Size = 20;
        myPane.YAxis.Scale.FontSpec.Size = 20;
        // F0 prints Y labels with no decimals, so 25.0 shows as 25.
        myPane.YAxis.Scale.Format = "F0";
        myPane.Chart.Border.IsVisible = false;
    }

    /// <summary>
    /// A fixed range from -40 to 80 with major step 20 gives seven labelled ticks (-40, -20, 0, 20,
    /// 40, 60, 80) and minor ticks every 5.
    /// </summary>
    internal static unsafe void InitTemperaturePane(CAppForPo4851Dlg* a, GraphPane myPane)
    {
        myPane.Title.Text = "Temperature";
        myPane.YAxis.Title.Text = "Temperature(unit：℃)";
        myPane.YAxis.Scale.Min = -40;
        myPane.YAxis.Scale.Max = 80;
        myPane.YAxis.Scale.MajorStep = 20;
        myPane.YAxis.Scale.MinorStep = 5;
    }

    /// <summary>
    /// A range from 0 to 100 with major step 20 gives six labelled ticks (0 to 100), with minor
    /// ticks every 5.
    /// </summary>
    internal static unsafe void InitHumidityPane(CAppForPo4851Dlg* a, GraphPane myPane)
    {
        myPane.Title.Text = "Humidity";
        myPane.YAxis.Title.Text = "Humidity(unit：%)";
        myPane.YAxis.Scale.Min = 0;
        myPane.YAxis.Scale.Max = 100;
        myPane.YAxis.Scale.MajorStep = 20;
        myPane.YAxis.Scale.MinorStep = 5;
    }

    /// <summary>
    /// Does nothing unless the dialog exists, has a window, and the client rectangle is wider and
    /// taller than 10 pixels. This skips layout while the dialog is minimized or not yet created.
    /// </summary>
    internal static unsafe void LayoutCharts(CAppForPo4851Dlg* a, CRect* rcClient)
    {
        if ((a != null) && (((a->m_hWnd != null) && ((rcClient->right - rcClient->left) > 10)) && ((rcClient->bottom - rcClient->top) > 10)))
        {
            // The charts start at ToPixels(m_lLeftEdge) and fill to the right edge. Example: with
            // a client rect of 0,0,800,600 and a left edge of 200, both charts are 600 wide.
            // Temperature takes y 0 with height 300, and humidity takes y 300 with height 600 -
            // 300 = 300.
            int leftEdge = ToPixels(a->m_lLeftEdge);
            int right = rcClient->right;
            int height = rcClient->bottom - rcClient->top;
            int bottom = rcClient->bottom;
            int width = right - leftEdge;

            MoveWindow((CWnd*)&a->m_wndUpTemperatureCtl, leftEdge, 0, width, height / 2, 1);
            MoveWindow((CWnd*)&a->m_wndDownHumidityCtl, leftEdge, height / 2, width, bottom - (height / 2), 1);
        }
    }

    /// <summary>
    /// Sets the refresh flag and clears m_bDown before arming the timers. Timer ID 1 fires every
    /// 1000 ms and ID 200 every 200 ms. With a null callback, each tick arrives as WM_TIMER on the
    /// dialog window.
    /// </summary>
    internal static unsafe void StartTimers(CAppForPo4851Dlg* a)
    {
        a->m_bFlagsRefresh = 1;
        a->m_bDown = 0;
        SetTimer(a->m_hWnd, 1, 1000, null);
        SetTimer(a->m_hWnd, 200, 200, null);
    }

    /// <summary>
    /// Returns the pane of the humidity chart. The m_pDownHumidityCtrl site must exist, because the
    /// result is dereferenced without a check.
    /// </summary>
    internal static unsafe GraphPane GetHumidityPane(CAppForPo4851Dlg* a)
    {
        CWinFormsControlSite* controlSite = a->m_pDownHumidityCtrl;
        ZedGraphControl graphControl = null;

        if (controlSite != null)
        {
            graphControl = (ZedGraphControl)GetControl(controlSite);
        }

        return graphControl.GraphPane;
    }

    /// <summary>
    /// Same as GetHumidityPane, but for the temperature chart through m_pUpTemperatureCtrl.
    /// </summary>
    internal static unsafe GraphPane GetTemperaturePane(CAppForPo4851Dlg* a)
    {
        CWinFormsControlSite* controlSite = a->m_pUpTemperatureCtrl;
        ZedGraphControl graphControl = null;

        if (controlSite != null)
        {
            graphControl = (ZedGraphControl)GetControl(controlSite);
        }

        return graphControl.GraphPane;
    }

    internal static unsafe void OnActivate(CAppForPo4851Dlg* a, [NativeTypeName("UINT")] uint nState, CWnd* pWndOther, int bMinimized)
    {
        OnActivate((CDialogEx*)a, nState, pWndOther, bMinimized);
    }

    internal static unsafe int OnNotify(CAppForPo4851Dlg* a, [NativeTypeName("WPARAM")] uint wParam, [NativeTypeName("LPARAM")] int lParam, int* pResult)
    {
        return OnNotify((CWnd*)a, wParam, lParam, pResult);
    }

    /// <summary>
    /// Lets the default window procedure compute the hit-test code, so the non-client behaviour is
    /// unchanged.
    /// </summary>
    internal static unsafe int OnNcHitTest(CAppForPo4851Dlg* a, CPoint point)
    {
        return Default((CWnd*)a);
    }

    internal static unsafe void drw(CAppForPo4851Dlg* a, CCmdUI* pCmdUI)
    {
    }

    internal static unsafe void drx(CAppForPo4851Dlg* a, CCmdUI* pCmdUI)
    {
    }

    internal static unsafe int drz(CAppForPo4851Dlg* a, [NativeTypeName("WPARAM")] uint wParam, [NativeTypeName("LPARAM")] int lParam)
    {
        return 0;
    }

    /// <summary>
    /// Only stores nValue in m_nDis; nothing here redraws.
    /// </summary>
    internal static unsafe void SetDis(CAppForPo4851Dlg* a, int nValue)
    {
        a->m_nDis = nValue;
    }

    /// <summary>
    /// For each chart, AxisChange recomputes the scale layout and Invalidate queues a repaint. Both
    /// control sites must exist. Call this after changing curve data so the new points appear.
    /// </summary>
    internal static unsafe void RefreshCharts(CAppForPo4851Dlg* a)
    {
        CWinFormsControlSite* controlSite = a->m_pDownHumidityCtrl;
        ZedGraphControl graphControl = null;

        if (controlSite != null)
        {
            graphControl = (ZedGraphControl)GetControl(controlSite);
        }

        graphControl.AxisChange();
        graphControl.Invalidate();

        CWinFormsControlSite* controlSite2 = a->m_pUpTemperatureCtrl;
        ZedGraphControl graphControl2 = null;

        if (controlSite2 != null)
        {
            graphControl2 = (ZedGraphControl)GetControl(controlSite2);
        }

        graphControl2.AxisChange();
        graphControl2.Invalidate();
    }

    /// <summary>
    /// ClipCursor(null) releases any confinement of the mouse cursor to a rectangle.
    /// </summary>
    internal static unsafe void UnclipCursor(CAppForPo4851Dlg* a)
    {
        ClipCursor(null);
    }

    /// <summary>
    /// Returns 1 when pBuf holds a well-formed reading, and 0 as soon as a sign or digit position
    /// is wrong. Separator, decimal point and CR/LF positions are not checked but overwritten with
    /// the expected byte. The buffer can therefore be modified even when the result is 0.
    /// </summary>
    internal static unsafe int CheckReading(CAppForPo4851Dlg* a, sbyte* pBuf, int bFlagsWiFiSensor)
    {
        // Wi-Fi layout, 13 bytes: sign, two digits, '.', digit, ',', sign, two digits, '.', digit,
        // CR, LF. For example, "+23.5,-04.0" followed by CR LF.
        if (bFlagsWiFiSensor != 0)
        {
            sbyte ch = *pBuf;
            if ((ch != 0x2B) && (ch != 0x2D))
            {
                return 0;
            }
            sbyte* sbytePtr2 = pBuf + 1;
            sbyte ch2 = *sbytePtr2;
            if ((ch2 < 0x30) || (ch2 > 0x39))
            {
                return 0;
            }
            sbyte* sbytePtr3 = pBuf + 2;
            sbyte ch3 = *sbytePtr3;
            if ((ch3 < 0x30) || (ch3 > 0x39))
            {
                return 0;
            }
            sbyte* sbytePtr4 = pBuf + 3;
            // Positions 3, 5, 9, 11 and 12 are forced to '.', ',', '.', CR and LF rather than
            // being checked.
            if (*sbytePtr4 != 0x2E)
            {
                *sbytePtr4 = 0x2E;
            }
            sbyte* sbytePtr5 = pBuf + 4;
            sbyte ch4 = *sbytePtr5;
            if ((ch4 < 0x30) || (ch4 > 0x39))
            {
                return 0;
            }
            sbyte* sbytePtr6 = pBuf + 5;
            if (*sbytePtr6 != 0x2C)
            {
                *sbytePtr6 = 0x2C;
            }
            sbyte* sbytePtr7 = pBuf + 6;
            sbyte ch5 = *sbytePtr7;
            if ((ch5 != 0x2B) && (ch5 != 0x2D))
            {
                return 0;
            }
            sbyte* sbytePtr8 = pBuf + 7;
            sbyte ch6 = *sbytePtr8;
            if ((ch6 < 0x30) || (ch6 > 0x39))
            {
                return 0;
            }
            sbyte* sbytePtr9 = pBuf + 8;
            sbyte ch7 = *sbytePtr9;
            if ((ch7 < 0x30) || (ch7 > 0x39))
            {
                return 0;
            }
            sbyte* sbytePtr10 = pBuf + 9;
            if (*sbytePtr10 != 0x2E)
            {
                *sbytePtr10 = 0x2E;
            }
            sbyte* sbytePtr11 = pBuf + 10;
            sbyte ch8 = *sbytePtr11;
            if ((ch8 < 0x30) || (ch8 > 0x39))
            {
                return 0;
            }
            sbyte* sbytePtr12 = pBuf + 11;
            if (*sbytePtr12 != 0x0D)
            {
                *sbytePtr12 = 13;
            }
            sbyte* sbytePtr13 = pBuf + 12;
            if (*sbytePtr13 != 10)
            {
                *sbytePtr13 = 10;
            }
        }
        else
        {
            // Other layout, 16 bytes: two digits and ',' in front of the two signed readings, each
            // a sign, two digits, '.' and a digit, separated by ',' and ended by CR LF. For
            // example, "07,+23.5,-04.0" followed by CR LF.
            sbyte ch9 = *pBuf;
            if ((ch9 < 0x30) || (ch9 > 0x39))
            {
                return 0;
            }
            sbyte* sbytePtr14 = pBuf + 1;
            sbyte ch10 = *sbytePtr14;
            if ((ch10 < 0x30) || (ch10 > 0x39))
            {
                return 0;
            }
            sbyte* sbytePtr15 = pBuf + 2;
            if (*sbytePtr15 != 0x2C)
            {
                *sbytePtr15 = 0x2C;
            }
            sbyte* sbytePtr16 = pBuf + 3;
            sbyte ch11 = *sbytePtr16;
            if ((ch11 != 0x2B) && (ch11 != 0x2D))
            {
                return 0;
            }
            sbyte* sbytePtr17 = pBuf + 4;
            sbyte ch12 = *sbytePtr17;
            if ((ch12 < 0x30) || (ch12 > 0x39))
            {
                return 0;
            }
            sbyte* sbytePtr18 = pBuf + 5;
            sbyte ch13 = *sbytePtr18;
            if ((ch13 < 0x30) || (ch13 > 0x39))
            {
                return 0;
            }
            sbyte* sbytePtr19 = pBuf + 6;
            if (*sbytePtr19 != 0x2E)
            {
                *sbytePtr19 = 0x2E;
            }
            sbyte* sbytePtr20 = pBuf + 7;
            sbyte ch14 = *sbytePtr20;
            if ((ch14 < 0x30) || (ch14 > 0x39))
            {
                return 0;
            }
            sbyte* sbytePtr21 = pBuf + 8;
            if (*sbytePtr21 != 0x2C)
            {
                *sbytePtr21 = 0x2C;
            }
            sbyte* sbytePtr22 = pBuf + 9;
            sbyte ch15 = *sbytePtr22;
            if ((ch15 != 0x2B) && (ch15 != 0x2D))
            {
                return 0;
            }
            sbyte* sbytePtr23 = pBuf + 10;
            sbyte ch16 = *sbytePtr23;
            if ((ch16 < 0x30) || (ch16 > 0x39))
            {
                return 0;
            }
            sbyte* sbytePtr24 = pBuf + 11;
            sbyte ch17 = *sbytePtr24;
            if ((ch17 < 0x30) || (ch17 > 0x39))
            {
                return 0;
            }
            sbyte* sbytePtr25 = pBuf + 12;
            if (*sbytePtr25 != 0x2E)
            {
                *sbytePtr25 = 0x2E;
            }
            sbyte* sbytePtr26 = pBuf + 13;
            sbyte ch18 = *sbytePtr26;
            if ((ch18 < 0x30) || (ch18 > 0x39))
            {
                return 0;
            }
            sbyte* sbytePtr27 = pBuf + 14;
            if (*sbytePtr27 != 13)
            {
                *sbytePtr27 = 13;
            }
            sbyte* sbytePtr28 = pBuf + 15;
            if (*sbytePtr28 != 10)
            {
                *sbytePtr28 = 10;
            }
        }

        // Reached only when every sign and digit position passed.
        return 1;
    }

    /// <summary>
    /// Searches only the direct children of the first root item for one whose item data equals
    /// nData. Returns the first match, or null.
    /// </summary>
    [return: NativeTypeName("_TREEITEM *")]
    internal static unsafe _TREEITEM* FindTreeItem(CAppForPo4851Dlg* a, int nData)
    {
        CTreeCtrl* treeCtrl = &a->m_wndTree;
        // 0x110A is TVM_GETNEXTITEM. Code 0 fetches the first root, 4 its first child, and 1 the
        // next sibling.
        _TREEITEM* treeItem = (_TREEITEM*)SendMessageW(a->m_wndTree.m_hWnd, 0x110A, 0, 0);

        for (treeItem = (_TREEITEM*)SendMessageW(a->m_wndTree.m_hWnd, 0x110A, 4, (int)treeItem); treeItem != null; treeItem = (_TREEITEM*)SendMessageW(a->m_wndTree.m_hWnd, 0x110A, 1, (int)treeItem))
        {
            if (nData == (int)GetItemData(treeCtrl, treeItem))
            {
                return treeItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Same full repaint as dqr: invalidate with erase, then paint at once.
    /// </summary>
    internal static unsafe void dsr(CAppForPo4851Dlg* a)
    {
        InvalidateRect(a->m_hWnd, null, 1);
        UpdateWindow(a->m_hWnd);
    }

    /// <summary>
    /// Keeps item data in step with an index list after removing nIndexDel. Children of the first
    /// root whose data is greater move down by one, so 0,1,3,4 become 0,1,2,3 after deleting 2.
    /// </summary>
    internal static unsafe void ShiftTreeDataAfterDelete(CAppForPo4851Dlg* a, int nIndexDel)
    {
        CTreeCtrl* treeCtrl = &a->m_wndTree;
        _TREEITEM* root = (_TREEITEM*)SendMessageW(a->m_wndTree.m_hWnd, 0x110A, 0, 0);

        for (_TREEITEM* treeItem = (_TREEITEM*)SendMessageW(a->m_wndTree.m_hWnd, 0x110A, 4, (int)root); treeItem != null; treeItem = (_TREEITEM*)SendMessageW(a->m_wndTree.m_hWnd, 0x110A, 1, (int)treeItem))
        {
            int data = (int)GetItemData(treeCtrl, treeItem);

            if (data > nIndexDel)
            {
                // Mask 4 is TVIF_PARAM, so only the item data changes; the text and images stay as
                // they are.
                SetItem(treeCtrl, treeItem, 4, null, 0, 0, 0, 0, data - 1);
            }
        }
    }

    /// <summary>
    /// Opposite of ShiftTreeDataAfterDelete: data strictly greater than nIndexAdd moves up by one.
    /// With nIndexAdd 1, items 0,1,2,3 become 0,1,3,4, and an item equal to nIndexAdd keeps its
    /// value.
    /// </summary>
    internal static unsafe void ShiftTreeDataAfterInsert(CAppForPo4851Dlg* a, int nIndexAdd)
    {
        CTreeCtrl* treeCtrl = &a->m_wndTree;
        _TREEITEM* root = (_TREEITEM*)SendMessageW(a->m_wndTree.m_hWnd, 0x110A, 0, 0);

        for (_TREEITEM* treeItem = (_TREEITEM*)SendMessageW(a->m_wndTree.m_hWnd, 0x110A, 4, (int)root); treeItem != null; treeItem = (_TREEITEM*)SendMessageW(a->m_wndTree.m_hWnd, 0x110A, 1, (int)treeItem))
        {
            int data = (int)GetItemData(treeCtrl, treeItem);

            if (data > nIndexAdd)
            {
                SetItem(treeCtrl, treeItem, 4, null, 0, 0, 0, 0, data + 1);
            }
        }
    }

    /// <summary>
    /// Returns the last child of the first root whose data is below nIndex. It returns null when
    /// the first child already has data at or above nIndex, or when there are no children. Example:
    /// children with data 0, 2, 5 and nIndex 3 give the item holding 2.
    /// </summary>
    [return: NativeTypeName("_TREEITEM *")]
    internal static unsafe _TREEITEM* FindInsertAfter(CAppForPo4851Dlg* a, int nIndex)
    {
        _TREEITEM* previous = null;
        CTreeCtrl* treeCtrl = &a->m_wndTree;
        _TREEITEM* treeItem = (_TREEITEM*)SendMessageW(a->m_wndTree.m_hWnd, 0x110A, 0, 0);

        for (treeItem = (_TREEITEM*)SendMessageW(a->m_wndTree.m_hWnd, 0x110A, 4, (int)treeItem); treeItem != null; treeItem = (_TREEITEM*)SendMessageW(a->m_wndTree.m_hWnd, 0x110A, 1, (int)treeItem))
        {
            if (nIndex <= (int)GetItemData(treeCtrl, treeItem))
            {
                return previous;
            }

            previous = treeItem;
        }

        return previous;
    }

    /// <summary>
    /// Passes every message straight to CWnd::WindowProc, so normal message-map dispatch applies.
    /// </summary>
    internal static unsafe int WindowProc(CAppForPo4851Dlg* a, [NativeTypeName("UINT")] uint message, [NativeTypeName("WPARAM")] uint wParam, [NativeTypeName("LPARAM")] int lParam)
    {
        return WindowProc((CWnd*)a, message, wParam, lParam);
    }

    internal static unsafe void dtc(CAppForPo4851Dlg* a)
    {
    }

    /// <summary>
    /// For each chart, clears the curve at nIndex only when nIndex lies between 0 and that chart's
    /// sensor count. Indexes outside that range are ignored silently. An index inside the count but
    /// at or past the array's own m_nCount throws an invalid-argument exception.
    /// </summary>
    internal static unsafe void ClearSensorCurves(CAppForPo4851Dlg* a, int nIndex)
    {
        if ((a->m_nCountUpTemperatureCtl > nIndex) && (nIndex >= 0))
        {
            if (nIndex < a->m_anArrayUpTemperatureCtlType.m_nCount)
            {
                // Clear empties the points but keeps the list object, so a curve bound to it stays
                // attached and draws nothing until new points arrive.
                Deref(&((gcroot_PointPairList*)a->m_anArrayUpTemperatureCtlType.m_pData)[nIndex]).Clear();
            }
            else
            {
                AfxThrowInvalidArgException();
            }
        }

        if ((a->m_nCountDownHumidityCtl > nIndex) && (nIndex >= 0))
        {
            if (nIndex < a->m_anArrayDownHumidityCtlType.m_nCount)
            {
                Deref(&((gcroot_PointPairList*)a->m_anArrayDownHumidityCtlType.m_pData)[nIndex]).Clear();
            }
            else
            {
                AfxThrowInvalidArgException();
            }
        }
    }

    /// <summary>
    /// Stores bFlags in m_bFlagsRefresh, the same flag that StartTimers sets to 1.
    /// </summary>
    internal static unsafe void SetRefreshFlag(CAppForPo4851Dlg* a, int bFlags)
    {
        a->m_bFlagsRefresh = bFlags;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEqual([NativeTypeName("const ATL::CStringT<char>*")] CStringT* str1, [NativeTypeName("const ATL::CStringT<char>*")] CStringT* str2)
    {
        return Compare(str1, GetString((CSimpleStringT*)str2)) != 0;
    }

    /// <summary>
    /// Counts characters up to the terminator, then assigns with that explicit length. For example,
    /// "abc" gives length 3.
    /// </summary>
    internal static unsafe std.basic_string* Assign(std.basic_string* a, [NativeTypeName("const char *")] sbyte* _Ptr)
    {
        uint length = 0;

        // An empty string skips the loop and keeps length 0. The do-while would otherwise step
        // past the terminator before testing.
        if (*_Ptr != 0)
        {
            sbyte* end = _Ptr;

            do
            {
                end++;
            }
            while (*end != 0);

            length = (uint)(end - _Ptr);
        }

        return Assign(a, _Ptr, length);
    }

    /// <summary>
    /// Allocates a new GCHandle for t and stores it in the slot. This keeps t reachable from native
    /// memory until the handle is freed.
    /// </summary>
    internal static unsafe gcroot_PointPairList* Assign(gcroot_PointPairList* a, PointPairList t)
    {
        *(int*)a = (int)(nint)GCHandle.Alloc(t);
        return a;
    }

    [SecuritySafeCritical]
    internal static unsafe PointPairList GetTarget(gcroot_PointPairList* a)
    {
        // Reads the handle back from the slot; the slot must have been filled by Assign first.
        return (PointPairList)((GCHandle)(nint)(*(int*)a)).Target;
    }

    /// <summary>
    /// Same read as GetTarget: the stored handle is turned back into its PointPairList.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe PointPairList Deref(gcroot_PointPairList* a)
    {
        return (PointPairList)((GCHandle)(nint)(*(int*)a)).Target;
    }

    /// <summary>
    /// LineItem version of the gcroot Assign above, with the same handle storage.
    /// </summary>
    internal static unsafe gcroot_LineItem* Assign(gcroot_LineItem* a, LineItem t)
    {
        *(int*)a = (int)(nint)GCHandle.Alloc(t);
        return a;
    }

    [SecuritySafeCritical]
    internal static unsafe LineItem GetTarget(gcroot_LineItem* a)
    {
        return (LineItem)((GCHandle)(nint)(*(int*)a)).Target;
    }

    internal static unsafe int GetSize(CArray_CRow_DB_WiFiSensorPtr* a)
    {
        return a->m_nSize;
    }

    /// <summary>
    /// Shrinks the array to zero elements. A grow-by of -1 keeps the current growth setting. The
    /// row pointers are dropped, not deleted.
    /// </summary>
    internal static unsafe void RemoveAll(CArray_CRow_DB_WiFiSensorPtr* a)
    {
        SetSize(a, 0, -1);
    }

    /// <summary>
    /// Returns the address of slot nIndex, so callers can replace the stored row pointer. Any index
    /// outside 0 to m_nSize - 1 throws an invalid-argument exception.
    /// </summary>
    internal static unsafe CRow_DB_WiFiSensor** ElementAt(CArray_CRow_DB_WiFiSensorPtr* a, int nIndex)
    {
        if ((nIndex >= 0) && (nIndex < a->m_nSize))
        {
            return &((CRow_DB_WiFiSensor**)a->m_pData)[nIndex];
        }

        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Removes nCount row pointers starting at nIndex and slides the tail down. Negative arguments,
    /// a range past the end, or an overflowing sum throw an invalid-argument exception.
    /// </summary>
    internal static unsafe void RemoveAt(CArray_CRow_DB_WiFiSensorPtr* a, int nIndex, int nCount)
    {
        int end = nIndex + nCount;

        if ((nIndex >= 0) && (nCount >= 0))
        {
            // end >= nIndex and end >= nCount reject an nIndex + nCount that overflowed int; for
            // example nIndex = int.MaxValue, nCount = 1 wraps negative and fails.
            if (((end <= a->m_nSize) && (end >= nIndex)) && (end >= nCount))
            {
                // Example: size 5, nIndex 1, nCount 2 gives end 3 and moveCount 2. Elements 3 and
                // 4 move to slots 1 and 2, and the size becomes 3.
                int moveCount = a->m_nSize - end;

                if (moveCount != 0)
                {
                    void* pData = a->m_pData;
                    void* source = &((CRow_DB_WiFiSensor**)pData)[end];
                    void* destination = &((CRow_DB_WiFiSensor**)pData)[nIndex];

                    // memmove_s is used because the source and destination ranges overlap when the
                    // tail shifts down. Each element is a pointer, so moveCount * pointer size is the byte
                    // count, e.g. 3 remaining rows move 24 bytes on a 64-bit machine.
                    switch (memmove_s(destination, (nuint)(moveCount * sizeof(CRow_DB_WiFiSensor*)), source, (nuint)(moveCount * sizeof(CRow_DB_WiFiSensor*))))
                    {
                        // 0 and 0x50 (STRUNCATE) count as success. 0x0C (ENOMEM) raises a memory
                        // exception, and every other code raises an invalid-argument exception.
                        case 0:
                        case 0x50:
                            break;

                        case 0x0C:
                            AfxThrowMemoryException();
                            break;

                        case 0x16:
                        case 0x22:
                            AfxThrowInvalidArgException();
                            break;

                        default:
                            AfxThrowInvalidArgException();
                            break;
                    }
                }

                // The removed pointers are overwritten without being deleted, so any rows they own
                // must be released before calling.
                a->m_nSize -= nCount;
                return;
            }
        }

        AfxThrowInvalidArgException();
    }

    internal static unsafe int GetSize(CArray_charPtr* a)
    {
        return a->m_nSize;
    }

    /// <summary>
    /// Bounds-checked address of the string pointer at nIndex. Any index outside 0 to m_nSize - 1
    /// throws an invalid-argument exception.
    /// </summary>
    internal static unsafe sbyte** ElementAt(CArray_charPtr* a, int nIndex)
    {
        if ((nIndex >= 0) && (nIndex < a->m_nSize))
        {
            return &((sbyte**)a->m_pData)[nIndex];
        }

        AfxThrowInvalidArgException();
        return null;
    }

    internal static unsafe int GetSize(CArray_int* a)
    {
        return a->m_nSize;
    }

    internal static unsafe void RemoveAll(CArray_int* a)
    {
        SetSize(a, 0, -1);
    }

    /// <summary>
    /// Bounds-checked address of the int at nIndex, with the same range rule and exception as the
    /// other ElementAt overloads.
    /// </summary>
    internal static unsafe int* ElementAt(CArray_int* a, int nIndex)
    {
        if ((nIndex >= 0) && (nIndex < a->m_nSize))
        {
            return &((int*)a->m_pData)[nIndex];
        }

        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Returns the hosted ZedGraphControl, or null when the host has no control site yet.
    /// </summary>
    internal static unsafe ZedGraphControl GetControl(CWinFormsControl_ZedGraphControl* a)
    {
        ZedGraphControl graphControl = null;

        CWinFormsControlSite* controlSite = a->m_pWFControl;
        if (controlSite != null)
        {
            graphControl = (ZedGraphControl)GetControl(controlSite);
        }

        return graphControl;
    }
}
