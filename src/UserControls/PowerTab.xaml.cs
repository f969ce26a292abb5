namespace DorveTra.UserControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Cursor = System.Windows.Forms.Cursor;
    using Cursors = System.Windows.Forms.Cursors;
    using DorveTra.Common;
    using DorveTra.GUIHelpers;
    using DorveTra.ViewModel;
    using DorveTra.ViewModel.Monitors;
    using DorveTra.CommonControls;
    using ACMWorkflowCLIWrapper;
    using MDCUtilityCLIWrapper;
    using VideoWallUtilityCLIWrapper;
    using System.Globalization;

	public partial class PowerTab : UserControl
    {
        #region DECLARATIONS
        private BindingExpression be;
 
        /// <summary>
        /// Variable to hold the instance of the Progress window which gets displayed whenever any operation 
        /// is performed on a monitor
        /// </summary>
        ProgressBarIndeterminate progressWindow;
        /// <summary>
        /// Variable to hold id values of connected monitors.
        /// </summary>
        private List<Int32> connectedIDValues;

		#endregion
		
		public PowerTab()
        {
            this.InitializeComponent();
            // The tab binds to the shared settings singleton, so the monitor lists and
            // PowerApplyTo are the same objects the worker reads.
            DataContext = LFDSettingsModel.Current;
		}
		
        /// <summary>
		/// To Get or Set the List holding the values of connected monitors ID's.
		/// </summary>
		public List<Int32> ConnectedIDValues
		{
			get
			{
				return this.connectedIDValues;
			}
			set
			{
				this.connectedIDValues = value;
			}
		}
		
        #region PowerTab Event handler
        
        /// <summary>
        /// Event Triggered when Apply button is clicked on Power Tab.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void Apply_Click(object sender, RoutedEventArgs e)
        {
			///To check if any monitor is connected or not 
		         if ((from m in LFDSettingsModel.Current.MonitorCollection
                 where (m.MonitorStatus != Status.NotConnected)
              select m).Count() < 1)
 			 {
                 ACMMessageBox.Show("Please connect a monitor first.", "Monitor Settings");
             }
			/// To check if any monitor option is selected from the "Apply To" option list.
             else if ((LFDSettingsModel.Current.PowerApplyTo == MonitorsSelection.Selected) &&
               (from m in LFDSettingsModel.Current.MonitorCollection
                where (m.IsMonitorSelected)
               select m).Count() == 0)
             {
                 ACMMessageBox.Show("Please select a monitor.", "Monitor Settings");
             }
             else
             {		
				 ///Show the Progress window.(Indeterminate progress bar)
                 progressWindow = new ProgressBarIndeterminate();
                 // The progress window is owned by the popup window that contains this tab, if
                 // there is one.
                 progressWindow.Owner = UIHelpers.FindAncestor<BasePopupWindow>(this);

				 ///Event handlers of the background worker which will perform the work 
				 ///in background threads instead of the UI thread.
				 var powerBackgroundworker = new BackgroundWorker();
 	             powerBackgroundworker.DoWork += this.powerBackgroundworker_DoWork;
 	             powerBackgroundworker.RunWorkerCompleted += this.powerBackgroundworker_RunWorkerCompleted;
                 // Clearing the local reference when the worker is disposed lets the completed
                 // handler release it.
                 powerBackgroundworker.Disposed += delegate { powerBackgroundworker = null; };

                 /// To change the mouse cursor into a hour glass, which indicates that the app is busy.
                 System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

				 ///To move the Data entered in the UI component to the bound object.
                 be = powerSelection.GetBindingExpression(ComboBox.TextProperty);
                 // The combo box text is pushed to its source before the values are read, so the
                 // model matches what is shown.
                 be.UpdateSource();
                 var varSpValues = new List<object>();
                 varSpValues.Add(Convert.ToInt32(spPowerOnDelay.SpinnerValue, CultureInfo.CurrentCulture));
                 // The argument list order is fixed: index 0 is the power-on delay as an int, and
                 // index 1 is the PowerMode. DoWork and RunWorkerCompleted both read by these
                 // positions.
                 varSpValues.Add((PowerMode)Enum.Parse(typeof(PowerMode), powerSelection.SelectedItem.ToString()));

				 ///Run background thread to pass the command to MDC utility
                 powerBackgroundworker.RunWorkerAsync(varSpValues);

				 ///When the background thread is complete, indicated by the worker_RunWorkerCompleted, 
				 ///it sends an event back to the calling object to set the progress window Visibility to False.
                 progressWindow.ShowDialog();
                 System.Windows.Forms.Cursor.Current = Cursors.Default;
				
            }       
        }
        private void powerBackgroundworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) 
		{
			///Stop and release threads
		    var disp = sender as IDisposable;
            if (disp != null)
            {
                disp.Dispose();
            }

            // A failed power change or read-back leaves the models' mode as it was.
            if (e.Error != null)
            {
                Logger.Log(e.Error);
                LFDSettingsModel.Current.ConnectionObj.ResetCallback();
            }
            else
            {
				///To return the data passed with RunWorkerAsync()
                var varForeground = (List<object>)e.Result;

                // e.Result is the same list DoWork received, so index 1 is still the requested mode.
                PowerMode varTempPowerValue = (PowerMode)varForeground[1];

                foreach (MonitorInfoModel model in
                           LFDSettingsModel.Current.MonitorCollection)
                {
                    // The new mode is applied to connected monitors only: all of them, or just the
                    // selected ones when Apply To is Selected. This matches the filter used in
                    // Apply_Click.
                    if (model.MonitorStatus != Status.NotConnected && ((LFDSettingsModel.Current.PowerApplyTo == MonitorsSelection.Selected && model.IsMonitorSelected) || LFDSettingsModel.Current.PowerApplyTo == MonitorsSelection.All))
                    {
                        model.PowerMode = varTempPowerValue;
                        model.MonitorSettingsText = "Power: " + model.PowerMode.ToString();
                    }
                }
            }
      
			///Converts the mouse cursor back to Arrow icon from an hourglass icon.
            System.Windows.Forms.Cursor.Current = Cursors.Default;

			///Close Progress window.
            if (progressWindow != null)
            {
                // progressWindow is closed here on the UI thread, which ends the ShowDialog call
                // in Apply_Click.
                progressWindow.Close();		
            }
			
            System.Windows.Forms.Cursor.Current = Cursors.Default;
		}

        /// <summary>
        /// Handler for the background worker thread.
        /// </summary>
        /// <param name="sender">Object invoking the thread set up</param>
        /// <param name="e">Arguments passed to the thread for it's use</param>
        private void powerBackgroundworker_DoWork(object sender, DoWorkEventArgs e)
        {
            LFDSettingsModel lfdSModel = LFDSettingsModel.Current;
            // The monitor-settings callback is registered for the length of this work and reset at
            // the end.
            lfdSModel.ConnectionObj.SetCallbackForMonitorSettings();

			///To get data passed on by RunWorkerAsync()
            var varForeground = (List<object>)e.Argument;
            // The argument list is returned as the result so the completion handler gets the same
            // values back.
            e.Result = varForeground;

            int varSpinnerValue = (int)varForeground[0];
            PowerMode varTempPowerValue = (PowerMode)varForeground[1];

            if (LFDSettingsModel.Current.MonitorCollection.Count > 0)
            {
				///Call MDC Utility wrapper to chage the power status for the monitor(s)
                try
                {
                    // The list is rebuilt on every apply, so it only holds monitors connected at
                    // this moment.
                    this.ConnectedIDValues = new List<int>(LFDSettingsModel.Current.MonitorCollection.Count);
                    
                    foreach (MonitorInfoModel model in LFDSettingsModel.Current.MonitorCollection)
                    {
                        if (model.MonitorStatus != Status.NotConnected)
                        {
                            this.ConnectedIDValues.Add((int)model.MonitorID);
                        }
                    }

					// A failure in the utility is passed on, so the completion handler leaves the
					// models' mode as it was.
					global::MDCUtilityCLIWrapper.MDCUtilityCLIWrapper.GetInstance().ChangePower(
                        LFDSettingsModel.Current.PowerApplyTo == MonitorsSelection.All, (int)varTempPowerValue, varSpinnerValue, ConnectedIDValues);
                }
                catch (Exception)
                {
                    throw;
                }
            }

            // updates power status based on result obtained from utility, passing in display monitor VideoWallDataIndex which is mapped to display monitor VWIndex in utility.
			CVideoWallUtility varInstance = CVideoWallUtility.GetInstance();
			// The display monitor's mode is read back from the video-wall utility by its
			// VideoWallDataIndex, not set from the requested value. This runs on the worker
			// thread.
			lfdSModel.DisplayMonitor.PowerMode = (PowerMode)Convert.ToInt32(varInstance.GetPowerStatus(lfdSModel.DisplayMonitor.VideoWallDataIndex), CultureInfo.CurrentCulture);
			// Not reached if the change or the read-back above throws; the completion handler
			// resets the callback then.
			lfdSModel.ConnectionObj.ResetCallback();
        }
            
        #endregion
    }
}
