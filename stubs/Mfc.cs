// Stand-in for the MFC, ATL and C++ runtime members that src/Module1.cs calls, over Windows Forms: a
// dialog is a Form built from a DLGTEMPLATE, each CWnd keeps its control's Handle in m_hWnd, and the
// dialog's virtual table (vfptr) is called as MFC would: 0 DoDataExchange, 1 OnInitDialog,
// 2 PreTranslateMessage, 3 WindowProc, 4 GetMessageMap.
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ATL;
using Microsoft.VisualC.MFC;
using ZedGraph;

/// <summary>A dialog resource: the client size, the caption, and per item its id, kind (static, tree,
/// button), bounds and text.</summary>
internal sealed class DLGTEMPLATE
{
    internal int cx, cy;
    internal string caption;
    internal (int id, string kind, int x, int y, int cx, int cy, string text)[] items;
}

/// <summary>The window of a dialog: every message goes to the dialog's WindowProc, and every message the
/// loop takes for one of its windows first goes to its PreTranslateMessage.</summary>
internal sealed unsafe class DialogForm : Form, IMessageFilter
{
    [ThreadStatic]
    internal static DialogForm current;
    private readonly CWnd* dlg;
    private Message message;
    internal int result = 2;

    internal DialogForm(CWnd* dlg, DLGTEMPLATE t)
    {
        this.dlg = dlg;
        Text = t.caption;
        ClientSize = new Size(t.cx, t.cy);

        foreach (var item in t.items)
        {
            Control control = (item.kind == "tree") ? new TreeView() : (item.kind == "button") ? new Button() : (Control)new System.Windows.Forms.Label();
            control.Tag = item.id;
            control.Text = item.text;
            control.SetBounds(item.x, item.y, item.cx, item.cy);
            // IDOK (1) ends the dialog with IDOK.
            if (item.id == 1)
            {
                control.Click += (sender, e) => End(1);
            }
            Controls.Add(control);
        }
    }

    /// <summary>GetDlgItem: the item of the window hWnd whose id is nID.</summary>
    internal static Control Item(nint hWnd, int nID) =>
        Control.FromHandle(hWnd).Controls.Cast<Control>().FirstOrDefault(c => (c.Tag as int?) == nID);

    /// <summary>EndDialog.</summary>
    internal void End(int code)
    {
        result = code;
        Close();
    }

    internal void Send(int msg, nuint wParam, nint lParam)
    {
        Message m = Message.Create(Handle, msg, (nint)wParam, lParam);
        WndProc(ref m);
    }

    protected override void OnClientSizeChanged(EventArgs e)
    {
        base.OnClientSizeChanged(e);
        // WM_SIZE, which Mono does not send.
        if (IsHandleCreated)
        {
            Send(5, 0, ClientSize.Width | (ClientSize.Height << 16));
        }
    }

    protected override void WndProc(ref Message m)
    {
        if (dlg->m_hWnd == null)
        {
            base.WndProc(ref m);
            return;
        }

        DialogForm outer = current;
        Message outerMessage = message;
        current = this;
        message = m;
        int lResult = ((delegate*<CWnd*, uint, uint, int, int>)dlg->vfptr[3])(dlg, (uint)m.Msg, (uint)(nint)m.WParam, (int)(nint)m.LParam);
        m.Result = (lResult == (int)(nint)message.Result) ? message.Result : (nint)lResult;
        current = outer;
        message = outerMessage;
    }

    /// <summary>CWnd::Default: the current message's default handling and result.</summary>
    internal int Default()
    {
        base.WndProc(ref message);
        return (int)(nint)message.Result;
    }

    public bool PreFilterMessage(ref Message m)
    {
        if (Control.FromChildHandle(m.HWnd)?.TopLevelControl != this)
        {
            return false;
        }

        var msg = new tagMSG { hwnd = (HWND__*)m.HWnd, message = (uint)m.Msg, wParam = (nuint)(nint)m.WParam, lParam = m.LParam };
        return ((delegate*<CWnd*, tagMSG*, int>)dlg->vfptr[2])(dlg, &msg) != 0;
    }
}

internal partial class Module1
{
    private static unsafe AFX_MSGMAP* emptyMessageMap;

    /// <summary>CDialog::DoModal: shows the dialog of template t until EndDialog or its frame closes it
    /// (IDCANCEL), then destroys its window; returns the EndDialog code.</summary>
    internal static unsafe int DoModal(CWnd* a, DLGTEMPLATE t)
    {
        using var form = new DialogForm(a, t);
        a->m_hWnd = (HWND__*)form.Handle;
        ((delegate*<CWnd*, int>)a->vfptr[1])(a);
        Application.AddMessageFilter(form);
        form.ShowDialog();
        Application.RemoveMessageFilter(form);
        a->m_hWnd = null;
        return form.result;
    }

