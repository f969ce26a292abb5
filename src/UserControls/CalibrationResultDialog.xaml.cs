/*
 * Shows a monitor's calibration results as tabs and exports them as a report: either an HTML page
 * with a folder of JPEG charts beside it, or a single MHTML archive. AddResult fills the tab
 * control. GetResult asks for a target file, picks the format and stores the image folder suffix
 * in the static uniqueFolderAppend, then either captures each tab's chart to JPEG and writes a
 * one-monitor report, or writes a summary table covering many monitors. The one-monitor report
 * includes a chart section only when that chart's JPEG already exists, so capture must come before
 * export and both must see the same suffix. The HTML is built as a System.Web.UI control tree,
 * rendered to a string, then written as text or packed by SaveMHTML with the images as linked
 * resources.
 */
using DorveTra.ViewModel;                      // LFDSettingsModel
using DorveTra.ViewModel.Calibration;          // for LocalUniformityResultData
using DorveTra.ViewModel.Monitors;             // for MonitorInfoModel
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Web.UI;
using System.IO;
using System.Web.UI.HtmlControls;
using System.Reflection;
using System.Text;
using DorveTra.Calibration;
using DorveTra.Common;

namespace DorveTra.UserControls
{
    public partial class CalibrationResultDialog : DorveTra.GUIHelpers.BasePopupWindow
    {
        /// <summary>
        /// Video wall data index this dialog reports on. GetResult compares it with the
        /// VideoWallDataIndex of the last monitor in the list, and the single-monitor ExportResult
        /// uses it to pick the connected monitor to describe.
        /// </summary>
        private readonly int vwDataIndex = 0;
        /// <summary>
        /// Becomes true on the first AddResult call, and nothing in this class sets it back to
        /// false, so it tells whether any result tab has been added.
        /// </summary>
        private bool isResultAdded = false;
        public bool IsResultAdded
        {
            get { return isResultAdded; }
            set { isResultAdded = value; }
        }

