using System;
using System.Linq;
using System.Windows.Forms;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace TalteVan.MacroSheet
{
    /// <summary>
    /// The add-in's log: messages go through NLog; the admin and user forms show them in their
    /// RichTextBox through MacroSheetLog.RichTextBoxTarget.
    /// </summary>
    internal static class MacroSheetLog
    {
        private static readonly Logger Log = LogManager.GetLogger("MacroSheet");

        /// <summary>Logs a message; a sheet row number above 0 goes in front of it.</summary>
        internal static void WriteLogMessage(string message, LogLevel level, ushort rowNumber = 0, Exception exception = null)
        {
            string text = rowNumber > 0 ? string.Format("Row {0}: {1}", rowNumber, message) : message;
            Log.Log(level, exception, text);
        }

        /// <summary>Adds (once) a target that writes every message of level Info and above into the form's RichTextBox.</summary>
        internal static void InitializeRichTextBoxLogger(string targetName, string formName, string controlName)
        {
            LoggingConfiguration config = LogManager.Configuration ?? new LoggingConfiguration();
            if (config.FindTargetByName(targetName) == null)
            {
                var target = new RichTextBoxTarget { Name = targetName, FormName = formName, ControlName = controlName };
                config.AddTarget(target);
                config.AddRule(LogLevel.Info, LogLevel.Fatal, target, "MacroSheet");
            }
            LogManager.Configuration = config;
        }

        /// <summary>Appends each message as a line to the RichTextBox ControlName on the open form FormName.</summary>
        internal sealed class RichTextBoxTarget : TargetWithLayout
        {
            public string FormName { get; set; }
            public string ControlName { get; set; }

            public RichTextBoxTarget()
            {
                Layout = "${time} ${level:uppercase=true}: ${message}${onexception:inner= ${exception}}";
            }

            protected override void Write(LogEventInfo logEvent)
            {
                string line = Layout.Render(logEvent);
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == FormName);
                if (form == null) return;
                RichTextBox box = form.Controls.Find(ControlName, true).OfType<RichTextBox>().FirstOrDefault();
                if (box == null || box.IsDisposed) return;
                Action append = () =>
                {
                    box.AppendText(line + Environment.NewLine);
                    box.ScrollToCaret();
                };
                if (box.InvokeRequired) box.BeginInvoke(append); else append();
            }
        }
    }
}
