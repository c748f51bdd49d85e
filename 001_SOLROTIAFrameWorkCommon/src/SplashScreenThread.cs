using System.Runtime.CompilerServices;
using System.Threading;

namespace SOLROTIA.FrameWork.Common
{
    /// <summary>
    /// Shows one splash form at a time on its own thread, so the caller's thread is not blocked
    /// while the form runs its message loop.
    /// </summary>
    public class SplashScreenThread
    {
        private SolrotiaSplashScreen __frm;
        private Thread _thread;

        public SplashScreenThread()
        {
        }

        public void Show(string title, string description, string version, string copyright, int secondsForShow, int secondsToClose, bool register, System.Globalization.CultureInfo cultureInfo, License lic)
        {
            // A second Show closes the previous form before replacing it, which unhooks its
            // CloseForm handler.
            if (_frm != null)
            {
                SolrotiaSplashScreen oldFrm = _frm;
                if (oldFrm.InvokeRequired) oldFrm.Invoke(new System.Windows.Forms.MethodInvoker(oldFrm.Close)); else oldFrm.Close();
                _frm = null;
            }
            _frm = new SolrotiaSplashScreen(title, description, version, copyright, secondsForShow, secondsToClose, register, cultureInfo, ref lic, true);
            _frm.TopMost = true;
            _thread = new Thread(new ThreadStart(ShowSplashForm));
            // Culture is set before Start so the form's message loop formats and localizes with
            // the requested culture.
            _thread.CurrentUICulture = cultureInfo;
            _thread.CurrentCulture = cultureInfo;

            _thread.Start();
        }

        /// <summary>
        /// Blocks the caller until the form of the last Show has closed and its thread has ended.
        /// </summary>
        public void Join()
        {
            _thread.Join();
        }

        private void ShowSplashForm()
        {
            // Blocks this worker thread until the form closes, then clears the field unless a newer form replaced it.
            SolrotiaSplashScreen frm = _frm;
            System.Windows.Forms.Application.Run(frm);
            lock (this) { if (_frm == frm) _frm = null; }
        }

        private SolrotiaSplashScreen _frm
        {
            get
            {
                return __frm;
            }
            // Synchronized because the field is cleared from the splash thread as well as assigned
            // from the caller's thread.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Moves the CloseForm subscription from the old form to the new one so a replaced
                // form cannot fire into this instance.
                if (__frm != null)
                {
                    __frm.CloseForm -= _frm_CloseForm;
                }
                __frm = value;
                if (__frm != null)
                {
                    __frm.CloseForm += _frm_CloseForm;
                }
            }
        }

        private void _frm_CloseForm()
        {
            // The field is cleared when the form's loop ends, so a close that a hidden form lost
            // can be made again.
            _frm.Close();
        }
    }
}
