using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using ACMWorkflowCLIWrapper;
using DorveTra.Calibration;
using DorveTra.CalibrationArguments;
using DorveTra.Common;
using DorveTra.ViewModel;
using DorveTra.ViewModel.FineTune;
using DorveTra.ViewModel.Monitors;
using DorveTra.ViewModel.PictureSettings;
using QuavilorVD.CommonMiddleware.CommonUtility.Net;
using VideoWallUtilityCLIWrapper;
using Cal = CalibratorUtilityCLIWrapper.CalibratorUtilityCLIWrapper;

namespace AlbeRex.Tests
{
    /// <summary>
    /// Test helper shared by the test classes: a wall of 1 x n fresh simulated monitors, numbered 1..n on RS232,
    /// verified and on, with the sensor attached, and the program's models of it as connecting and verifying leave them
    /// (LFDSettingsModel.Current holding connected ACM monitor models, the last selected one displayed). Under Mono
    /// the models' constructors and selection setters cannot run (they build WPF values such as Thickness and read
    /// Application.Current, whose reference-copy bodies are empty), so the models are made without them: a monitor
    /// runs only MonitorInfoModel's constructor and is given the fields the others would set. Also reads the
    /// stand-ins' internal state, runs workers as their BackgroundWorker does, and keeps the program's config file.
    /// </summary>
    internal static class ProgramWall
    {
        public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        private static readonly Type SimWall = Type.GetType("WrapperSimulation.SimWall, Wrappers", true);
        private static readonly string ConfigFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StringConstants.CONFIG_FILE);

        public static WorkflowCLIWrapper Wf { get { return WorkflowCLIWrapper.GetInstance(); } }

        public static ACMMonitorInfoModel[] Build(int count, params int[] selected)
        {
            WorkflowCLIWrapper.DeleteInstance();
            CVideoWallUtility.DeleteInstance();
            Cal.DeleteInstance();
            Logger.IsLogging = false;
            SimWall.GetField("Monitors").SetValue(null, Array.CreateInstance(Type.GetType("WrapperSimulation.SimMonitor, Wrappers", true), 0));
            CVideoWallUtility wall = CVideoWallUtility.GetInstance();
            wall.CreateVideoWall(1, count);

            var model = New<LFDSettingsModel>();
            Set(model, "_monitorCollection", new ObservableCollection<MonitorInfoModel>());
            Set(model, "_connection", new ConnectionModel());
            Set(model.ConnectionObj, "_matrixColumns", count);
            model.SelectedMonitorIndices = new List<int>();
            LFDSettingsModel.Current = model;
            var monitors = new ACMMonitorInfoModel[count];
            for (int i = 0; i < count; i++)
            {
                var monitor = monitors[i] = New<ACMMonitorInfoModel>();
                typeof(MonitorInfoModel).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(monitor, null);
                foreach (var field in new Dictionary<string, object>
                {
                    { "_videoWallDataIndex", i }, { "_monitorID", (int?)(i + 1) }, { "_monitorType", MonitorTypeEnum.ACM },
                    { "_fineTune", new ACMFineTune() }, { "_cable", CableType.RS232 }, { "_port", "COM1" }, { "isMonitorSelected", selected.Contains(i) }
                })
                {
                    Set(monitor, field.Key, field.Value);
                }
                monitor.MonID = i + 1;
                monitor.PictureSettingsObj = New<ACMPictureSettingsModel>();
                monitor.CalibrationObj.CalibrationStatus = CalibrationResult.Started;
                model.MonitorCollection.Add(monitor);
                monitor.PushDataToVideoWallAdapter();
            }
            Wf.VerifyAll();
            Cal.GetInstance().ZeroCalibration((int)CalibratorUtilityCLIWrapper.CalibratorType.DEV_EYE_ONE_D3);
            foreach (int i in selected)
            {
                wall.SetMonitorSelected(i, true);
                model.SelectedMonitorIndices.Add(i);
                Set(model, "_displayMonitor", monitors[i]);
            }
            return monitors;
        }

        public static T New<T>()
        {
            return (T)FormatterServices.GetUninitializedObject(typeof(T));
        }