        /// <summary>
        /// Stylesheet placed in the head of every exported report. It is a verbatim string whose
        /// continuation lines keep their source indentation, which both ExportResult overloads
        /// strip by removing three-space runs. The caption rule sets each section title
        /// left-aligned above its table.
        /// </summary>
        private const string HTML_STYLE = @"table, th, td {border: 1px solid black;border-collapse: collapse;border-color: #BDCED4;}
                                      th, td {font: 14px malgun gothic;color:black;padding: 2px;}
                                      th{word-wrap: break-word;color:#173d63;background-color:#DEE6EE;}
                                      td{word-wrap: break-word;}
                                      div#page {border: 5px solid black;padding: 5px;overflow: hidden;}
                                      caption {font: 18px malgun gothic;padding-bottom: 5px;display: table-caption;text-align: left;}";
        private const double MAX_DELTA_E = 1.5;
        private const int TwoHundred = 200;
        private const int TWO = 2;
        private const int THREE = 3;
        private const int FOUR = 4;
        private const int FIVE = 5;
        private const int SIX = 6;
        private const int TWELVE = 12;
        /// <summary>
        /// Suffix added to the report file name (without extension) to form the image folder; for
        /// example report.htm with "_files" gives a folder report_files beside it. It is static and
        /// shared by all instances. GetResult sets it before any capture, and WriteJpeg, the
        /// Append*InfoDiv methods and SaveMHTML all rebuild the folder path from it, so it must not
        /// change between capturing and exporting one report.
        /// </summary>
        private static string uniqueFolderAppend = "_files";

        public CalibrationResultDialog(int vwDataIndex)
        {
            // The readonly index is fixed for the dialog's lifetime and decides which monitor the
            // single-monitor export describes.
            this.vwDataIndex = vwDataIndex;
            this.InitializeComponent();
        }

        /// <summary>
        /// Wraps a result view in a new tab labelled by calibration type and leaves the first tab
        /// selected. The header text is also the key CaptureResultDialog switches on, so both sets
        /// of strings must stay identical. A type outside the four cases leaves the header null.
        /// </summary>
        public void AddResult(CalibrationType calibType, System.Windows.Controls.UserControl result)
        {
            IsResultAdded = true;
            
          
            // Fixed tab width, plus two styles from application resources; a missing key gives
            // null through the as cast, and the tab keeps its default style.
            TabItem tbItem = new TabItem();
            tbItem.Width = 209;
            tbItem.Style = Application.Current.Resources["MonitorTabResultDialog"] as Style;
            tbItem.FocusVisualStyle = Application.Current.Resources["FocusTabcontrolStyle"] as Style;
            switch (calibType)
            {
                case CalibrationType.DICOM:
                    tbItem.Header = "DICOM";
                    break;
                case CalibrationType.Gamma:
                    tbItem.Header = "Gamma";
                    break;
                case CalibrationType.LocalUniformity:
                    tbItem.Header = "Uniformity";
                    break;
                case CalibrationType.WhiteBalance:
                    tbItem.Header = "White Balance";
                    break;
            }
            
            tbItem.Content = result;
            // The DICOM tab always goes to the front: the current first tab is taken out, DICOM is
            // inserted at position 0, and the removed tab is appended at the end. Example: with
            // [Gamma, Uniformity], adding DICOM gives [DICOM, Uniformity, Gamma]. Other types are
            // appended in call order.
            if (calibType == CalibrationType.DICOM)
            {
                if (tabResult.Items.Count > 0)
                {
                    TabItem tb = tabResult.Items.GetItemAt(0) as TabItem;
                    tabResult.Items.RemoveAt(0);
                    tabResult.Items.Insert(0, tbItem);
                    tabResult.Items.Add(tb);
                }
                else
                {
                    tabResult.Items.Add(tbItem);              
                }
            }
            else
            {
                tabResult.Items.Add(tbItem);              
            }
                 
            // Selection returns to the first tab after every addition; after a DICOM insert that
            // is the DICOM tab.
            tabResult.SelectedIndex = 0;
        }

        /// <summary>
        /// Entry point for saving. It asks for a file, chooses MHTML or HTML from the extension and
        /// sets the static image folder suffix. It then chooses between a single-monitor report
        /// with captured charts and the multi-monitor summary. Nothing is written when the dialog
        /// is cancelled or the chosen name has no extension.
        /// </summary>
        public void GetResult()
        {
            // Create a "Save As" dialog using our SaveFileDialog
            SaveFileDialog svDialog = new SaveFileDialog();
            svDialog.Title = "Save As";
            svDialog.ValidateNames = true;
            // FilterIndex is 1-based, so 1 preselects the single-file .mht entry.
            svDialog.Filter = "Web Archive, single file (*.mht)|*.mht|Webpage, complete (*.htm)|*.htm";
            svDialog.FilterIndex = 1;
            bool? isResult = svDialog.ShowDialog();
            string fileName = svDialog.FileName;
            String ext = Path.GetExtension(svDialog.FileName);

            // ShowDialog returns false or null on cancel. An empty extension is also rejected, so
            // every file name passed on contains a dot, which the Remove(LastIndexOf('.')) calls
            // in the path builders need.
            if (!isResult.GetValueOrDefault() || !isResult.HasValue || string.IsNullOrEmpty(ext))
            {
                return;
            }

            bool saveAsMHTML = false;

            // Lower-cased with the invariant culture so that .MHT or .Htm also match. An MHTML
            // save gets a fresh GUID suffix, so each save has its own image folder, which
            // SaveMHTML later deletes with its contents. An HTML save uses "_files" and keeps the
            // folder beside the page.
            switch (ext.ToLower(CultureInfo.InvariantCulture))
            {
                case ".mht":
                    saveAsMHTML = true;
                    uniqueFolderAppend = Guid.NewGuid().ToString();
                    break;
                case ".htm":
                    saveAsMHTML = false;
                    uniqueFolderAppend = "_files";
                    break;
                // Any other extension is treated as MHTML, so the file is written as an archive
                // whatever its name.
                default:
                    saveAsMHTML = true;
                    uniqueFolderAppend = Guid.NewGuid().ToString();
                    break;
            }

            // Monitors the report covers: connected and selected ones, or every connected one when
            // CalibrateAll is set. The summary ExportResult repeats the same filter, so the two
            // must change together.
            IEnumerable<MonitorInfoModel> monitors = LFDSettingsModel.Current.MonitorCollection.Where
         (model => model.MonitorStatus != Common.Status.NotConnected && model.IsMonitorSelected);

            if (CalibrationMethods.Current.CalibrateAll)
            {
                monitors = LFDSettingsModel.Current.MonitorCollection.Where
                (model => model.MonitorStatus != Common.Status.NotConnected);
            }
            // Materialised and ordered by MonitorID, so Count and Last work on a fixed list, and
            // Last is the monitor with the highest ID.
            monitors = new ObservableCollection<MonitorInfoModel>(monitors.OrderBy(i => i.MonitorID));
            // With exactly one monitor, the charts are captured first, because the single-monitor
            // export adds only the chart sections whose JPEG files already exist.
            if (monitors.Count() == 1)
            {
                CaptureResultDialog(fileName);
                ExportResult(saveAsMHTML, vwDataIndex, fileName);
            }
            else
            {
                // With several monitors, if this dialog's index matches that of the highest-ID
                // monitor, the summary table for all of them is written instead of a per-monitor
                // report, and no charts are captured.
                if (vwDataIndex == monitors.Last().VideoWallDataIndex)
                {
                    ExportResult(saveAsMHTML, fileName);
                }
                else
                {
                    // Otherwise a per-monitor report is attempted. The single-monitor ExportResult
                    // writes it only if exactly one connected monitor has this dialog's video wall
                    // data index.
                    CaptureResultDialog(fileName);
                    ExportResult(saveAsMHTML, vwDataIndex, fileName);
                }
            }
        }

        /// <summary>
        /// Captures each tab's chart area into a JPEG in the image folder belonging to name. Each
        /// header maps to a fixed crop rectangle (x, y, width, height in pixels of the rendered tab
        /// content) and a fixed image name. The Append*InfoDiv methods look for these same names,
        /// and SaveMHTML turns them into the cid values, so the three places must stay in step.
        /// </summary>
        private void CaptureResultDialog(string name)
        {
            for (int i = 0; i < tabResult.Items.Count; i++)
            {
                TabItem result = (TabItem)tabResult.Items.GetItemAt(i);

                switch (result.Header.ToString())
                {
                    case "Gamma":
                        // The gamma chart is written only when gamma verification is in use;
                        // without the file, AppendGammaInfoDiv leaves out the whole Gamma section.
                        if (UIHelpers.IsGammaVerification == GammaVerificationStatus.Use)
                        {
                            WriteJpeg(GetJpgImage(result.Content as UIElement, 1, 100, 195, 265, 293, 235), name, "gamma_Y_plot");
                        }
                        break;

                    case "DICOM":
                        // Scale 1 keeps the chart at its rendered size, and quality 100 is the
                        // highest JPEG quality level.
                        WriteJpeg(GetJpgImage(result.Content as UIElement, 1, 100, 325, 97, 305, 425), name, "dicom_all_plot");
                        break;

                    case "Uniformity":
                        WriteJpeg(GetJpgImage(result.Content as UIElement, 1, 100, 118, 207, 412, 281), name, "local_uniformity_distribution_chart");
                        break;

                    case "White Balance":
                        WriteJpeg(GetJpgImage(result.Content as UIElement, 1, 100, 400, 120, 225, 250), name, "white_balance_plot");
                        break;
                }
            }
        }

        /// <summary>
        /// Writes image bytes to &lt;folder of htmlName&gt;\&lt;htmlName without
        /// extension&gt;&lt;uniqueFolderAppend&gt;\&lt;imageFileName&gt;.jpg, creating the folder
        /// when needed. Any exception, such as a failed directory creation or write, is caught and
        /// ignored. The image is then simply missing, and the matching report section is skipped
        /// later.
        /// </summary>
        protected static void WriteJpeg(byte[] data, String htmlName, String imageFileName)
        {
            try
            {
                BinaryWriter writer = null;
                FileInfo fileinfo = new FileInfo(htmlName);
                string AssumedSavedImagesFolder = fileinfo.DirectoryName;
                // Example: Reports\mon1.mht with a GUID suffix g gives folder Reports\mon1g; with
                // .htm it gives Reports\mon1_files. Remove at the last dot strips only the final
                // extension, so a.b.htm becomes a.b.
                AssumedSavedImagesFolder = AssumedSavedImagesFolder + "\\" + fileinfo.Name.Remove(fileinfo.Name.LastIndexOf('.')) + uniqueFolderAppend;
                if (!Directory.Exists(AssumedSavedImagesFolder))
                {
                    Directory.CreateDirectory(AssumedSavedImagesFolder);
                }
                AssumedSavedImagesFolder += "\\";

                AssumedSavedImagesFolder += imageFileName;
                AssumedSavedImagesFolder += ".jpg";

                // File.Create overwrites an existing image of the same name, so capturing again
                // into the same folder replaces the earlier chart.
                writer = new BinaryWriter(File.Create(AssumedSavedImagesFolder));
                writer.Write(data);
                writer.Flush();
                writer.Close();
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Renders an element into an off-screen bitmap and returns the JPEG bytes of one rectangle
        /// of it. The element is painted through a VisualBrush into a DrawingVisual, so its current
        /// look is copied without moving it in the visual tree. The sizes come from RenderSize, so
        /// the element must already be laid out; an element never measured has size zero.
        /// </summary>
        public static byte[] GetJpgImage(UIElement source,
                                                   double scale, int quality, int x, int y, int width, int height)
        {
            double actualHeight = source.RenderSize.Height;
            double actualWidth = source.RenderSize.Width;
            double renderHeight = actualHeight * scale;
            double renderWidth = actualWidth * scale;

            // Bitmap size is RenderSize times scale, truncated to whole pixels. At 96 DPI one
            // pixel equals one device-independent unit. Example: a 700.6 by 520 element at scale 1
            // gives a 700 by 520 bitmap.
            var renderTarget = new RenderTargetBitmap((int)renderWidth, (int)renderHeight, 96, 96, PixelFormats.Pbgra32);

            var drawingvisual = new DrawingVisual();
            using (var context = drawingvisual.RenderOpen())
            {
                var sourceBrush = new VisualBrush(source);

                // The scale transform is pushed before drawing, so the rectangle, given in
                // unscaled units, fills the scaled bitmap exactly.
                context.PushTransform(new ScaleTransform(scale, scale));
                context.DrawRectangle(sourceBrush, null, new Rect(new System.Windows.Point(0, 0),
                                                           new System.Windows.Point(actualWidth, actualHeight)));
            }

            renderTarget.Render(drawingvisual);
            // The crop rectangle is in bitmap pixels and must lie inside the bitmap. For example,
            // the DICOM crop (325, 97, 305, 425) needs a bitmap at least 630 wide and 522 high.
            var resizeBitmap = new CroppedBitmap(renderTarget, new Int32Rect(x, y, width, height));
            var jpgEncoder = new JpegBitmapEncoder();
            // QualityLevel runs from 1 to 100; every caller here passes 100.
            jpgEncoder.QualityLevel = quality;
            jpgEncoder.Frames.Add(BitmapFrame.Create(resizeBitmap));

            // The image is encoded into memory and returned as a byte array, so the caller decides
            // where the bytes go.
            using (MemoryStream memoryStream = new MemoryStream())
            {
                jpgEncoder.Save(memoryStream);
                return memoryStream.ToArray();
            }
        }

		/// <summary>
		/// When the tab control loads, each tab from the second onward is selected once and laid
		/// out, then the first is selected again. A TabControl lays out only the selected tab's
		/// content, so this gives every result view a real RenderSize for GetJpgImage to capture
		/// later.
		/// </summary>
		private void tabResult_Loaded(object sender, RoutedEventArgs e)
		{
			// Opacity stays at 0 while the tabs are cycled, so the switching is not seen, and goes
			// back to 1 afterwards.
			tabResult.Opacity =0;
			// Starts at 1 because AddResult has already selected index 0.
			for (int i = 1; i < tabResult.Items.Count; i++)
			{
				tabResult.SelectedIndex = i;
				tabResult.UpdateLayout();
				tabResult.InvalidateVisual();
			}
			tabResult.SelectedIndex = 0;
			tabResult.Opacity =1;
		}
        /// <summary>
        /// Writes the multi-monitor summary report: a header with the current time, a layout grid
        /// of all monitors, and calibration tables of up to six monitors each. It writes nothing
        /// unless more than one monitor passes the filter. It adds no chart images, so its MHTML
        /// path saves the page without linked resources.
        /// </summary>
        public static void ExportResult(bool saveAsMHTML, string fileName)
        {
            IEnumerable<MonitorInfoModel> monitors = LFDSettingsModel.Current.MonitorCollection.Where
         (model => model.MonitorStatus != Common.Status.NotConnected && model.IsMonitorSelected);

            if (CalibrationMethods.Current.CalibrateAll)
            {
                monitors = LFDSettingsModel.Current.MonitorCollection.Where
                (model => model.MonitorStatus != Common.Status.NotConnected);
            }
            monitors = new ObservableCollection<MonitorInfoModel>(monitors.OrderBy(i => i.MonitorID));
            int count = monitors.Count();
            // With one monitor or none, nothing is written; GetResult sends the one-monitor case
            // to the other overload.
            if (count>1)
			{
					StringBuilder sb = new StringBuilder();
					using (StringWriter stringWriter = new StringWriter(CultureInfo.CurrentCulture))
					{
						using (HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWriter))
						{
							System.Web.UI.HtmlControls.HtmlGenericControl htmlControl = new System.Web.UI.HtmlControls.HtmlGenericControl("html");
							System.Web.UI.HtmlControls.HtmlGenericControl headControl = new System.Web.UI.HtmlControls.HtmlGenericControl("head");
							htmlControl.Controls.Add(headControl);
							System.Web.UI.HtmlControls.HtmlGenericControl styleControl = new System.Web.UI.HtmlControls.HtmlGenericControl("style");
							// Removes the three-space indentation runs that HTML_STYLE carries on
							// its continuation lines.
							styleControl.InnerHtml = HTML_STYLE.Replace("   ", String.Empty);
							headControl.Controls.Add(styleControl);
							System.Web.UI.HtmlControls.HtmlGenericControl bodyControl = new System.Web.UI.HtmlControls.HtmlGenericControl("body");
							try
							{
								htmlControl.Controls.Add(bodyControl);
								// true makes the header show the current time instead of a
								// monitor's last calibration time; no monitor is needed, so null
								// is passed.
								AppendReportHeaderDiv(true, bodyControl, null);

								// Layout Information
								AppendLayoutDiv(bodyControl);

								// Export Calibration Results of all selected monitors
								for (int i = 0; i < monitors.Count(); i = i + 6)
								{
									// Called with start indexes 0, 6, 12 and so on; each call
									// builds one table for up to six monitors. Example: 14
									// monitors give tables for indexes 0-5, 6-11 and 12-13.
									AppendCalibrationReportDiv(i, bodyControl, monitors);
								}
								// Rendering happens inside the try, so the finally disposes the
								// top controls only after the whole tree has been written to the
								// string writer.
								htmlControl.RenderControl(htmlWrite);
							}
							finally
							{
								htmlControl.Dispose();
								styleControl.Dispose();
								headControl.Dispose();
								bodyControl.Dispose();
							}
							sb.Append(stringWriter.ToString());
							// MHTML with imageRequired false: SaveMHTML stores the HTML string as
							// the message body and neither reads nor deletes an image folder.
							if (saveAsMHTML)
							{
								SaveMHTML(false,fileName, sb.ToString());
							}
							else
							{
								// HTML path: the whole markup is written with File.WriteAllText,
								// replacing any existing file.
								File.WriteAllText(fileName, sb.ToString());
							}

						}
					}

				}
        }

        /// <summary>
        /// Adds the Layout table: one cell per monitor in the collection, connected or not,
        /// labelled "ID" plus the MonitorID. NotConnected monitors get a different background.
        /// Cells are wrapped into rows MatrixColumns wide, following the video wall grid.
        /// </summary>
        private static void AppendLayoutDiv(HtmlGenericControl bodyControl)
        {


            System.Web.UI.HtmlControls.HtmlGenericControl divControl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            bodyControl.Controls.Add(divControl);

            System.Web.UI.HtmlControls.HtmlGenericControl tableControl = new System.Web.UI.HtmlControls.HtmlGenericControl("table");
            tableControl.Attributes.Add("style", "margin-left:37px; margin-top:116px");
            tableControl.Attributes.Add("width", "786px");
            divControl.Controls.Add(tableControl);




            System.Web.UI.HtmlControls.HtmlGenericControl captionControl = new System.Web.UI.HtmlControls.HtmlGenericControl("caption");
            captionControl.InnerHtml = "Layout";
            tableControl.Controls.Add(captionControl);

            System.Web.UI.HtmlControls.HtmlGenericControl tbodyControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tbody");

            System.Web.UI.HtmlControls.HtmlGenericControl trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");
            try
            {
                // Walks the whole MonitorCollection in its stored order, not the filtered,
                // ID-sorted list that the calibration tables use.
                for (int i = 0; i < LFDSettingsModel.Current.MonitorCollection.Count(); i++)
                {
                    System.Web.UI.HtmlControls.HtmlGenericControl thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    if (LFDSettingsModel.Current.MonitorCollection.ElementAt(i).MonitorStatus == Status.NotConnected)
                    {
                        thControl.Attributes.Add("bgcolor", "#D09785");
                    }
                    else
                    {
                        thControl.Attributes.Add("bgcolor", "#e7eaed");
                    }
                    thControl.InnerHtml = "ID" + LFDSettingsModel.Current.MonitorCollection.ElementAt(i).MonitorID.ToString();
                    trControl.Controls.Add(thControl);


                    // A row is closed after every MatrixColumns cells or at the last monitor, so
                    // the final row holds any leftover cells. Example: 5 monitors with
                    // MatrixColumns 3 close rows at indexes 2 and 4, giving rows of 3 and 2 cells.
                    // MatrixColumns must be non-zero because it is the modulus divisor.
                    if ((i + 1) % LFDSettingsModel.Current.ConnectionObj.MatrixColumns == 0 || i == (LFDSettingsModel.Current.MonitorCollection.Count() - 1))
                    {
                        tbodyControl.Controls.Add(trControl);
                        // A fresh row starts after each close; the one left open after the last
                        // monitor stays empty and is never attached.
                        trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    }

                }
                // The tbody is attached only after the loop; with no monitors it is added empty
                // and only the caption shows.
                tableControl.Controls.Add(tbodyControl);
            }
            finally
            {
                divControl.Dispose();
                tableControl.Dispose();
                captionControl.Dispose();
                tbodyControl.Dispose();
                trControl.Dispose();
            }

        }

        /// <summary>
        /// Builds one Calibration table for the list entries from currentIndex to currentIndex + 5,
        /// with one column per monitor. Every row follows the same pattern: label cells, then one
        /// td per monitor filled from its models. Group labels use rowspan to cover their rows, so
        /// adding or removing a row in a group means changing that group's rowspan too.
        /// </summary>
        private static void AppendCalibrationReportDiv(int currentIndex, HtmlGenericControl bodyControl, IEnumerable<MonitorInfoModel> monitorCollection)
        {
            System.Web.UI.HtmlControls.HtmlGenericControl divControl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            bodyControl.Controls.Add(divControl);

            System.Web.UI.HtmlControls.HtmlGenericControl tableControl = new System.Web.UI.HtmlControls.HtmlGenericControl("table");
            tableControl.Attributes.Add("style", "margin-left:37px; margin-top:120px");
            tableControl.Attributes.Add("height", "708px");
            tableControl.Attributes.Add("width", "786px");
            divControl.Controls.Add(tableControl);

            System.Web.UI.HtmlControls.HtmlGenericControl captionControl = new System.Web.UI.HtmlControls.HtmlGenericControl("caption");
            captionControl.InnerHtml = "Calibration";
            tableControl.Controls.Add(captionControl);

            System.Web.UI.HtmlControls.HtmlGenericControl tbodyControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tbody");

            System.Web.UI.HtmlControls.HtmlGenericControl trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


            System.Web.UI.HtmlControls.HtmlGenericControl thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
            try
            {
                // Label columns are 16.6% wide, or 33.2% where a label spans two columns; the rest
                // goes to the monitor cells. Device information spans its five rows: Display ID,
                // Model Name, Serial Number, Software Version and Connection Settings.
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.Attributes.Add("rowspan", "5");
                thControl.InnerHtml = "Device information";
                trControl.Controls.Add(thControl);

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:33.2%");
                thControl.Attributes.Add("colspan", "2");
                thControl.InnerHtml = "Display ID";
                trControl.Controls.Add(thControl);

                // Stops at the end of the list or after six monitors, whichever comes first. Every
                // data row uses the same bounds, so all rows have the same number of cells.
                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitorCollection.ElementAt(i).MonitorID.ToString();
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);



                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:33.2%");
                thControl.Attributes.Add("colspan", "2");
                thControl.InnerHtml = "Model Name";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitorCollection.ElementAt(i).ModelName.ToString();
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);


                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:33.2%");
                thControl.Attributes.Add("colspan", "2");
                thControl.InnerHtml = "Serial Number";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitorCollection.ElementAt(i).SerialNum.ToString();
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);


                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:33.2%");
                thControl.Attributes.Add("colspan", "2");
                thControl.InnerHtml = "Software Version";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitorCollection.ElementAt(i).FirmwareCode.ToString();
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);




                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:33.2%");
                thControl.Attributes.Add("colspan", "2");
                thControl.InnerHtml = "Connection Settings(Port/IP)";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");

