/*
 * Drop-down list that polls the assigned Logger every 500 ms and shows all of its messages as
 * time-and-text lines, selecting the newest one. It reloads only when the logger's last message id
 * has risen past the one it last loaded. Its tooltip is kept equal to the displayed text.
 */
using System;
using System.Windows.Forms;
using DarkGray.OpcServer;
using System.Collections;
using INSATSystem.Library;
using INSATSystem.Library.Timing.Monitoring;

namespace MasterOpc_Gui
{
	/// <summary>
	/// Summary description for LoggerComboBox.
	/// </summary>
	public class LoggerComboBox : ComboBox
	{		
		public LoggerComboBox()
		{
			this.DropDownStyle = ComboBoxStyle.DropDownList;
			_timer.Interval = 500;
			_timer.Enabled = true;
			TimerManager.RegisterAndAdvise("LoggerComboBox._timer_Tick",_timer, new EventHandler(this._timer_Tick));
		}

		private void _timer_Tick(object sender, System.EventArgs e)
		{
			if ( null != Logger )
			{
				if (Logger.MessageAddedLastId > _messageAddedLastId)
				{
					// Reloads the whole message list and selects the last one, so the newest
					// message stays visible. The last id is read before the list, so a message
					// logged in between is loaded again on the next tick.
					long lastId = Logger.MessageAddedLastId;
					this.DataSource = MessagesVsTime( Logger.GetNewMessages(-1));
					int count = Items.Count;
					if (count > 0)
					{
						this.SelectedIndex = count -1;
					}
					_messageAddedLastId = lastId;
				}
			}
			UpdateTooltip();
		}

		private string[] MessagesVsTime( LoggerMessage[] messages)
		{
			ArrayList textMessages = new ArrayList();
			foreach (LoggerMessage message in messages)
			{
				// Each line is the message time, a semicolon and a space, then the message text.
				textMessages.Add( string.Format( "{0}; {1}", message.Time, message.Message ));
			}
			return (string[])textMessages.ToArray( typeof(string));
		}

		public ILogger Logger;
		private Timer _timer = new Timer();

		/// <summary>
		/// Starts at -1, so any logger id above -1 triggers the first load.
		/// </summary>
		private long _messageAddedLastId = -1;

		protected override void Dispose(bool disposing)
		{
			DisposeToolTip();
			// The timer is stopped and unhooked before base disposal, so no later tick runs
			// against the disposed control.
			_timer.Enabled = false;
			_timer.Tick -= new EventHandler(this._timer_Tick);
			base.Dispose (disposing);
		}

		private ToolTip _toolTip;

		private ToolTip ToolTip
		{
			get 
			{
				if ( null == _toolTip )
				{
					_toolTip = new ToolTip();
					
					_toolTip.AutoPopDelay = 10000;
					_toolTip.InitialDelay = 100;
					_toolTip.ReshowDelay = 100;
					
					// Goes through the property, which returns the new instance because _toolTip
					// is already assigned, so no second tooltip is created.
					ToolTip.ShowAlways = true;
				}
				return _toolTip;
			}
		}

		private void DisposeToolTip()
		{
			if ( null != _toolTip )
			{
				_toolTip.Dispose();
			}
			_toolTip = null;
		}
		private string oldTooltipText = null;
		/// <summary>
		/// SetToolTip is called only when the text has changed, so a tick with the same selection
		/// does no tooltip work.
		/// </summary>
		private void UpdateTooltip()
		{
			string newText = this.Text;
			if ( oldTooltipText != newText )
			{
				ToolTip.SetToolTip( this, newText );
				oldTooltipText = newText;
			}
		}
		
	}
}