    /// <summary>CDialog::OnInitDialog: DoDataExchange into the controls.</summary>
    internal static unsafe int OnInitDialog(CWnd* a)
    {
        var dx = new CDataExchange { m_bSaveAndValidate = 0, m_pDlgWnd = a };
        ((delegate*<CWnd*, CDataExchange*, void>)a->vfptr[0])(a, &dx);
        return 1;
    }

    /// <summary>CDialog::PreTranslateMessage: Enter ends the dialog with IDOK, Escape with IDCANCEL.</summary>
    internal static unsafe int PreTranslateMessage(CDialogEx* a, tagMSG* pMsg)
    {
        if (pMsg->message == 0x100 && (pMsg->wParam == 0x0D || pMsg->wParam == 0x1B))
        {
            ((DialogForm)Control.FromHandle((nint)a->m_hWnd)).End((pMsg->wParam == 0x0D) ? 1 : 2);
            return 1;
        }

        return 0;
    }

    /// <summary>CWnd::WindowProc: the handler of the message map's entry for message, else Default.</summary>
    internal static unsafe int WindowProc(CWnd* a, uint message, uint wParam, int lParam)
    {
        AFX_MSGMAP* map = ((delegate*<CWnd*, AFX_MSGMAP*>)a->vfptr[4])(a);

        for (AFX_MSGMAP_ENTRY* entry = map->lpEntries; entry->nMessage != 0; entry++)
        {
            if (entry->nMessage == message)
            {
                return ((delegate*<CWnd*, uint, int, int>)entry->pfn)(a, wParam, lParam);
            }
        }

        return Default(a);
    }

    /// <summary>BEGIN_MESSAGE_MAP .. END_MESSAGE_MAP: a map of the entries, closed by a zero entry.</summary>
    internal static unsafe AFX_MSGMAP* MessageMap(params AFX_MSGMAP_ENTRY[] entries)
    {
        var map = (AFX_MSGMAP*)@new((nuint)(sizeof(AFX_MSGMAP) + ((entries.Length + 1) * sizeof(AFX_MSGMAP_ENTRY))));
        map->lpEntries = (AFX_MSGMAP_ENTRY*)(map + 1);

        for (int i = 0; i < entries.Length; i++)
        {
            map->lpEntries[i] = entries[i];
        }

        return map;
    }

    /// <summary>GetMessageMap of a dialog with no entries of its own.</summary>
    internal static unsafe AFX_MSGMAP* GetMessageMap(CWnd* a)
    {
        return (emptyMessageMap != null) ? emptyMessageMap : (emptyMessageMap = MessageMap());
    }

    /// <summary>CWnd::Default.</summary>
    internal static unsafe int Default(CWnd* a)
    {
        return DialogForm.current.Default();
    }

    /// <summary>CWnd::OnActivate.</summary>
    internal static unsafe void OnActivate(CDialogEx* a, uint nState, CWnd* pWndOther, int bMinimized)
    {
        Default((CWnd*)a);
    }

    /// <summary>CWnd::OnNotify: not handled.</summary>
    internal static unsafe int OnNotify(CWnd* a, uint wParam, int lParam, int* pResult)
    {
        return 0;
    }

    /// <summary>CDialogEx::OnCtlColor: the default colours.</summary>
    internal static unsafe HBRUSH__* OnCtlColor(CDialogEx* a, CDC* pDC, CWnd* pWnd, uint nCtlColor)
    {
        return null;
    }

    /// <summary>CDialogEx::~CDialogEx: destroys the window if it still has one.</summary>
    internal static unsafe void Destruct(CDialogEx* a)
    {
        Control.FromHandle((nint)a->m_hWnd)?.Dispose();
    }

    /// <summary>DDX_Control: the CWnd at rControl gets dialog item nIDC.</summary>
    internal static unsafe void DDX_Control(CDataExchange* pDX, int nIDC, void* rControl)
    {
        ((CWnd*)rControl)->m_hWnd = (HWND__*)DialogForm.Item((nint)pDX->m_pDlgWnd->m_hWnd, nIDC).Handle;
    }

    /// <summary>CWnd::GetControlUnknown: this host has no OLE controls.</summary>
    internal static unsafe void* GetControlUnknown(CWnd* a)
    {
        return null;
    }

