/*
 * Reads ACM manual calibration for one video-wall position through the workflow wrapper singleton
 * and copies it into the Prev and live properties inherited from FineTuneModel, so a later
 * RestorePrevData returns to what was read. Only the RGB gains, contrast and backlight are
 * written. Offsets and brightness keep whatever they held before.
 */
namespace DorveTra.ViewModel.FineTune
{
    using ACMWorkflowCLIWrapper;

    public class ACMFineTune : FineTuneModel
    {
        public override void GetLFDFineTuneData(int videoWallIndex)
        {
            FineTuneData _fineTuneData = new FineTuneData();
            // Uses the NUC variant of the manual-calibration read, which fills the new
            // FineTuneData in place.
            WorkflowCLIWrapper.GetInstance().GetManualCalibrationDataNUC(_fineTuneData, videoWallIndex);

            this.RGainPrev = _fineTuneData.rGain;
            this.GGainPrev = _fineTuneData.gGain;
            this.BGainPrev = _fineTuneData.bGain;
            
            // The live values are copied from the Prev values after those are set, so both start
            // out equal.
            this.RGain = this.RGainPrev;
            this.GGain = this.GGainPrev;
            this.BGain = this.BGainPrev;
            
            this.ContrastPrev = _fineTuneData.Contrast;
            this.BacklightPrev = _fineTuneData.Backlight;
            
            this.Contrast = this.ContrastPrev;
            this.Backlight = this.BacklightPrev;
        }

        public override void GetPreviousLFDFineTuneData(int videoWallIndex, bool offsetData)
        {
            FineTuneData _fineTuneData = new FineTuneData();
            WorkflowCLIWrapper.GetInstance().GetPreviousManualCalibrationData(_fineTuneData, videoWallIndex);

            // When offsetData is true, the wrapper is still called but its result is discarded and
            // no property changes.
            if (!offsetData)
            {
                this.RGainPrev = _fineTuneData.rGain;
                this.GGainPrev = _fineTuneData.gGain;
                this.BGainPrev = _fineTuneData.bGain;
                this.ContrastPrev = _fineTuneData.Contrast;
                this.BacklightPrev = _fineTuneData.Backlight;
                
                this.RGain = this.RGainPrev;
                this.GGain = this.GGainPrev;
                this.BGain = this.BGainPrev;
                this.Contrast = this.ContrastPrev;
                this.Backlight = this.BacklightPrev;
            }
        }
    }
}
