/*
 * Reads Novatek calibration through the non-NUC wrapper calls, using the same conversion as
 * GENOAFineTune. Any RGB gain or offset greater than NumericConstants.NonACMRGBMax is reduced by
 * NumericConstants.NonACMRGBSubFactor, and contrast, brightness and backlight are stored as read.
 * Each loader writes the Prev values first and then copies them into the live, notifying
 * properties, which keeps the two in step for RestorePrevData.
 */
namespace DorveTra.ViewModel.FineTune
{
    using DorveTra.Common;
    using ACMWorkflowCLIWrapper;

    public class NovatekFineTune : NonACMFineTune
    {
        public override void GetLFDFineTuneData(int videoWallIndex)
        {
            FineTuneData _fineTuneData = new FineTuneData();
            WorkflowCLIWrapper.GetInstance().GetManualCalibrationDataNonNUC(_fineTuneData, videoWallIndex);

            // A raw value above NonACMRGBMax is reduced by NonACMRGBSubFactor, and any other value
            // is kept. For example, NonACMRGBMax + 1 becomes NonACMRGBMax + 1 -
            // NonACMRGBSubFactor, while NonACMRGBMax stays as it is.
            this.RGainPrev = _fineTuneData.rGain > NumericConstants.NonACMRGBMax ? _fineTuneData.rGain - NumericConstants.NonACMRGBSubFactor : _fineTuneData.rGain;
            this.GGainPrev = _fineTuneData.gGain > NumericConstants.NonACMRGBMax ? _fineTuneData.gGain - NumericConstants.NonACMRGBSubFactor : _fineTuneData.gGain;
            this.BGainPrev = _fineTuneData.bGain > NumericConstants.NonACMRGBMax ? _fineTuneData.bGain - NumericConstants.NonACMRGBSubFactor : _fineTuneData.bGain;

            this.ROffsetPrev = _fineTuneData.rOffset > NumericConstants.NonACMRGBMax ? _fineTuneData.rOffset - NumericConstants.NonACMRGBSubFactor : _fineTuneData.rOffset;
            this.GOffsetPrev = _fineTuneData.gOffset > NumericConstants.NonACMRGBMax ? _fineTuneData.gOffset - NumericConstants.NonACMRGBSubFactor : _fineTuneData.gOffset;
            this.BOffsetPrev = _fineTuneData.bOffset > NumericConstants.NonACMRGBMax ? _fineTuneData.bOffset - NumericConstants.NonACMRGBSubFactor : _fineTuneData.bOffset;

            // These three values are stored without conversion.
            this.ContrastPrev = _fineTuneData.Contrast;
            this.BrightnessPrev = _fineTuneData.Brightness;
            this.BacklightPrev = _fineTuneData.Backlight;

            this.RGain = this.RGainPrev;
            this.GGain = this.GGainPrev;
            this.BGain = this.BGainPrev;

            this.ROffset = this.ROffsetPrev;
            this.GOffset = this.GOffsetPrev;
            this.BOffset = this.BOffsetPrev;

            this.Contrast = this.ContrastPrev;
            this.Brightness = this.BrightnessPrev;
            this.Backlight = this.BacklightPrev;
        }

        public override void GetPreviousLFDFineTuneData(int videoWallIndex, bool offsetData)
        {
            FineTuneData _fineTuneData = new FineTuneData();
            WorkflowCLIWrapper.GetInstance().GetPreviousManualCalibrationData(_fineTuneData, videoWallIndex);
            // When offsetData is true, only the offsets are reloaded, with the same fold. When it
            // is false, the gains, contrast, brightness and backlight are reloaded.
            if (offsetData)
            {
                this.ROffsetPrev = _fineTuneData.rOffset > NumericConstants.NonACMRGBMax ? _fineTuneData.rOffset - NumericConstants.NonACMRGBSubFactor : _fineTuneData.rOffset;
                this.GOffsetPrev = _fineTuneData.gOffset > NumericConstants.NonACMRGBMax ? _fineTuneData.gOffset - NumericConstants.NonACMRGBSubFactor : _fineTuneData.gOffset;
                this.BOffsetPrev = _fineTuneData.bOffset > NumericConstants.NonACMRGBMax ? _fineTuneData.bOffset - NumericConstants.NonACMRGBSubFactor : _fineTuneData.bOffset;

                this.ROffset = this.ROffsetPrev;
                this.GOffset = this.GOffsetPrev;
                this.BOffset = this.BOffsetPrev;
            }
            else
            {
                // The gains get the same threshold fold as the offsets. The offsets themselves are
                // untouched on this path.
                this.RGainPrev = _fineTuneData.rGain > NumericConstants.NonACMRGBMax ? _fineTuneData.rGain - NumericConstants.NonACMRGBSubFactor : _fineTuneData.rGain;
                this.GGainPrev = _fineTuneData.gGain > NumericConstants.NonACMRGBMax ? _fineTuneData.gGain - NumericConstants.NonACMRGBSubFactor : _fineTuneData.gGain;
                this.BGainPrev = _fineTuneData.bGain > NumericConstants.NonACMRGBMax ? _fineTuneData.bGain - NumericConstants.NonACMRGBSubFactor : _fineTuneData.bGain;
                this.ContrastPrev = _fineTuneData.Contrast;
                this.BrightnessPrev = _fineTuneData.Brightness;
                this.BacklightPrev = _fineTuneData.Backlight;

                this.RGain = this.RGainPrev;
                this.GGain = this.GGainPrev;
                this.BGain = this.BGainPrev;
                this.Contrast = this.ContrastPrev;
                this.Brightness = this.BrightnessPrev;
                this.Backlight = this.BacklightPrev;
            }
        }
    }
}
