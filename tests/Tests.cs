/*
 * Drives the real main dialog through DoModal and checks its tree, charts, layout, keys, sensor
 * link, reading check and tree rules. Run starts the dialog as Main does, fires each check from a
 * timer inside the modal loop, then closes the form. The asserts expect three sensors, the format
 * with sensor numbers, and a link on loopback port 5071. Tests run one at a time because they
 * share the static tables, the port and the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualC.MFC;
using Xunit;
using ZedGraph;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public unsafe class Tests
{
    private delegate void Inside(CAppForPo4851Dlg* a, DialogForm form);

    /// <summary>Starts the main dialog as Main does, runs inside from a timer in its loop, then closes
    /// it by its frame; returns DoModal's code.</summary>
    private static int Run(Inside inside)
    {
        // Native, zero-filled and never freed, so the pointer stays valid for the loop and the
        // link threads.
        var a = (CAppForPo4851Dlg*)Module1.@new((nuint)sizeof(CAppForPo4851Dlg));
        Module1.Construct(a);
        Exception failure = null;
        // The timer ticks only inside the message loop, so inside runs after OnInitDialog, and
        // only once, since the first tick stops the timer.
        var timer = new System.Windows.Forms.Timer { Interval = 300 };
        timer.Tick += (sender, e) =>
        {
            timer.Stop();
            var form = (DialogForm)Control.FromHandle((nint)a->m_hWnd);
            try
            {
                inside(a, form);
            }
            catch (Exception ex)
            {
                // Kept and rethrown after DoModal returns, so the form still closes.
                failure = ex;
            }
            // A close by the frame leaves the code at 2 (IDCANCEL) unless End ran.
            form.Close();
        };
        timer.Start();
        int code = Module1.DoModal((CWnd*)a, Module1.IDD_APPFORPO4851_DIALOG);
        timer.Dispose();
        return (failure == null) ? code : throw new Exception(failure.Message, failure);
    }

    private static TreeNodeCollection Sensors(CAppForPo4851Dlg* a) =>
        ((TreeView)Control.FromHandle((nint)a->m_wndTree.m_hWnd)).Nodes[0].Nodes;

    private static string Points(PointPairListArray* chart, int sensor) =>
        string.Join(" ", Module1.Deref(&((gcroot_PointPairList*)chart->m_pData)[sensor]).Select(p => FormattableString.Invariant($"{p.X}:{p.Y}")));

    /// <summary>Runs the dialog's loop until done, for five seconds at most.</summary>
    private static void Pump(Func<bool> done)
    {
        // 100 rounds of 50 ms; DoEvents lets the dialog's timers run while the caller holds the
        // loop.
        for (int i = 0; i < 100 && !done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }
    }

    /// <summary>
    /// Runs the form's message filter directly; true means PreTranslateMessage claimed the message.
    /// </summary>
    private static bool Key(DialogForm form, nint hWnd, int message, int key)
    {
        Message m = Message.Create(hWnd, message, (nint)key, (nint)0);
        return form.PreFilterMessage(ref m);
    }

    [Fact]
    public void StartShowsTreeAndChartsRefreshesAndLaysThemOutOnResize()
    {
        Run((a, form) =>
        {
            TreeNodeCollection sensors = Sensors(a);
            Assert.Equal("Sensors", sensors[0].Parent.Text);
            Assert.Equal(new[] { "01:0", "02:1", "03:2" }, sensors.Cast<TreeNode>().Select(n => $"{n.Text}:{Module1.GetItemData(&a->m_wndTree, (_TREEITEM*)n.Handle)}"));
            GraphPane up = Module1.GetTemperaturePane(a), down = Module1.GetHumidityPane(a);
            Assert.Equal(("Temperature", -40.0, 80.0, 3), (up.Title.Text, up.YAxis.Scale.Min, up.YAxis.Scale.Max, up.CurveList.Count));
            Assert.Equal(("Humidity", 0.0, 100.0, 3), (down.Title.Text, down.YAxis.Scale.Min, down.YAxis.Scale.Max, down.CurveList.Count));
            Assert.Same(down.CurveList[2].Points, Module1.Deref(&((gcroot_PointPairList*)a->m_anArrayDownHumidityCtlType.m_pData)[2]));
            // The 200 ms timer that StartTimers sets redraws the charts and clears the flag.
            Pump(() => a->m_bFlagsRefresh == 0);
            Assert.Equal(0, a->m_bFlagsRefresh);

            // Setting the size sends WM_SIZE at once. The charts start at 204, so 1000 wide leaves
            // 796, and 700 high splits into 350 each.
            form.ClientSize = new Size(1000, 700);
            Assert.Equal(new Rectangle(204, 0, 796, 350), Module1.GetControl(&a->m_wndUpTemperatureCtl).Bounds);
            Assert.Equal(new Rectangle(204, 350, 796, 350), Module1.GetControl(&a->m_wndDownHumidityCtl).Bounds);
        });
    }

    [Fact]
    public void KeysKeepTheDialogOpenAndAOpensTheAboutBox()
    {
        Form about = null;
        int code = Run((a, form) =>
        {
            // Enter and Escape are claimed but do not end the main dialog; the wheel over a chart
            // (0x20A) is claimed too.
            Assert.True(Key(form, form.Handle, 0x100, 0x0D));
            Assert.True(Key(form, form.Handle, 0x100, 0x1B));
            Assert.True(Key(form, Module1.GetControl(&a->m_wndUpTemperatureCtl).Handle, 0x20A, 0));

            // Set first, because key A (0x41) opens the About box modally and only a timer can act
            // inside that nested loop; Enter then ends it with IDOK.
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (sender, e) =>
            {
                timer.Dispose();
                about = Application.OpenForms.OfType<DialogForm>().First(f => f != form);
                Key((DialogForm)about, about.Handle, 0x100, 0x0D);
            };
            timer.Start();
            Assert.False(Key(form, form.Handle, 0x100, 0x41));
        });

        Assert.Equal("About", about.Text);
        Assert.True(about.IsDisposed);
        // Enter and Escape did not end the dialog: it was closed by its frame.
        Assert.Equal(2, code);
    }

    [Fact]
    public void ReadingsArePlottedOnTheirSensors()
    {
        // A fake sensor on the dialog's port answers each 4-byte request with the next line plus
        // CR LF.
        var listener = new TcpListener(IPAddress.Loopback, 5071);
        listener.Start();
        var requests = new List<string>();
        // In order: a good reading for 01, one whose separators CheckReading repairs, a bad digit,
        // sensor 09 with no item, a fifth field (19 bytes, not 16), and a second good reading for
        // 02.
        string[] answers = { "01,+23.5,+45.0", "02;+24,5;+55.0", "03,+2X.0,+50.0", "09,+20.0,+50.0", "01,+20.0,+50.0,1", "02,+30.0,+65.0" };
        Task device = Task.Run(() =>
        {
            using TcpClient client = listener.AcceptTcpClient();
            var reader = new BinaryReader(client.GetStream());
            foreach (string answer in answers)
            {
                requests.Add(Encoding.ASCII.GetString(reader.ReadBytes(4)));
                client.GetStream().Write(Encoding.ASCII.GetBytes(answer + "\r\n"), 0, answer.Length + 2);
            }
        });

        Run((a, form) =>
        {
            Assert.True(device.Wait(5000));
            // Waits until sensor 02 has both humidity points ("0:55 1:65", 9 characters) and the
            // 200 ms timer has cleared the flag.
            Pump(() => Points(&a->m_anArrayDownHumidityCtlType, 1).Length == 9 && a->m_bFlagsRefresh == 0);

            Assert.Equal(new[] { "01\r\n", "02\r\n", "03\r\n", "01\r\n", "02\r\n", "03\r\n" }, requests);
            // Sensor 03 stays empty because its only reading failed the check.
            Assert.Equal(new[] { "0:23.5", "0:24.5 1:30", "" }, Enumerable.Range(0, 3).Select(i => Points(&a->m_anArrayUpTemperatureCtlType, i)));
            Assert.Equal(new[] { "0:45", "0:55 1:65", "" }, Enumerable.Range(0, 3).Select(i => Points(&a->m_anArrayDownHumidityCtlType, i)));
            Assert.Equal(0, a->m_bFlagsRefresh);
        });
        listener.Stop();
    }

    [Fact]
    public void TreeRulesAndClearingWorkOnTheDialogsTree()
    {
        Run((a, form) =>
        {
            TreeNodeCollection sensors = Sensors(a);
            // FindTreeItem finds the item whose data is the index; no item has data 3.
            Assert.Equal((long)sensors[1].Handle, (long)Module1.FindTreeItem(a, 1));
            Assert.True(Module1.FindTreeItem(a, 3) == null);

            // Deleting 0 moves 1, 2 down to 0, 1; adding at 0 moves only what is above 0 up.
            Module1.ShiftTreeDataAfterDelete(a, 0);
            Module1.ShiftTreeDataAfterInsert(a, 0);
            // The data 0, 1, 2 becomes 0, 0, 1, then 0, 0, 2.
            Assert.Equal(new nuint[] { 0, 0, 2 }, sensors.Cast<TreeNode>().Select(n => Module1.GetItemData(&a->m_wndTree, (_TREEITEM*)n.Handle)));
            // Expected: null for 0, the second item (data 0) for 1, and the third item (data 2)
            // for 5.
            Assert.True(Module1.FindInsertAfter(a, 0) == null);
            Assert.Equal((long)sensors[1].Handle, (long)Module1.FindInsertAfter(a, 1));
            Assert.Equal((long)sensors[2].Handle, (long)Module1.FindInsertAfter(a, 5));

            Module1.Deref(&((gcroot_PointPairList*)a->m_anArrayUpTemperatureCtlType.m_pData)[1]).Add(0, 20);
            Module1.Deref(&((gcroot_PointPairList*)a->m_anArrayDownHumidityCtlType.m_pData)[1]).Add(0, 50);
            Module1.ClearSensorCurves(a, 1);
            Assert.Equal("", Points(&a->m_anArrayUpTemperatureCtlType, 1) + Points(&a->m_anArrayDownHumidityCtlType, 1));
            // With the count raised past the three allocated lists, index 3 must throw.
            a->m_nCountUpTemperatureCtl = 4;
            Assert.Throws<ArgumentException>(() => Module1.ClearSensorCurves(a, 3));
        });
    }

    /// <summary>
    /// Copies the reading into a 16-byte buffer, runs CheckReading without a dialog, and returns
    /// its verdict with the buffer as CheckReading left it.
    /// </summary>
    private static (int, string) Check(string reading, int bFlagsWiFiSensor)
    {
        sbyte* buffer = stackalloc sbyte[16];
        for (int i = 0; i < reading.Length; i++)
        {
            buffer[i] = (sbyte)reading[i];
        }

        int passed = Module1.CheckReading(null, buffer, bFlagsWiFiSensor);
        return (passed, new string(buffer, 0, reading.Length));
    }

    [Fact]
    public void CheckReadingPassesRepairsAndStopsAtTheFirstFailingPosition()
    {
        // A passing reading has its separators repaired and its last two bytes set to CR LF. On a
        // failure, the positions before it are repaired and everything from the "*" or "x" on is
        // left as it was.
        Assert.Equal((1, "01,+23.5,-05.1\r\n"), Check("01;+23,5;-05:1xy", 0));
        Assert.Equal((0, "01,*23;5,-05.1\r\n"), Check("01;*23;5,-05.1\r\n", 0));
        Assert.Equal((0, "01,+23.5,-05.x\r\n"), Check("01,+23.5,-05.x\r\n", 0));
        Assert.Equal((1, "+23.5,-05.1\r\n"), Check("+23,5;-05:1xy", 1));
        Assert.Equal((0, "+23.5,-0x;1\r\n"), Check("+23;5,-0x;1\r\n", 1));
    }

    [Fact]
    public void RemoveAtRemovesARangeAndRejectsBadOnes()
    {
        var rows = stackalloc CRow_DB_WiFiSensor*[5];
        for (long i = 0; i < 5; i++)
        {
            // Each value carries i in both its high and low 32 bits, so a copy that kept only one
            // half would not match.
            rows[i] = (CRow_DB_WiFiSensor*)((i << 32) + i);
        }

        CArray_CRow_DB_WiFiSensorPtr* array = stackalloc CArray_CRow_DB_WiFiSensorPtr[1];
        *array = new CArray_CRow_DB_WiFiSensorPtr { m_pData = rows, m_nSize = 5 };
        // Removing 2 at index 1 turns 0..4 into 0, 3, 4; a count of 0 changes nothing.
        Module1.RemoveAt(array, 1, 2);
        Module1.RemoveAt(array, 0, 0);
        Assert.Equal(3, array->m_nSize);
        Assert.Equal(new long[] { 0, (3L << 32) + 3, (4L << 32) + 4 }, new[] { (long)rows[0], (long)rows[1], (long)rows[2] });

        // A negative index, a range past the end (2 + 2 > 3) and an index whose sum overflows int
        // all throw.
        Assert.Throws<ArgumentException>(() => Module1.RemoveAt(array, -1, 1));
        Assert.Throws<ArgumentException>(() => Module1.RemoveAt(array, 2, 2));
        Assert.Throws<ArgumentException>(() => Module1.RemoveAt(array, int.MaxValue, 1));
    }
}
