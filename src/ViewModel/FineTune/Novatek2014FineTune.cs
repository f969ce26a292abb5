/*
 * Reads Novatek 2014 calibration through the non-NUC wrapper calls and always shifts each RGB gain
 * down by NumericConstants.NonACMNovatek2014Offset. Backlight is taken as read. Offsets, contrast
 * and brightness are never loaded.
 */
namespace DorveTra.ViewModel.FineTune
{
    using DorveTra.Common;
    using ACMWorkflowCLIWrapper;

    public class Novatek2014FineTune : NonACMFineTune
    {
        public override void GetLFDFineTuneData(int videoWallIndex)
        {
            FineTuneData _fineTuneData = new FineTuneData();
            WorkflowCLIWrapper.GetInstance().GetManualCalibrationDataNonNUC(_fineTuneData, videoWallIndex);

            // The subtraction applies to every value, with no threshold. A raw gain equal to
            // NonACMNovatek2014Offset becomes 0.
            this.RGainPrev = _fineTuneData.rGain - NumericConstants.NonACMNovatek2014Offset;
            this.GGainPrev = _fineTuneData.gGain - NumericConstants.NonACMNovatek2014Offset;
            this.BGainPrev = _fineTuneData.bGain - NumericConstants.NonACMNovatek2014Offset;
            this.BacklightPrev = _fineTuneData.Backlight;
            
            this.RGain = this.RGainPrev;
            this.GGain = this.GGainPrev;
            this.BGain = this.BGainPrev;
            this.Backlight = this.BacklightPrev;
        }

        public override void GetPreviousLFDFineTuneData(int videoWallIndex, bool offsetData)
        {
            FineTuneData fineTuneData = new FineTuneData();
            WorkflowCLIWrapper.GetInstance().GetPreviousManualCalibrationData(fineTuneData, videoWallIndex);
            // When offsetData is true, the read result is discarded and nothing changes.
            if (!offsetData)
            {
                this.RGainPrev = fineTuneData.rGain - NumericConstants.NonACMNovatek2014Offset;
                this.GGainPrev = fineTuneData.gGain - NumericConstants.NonACMNovatek2014Offset;
                this.BGainPrev = fineTuneData.bGain - NumericConstants.NonACMNovatek2014Offset;
                this.BacklightPrev = fineTuneData.Backlight;

                this.RGain = this.RGainPrev;
                this.GGain = this.GGainPrev;
                this.BGain = this.BGainPrev;
                this.Backlight = this.BacklightPrev;
            }
        }
    }
}
