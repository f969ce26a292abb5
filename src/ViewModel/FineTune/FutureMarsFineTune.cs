/*
 * Loads FutureMars fine-tune data through the non-NUC manual calibration read and copies it into
 * the Prev and live properties. It differs from NonACMFineTune by converting brightness with a
 * signed-byte cast and by never reading contrast. The previous-calibration override refreshes
 * either the offsets alone or the gains, brightness and backlight, depending on offsetData.
 */
namespace DorveTra.ViewModel.FineTune
{
    using DorveTra.Common;
    using ACMWorkflowCLIWrapper;

    public class FutureMarsFineTune : NonACMFineTune
    {
        public override void GetLFDFineTuneData(int videoWallIndex)
        {
            FineTuneData fineTuneData = new FineTuneData();
            WorkflowCLIWrapper.GetInstance().GetManualCalibrationDataNonNUC(fineTuneData, videoWallIndex);

            // Gains and offsets are taken as read, without the folding that GENOA and Novatek
            // apply.
            this.RGainPrev = fineTuneData.rGain;
            this.GGainPrev = fineTuneData.gGain;
            this.BGainPrev = fineTuneData.bGain;

            this.ROffsetPrev = fineTuneData.rOffset;
            this.GOffsetPrev = fineTuneData.gOffset;
            this.BOffsetPrev = fineTuneData.bOffset;

            this.BacklightPrev = fineTuneData.Backlight;
            // The sbyte cast maps brightness into -128..127. For an integer value of 200 it gives
            // -56.
            sbyte signedBrightnessPrev = (sbyte)fineTuneData.Brightness;
            this.BrightnessPrev = signedBrightnessPrev;

            this.RGain = this.RGainPrev;
            this.GGain = this.GGainPrev;
            this.BGain = this.BGainPrev;

            this.ROffset = this.ROffsetPrev;
            this.GOffset = this.GOffsetPrev;
            this.BOffset = this.BOffsetPrev;

            this.Brightness = this.BrightnessPrev;
            this.Backlight = this.BacklightPrev;
        }

        public override void GetPreviousLFDFineTuneData(int videoWallIndex, bool offsetData)
        {
            FineTuneData fineTuneData = new FineTuneData();
            WorkflowCLIWrapper.GetInstance().GetPreviousManualCalibrationData(fineTuneData, videoWallIndex);

            // When offsetData is true, only the RGB offsets are reloaded. When it is false, the
            // other values are reloaded and the offsets stay as they were.
            if (offsetData)
            {
                this.ROffsetPrev = fineTuneData.rOffset;
                this.GOffsetPrev = fineTuneData.gOffset;
                this.BOffsetPrev = fineTuneData.bOffset;

                this.ROffset = this.ROffsetPrev;
                this.GOffset = this.GOffsetPrev;
                this.BOffset = this.BOffsetPrev;
            }
            else
            {
                this.RGainPrev = fineTuneData.rGain;
                this.GGainPrev = fineTuneData.gGain;
                this.BGainPrev = fineTuneData.bGain;
                this.BacklightPrev = fineTuneData.Backlight;
                sbyte signedBrightnessPrev = (sbyte)fineTuneData.Brightness;
                this.BrightnessPrev = signedBrightnessPrev;

                this.RGain = this.RGainPrev;
                this.GGain = this.GGainPrev;
                this.BGain = this.BGainPrev;
                this.Brightness = this.BrightnessPrev;
                this.Backlight = this.BacklightPrev;
            }
        }
    }
}
