namespace DorveTra.ViewModel.Calibration
{
    using System.Collections.ObjectModel;
    using System.Globalization;

    /// <summary>
    /// 각 측정 지점 파라미터
    /// </summary>
    public class LocalUniformityResultData : ViewModelBase
    {
        private int monitorIndex;
        /// <summary>
        /// Monitor Index
        /// </summary>
        public int MonitorIndex
        {
            get
            {
                return this.monitorIndex;
            }
            set
            {
                this.monitorIndex = value;
                // Every notification string in this class must match its property name exactly, or
                // bindings to that property stop updating without any error.
                this.OnPropertyChanged("MonitorIndex");
            }
        }

        private int calibrator;
        /// <summary>
        /// Calibrator ID
        /// </summary>
        public int Calibrator
        {
            get
            {
                return this.calibrator;
            }
            set
            {
                this.calibrator = value;
                this.OnPropertyChanged("Calibrator");
            }
        }

        /// <summary>
        /// Measurement Result
        /// A Level : deltaE 1.0 이하
        /// B Level : 1.0 ~ 4.0
        /// NG      : 4.0 초과
        /// </summary>
        private ObservableCollection<string> resultDeltaValues = new System.Collections.ObjectModel.ObservableCollection<string>();

        /// <summary>
        /// Delta E A 레벨 
        /// </summary>
        public static string DeltaEExcellent
        {
            get
            {
                // The leading spaces are part of the returned text and appear as is wherever this
                // label is shown.
                return "  Excellent";
            }
        }

        /// <summary>
        /// Delta E B 레벨 
        /// </summary>
        public static string DeltaEGood
        {
            get
            {
                return "  Good";
            }
        }

        /// <summary>
        /// Delta E Normal 레벨 
        /// </summary>
        public static string DeltaENormal
        {
            get
            {
                return "  Normal";
            }
        }

        /// <summary>
        /// Delta E A 레벨 Specification
        /// </summary>
        public static string DeltaEExcellentSpec
        {
            get
            {
                // The three spec strings split the ΔE range with no gaps and no overlaps: exactly
                // 1.0 falls in Good and exactly 4.0 falls in Normal.
                return " : ΔE < 1.0";
            }
        }

        /// <summary>
        /// Delta E B 레벨 Specification
        /// </summary>
        public static string DeltaEGoodSpec
        {
            get
            {
                return " : 1.0 ≤ ΔE < 4.0";
            }
        }

        /// <summary>
        /// Delta E Normal 레벨 Specification
        /// </summary>
        public static string DeltaENormalSpec
        {
            get
            {
                return " : ΔE ≥ 4.0";
            }
        }


        private int rows;

        /// <summary>
        /// Row Step 정보
        /// </summary>
        public int Rows
        {
            get
            {
                return this.rows;
            }
            set
            {
                this.rows = value;
                this.OnPropertyChanged("Rows");
            }
        }

        private int columns;

        /// <summary>
        /// Column Step 정보
        /// </summary>
        public int Columns
        {
            get
            {
                return this.columns;
            }
            set
            {
                this.columns = value;
                this.OnPropertyChanged("Columns");
            }
        }

        /// <summary>
        /// NUC 스텝 정보 
        /// </summary>
        public string NUCStepSize
        {
            // Columns come first: Columns 5 and Rows 3 give "5x3". The Rows and Columns setters
            // notify only their own names, so a binding to NUCStepSize picks up new text only when
            // it is re-evaluated for some other reason.
            get { return this.Columns.ToString(CultureInfo.CurrentCulture) + "x" + this.Rows.ToString(CultureInfo.CurrentCulture); }
        }

        private UniformityResult result;
        /// <summary>
        /// 측정 결과
        /// </summary>
        public UniformityResult UniformityResult
        {
            get
            {
                return this.result;
            }
            set
            {
                // The field is named result but notifies as UniformityResult, which is the
                // property name bindings use.
                this.result = value;
                this.OnPropertyChanged("UniformityResult");
            }
        }


        private string measuredDelta;
        /// <summary>
        /// Measurement delta values
        /// </summary>
        public string MeasuredDelta
        {
            get
            {
                return this.measuredDelta;
            }
            set
            {
                this.measuredDelta = value;
                this.OnPropertyChanged("MeasuredDelta");
            }
        }

        private string measuredLumPercentage;
        /// <summary>
        /// Measurement  값
        /// </summary>
        public string MeasuredLumPercentage
        {
            get
            {
                return this.measuredLumPercentage;
            }
            set
            {
                this.measuredLumPercentage = value;
                this.OnPropertyChanged("MeasuredLumPercentage");
            }
        }


        /// <summary>
        /// Measurement Result
        /// A Level : deltaE 1.0 이하
        /// B Level : 1.0 ~ 4.0
        /// NG      : 4.0 초과
        /// </summary>
        public ObservableCollection<string> ResultDeltaValues
        {
            get
            {
                return this.resultDeltaValues;
            }

            set
            {
                // Replacing the collection raises ResultDeltaValues. Adding or removing items in
                // the existing collection is reported through its own collection change events
                // instead. The field starts non-null, but this setter accepts null.
                this.resultDeltaValues = value;
                this.OnPropertyChanged("ResultDeltaValues");
            }
        }

        /// <summary>
        /// Verify를 완료함. 
        /// </summary>
        private bool isVerifyDone;

        /// <summary>
        /// Verification의 결과가 있는지  확인용으로 사용
        /// </summary>
        /// <value> Get/Set으로 값을 다룹니다. </value>
        public bool IsVerifyDone
        {
            get
            {
                return this.isVerifyDone;
            }

            set
            {
                this.isVerifyDone = value;
                this.OnPropertyChanged("IsVerifyDone");
            }
        }
    }
}
