/*
 * Shows a borderless, topmost splash form with a rendered title image, a description, a version,
 * contact links and optional close and register buttons. The constructor fills the controls and
 * stores the two time values. The Load handler then starts the timers: one closes the form after
 * the show time, and a per-second countdown enables the close button when it runs out. Every close
 * path goes through Schliessen, which stops all timers. It then either closes the form itself or,
 * in thread mode, raises CloseForm on the form's thread so the owner closes it. Registering hides
 * the form while the license registration runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using SOLROTIA.FrameWork.Common.My;
using SOLROTIA.FrameWork.Common.My.Resources;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Util = SOLROTIA.FrameWork.Common.Util;

namespace SOLROTIA.FrameWork.Common
{
	[DesignerGenerated()]
	internal sealed class SolrotiaSplashScreen : Form
	{
		
		/// <summary>
		/// Disposing components also disposes TimerAutoClose, which was created with it as its
		/// container; the System.Timers timers are not added to it.
		/// </summary>
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try {
				if (disposing && components != null) {
					components.Dispose();
				}
			} finally {
				base.Dispose(disposing);
			}
		}

		private System.ComponentModel.IContainer components;
		private PictureBox picTitle;
		private PictureBox picLogos;
		private PictureBox picSOLROTIA;
		private Label lblDescription;
		private Label lblVersion;
		private Button cmdClose;
		private Panel PanelSOLROTIAAdresse;
		private LinkLabel lblWWW;
		private LinkLabel lblMail;
		private Label Label7;
		private Label Label6;
		private Label Label5;
		private Label Label3;
		private Label Label2;
		private Label Label1;
		internal Panel PanelMain;
		private PictureBox picBranchen;
		private Button cmdRegister;
		internal System.Windows.Forms.Timer TimerAutoClose;

		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SolrotiaSplashScreen));
			picTitle = new PictureBox();
			picLogos = new PictureBox();
			picSOLROTIA = new PictureBox();
			lblDescription = new Label();
			lblVersion = new Label();
			cmdClose = new Button();
			PanelSOLROTIAAdresse = new Panel();
			lblWWW = new LinkLabel();
			lblMail = new LinkLabel();
			Label7 = new Label();
			Label6 = new Label();
			Label5 = new Label();
			Label3 = new Label();
			Label2 = new Label();
			Label1 = new Label();
			PanelMain = new Panel();
			cmdRegister = new Button();
			picBranchen = new PictureBox();
			TimerAutoClose = new System.Windows.Forms.Timer(components);
			((ISupportInitialize)picTitle).BeginInit();
			((ISupportInitialize)picLogos).BeginInit();
			((ISupportInitialize)picSOLROTIA).BeginInit();
			PanelSOLROTIAAdresse.SuspendLayout();
			PanelMain.SuspendLayout();
			((ISupportInitialize)picBranchen).BeginInit();
			SuspendLayout();
			//
			//picTitle
			//
			picTitle.Location = new Point(0, 53);
			picTitle.Name = "picTitle";
			picTitle.Size = new Size(528, 100);
			picTitle.TabIndex = 10;
			picTitle.TabStop = false;
			//
			//picLogos
			//
			picLogos.Image = (Image)resources.GetObject("picLogos.Image");
			picLogos.Location = new Point(3, 3);
			picLogos.Name = "picLogos";
			picLogos.Size = new Size(392, 53);
			picLogos.SizeMode = PictureBoxSizeMode.Zoom;
			picLogos.TabIndex = 9;
			picLogos.TabStop = false;
			//
			//picSOLROTIA
			//
			picSOLROTIA.Image = (Image)resources.GetObject("picSOLROTIA.Image");
			picSOLROTIA.Location = new Point(526, 3);
			picSOLROTIA.Name = "picSOLROTIA";
			picSOLROTIA.Size = new Size(143, 63);
			picSOLROTIA.SizeMode = PictureBoxSizeMode.Zoom;
			picSOLROTIA.TabIndex = 0;
			picSOLROTIA.TabStop = false;
			//
			//lblDescription
			//
			lblDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			lblDescription.BackColor = Color.Transparent;
			lblDescription.Font = new Font("Franklin Gothic Book", 20.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			lblDescription.Location = new Point(3, 146);
			lblDescription.Name = "lblDescription";
			lblDescription.Size = new Size(666, 82);
			lblDescription.TabIndex = 11;
			lblDescription.Text = "Description";
			lblDescription.TextAlign = ContentAlignment.MiddleLeft;
			//
			//lblVersion
			//
			lblVersion.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			lblVersion.BackColor = Color.Transparent;
			lblVersion.Font = new Font("Franklin Gothic Book", 18f, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblVersion.Location = new Point(4, 228);
			lblVersion.Name = "lblVersion";
			lblVersion.Size = new Size(665, 41);
			lblVersion.TabIndex = 8;
			lblVersion.Text = "Version {0}.{1:00}.{2:0000}.{3}";
			lblVersion.TextAlign = ContentAlignment.MiddleLeft;
			//
			//cmdClose
			//
			cmdClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			cmdClose.BackColor = Color.Transparent;
			cmdClose.BackgroundImageLayout = ImageLayout.None;
			cmdClose.FlatAppearance.BorderSize = 0;
			cmdClose.FlatAppearance.MouseDownBackColor = Color.White;
			cmdClose.FlatAppearance.MouseOverBackColor = Color.White;
			cmdClose.FlatStyle = FlatStyle.Flat;
			cmdClose.Image = (Image)resources.GetObject("cmdClose.Image");
			cmdClose.ImageAlign = ContentAlignment.MiddleRight;
			cmdClose.Location = new Point(591, 379);
			cmdClose.Name = "cmdClose";
			cmdClose.Size = new Size(78, 25);
			cmdClose.TabIndex = 6;
			cmdClose.TabStop = false;
			cmdClose.Text = "Schließen";
			cmdClose.UseVisualStyleBackColor = false;
			cmdClose.MouseLeave += cmdClose_MouseLeave;
			cmdClose.MouseEnter += cmdClose_MouseEnter;
			cmdClose.Click += cmdClose_Click;
			//
			//PanelSOLROTIAAdresse
			//
			PanelSOLROTIAAdresse.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			PanelSOLROTIAAdresse.Controls.Add(lblWWW);
			PanelSOLROTIAAdresse.Controls.Add(lblMail);
			PanelSOLROTIAAdresse.Controls.Add(Label7);
			PanelSOLROTIAAdresse.Controls.Add(Label6);
			PanelSOLROTIAAdresse.Controls.Add(Label5);
			PanelSOLROTIAAdresse.Controls.Add(Label3);
			PanelSOLROTIAAdresse.Controls.Add(Label2);
			PanelSOLROTIAAdresse.Controls.Add(Label1);
			PanelSOLROTIAAdresse.Location = new Point(3, 272);
			PanelSOLROTIAAdresse.Name = "PanelSOLROTIAAdresse";
			PanelSOLROTIAAdresse.Size = new Size(666, 80);
			PanelSOLROTIAAdresse.TabIndex = 1;
			//
			//lblWWW
			//
			lblWWW.AutoSize = true;
			lblWWW.Font = new Font("Arial", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblWWW.LinkColor = Color.FromArgb(39, 72, 151);
			lblWWW.Location = new Point(161, 54);
			lblWWW.Name = "lblWWW";
			lblWWW.Size = new Size(181, 16);
			lblWWW.TabIndex = 8;
			lblWWW.TabStop = true;
			lblWWW.Text = "http://www.vendor.example";
			lblWWW.LinkClicked += lblWWW_LinkClicked;
			//
			//lblMail
			//
			lblMail.AutoSize = true;
			lblMail.Font = new Font("Arial", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblMail.LinkColor = Color.FromArgb(39, 72, 151);
			lblMail.Location = new Point(5, 54);
			lblMail.Name = "lblMail";
			lblMail.Size = new Size(145, 16);
			lblMail.TabIndex = 7;
			lblMail.TabStop = true;
			lblMail.Text = "info@vendor.example";
			lblMail.LinkClicked += lblMail_LinkClicked;
			//
			//Label7
			//
			Label7.AutoSize = true;
			Label7.Font = new Font("Arial", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			Label7.ForeColor = Color.FromArgb(39, 72, 151);
			Label7.Location = new Point(353, 54);
			Label7.Name = "Label7";
			Label7.Size = new Size(313, 16);
			Label7.TabIndex = 6;
			Label7.Text = "Schneller und effizienter - Ihr Mehrwert mit SOLROTIA";
			//
			//Label6
			//
			Label6.AutoSize = true;
			Label6.Font = new Font("Arial", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			Label6.ForeColor = Color.Gray;
			Label6.Location = new Point(342, 54);
			Label6.Name = "Label6";
			Label6.Size = new Size(11, 16);
			Label6.TabIndex = 5;
			Label6.Text = "|";
			//
			//Label5
			//
			Label5.AutoSize = true;
			Label5.Font = new Font("Arial", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			Label5.ForeColor = Color.Gray;
			Label5.Location = new Point(150, 54);
			Label5.Name = "Label5";
			Label5.Size = new Size(11, 16);
			Label5.TabIndex = 4;
			Label5.Text = "|";
			//
			//Label3
			//
			Label3.AutoSize = true;
			Label3.Font = new Font("Arial", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			Label3.ForeColor = Color.Gray;
			Label3.Location = new Point(5, 36);
			Label3.Name = "Label3";
			Label3.Size = new Size(349, 16);
			Label3.TabIndex = 2;
			Label3.Text = "Telefon: +49 (0)000-000000-0\u00A0| Fax: +49 (0)000-000000-29";
			//
			//Label2
			//
			Label2.AutoSize = true;
			Label2.Font = new Font("Arial", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			Label2.ForeColor = Color.Gray;
			Label2.Location = new Point(5, 18);
			Label2.Name = "Label2";
			Label2.Size = new Size(421, 16);
			Label2.TabIndex = 1;
			Label2.Text = "Musterstraße 1 | 00000 Musterstadt\u00A0| Deutschland ";
			//
			//Label1
			//
			Label1.AutoSize = true;
			Label1.Font = new Font("Arial", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			Label1.ForeColor = Color.FromArgb(39, 72, 151);
			Label1.Location = new Point(5, 0);
			Label1.Name = "Label1";
			Label1.Size = new Size(143, 16);
			Label1.TabIndex = 0;
			Label1.Text = "SOLROTIA Software GmbH ";
			//
			//PanelMain
			//
			PanelMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			PanelMain.BackColor = SystemColors.Window;
			PanelMain.Controls.Add(cmdRegister);
			PanelMain.Controls.Add(cmdClose);
			PanelMain.Controls.Add(lblVersion);
			PanelMain.Controls.Add(PanelSOLROTIAAdresse);
			PanelMain.Controls.Add(lblDescription);
			PanelMain.Controls.Add(picTitle);
			PanelMain.Controls.Add(picSOLROTIA);
			PanelMain.Controls.Add(picLogos);
			PanelMain.Controls.Add(picBranchen);
			PanelMain.Location = new Point(3, 3);
			PanelMain.Name = "PanelMain";
			PanelMain.Size = new Size(672, 405);
			PanelMain.TabIndex = 13;
			//
			//cmdRegister
			//
			cmdRegister.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			cmdRegister.BackColor = Color.Transparent;
			cmdRegister.BackgroundImageLayout = ImageLayout.None;
			cmdRegister.FlatAppearance.BorderSize = 0;
			cmdRegister.FlatAppearance.MouseDownBackColor = Color.White;
			cmdRegister.FlatAppearance.MouseOverBackColor = Color.White;
			cmdRegister.FlatStyle = FlatStyle.Flat;
			cmdRegister.ImageAlign = ContentAlignment.MiddleRight;
			cmdRegister.Location = new Point(507, 379);
			cmdRegister.Name = "cmdRegister";
			cmdRegister.Size = new Size(78, 25);
			cmdRegister.TabIndex = 14;
			cmdRegister.TabStop = false;
			cmdRegister.Text = "Registrieren";
			cmdRegister.UseVisualStyleBackColor = false;
			cmdRegister.MouseLeave += cmdClose_MouseLeave;
			cmdRegister.MouseEnter += cmdClose_MouseEnter;
			cmdRegister.Click += cmdRegister_Click;
			//
			//picBranchen
			//
			picBranchen.Image = (Image)resources.GetObject("picBranchen.Image");
			picBranchen.Location = new Point(3, 358);
			picBranchen.Name = "picBranchen";
			picBranchen.Size = new Size(666, 35);
			picBranchen.SizeMode = PictureBoxSizeMode.Zoom;
			picBranchen.TabIndex = 13;
			picBranchen.TabStop = false;
			//
			//TimerAutoClose
			//
			TimerAutoClose.Tick += TimerAutoClose_Tick;
			//
			//SolrotiaSplashScreen
			//
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.FromArgb(39, 72, 151);
			BackgroundImageLayout = ImageLayout.Zoom;
			ClientSize = new Size(678, 411);
			ControlBox = false;
			Controls.Add(PanelMain);
			FormBorderStyle = FormBorderStyle.None;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SolrotiaSplashScreen";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			TopMost = true;
			((ISupportInitialize)picTitle).EndInit();
			((ISupportInitialize)picLogos).EndInit();
			((ISupportInitialize)picSOLROTIA).EndInit();
			PanelSOLROTIAAdresse.ResumeLayout(false);
			PanelSOLROTIAAdresse.PerformLayout();
			PanelMain.ResumeLayout(false);
			((ISupportInitialize)picBranchen).EndInit();
			ResumeLayout(false);
		}

		/// <summary>
		/// Show time in seconds; zero means no auto close, and then the close button is visible
		/// from the start.
		/// </summary>
		private int _secondsForShow;
		/// <summary>
		/// Seconds left before the close button is enabled; CloseCountDown lowers it by one per
		/// tick.
		/// </summary>
		private int _secondsToClose;
		/// <summary>
		/// Chooses between form-thread timers ending in Close() and pool-thread timers ending in
		/// the CloseForm event.
		/// </summary>
		private readonly bool _runInThread;
		private readonly License _license;
		/// <summary>
		/// Defaults to the creating thread's culture and is replaced only by a non-null constructor
		/// argument.
		/// </summary>
		private System.Globalization.CultureInfo _cultureInfo = Thread.CurrentThread.CurrentCulture;
		private System.Timers.Timer _timerAutoCloseThread;
		private System.Timers.Timer _timerCloseEnabledThread;


		public SolrotiaSplashScreen(
		string title,
		string description,
		string version,
		string copyright,
		int secondsForShow,
		int secondsToClose,
		bool register,
		System.Globalization.CultureInfo cultureInfo,
		ref License lic,
		bool runInThread)
		{

			// Timers are started in the Load handler, not in the constructor, so no countdown runs
			// before the form is loaded.
			Load += SplashScreen_Load;

			//Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
			if (cultureInfo != null) {
				_cultureInfo = cultureInfo;
			}

			//Fügen Sie Initialisierungen nach dem InitializeComponent()-Aufruf hinzu.
			TopMost = true;
			_secondsForShow = secondsForShow;
			_runInThread = runInThread;
			_license = lic;
			cmdClose.Image = null;
			// The close button is shown only when there is no auto-close time; with secondsToClose
			// over zero it is also disabled below until the countdown ends.
			cmdClose.Visible = secondsForShow == 0;
			lblVersion.Text = version;
			lblDescription.Text = description;
			//title
			picTitle.Image = TitleText(title, 230, 3, picTitle.Width);
			//Register-Button
			cmdRegister.Visible = register;
			cmdRegister.Text = Util.GetResLang(() => Language.Button_Register, cultureInfo);
			_secondsToClose = secondsToClose;
			// Example: secondsToClose 3 shows the short seconds text with 3 in bold, and the
			// button stays disabled until CloseCountDown ends the count.
			if (secondsToClose > 0) {
				cmdClose.Enabled = false;
				cmdClose.Text = Util.GetResLang(() => Language.SecondsShort, cultureInfo, _secondsToClose.ToString());
				cmdClose.Font = new Font(cmdClose.Font, FontStyle.Bold);
			} else {
				cmdClose.Text = Util.GetResLang(() => Language.Button_Close, cultureInfo);
			}
		}

		private void SplashScreen_Load(object sender, EventArgs e)
		{
			// The per-second countdown timer runs in both modes. Outside thread mode it raises
			// Elapsed on the form's thread.
			if (!_runInThread) {
				if (_secondsForShow > 0) {
					// Seconds to milliseconds: a show time of 5 gives an interval of 5000, after
					// which TimerAutoClose_Tick closes once.
					TimerAutoClose.Interval = _secondsForShow * 1000;
					TimerAutoClose.Start();
				}
				if (_secondsToClose > 0) {
					_timerCloseEnabledThread = new System.Timers.Timer(1000);
					_timerCloseEnabledThread.SynchronizingObject = this;
					_timerCloseEnabledThread.Elapsed += CloseCountDown;
					_timerCloseEnabledThread.Start();
				}
			} else {
				if (_secondsForShow > 0) {
					// Without a SynchronizingObject, Elapsed runs on a thread-pool thread, so
					// Schliessen has to marshal itself onto the form's thread.
					_timerAutoCloseThread = new System.Timers.Timer(_secondsForShow * 1000);
					_timerAutoCloseThread.Elapsed += (s, e2) => { Schliessen(); };
					_timerAutoCloseThread.Start();
				}
				if (_secondsToClose > 0) {
					_timerCloseEnabledThread = new System.Timers.Timer(1000);
					_timerCloseEnabledThread.Elapsed += CloseCountDown;
					_timerCloseEnabledThread.Start();
				}
			}

			this.BringToFront();
		}

		#region Ereignis-Handler

		private void lblMail_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("mailto:" + lblMail.Text);
		}

		private void lblWWW_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start(lblWWW.Text);
		}

		private void cmdClose_Click(System.Object sender, System.EventArgs e)
		{
			Schliessen();
		}

		private void cmdRegister_Click(System.Object sender, System.EventArgs e)
		{
			Registrieren();
		}

		private void cmdClose_MouseEnter(System.Object sender, System.EventArgs e)
		{
			// Shared by both buttons: through late binding it sets FlatAppearance.BorderSize on
			// whichever button raised the event, 1 on enter and 0 on leave.
			NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sender, null, "FlatAppearance", new object[] { }, null, null, null), null, "BorderSize", new object[] { 1 }, null, null, false, true);
		}

		private void cmdClose_MouseLeave(System.Object sender, System.EventArgs e)
		{
			NewLateBinding.LateSetComplex(NewLateBinding.LateGet(sender, null, "FlatAppearance", new object[] { }, null, null, null), null, "BorderSize", new object[] { 0 }, null, null, false, true);
		}

		#endregion

		public delegate void CloseFormEventHandler();
		public event CloseFormEventHandler CloseForm;

		private void Schliessen()
		{
			// Timers are stopped and dropped first, so the second pass after Invoke finds them
			// already null.
			TimerAutoClose.Enabled = false;
			if (_timerAutoCloseThread != null) {
				_timerAutoCloseThread.Enabled = false;
				_timerAutoCloseThread = null;
			}
			if (_timerCloseEnabledThread != null) {
				_timerCloseEnabledThread.Enabled = false;
				_timerCloseEnabledThread = null;
			}
			if (_runInThread) {
				// lblVersion stands for the form's thread: from a timer thread the method re-runs
				// itself through Invoke, and only on the form's thread raises CloseForm for the
				// owner to close the form.
				if (lblVersion.InvokeRequired) {
					SchliessenCallback cb = Schliessen;
					Invoke(cb);
				} else {
					CloseForm?.Invoke();
				}
			} else {
				this.Close();
			}
		}

		public delegate void SchliessenCallback();
		private void Registrieren()
		{
			//Version registrieren/aktivieren
			this.Visible = false;
			// Runs with the form hidden; afterwards a valid key closes the splash instead of
			// showing it again.
			_license.Register(_cultureInfo);
			// A close made while the dialog was open (the time for show ran out) was lost on the
			// hidden form, so it is made again instead of showing the form.
			if (_license.CheckLicenseKey() || _secondsForShow > 0 && _timerAutoCloseThread == null && !TimerAutoClose.Enabled) {
				Schliessen();
			} else {
				this.Visible = true;
			}
		}

		public delegate void CloseCountDownCallback(object sender, System.Timers.ElapsedEventArgs e);
		private void CloseCountDown(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Example with 3 seconds: the first two ticks take the count to 2 and then 1, and the
			// third tick lands here, stops the timer that raised it and enables the close button.
			if (_secondsToClose <= 1) {
				if (_runInThread && lblVersion.InvokeRequired) {
					CloseCountDownCallback cb = CloseCountDown;
					Invoke(cb, sender, e);
				} else if (sender != null) {
					//Zeit ist abgelaufen
					NewLateBinding.LateSet(sender, null, "Enabled", new object[] { false }, null, null);
					cmdClose.Font = new Font(cmdClose.Font, FontStyle.Regular);
					cmdClose.Text = Util.GetResLang(() => Language.Button_Close, _cultureInfo);
					cmdClose.Enabled = true;
				}
			} else {
				if (_runInThread && lblVersion.InvokeRequired) {
					CloseCountDownCallback cb = CloseCountDown;
					Invoke(cb, sender, e);
				} else {
					// Only changed on the form's thread, after the Invoke above when in thread
					// mode.
					_secondsToClose -= 1;
					cmdClose.Text = Util.GetResLang(() => Language.SecondsShort, _cultureInfo, _secondsToClose.ToString());
				}
			}
		}

		private Bitmap TitleText(string textTitle, int fontsize = 400, double teiler = 6, int maxWidth = 0)
		{
			//Titeltext erstellen.

			Font f1 = new Font("Franklin Gothic Book", fontsize, FontStyle.Bold);
			int myheight = 0;
			int mywidth = 0;
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Near;
			format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			using (Graphics g = Graphics.FromImage(new Bitmap(1, 1))) {
				{
					// Measured on a 1x1 scratch bitmap; the height is cut to 67 percent, so a
					// measured height of 400 gives 268 pixels.
					mywidth = g.MeasureString(textTitle, f1, new PointF(0, 0), format).ToSize().Width;
					myheight = (int)Math.Round((double)g.MeasureString(textTitle, f1, new PointF(0, 0), format).ToSize().Height * 0.67);
				}
			}

			//get the size of the image to print the file name to
			Bitmap piccie = new Bitmap(mywidth, myheight);
			Bitmap piccie2;
			//instantiate a graphics object
			using (Graphics g = Graphics.FromImage(piccie)) {
				{
					GraphicsPath graphicsPath = new GraphicsPath();
					graphicsPath.AddString(textTitle, f1.FontFamily, (int)f1.Style, f1.Size, new Point(0, 0), format);
					g.DrawPath(new Pen(Color.Gray, 2), graphicsPath);
					//Größe des realen Textinhalts finden (größen können durch Abschneiden von Pixeln optiomiert werden)
					graphicsPath = null;
					bool stop = false;
					int x = 0;
					try {
						// Scans columns from the right for the first pixel that is not
						// Color.FromArgb(0), the fully transparent value a new bitmap starts with,
						// to find where the drawn outline ends.
						for (x = mywidth - 1; x >= 0; x += -1) {
							for (int y = 0; y <= myheight - 1; y++) {
								if (piccie.GetPixel(x, y) != Color.FromArgb(0)) {
									stop = true;
									break;
								}
							}

							if (stop) {
								break;
							}
						}
					} catch (Exception) {
					}
					//Abbruch
					if (stop) {
						// Keeps 5 pixels past the last drawn column; if no drawn pixel is found
						// the measured width stays.
						mywidth = x + 5;
					}
				}
			}
			// Need to optimize the returned image to only be as large as the string returned
			// get the size of the new image to return
			piccie.Dispose();
			piccie = new Bitmap(mywidth, myheight);
			Rectangle targetRect = new Rectangle(0, 0, mywidth, myheight);
			using (Graphics g = Graphics.FromImage(piccie)) {
				{
					{
						// The blend runs top to bottom at 90 degrees, white at the edges and dim
						// gray in the middle, so the letters get a gradient fill and a gray
						// outline.
						using (LinearGradientBrush myb = new LinearGradientBrush(targetRect, Color.Blue, Color.White, 90)) {
							ColorBlend cb = new ColorBlend();
							cb.Colors = new Color[] { Color.White, Color.White, Color.DimGray, Color.White, Color.White };
							cb.Positions = new float[] { 0, 0.09f, 0.5f, 0.79f, 1 };
							myb.InterpolationColors = cb;
							GraphicsPath gp = new GraphicsPath();
							gp.AddString(textTitle, f1.FontFamily, (int)f1.Style, f1.Size, new Point(0, 0), format);
							g.FillPath(myb, gp);
							g.DrawPath(new Pen(Color.Gray, 2), gp);
						}
					}
				}
			}
			// Example: a 2000 pixel wide render divided by 3 gives 667, over the 528 limit, so the
			// divisor becomes 2000/528, about 3.79, and the result is 528 pixels wide.
			if (maxWidth > 0) {
				if ((int)Math.Round(mywidth / teiler) > maxWidth) {
					teiler = (double)mywidth / maxWidth;
				}
			}

			Bitmap bitmap = null; Graphics gr = null;
			{
				bitmap = new Bitmap((int)Math.Round(mywidth / teiler), (int)Math.Round(myheight / teiler));
				gr = Graphics.FromImage(bitmap);
				try {
					gr.InterpolationMode = InterpolationMode.HighQualityBilinear;
					// Scaled with bilinear filtering into the smaller size; the clone below is
					// returned and owned by the caller, which assigns it to picTitle.Image.
					gr.DrawImage(piccie, 0, 0, (int)Math.Round(mywidth / teiler) - 1, (int)Math.Round(myheight / teiler) - 1);
				} finally {
					gr?.Dispose();
				}

				piccie2 = (Bitmap)bitmap.Clone();
			}

			piccie.Dispose();
			bitmap.Dispose();
			return piccie2;
		}

		private void TimerAutoClose_Tick(object sender, EventArgs e)
		{
			// Disabled first so the form timer fires only once even if closing takes longer than
			// the interval.
			TimerAutoClose.Enabled = false;
			Schliessen();
		}
	}
}
