using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVVOVIK.ContactXtend
{
	/// <summary>
	/// Dialogs that slide into place as they are shown.
	/// </summary>
	public class Animate
	{
		private const int STEPINTERVAL = 10;

		/// <summary>
		/// Shows form modally, centred on the screen, sliding it up and right into place from down
		/// and left of there in steps moves. finished is called once the form is in place; the
		/// dialog's result is returned once it closes.
		/// </summary>
		public static DialogResult DialogUpRight(Form form, int steps, EventHandler finished)
		{
			Rectangle area = Screen.PrimaryScreen.WorkingArea;
			Point end = new Point(area.Left + (area.Width - form.Width) / 2, area.Top + (area.Height - form.Height) / 2);
			Size offset = new Size(-form.Width / 2, form.Height / 2);
			int step = 0;

			form.StartPosition = FormStartPosition.Manual;
			form.Location = end + offset;

			Timer timer = new Timer();
			timer.Interval = STEPINTERVAL;
			timer.Tick += delegate
			{
				step++;
				if (step < steps)
				{
					form.Location = new Point(end.X + offset.Width * (steps - step) / steps, end.Y + offset.Height * (steps - step) / steps);
					return;
				}
				timer.Stop();
				form.Location = end;
				if (finished != null)
					finished(form, EventArgs.Empty);
			};
			form.Shown += delegate { timer.Start(); };
			form.FormClosed += delegate { timer.Stop(); };
			try
			{
				return form.ShowDialog();
			}
			finally
			{
				timer.Dispose();
			}
		}
	}
}
