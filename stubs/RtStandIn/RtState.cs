using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MECF.Framework.Common.CommonData;
using MECF.Framework.Common.IOCore;
using Torrozo.Core.Common;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.Event;
using System.Threading;
using VirgoCommon;

namespace RtStandIn
{
    /// <summary>
    /// What the stand-in knows: config values, data values, IO lists and the wafers of each
    /// module, seeded from the settings file, and the events it has recorded.
    /// </summary>
    public class RtState
    {
        private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>
        {
            { "bool", typeof(bool) }, { "int", typeof(int) }, { "double", typeof(double) }, { "string", typeof(string) },
        };

        private readonly Dictionary<AITRfData, float> _rfPower = new Dictionary<AITRfData, float>();

        public Dictionary<string, object> Config { get; } = new Dictionary<string, object>();
        public Dictionary<string, object> Data { get; } = new Dictionary<string, object>();
        public List<EventItem> Events { get; } = new List<EventItem>();
        public string RecipeFolder { get; private set; }
        public RtDatabase Database { get; private set; }
        public XElement Settings { get; private set; }

        public RtState(string settingsFile, string recipeFolder)
        {
            RecipeFolder = recipeFolder;
            Data["System.AlarmEvent"] = new List<EventItem>();
            var settings = Settings = XElement.Load(settingsFile);
            Database = new RtDatabase((string)settings.Element("Database").Attribute("connection"),
                Path.Combine(Path.GetDirectoryName(settingsFile), "Schema.sql"));
            foreach (var e in settings.Elements("Config"))
                Config[(string)e.Attribute("name")] = Parse(e);
            foreach (var e in settings.Elements("Data"))
                Data[(string)e.Attribute("name")] = Parse(e);
            foreach (var list in settings.Elements("IoList"))
                Data[(string)list.Attribute("name")] = list.Elements("Io").Select(e => new NotifiableIoItem
                {
                    Provider = (string)e.Attribute("provider"),
                    Name = (string)e.Attribute("name"),
                    Index = (int)e.Attribute("index"),
                    Address = (string)e.Attribute("address"),
                    BoolValue = (bool?)e.Attribute("bool") ?? false,
                    ShortValue = (short?)(int?)e.Attribute("short") ?? 0,
                }).ToList();
            foreach (var e in settings.Elements("Gauge"))
                Data[(string)e.Attribute("name")] = new AITPressureMeterData { FeedBack = (double)e.Attribute("value"), Unit = (string)e.Attribute("unit") };
            foreach (var e in settings.Elements("Rf"))
                Data[(string)e.Attribute("module") + "." + (string)e.Attribute("device") + ".DeviceData"] =
                    new AITRfData { Module = (string)e.Attribute("module"), DeviceName = (string)e.Attribute("device") };
            var tower = settings.Element("SignalTower");
            Data["System.SignalTower.DeviceData"] = new AITSignalTowerData
            {
                IsRedLightOn = (bool)tower.Attribute("red"),
                IsYellowLightOn = (bool)tower.Attribute("yellow"),
                IsGreenLightOn = (bool)tower.Attribute("green"),
                IsBuzzerOn = (bool)tower.Attribute("buzzer"),
            };
            foreach (var module in settings.Elements("Wafers"))
            {
                var wafers = Enumerable.Range(0, (int)module.Attribute("slots")).Select(i => new WaferInfo()).ToArray();
                foreach (var e in module.Elements("Wafer"))
                    wafers[(int)e.Attribute("slot")] = new WaferInfo
                    {
                        WaferID = (string)e.Attribute("id"),
                        WaferOrigin = (string)e.Attribute("origin"),
                        Status = (WaferStatus)Enum.Parse(typeof(WaferStatus), (string)e.Attribute("status")),
                        ProcessState = (EnumWaferProcessStatus)Enum.Parse(typeof(EnumWaferProcessStatus), (string)e.Attribute("process") ?? "Idle"),
                        ProcessJob = (string)e.Attribute("job"),
                    };
                Data[(string)module.Attribute("module") + ".ModuleWaferList"] = wafers;
            }
        }

