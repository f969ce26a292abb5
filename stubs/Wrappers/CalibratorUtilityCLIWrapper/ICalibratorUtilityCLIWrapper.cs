// Stand-in for the maker's calibrator driver library: the interface through which a calibration
// run announces its monitor model and calibration kind to the simulated sensor.
namespace CalibratorUtilityCLIWrapper
{
    public interface ICalibratorUtilityCLIWrapper
    {
        void SetCalibrationData(int modelNumber, CalibrationType calibrationType, bool flag);
    }
}
