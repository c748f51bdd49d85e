/*
 * Wraps a raw window handle as an IWin32Window so it can be passed where Windows Forms expects an
 * owner window.
 */
using System;
using System.Windows.Forms;

namespace TalteVan.Helper
{
    internal sealed class Win32Window : IWin32Window
    {
        private readonly IntPtr _handle;

        internal Win32Window(IntPtr handlePtr)
        {
            _handle = handlePtr;
        }

        public IntPtr Handle
        {
            get { return _handle; }
        }
    }
}