        private WaferInfo[] Wafers(object module)
        {
            return (WaferInfo[])Data[module + ".ModuleWaferList"];
        }

        private static readonly Dictionary<string, Tuple<string, object>> FaCommands = new Dictionary<string, Tuple<string, object>>
        {
            { "FAEnable", Tuple.Create<string, object>("System.CommunicationStatus", "EnabledCommunicating") },
            { "FADisable", Tuple.Create<string, object>("System.CommunicationStatus", "Disabled") },
            { "FAOnline", Tuple.Create<string, object>("System.ControlStatus", "OnlineRemote") },
            { "FAOffline", Tuple.Create<string, object>("System.ControlStatus", "EquipmentOffline") },
            { "FALocal", Tuple.Create<string, object>("System.ControlStatus", "OnlineLocal") },
            { "FARemote", Tuple.Create<string, object>("System.ControlStatus", "OnlineRemote") },
            { "FAEnableSpooling", Tuple.Create<string, object>("System.IsSpoolingEnable", true) },
            { "FADisableSpooling", Tuple.Create<string, object>("System.IsSpoolingEnable", false) },
        };

        private readonly Dictionary<string, string> _jobs = new Dictionary<string, string>();

        /// <summary>
        /// A local job of a load port: its name, lot, status and the sequence of each slot are
        /// the load port's data; a stopped job completes, tells so and leaves the load port's JobDone set.
        /// </summary>
        private bool ApplyJob(string operation, object[] args)
        {
            if (operation == "System.CreateJob")
            {
                var module = (string)args[1];
                _jobs[(string)args[0]] = module;
                Data[module + ".LocalJobName"] = Data[module + ".JobLotName"] = args[0];
                Data[module + ".LocalJobStatus"] = (bool)args[3] ? "Executing" : "WaitingForStart";
                Data[module + ".CurrentRecipeList"] = ((string)args[2]).Split(';').ToList();
                Data[module + ".JobStartTime"] = DateTime.Now;
                Data[module + ".JobDone"] = false;
                return true;
            }
            if (!operation.StartsWith("System.") || !operation.EndsWith("Job") || args.Length == 0 || !_jobs.TryGetValue((string)args[0], out var lp))
                return false;
            switch (operation)
            {
                case "System.StartJob":
                case "System.ResumeJob":
                    Data[lp + ".LocalJobStatus"] = "Executing";
                    break;
                case "System.PauseJob":
                    Data[lp + ".LocalJobStatus"] = "Paused";
                    break;
                default:
                    if (operation == "System.StopJob")
                    {
                        AddEvent(EventType.Message, EventLevel.Complete, "Lot completed", string.Join(";", lp, Data.TryGetValue(lp + ".WaferSize", out var size) ? size : "", args[0],
                            ((List<string>)Data[lp + ".CurrentRecipeList"]).Count(n => n.Length > 0), Data[lp + ".JobStartTime"], DateTime.Now));
                        Data[lp + ".JobDone"] = true;
                    }
                    _jobs.Remove((string)args[0]);
                    Data[lp + ".LocalJobName"] = Data[lp + ".LocalJobStatus"] = "";
                    break;
            }
            return true;
        }