    /// <summary>CWinFormsControl::CreateManagedControl: a ZedGraphControl takes the place and bounds of
    /// the parent's item nPlaceholderID; 0 when there is no such item.</summary>
    internal static unsafe int CreateManagedControl(CWinFormsControl_ZedGraphControl* a, uint dwStyle, int nPlaceholderID, nint pParentWnd)
    {
        Control placeholder = DialogForm.Item((nint)((CWnd*)pParentWnd)->m_hWnd, nPlaceholderID);

        if (placeholder == null)
        {
            return 0;
        }

        var control = new ZedGraphControl { Bounds = placeholder.Bounds, Tag = nPlaceholderID };
        placeholder.Parent.Controls.Add(control);
        placeholder.Dispose();
        a->m_pWFControl = (CWinFormsControlSite*)@new((nuint)sizeof(CWinFormsControlSite));
        a->m_pWFControl->m_gcControl = (int)(nint)GCHandle.Alloc(control);
        a->m_hWnd = (HWND__*)control.Handle;
        return 1;
    }

    /// <summary>CWinFormsControlSite::get_Control.</summary>
    internal static unsafe object GetControl(CWinFormsControlSite* a)
    {
        return ((GCHandle)(nint)a->m_gcControl).Target;
    }

    /// <summary>CWnd::MoveWindow.</summary>
    internal static unsafe void MoveWindow(CWnd* a, int x, int y, int nWidth, int nHeight, int bRepaint)
    {
        if (a->m_hWnd != null)
        {
            Control.FromHandle((nint)a->m_hWnd).SetBounds(x, y, nWidth, nHeight);
        }
    }

    private static unsafe TreeNode Node(CTreeCtrl* a, _TREEITEM* hItem)
    {
        return TreeNode.FromHandle((TreeView)Control.FromHandle((nint)a->m_hWnd), (nint)hItem);
    }

    /// <summary>CTreeCtrl::GetItemData.</summary>
    internal static unsafe nuint GetItemData(CTreeCtrl* a, _TREEITEM* hItem)
    {
        return (nuint)(Node(a, hItem).Tag is int data ? data : 0);
    }

    /// <summary>CTreeCtrl::SetItem: mask 4 (TVIF_PARAM) sets the item's data.</summary>
    internal static unsafe int SetItem(CTreeCtrl* a, _TREEITEM* hItem, uint nMask, char* lpszItem, int nImage, int nSelectedImage, uint nState, uint nStateMask, int lParam)
    {
        if ((nMask & 4) != 0)
        {
            Node(a, hItem).Tag = lParam;
        }

        return 1;
    }

    /// <summary>CTreeCtrl::InsertItem: appends an item under hParent, at the root for null.</summary>
    internal static unsafe _TREEITEM* InsertItem(CTreeCtrl* a, char* lpszItem, _TREEITEM* hParent)
    {
        var node = new TreeNode(new string(lpszItem));
        ((hParent == null) ? ((TreeView)Control.FromHandle((nint)a->m_hWnd)).Nodes : Node(a, hParent).Nodes).Add(node);
        return (_TREEITEM*)node.Handle;
    }

    /// <summary>The left edge in pixels: one dialog unit is one pixel here.</summary>
    internal static int ToPixels(int nValue)
    {
        return nValue;
    }

    /// <summary>CStringT::Compare, ordinal.</summary>
    internal static unsafe int Compare(CStringT* a, char* psz)
    {
        return string.CompareOrdinal(new string(a->m_pszData), new string(psz));
    }

    /// <summary>CSimpleStringT::GetString.</summary>
    internal static unsafe char* GetString(CSimpleStringT* a)
    {
        return a->m_pszData;
    }

    /// <summary>std::string::assign: a copy of the n bytes at p and a 0.</summary>
    internal static unsafe std.basic_string* Assign(std.basic_string* a, sbyte* p, uint n)
    {
        var copy = (sbyte*)@new(n + 1);
        Buffer.MemoryCopy(p, copy, n + 1, n);
        a->_Bx = copy;
        a->_Mysize = n;
        return a;
    }

    /// <summary>CArray&lt;CRow_DB_WiFiSensor*&gt;::SetSize: size 0 frees the data.</summary>
    internal static unsafe void SetSize(CArray_CRow_DB_WiFiSensorPtr* a, int nNewSize, int nGrowBy)
    {
        delete(a->m_pData);
        a->m_pData = null;
        a->m_nSize = 0;
    }

    /// <summary>CArray&lt;int&gt;::SetSize: size 0 frees the data.</summary>
    internal static unsafe void SetSize(CArray_int* a, int nNewSize, int nGrowBy)
    {
        delete(a->m_pData);
        a->m_pData = null;
        a->m_nSize = 0;
    }
}
