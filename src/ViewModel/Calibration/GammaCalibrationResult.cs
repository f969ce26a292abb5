namespace DorveTra.ViewModel.Calibration
{
    using System.Collections.Generic;

    /// <summary>
    /// Gamma 검증 결과 모델입니다.
    /// </summary>
    public class GammaCalibrationResult
    {
        #region singt fields

        /// <summary> 각종 값들의 계산이 잘 되었는지 판정 여부를 가지는 변수입니다. </summary>
        private bool isCalibrationSuccessful;

        /// <summary> Gamma 정보를 가지는 변수입니다. </summary>
        private double gammaMeasure;

        /// <summary> 최대 오차율을 가지는 변수입니다. </summary>
        private double maximumDelta;

        /// <summary> 결과 측정 Target Luminance List입니다. </summary>
        private List<KeyValuePair<double, double>> gammaResultLuminance;

        /// <summary> 측정 Target Luminance List입니다. </summary>
        private List<KeyValuePair<double, double>> gammaTargetLuminance;

        /// <summary> 측정 후, Target Luminance List에 대한 CT 값입니다. </summary>
        private List<KeyValuePair<double, double>> gammaResultCT;
        #endregion singt fields

        #region special member functions

        /// <summary>
        /// 생성자입니다.
        /// </summary>
        /// <param name="resultCount"> 그레이스케일 스텝 수입니다. </param>
        public GammaCalibrationResult(int resultCount)
        {
            // resultCount is only an initial capacity for all three lists, which start empty. Zero
            // is allowed, and a negative count throws ArgumentOutOfRangeException from the List
            // constructor.
            this.GammaResultLuminance = new List<KeyValuePair<double, double>>(resultCount);
            // The three lists get the same capacity, but nothing here keeps their counts equal.
            // Callers that pair entries by index have to add to each list in step.
            this.GammaTargetLuminance = new List<KeyValuePair<double, double>>(resultCount);
            this.GammaResultCT = new List<KeyValuePair<double, double>>(resultCount);
        }

        #endregion special member functions

        #region properties

        /// <summary>
        /// Gets or sets 결과 값들이 잘 도출되었는지 완전한 결과인지 확인합니다.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public bool IsCalibrationSuccessful
        {
            get
            {
                return this.isCalibrationSuccessful;
            }

            set
            {
                // This class does no change notification at all, so a value set after a view has
                // read it is not pushed to that view.
                this.isCalibrationSuccessful = value;
            }
        }

        /// <summary>
        /// Gets or sets 최종 측정된 Gamma 값입니다.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public double GammaMeasure { get => this.gammaMeasure; set => this.gammaMeasure = value; }

        /// <summary>
        /// Gets or sets 최종 측정된 Gamma 값에서 발생하는 최대 오차율입니다.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public double MaximumDelta { get => this.maximumDelta; set => this.maximumDelta = value; }

        /// <summary>
        /// Gets or sets 결과 측정 Target Luminance의 리스트입니다.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public List<KeyValuePair<double, double>> GammaResultLuminance { get => this.gammaResultLuminance; set => this.gammaResultLuminance = value; }

        /// <summary>
        /// Gets or sets 측정 Target Luminance의 리스트입니다.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public List<KeyValuePair<double, double>> GammaTargetLuminance { get => this.gammaTargetLuminance; set => this.gammaTargetLuminance = value; }

        /// <summary>
        /// Gets or sets 측정 후, Target Luminance 리스트에 대한 CT 값입니다.
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public List<KeyValuePair<double, double>> GammaResultCT { get => this.gammaResultCT; set => this.gammaResultCT = value; }

        #endregion properties
    }
}