        public void AddEvent(EventType type, EventLevel level, string description, string explanation)
        {
            var item = new EventItem { OccuringTime = DateTime.Now, Type = type, Level = level, Description = description, Explaination = explanation };
            lock (this)
            {
                item.Id = Events.Count;
                Events.Add(item);
                if (level == EventLevel.Warning || level == EventLevel.Error || level == EventLevel.Critical)
                    Data["System.AlarmEvent"] = new List<EventItem>((List<EventItem>)Data["System.AlarmEvent"]) { item };
            }
            Database.Execute("INSERT INTO event_data VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                item.Id, item.OccuringTime, type.ToString(), level.ToString(), description, explanation);
        }

        private readonly Dictionary<string, Tuple<Timer, object[]>> _leakChecks = new Dictionary<string, Tuple<Timer, object[]>>();

        /// <summary>
        /// A leak check of the module: it pumps down and then waits for the times it is given
        /// (in seconds, the first two arguments), then records its result and the module is idle
        /// again.
        /// </summary>
        private void StartLeakCheck(string module, object[] args)
        {
            if (_leakChecks.ContainsKey(module)) return;
            var seconds = Convert.ToInt32(args[0]) + Convert.ToInt32(args[1]);
            Data[module + "." + StateData.PMState] = (int)PMState.LeakCheck;
            _leakChecks[module] = Tuple.Create(new Timer(_ => EndLeakCheck(module, "Succeed"), null, seconds * 1000, Timeout.Infinite), args);
        }

        private void EndLeakCheck(string module, string status)
        {
            lock (this)
            {
                if (!_leakChecks.TryGetValue(module, out var check)) return;
                check.Item1.Dispose();
                _leakChecks.Remove(module);
                Data[module + "." + StateData.PMState] = (int)PMState.Idle;
                var gauge = Data.TryGetValue(module + "." + VirgoDevice.ProcessGauge, out var data) ? (AITPressureMeterData)data : new AITPressureMeterData();
                var seconds = Convert.ToInt32(check.Item2[1]);
                Database.Execute("INSERT INTO leak_check_data VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", Guid.NewGuid().ToString(), module, DateTime.Now,
                    Convert.ToString(check.Item2[2]), seconds, gauge.FeedBack, gauge.FeedBack, 0.0, status);
            }
        }

        /// <summary>
        /// The generator's forward power follows its set power while RF is on.
        /// </summary>
        private void ApplyRf(AITRfData rf, string operation, object value)
        {
            if (operation == AITRfOperation.SetPower.ToString())
                _rfPower[rf] = Convert.ToSingle(value, CultureInfo.InvariantCulture);
            else if (operation == AITRfOperation.RFONOFF.ToString())
                rf.IsRfOn = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            rf.ForwardPower = rf.IsRfOn && _rfPower.TryGetValue(rf, out var power) ? power : 0;
        }

        /// <summary>
        /// A value of the settings: of a plain type, or of an enum named by its full name.
        /// </summary>
        private static object Parse(XElement e)
        {
            var type = (string)e.Attribute("type") ?? "string";
            if (!Types.ContainsKey(type))
                return Enum.Parse(typeof(WaferInfo).Assembly.GetType(type, true), (string)e.Attribute("value"));
            return Convert.ChangeType((string)e.Attribute("value"), Types[type], CultureInfo.InvariantCulture);
        }

        public IEnumerable<NotifiableIoItem> IoItems
        {
            get { return Data.Values.OfType<List<NotifiableIoItem>>().SelectMany(l => l); }
        }

        /// <summary>
        /// Records the operation as an event and applies it where it names a part of the state.
        /// </summary>
        public void Apply(string operation, object[] args)
        {
            lock (this)
            {
                var level = operation == "System.Stats.Alarm" ? EventLevel.Critical : operation == "System.Stats.Warning" ? EventLevel.Warning : EventLevel.Info;
                AddEvent(EventType.Log, level, operation + "(" + string.Join(", ", args ?? new object[0]) + ")", "");
                if (ApplyJob(operation, args))
                    return;
                switch (operation)
                {
                    case "System.Reset":
                        Data["System.AlarmEvent"] = new List<EventItem>();
                        break;
                    case "System.SetAutoMode":
                    case "System.SetManualMode":
                        Data["System.IsAutoMode"] = operation == "System.SetAutoMode";
                        break;
                    case "System.FACommand":
                        var fa = FaCommands[(string)args[0]];
                        Data[fa.Item1] = fa.Item2;
                        break;
                    case var load when load.EndsWith(".Load") || load.EndsWith(".Unload"):
                        Data[load.Substring(0, load.LastIndexOf('.')) + ".IsLoaded"] = load.EndsWith(".Load");
                        break;
                    case var thickness when thickness.EndsWith(".SetThick") || thickness.EndsWith(".SetThin"):
                        Data[thickness.Substring(0, thickness.LastIndexOf('.')) + ".WaferThicknessType"] = thickness.Substring(thickness.LastIndexOf('.') + 4);
                        break;
                    case "System.CreateWafer":
                        Wafers(args[0])[Convert.ToInt32(args[1])] = new WaferInfo { WaferID = args[0] + "." + (Convert.ToInt32(args[1]) + 1), WaferOrigin = args[0] + "." + (Convert.ToInt32(args[1]) + 1), Status = WaferStatus.Idle };
                        break;
                    case "System.DeleteWafer":
                        Wafers(args[0])[Convert.ToInt32(args[1])] = new WaferInfo();
                        break;
                    case "System.MoveWafer":
                        Wafers(args[2])[Convert.ToInt32(args[3])] = Wafers(args[0])[Convert.ToInt32(args[1])];
                        Wafers(args[0])[Convert.ToInt32(args[1])] = new WaferInfo();
                        break;
                    case "System.SetWaferSize":
                        Data[(string)args[0] + ".WaferSize"] = args[1];
                        break;
                    case "EfemRobot.Pick":
                    case "EfemRobot.Place":
                        var arm = (string)args[3] == "Blade2" ? RobotArm.ArmB : RobotArm.ArmA;
                        Data["EfemRobot.RobotMoveInfo"] = new RobotMoveInfo
                        {
                            BladeTarget = arm + "." + args[0],
                            ArmTarget = arm,
                            Action = operation == "EfemRobot.Pick" ? RobotAction.Pick : RobotAction.Place,
                        };
                        break;
                    case "EfemRobot.Grip":
                        Data["EfemRobot.GripState" + args[1]] = args[0];
                        break;
                    case "EFEM.BuzzerOff":
                        ((AITSignalTowerData)Data["System.SignalTower.DeviceData"]).IsBuzzerOn = false;
                        break;
                    case "System.SetConfig":
                        Config[(string)args[0]] = Config.TryGetValue((string)args[0], out var old) && old != null && args[1] != null
                            ? Convert.ChangeType(args[1], old.GetType(), CultureInfo.InvariantCulture) : args[1];
                        break;
                    case "System.ResetIdleCleanTime":
                        Data[args[0] + ".IdleCleanNextRunTime"] = Config[args[0] + ".IdleClean.IdleCleanTime"];
                        break;
                    case "System.ResetIdlePurgeTime":
                        Data[args[0] + ".IdlePurgeNextRunTime"] = Config["System.IdlePurge.IdlePurgeTime"];
                        break;
                    case "System.SetDoValue":
                        foreach (var io in IoItems.Where(io => io.Name == (string)args[0]))
                            io.BoolValue = Convert.ToBoolean(args[1]);
                        break;
                    case "System.SetAoValue":
                    case "System.SetAoValue32":
                        foreach (var io in IoItems.Where(io => io.Name == (string)args[0]))
                            io.ShortValue = Convert.ToInt16(args[1]);
                        break;
                    case var leakCheck when leakCheck.EndsWith(".LeakCheck"):
                        StartLeakCheck(leakCheck.Substring(0, leakCheck.Length - ".LeakCheck".Length), args);
                        break;
                    case var abort when abort.EndsWith(".Abort") && _leakChecks.ContainsKey(abort.Substring(0, abort.Length - ".Abort".Length)):
                        EndLeakCheck(abort.Substring(0, abort.Length - ".Abort".Length), "Aborted");
                        break;
                    case var delete when delete.EndsWith(".DeleteLeakCheck"):
                        Database.Execute("DELETE FROM leak_check_data WHERE id = @p0", (string)args[0]);
                        break;
                    default:
                        var device = operation.Substring(0, Math.Max(0, operation.LastIndexOf('.')));
                        if (Data.TryGetValue(device + ".DeviceData", out var data) && data is AITRfData rf)
                            ApplyRf(rf, operation.Substring(device.Length + 1), args[0]);
                        break;
                }
            }
        }
    }
}