        /// <summary>The stand-ins' monitor at this wall index (WrapperSimulation.SimMonitor).</summary>
        public static object Sim(int index)
        {
            return ((Array)SimWall.GetField("Monitors").GetValue(null)).GetValue(index);
        }

        public static T[] Sims<T>(Func<object, T> read)
        {
            return ((Array)SimWall.GetField("Monitors").GetValue(null)).Cast<object>().Select(read).ToArray();
        }

        /// <summary>A monitor's panel values as the program reads them back.</summary>
        public static FineTuneData Panel(int index)
        {
            FineTuneData data = new FineTuneData();
            Wf.GetManualCalibrationDataNonNUC(data, index);
            return data;
        }

        /// <summary>A worker as its BackgroundWorker runs it, then its completion handler; returns the worker's result.</summary>
        public static object Run(DoWorkEventHandler work, RunWorkerCompletedEventHandler completed, object argument)
        {
            DoWorkEventArgs e = new DoWorkEventArgs(argument);
            work(null, e);
            if (completed != null)
            {
                completed(null, new RunWorkerCompletedEventArgs(e.Result, null, false));
            }
            return e.Result;
        }

        /// <summary>The same for a worker and completion handler named on their (non-public) owner.</summary>
        public static object Work(object owner, string worker, object argument = null, string completed = null)
        {
            return Run((s, e) => Call(owner, worker, s, e), completed == null ? null : (RunWorkerCompletedEventHandler)((s, e) => Call(owner, completed, s, e)), argument);
        }

        /// <summary>The gamma run of an ACM monitor with gamma curve and no uniformity: the fast mode, white balance too.</summary>
        public static IDGGammCorrectionCM5Arguments FastGamma(MonitorInfoModel monitor, int steps = 32, double rgbGamma = 2.2)
        {
            IDGGammCorrectionCM5Arguments args = new IDGGammCorrectionCM5Arguments { MonitorIndex = monitor.VideoWallDataIndex, CalibratorType = 2, Steps = steps, RGBGamma = rgbGamma, RunVerification = true, IsfastAlgo = true, Luminance = 200, ColourTemp = 6500 };
            monitor.CalibrationObj.IsFastAlgo = true;
            GammaCalibration gamma = new GammaCalibration();
            Run(gamma.CalibrationBackgroundWorker_DoWork, gamma.CalibrationBackgroundWorker_RunWorkerCompleted, new List<object> { monitor, args });
            return args;
        }

        /// <summary>True when the action stopped at the program's message box (a window, which throws under Mono).</summary>
        public static bool StopsAtMessageBox(Action action)
        {
            Exception e = Xunit.Record.Exception(action);
            return e != null && e.ToString().Contains("ACMMessageBox.Show");
        }

        /// <summary>The program's config file (beside the tests) as StartUp and the settings views load it.</summary>
        public static XMLHelper Config()
        {
            XMLHelper helper = new XMLHelper();
            helper.LoadXmlFileInAppPath(StringConstants.CONFIG_FILE);
            return helper;
        }

        /// <summary>Keeps the config file as it is; disposing puts it back.</summary>
        public static IDisposable KeepConfig()
        {
            return new KeptFile(ConfigFile);
        }

        /// <summary>A field or property path ("State.Gain") read from an object of any accessibility.</summary>
        public static T Get<T>(object target, string path)
        {
            foreach (string name in path.Split('.'))
            {
                FieldInfo field = Field(target.GetType(), name);
                target = field != null ? field.GetValue(target) : target.GetType().GetProperty(name, Any).GetValue(target);
            }
            return (T)target;
        }

        public static void Set(object target, string name, object value)
        {
            Field(target.GetType(), name).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, Any).Invoke(target, args);
        }

        private static FieldInfo Field(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (field != null) return field;
            }
            return null;
        }

        private sealed class KeptFile : IDisposable
        {
            private readonly string path;
            private readonly byte[] bytes;

            public KeptFile(string path)
            {
                this.path = path;
                bytes = File.ReadAllBytes(path);
            }

            public void Dispose()
            {
                File.WriteAllBytes(path, bytes);
            }
        }
    }
}
