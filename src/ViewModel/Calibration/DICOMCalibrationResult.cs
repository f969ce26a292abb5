namespace DorveTra.ViewModel.Calibration
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// DICOM 보정값 검증 결과 정보 모델입니다.
    /// </summary>
    public class DICOMCalibrationResult : ViewModelBase
    {
        #region static readonly fields

        /// <summary> 정방형 17 포인트의 인덱스 개수입니다. </summary>
        private const int SEVENTEEN = 17;

        /// <summary> 정방형 18 포인트의 인덱스 개수입니다. </summary>
        private const int EIGHTEEN = 18;

        #endregion static readonly fields

        #region singt fields

        /// <summary> 각종 값들의 계산이 잘 되었는지 판정 여부를 가지는 변수입니다. </summary>
        private bool isCalibrationSuccessful;

        /// <summary> 스크린 보정값 XY 9 포인트 Target Luminance. </summary>
        private List<KeyValuePair<double, double>> luminanceTarget;

        /// <summary> 스크린 보정값 XY 9 포인트 Measure Luminance. </summary>
        private List<KeyValuePair<double, double>> luminanceMeasure;

        /// <summary> 스크린 보정값 XY 8 포인트 Contrast의 I. </summary>
        private List<KeyValuePair<double, double>> contrastI;

        /// <summary> 스크린 보정값 XY 8 포인트 Contrast의 D. </summary>
        private List<KeyValuePair<double, double>> contrastID;

        /// <summary> 스크린 보정값 XY 8 포인트 Contrast의 I - 10%. </summary>
        private List<KeyValuePair<double, double>> contrastIDNegTen;

        /// <summary> 스크린 보정값 XY 8 포인트 Contrast의 I + 10%. </summary>
        private List<KeyValuePair<double, double>> contrastIDPosTen;

        /// <summary> 스크린 보정 과정 중 발생하는 정보와 보정값 검증 결과 정보들을 출력하고 표시하기 위한 정보 리스트 입니다. </summary>
        private List<DICOMCurveValues> dicomResultValues;
        #endregion singt fields

        #region special member functions

        /// <summary>
        /// 생성자입니다.
        /// </summary>
        public DICOMCalibrationResult()
        {
            // Capacities only reserve space; every list starts empty and grows past the reserved
            // count as items are added. LuminanceTarget, LuminanceMeasure and DICOMResultValues
            // reserve EIGHTEEN, the four contrast lists SEVENTEEN.
            this.LuminanceTarget = new List<KeyValuePair<double, double>>(EIGHTEEN);
            this.LuminanceMeasure = new List<KeyValuePair<double, double>>(EIGHTEEN);
            this.ContrastI = new List<KeyValuePair<double, double>>(SEVENTEEN);
            this.ContrastID = new List<KeyValuePair<double, double>>(SEVENTEEN);
            this.ContrastIDNegTen = new List<KeyValuePair<double, double>>(SEVENTEEN);
            this.ContrastIDPosTen = new List<KeyValuePair<double, double>>(SEVENTEEN);
            // DICOMResultValues is a plain List, so adding rows raises no collection change
            // notification the way an ObservableCollection would. A view bound to it only sees new
            // rows when it reads the list again.
            this.DICOMResultValues = new List<DICOMCurveValues>(EIGHTEEN);
        }

        #endregion special member functions

        #region properties

        /// <summary> 결과 값들이 잘 도출되었는지 완전한 결과인지 확인합니다. </summary>
        /// <value> Get으로 값을 확인합니다. </value>
        public bool IsCalibrationSuccessful
        {
            get
            {
                return this.isCalibrationSuccessful;
            }

            set
            {
                // This setter raises no property change notification, unlike the luminance, error
                // rate and colour temperature setters. A bound view sees a new value only when it
                // reads the property again.
                this.isCalibrationSuccessful = value;
            }
        }

        /// <summary> 결과 정보를 텍스트로 나타냅니다. </summary>
        private string result = string.Empty;

        /// <summary> 결과 정보를 텍스트로 나타냅니다. </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public string Result
        {
            get
            {
                return this.result;
            }

            set
            {
                // As with IsCalibrationSuccessful, no notification is raised here. The field
                // starts as an empty string and is null only if a caller assigns null.
                this.result = value;
            }
        }

        /// <summary> 최소 Redbox 14 Patch의 측정값입니다. </summary>
        private double minLuminanceMeasure = 0;

        /// <summary>
        /// Gets or sets 최소 Redbox 14 Patch의 측정값입니다.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public double MinLuminanceMeasure
        {
            get
            {
                return this.minLuminanceMeasure;
            }

            set
            {
                // The field starts at 0, so a stored 0 cannot be told apart from a value that was
                // never set.
                this.minLuminanceMeasure = value;
                // The string must match the property name exactly. A renamed property with an
                // unchanged string leaves WPF bindings silently stale.
                this.OnPropertyChanged("MinLuminanceMeasure");
            }
        }

        /// <summary> 최대 Redbox 14 Patch의 측정값입니다. </summary>
        private double maxLuminanceMeasure = 0;

        /// <summary>
        /// Gets or sets 최대 Redbox 14 Patch의 측정값입니다.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public double MaxLuminanceMeasure
        {
            get
            {
                return this.maxLuminanceMeasure;
            }

            set
            {
                this.maxLuminanceMeasure = value;
                this.OnPropertyChanged("MaxLuminanceMeasure");
            }
        }

        /// <summary> 오차율 최대값입니다. </summary>
        private string maxErrorRate = string.Empty;

        /// <summary>
        /// Gets or sets 오차율 최대값입니다.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public string MaxErrorRate
        {
            get
            {
                return this.maxErrorRate;
            }

            set
            {
                // The maximum error rate is held as display text rather than a number, so callers
                // format it before assigning. It starts empty.
                this.maxErrorRate = value;
                this.OnPropertyChanged("MaxErrorRate");
            }
        }

        /// <summary> 색온도입니다. </summary>
        private double colorTemperature = 0;

        /// <summary>
        /// Gets or sets 색온도입니다.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public double ColorTemperature
        {
            get
            {
                return this.colorTemperature;
            }

            set
            {
                this.colorTemperature = value;
                this.OnPropertyChanged("ColorTemperature");
            }
        }

        /// <summary>
        /// Gets or sets 스크린 보정값 XY 9 포인트 Target Luminance.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public List<KeyValuePair<double, double>> LuminanceTarget { get => this.luminanceTarget; set => this.luminanceTarget = value; }

        /// <summary>
        /// Gets or sets 스크린 보정값 XY 9 포인트 Measure Luminance.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public List<KeyValuePair<double, double>> LuminanceMeasure { get => this.luminanceMeasure; set => this.luminanceMeasure = value; }

        /// <summary>
        /// Gets or sets 스크린 보정값 XY 8 포인트 Contrast의 I.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public List<KeyValuePair<double, double>> ContrastI { get => this.contrastI; set => this.contrastI = value; }

        /// <summary>
        /// Gets or sets 스크린 보정값 XY 8 포인트 Contrast의 D.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public List<KeyValuePair<double, double>> ContrastID { get => this.contrastID; set => this.contrastID = value; }

        /// <summary>
        /// Gets or sets 스크린 보정값 XY 8 포인트 Contrast의 I - 10%.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public List<KeyValuePair<double, double>> ContrastIDNegTen { get => this.contrastIDNegTen; set => this.contrastIDNegTen = value; }

        /// <summary>
        /// Gets or sets 스크린 보정값 XY 8 포인트 Contrast의 I + 10%.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public List<KeyValuePair<double, double>> ContrastIDPosTen { get => this.contrastIDPosTen; set => this.contrastIDPosTen = value; }

        /// <summary>
        /// Gets or sets 스크린 보정 과정 중 발생하는 정보와 보정값 검증 결과 정보들을 출력하고 표시하기 위한 정보 리스트 입니다.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public List<DICOMCurveValues> DICOMResultValues { get => this.dicomResultValues; set => this.dicomResultValues = value; }

        #endregion properties
    }

    /// <summary>
    /// DICOM Verification 결과 리스트에 표시되는 정보입니다.
    /// </summary>
    public class DICOMCurveValues
    {
        /// <summary>
        /// GrayScale 값입니다.
        /// </summary>
        private int grayScaleLevel;

        /// <summary>
        /// 측정값 String
        /// </summary>
        private string measurementValue;

        /// <summary>
        /// 목표값 String
        /// </summary>
        private string targetValue;

        /// <summary>
        /// 오차율 String
        /// </summary>
        private string errorRate;

        /// <summary>
        /// Initializes a new instance of the <see cref="DICOMCurveValues" /> class.
        /// DICOM Curve Verification 결과 리스트에 그려지는 정보를 만들기 위한 생성자
        /// </summary>
        /// <param name="grayScale">GrayScale Value.</param>
        /// <param name="measure">측정값 String</param>
        /// <param name="target">목표값 String</param>
        /// <param name="errRate">오차율 String</param>
        public DICOMCurveValues(int grayScale, string measure, string target, string errRate)
        {
            // Values are stored as given, with no parsing and no null check. Measure, target and
            // error rate arrive as preformatted text, so any numeric formatting happens before
            // construction.
            this.GrayScaleLevel = grayScale;
            this.MeasurementValue = measure;
            this.TargetValue = target;
            this.ErrorRate = errRate;
        }

        /// <summary>
        /// Gets or sets gray Scale 값입니다.
        /// </summary>
        /// <value>
        /// The gray scale level.
        /// </value>
        public int GrayScaleLevel { get => this.grayScaleLevel; set => this.grayScaleLevel = value; }

        /// <summary>
        /// Gets or sets 측정값 String
        /// </summary>
        /// <value>
        /// The measurement value.
        /// </value>
        public string MeasurementValue { get => this.measurementValue; set => this.measurementValue = value; }

        /// <summary>
        /// Gets or sets 목표값 String
        /// </summary>
        /// <value>
        /// The target value.
        /// </value>
        public string TargetValue { get => this.targetValue; set => this.targetValue = value; }

        /// <summary>
        /// Gets or sets 오차율 String
        /// </summary>
        /// <value>
        /// The error rate.
        /// </value>
        public string ErrorRate { get => this.errorRate; set => this.errorRate = value; }
    }
}
