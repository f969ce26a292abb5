/*
 * Default non-ACM fine-tune loader. It reads current or previous calibration for a video-wall
 * index through the workflow wrapper's non-NUC call. Every value is copied unconverted into the
 * Prev fields and then into the live properties. Several device types in this namespace derive
 * from it and either inherit these loaders unchanged or override them to add conversions.
 */
namespace DorveTra.ViewModel.FineTune
{
    using ACMWorkflowCLIWrapper;

    public class NonACMFineTune : FineTuneModel
    {
        public override void GetLFDFineTuneData(int videoWallIndex)
        {
            FineTuneData _fineTuneData = new FineTuneData();
            // The wrapper fills the new FineTuneData in place, and the values are used exactly as
            // returned.
            WorkflowCLIWrapper.GetInstance().GetManualCalibrationDataNonNUC(_fineTuneData, videoWallIndex);
            
            // Prev is filled first because the live values are copied from it below, which leaves
            // both sides equal.
            this.RGainPrev = _fineTuneData.rGain;
            this.GGainPrev = _fineTuneData.gGain;
            this.BGainPrev = _fineTuneData.bGain;
            
            this.ROffsetPrev = _fineTuneData.rOffset;
            this.GOffsetPrev = _fineTuneData.gOffset;
            this.BOffsetPrev = _fineTuneData.bOffset;
            
            this.ContrastPrev = _fineTuneData.Contrast;
            this.BrightnessPrev = _fineTuneData.Brightness;
            this.BacklightPrev = _fineTuneData.Backlight;
            
            //Assigning values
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

            // offsetData selects the group. True refreshes the RGB offsets only. False refreshes
            // gains, contrast, brightness and backlight and leaves the offsets alone.
            if (offsetData)
            {
                this.ROffsetPrev = _fineTuneData.rOffset;
                this.GOffsetPrev = _fineTuneData.gOffset;
                this.BOffsetPrev = _fineTuneData.bOffset;
                
                this.ROffset = this.ROffsetPrev;
                this.GOffset = this.GOffsetPrev;
                this.BOffset = this.BOffsetPrev;
            }
            else
            {
                this.RGainPrev = _fineTuneData.rGain;
                this.GGainPrev = _fineTuneData.gGain;
                this.BGainPrev = _fineTuneData.bGain;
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
