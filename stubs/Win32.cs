// Stand-in for the Win32 API, the C runtime and MFC's Afx helpers that src/Module1.cs calls, done over
// Windows Forms and Marshal. Window handles are the controls' own Handle values.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

internal partial class Module1
{
    /// <summary>GetWindow: 2 (GW_HWNDNEXT) the next sibling control, 3 (GW_HWNDPREV) the previous.</summary>
    internal static unsafe HWND__* GetWindow(HWND__* hWnd, uint uCmd)
    {
        Control control = Control.FromHandle((nint)hWnd);
        int step = (uCmd == 2) ? 1 : (uCmd == 3) ? -1 : 0;

        if (control?.Parent == null || step == 0)
        {
            return null;
        }

        Control.ControlCollection siblings = control.Parent.Controls;
        int index = siblings.IndexOf(control) + step;
        return (index >= 0 && index < siblings.Count) ? (HWND__*)siblings[index].Handle : null;
    }

    /// <summary>InvalidateRect: the whole window (only a null rectangle is passed).</summary>
    internal static unsafe int InvalidateRect(HWND__* hWnd, void* lpRect, int bErase)
    {
        Control.FromHandle((nint)hWnd)?.Invalidate();
        return 1;
    }

    /// <summary>UpdateWindow: paints what is invalid now.</summary>
    internal static unsafe int UpdateWindow(HWND__* hWnd)
    {
        Control.FromHandle((nint)hWnd)?.Update();
        return 1;
    }

    /// <summary>SetTimer: WM_TIMER (0x113, wParam the id) to the dialog every uElapse ms until it closes.</summary>
    internal static unsafe nuint SetTimer(HWND__* hWnd, nuint nIDEvent, uint uElapse, void* lpTimerFunc)
    {
        DialogForm form = (DialogForm)Control.FromHandle((nint)hWnd);
        var timer = new System.Windows.Forms.Timer { Interval = (int)uElapse };
        timer.Tick += (sender, e) => form.Send(0x113, nIDEvent, 0);
        form.FormClosed += (sender, e) => timer.Dispose();
        timer.Start();
        return nIDEvent;
    }

    /// <summary>SendMessageW: TVM_GETNEXTITEM (0x110A) with 0 the first root, 1 the next sibling, 4 the first child.</summary>
    internal static unsafe nint SendMessageW(HWND__* hWnd, uint Msg, nuint wParam, nint lParam)
    {
        var tree = (TreeView)Control.FromHandle((nint)hWnd);
        TreeNode node = (lParam == 0) ? null : TreeNode.FromHandle(tree, lParam);
        TreeNode next = (Msg != 0x110A) ? null : wParam == 0 ? (tree.Nodes.Count > 0 ? tree.Nodes[0] : null)
            : wParam == 1 ? node?.NextNode : wParam == 4 ? node?.FirstNode : null;
        return (next == null) ? 0 : next.Handle;
    }

    /// <summary>ClipCursor: null frees the cursor.</summary>
    internal static unsafe int ClipCursor(void* lpRect)
    {
        Cursor.Clip = System.Drawing.Rectangle.Empty;
        return 1;
    }

    /// <summary>memmove_s: 0x16 (EINVAL) for a null pointer, 0x22 (ERANGE) when count exceeds the room.</summary>
    internal static unsafe int memmove_s(void* dest, nuint destSize, void* src, nuint count)
    {
        if (dest == null || src == null)
        {
            return 0x16;
        }

        if (count > destSize)
        {
            return 0x22;
        }

        Buffer.MemoryCopy(src, dest, destSize, count);
        return 0;
    }

    /// <summary>operator new: zero-filled native memory.</summary>
    internal static unsafe void* @new(nuint size)
    {
        void* p = (void*)Marshal.AllocHGlobal((nint)size);
        for (nuint i = 0; i < size; i++)
        {
            ((byte*)p)[i] = 0;
        }

        return p;
    }

    /// <summary>operator delete.</summary>
    internal static unsafe void delete(void* p)
    {
        Marshal.FreeHGlobal((nint)p);
    }

    internal static void AfxThrowInvalidArgException() => throw new ArgumentException();

    internal static void AfxThrowMemoryException() => throw new OutOfMemoryException();

    internal static void AfxThrowNotSupportedException() => throw new NotSupportedException();

    /// <summary>AfxBeginThread: a background thread that runs UINT pfnThreadProc(LPVOID).</summary>
    internal static unsafe void AfxBeginThread(void* pfnThreadProc, void* pParam)
    {
        new Thread(() => ((delegate*<void*, uint>)pfnThreadProc)(pParam)) { IsBackground = true }.Start();
    }
}
