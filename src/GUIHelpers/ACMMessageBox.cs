namespace DorveTra.GUIHelpers
{
    using System.Windows;
    using DorveTra.UserControls;
    using DorveTra.Common;
    
    /// <summary>
    /// Static message-box helper that allows only one box open at a time; the button clicked is
    /// stored in shared static state.
    /// </summary>
    public class ACMMessageBox
    {
        private ACMMessageBox() { }
        /// <summary>
        /// Shared by all boxes; reset to Cancel before each show, so closing a box without pressing
        /// a button returns Cancel.
        /// </summary>
        private static ACMMessageBoxResult result = ACMMessageBoxResult.Cancel;
        public delegate void MessageBoxButtonClicked(ACMMessageBoxResult buttonClicked);
        /// <summary>
        /// This flag is not thread-safe; the helpers assume they are called from the UI thread.
        /// </summary>
        private static bool isInstanceOpen = false;
        #region Public Methods
        /// <summary>
        /// The OK Message Box with only message
        /// </summary>
        /// <param name="message">The message to be displayed.</param>
        /// <returns>
        /// The type of <see cref="ACMMessageBoxResult" />:
        /// </returns>
        public static ACMMessageBoxResult Show(
            string message)
        {
            BasePopupWindow msgBox = new OKMessageBox();
            string caption = "Alert";
            ACMMessageBoxType messageboxType = ACMMessageBoxType.OK;
            bool setTopmost = false;
            bool setStartupLocationManual = false;

            return ShowMessage(message, caption, messageboxType, setTopmost, setStartupLocationManual, msgBox);
        }

        /// <summary>
        /// The OK Message Box with message and caption
        /// </summary>
        /// <param name="message">The message to be displayed.</param>
        /// <param name="caption">The message caption.</param>
        /// <returns>
        /// The type of <see cref="ACMMessageBoxResult" />:
        /// </returns>
        public static ACMMessageBoxResult Show(
            string message,
            string caption)
        {
            BasePopupWindow msgBox = new OKMessageBox();
            ACMMessageBoxType messageboxType = ACMMessageBoxType.OK;
            bool setTopmost = false;
            bool setStartupLocationManual = false;

            return ShowMessage(message, caption, messageboxType, setTopmost, setStartupLocationManual, msgBox);
        }

        /// <summary>
        /// The OK Message Box with message and explicit caption size
        /// </summary>
        /// <param name="height">The message caption height</param>
        /// <param name="width">The message caption width</param>
        /// <param name="message">The message to be displayed.</param>
        /// <param name="caption">The message caption.</param>
        /// <returns>The <see cref="ACMMessageBoxResult" /> value</returns>
        public static ACMMessageBoxResult Show(double height, double width, string message, string caption, Window owner)
        {
            // Setting Owner here is enough, because ShowMessage copies this window's Owner onto
            // the box it builds.
            BasePopupWindow msgBox = new OKMessageBox()
            {
                Owner = owner
            };
            ACMMessageBoxType messageboxType = ACMMessageBoxType.OK;
            bool setTopmost = false;
            bool setStartupLocationManual = false;

            return ShowMessage(message, caption, messageboxType, setTopmost, setStartupLocationManual, msgBox, height, width);
        }

        /// <summary>
        /// The OK Cancel Message Box with only message and type of messageboxType
        /// </summary>
        /// <param name="message">The message to be displayed.</param>
        /// <param name="messageboxType">The message box type.</param>
        /// <returns>
        /// The type of <see cref="ACMMessageBoxResult" />:
        /// </returns>
        public static ACMMessageBoxResult Show(
            string message,
            ACMMessageBoxType messageboxType)
        {
            BasePopupWindow msgBox = new OKMessageBox();
            string caption = "Alert";
            bool setTopmost = false;
            bool setStartupLocationManual = false;

            return ShowMessage(message, caption, messageboxType, setTopmost, setStartupLocationManual, msgBox);

        }

        /// <summary>
        /// The OK Cancel Message Box with only message and type of messageboxType
        /// </summary>
        /// <param name="message">The message to be displayed.</param>
        /// <param name="messageboxType">The message box type.</param>
        /// <returns>
        /// The type of <see cref="ACMMessageBoxResult" />:
        /// </returns>
        public static ACMMessageBoxResult Show(string message, string caption, ACMMessageBoxType messageboxType)
        {
            BasePopupWindow msgBox = new OKMessageBox();
            bool setTopmost = false;
            bool setStartupLocationManual = false;

            return ShowMessage(message, caption, messageboxType, setTopmost, setStartupLocationManual, msgBox);
        }

        public static ACMMessageBoxResult Show(string message, string caption, ACMMessageBoxType messageboxType, bool setTopmost)
        {
            BasePopupWindow msgBox = new OKMessageBox();

            bool setStartupLocationManual = false;

            return ShowMessage(message, caption, messageboxType, setTopmost, setStartupLocationManual, msgBox);
        }

        /// <summary>
        /// The OK Cancel Message Box with message, caption and type of messageboxType
        /// </summary>
        /// <param name="message">The message to be displayed.</param>
        /// <param name="caption">The message caption.</param>
        /// <param name="messageboxType">The message box type.</param>
        /// <returns>
        /// The type of <see cref="ACMMessageBoxResult" />:
        /// </returns>
        public static ACMMessageBoxResult Show(string message,
                                               string caption,
                                               ACMMessageBoxType messageboxType,
                                               bool setTopmost,
                                               bool setStartupLocationManual)
        {
            BasePopupWindow msgBox = new OKMessageBox();

            return ShowMessage(message, caption, messageboxType, setTopmost, setStartupLocationManual, msgBox);
        }

        /// <summary>
        /// The msgBox passed in only carries an Owner; a new box is built for the chosen type and
        /// shown instead.
        /// </summary>
        private static ACMMessageBoxResult ShowMessage(
            string message,
            string caption,
            ACMMessageBoxType messageboxType,
            bool setTopmost,
            bool setStartupLocationManual,
            BasePopupWindow msgBox)
        {
            // If a box is already open, this call does not show a second one and returns Cancel.
            if (isInstanceOpen == false)
            {
                result = ACMMessageBoxResult.Cancel;
                isInstanceOpen = true;
                switch (messageboxType)
                {
                    case ACMMessageBoxType.OKCancel:
                        {
                            msgBox = new OKCancelMessageBox(message, caption, (ACMMessageBoxResult b) => result = b);
                            break;
                        }
                    case ACMMessageBoxType.YesNoCancel:
                        {
                            msgBox = new YesNoCancelMessageBox(message, caption, (ACMMessageBoxResult b) => result = b);
                            break;
                        }
                    case ACMMessageBoxType.StartClose:
                        {
                            msgBox = new StartCloseMessageBox(message, caption, (ACMMessageBoxResult b) => result = b);
                            break;
                        }
                    case ACMMessageBoxType.YesNo:
                        {
                            // Manual placement reads msgBox.Owner.Left and Top, so it is used only
                            // when an owner window is set.
                            if (setStartupLocationManual && msgBox.Owner != null)
                                msgBox = new YesNoMessageBox(msgBox.Owner, msgBox.Owner.Left, msgBox.Owner.Top, message, caption, (ACMMessageBoxResult b) => result = b);
                            else
                                msgBox = new YesNoMessageBox(message, caption, (ACMMessageBoxResult b) => result = b);
                            break;
                        }
                    default:
                        {
                            if (setStartupLocationManual && msgBox.Owner != null)
                            {
                                msgBox = new OKMessageBox(msgBox.Owner, msgBox.Owner.Left, msgBox.Owner.Top, message, caption, (ACMMessageBoxResult b) => result = b);
                            }
                            else
                            {
                                msgBox = new OKMessageBox(message, caption, (ACMMessageBoxResult b) => result = b);
                            }
                            break;
                        }
                }


                if (setTopmost)
                    msgBox.Topmost = true;
                if (setStartupLocationManual)
                    msgBox.WindowStartupLocation = WindowStartupLocation.Manual;

                // ShowDialog blocks this call, and the button callback sets result before it
                // returns.
                msgBox.ShowDialog();
                isInstanceOpen = false;
                return result;
            }
            else
            {
                // This also clears the open flag, so the next call after a refused one is allowed
                // to show a box.
                isInstanceOpen = false;
                return ACMMessageBoxResult.Cancel;
            }
        }

        /// <summary>
        /// The OK Message Box with message and explicit caption size
        /// </summary>
        /// <param name="height">The message caption height</param>
        /// <param name="width">The message caption width</param>
        /// <param name="message">The message to be displayed.</param>
        /// <param name="caption">The message caption.</param>
        /// <returns>The <see cref="ACMMessageBoxResult" /> value</returns>
        private static ACMMessageBoxResult ShowMessage(
            string message,
            string caption,
            ACMMessageBoxType messageboxType,
            bool setTopmost,
            bool setStartupLocationManual,
            BasePopupWindow msgBox,
            double height,
            double width)
        {
            if (isInstanceOpen == false)
            {
                result = ACMMessageBoxResult.Cancel;
                isInstanceOpen = true;

                // Only the OK box takes an explicit size, so messageboxType is not used on this
                // path.
                msgBox = new OKMessageBox(height, width, message, caption, (ACMMessageBoxResult b) => result = b)
                {
                    Owner = msgBox.Owner
                };

                if (setTopmost)
                    msgBox.Topmost = true;
                if (setStartupLocationManual)
                    msgBox.WindowStartupLocation = WindowStartupLocation.Manual;

                msgBox.ShowDialog();
                isInstanceOpen = false;
                return result;
            }
            else
            {
                isInstanceOpen = false;
                return ACMMessageBoxResult.Cancel;
            }
        }

        public static ACMMessageBoxResult Show(Window owner, string message, 
                                           string caption, 
                                           ACMMessageBoxType messageboxType,
                                           bool setTopmost,
                                           bool setStartupLocationManual)
        {
            BasePopupWindow msgBox = new OKMessageBox();
            msgBox.Owner = owner;
            
            return ShowMessage(message, caption, messageboxType, setTopmost, setStartupLocationManual, msgBox);
        }
        #endregion Public Methods

    }
}