                    String portValue = "";
                    // RJ45-connected monitors show their IP; every other cable type shows its
                    // port.
                    if (monitorCollection.ElementAt(i).Cable == CableType.RJ45)
                    {
                        portValue = monitorCollection.ElementAt(i).IP;
                    }
                    else
                    {
                        portValue = monitorCollection.ElementAt(i).Port;
                    }
                    thControl.InnerHtml = portValue;
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);

                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                // Target spans six rows: gamma step and value, uniformity step, and the three
                // white balance targets.
                thControl.Attributes.Add("rowspan", "6");
                thControl.InnerHtml = "Target";
                trControl.Controls.Add(thControl);

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.Attributes.Add("rowspan", "2");
                thControl.InnerHtml = "Gamma";
                trControl.Controls.Add(thControl);

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.InnerHtml = "Step";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");


                    // The step is shown only when gamma is in use and a step value exists;
                    // otherwise the cell reads "No Use".
                    if (monitorCollection.ElementAt(i).PictureSettingsObj.GammaSelection != GammaOption.NotUse && 
                        monitorCollection.ElementAt(i).PictureSettingsObj.GammaCurveStepValue != null)
                        thControl.InnerHtml = monitorCollection.ElementAt(i).PictureSettingsObj.GammaCurveStepValue.ToString();
                    else
                        thControl.InnerHtml = "No Use";
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);



                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.InnerHtml = "Value";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    // The gamma value falls back to "No Use" only when gamma is not used. It is
                    // formatted with the current culture, so the decimal separator follows the
                    // system settings.
                    if (monitorCollection.ElementAt(i).PictureSettingsObj.GammaSelection != GammaOption.NotUse)
                        thControl.InnerHtml = monitorCollection.ElementAt(i).PictureSettingsObj.RGBGamma.ToString(CultureInfo.CurrentCulture);
                    else
                        thControl.InnerHtml = "No Use";
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);



                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.InnerHtml = "Uniformity";
                trControl.Controls.Add(thControl);

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.InnerHtml = "Step";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    // Stays "No use" when uniformity is off or the size is not one of the three
                    // known matrices.
                    String stepValue = "No use";
                    if (monitorCollection.ElementAt(i).PictureSettingsObj.UniformitySelection != UniformityOption.NotUse)
                    {
                        switch (monitorCollection.ElementAt(i).PictureSettingsObj.UniformitySizeMatrix)
                        {
                            case UniformitySize.FiveByThree:
                                stepValue = "5x3";
                                break;
                            case UniformitySize.FiveByFive:
                                stepValue = "5x5";
                                break;
                            case UniformitySize.SevenBySeven:
                                stepValue = "7x7";
                                break;
                            default:
                                stepValue = "No use";
                                break;
                        }
                    }
                    thControl.InnerHtml = stepValue;
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);


                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.Attributes.Add("rowspan", "3");
                thControl.InnerHtml = "White Balance";
                trControl.Controls.Add(thControl);

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.InnerHtml = "CIE x,y";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitorCollection.ElementAt(i).PictureSettingsObj.TargetXYString;
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);

                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.InnerHtml = "Color Temp";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitorCollection.ElementAt(i).PictureSettingsObj.TargetColorTemperature.ToString(CultureInfo.CurrentCulture) + "K";
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);


                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.InnerHtml = "Luminance";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitorCollection.ElementAt(i).PictureSettingsObj.TargetLuminance.ToString(CultureInfo.CurrentCulture);
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);




                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                // Result spans seven rows: gamma, uniformity delta E, minimum luminance, the three
                // white balance results and the calibration date row. The date label spans the two
                // remaining label columns.
                thControl.Attributes.Add("rowspan", "7");
                thControl.InnerHtml = "Result";
                trControl.Controls.Add(thControl);

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.InnerHtml = "Gamma";
                trControl.Controls.Add(thControl);

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.InnerHtml = "Value";
                trControl.Controls.Add(thControl);

                String GammaResult;
                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    GammaResult = "No Use";
                    // The gamma verdict depends on the calibration type. For eCM5 with the gamma
                    // curve option, the measure is checked against a ±5% band around the target.
                    // For other types, it comes from MGACalibrationArgs.Result when a gamma step
                    // and those args exist, otherwise from IsCalibratedForWB for eNewMars,
                    // otherwise "No Use".
                    if (monitorCollection.ElementAt(i).CalibrationObj.AutoCalibrationType == AutoCalibrationType.eCM5)
                    {
                        if (monitorCollection.ElementAt(i).PictureSettingsObj.GammaSelection == GammaOption.GammaCurve)
                        {
                            if (monitorCollection.ElementAt(i).CalibrationObj.GammaCalibrationResultData != null)
                            {
                                double target = monitorCollection.ElementAt(i).PictureSettingsObj.RGBGamma;
                                // Example: target 2.2 gives an inclusive band from 2.09 to 2.31. A
                                // measure of 2.25 shows as SUCCESS with the formatted value; 2.35
                                // shows as FAIL.
                                double lowerTarget = target * 0.95;
                                double higherTarget = target * 1.05;

                                GammaResult = ((monitorCollection.ElementAt(i).CalibrationObj.GammaCalibrationResultData.GammaMeasure >= lowerTarget)
                                && monitorCollection.ElementAt(i).CalibrationObj.GammaCalibrationResultData.GammaMeasure <= higherTarget)
                                ? "SUCCESS (" + monitorCollection.ElementAt(i).CalibrationObj.GammaCalibrationResultData.GammaMeasure.ToString(StringConstants.TWO_DECIMAL_PLACES_FORMAT, CultureInfo.CurrentCulture) + ")"
                                : "FAIL (" + monitorCollection.ElementAt(i).CalibrationObj.GammaCalibrationResultData.GammaMeasure.ToString(StringConstants.TWO_DECIMAL_PLACES_FORMAT, CultureInfo.CurrentCulture) + ")";
                            }
                            else
                            {
                                // Gamma curve selected but no result data recorded is reported as
                                // "Fail", with no value.
                                GammaResult = "Fail";
                            }
                        }
                        else
                        {
                            GammaResult = "No Use";
                        }
                    }
                    else
                    {
                        GammaResult = "No Use";

                        if (monitorCollection.ElementAt(i).PictureSettingsObj.GammaCurveStepValue != null && monitorCollection.ElementAt(i).CalibrationObj.MGACalibrationArgs != null)
                        {
                            if (monitorCollection.ElementAt(i).CalibrationObj.MGACalibrationArgs.Result)
                            {
                                GammaResult = "SUCCESS";
                            }
                            else
                            {
                                GammaResult = "FAIL";
                            }
                        }
                        else if (monitorCollection.ElementAt(i).CalibrationObj.AutoCalibrationType == AutoCalibrationType.eNewMars)
                        {
                            if (monitorCollection.ElementAt(i).CalibrationObj.IsCalibratedForWB)
                            {
                                GammaResult = "SUCCESS";
                            }
                            else
                            {
                                GammaResult = "FAIL";
                            }
                        }
                        else
                        {
                            GammaResult = "No Use";
                        }
                    }
                    thControl.InnerHtml = GammaResult;
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);


                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.Attributes.Add("rowspan", "2");
                thControl.InnerHtml = "Uniformity";
                trControl.Controls.Add(thControl);

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                // Character reference 916 is Δ, so the label reads as delta followed by E.
                thControl.InnerHtml = "&#916E";
                trControl.Controls.Add(thControl);


                string Result;
                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    if (monitorCollection.ElementAt(i).PictureSettingsObj.UniformitySelection != UniformityOption.NotUse && monitorCollection.ElementAt(i).CalibrationObj.UniformityResultData != null)
                    {
                        // MeasuredDelta is a string. It is parsed with the current culture for
                        // banding, while the cell shows the original string.
                        double measureDelta = Convert.ToDouble(monitorCollection.ElementAt(i).CalibrationObj.UniformityResultData.MeasuredDelta, CultureInfo.CurrentCulture);
                        Result = "Normal";
                        // Bands: below 1 is Excellent, from 1 up to but not including 4 is Good,
                        // and 4 or more is Normal. Example: "2.5" gives 2.5(Good).
                        if (measureDelta < 1)
                        {
                            Result = "Excellent";
                        }
                        else if (measureDelta >= 1 && measureDelta < 4)
                        {
                            Result = "Good";
                        }
                        else
                        {
                            Result = "Normal";
                        }
                        // A FAIL uniformity result overrides the band and shows Normal, even for a
                        // small delta.
                        if (monitorCollection.ElementAt(i).CalibrationObj.UniformityResultData.UniformityResult == UniformityResult.FAIL)
                        {
                            Result = "Normal";
                        }
                        thControl.InnerHtml = monitorCollection.ElementAt(i).CalibrationObj.UniformityResultData.MeasuredDelta + "(" + Result + ")";
                    }
                    else
                    {
                        thControl.InnerHtml = "No Use";
                    }

                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);


                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.InnerHtml = "Luminance( Min )";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    // Minimum luminance is shown as stored, under the same in-use and data-present
                    // conditions as the delta row.
                    if (monitorCollection.ElementAt(i).PictureSettingsObj.UniformitySelection != UniformityOption.NotUse && monitorCollection.ElementAt(i).CalibrationObj.UniformityResultData != null)
                    {
                        thControl.InnerHtml = monitorCollection.ElementAt(i).CalibrationObj.UniformityResultData.MeasuredLumPercentage;
                    }
                    else
                    {
                        thControl.InnerHtml = "No Use";
                    }
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);



                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.Attributes.Add("rowspan", "3");
                thControl.InnerHtml = "White Balance";
                trControl.Controls.Add(thControl);

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.InnerHtml = "CIE x,y";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    // White balance results come straight from the preformatted strings and values
                    // in the picture settings.
                    thControl.InnerHtml = monitorCollection.ElementAt(i).PictureSettingsObj.ResultXYString;
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);

                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.InnerHtml = "Color Temp";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitorCollection.ElementAt(i).PictureSettingsObj.ResultColorTemperature.ToString(CultureInfo.CurrentCulture) + "K";
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);


                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.InnerHtml = "Luminance";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitorCollection.ElementAt(i).PictureSettingsObj.ResultLuminanceString;
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);

 
                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:33.2%");
                thControl.Attributes.Add("colspan", "2");
                thControl.InnerHtml = "Calibration Date";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    // Formats the last calibration time with the current culture: year.month.day,
                    // the AM/PM designator, then the hour on a 12-hour clock and the minutes.
                    thControl.InnerHtml = String.Format(CultureInfo.CurrentCulture, @"{0:yyyy.MM.dd tt h:mm}", monitorCollection.ElementAt(i).CalibrationObj.LastCalibrationTime);
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);

                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                // Device Settings spans the backlight row and the three gain rows.
                thControl.Attributes.Add("rowspan", "4");
                thControl.InnerHtml = "Device Settings";
                trControl.Controls.Add(thControl);



                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.Attributes.Add("colspan", "2");
                thControl.InnerHtml = "Back light";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    // Backlight and the three gains are formatted with the current culture.
                    thControl.InnerHtml = monitorCollection.ElementAt(i).FineTuneObj.Backlight.ToString(CultureInfo.CurrentCulture);
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);

                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.Attributes.Add("colspan", "2");
                thControl.InnerHtml = "R Gain";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitorCollection.ElementAt(i).FineTuneObj.RGain.ToString(CultureInfo.CurrentCulture);
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);


                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.Attributes.Add("colspan", "2");
                thControl.InnerHtml = "G Gain";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitorCollection.ElementAt(i).FineTuneObj.GGain.ToString(CultureInfo.CurrentCulture);
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);


                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:16.6%");
                thControl.Attributes.Add("colspan", "2");
                thControl.InnerHtml = "B Gain";
                trControl.Controls.Add(thControl);

                for (int i = currentIndex; i < monitorCollection.Count() && i < currentIndex + 6; i++)
                {
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitorCollection.ElementAt(i).FineTuneObj.BGain.ToString(CultureInfo.CurrentCulture);
                    trControl.Controls.Add(thControl);
                }

                tbodyControl.Controls.Add(trControl);

                // The body is attached only after every row is built; the caption comes first
                // because it was added to the table first.
                tableControl.Controls.Add(tbodyControl);
            }
            finally
            {
                divControl.Dispose();
                tableControl.Dispose();
                captionControl.Dispose();
                tbodyControl.Dispose();
                trControl.Dispose();
                thControl.Dispose();
            }

        }

        /// <summary>
        /// Writes the report for one monitor. It selects connected monitors with the given video
        /// wall data index and writes a report only if exactly one matches. The Gamma, DICOM,
        /// Uniformity and White Balance sections appear only if CaptureResultDialog has already
        /// written their JPEGs to the image folder of fileName.
        /// </summary>
        public static void ExportResult(bool saveAsMHTML, int vwDataIndex, string fileName)
        {
            // Unlike GetResult, this filter ignores IsMonitorSelected and CalibrateAll and matches
            // on the video wall index alone.
            IEnumerable<MonitorInfoModel> monitorCollection =
                LFDSettingsModel.Current.MonitorCollection.Where(model =>
                                                                model.MonitorStatus != Common.Status.NotConnected &&
                                                                model.VideoWallDataIndex == vwDataIndex);

            int count = monitorCollection.Count();
            // Zero or several matches write nothing and leave any existing file untouched.
            if (count == 1)
            {           
                StringBuilder sb = new StringBuilder();
                using (StringWriter stringWriter = new StringWriter(CultureInfo.CurrentCulture))
                {
                    using (HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWriter))
                    {
                        System.Web.UI.HtmlControls.HtmlGenericControl htmlControl = new System.Web.UI.HtmlControls.HtmlGenericControl("html");
                        System.Web.UI.HtmlControls.HtmlGenericControl headControl = new System.Web.UI.HtmlControls.HtmlGenericControl("head");
                        htmlControl.Controls.Add(headControl);
                        System.Web.UI.HtmlControls.HtmlGenericControl styleControl = new System.Web.UI.HtmlControls.HtmlGenericControl("style");
                        styleControl.InnerHtml = HTML_STYLE.Replace("   ", String.Empty);
                        headControl.Controls.Add(styleControl);
                        System.Web.UI.HtmlControls.HtmlGenericControl bodyControl = new System.Web.UI.HtmlControls.HtmlGenericControl("body");
                        try
                        {
                            htmlControl.Controls.Add(bodyControl);
                            // Sections are appended in page order. false makes the header show
                            // this monitor's last calibration time instead of the current time.
                            AppendReportHeaderDiv(false, bodyControl, monitorCollection.ElementAt(0));
                            AppendDeviceInfoDiv(bodyControl, monitorCollection.ElementAt(0));
                            // The image sections get saveAsMHTML and fileName so they can find
                            // their JPEG and choose between a cid: reference and a relative path.
                            AppendGammaInfoDiv(saveAsMHTML, bodyControl, monitorCollection.ElementAt(0), fileName);
                            AppendDicomInfoDiv(saveAsMHTML, bodyControl, monitorCollection.ElementAt(0), fileName);
                            AppendUniformityInfoDiv(saveAsMHTML, bodyControl, monitorCollection.ElementAt(0), fileName);
                            AppendWhiteBalanceInfoDiv(saveAsMHTML, bodyControl, monitorCollection.ElementAt(0), fileName);
                            htmlControl.RenderControl(htmlWrite);
                        }
                        finally
                        {
                            htmlControl.Dispose();
                            styleControl.Dispose();
                            headControl.Dispose();
                            bodyControl.Dispose();
                        }
                        sb.Append(stringWriter.ToString());
                        if (saveAsMHTML)
                        {
                            // imageRequired true makes SaveMHTML embed every JPEG in the image
                            // folder and then delete that folder.
                            SaveMHTML(true, fileName, sb.ToString());
                        }
                        else
                        {
                            File.WriteAllText(fileName, sb.ToString());
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Adds the page header: a bold title, a two-row table with the calibration date and the
        /// running assembly's version, then a horizontal rule. isLastMonitor chooses the date: the
        /// current time when true, otherwise the given monitor's LastCalibrationTime.
        /// </summary>
        private static void AppendReportHeaderDiv(bool isLastMonitor,HtmlGenericControl bodyControl, MonitorInfoModel monitor)
        {
            System.Web.UI.HtmlControls.HtmlGenericControl divControl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            bodyControl.Controls.Add(divControl);

            System.Web.UI.HtmlControls.HtmlGenericControl fontControl = new System.Web.UI.HtmlControls.HtmlGenericControl("font");
            fontControl.Attributes.Add("face", "malgun gothic");
            fontControl.Attributes.Add("style", "margin-left:37px; margin-top:88px; font-size:24px");
            System.Web.UI.HtmlControls.HtmlGenericControl bControl = new System.Web.UI.HtmlControls.HtmlGenericControl("b");
            bControl.InnerHtml = "Calibration Report"; 
            fontControl.Controls.Add(bControl);
            divControl.Controls.Add(fontControl);

            System.Web.UI.HtmlControls.HtmlGenericControl tableControl = new System.Web.UI.HtmlControls.HtmlGenericControl("table");
            // The negative top margin lifts this table onto the title's line, and the 600px left
            // margin places it on the right side of the page.
            tableControl.Attributes.Add("style", "margin-left:600px; margin-top:-35px");
            tableControl.Attributes.Add("width", "224px");
            tableControl.Attributes.Add("height", "43px");
            divControl.Controls.Add(tableControl);

            System.Web.UI.HtmlControls.HtmlGenericControl tbodyControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tbody");

            System.Web.UI.HtmlControls.HtmlGenericControl trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

            System.Web.UI.HtmlControls.HtmlGenericControl tdControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
            try
            {
                tdControl.Attributes.Add("align", "right");
                tdControl.Attributes.Add("face", "malgun gothic");
                tdControl.Attributes.Add("style", "font-size:12px");
                if (isLastMonitor)
                {
                    tdControl.InnerHtml = "Calibration Date " + String.Format(CultureInfo.CurrentCulture,
                    @"{0:yyyy.MM.dd tt h:mm}", System.DateTime.Now);
                }
                else
                {
                    // With isLastMonitor false and a null monitor, the date cell is left empty.
                    if (monitor != null)
                    {
                        tdControl.InnerHtml = "Calibration Date " + String.Format(CultureInfo.CurrentCulture,
                        @"{0:yyyy.MM.dd tt h:mm}", monitor.CalibrationObj.LastCalibrationTime);
                    }
                }
                trControl.Controls.Add(tdControl);

                tbodyControl.Controls.Add(trControl);


                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                tdControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                tdControl.Attributes.Add("align", "right");
                tdControl.Attributes.Add("face", "malgun gothic");
                tdControl.Attributes.Add("style", "font-size:12px");
                // Version of the executing assembly, which is the assembly holding this dialog.
                tdControl.InnerHtml = "Color Expert Version " + Assembly.GetExecutingAssembly().GetName().Version;
                trControl.Controls.Add(tdControl);

                tbodyControl.Controls.Add(trControl);



                tableControl.Controls.Add(tbodyControl);

                System.Web.UI.HtmlControls.HtmlGenericControl hrControl = new System.Web.UI.HtmlControls.HtmlGenericControl("hr");
                hrControl.Attributes.Add("align", "left");
                hrControl.Attributes.Add("style", "margin-left:37px");
                hrControl.Attributes.Add("width", "786px");

                divControl.Controls.Add(hrControl);
            }
            finally
            {
                divControl.Dispose();
                tableControl.Dispose();
                tbodyControl.Dispose();
                trControl.Dispose();
                tdControl.Dispose();
                fontControl.Dispose();
                bControl.Dispose();
            }


        }

        /// <summary>
        /// Adds the Device Information table: five two-cell rows, each with a 36% label column and
        /// the monitor's value. Unlike the chart sections, it is always added.
        /// </summary>
        private static void AppendDeviceInfoDiv(HtmlGenericControl bodyControl, MonitorInfoModel monitor)
        {
            System.Web.UI.HtmlControls.HtmlGenericControl divControl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            bodyControl.Controls.Add(divControl);

            System.Web.UI.HtmlControls.HtmlGenericControl tableControl = new System.Web.UI.HtmlControls.HtmlGenericControl("table");
            tableControl.Attributes.Add("style", "margin-left:37px; margin-top:116px");
            tableControl.Attributes.Add("height", "148px");
            tableControl.Attributes.Add("width", "786px");
            divControl.Controls.Add(tableControl);

            System.Web.UI.HtmlControls.HtmlGenericControl captionControl = new System.Web.UI.HtmlControls.HtmlGenericControl("caption");
            captionControl.InnerHtml = "Device Information";
            tableControl.Controls.Add(captionControl);

            System.Web.UI.HtmlControls.HtmlGenericControl tbodyControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tbody");

            System.Web.UI.HtmlControls.HtmlGenericControl trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


            System.Web.UI.HtmlControls.HtmlGenericControl thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
            try
            {
                thControl.Attributes.Add("style", "width:36%");
                thControl.InnerHtml = "Display ID";
                trControl.Controls.Add(thControl);

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                thControl.Attributes.Add("align", "center");
                thControl.InnerHtml = monitor.MonitorID.ToString();
                trControl.Controls.Add(thControl);

                tbodyControl.Controls.Add(trControl);

                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:36%");
                thControl.InnerHtml = "Model Name";
                trControl.Controls.Add(thControl);

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                thControl.Attributes.Add("align", "center");
                thControl.InnerHtml = monitor.ModelName.ToString();
                trControl.Controls.Add(thControl);

                tbodyControl.Controls.Add(trControl);


                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:36%");
                thControl.InnerHtml = "Serial Number";
                trControl.Controls.Add(thControl);

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                thControl.Attributes.Add("align", "center");
                thControl.InnerHtml = monitor.SerialNum.ToString();
                trControl.Controls.Add(thControl);

                tbodyControl.Controls.Add(trControl);


                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:36%");
                thControl.InnerHtml = "Software Version";
                trControl.Controls.Add(thControl);

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                thControl.Attributes.Add("align", "center");
                thControl.InnerHtml = monitor.FirmwareCode.ToString();
                trControl.Controls.Add(thControl);

                tbodyControl.Controls.Add(trControl);


                trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                thControl.Attributes.Add("style", "width:36%");
                thControl.InnerHtml = "Connection Settings(Port/IP)";
                trControl.Controls.Add(thControl);

                thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                thControl.Attributes.Add("align", "center");

                String portValue = "";
                // RJ45 monitors show their IP; others show their port, the same rule as in the
                // summary table.
                if (monitor.Cable == CableType.RJ45)
                {
                    portValue = monitor.IP;
                }
                else
                {
                    portValue = monitor.Port;
                }
                thControl.InnerHtml = portValue;

                trControl.Controls.Add(thControl);

                tbodyControl.Controls.Add(trControl);


                tableControl.Controls.Add(tbodyControl);
            }
            finally
            {
                divControl.Dispose();
                tableControl.Dispose();
                captionControl.Dispose();
                tbodyControl.Dispose();
                trControl.Dispose();
                thControl.Dispose();
            }
        }

        /// <summary>
        /// Adds the Gamma section only when gamma_Y_plot.jpg exists in the image folder. It holds a
        /// table with the target step and value, the ±5% specification and the measured result,
        /// followed by the chart image.
        /// </summary>
        private static void AppendGammaInfoDiv(bool saveAsMHTML, HtmlGenericControl bodyControl, MonitorInfoModel monitor, String fileName)
        {
            FileInfo fileinfo = new FileInfo(fileName);
            string AssumedSavedImagesFolder = fileinfo.DirectoryName;
            string pathName;
            // Two paths to the same image. The absolute path is used to check that it exists. The
            // relative path (folder name plus file) becomes the img src, so an .htm page finds its
            // images as long as the folder stays beside it.
            AssumedSavedImagesFolder = AssumedSavedImagesFolder + "\\" + fileinfo.Name.Remove(fileinfo.Name.LastIndexOf('.')) + uniqueFolderAppend + "\\gamma_Y_plot.jpg";
            pathName = fileinfo.Name.Remove(fileinfo.Name.LastIndexOf('.')) + uniqueFolderAppend + "\\gamma_Y_plot.jpg";

            if (File.Exists(AssumedSavedImagesFolder))
            {
                System.Web.UI.HtmlControls.HtmlGenericControl divControl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                bodyControl.Controls.Add(divControl);

                System.Web.UI.HtmlControls.HtmlGenericControl tableControl = new System.Web.UI.HtmlControls.HtmlGenericControl("table");
                tableControl.Attributes.Add("style", "margin-left:37px; margin-top:90px");
                tableControl.Attributes.Add("height", "148px");
                tableControl.Attributes.Add("width", "788px");
                divControl.Controls.Add(tableControl);

                System.Web.UI.HtmlControls.HtmlGenericControl captionControl = new System.Web.UI.HtmlControls.HtmlGenericControl("caption");
                captionControl.InnerHtml = "Gamma";
                tableControl.Controls.Add(captionControl);

                System.Web.UI.HtmlControls.HtmlGenericControl tbodyControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tbody");

                System.Web.UI.HtmlControls.HtmlGenericControl trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                System.Web.UI.HtmlControls.HtmlGenericControl thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                try
                {
                    thControl.Attributes.Add("style", "width:18%");
                    thControl.Attributes.Add("rowspan", "2");
                    thControl.InnerHtml = "Target";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:18%");
                    thControl.InnerHtml = "Step";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    // With no step value, the cell stays empty.
                    if (monitor.PictureSettingsObj.GammaCurveStepValue != null)
                        thControl.InnerHtml = monitor.PictureSettingsObj.GammaCurveStepValue.ToString();
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);


                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:18%");
                    thControl.InnerHtml = "Value";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.PictureSettingsObj.RGBGamma.ToString(CultureInfo.CurrentCulture);
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);



                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:36%");
                    thControl.Attributes.Add("colspan", "2");
                    thControl.Attributes.Add("rowspan", "2");
                    thControl.InnerHtml = "Specification";
                    trControl.Controls.Add(thControl);

                    // The specification band is the target ±5%; the same factors decide SUCCESS or
                    // FAIL in the result row and in the summary table.
                    double target = monitor.PictureSettingsObj.RGBGamma;
                    double lowerTarget = target * 0.95;
                    double higherTarget = target * 1.05;

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    // Example: target 2.2 gives bounds 2.09 and 2.31, and the target is printed
                    // with one decimal as 2.2; &#177 renders as ±.
                    thControl.InnerHtml = lowerTarget.ToString(StringConstants.TWO_DECIMAL_PLACES_FORMAT, CultureInfo.CurrentCulture) + " - "
                        + higherTarget.ToString(StringConstants.TWO_DECIMAL_PLACES_FORMAT, CultureInfo.CurrentCulture) + " (&#177 5% of "
                        + target.ToString("0.0", CultureInfo.CurrentCulture) + ")";
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);



                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    // This row holds a single cell because the Specification label above spans two
                    // rows and two columns.
                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = "Over 24 Level < 1.5";

                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);



                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:18%");
                    thControl.InnerHtml = "Result";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:18%");
                    thControl.InnerHtml = "Value";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    // With no result data, the row keeps only its two labels.
                    if (monitor.CalibrationObj.GammaCalibrationResultData != null)
                    {
                        thControl.InnerHtml = ((monitor.CalibrationObj.GammaCalibrationResultData.GammaMeasure >= lowerTarget)
                        && monitor.CalibrationObj.GammaCalibrationResultData.GammaMeasure <= higherTarget)
                        ? "SUCCESS (" + monitor.CalibrationObj.GammaCalibrationResultData.GammaMeasure.ToString(StringConstants.TWO_DECIMAL_PLACES_FORMAT, CultureInfo.CurrentCulture) + ")"
                        : "FAIL (" + monitor.CalibrationObj.GammaCalibrationResultData.GammaMeasure.ToString(StringConstants.TWO_DECIMAL_PLACES_FORMAT, CultureInfo.CurrentCulture) + ")";
                        trControl.Controls.Add(thControl);
                    }

                    tbodyControl.Controls.Add(trControl);


                    tableControl.Controls.Add(tbodyControl);


                    System.Web.UI.HtmlControls.HtmlGenericControl imgControl = new System.Web.UI.HtmlControls.HtmlGenericControl("img");
                    imgControl.Attributes.Add("style", "margin-left:37px; margin-top:30px");
                    imgControl.Attributes.Add("height", "235px");
                    imgControl.Attributes.Add("width", "283px");
                    // MHTML refers to the image by content id gamma_Y_plot, which SaveMHTML
                    // derives from the JPEG file name without extension; HTML uses the relative
                    // path.
                    if (saveAsMHTML)
                    {
                        imgControl.Attributes.Add("alt", "");
                        imgControl.Attributes.Add("src", "cid:gamma_Y_plot");
                    }
                    else
                    {
                        imgControl.Attributes.Add("src", pathName);
                    }
                    divControl.Controls.Add(imgControl);
                }
                finally
                {
                    divControl.Dispose();
                    tableControl.Dispose();
                    captionControl.Dispose();
                    tbodyControl.Dispose();
                    trControl.Dispose();
                    thControl.Dispose();
                }                
            }
        }

        /// <summary>
        /// Adds the DICOM section when dicom_all_plot.jpg exists. It holds a summary table of
        /// maximum and minimum luminance, color temperature and maximum error rate, the chart to
        /// its right, and a per-level table pulled up beside the chart. DICOMCalibrationResultData
        /// is read without a null check, so it must be set whenever that image exists.
        /// </summary>
        private static void AppendDicomInfoDiv(bool saveAsMHTML, HtmlGenericControl bodyControl, MonitorInfoModel monitor, String fileName)
        {
            FileInfo fileinfo = new FileInfo(fileName);
            string AssumedSavedImagesFolder = fileinfo.DirectoryName;
            string pathName;
            AssumedSavedImagesFolder = AssumedSavedImagesFolder + "\\" + fileinfo.Name.Remove(fileinfo.Name.LastIndexOf('.')) + uniqueFolderAppend + "\\dicom_all_plot.jpg";
            pathName = fileinfo.Name.Remove(fileinfo.Name.LastIndexOf('.')) + uniqueFolderAppend + "\\dicom_all_plot.jpg";
            if (File.Exists(AssumedSavedImagesFolder))
            {
                System.Web.UI.HtmlControls.HtmlGenericControl divControl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                bodyControl.Controls.Add(divControl);

                System.Web.UI.HtmlControls.HtmlGenericControl tableControl = new System.Web.UI.HtmlControls.HtmlGenericControl("table");
                tableControl.Attributes.Add("style", "margin-left:37px; margin-top:90px");
                tableControl.Attributes.Add("height", "120px");
                tableControl.Attributes.Add("width", "440px");
                divControl.Controls.Add(tableControl);

                System.Web.UI.HtmlControls.HtmlGenericControl captionControl = new System.Web.UI.HtmlControls.HtmlGenericControl("caption");
                captionControl.InnerHtml = "DICOM";
                tableControl.Controls.Add(captionControl);

                System.Web.UI.HtmlControls.HtmlGenericControl tbodyControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tbody");

                System.Web.UI.HtmlControls.HtmlGenericControl trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                System.Web.UI.HtmlControls.HtmlGenericControl thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                try
                {
                    thControl.Attributes.Add("style", "width:42.6%");
                    thControl.InnerHtml = "";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:28.7%");
                    thControl.InnerHtml = "Target";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:28.7%");
                    thControl.InnerHtml = "Measure";
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);

                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = "L'Max()cd/m2";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = "-";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.CalibrationObj.DICOMCalibrationResultData.MaxLuminanceMeasure.ToString(CultureInfo.CurrentCulture);
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);

                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = "L'Min()cd/m2";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = "0";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.CalibrationObj.DICOMCalibrationResultData.MinLuminanceMeasure.ToString(CultureInfo.CurrentCulture);
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);

                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = "Color Temperature";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = "-";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.CalibrationObj.DICOMCalibrationResultData.ColorTemperature.ToString(CultureInfo.CurrentCulture);
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);

                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = "Max Error Rate(%)";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = "< 10";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.CalibrationObj.DICOMCalibrationResultData.MaxErrorRate.ToString();
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);


                    tableControl.Controls.Add(tbodyControl);



                    System.Web.UI.HtmlControls.HtmlGenericControl imgControl = new System.Web.UI.HtmlControls.HtmlGenericControl("img");
                    // Fixed margins place the 314-wide chart to the right of the 440-wide table
                    // (510 is past 37 + 440), and the negative top margin raises it level with the
                    // table.
                    imgControl.Attributes.Add("style", "margin-left:510px; margin-top:-121px");
                    imgControl.Attributes.Add("height", "500px");
                    imgControl.Attributes.Add("width", "314px");
                    if (saveAsMHTML)
                    {
                        imgControl.Attributes.Add("alt", "");
                        imgControl.Attributes.Add("src", "cid:dicom_all_plot");
                    }
                    else
                    {
                        imgControl.Attributes.Add("src", pathName);
                    }
                    divControl.Controls.Add(imgControl);



                    tableControl = new System.Web.UI.HtmlControls.HtmlGenericControl("table");
                    // The second table starts 360px higher, so it sits under the summary table and
                    // beside the chart instead of below the chart.
                    tableControl.Attributes.Add("style", "margin-left:37px; margin-top:-360px");
                    tableControl.Attributes.Add("height", "340px");
                    tableControl.Attributes.Add("width", "440px");
                    divControl.Controls.Add(tableControl);

                    tbodyControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tbody");

                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:25%");
                    thControl.InnerHtml = "Gray Scale Level";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:25%");
                    thControl.InnerHtml = "Measurement Value(cd/m2)";
                    trControl.Controls.Add(thControl);


                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:26%");
                    thControl.InnerHtml = "Target Value(cd/m2)";
                    trControl.Controls.Add(thControl);


                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:24%");
                    thControl.InnerHtml = "Error Rate(%)";
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);

                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    // One row per DICOMResultValues entry, showing gray level, measured value,
                    // target value and error rate. A new row is started after each entry, which
                    // leaves one empty row at the end that is never attached.
                    for (int i = 0; i < monitor.CalibrationObj.DICOMCalibrationResultData.DICOMResultValues.Count(); i++)
                    {
                        thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                        // Odd-indexed entries (1, 3, 5 and so on) get a light gray background,
                        // striping the table.
                        if (i % 2 != 0)
                        {
                            thControl.Attributes.Add("bgcolor", "lightgray");
                        }
                        thControl.Attributes.Add("align", "center");
                        thControl.InnerHtml = monitor.CalibrationObj.DICOMCalibrationResultData.DICOMResultValues[i].GrayScaleLevel.ToString(CultureInfo.CurrentCulture);
                        trControl.Controls.Add(thControl);

                        thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                        if (i % 2 != 0)
                        {
                            thControl.Attributes.Add("bgcolor", "lightgray");
                        }
                        thControl.Attributes.Add("align", "center");
                        thControl.InnerHtml = monitor.CalibrationObj.DICOMCalibrationResultData.DICOMResultValues[i].MeasurementValue.ToString();
                        trControl.Controls.Add(thControl);


                        thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                        if (i % 2 != 0)
                        {
                            thControl.Attributes.Add("bgcolor", "lightgray");
                        }
                        thControl.Attributes.Add("align", "center");
                        thControl.InnerHtml = monitor.CalibrationObj.DICOMCalibrationResultData.DICOMResultValues[i].TargetValue.ToString();
                        trControl.Controls.Add(thControl);


                        thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                        if (i % 2 != 0)
                        {
                            thControl.Attributes.Add("bgcolor", "lightgray");
                        }
                        thControl.Attributes.Add("align", "center");
                        thControl.InnerHtml = monitor.CalibrationObj.DICOMCalibrationResultData.DICOMResultValues[i].ErrorRate.ToString();
                        trControl.Controls.Add(thControl);

                        tbodyControl.Controls.Add(trControl);
                        trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");
                    }


                    tableControl.Controls.Add(tbodyControl);
                }
                finally
                {
                    divControl.Dispose();
                    tableControl.Dispose();
                    tbodyControl.Dispose();
                    captionControl.Dispose();
                    trControl.Dispose();
                    thControl.Dispose();
                }
            }
        }
        /// <summary>
        /// Adds the Uniformity section when local_uniformity_distribution_chart.jpg exists. It
        /// shows the matrix size, the delta E specification, the colored verdict with the measured
        /// delta, the minimum luminance, and then the chart. UniformityResultData is read without a
        /// null check, so it must be set whenever that image exists.
        /// </summary>
        private static void AppendUniformityInfoDiv(bool saveAsMHTML, HtmlGenericControl bodyControl, MonitorInfoModel monitor, String fileName)
        {
            FileInfo fileinfo = new FileInfo(fileName);
            string AssumedSavedImagesFolder = fileinfo.DirectoryName;
            string pathName;
            AssumedSavedImagesFolder = AssumedSavedImagesFolder + "\\" + fileinfo.Name.Remove(fileinfo.Name.LastIndexOf('.')) + uniqueFolderAppend + "\\local_uniformity_distribution_chart.jpg";
            pathName = fileinfo.Name.Remove(fileinfo.Name.LastIndexOf('.')) + uniqueFolderAppend + "\\local_uniformity_distribution_chart.jpg";

            if (File.Exists(AssumedSavedImagesFolder))
            {
                System.Web.UI.HtmlControls.HtmlGenericControl divControl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                bodyControl.Controls.Add(divControl);

                System.Web.UI.HtmlControls.HtmlGenericControl tableControl = new System.Web.UI.HtmlControls.HtmlGenericControl("table");
                tableControl.Attributes.Add("style", "margin-left:37px; margin-top:90px");
                tableControl.Attributes.Add("height", "148px");
                tableControl.Attributes.Add("width", "786px");
                divControl.Controls.Add(tableControl);

                System.Web.UI.HtmlControls.HtmlGenericControl captionControl = new System.Web.UI.HtmlControls.HtmlGenericControl("caption");
                captionControl.InnerHtml = "Uniformity";
                tableControl.Controls.Add(captionControl);

                System.Web.UI.HtmlControls.HtmlGenericControl tbodyControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tbody");

                System.Web.UI.HtmlControls.HtmlGenericControl trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                System.Web.UI.HtmlControls.HtmlGenericControl thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                try
                {
                    thControl.Attributes.Add("style", "width:18%");
                    thControl.InnerHtml = "Target";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:18%");
                    thControl.InnerHtml = "Step";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    String stepValue = "";
                    // Unlike the summary table, an unknown matrix size shows 5x3 here rather than
                    // "No use".
                    switch (monitor.PictureSettingsObj.UniformitySizeMatrix)
                    {
                        case UniformitySize.FiveByThree:
                            stepValue = "5x3";
                            break;
                        case UniformitySize.FiveByFive:
                            stepValue = "5x5";
                            break;
                        case UniformitySize.SevenBySeven:
                            stepValue = "7x7";
                            break;
                        default:
                            stepValue = "5x3";
                            break;
                    }
                    thControl.InnerHtml = stepValue;
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);

                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:36%");
                    thControl.Attributes.Add("colspan", "2");
                    thControl.InnerHtml = "Specification";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    // The specification text is built from the static label and spec strings of
                    // LocalUniformityResultData; the excellent and good lines take the same colors
                    // as their verdicts below.
                    thControl.InnerHtml = "<font color=rgb(18,159,58)>" + LocalUniformityResultData.DeltaEExcellent + "</font>" + LocalUniformityResultData.DeltaEExcellentSpec
                        + "<br /><font color=rgb(66,116,196)>" + LocalUniformityResultData.DeltaEGood + "</font>" + LocalUniformityResultData.DeltaEGoodSpec
                        + "<br />" + LocalUniformityResultData.DeltaENormal + LocalUniformityResultData.DeltaENormalSpec;
                    // Δ, ≥ and ≤ are replaced by numeric character references, so these symbols
                    // appear in the markup as plain ASCII.
                    thControl.InnerHtml = thControl.InnerHtml.Replace("Δ", "&#916");
                    thControl.InnerHtml = thControl.InnerHtml.Replace("≥", "&#8805");
                    thControl.InnerHtml = thControl.InnerHtml.Replace("≤", "&#8804");
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);



                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:18%");
                    thControl.Attributes.Add("rowspan", "2");
                    thControl.InnerHtml = "Result";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:18%");
                    thControl.InnerHtml = "&#916E";
                    trControl.Controls.Add(thControl);
                    // Same banding as the summary table, parsed with the current culture; here
                    // each band also picks a font color.
                    double measureDelta = Convert.ToDouble(monitor.CalibrationObj.UniformityResultData.MeasuredDelta, CultureInfo.CurrentCulture);
                    String Result;
                    String color;
                    Result = "Normal";
                    if (measureDelta < 1)
                    {
                        Result = "Excellent";
                        color = "<font color=rgb(18,159,58)>";
                    }
                    else if (measureDelta >= 1 && measureDelta < 4)
                    {
                        Result = "Good";
                        color = "<font color=rgb(66,116,196)>";
                    }
                    else if (measureDelta >= 4)
                    {
                        Result = "Normal";
                        color = "<font color=rgb(213,235,235)>";
                    }
                    else
                    {
                        // Reached only when no comparison holds, for example with a NaN delta. It
                        // also gives color a value on every path, which the compiler requires
                        // before color is used.
                        Result = "Normal";
                        color = "<font color=rgb(213,235,235)>";
                    }
                    // A FAIL result forces Normal and its color, whatever the delta.
                    if (monitor.CalibrationObj.UniformityResultData.UniformityResult == UniformityResult.FAIL)
                    {
                        Result = "Normal";
                        color = "<font color=rgb(213,235,235)>";
                    }

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    // The cell reads the verdict, then the original delta string, for example
                    // Good(2.5), inside the font tag opened above and closed here.
                    thControl.InnerHtml = color + Result + "(" + monitor.CalibrationObj.UniformityResultData.MeasuredDelta + ")</font>";
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);


                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:18%");
                    thControl.InnerHtml = "Luminance(Min)";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.CalibrationObj.UniformityResultData.MeasuredLumPercentage;
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);



                    tableControl.Controls.Add(tbodyControl);



                    System.Web.UI.HtmlControls.HtmlGenericControl imgControl = new System.Web.UI.HtmlControls.HtmlGenericControl("img");
                    imgControl.Attributes.Add("style", "margin-left:37px; margin-top:20px");
                    imgControl.Attributes.Add("height", "281px");
                    imgControl.Attributes.Add("width", "412px");
                    if (saveAsMHTML)
                    {
                        imgControl.Attributes.Add("alt", "");
                        imgControl.Attributes.Add("src", "cid:local_uniformity_distribution_chart");
                    }
                    else
                    {
                        imgControl.Attributes.Add("src", pathName);
                    }
                    divControl.Controls.Add(imgControl);
                }
                finally
                {
                    divControl.Dispose();
                    tableControl.Dispose();
                    captionControl.Dispose();
                    tbodyControl.Dispose();
                    trControl.Dispose();
                    thControl.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds the White Balance section when white_balance_plot.jpg exists. It holds target and
        /// result rows for CIE x,y, color temperature and maximum luminance, the chart to the
        /// right, and a device settings table raised beside the chart.
        /// </summary>
        private static void AppendWhiteBalanceInfoDiv(bool saveAsMHTML, HtmlGenericControl bodyControl, MonitorInfoModel monitor, String fileName)
        {
            FileInfo fileinfo = new FileInfo(fileName);
            string AssumedSavedImagesFolder = fileinfo.DirectoryName;
            string pathName;
            AssumedSavedImagesFolder = AssumedSavedImagesFolder + "\\" + fileinfo.Name.Remove(fileinfo.Name.LastIndexOf('.')) + uniqueFolderAppend + "\\white_balance_plot.jpg";
            pathName = fileinfo.Name.Remove(fileinfo.Name.LastIndexOf('.')) + uniqueFolderAppend + "\\white_balance_plot.jpg";

            if (File.Exists(AssumedSavedImagesFolder))
            {
                System.Web.UI.HtmlControls.HtmlGenericControl divControl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                bodyControl.Controls.Add(divControl);

                System.Web.UI.HtmlControls.HtmlGenericControl tableControl = new System.Web.UI.HtmlControls.HtmlGenericControl("table");
                tableControl.Attributes.Add("style", "margin-left:37px; margin-top:90px");
                tableControl.Attributes.Add("height", "182px");
                tableControl.Attributes.Add("width", "553px");
                divControl.Controls.Add(tableControl);

                System.Web.UI.HtmlControls.HtmlGenericControl captionControl = new System.Web.UI.HtmlControls.HtmlGenericControl("caption");
                captionControl.InnerHtml = "White Balance";
                tableControl.Controls.Add(captionControl);

                System.Web.UI.HtmlControls.HtmlGenericControl tbodyControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tbody");

                System.Web.UI.HtmlControls.HtmlGenericControl trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                System.Web.UI.HtmlControls.HtmlGenericControl thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                try
                {
                    thControl.Attributes.Add("style", "width:25.6%");
                    // Target and Result each span their three rows.
                    thControl.Attributes.Add("rowspan", "3");
                    thControl.InnerHtml = "Target";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:25.6%");
                    thControl.InnerHtml = "CIE x,y";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.PictureSettingsObj.TargetXYString;
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);

                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:25.6%");
                    thControl.InnerHtml = "Color Temp";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.PictureSettingsObj.TargetColorTemperature.ToString(CultureInfo.CurrentCulture) + "K";
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);


                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:25.6%");
                    thControl.InnerHtml = "Luminance(Max)";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.PictureSettingsObj.TargetLuminance.ToString(CultureInfo.CurrentCulture);
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);

                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:25.6%");
                    thControl.Attributes.Add("rowspan", "3");
                    thControl.InnerHtml = "Result";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:25.6%");
                    thControl.InnerHtml = "CIE x,y";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.PictureSettingsObj.ResultXYString;
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);

                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:25.6%");
                    thControl.InnerHtml = "Color Temp";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.PictureSettingsObj.ResultColorTemperature.ToString(CultureInfo.CurrentCulture) + "K";
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);


                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:25.6%");
                    thControl.InnerHtml = "Luminance(Max)";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.PictureSettingsObj.ResultLuminanceString;
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);

                    tableControl.Controls.Add(tbodyControl);



                    System.Web.UI.HtmlControls.HtmlGenericControl imgControl = new System.Web.UI.HtmlControls.HtmlGenericControl("img");
                    // The left margin puts the chart right of the 553-wide table, and the negative
                    // top margin equal to the table's height raises it level with the table.
                    imgControl.Attributes.Add("style", "margin-left:595px; margin-top:-182px");
                    imgControl.Attributes.Add("height", "262px");
                    imgControl.Attributes.Add("width", "235px");
                    if (saveAsMHTML)
                    {
                        imgControl.Attributes.Add("alt", "");
                        imgControl.Attributes.Add("src", "cid:white_balance_plot");
                    }
                    else
                    {
                        imgControl.Attributes.Add("src", pathName);
                    }
                    divControl.Controls.Add(imgControl);


                    tableControl = new System.Web.UI.HtmlControls.HtmlGenericControl("table");
                    // The negative margin pulls the device settings table up under the first
                    // table, beside the chart.
                    tableControl.Attributes.Add("style", "margin-left:37px; margin-top:-60px");
                    tableControl.Attributes.Add("height", "123px");
                    tableControl.Attributes.Add("width", "553px");
                    divControl.Controls.Add(tableControl);

                    tbodyControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tbody");

                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("rowspan", "4");
                    thControl.Attributes.Add("style", "width:25.6%");
                    thControl.InnerHtml = "Device Settings";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:25.6%");
                    thControl.InnerHtml = "Back Light";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.FineTuneObj.Backlight.ToString(CultureInfo.CurrentCulture);
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);


                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:25.6%");
                    thControl.InnerHtml = "R Gain";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.FineTuneObj.RGain.ToString(CultureInfo.CurrentCulture);
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);

                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");


                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:25.6%");
                    thControl.InnerHtml = "G Gain";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.FineTuneObj.GGain.ToString(CultureInfo.CurrentCulture);
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);

                    trControl = new System.Web.UI.HtmlControls.HtmlGenericControl("tr");

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("th");
                    thControl.Attributes.Add("style", "width:25.6%");
                    thControl.InnerHtml = "B Gain";
                    trControl.Controls.Add(thControl);

                    thControl = new System.Web.UI.HtmlControls.HtmlGenericControl("td");
                    thControl.Attributes.Add("align", "center");
                    thControl.InnerHtml = monitor.FineTuneObj.BGain.ToString(CultureInfo.CurrentCulture);
                    trControl.Controls.Add(thControl);

                    tbodyControl.Controls.Add(trControl);

                    tableControl.Controls.Add(tbodyControl);
                }
                finally
                {
                    divControl.Dispose();
                    tableControl.Dispose();
                    captionControl.Dispose();
                    tbodyControl.Dispose();
                    trControl.Dispose();
                    thControl.Dispose();
                }
            }
        }

        /// <summary>
        /// Saves HTML as MHTML by packing it into a mail message and passing that to
        /// SaveMailMessageAsMHTML.Save. With imageRequired, every JPEG in the report's image folder
        /// becomes a linked resource, and the folder is deleted afterwards. Otherwise the HTML
        /// becomes the plain message body. Exceptions from building or saving are caught and
        /// ignored, so the caller is never told of a failure.
        /// </summary>
        protected static void SaveMHTML(bool imageRequired, String htmlName, String htmlString)
        {
            String mailTo = "report@mail.example";
            String from = "report@mail.example";
            // MailMessage needs a sender and a recipient address to be constructed; IsBodyHtml
            // marks the content as HTML.
            System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage(from, mailTo);
            msg.IsBodyHtml = true;

            if (imageRequired)
            {
                FileInfo fileinfo = new FileInfo(htmlName);
                string AssumedSavedImagesFolder = fileinfo.DirectoryName;
                // Same folder formula as WriteJpeg, so with the GUID suffix from GetResult this is
                // the folder created for this save.
                AssumedSavedImagesFolder = AssumedSavedImagesFolder + "\\" + fileinfo.Name.Remove(fileinfo.Name.LastIndexOf('.')) + uniqueFolderAppend;

                try
                {
                    if (Directory.Exists(AssumedSavedImagesFolder))
                    {
                        // The HTML goes into an alternate view because linked resources belong to
                        // a view; the message body itself stays empty.
                        System.Net.Mail.AlternateView view = System.Net.Mail.AlternateView.CreateAlternateViewFromString(htmlString, null, "text/html");

                        string[] jpegFiles = Directory.GetFiles(AssumedSavedImagesFolder, "*.jpg");

                        for (int i = 0; i < jpegFiles.Length; i++)
                        {
                            string srFile = jpegFiles[i];
                            // The content id is the file name between the last backslash and the
                            // last dot. Example: ...\mon1g\dicom_all_plot.jpg gives
                            // dicom_all_plot, matching the page's src cid:dicom_all_plot.
                            string contentId = srFile.Substring(srFile.LastIndexOf('\\') + 1, srFile.LastIndexOf('.') - srFile.LastIndexOf('\\') - 1);
                            System.Net.Mail.LinkedResource lr = new System.Net.Mail.LinkedResource(srFile, "image/jpg");
                            lr.ContentId = contentId;
                            // Base64 transfer encoding carries the binary JPEG data as text inside
                            // the archive.
                            lr.TransferEncoding = System.Net.Mime.TransferEncoding.Base64;
                            view.LinkedResources.Add(lr);
                        }
                        //content-ID is a special identifier to slot the image in the correct location in the html
                        msg.AlternateViews.Add(view);
                    }
                    else
                    {
                        // With no image folder, the page is saved without images; the chart
                        // sections were left out as well, because their files did not exist.
                        msg.Body = htmlString;
                    }

                    SaveMailMessageAsMHTML.Save(msg, htmlName);
                }
                catch (Exception)
                {

                }
                finally
                {
                    // The message is disposed before the folder is deleted, so the linked
                    // resources let go of the JPEG files first. The folder and its contents are
                    // then removed whether or not the save succeeded.
                    msg.Dispose();
                    if (Directory.Exists(AssumedSavedImagesFolder))
                    {
                        Directory.Delete(AssumedSavedImagesFolder, true);
                    }
                }

            }
            else
            {
                try
                {
                    // Summary path: the HTML is the plain body, and no image folder is involved.
                    msg.Body = htmlString;
                    SaveMailMessageAsMHTML.Save(msg, htmlName);
                }
                catch (Exception)
                {

                }
                finally
                {
                    msg.Dispose();
                }
            }
        }
    }
}
